/*
 * Drives a loading screen panel. On entry it picks a random character flagged for the loading
 * screen, fills an info card, loads that character's Spine model, and only then runs the base
 * entry and the intro tweens. When the intro tweens finish they start LoadAsset. LoadAsset
 * branches on the active scene name, and for the Menu scene also on the scene the game came from.
 * Each branch sends GameAPI requests, runs master data checks or sets up gameplay, and most paths
 * end in an out animation that hands control to another panel, pop panel or scene. Master tables
 * are fetched with resetList, which some exit paths later pass to ResetMasterData, and deferred
 * work runs through a queue drained one action per NextQueue coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine.Unity;
using DG.Tweening;
using GameDataEditor;
using ElneRo;
using ENUM;
using CLASS;
using UnityEngine.SceneManagement;
 
/// <summary>
/// Panel shown between scenes. In, OnIn and OnOut override GamePanel, and the base In is deferred
/// until the character Spine asset has loaded.
/// </summary>
public class Loading_Main : GamePanel {
    public GameObject tip_Obj;
    public GameObject loading_Obj;
    public RawImage background_rawImage;
    public Text tipText;
    public Text loadingText;

    public GameObject char_info_obj;
    public RawImage char_rawImage;
    
    private string m_TargetSpine;
    /// <summary>
    /// First-in, first-out list of deferred actions. SetQueue adds to it, and each NextQueue run
    /// removes and runs a single entry.
    /// </summary>
    private Queue<QueueInfo> m_QueueInfo = new Queue<QueueInfo>();
    /// <summary>
    /// Holds the entry most recently taken off the queue by NextQueue.
    /// </summary>
    private QueueInfo m_CurrentQueueInfo;
    
    /// <summary>
    /// Master tables fetched on demand. Each fetch passes resetList, the same list later given to
    /// ResetMasterData.
    /// </summary>
    private Dictionary<string, MasterClass.Stage_Data> stage_data;
    private Dictionary<string, MasterClass.Character_Data> character_data;
    private Dictionary<string, MasterClass.Char_Info_Data> char_info_data;
    private MasterClass.Game_Settings_Table_Data game_settings_table_data;
    
    /// <summary>
    /// Passed to every GetMaster_Data call in this panel, and later to ResetMasterData in
    /// OutAnimation(PopPanelType) and in the LoadingTable branch.
    /// </summary>
    private List<MasterData> resetList = new List<MasterData>();

    /// <summary>
    /// Wraps the action with a null second argument. Nothing runs until NextQueue dequeues it.
    /// </summary>
    private void SetQueue(UnityAction action) {
        m_QueueInfo.Enqueue(new QueueInfo(action, null));
    }

    /// <summary>
    /// Waits 0.25 s, then runs the next queued action; if the queue is empty it forces a garbage
    /// collection and stops. It runs at most one action per call, so the queue only keeps moving if
    /// that action starts NextQueue again, as the CheckMasterData callback in LoadMasterDataByType
    /// does.
    /// </summary>
    IEnumerator NextQueue() {
        yield return new WaitForSeconds(0.25f);

        if (m_QueueInfo.Count <= 0) {
            System.GC.Collect();
            yield break;
        }
        else {
            m_CurrentQueueInfo = m_QueueInfo.Dequeue();
            m_CurrentQueueInfo.action();
        }
    }
    
    
    /// <summary>
    /// Declared with new, so it hides any Awake in GamePanel instead of overriding it. It sets the
    /// info card title once, from a localization key.
    /// </summary>
    private new void Awake() {
        Utility.GetComponent<Text>(char_info_obj, "Title_Text").text = Localization.GetString("036000103");
    }

    /// <summary>
    /// Loads the two character tables and hides the Spine by setting zero alpha. It then picks a
    /// random eligible unit and fills the info card. base.In() is called only from the Spine load
    /// callback, so the base entry step waits until the model is ready.
    /// </summary>
    public override void In() {
        // Frees unreferenced assets before the background, portrait and Spine are loaded.
        Resources.UnloadUnusedAssets();
        
        character_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(MasterData.character_data, resetList);
        char_info_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Info_Data>>(MasterData.char_info_data, resetList);

        var tempSkeleton = Utility.GetComponent<SkeletonGraphic>(loading_Obj, "Character_Spine");
        // Starts fully transparent. SetSpine later fades it in to alpha 1.
        tempSkeleton.color = new Color(1, 1, 1, 0);
        
        var loadList = new List<string>();
        // Candidates are the keys of char_info_data whose character_data row has loading_show ==
        // 1. The indexer requires each such key to exist in character_data as well, or it throws.
        foreach (var unit_id in char_info_data.Keys) {
            if (character_data[unit_id].loading_show == 1) {
                loadList.Add(unit_id);
            }
        }
        
        // The integer overload of Random.Range excludes its upper bound, so with 3 candidates the
        // index is 0, 1 or 2. If no candidate exists, the list is empty and indexing it throws.
        var targetSpine = loadList[UnityEngine.Random.Range(0, loadList.Count)];
        SetLoadingCharInfo(targetSpine);
        
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadBackground("loading_bg", background_rawImage);
        // Once the Spine asset arrives, Initialize(true) rebuilds the skeleton with the new data
        // before the base panel entry runs.
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterSpine(targetSpine, tempSkeleton, () => {
            tempSkeleton.Initialize(true);
            base.In();
        });
    }

    /// <summary>
    /// Entry hook that starts the rotating tips and the intro sequence.
    /// </summary>
    protected override void OnIn() {
        RandomTip();
    }

    /// <summary>
    /// Exit hook. It clears the Spine data, background texture and info card images and removes the
    /// Loading panel from PanelManager, so the next In loads all of them again.
    /// </summary>
    protected override void OnOut() {
        var tempSkeleton = Utility.GetComponent<SkeletonGraphic>(loading_Obj, "Character_Spine");
        tempSkeleton.color = new Color(1, 1, 1, 0);
        tempSkeleton.skeletonDataAsset = null;
        
        MonoBehaviourSingleton<PanelManager>.Instance.RemovePanel(GamePanelType.Loading);
        background_rawImage.texture = null;
        CharInfoReset();
    }
    
    /// <summary>
    /// Queues the Trans master check, if one is flagged, ahead of the given action, then starts
    /// draining the queue. When the check completes it restarts NextQueue, so the action runs after
    /// it. If no update is flagged, the action is the only entry and runs after the 0.25 s wait.
    /// </summary>
    private void CheckQueue(UnityAction action) {
        LoadMasterDataByType(MasterType.Trans);
        SetQueue(action);
        StartCoroutine(NextQueue());
    }
    
    /// <summary>
    /// Sets the loading label, starts the tip cycle and pops the tip panel in from scale 0 with an
    /// OutBack ease. SetSpine runs when that 0.25 s scale finishes, and it chains on into
    /// SetLoadingAnimation and then LoadAsset.
    /// </summary>
    private void RandomTip() {
        loadingText.text = Localization.GetString("016000001");

        StartCoroutine(randTween(0));
        
        RectTransform rectTransform = tip_Obj.GetComponent<RectTransform>();
        rectTransform.localScale = Vector3.zero;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.OutBack))
            .AppendCallback(delegate {
                SetSpine();
            });
    }
    
    /// <summary>
    /// Shows one tip, waits 2 s, then starts itself again with a random index. The cycle has no
    /// exit of its own and continues for as long as Unity keeps running this component's
    /// coroutines.
    /// </summary>
    IEnumerator randTween(int i) {
        // The string id is 16000028 + i. The first call uses i = 0, and later calls use 0 to 18
        // because the upper bound 19 is excluded, which gives ids 16000028 to 16000046. The loaded
        // value gets a leading "0" before it is used as a localization key.
        var tipstring = Utility.LoadString((16000028 + i), String.Empty);
        tipText.text = Localization.GetString("0" + tipstring);
        
        yield return new WaitForSeconds(2f);

        var rand = UnityEngine.Random.Range(0, 19);
        
        StartCoroutine(randTween(rand));
    }
    
    /// <summary>
    /// Activates the Spine and loops walk on track 0. It tweens a captured local alpha from 0 to 1
    /// over 1 s and reassigns the skeleton color on each update, because the color itself is not
    /// tweened.
    /// </summary>
    private void SetSpine() {
        var tempSkeleton = Utility.GetComponent<SkeletonGraphic>(loading_Obj, "Character_Spine");
        tempSkeleton.gameObject.SetActive(true);
        tempSkeleton.AnimationState.SetAnimation(0, "walk", true);
        
        var alpha = 0f;
        DOTween.To(() => alpha, x => alpha = x, 1f, 1f)
            .OnUpdate(() => {
                tempSkeleton.color = new Color(1, 1, 1, alpha);
            });
        
        SetLoadingAnimation();
    }
    
    /// <summary>
    /// Grows the bar background width from 0 to 665, with the height fixed at 43, while fading the
    /// bar and label in, both over 1 s. LoadAsset starts only when both tweens have finished. The
    /// local loadingText shadows the field of the same name and is looked up under loading_Obj.
    /// </summary>
    private void SetLoadingAnimation() {
        var loadingText = Utility.GetComponent<Text>(loading_Obj, "Background/Loading_Text");
        var backgroundRect = Utility.GetComponent<RectTransform>(loading_Obj, "Background/Background_Image");
        
        Utility.SetAlpha(loadingText.transform, 0);
        Utility.SetAlpha(backgroundRect.transform, 0);
        
        backgroundRect.sizeDelta = new Vector2(0, 43);
        
        var alpha = 0f;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(backgroundRect.DOSizeDelta(new Vector2(665, 43), 1f).SetEase(Ease.OutBack))
                .Join(DOTween.To(() => alpha, x => alpha = x, 1f, 1f)
                .OnUpdate(() => {
                    Utility.SetAlpha(backgroundRect.transform, alpha);
                    Utility.SetAlpha(loadingText.transform, alpha);
                })).AppendCallback(delegate {
                    StartCoroutine(LoadAsset());
                });
    }

    /// <summary>
    /// Reverses the intro: the bar shrinks to width 0, the tips scale to 0 in 0.5 s, and the bar,
    /// label and Spine fade to alpha 0 over 1 s. Because the tweens are joined, the sequence lasts
    /// 1 s before the target panel is shown. This overload does not reset master data or call Out.
    /// </summary>
    private void OutAnimation(GamePanelType targetType) {
        var loadingText = Utility.GetComponent<Text>(loading_Obj, "Background/Loading_Text");
        var backgroundRect = Utility.GetComponent<RectTransform>(loading_Obj, "Background/Background_Image");
        var tempSkeleton = Utility.GetComponent<SkeletonGraphic>(loading_Obj, "Character_Spine");
        
        RectTransform tipRect = tip_Obj.GetComponent<RectTransform>();
        
        var alpha = 1f;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(backgroundRect.DOSizeDelta(new Vector2(0, 43), 1f).SetEase(Ease.InBack))
                .Join(tipRect.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack))
                .Join(DOTween.To(() => alpha, x => alpha = x, 0f, 1f)
                .OnUpdate(() => {
                    Utility.SetAlpha(backgroundRect.transform, alpha);
                    Utility.SetAlpha(loadingText.transform, alpha);
                    
                    tempSkeleton.color = new Color(1, 1, 1, alpha);
                }))
                .AppendCallback(delegate {
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(targetType);
                });
    }
    
    /// <summary>
    /// Same fade-out as the panel overload. Afterwards it resets the master data recorded in
    /// resetList, closes this panel with Out, and only then opens the pop panel.
    /// </summary>
    private void OutAnimation(PopPanelType targetType) {
        var loadingText = Utility.GetComponent<Text>(loading_Obj, "Background/Loading_Text");
        var backgroundRect = Utility.GetComponent<RectTransform>(loading_Obj, "Background/Background_Image");
        var tempSkeleton = Utility.GetComponent<SkeletonGraphic>(loading_Obj, "Character_Spine");

        RectTransform tipRect = tip_Obj.GetComponent<RectTransform>();
        
        var alpha = 1f;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(backgroundRect.DOSizeDelta(new Vector2(0, 43), 1f).SetEase(Ease.InBack))
                .Join(tipRect.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack))
                .Join(DOTween.To(() => alpha, x => alpha = x, 0f, 1f)
                .OnUpdate(() => {
                    Utility.SetAlpha(backgroundRect.transform, alpha);
                    Utility.SetAlpha(loadingText.transform, alpha);
                    
                    tempSkeleton.color = new Color(1, 1, 1, alpha);
                }))
                .AppendCallback(delegate {
                    MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
                    
                    Out();
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(targetType);
                });
    }
    
    /// <summary>
    /// Fills the info card for unitId. Both character tables must contain that key; In meets this
    /// for char_info_data because the id came from its keys.
    /// </summary>
    private void SetLoadingCharInfo(string unitId) {
        Utility.GetComponent<Text>(char_info_obj, "Name_Text").text = Localization.GetString(character_data[unitId].name);
        Utility.GetComponent<Text>(char_info_obj, "Position_Text").text = Localization.GetString(char_info_data[unitId].position);
        Utility.GetComponent<Text>(char_info_obj, "Info_Text").text = Localization.GetString(char_info_data[unitId].disposition);
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacter(unitId, char_rawImage);
        Utility.GetComponent<Image>(char_info_obj, "Rarity_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetTalentImage(unitId);
    }
    
    /// <summary>
    /// Clears only the portrait and the rarity sprite. The name, position and info texts stay until
    /// SetLoadingCharInfo overwrites them.
    /// </summary>
    private void CharInfoReset() {
        char_rawImage.texture = null;
        Utility.GetComponent<Image>(char_info_obj, "Rarity_Image").sprite = null;
    }

    /// <summary>
    /// Runs the action after a 0.25 s wait.
    /// </summary>
    IEnumerator Delay(UnityAction action) {
        yield return new WaitForSeconds(0.25f);
        action();
    }

    /// <summary>
    /// Sets the stage from DataManager.CurrentStageID. For stage type 11 it registers guardian,
    /// user info and player requests between SetStart and Execute, and continues from the Player_Me
    /// callback. Any other stage type continues at once.
    /// </summary>
    private void LoadGameplayResource(UnityAction action) {
        MonoBehaviourSingleton<GameplayManager>.Instance.SetStage(MonoBehaviourSingleton<DataManager>.Instance.CurrentStageID);
        if (MonoBehaviourSingleton<GameplayManager>.Instance.StageData.type == 11) {
            MonoBehaviourSingleton<GameAPI>.Instance.SetStart();
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Guardian();
            MonoBehaviourSingleton<GameAPI>.Instance.Player_User_Info(MonoBehaviourSingleton<GameAPI>.Instance.GetLogin().uid);
            // The callback ignores success, so the action runs whatever the request result.
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Me((success, code, userdata) => {
                action();
            });
            MonoBehaviourSingleton<GameAPI>.Instance.Execute();
        }
        else {
            action();
        }
    }
    
    /// <summary>
    /// Does nothing unless GameManager flags an update for this type. The flag is cleared at once,
    /// so a second call before the job runs queues no duplicate. The queued job restarts NextQueue
    /// when CheckMasterData completes, which lets the queue move on.
    /// </summary>
    private void LoadMasterDataByType(MasterType type) {
        if (MonoBehaviourSingleton<GameManager>.Instance.IsMasterUpdate(type)) {
            MonoBehaviourSingleton<GameManager>.Instance.SetIsMasterUpdate(type, false);
            SetQueue(() => {
                var localVersion = string.Empty;
                var serverVersion = string.Empty;
                var tableName = string.Empty;
                // serverVersion stays empty in every case; only the stored local version key and
                // the table name differ. A type without a case leaves all three values empty.
                switch (type) {
                    case MasterType.Sometimes:
                        localVersion = ObscuredPrefs.GetString(CONST.MASTER_VERSION_SOMETIMES);
                        serverVersion = string.Empty;
                        tableName = CONST.MASTER_DATA_SOMETIMES;
                        break;
                    case MasterType.Month:
                        localVersion = ObscuredPrefs.GetString(CONST.MASTER_VERSION_MONTH);
                        serverVersion = string.Empty;
                        tableName = CONST.MASTER_DATA_MONTH;
                        break;
                    case MasterType.Idle:
                        localVersion = ObscuredPrefs.GetString(CONST.MASTER_VERSION_IDLE);
                        serverVersion = string.Empty;    
                        tableName = CONST.MASTER_DATA_IDLE;
                        break;
                    case MasterType.Daily:
                        localVersion = ObscuredPrefs.GetString(CONST.MASTER_VERSION_DAILY);
                        serverVersion = string.Empty;
                        tableName = CONST.MASTER_DATA_DAILY;
                        break;
                    case MasterType.Char:
                        localVersion = ObscuredPrefs.GetString(CONST.MASTER_VERSION_CHAR);
                        serverVersion = string.Empty;
                        tableName = CONST.MASTER_DATA_CHAR;
                        break;
                    case MasterType.Seldom:
                        localVersion = ObscuredPrefs.GetString(CONST.MASTER_VERSION_SELDOM);
                        serverVersion = string.Empty;
                        tableName = CONST.MASTER_DATA_SELDOM;
                        break;
                    case MasterType.Trans:
                        localVersion = ObscuredPrefs.GetString(CONST.TRANS_VERSION);
                        serverVersion = string.Empty;
                        tableName = CONST.TRANS_DATA;
                        break;
                }
                MonoBehaviourSingleton<MasterDataManager>.Instance.CheckMasterData(localVersion, serverVersion, tableName, type, () => { StartCoroutine(NextQueue()); });
            });
        }
    }
    
    /// <summary>
    /// Scene-specific loading that starts after the intro animation. Title only shows the Title
    /// panel. Menu preloads three panels and then refreshes data depending on the origin scene.
    /// LoadingTable checks master data and picks the next scene. The gameplay scenes set up the
    /// stage, and GameplayTest opens a pop panel. Any other scene name does nothing.
    /// </summary>
    IEnumerator LoadAsset() {
        var currentSceneName = SceneManager.GetActiveScene().name;
        switch (currentSceneName) {
            case "Title":
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.Title);
                break;
            case "Menu":
                StartCoroutine(MonoBehaviourSingleton<PanelManager>.Instance.PreloadPanel(new GamePanelType[3] {
                    GamePanelType.Title, GamePanelType.Loading, GamePanelType.Gameplay,
                }));
                
                // The requests below are not sent until PreloadProgress reaches 1. Until then the
                // coroutine keeps waiting.
                yield return new WaitUntil(() => MonoBehaviourSingleton<PanelManager>.Instance.PreloadProgress() >= 1f);

                // Arrivals from GameplayPrologue or LoadingTable get a full refresh of player,
                // event, shop and social data. Arrivals from Gameplay get a shorter refresh. Any
                // other FromSceneName starts no out animation.
                switch (MonoBehaviourSingleton<GameManager>.Instance.FromSceneName) {
                    case "GameplayPrologue":
                    case "LoadingTable":
                        // Requests registered after SetStart are sent by Execute at the end of
                        // this case. The lobby transition waits on the Player_Party callback
                        // chain.
                        MonoBehaviourSingleton<GameAPI>.Instance.SetStart();

                        MonoBehaviourSingleton<GameManager>.Instance.System_Get_Big_Banner();
                        MonoBehaviourSingleton<GameAPI>.Instance.Event_First_Transaction();
                        MonoBehaviourSingleton<GameAPI>.Instance.Event_Firstv2_Transaction();
                        MonoBehaviourSingleton<GameAPI>.Instance.Event_Get_Push_At();
                        MonoBehaviourSingleton<GameAPI>.Instance.Event_Get_Sign_In_Form();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Practice_Query();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_User_Info(MonoBehaviourSingleton<GameAPI>.Instance.GetLogin().uid);
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Refresh_Ranking_Realtime_List();
                        MonoBehaviourSingleton<DataManager>.Instance.Player_Shop_Info(new int[] { 6, 1, 2, 3, 4, 5 });
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Beast_List();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Guardian();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Stage();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Stage_Treasure_Info();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Vip_Status();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Buy_Quartz_List();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Query_Quartz();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Item();
                        MonoBehaviourSingleton<GameAPI>.Instance.Friend_List();
                        MonoBehaviourSingleton<GameAPI>.Instance.System_Collect_Info();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Blacklist();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Get_Soul_List();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Get_Lng_List();
                        MonoBehaviourSingleton<GameAPI>.Instance.Save_Token(MonoBehaviourSingleton<GameManager>.Instance.FirebaseToken);
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Me((success, code, userdata) => {
                            // The corps building list is requested only when the player's guild
                            // name is not empty.
                            if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.guild_name != String.Empty) {
                                MonoBehaviourSingleton<GameAPI>.Instance.System_Corps_Building_List();
                            }
                        });
                        // On success, any missing party slots with keys "1" to "6" get a default
                        // party: the leader unit followed by four zeros. For example, data holding
                        // "1" and "2" gains "3" to "6". The full set is then saved, and once the
                        // checkpoint loads the panel fades out to GameLobby. On failure no out
                        // animation starts here, while the chat step below runs either way.
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Party((success, code, userdata) => {
                            if (success) {
                                for (var i = 1; i < 7; i++) {
                                    if (!MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data.ContainsKey(i.ToString())) {
                                        MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data.Add(i.ToString(), new int[5] { MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.leader_unit, 0, 0, 0, 0 });
                                    }
                                }
                                
                                MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Party_All(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data, MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party, (success2, code2, userdata2) => {
                                    MonoBehaviourSingleton<EventManager>.Instance.LoadCheckPoint(() => {
                                        OutAnimation(GamePanelType.GameLobby);
                                    });
                                });
                            }
                            
                            // Connects chat if it is not connected. Otherwise it passes the result
                            // of HasNotification to SetChatNotification.
                            if (!MonoBehaviourSingleton<ChatManager>.Instance.IsConnected) {
                                MonoBehaviourSingleton<ChatManager>.Instance.Connect();
                            } else {
                                MonoBehaviourSingleton<ChatManager>.Instance.SetChatNotification(MonoBehaviourSingleton<ChatManager>.Instance.HasNotification());
                            }
                        });
                        MonoBehaviourSingleton<GameAPI>.Instance.Execute();
                        break;
                    case "Gameplay":
                        
                        // Fetched here because the event stage check below reads the stage type
                        // from stage_data.
                        stage_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(MasterData.stage_data, resetList);
                        game_settings_table_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(MasterData.game_settings_table_data, resetList);
                        
                        // Unless the target is the lobby, GameLobby is recorded with AddPastPanel
                        // before the target panel is shown.
                        if (MonoBehaviourSingleton<GameManager>.Instance.TargetPanelType != GamePanelType.GameLobby) {
                            MonoBehaviourSingleton<PanelManager>.Instance.AddPastPanel(GamePanelType.GameLobby);
                        }

                        MonoBehaviourSingleton<GameManager>.Instance.ExecuteSceneAction();

                        MonoBehaviourSingleton<GameAPI>.Instance.SetStart();
                        // Stage id pk_001 also refreshes the realtime ranking list.
                        if (MonoBehaviourSingleton<DataManager>.Instance.CurrentStageID == "pk_001") {
                            MonoBehaviourSingleton<GameAPI>.Instance.Player_Refresh_Ranking_Realtime_List();
                        }
                        // For an event stage headed to the EventStage panel, the target falls back
                        // to GameLobby when the server's event stage data lacks this stage's type
                        // key. The type is read before the request is made, and this request is
                        // registered ahead of the Player_Me request whose callback reads
                        // TargetPanelType.
                        if (MonoBehaviourSingleton<GameManager>.Instance.IsEventStage(MonoBehaviourSingleton<DataManager>.Instance.CurrentStageID)) {
                            var eventStageType = stage_data[MonoBehaviourSingleton<DataManager>.Instance.CurrentStageID].type;
                            if (MonoBehaviourSingleton<GameManager>.Instance.TargetPanelType == GamePanelType.EventStage) {
                                MonoBehaviourSingleton<GameAPI>.Instance.Player_Event_Stage((success, code, userdata) => {
                                    if (success && !MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Event_Stage().stage_data.ContainsKey(eventStageType.ToString())) {
                                        MonoBehaviourSingleton<GameManager>.Instance.SetTargetPanelType(GamePanelType.GameLobby);
                                    }
                                });
                            }
                        }
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Item();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit();
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Stage();
                        // The out animation waits for Player_Me and uses whatever TargetPanelType
                        // holds when the callback runs.
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Me((success, code, userdata) => {
                            OutAnimation(MonoBehaviourSingleton<GameManager>.Instance.TargetPanelType);
                        });
                        MonoBehaviourSingleton<GameAPI>.Instance.Execute();
                        break;
                }
                break;
            case "LoadingTable":
                // Runs after any pending Trans master update. It then loads the event checkpoint
                // and resets the recorded master data. If the prologue is finished or tutorials
                // are disabled it goes to Menu; otherwise it goes to GameplayPrologue on stage
                // first_battle, with GameLobby passed to SetSceneAction.
                CheckQueue(() => {
                    MonoBehaviourSingleton<EventManager>.Instance.LoadCheckPoint(() => {
                        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
                        if (MonoBehaviourSingleton<EventManager>.Instance.HasFinishedPrologue() || GameSettings.Instance.DisableTutorial) {
                            MonoBehaviourSingleton<GameManager>.Instance.LoadScenes("Menu");
                        }
                        else {
                            MonoBehaviourSingleton<DataManager>.Instance.SetStageID("first_battle");
                            MonoBehaviourSingleton<GameManager>.Instance.SetSceneAction(null, GamePanelType.GameLobby);
                            MonoBehaviourSingleton<GameManager>.Instance.LoadScenes("GameplayPrologue");
                        }
                    });
                });
                break;
            case "GameplayPrologue":
            case "Gameplay":
                // Shared by the prologue and normal gameplay. It clears refresh notification
                // callbacks, refreshes the camera, initialises GameplayManager and loads stage
                // resources, then fades out to the Gameplay panel only when PreGame calls back.
                MonoBehaviourSingleton<GameManager>.Instance.UnRegisterAllRefreshNotificationCallBack();
                
                MonoBehaviourSingleton<EventManager>.Instance.RefreshCamera();
                MonoBehaviourSingleton<GameplayManager>.Instance.Init();

                LoadGameplayResource(() => {
                    MonoBehaviourSingleton<GameplayManager>.Instance.PreGame(() => {
                        OutAnimation(GamePanelType.Gameplay);
                    });
                });
                break;
            case "GameplayTest":
                // Only loads coming from GameplayTest or Gameplay open the EditorTest pop panel,
                // with true as its single info argument. Any other origin starts no out animation.
                if (MonoBehaviourSingleton<GameManager>.Instance.FromSceneName == "GameplayTest" ||
                    MonoBehaviourSingleton<GameManager>.Instance.FromSceneName == "Gameplay") {
                    MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(PopPanelType.EditorTest, new object[] {
                        true
                    });
                    OutAnimation(PopPanelType.EditorTest);   
                }
                break;
        }
    }
}
