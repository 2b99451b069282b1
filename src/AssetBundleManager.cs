/*
 * Loads game assets by path through AssetbundleLoader, either as a batched preload or as direct
 * loads into UI, audio, video and Spine targets. For a preload, LoadAsset queues one load action
 * per asset, then Preload shows a loading panel and NextQueue drains the queue in order.
 * m_DownloadLine caps how many queued loads are started but not yet finished. CheckProgress counts
 * finished queued loads. After the last one, CheckDownload waits for the loader to go idle, closes
 * the panel and runs the caller's callback once. Direct Load* methods build a path from a prefix
 * and an id, then hand the loaded object to a typed callback that assigns it to the target and
 * runs an optional action. Queue assets with LoadAsset before calling Preload, because Preload
 * fixes the total from the queue's size at that moment.
 */
using UnityEngine;
using ElneRo;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using ENUM;
using CLASS;
using DG.Tweening;
using UnityEngine.Networking;
using Spine.Unity;
using Spine;
using UnityEngine.Video;
using UnityEngine.U2D;

/// <summary>
/// Derives from a MonoBehaviour-based singleton so it can run coroutines, which NextQueue,
/// CheckDownload and the audio callbacks depend on.
/// </summary>
public class AssetBundleManager : MonoBehaviourSingleton<AssetBundleManager>
{
    /// <summary>
    /// Path prefixes: each Load* method joins one with the id and a file name, so
    /// LoadCharacter("7") asks the loader for "Character/7/character.png".
    /// </summary>
    private const string CHARACTER = "Character/";
    private const string GUILD = "Guild/";
    private const string WAR = "War/";
    private const string GUARDIAN = "Guardian/";
    private const string MYTHMONSTER = "Creature/";
    private const string BACKGROUND = "Background/";
    private const string BGM = "BGM/";
    private const string SOUND = "Sound/";
    private const string SPINE = "Spine/";
    private const string EFFECT = "Effect/";
    private const string UI = "UI/";
    private const string VIDEO = "Video/";
    private const string ATLAS = "Atlas/";
    private const string VOICE = "Voice/";

    /// <summary>
    /// The entry NextQueue dequeued most recently, held only while its action is run.
    /// </summary>
    private CLASS.QueueInfo m_CurrentQueueInfo;
    /// <summary>
    /// Load actions waiting for the next Preload; SetQueue fills it and NextQueue empties it
    /// first-in, first-out.
    /// </summary>
    private Queue<CLASS.QueueInfo> m_QueueInfo = new Queue<CLASS.QueueInfo>();
    /// <summary>
    /// Completion callback passed to Preload; it is set to null as soon as it runs, so it fires
    /// once per preload.
    /// </summary>
    private UnityAction m_Action;
    /// <summary>
    /// Number of queued loads finished in the current preload, compared against m_TotalLoadCount in
    /// CheckProgress.
    /// </summary>
    private float m_LoadCount;
    private float m_TotalLoadCount;
    /// <summary>
    /// m_TotalSize is whatever size the caller passes to Preload; m_CurrentSize grows by the
    /// recorded size of each asset finished through LoadAsset.
    /// </summary>
    private double m_TotalSize;
    private double m_CurrentSize;
    /// <summary>
    /// True only while a preload with at least one queued action is running; CheckProgress counts
    /// nothing when it is false.
    /// </summary>
    private bool m_IsPreLoad;
    private bool m_IsLoading;
    /// <summary>
    /// Slots in use by the queue; each NextQueue pass raises it, each counted completion lowers it,
    /// and a pass waits while it is at DOWNLOADLINE or above.
    /// </summary>
    private int m_DownloadLine;
    private readonly int DOWNLOADLINE = 10;

    /// <summary>
    /// Cache keyed by full asset path; a hit hands the stored object straight to the callback,
    /// skipping the loader and CheckProgress.
    /// </summary>
    private Dictionary<string, object> m_TempDict = new Dictionary<string, object>();
    /// <summary>
    /// Killed at the preload finish if one is set.
    /// </summary>
    private Sequence m_Sequence;

    // 현재 다운로드한 파일 개수 반환
    public float CurrentDownloadCount { get { return m_LoadCount; } }
    // 다운로드해야하는 총 파일 개수 반환
    public float TotalDownloadCount { get { return m_TotalLoadCount; } }
    // 다운로드 해야하는 총 파일 용량 반환
    public double TotalDownloadSize { get { return m_TotalSize; } }
    // 현재 다운로드한 파일 용량 반환
    public double CurrentDownloadSize { get { return m_CurrentSize; } }
    // 로딩 체크가 필요한지 여부 반환
    public bool IsLoading { get { return m_IsLoading; } }

    /// <summary>
    /// Preload한다.
    /// </summary>
    public void Preload(UnityAction action, bool shouldShowLoading = true, bool isAllDownload = false, double size = 0.0d)
    {
        // Reset per-preload state so counts left over from an earlier preload do not carry into
        // this one.
        m_Action = action;
        m_LoadCount = 0.0f;
        m_DownloadLine = 0;

        // The total is the queue's size at this call; actions queued later may still be drained by
        // NextQueue, but they are not counted toward finishing.
        m_TotalLoadCount = m_QueueInfo.Count;
        // With an empty queue this stays false, so CheckProgress ignores completions and the else
        // branch below finishes at once.
        m_IsPreLoad = m_QueueInfo.Count > 0;
        // Supplied by the caller rather than summed from the queue; it defaults to 0.
        m_TotalSize = size;
        m_CurrentSize = 0;

        if(m_QueueInfo.Count > 0)
        {
            if (shouldShowLoading)
            {
                // The panel is shown only when there is work to do; CheckDownload closes it at the
                // end.
                PanelManager.Instance.ShowPopPanel(PopPanelType.Loading);
            }
            // Starts the first pass; each pass chains the next until the queue is empty.
            StartCoroutine(NextQueue());
        }
        else
        {
            // Nothing to load, so the callback runs synchronously inside Preload and is cleared,
            // just as CheckDownload does at a normal finish.
            if (m_Action != null)
            {
                m_Action();
                m_Action = null;
            }
        }
    }

    /// <summary>
    /// 대기열을 비운다.
    /// </summary>
    public void ClearQueue()
    {
        // Queued actions are dropped without running; the counters and m_TotalLoadCount are left
        // as they are.
        m_QueueInfo.Clear();
    }

    /// <summary>
    /// 이미지를 제외한 에셋을 받는 헬퍼 메소드
    /// </summary>
    /// <param name="path"></param>
    /// <param name="isPreload"></param>
    public void LoadAsset(string path, bool isPreload = true)
    {
        // Wraps the load so it can either be queued for Preload or run now; its callback adds the
        // asset's size and reports to CheckProgress with isPreload, so only preload loads count
        // toward the finish.
        UnityAction action = new UnityAction(() => {
            AssetbundleLoader.getInstance.Load(path, (_)=> {
                // The size comes from the bundle manager's record for the path, not from the
                // loaded object.
                var data = DorlezoAssetBundle.Manager.GetData(path);
                m_CurrentSize += data.size;
                CheckProgress(isPreload);
            }, true);
        });
        // A null target is passed, so when Exists(path) returns true the action is neither run nor
        // queued.
        ExecuteActionPreload(path, action, null, isPreload);
    }

    /// <summary>
    /// 캐릭터 이미지 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadCharacter(string id, RawImage target = null, UnityAction targetAction = null)
    {
        // For id "7" this is "Character/7/character.png"; the same string is used as the cache key
        // and as the loader path.
        string path = CHARACTER + id + "/character.png";
        if (m_TempDict.ContainsKey(path))
        {
            // A cache hit completes synchronously, before this method returns; a miss completes
            // later in the loader callback.
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 캐릭터 전신 이미지 에셋 로드(캐릭터 선택 화면용)
    /// </summary> 
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadCharacterHead(string id, RawImage target = null, UnityAction targetAction = null)
    {
        // Follows the LoadCharacter pattern with the file "head.png".
        string path = CHARACTER + id + "/head.png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 캐릭터 이름 이미지 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadCharacterName(string id, RawImage target = null, UnityAction targetAction = null)
    {
        // Follows the LoadCharacter pattern with the file "name.png".
        string path = CHARACTER + id + "/name.png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 캐릭터 스킬 이미지 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadCharacterSkill(string id, RawImage target = null, UnityAction targetAction = null)
    {
        // Follows the LoadCharacter pattern with the file "skill.png".
        string path = CHARACTER + id + "/skill.png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 캐릭터 스파인 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadCharacterSpine(string id, SkeletonGraphic target = null, UnityAction targetAction = null)
    {
        // The id appears twice, as folder and file prefix: id "A" gives
        // "Spine/Character/A/A_SkeletonData.asset".
        string path = "Spine/Character/" + id + "/" + id + "_SkeletonData.asset";

        if (m_TempDict.ContainsKey(path))
        {
            SpineCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                SpineCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 길드 스파인 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadGuildSpine(string id, SkeletonGraphic target = null, UnityAction targetAction = null)
    {
        // Same shape as LoadCharacterSpine under the "Spine/Guild/" folder.
        string path = "Spine/Guild/" + id + "/" + id + "_SkeletonData.asset";

        if (m_TempDict.ContainsKey(path))
        {
            SpineCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                SpineCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 길드전 스파인 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadGuildWarSpine(string id, SkeletonGraphic target = null, UnityAction targetAction = null)
    {
        // Same shape as LoadCharacterSpine under the "Spine/War/" folder.
        string path = "Spine/War/" + id + "/" + id + "_SkeletonData.asset";

        if (m_TempDict.ContainsKey(path))
        {
            SpineCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                SpineCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 수호신 이미지 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadGuardian(string id, RawImage target = null, UnityAction targetAction = null)
    {
        // Follows the LoadCharacter pattern under the GUARDIAN prefix with "guardian.png".
        string path = GUARDIAN + id + "/guardian.png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }


    /// <summary>
    /// 수호신 이름 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadGuardianName(string id, RawImage target = null, UnityAction targetAction = null)
    {
        string path = GUARDIAN + id + "/name.png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 수호신 스파인 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadGuardianSpine(string id, SkeletonGraphic target = null, UnityAction targetAction = null)
    {
        // Same shape as LoadCharacterSpine under the "Spine/Guardian/" folder.
        string path = "Spine/Guardian/" + id + "/" + id + "_SkeletonData.asset";

        if (m_TempDict.ContainsKey(path))
        {
            SpineCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                SpineCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 신수 스파인 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadMythMonsterSpine(string id, SkeletonGraphic target = null, UnityAction targetAction = null)
    {
        // Same shape as LoadCharacterSpine under the "Spine/Creature/" folder.
        string path = "Spine/Creature/" + id + "/" + id + "_SkeletonData.asset";

        if (m_TempDict.ContainsKey(path))
        {
            SpineCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                SpineCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 스파인 이펙트 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadSpineEffect(string id, SkeletonGraphic target = null, UnityAction targetAction = null)
    {
        // Same shape as LoadCharacterSpine under the "Spine/Effect/" folder.
        string path = "Spine/Effect/" + id + "/" + id + "_SkeletonData.asset";

        if (m_TempDict.ContainsKey(path))
        {
            SpineCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                SpineCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 파티클 이펙트 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadParticleEffect(string id, GameObject target = null, UnityAction targetAction = null)
    {
        // There is no cache lookup here, so every call goes to the loader and instantiates a fresh
        // copy under the target.
        string path = EFFECT + id + "/" + id + ".prefab";

        AssetbundleLoader.getInstance.Load(path, (obj) =>
        {
            // Without a target nothing is instantiated, but targetAction and CheckProgress still
            // run.
            if (target != null)
            {
                var particle = Instantiate((GameObject)obj);
                // After parenting, the local values are reset so the copy sits at the target's
                // origin with no rotation and unit scale, wherever the prefab was placed.
                particle.transform.SetParent(target.transform);
                particle.transform.localPosition = Vector3.zero;
                particle.transform.localRotation = Quaternion.Euler(Vector3.zero);
                particle.transform.localScale = new Vector3(1f, 1f, 1f);

                // 머테리얼 리로드
                Renderer[] rs = particle.GetComponentsInChildren<Renderer>();
                foreach (Renderer r in rs)
                {
                    Material[] ms = r.sharedMaterials;
                    string[] shaderNames = new string[ms.Length];
                    if (ms != null)
                    {
                        // All names are read before any shader is replaced, so the second loop
                        // works from the original names.
                        for (var i = 0; i < ms.Length; ++i)
                        {
                            if (ms[i] != null)
                            {
                                shaderNames[i] = ms[i].shader.name;
                            }
                        }

                        for (var i = 0; i < ms.Length; ++i)
                        {
                            if (ms[i] != null)
                            {
                                ms[i].shader = Shader.Find(shaderNames[i]);
                            }
                        }
                    }
                }
                // Activated only after parenting and the shader rebinding are done.
                particle.SetActive(true);
            }

            // Runs whether or not a target was given.
            if (targetAction != null)
            {
                targetAction();
            }

            CheckProgress();
        }, false);
    }

    /// <summary>
    /// 배경화면 이미지 에셋 로드
    /// </summary>
    /// <param name="name"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadBackground(string name, RawImage target = null, UnityAction targetAction = null)
    {
        // Uses the name as given plus ".png": "sky" gives "Background/sky.png".
        string path = BACKGROUND + name + ".png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// UI 이미지 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadUI(string id, RawImage target = null, UnityAction targetAction = null)
    {
        // Gives "UI/<id>.png" with no extra folder per id.
        string path = UI + id + ".png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 배경음 사운드 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadBGM(string id, AudioSource target = null, UnityAction targetAction = null)
    {
        // Unlike LoadSound and LoadVoice, background music checks the cache first.
        string path = BGM + id + ".mp3";

        if (m_TempDict.ContainsKey(path))
        {
            // BGMCallback is a coroutine, so targetAction runs only after the clip's audio data
            // has loaded or failed, not during this call.
            StartCoroutine(BGMCallback(m_TempDict[path], target, targetAction));
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                StartCoroutine(BGMCallback(obj, target, targetAction));
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 사운드 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadSound(string id, AudioSource target = null, UnityAction targetAction = null)
    {
        // No cache lookup; each call goes through the loader.
        string path = SOUND + id + ".mp3";
        AssetbundleLoader.getInstance.Load(path, (obj) =>
        {
            StartCoroutine(AudioCallback(obj, target, targetAction));
            CheckProgress();
        }, false);
    }

    /// <summary>
    /// 음성 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadVoice(string id, AudioSource target = null, UnityAction targetAction = null)
    {
        // Same flow as LoadSound under the VOICE prefix.
        string path = VOICE + id + ".mp3";
        AssetbundleLoader.getInstance.Load(path, (obj) =>
        {
            StartCoroutine(AudioCallback(obj, target, targetAction));
            CheckProgress();
        }, false);
    }

    /// <summary>
    /// 동영상 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadVideo(string id, VideoPlayer target = null, UnityAction targetAction = null)
    {
        // Gives "Video/<id>.mp4"; VideoCallback assigns the clip synchronously.
        string path = VIDEO + id + ".mp4";

        if (m_TempDict.ContainsKey(path))
        {
            VideoCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                VideoCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// 아틀라스 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadAtlas(string id, Action<SpriteAtlas> target = null, UnityAction targetAction = null)
    {
        string path = ATLAS + id + ".spriteatlas";
        // Only the atlas path sets this flag; it is cleared when the atlas has loaded.
        m_IsLoading = true;
        AssetbundleLoader.getInstance.Load(path, (obj) =>
        {
            m_IsLoading = false;
            // The atlas is delivered to the caller through the target delegate rather than
            // assigned to a component.
            AtlasCallback(obj, target, targetAction);
            CheckProgress();
        }, false);
    }

    /// <summary>
    /// 신수 도감 이미지 에셋 로드
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <param name="targetAction"></param>
    public void LoadMythMonsterHead(string id, bool is_child, RawImage target = null, UnityAction targetAction = null)
    {
        // The file sits under the CHARACTER prefix: id "12" with is_child true gives
        // "Character/12/child.png", and false gives "Character/12/adult.png".
        string path_base = CHARACTER + id + "/";
        string file_name = is_child ? "child" : "adult";
        string path = path_base + file_name + ".png";

        if (m_TempDict.ContainsKey(path))
        {
            TextureCallback(m_TempDict[path], target, targetAction);
        }
        else
        {
            AssetbundleLoader.getInstance.Load(path, (obj) =>
            {
                TextureCallback(obj, target, targetAction);
                CheckProgress();
            }, false);
        }
    }

    /// <summary>
    /// path에 에셋이 존재하는지 체크한다.
    /// </summary>
    /// <param name="path">에셋의 경로</param>
    /// <returns>존재 여부</returns>
    public bool Exists(string path)
    {
        // Delegates to the bundle manager; ExecuteActionPreload branches on this result.
        return DorlezoAssetBundle.Manager.Exists(path);
    }

    /// <summary>
    /// loadTemp에 존재하지만,
    /// 더이상 사용하지 않는 에셋들을 인 메모리에서 지운다.
    /// </summary>
    public void UnloadUnusedAsset()
    {
        // Removes cache entries whose stored value is null, so those paths go back to the loader
        // on their next request.
        foreach (string path in m_TempDict.Keys)
        {
            if (m_TempDict[path] == null)
            {
                m_TempDict.Remove(path);
            }
        }
    }

    private void ExecuteActionPreload(string path, UnityAction action, object target, bool isPreload)
    {
        // When the asset exists, the action runs only if a target is given.
        if (Exists(path))
        {
            if(target != null)
            {
                action();
            }
        }
        else
        {
            // A missing asset either joins the preload queue, to be counted by Preload, or is
            // fetched at once without progress tracking.
            if (isPreload)
            {
                SetQueue(action);
            }
            else
            {
                action();
            }
        }
    }

    /// <summary>
    /// Called by every load callback; LoadAsset passes its isPreload flag here, and the rest use
    /// the default false.
    /// </summary>
    private void CheckProgress(bool isQueued = false)
    {
        // Only loads taken from the preload queue count, and only during a preload; the
        // CheckProgress calls from the other Load* callbacks do nothing.
        if (m_IsPreLoad && isQueued)
        {
            m_LoadCount += 1.0f;
            // Clamps the slot count at zero so it cannot go negative and let more than
            // DOWNLOADLINE run at once.
            if (m_DownloadLine - 1 >= 0)
            {
                m_DownloadLine--;
            }

            // m_TotalLoadCount is fixed when Preload starts; with 4 queued, the finish is reached
            // after the fourth queued load, whatever other Load* calls finish meanwhile.
            if (m_LoadCount >= m_TotalLoadCount)
            {
                // Clearing the flag stops further counting, so late callbacks cannot reach the
                // finish a second time.
                m_IsPreLoad = false;

                if (m_Sequence != null)
                {
                    m_Sequence.Kill();
                }

                // The finish waits in a coroutine, because the loader may still be busy with other
                // downloads.
                StartCoroutine(CheckDownload());
            }
        }
    }

    /// <summary>
    /// The object is cast to Texture2D, so any other type throws InvalidCastException; the target
    /// is activated only after its texture is set.
    /// </summary>
    private void TextureCallback(object obj, RawImage target, UnityAction targetAction)
    {
        if (target != null)
        {
            Texture2D tex = (Texture2D)obj;
            target.texture = tex;
            target.gameObject.SetActive(true);
        }

        if (targetAction != null)
        {
            targetAction();
        }
    }

    /// <summary>
    /// Only swaps the skeleton data asset on the target, then runs targetAction.
    /// </summary>
    private void SpineCallback(object obj, SkeletonGraphic target, UnityAction targetAction)
    {
        if (target != null)
        {
            SkeletonDataAsset spine = (SkeletonDataAsset)obj;
            target.skeletonDataAsset = spine;
        }

        if (targetAction != null)
        {
            targetAction();
        }
    }

    /// <summary>
    /// LoadAudioData starts loading the clip's data, and the coroutine resumes each frame until the
    /// state is Loaded or Failed; with no target there is no wait and targetAction runs at once.
    /// </summary>
    private IEnumerator AudioCallback(object obj, AudioSource target, UnityAction targetAction)
    {
        if (target != null)
        {
            AudioClip clip = (AudioClip)obj;
            clip.LoadAudioData();
            // The wait ends when the audio data has loaded or failed; the clip is assigned either
            // way and targetAction runs.
            yield return new WaitUntil(() =>
            {
                return clip.loadState == AudioDataLoadState.Loaded || clip.loadState == AudioDataLoadState.Failed;
            });
            target.clip = clip;
        }

        if (targetAction != null)
        {
            targetAction();
        }
    }

    /// <summary>
    /// Same steps as AudioCallback, started from LoadBGM for both cache hits and loader results.
    /// </summary>
    private IEnumerator BGMCallback(object obj, AudioSource target, UnityAction targetAction)
    {
        if (target != null)
        {
            AudioClip clip = (AudioClip)obj;
            clip.LoadAudioData();
            yield return new WaitUntil(() =>
            {
                return clip.loadState == AudioDataLoadState.Loaded || clip.loadState == AudioDataLoadState.Failed;
            });
            target.clip = clip;
        }

        if (targetAction != null)
        {
            targetAction();
        }
    }

    /// <summary>
    /// Assigns the clip synchronously, with no wait for preparation, then runs targetAction.
    /// </summary>
    private void VideoCallback(object obj, VideoPlayer target, UnityAction targetAction)
    {
        if (target != null)
        {
            VideoClip clip = (VideoClip)obj;
            target.clip = clip;
        }

        if (targetAction != null)
        {
            targetAction();
        }
    }

    /// <summary>
    /// Casts to SpriteAtlas and passes it to the caller's delegate before running targetAction.
    /// </summary>
    private void AtlasCallback(object obj, Action<SpriteAtlas> target, UnityAction targetAction)
    {
        if (target != null)
        {
            SpriteAtlas atlas = (SpriteAtlas)obj;
            target.Invoke(atlas);
        }

        if (targetAction != null)
        {
            targetAction();
        }
    }

    /// <summary>
    /// Runs after the last queued load is counted, and waits until the loader reports that no
    /// download is in progress before finishing.
    /// </summary>
    private IEnumerator CheckDownload()
    {
        yield return new WaitUntil(() =>
        {
            return !AssetbundleLoader.getInstance.isDownloading();
        });

        if (m_Sequence != null)
        {
            m_Sequence.Kill();
        }

        // Closes the Loading panel even when Preload was called with shouldShowLoading false.
        PanelManager.Instance.ClosePopPanel(PopPanelType.Loading);

        if (m_Action != null)
        {
            // The callback is cleared after running so a later finish cannot invoke it again.
            m_Action();
            m_Action = null;
            Utility.DebugLog("Preload Completed");
        }
    }

    private void SetQueue(UnityAction action)
    {
        // Only the action is stored; the second constructor argument is null.
        m_QueueInfo.Enqueue(new CLASS.QueueInfo(action, null));
    }

    /// <summary>
    /// Each pass takes a slot before dequeuing: if no load finishes, passes one to nine each start
    /// an action, and the tenth pass reaches 10 and waits until a counted completion frees a slot.
    /// </summary>
    private IEnumerator NextQueue()
    {
        m_DownloadLine++;
        // Yields one frame per pass, so the queue releases at most one action per frame.
        yield return null;

        if(m_QueueInfo.Count > 0)
        {
            if (m_DownloadLine >= DOWNLOADLINE)
            {
                yield return new WaitUntil(() =>
                {
                    return m_DownloadLine < DOWNLOADLINE;
                });
            }

            m_CurrentQueueInfo = m_QueueInfo.Dequeue();
            m_CurrentQueueInfo.action();
            // Starts the next pass even when this was the last item; that pass takes a slot, finds
            // the queue empty and ends.
            StartCoroutine(NextQueue());
        }
    }

    /// <summary>
    /// Init function.
    /// </summary>
    protected override void OnAwake()
    {
        // Keeps this object, its queue and pending callbacks alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
}
