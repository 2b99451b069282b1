// Stand-in for the in-house AssetbundleLoader: the CDN is never reached, the bundle list is empty, and a load hands Resources.Load's blank asset on the next frame.
using System;
using System.Collections.Generic;
using DorlezoAssetBundle;
using UnityEngine;

public class AssetbundleLoader : MonoBehaviour
{
    static AssetbundleLoader s_Instance;

    string m_CDNUrl;
    string m_Version;
    bool m_ListDownloaded;
    readonly List<Data> m_Data = new List<Data>();

    // The loader of the object named "AssetbundleLoader", made (and kept across scenes) when there is none.
    public static AssetbundleLoader getInstance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = GameObject.Find("AssetbundleLoader");
                s_Instance = go != null ? go.GetComponent<AssetbundleLoader>() : null;
                if (s_Instance == null)
                {
                    go = new GameObject("AssetbundleLoader");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<AssetbundleLoader>();
                }
            }
            return s_Instance;
        }
    }

    public static void setCDNUrl(string url)
    {
        getInstance.m_CDNUrl = url;
    }

    // Fetches the bundle list of this version; as the CDN is not reached, the list arrives empty on the next frame.
    public static void setDownloadAssetbundleVersion(string version)
    {
        AssetbundleLoader loader = getInstance;
        loader.m_Version = version;
        loader.m_ListDownloaded = false;
        EngineLoop.Post(() =>
        {
            if (loader == null) return;
            loader.m_Data.Clear();
            loader.m_ListDownloaded = true;
        });
    }

    public bool IsListDownloaded => m_ListDownloaded;

    public List<Data> getAllData() => new List<Data>(m_Data);

    public bool isDownloading() => false;

    // Hands the blank asset of the path's kind to the callback on the next frame, unless the loader is gone by then.
    public void Load(string path, Action<object> callback, bool isPreload)
    {
        EngineLoop.Post(() =>
        {
            if (this == null) return;
            UnityEngine.Object asset = Resources.Load(path);
            if (callback != null) callback(asset);
        });
    }
}
