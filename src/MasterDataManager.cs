/*
 * Loads game master data kept as Base64 text, encrypted with AES under MD5-derived keys from
 * GameAPI.KEY and GameAPI.IV. CheckMasterData picks either the copy bundled in streaming assets or
 * a downloaded copy under persistentDataPath. SplitDataByPath then decrypts it and saves each
 * top-level JSON key through GameManager.SaveFile as a file named NAME + key + ".txt"; Trans data
 * goes to GameAPI.LoadTrans_Data instead. GetMaster_Data later loads one such file per
 * ENUM.MasterData value through LoadData and caches the object until ResetMasterData or
 * ClearMasterData drops it. A failed load resets the master data and shows a restart-game message.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Ionic.Zlib;
using Newtonsoft.Json;
using ElneRo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class MasterDataManager : MonoBehaviourSingleton<MasterDataManager>
{
    public const string NAME = "MasterDataManager_";


    public const string DATA = "/Data/";


    private List<string> m_KeyList = new List<string>();
    /// <summary>
    /// Deserialized master tables by type. After a failed load a key can hold null, which
    /// GetMaster_Data treats as a miss and reloads.
    /// </summary>
    private Dictionary<ENUM.MasterData, object> m_CachedList = new Dictionary<ENUM.MasterData, object>();

    #region Intialize

    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private string GetKey(ENUM.MasterData type)
    {
        return NAME + type.ToString();
    }

    public void CheckMasterData(string version, string localVersion, string localMasterDataPath, MasterType type, UnityAction action)
    {
        // The bundled copy is used when the server version fails Utility.StringCheck, matches the
        // local version, or no downloaded file exists; otherwise the downloaded file is read.
        if (!Utility.StringCheck(version) ||
            version.Equals(localVersion) ||
            !File.Exists(Application.persistentDataPath + DATA + localMasterDataPath))
        {
            var path = DATA + localMasterDataPath;
            version = localVersion;

            if (type == MasterType.Trans)
            {
                GameAPI.Instance.LoadTrans_Data(path, false);
            }
            else
            {
                SplitDataByPath(path, false);
            }

            // When the bundled copy is used, the saved version key for this master type is deleted
            // from ObscuredPrefs.
            switch (type)
            {
                case MasterType.Sometimes:
                    ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION_SOMETIMES);
                    break;
                case MasterType.Month:
                    ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION_MONTH);
                    break;
                case MasterType.Idle:
                    ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION_IDLE);
                    break;
                case MasterType.Daily:
                    ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION_DAILY);
                    break;
                case MasterType.Char:
                    ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION_CHAR);
                    break;
                case MasterType.Seldom:
                    ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION_SELDOM);
                    break;
                case MasterType.Trans:
                    ObscuredPrefs.DeleteKey(CONST.TRANS_VERSION);
                    break;
            }
        }
        else
        {
            var path = Application.persistentDataPath + DATA + localMasterDataPath;
            if (File.Exists(path))
            {
                if (type == MasterType.Trans)
                {
                    GameAPI.Instance.LoadTrans_Data(path, true);
                }
                else
                {
                    SplitDataByPath(path, true);
                }
            }
        }

        // The callback runs on both branches after the synchronous load, even if SplitDataByPath
        // failed, since it catches and logs its own exceptions.
        action?.Invoke();
    }
    #endregion

    /// <summary>
    /// The writer is left open because disposing it would close the stream; Position is reset to 0
    /// so the reader starts at the first character.
    /// </summary>
    public static Stream GenerateStreamFromString(string s)
    {
        var stream = new MemoryStream();
        var writer = new StreamWriter(stream);
        writer.Write(s);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Splits plaintext JSON the same way SplitDataByPath splits decrypted data.
    /// </summary>
    public void SplitData(string data)
    {
        using (Stream jsonStream = GenerateStreamFromString(data))
        {
            using (StreamReader sr = new StreamReader(jsonStream))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                reader.SupportMultipleContent = true;
                var serializer = new JsonSerializer();
                while (reader.Read())
                {
                    var read = serializer.Deserialize<Hashtable>(reader);

                    foreach (string key in read.Keys)
                    {
                        m_KeyList.Add(NAME + key);
                        GameManager.Instance.SaveFile(JsonConvert.SerializeObject(read[key]), NAME + key + ".txt");
                    }
                }
            }
        }
    }

    public void SplitDataByPath(string path, bool isDownload)
    {
        try
        {
            // isDownload true reads a file-system path; false opens a path relative to streaming
            // assets through BetterStreamingAssets.
            using (StreamReader sr = isDownload ? new StreamReader(path) : BetterStreamingAssets.OpenText(path))
            {
                var str = sr.ReadToEnd();
                var encrypted = Convert.FromBase64String(str);
                var key = Encoding.UTF8.GetBytes(GameAPI.KEY);
                var iv = Encoding.UTF8.GetBytes(GameAPI.IV);
                var md5 = new MD5CryptoServiceProvider();
                // MD5 turns the key and IV strings into 16 bytes each, the sizes a 128-bit AES key
                // and a 16-byte block IV need.
                var hashedKey = md5.ComputeHash(key);
                var hashedIv = md5.ComputeHash(iv);
                var aes = new RijndaelManaged();
                var decryptTransform = aes.CreateDecryptor(hashedKey, hashedIv);
                using (MemoryStream ms = new MemoryStream(encrypted))
                {
                    using (CryptoStream cs = new CryptoStream(ms, decryptTransform, CryptoStreamMode.Read))
                    {
                        using (StreamReader sReader = new StreamReader(cs))
                        {
                            using (JsonTextReader reader = new JsonTextReader(sReader))
                            {
                                // The decrypted text may hold several JSON documents back to back;
                                // each Read moves to the next one, which Deserialize then consumes
                                // whole.
                                reader.SupportMultipleContent = true;
                                var serializer = new JsonSerializer();
                                while (reader.Read())
                                {
                                    var read = serializer.Deserialize<Hashtable>(reader);

                                    // Each top-level key becomes its own file holding that key's
                                    // value re-serialized as JSON; a key seen again later is saved
                                    // again under the same name.
                                    foreach (string dataKey in read.Keys)
                                    {
                                        m_KeyList.Add(NAME + dataKey);
                                        GameManager.Instance.SaveFile(JsonConvert.SerializeObject(read[dataKey]), NAME + dataKey + ".txt");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged, so keys saved before the failure stay saved and the caller
            // carries on.
            Debug.LogError(ex);
        }
    }

    private void OnComplete(bool isSuccess)
    {
        if (!isSuccess)
        {
            // The reset and the restart message happen only on failure; success changes nothing.
            GameManager.Instance.ResetMasterData();
            PanelManager.Instance.ShowCommonMessage(
                Localization.GetString("016000012"),
                Localization.GetString("040000010"),
                MessageType.RestartGame);
        }
    }

    /// <summary>
    /// UpdateMaster 완료후 Reset
    /// </summary>
    public void ResetMasterData(List<ENUM.MasterData> targetList)
    {
        // Each listed type is dropped from the cache so the next GetMaster_Data reads it from disk
        // again, and the caller's list is then emptied.
        foreach (var data in targetList)
        {
            if (m_CachedList.ContainsKey(data))
            {
                m_CachedList[data] = null;
                m_CachedList.Remove(data);
            }
        }
        targetList.Clear();
    }

    public object LoadData<T>(string path, bool isDownload)
    {
        object json = null;

        try
        {
            using (StreamReader sr = (isDownload) ? new StreamReader(path) : BetterStreamingAssets.OpenText(path))
            {
                var str = sr.ReadToEnd();

                var encrypted = Convert.FromBase64String(str);

                var key = Encoding.UTF8.GetBytes(GameAPI.KEY);
                var iv = Encoding.UTF8.GetBytes(GameAPI.IV);
                var md5 = new MD5CryptoServiceProvider();
                var hashedKey = md5.ComputeHash(key);
                var hashedIv = md5.ComputeHash(iv);

                var aes = new RijndaelManaged();
                var decryptTransform = aes.CreateDecryptor(hashedKey, hashedIv);

                using (MemoryStream ms = new MemoryStream(encrypted))
                {
                    using (CryptoStream cs = new CryptoStream(ms, decryptTransform, CryptoStreamMode.Read))
                    {
                        using (StreamReader sReader = new StreamReader(cs))
                        {
                            using (JsonTextReader reader = new JsonTextReader(sReader))
                            {
                                reader.SupportMultipleContent = true;
                                var serializer = new JsonSerializer();
                                // When the stream holds several documents, only the last one is
                                // returned; an empty stream returns null but still counts as
                                // success.
                                while (reader.Read())
                                {
                                    json = serializer.Deserialize<T>(reader);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch(Exception ex)
        {
            // Any read, Base64, decryption or JSON error ends here and triggers the reset and the
            // restart prompt.
            Debug.LogError(ex);
            OnComplete(false);
            return null;
        }

        OnComplete(true);
        return json;
    }

    
    public T GetMaster_Data<T>(ENUM.MasterData dataType, List <ENUM.MasterData> resetList = null) where T : class
    {
        if (m_CachedList.ContainsKey(dataType) && m_CachedList[dataType] != null)
        {
            return m_CachedList[dataType] as T;
        }

        // Example: a type whose name is X reads MasterDataManager_X.txt, the same naming
        // SplitDataByPath uses for a JSON key X.
        var key = NAME + dataType.ToString() + ".txt";
        var isDownload = File.Exists(Application.persistentDataPath + DATA + key);
        // A downloaded file under persistentDataPath wins; otherwise the relative path is opened
        // from streaming assets.
        var filePath = !isDownload ? DATA : Application.persistentDataPath + DATA;
        // A failed load stores null, so the caller gets null and the next call tries again.
        m_CachedList[dataType] = LoadData<T>(filePath + key, isDownload);

        if (resetList != null)
        {
            // The type is recorded once so ResetMasterData can later evict everything this caller
            // loaded.
            if (!resetList.Contains(dataType))
            {
                resetList.Add(dataType);
            }
        }

        return m_CachedList[dataType] as T;
    }

    public void ClearMasterData()
    {
        m_CachedList.Clear();
    }
}
