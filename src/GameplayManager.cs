/*
 * Runs one battle stage: it loads the stage's master data, builds the scene through a queue of
 * setup steps, tracks waves, time and energy while the battle runs, and sends the result to the
 * matching server call and result popup. PreGame and StartGame each fill m_QueueInfo with steps,
 * and NextQueue runs them one at a time. Every step must call NextQueue, directly or through a
 * callback, before the next one starts, and the empty queue then fires m_Action. SetStage must run
 * before PreGame, because it and the later steps read m_StageData, m_StageTypeData and
 * m_FormulaTableData. Update drives the timer, camera follow, wave triggers and background
 * parallax, and m_TimeScale scales all of them as well as the self-repeating energy tweens.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using UnityEngine.Events;

public class GameplayManager : MonoBehaviourSingleton<GameplayManager>
{
    public delegate void EnergyDelegate(string level);
    public EnergyDelegate onEnergyRegen;

    public delegate void SpeedDelegate(float speed);
    public SpeedDelegate onSpeed;

    public delegate void StateDelegate(State state);
    public StateDelegate onState;

    /// <summary>
    /// Distance past the camera's current x at which SetNextWave places the next wave trigger; e.g.
    /// a camera at 1200 gives a target of 1700.
    /// </summary>
    private const float WAVE_DISTANCE = 500f;
    
    // 畫面上會用到的 UI
    private RectTransform m_CameraRect;

    // 關卡資料
    private int m_Wave;                                 // 現在波數
    /// <summary>
    /// Row for the current stage, set by SetStage; the length of its ene_group is the wave count
    /// used by MaxWave, IsFinalWave, SetUpEnemy and the wave checks.
    /// </summary>
    private MasterClass.Stage_Data m_StageData;
    /// <summary>
    /// Falls back to the row keyed "1" when the stage's type has no row of its own; supplies
    /// lock_auto and helper.
    /// </summary>
    private MasterClass.Stage_Type_Data m_StageTypeData;
    private Dictionary<string, MasterClass.Formula_Table_Data> m_FormulaTableData;
    private Dictionary<string, MasterClass.Skill_Power_Table_Data> m_SkillPowerTableData;

    // 遊戲狀態
    private bool m_IsAuto;
    /// <summary>
    /// Set by SlowMo; while true, the camera stops following the front AI and SlowMoCheck returns
    /// false.
    /// </summary>
    private bool m_IsSlowMo;
    private bool m_IsBossWave;
    private bool m_IsPause;
    /// <summary>
    /// Changed only through ChangeState, so onState listeners see each change; the timer and energy
    /// loops run only in Start.
    /// </summary>
    private State m_GameState;

    // 銷毀時移除的物件
    private const string BACKGROUNDOBJ_NAME = "GameplayManager_BackgroundOBJ";

    /// <summary>
    /// Step most recently taken off m_QueueInfo; null once the queue has drained.
    /// </summary>
    private CLASS.QueueInfo m_CurrentQueueInfo;
    /// <summary>
    /// Callback handed to PreGame or StartGame; NextQueue invokes it when the queue empties, and
    /// StartGame replaces the one PreGame set.
    /// </summary>
    private UnityAction m_Action;

    public enum State
    {
        Prepare,
        Start,
        End
    }

    public int Wave
    {
        get { return m_Wave; }
    }

    public int MaxWave
    {
        get { return m_StageData.ene_group.Length; }
    }

    public State GameState
    {
        get { return m_GameState; }
    }

    /// <summary>
    /// Camera x that triggers the next wave; float.MaxValue keeps Update from triggering any wave
    /// until LevelStartAnimation or SetNextWave sets a real target.
    /// </summary>
    private float m_TargetDistance = float.MaxValue; // 下一波目標位置
    /// <summary>
    /// Every background image object created by SetupBackground; LevelStartAnimation tints each of
    /// them during the fade-in.
    /// </summary>
    private List<GameObject> m_bgObj_List = new List<GameObject>();
    /// <summary>
    /// One RectTransform per background layer, taken from the first object built for that layer;
    /// Update moves these for parallax.
    /// </summary>
    private Dictionary<BackgroundControl.Type, RectTransform> m_BGDict = new Dictionary<BackgroundControl.Type, RectTransform>();
    private Queue<CLASS.QueueInfo> m_QueueInfo = new Queue<CLASS.QueueInfo>();					// 狀態上的 Queue，依者順續執行

    // Energy
    private float m_Energy;
    private float m_ArenaEnergy;
    private float m_MaxEnergy;
    /// <summary>
    /// Scaled battle time in seconds, counted by Timer only in Start; it is compared with
    /// m_TargetTime and used in result scoring.
    /// </summary>
    private float m_Timer;

    private float m_TimeScale = 1;          // 遊戲進行時的速度，不一定是 1 倍速
    /// <summary>
    /// -99 marks that no scale is saved; GetSaveTimeScale hands back the value and resets it to
    /// -99.
    /// </summary>
    private float m_TempTimeScale = -99;    // 存後來如果還要使用的 TimeScale

    /// <summary>
    /// Created up front so that PauseEnergy, UseEnergy and AddEnergy have a sequence to act on
    /// before the first regeneration cycle.
    /// </summary>
    private DG.Tweening.Sequence m_EnergySequence = DOTween.Sequence(); // 紀錄回能的表演動畫，以便中斷；最以來能量的動畫表現
    /// <summary>
    /// Stays null until ArenaEnergyGeneration runs in Start state, hence the null checks in
    /// SetSpeed and ArenaEnergyGeneration.
    /// </summary>
    private DG.Tweening.Sequence m_ArenaEnergySequence = null;

    /// <summary>
    /// Filled by Casting without duplicates; when FinishCasting empties it, speed and mask are
    /// restored.
    /// </summary>
    private List<BasicAI> m_CastingAI = new List<BasicAI>(); // 詠唱法術的角色
    
    /// <summary>
    /// Taken from the stage's time_limit; Timer ends the battle once m_Timer reaches it.
    /// </summary>
    private float m_TargetTime;		// 目標時間
    private string m_StageID;

    /// <summary>
    /// Each master data type loaded with this list is recorded, so OnDestroy and the scene-leaving
    /// branches of StartEndGame can release it through ResetMasterData.
    /// </summary>
    private List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

    private Image m_BlackImage;
    private Dictionary<string, MasterClass.Enemy_Group_Data> m_EnemyGroupData;
    private Dictionary<string, MasterClass.Quality_Disp_Data> m_QualityDispData;
    private Dictionary<string, MasterClass.Stage_Data> m_MasterStageData;

    /// <summary>
    /// Loads the enemy group, quality display and stage tables, registering each in m_ResetList,
    /// and initialises CharacterStatManager; SetUpEnemy reads m_EnemyGroupData, so Init must run
    /// first.
    /// </summary>
    public void Init()
    {
        m_EnemyGroupData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Enemy_Group_Data>>(ENUM.MasterData.enemy_group_data, m_ResetList);
        m_QualityDispData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, m_ResetList);
        m_MasterStageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data, m_ResetList);
        CharacterStatManager.Instance.Init();
    }

    /// <summary>
    /// Releases the master data recorded in m_ResetList before the base singleton teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        MasterDataManager.Instance.ResetMasterData(m_ResetList);
        base.OnDestroy();
    }

    public Transform GetPlayerTransform()
    {
        // Looks the object up by its full scene path on every call, so the hierarchy names must
        // stay as written here; GetEnemyTransform and GetBackgroundTransform work the same way.
        return GameObject.Find("MainCamera/Gameplay_Canvas/Player_Character").GetComponent<Transform>();
    }

    public Transform GetEnemyTransform()
    {
        return GameObject.Find("MainCamera/Gameplay_Canvas/Enemy_Character").GetComponent<Transform>();
    }

    public RectTransform GetCameraRect()
    {
        // Cached after the first lookup; GetBlackImage caches the same way.
        if (m_CameraRect == null)
        {
            m_CameraRect = GameObject.Find("MainCamera/Gameplay_Canvas/GameplayCamera").GetComponent<RectTransform>();
        }
        return m_CameraRect;
    }

    public GameObject GetMaskObj()
    {
        GameObject tempObj = GameObject.Find("MainCamera/Gameplay_Canvas/Mask");
        // Moves the mask onto the camera's current anchored position each time it is fetched, so
        // it covers whatever the camera is showing.
        tempObj.GetComponent<RectTransform>().anchoredPosition = GetCameraRect().anchoredPosition;
        return tempObj;
    }

    public Image GetBlackImage()
    {
        if (m_BlackImage == null)
        {
            m_BlackImage = GameObject.Find("MainCamera/Gameplay_Canvas/Black").GetComponent<Image>();
        }
        return m_BlackImage;
    }

    #region Public Mehthod

    public float Energy
    {
        get { return m_Energy; }
    }

    // 競技場 能量
    public float ArenaEnergy
    {
        get { return m_ArenaEnergy; }
    }

    public float MaxEnergy
    {
        get { return m_MaxEnergy; }
    }

    /// <summary>
    /// Must run before PreGame: it selects the stage row and loads the type, formula and skill
    /// power tables that the setup steps and energy code read.
    /// </summary>
    public void SetStage(string stageID)
    {
        m_StageID = stageID;
        m_StageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data)[m_StageID];

        Dictionary<string, MasterClass.Stage_Type_Data> stageTypes = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Type_Data>>(ENUM.MasterData.stage_type_data, m_ResetList);
        // The stage type is matched by its number as a string key; e.g. type 3 looks up "3", and a
        // missing key uses the row for "1".
        if (stageTypes.ContainsKey(m_StageData.type.ToString()))
        {
            m_StageTypeData = stageTypes[m_StageData.type.ToString()];
        }
        else
        {
            m_StageTypeData = stageTypes["1"];
        }
        m_FormulaTableData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Formula_Table_Data>>(ENUM.MasterData.formula_table_data, m_ResetList);
        m_SkillPowerTableData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Skill_Power_Table_Data>>(ENUM.MasterData.skill_power_table_data, m_ResetList);

        m_TargetTime = m_StageData.time_limit;
    }

    public void SetIsBossWave(bool isBoss)
    {
        m_IsBossWave = isBoss;
    }

    public bool IsFinalWave
    {
        get { return m_Wave >= m_StageData.ene_group.Length; }
    }

    public float DeltaTime
    {
        get { return m_TimeScale * Time.deltaTime; }
    }

    public float TimeScale
    {
        get { return m_TimeScale; }
    }

    public float SavedTimeScale
    {
        get { return m_TempTimeScale; }
    }

    /// <summary>
    /// Toggles auto play and stores it under AutoGameplay; when the stage type locks auto, it is
    /// forced on and the preference is left unchanged.
    /// </summary>
    public void SetAuto()
    {
        if (m_StageTypeData.lock_auto)
        {
            m_IsAuto = true;
            return;
        }
        m_IsAuto = !m_IsAuto;
        ObscuredPrefs.SetBool("AutoGameplay", m_IsAuto);
    }

    /// <summary>
    /// Resets wave, energy and boss state, loads the saved auto flag, and queues the preparation
    /// steps. These are a one-second pause, background loading, party spawn and a short pause,
    /// followed by either the arena team or support, a pause and the enemies. The NextQueue call at
    /// the end starts the first step, and action runs after the last one.
    /// </summary>
    public void PreGame(UnityAction action = null)
    {
        // Reads the stored speed, but SetSpeed(1) below runs the preparation at normal speed;
        // LevelStartAnimation later applies the saved speed.
        m_TimeScale = GetSaveSpeed();

        m_Action = action;

        m_Wave = 0;
        m_Energy = 0;
        m_IsBossWave = false;

        m_IsAuto = ObscuredPrefs.GetBool("AutoGameplay");

        // The energy cap comes from the at_max formula row, which must exist.
        m_MaxEnergy = m_FormulaTableData["at_max"].formula_value;
        ChangeState(State.Prepare);
        m_Timer = 0;

        // The black image hides the stage while it is built; SetUpEnemy hides it again for
        // non-arena stages.
        GetBlackImage().gameObject.SetActive(true);
        SetSpeed(1);

        SetQueue(() => {
            Delay(1f);
        });

        SetQueue(() => {
            StartCoroutine(SetupBackground(null));
        });

        SetQueue(() => {
            SetUpParty();
        });

        SetQueue(() => {
            Delay();
        });

        switch ((ENUM.StageType)m_StageData.type)
        {
            case ENUM.StageType.Arena:
                SetQueue(() => {
                    SetUpArena();
                });
                break;
            default:
                SetQueue(() => {
                    SetUpSupport();
                });
                SetQueue(() => {
                    Delay();
                });
                SetQueue(() => {
                    SetUpEnemy();
                });
                break;
        }

        NextQueue();
    }

    /// <summary>
    /// Queues the second half of the start: guardian panel, fake guardian AI, optional story event,
    /// player ready and title animation. The guardian steps pass NextQueue as their completion
    /// callback; the others call it themselves. The action given here replaces the one from
    /// PreGame.
    /// </summary>
    public void StartGame(UnityAction action = null)
    {
        m_Action = action;

        SetQueue(() => {
            SetUpGuardian(NextQueue);
        });

        SetQueue(() => {
            SetUpFakeGuardian(NextQueue);
        });

        SetQueue(() => {
            CheckEvent();
        });

        SetQueue(() => {
            SetPlayerReady();
        });

        SetQueue(() => {
            TitleAnimation();
        });

        NextQueue();
    }

    /// <summary>
    /// Plays the stage's opening story when drama_start is set and tutorials are on, and
    /// EventManager calls NextQueue when the story ends; otherwise the queue moves on at once.
    /// </summary>
    private void CheckEvent()
    {
        if (Utility.StringCheck(m_StageData.drama_start) && !GameSettings.Instance.DisableTutorial)
        {
            if (m_StageData.type == (int)ENUM.StageType.Hell) //判斷是否為序章
            {
                // The Hell type also switches the music before handing over to the prologue story.
                MonoBehaviourSingleton<AudioManager>.Instance.PlayBGMSmooth("battle02_bgm_Loop");
                MonoBehaviourSingleton<EventManager>.Instance.CheckEvent(EventManager.StoryType.Prologue, m_StageData.drama_start, NextQueue);
            }
            else
            {
                MonoBehaviourSingleton<EventManager>.Instance.CheckEvent(EventManager.StoryType.Gameplay, m_StageData.drama_start, NextQueue);
            }
        }
        else
        {
            NextQueue();
        }
    }
    /// <summary>
    /// Both branches advance the queue; only the Prologue type skips marking the player AIs ready.
    /// </summary>
    private void SetPlayerReady()
    {
        if(m_StageData.type != (int)ENUM.StageType.Prologue)
        {
            MonoBehaviourSingleton<AIManager>.Instance.SetPlayerReady();
            NextQueue();
        }
        else
        {
            NextQueue();
        }
    }

    /// <summary>
    /// Builds three image objects for each of the three background layers whose name is set, and
    /// loads each image asynchronously. It advances the queue once the load callbacks reach
    /// stage_model_amount times three; e.g. an amount of 2 waits for 6 callbacks. A layer with an
    /// empty name adds no objects and no callbacks, so the wait ends only if amount matches the
    /// number of named layers.
    /// </summary>
    public IEnumerator SetupBackground(UnityAction action = null )
    {
        int amount = m_StageData.stage_model_amount;
        int count = 0;
        for( int mapCount = 0 ; mapCount < 3 ; mapCount++)
        {
            for( int i = 0 ; i < 3 ; i++)
            {
                string backgroundName =  string.Empty;
                switch (mapCount)
                {
                    case 0:
                        {
                            backgroundName = m_StageData.battle_bg_1;
                            break;
                        }
                    case 1:
                        {
                            backgroundName = m_StageData.battle_bg_2;
                            break;
                        }
                    case 2:
                        {
                            backgroundName = m_StageData.battle_bg_3;
                            break;
                        }
                }

                if (!Utility.StringCheck(backgroundName))
                {
                    continue;
                }

                // The third copy gets index -1, so each layer holds indices 0, 1 and -1 for
                // BackgroundControl.SetInfo.
                int index = i == 2 ? -1 : i;
                GameObject tempObj = new GameObject("Background_RawImage_" + index);
                // A fresh GameObject has no RawImage, so this branch adds one and starts it fully
                // transparent until its texture loads.
                RawImage tempRawImage = tempObj.GetComponent<RawImage>();
                if(tempRawImage == null )
                {
                    tempRawImage = tempObj.AddComponent<RawImage>();
                    Utility.SetAlpha(tempObj.transform, 0f);
                }

                var tempControl = tempObj.AddComponent<BackgroundControl>();
                // The layer type is the loop number plus one, so mapCount 0, 1 and 2 map to the
                // enum values 1, 2 and 3.
                tempControl.SetInfo((BackgroundControl.Type)(mapCount+1), index);
                m_bgObj_List.Add(tempObj);
                
                if (!m_BGDict.ContainsKey((BackgroundControl.Type)(mapCount+1)))
                {
                    // Only the first object built for a layer records its parent, which Update
                    // then scrolls as the whole layer.
                    m_BGDict.Add((BackgroundControl.Type)(mapCount+1), tempObj.transform.parent.GetComponent<RectTransform>());
                }

                //非常奇怪的掛在這，照理來講前面一定會創一個
                yield return new WaitUntil(() => tempRawImage != null);
                // Once loaded, the image is shown at full alpha but tinted black, at its native
                // size; LevelStartAnimation later fades the tint to white. Each callback counts
                // toward the wait below.
                MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadBackground(backgroundName, tempRawImage, () => {
                    tempRawImage.color = Color.black;
                    Utility.SetAlpha(tempObj.transform, 1f);
                    tempRawImage.SetNativeSize();
                    count++;
                });
            }
        }
        yield return new WaitUntil(() => count >= amount * 3);
        NextQueue();
    }
    
    /// <summary>
    /// The Gameplay_Main panel loads the guardian and calls action when done; StartGame passes
    /// NextQueue here.
    /// </summary>
    public void SetUpGuardian(UnityAction action = null)
    {
        var mainPanel = PanelManager.Instance.GetPanelScript<Gameplay_Main>(ENUM.GamePanelType.Gameplay, ENUM.PanelType.Main);
        mainPanel.LoadGuardian(action);
    }

    public void SetUpFakeGuardian(UnityAction action = null)
    {
        // With no guardian in use, the AI is skipped and action is called straight away, so the
        // queue still advances.
        string usingGuardian = DataManager.Instance.GetUsingGuardian();
        if (Utility.StringCheck(usingGuardian))
        {
            MonoBehaviourSingleton<AIManager>.Instance.GenerateGuardianFakeAI(GameAPI.Instance.GetPlayer_Guardian().guardian_data[usingGuardian], GetPlayerTransform(),action);
        }
        else
        {
            action?.Invoke();
        }
    }

    /// <summary>
    /// Builds stat data for each party member and spawns the members at the player anchor,
    /// advancing the queue when AIManager finishes. Prologue uses a fixed member list and a start x
    /// of -265; other stages read the party named by use_party and start at x -1500. IDs equal to
    /// "0" are left out.
    /// </summary>
    public void SetUpParty(UnityAction action = null)
    {
        float positionX = m_StageData.type == (int)ENUM.StageType.Prologue ? -265 : -1500;
        // 生成角色
        List<CharacterStatManager.Data> dataList = new List<CharacterStatManager.Data>();

        switch ((ENUM.StageType)m_StageData.type)
        {
            case ENUM.StageType.Prologue:
                string[] tempParty = new string[]{
                    "3136",
                    "3114",
                    "3115",
                    "3147",
                    "3148"
                };

                foreach (var partyID in tempParty)
                {
                    if(partyID != "0")
                    {
                        CharacterStatManager.Data data = CharacterStatManager.Instance.ConvertToData(partyID);
                        dataList.Add(data);
                    }
                }
                break;
            default:
                // use_party is turned into the string key for party_data; that entry must exist.
                string useUnitTeam = Utility.LoadString(GameAPI.Instance.GetPlayer_Party().use_party, string.Empty);
                // 現在編成的角色
                int[] unitPartyID = GameAPI.Instance.GetPlayer_Party().party_data[useUnitTeam];

                for (int i = 0; i < unitPartyID.Length; i++)
                {
                    string partyID = Utility.LoadString(unitPartyID[i], string.Empty);
                    if (partyID != "0")
                    {
                        APIClass.Player_Unit.Unit_Data unitData = DataManager.Instance.GetUnitData(partyID);
                        // CharacterStatManager is re-initialised before each member is converted.
                        CharacterStatManager.Instance.Init();
                        CharacterStatManager.Data data = CharacterStatManager.Instance.ConvertToData(partyID, unitData);
                        dataList.Add(data);
                    }
                }
                break;
        }
        MonoBehaviourSingleton<AIManager>.Instance.GenerateParty(dataList.ToArray(), GetPlayerTransform(), positionX, NextQueue);
    }

    /// <summary>
    /// Spawns the opposing arena team from the team info at the enemy anchor, at x 265, and
    /// advances the queue when done.
    /// </summary>
    public void SetUpArena(UnityAction action = null)
    {        
        List<CharacterStatManager.Data> dataList = new List<CharacterStatManager.Data>();
        var teamData = GameAPI.Instance.GetPlayer_User_Teaminfo();
        for (int i = 0; i < teamData.teaminfo_data.Length; i++)
        {
            var data = CharacterStatManager.Instance.ConvertToData(teamData.teaminfo_data[i]);
            dataList.Add(data);
        }
        MonoBehaviourSingleton<AIManager>.Instance.GenerateArena(dataList.ToArray(), GetEnemyTransform(), 265f, NextQueue);
    }

    #region Queue
    /// <summary>
    /// Waits timer seconds on a DOTween interval, then advances the queue; used between setup
    /// steps, with a default of 0.1 seconds.
    /// </summary>
    private void Delay(float timer = 0.1f)
    {
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(timer).AppendCallback(() =>{
            NextQueue();
        });
    }
    #endregion

    /// <summary>
    /// Hides the black cover and spawns every wave's enemy group at once, numbered from 1, at x
    /// -5000. Each spawn callback raises count; the last one sets the wave count and advances the
    /// queue, so with three groups the queue moves on after the third callback. With no groups, no
    /// callback fires and the queue stays where it is.
    /// </summary>
    public void SetUpEnemy(UnityAction action = null)
    {
        GetBlackImage().gameObject.SetActive(false);
        // 生成角色
        int count = 0;
        for (int i = 0; i < m_StageData.ene_group.Length; i++)
        {
            MasterClass.Enemy_Group_Data.Enemy_List[] enemyList = m_EnemyGroupData[m_StageData.ene_group[i]].enemy_list;
            MonoBehaviourSingleton<AIManager>.Instance.GenerateEnemy(enemyList, i + 1, GetEnemyTransform(), -5000f, () => {
                count++;
                if (count >= m_StageData.ene_group.Length)
                {
                    MonoBehaviourSingleton<AIManager>.Instance.SetWaveCount(m_StageData.ene_group.Length);
                    NextQueue();
                }
            });
        }
    }

    /// <summary>
    /// Spawns the support unit only when the enter-stage data exists, names a unit, and the stage
    /// type allows helpers; otherwise it advances directly.
    /// </summary>
    public void SetUpSupport(UnityAction action = null)
    {
        APIClass.Player_Enter_Stage enterStage = GameAPI.Instance.GetPlayer_Enter_Stage();
        if (enterStage != null && Utility.StringCheck(enterStage.support_unit_data.unit_id) && m_StageTypeData.helper)
        {
            MonoBehaviourSingleton<AIManager>.Instance.GenerateSupport(enterStage.support_unit_data, GetPlayerTransform(), NextQueue);
        }
        else
        {
            NextQueue();
        }
    }

    /// <summary>
    /// The End state guard ignores later calls, so this runs once per battle. It halts every living
    /// AI on both sides, then hands over to CheckCanEnd to wait for the result screen.
    /// </summary>
    public void EndGame(bool isVictory)
    {
        if (m_GameState != State.End)
        {
            ChangeState(State.End);

            foreach (BasicAI ai in MonoBehaviourSingleton<AIManager>.Instance.PlayerAI_List)
            {
                if (!ai.IsDead)
                {
                    ai.Stop();
                }
            }

            foreach (BasicAI ai in MonoBehaviourSingleton<AIManager>.Instance.EnemyAI_List)
            {
                if (!ai.IsDead)
                {
                    ai.Stop();
                }
            }
            CheckCanEnd(isVictory);
        }
    }

    /// <summary>
    /// Plays the finishing slow motion once. It locks buttons, saves the current scale, drops play
    /// to 0.25 and zooms the camera onto the given AI. It then restores the saved speed and pans
    /// back to the front AI with the normal zoom.
    /// </summary>
    public void SlowMo(BasicAI ai)
    {
        if (!m_IsSlowMo)
        {
            MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true);
            m_IsSlowMo = true;
            SaveTimeScale();
            SetSpeed(0.25f);

            Camera targetCamera = GetCameraRect().GetComponent<Camera>();
            DG.Tweening.Sequence tempSequence = DOTween.Sequence();

            // The sequence also runs at 0.25, so its 0.75-second zoom plays four times slower.
            tempSequence.timeScale = 0.25f;
            tempSequence.Append(GetCameraRect().DOAnchorPos(ai.Position, 0.75f))
                        .Join(DOTween.To(() => targetCamera.orthographicSize, x => targetCamera.orthographicSize = x, 0.75f, 0.75f))
                        .AppendCallback(() => {
                            // The speed for the pan back comes from the stored preference and is
                            // applied both to this sequence and to gameplay.
                            float target = GetSaveSpeed();
                            tempSequence.timeScale = target;
                            SetSpeed(target);
                        })
                        .Append(GetCameraRect().DOAnchorPos(new Vector2(MonoBehaviourSingleton<AIManager>.Instance.GetFrontAI().Position.x + 200, 0), 0.5f).SetEase(Ease.Linear))
                        .Join(DOTween.To(() => targetCamera.orthographicSize, x => targetCamera.orthographicSize = x, 1f, 0.5f).SetEase(Ease.Linear));
        }
    }

    /// <summary>
    /// Reads the stored speed with a default of 1 and corrects it: values of 0 or below become 1,
    /// and 1.25 becomes 1.5, both written back. E.g. a stored 1.25 returns 1.5, and later reads
    /// also see 1.5.
    /// </summary>
    public float GetSaveSpeed()
    {
        float saveSpeed = ObscuredPrefs.GetFloat("Speed", 1f);
        if (saveSpeed <= 0)
        {
            saveSpeed = 1;
            ObscuredPrefs.SetFloat("Speed", saveSpeed);
        }
        else if (saveSpeed == 1.25f)
        {
            saveSpeed = 1.5f;
            ObscuredPrefs.SetFloat("Speed", saveSpeed);
        }
        return saveSpeed;
    }

    /// <summary>
    /// Waits until the result screen can be shown. Hell stages go straight to the losing end
    /// animation, whatever isVictory says. Other stages check every 0.5 seconds. If loot is still
    /// on the field or the panel reports CanEnd as false, the method calls itself again with
    /// shouldVoice false, so the victory voice plays at most once.
    /// </summary>
    private void CheckCanEnd(bool isVictory, bool shouldVoice = true)
    {
        Gameplay_Main main = PanelManager.Instance.GetPanelScript<Gameplay_Main>(ENUM.GamePanelType.Gameplay, ENUM.PanelType.Main);
        if (m_StageData.type == (int)ENUM.StageType.Hell)
        {
            //#59 如果玩家死亡卻顯示任務失敗，所以地獄序章死亡則直接設定失敗
            main.EndGameAnimation(false, () =>
            {
                StartEndGame(false);
            });
        }
        else
        {
            DG.Tweening.Sequence tempSequence = DOTween.Sequence();
            //#59 如果玩家死亡卻顯示任務失敗，增加容錯0.5秒
            tempSequence.AppendInterval(0.5f).AppendCallback(() =>
            {
                //擊殺敵人時隨機播放一個活著的角色的勝利台詞
                if (isVictory && shouldVoice)
                {
                    // Picks a random living party member and plays its victory line if it has one;
                    // with nobody alive, nothing plays.
                    var aliveCharacter = MonoBehaviourSingleton<TargetManager>.Instance.ActiveList(MonoBehaviourSingleton<AIManager>.Instance.PlayerAI_List);
                    if (aliveCharacter.Count > 0)
                    {
                        int randomIndex = Random.Range(0, aliveCharacter.Count);
                        string winVoice = DataManager.Instance.GetCharacterData(aliveCharacter[randomIndex].ID).battle_voice_4;
                        if (Utility.StringCheck(winVoice))
                        {
                            MonoBehaviourSingleton<AudioManager>.Instance.PlayVoice(winVoice);
                        }
                    }
                }

                //需要等掉落都掉下來再結算
                if (MonoBehaviourSingleton<LootManager>.Instance.LootCount <= 0)
                {
                    if (main.CanEnd)
                    {
                        main.EndGameAnimation(isVictory, () => {
                            StartEndGame(isVictory);
                        });
                    }
                    else
                    {
                        CheckCanEnd(isVictory, false);
                    }
                }
                else
                {
                    CheckCanEnd(isVictory, false);
                }
            });
        }
    }

    /// <summary>
    /// Sends the result for the stage type. A loss in Prologue or GuildWar, and a win in GuildWar,
    /// fade the music, release master data and load the Menu scene. Arena, Cave, dungeon and other
    /// stages report to the server, whose callbacks show the result popup; a default loss arms the
    /// purchase popup flag and shows BattleLose directly.
    /// </summary>
    public void StartEndGame(bool isVictory)
    {
        if (!isVictory)
        {
            switch ((ENUM.StageType)m_StageData.type)
            {
                case ENUM.StageType.Prologue:
                    MonoBehaviourSingleton<AudioManager>.Instance.FadeOutBGM();
                    MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(m_ResetList);
                    StartCoroutine(MonoBehaviourSingleton<GameManager>.Instance.LoadScene("Menu"));
                    break;
                case ENUM.StageType.Arena:
                    // isVictory is also passed as the last argument, matching the bool that
                    // OnPlayer_Ranking_Realtime_Challengeresult reads from userData.
                    GameAPI.Instance.Player_Ranking_Realtime_Challengeresult(isVictory, OnPlayer_Ranking_Realtime_Challengeresult, true, isVictory);
                    break;
                case ENUM.StageType.Cave:
                    GameAPI.Instance.Cave_Fight_End(0, OnCaveFightEnd, true, 0);
                    break;
                case ENUM.StageType.GuildWar:
                    MonoBehaviourSingleton<AudioManager>.Instance.FadeOutBGM();
                    MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(m_ResetList);
                    StartCoroutine(MonoBehaviourSingleton<GameManager>.Instance.LoadScene("Menu"));
                    break;
                default:
                    CheckSetShowNewFirstPurchsePopupFlag();
                    PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BattleLose);
                    break;
            }
        }
        else   
        {
            switch ((ENUM.StageType)m_StageData.type)
            {
                case ENUM.StageType.Arena:
                    GameAPI.Instance.Player_Ranking_Realtime_Challengeresult(isVictory, OnPlayer_Ranking_Realtime_Challengeresult, true, isVictory);
                    break;
                case ENUM.StageType.Cave:
                    // 1 marks the cave as cleared; the value is sent to the server and handed on
                    // to OnCaveFightEnd.
                    int isFinishData = 0;
                    string stageID = DataManager.Instance.GetLastEnteredStageInfo().stageId;
                    // The cave number is the stage ID with the cave_ prefix removed, or 0 when it
                    // doesn't parse; numbers above 1000 always count as cleared.
                    int caveNumber = Utility.LoadInt(stageID.Replace("cave_", string.Empty), 0);
                    if (caveNumber > 1000)
                    {
                        isFinishData = 1;
                    }
                    else
                    {
                        Dictionary<string, MasterClass.Cave_Data> caveData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Cave_Data>>(ENUM.MasterData.cave_data, m_ResetList);
                        // Otherwise today's floor condition decides: type 1 always clears, type 2
                        // needs m_Timer below condition_value, type 3 needs player deaths at or
                        // below it, and any other type leaves 0. E.g. type 2 with a value of 90
                        // and a 75-second battle sends 1.
                        switch (caveData[GameAPI.Instance.GetCave_Current().today_floor.ToString()].condition_type)
                        {
                            case 1:
                                isFinishData = 1;
                                break;
                            case 2:
                                isFinishData = m_Timer < caveData[GameAPI.Instance.GetCave_Current().today_floor.ToString()].condition_value ? 1 : 0;
                                break;
                            case 3:
                                isFinishData = MonoBehaviourSingleton<AIManager>.Instance.PlayerDeathCount() <= caveData[GameAPI.Instance.GetCave_Current().today_floor.ToString()].condition_value ? 1 : 0;
                                break;
                        }
                    }
                    GameAPI.Instance.Cave_Fight_End(isFinishData, OnCaveFightEnd, true, isFinishData);
                    break;
                case ENUM.StageType.Exp:
                case ENUM.StageType.Coin:
                case ENUM.StageType.Challenge:
                    // The score is one fixed point, plus one for finishing within 60 seconds, plus
                    // one if every party member is alive; e.g. 45 seconds with one loss gives 1 +
                    // 1 + 0 = 2.
                    int fullHPValue = 1;
                    int time = m_Timer <= 60 ? 1 : 0;
                    int aliveValue = MonoBehaviourSingleton<AIManager>.Instance.IsAllAlive() ? 1 : 0;
                    int dungeonScore = fullHPValue + time + aliveValue;
                    int[] finishCondition = new int[] { fullHPValue, time, aliveValue };
                    GameAPI.Instance.Dungeon_Fight_Victory(dungeonScore, OnDungeon_Fight_Victory, true, finishCondition);
                    break;
                case ENUM.StageType.GuildWar:
                    MonoBehaviourSingleton<AudioManager>.Instance.FadeOutBGM();
                    MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(m_ResetList);
                    StartCoroutine(MonoBehaviourSingleton<GameManager>.Instance.LoadScene("Menu"));
                    break;
                default:
                    //過關條件計分
                    int fullHPValue_main = 1;
                    int time_main = m_Timer <= 60f ? 1 : 0;
                    int aliveValue_main = MonoBehaviourSingleton<AIManager>.Instance.IsAllAlive() ? 1 : 0;
                    int[] finish_condition_main = new int[] { fullHPValue_main, time_main, aliveValue_main };
                    // The same three flags and the whole seconds of m_Timer feed
                    // CalculateStageScore; a rank of 2 or above also arms the first-purchase popup
                    // flag.
                    int score = MonoBehaviourSingleton<DataManager>.Instance.CalculateStageScore(finish_condition_main, Mathf.FloorToInt(m_Timer));
                    var rank = MonoBehaviourSingleton<DataManager>.Instance.CalculateRanKByStageScore(score);
                    if((int)rank >= 2)
                    {
                        CheckSetShowNewFirstPurchsePopupFlag();
                    }

                    GameAPI.Instance.Player_Stage_Victory(finish_condition_main, score, OnPlayer_Stage_Victory,true, finish_condition_main);
                    break;
            }
        }
    }

    /// <summary>
    /// Arms the first-purchase popup flag for this player and stores the current timestamp. When
    /// the flag key already exists, both are rewritten only if the current timestamp exceeds the
    /// stored one by more than 21600.
    /// </summary>
    private void CheckSetShowNewFirstPurchsePopupFlag()
    {
        if(ObscuredPrefs.HasKey(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid))
        {
            int lastTime = ObscuredPrefs.GetInt(CONST.Player_Perfs_Keys_Last_Time_Show_New_First_Purchase_Popup + CONST.Player_Uid);
            if ((int)Utility.GetTimestamp(System.DateTime.Now) - lastTime > 21600)
            {
                ObscuredPrefs.SetBool(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid, true);
                ObscuredPrefs.SetInt(CONST.Player_Perfs_Keys_Last_Time_Show_New_First_Purchase_Popup + CONST.Player_Uid, (int)Utility.GetTimestamp(System.DateTime.Now));
            }
        }
        else
        {
            ObscuredPrefs.SetBool(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid, true);
            ObscuredPrefs.SetInt(CONST.Player_Perfs_Keys_Last_Time_Show_New_First_Purchase_Popup + CONST.Player_Uid, (int)Utility.GetTimestamp(System.DateTime.Now));
        }
    }

    /// <summary>
    /// On success, shows the arena result popup with the win flag read from userData; a failed call
    /// shows nothing.
    /// </summary>
    private void OnPlayer_Ranking_Realtime_Challengeresult(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            bool isVictory = Utility.LoadBool(userData);
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.ArenaBattleResult, isVictory);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.ArenaBattleResult);
        }
    }

    /// <summary>
    /// After a successful stage victory call, this records the newbie mission event and the elite
    /// count and updates the travel shop flag. It then opens the win popup with party state, time
    /// and the finish flags cast back from userData.
    /// </summary>
    private void OnPlayer_Stage_Victory(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            CheckNewbieMission();
            CheckEliteEnterCount();
            GameManager.Instance.CheckSetGetTravelShopDataFlag(GameAPI.Instance.GetPlayer_Stage_Victory().shop_mystic_is_active);
            Dictionary<string, bool> playerState = MonoBehaviourSingleton<AIManager>.Instance.GetPlayerState();
            int[] finish_condition = (int[])userData;
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.BattleWin, playerState, m_Timer, finish_condition);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BattleWin);
        }
    }

    /// <summary>
    /// Elite stages increase the locally held sweep_count of the last entered stage.
    /// </summary>
    private void CheckEliteEnterCount()
    {
        string tempStageID = DataManager.Instance.GetLastEnteredStageInfo().stageId;
        if (DataManager.Instance.GetStageAreaType(tempStageID) == ENUM.AreaType.Elite)
        {
            DataManager.Instance.GetPlayerStageData(tempStageID).sweep_count++;
        }
    }


    /// <summary>
    /// Logs the mission event only for stage main_0106, and only while the player's stage data
    /// under key "1" holds that stage as unfinished; a missing entry returns early.
    /// </summary>
    private void CheckNewbieMission()
    {
        string tempStageID = DataManager.Instance.GetLastEnteredStageInfo().stageId;
        if (tempStageID != "main_0106")
        {
            return;
        }
        if (!GameAPI.Instance.GetPlayer_Stage().stage_data["1"].stage.ContainsKey(tempStageID))
        {
            return;
        }
        if (!GameAPI.Instance.GetPlayer_Stage().stage_data["1"].stage[tempStageID].is_finished)
        {
            API.EventLog("MISSION", new string[] { "0", "1", tempStageID });
        }
    }

    /// <summary>
    /// Shows the special stage finish popup with the time, the finish flags from userData and the
    /// stage type.
    /// </summary>
    private void OnDungeon_Fight_Victory(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            int[] finish_condition = (int[])userData;
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.SPStageFinish, m_Timer, finish_condition, (ENUM.StageType)m_StageData.type);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.SPStageFinish);
        }
    }
    /// <summary>
    /// userData carries the isFinishData value from StartEndGame: 1 opens the win popup, and any
    /// other value opens the lose popup.
    /// </summary>
    private void OnCaveFightEnd(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            Dictionary<string, bool> playerState = MonoBehaviourSingleton<AIManager>.Instance.GetPlayerState();
            int isFinish = Utility.LoadInt(userData);
            if (isFinish == 1)
            {
                PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.BattleWin, playerState, m_Timer);
                PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BattleWin);
            }
            else
            {
                PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BattleLose);
            }
        }
    }

    /// <summary>
    /// Sets m_TimeScale and passes it on. A given speed is applied without saving. The default of
    /// -99 instead moves the saved speed through 1, 1.5, 2 and back to 1 and stores the result;
    /// e.g. a saved 1.5 becomes 2. Both energy sequences take the new scale; 0 pauses them, any
    /// other value resumes and restarts the regeneration loops, and onSpeed reports the final
    /// scale.
    /// </summary>
    public float SetSpeed(float speed = -99f)
    {
        if(speed != -99f)
        {
            m_TimeScale = speed;
        }
        else
        {
            m_TimeScale = GetSaveSpeed();
            // A saved value other than 1, 1.5 or 2 is kept and stored unchanged.
            if (m_TimeScale == 1)
            {
                m_TimeScale = 1.5f;
            }
            else if (m_TimeScale == 1.5f)
            {
                m_TimeScale = 2f;
            }
            else if (m_TimeScale == 2f)
            {
                m_TimeScale = 1f;
            }
            ObscuredPrefs.SetFloat("Speed", m_TimeScale);
        }

        if (m_EnergySequence != null)
        {
            m_EnergySequence.timeScale = m_TimeScale;
        }
        if (m_ArenaEnergySequence != null)
        {
            m_ArenaEnergySequence.timeScale = m_TimeScale;
        }

        // This tests the argument, not m_TimeScale, so only an explicit 0 pauses energy.
        if (speed == 0)
        {
            PauseEnergy(true);
        }
        else
        {
            // 回能核心
            PauseEnergy(false);
            EnergyGeneration();
            ArenaEnergyGeneration();
        }
        onSpeed?.Invoke(m_TimeScale);
        return m_TimeScale;
    }

    /// <summary>
    /// True when a hit would finish the last active enemy of a boss wave and slow motion hasn't
    /// played yet. HP is truncated first; e.g. 120.7 HP against 130 damage counts as lethal. Player
    /// AIs never trigger it.
    /// </summary>
    public bool SlowMoCheck(BasicAI ai, float damage)
    {
        if (!ai.IsPlayer && (int)ai.HP <= damage &&
            m_IsBossWave &&
            MonoBehaviourSingleton<TargetManager>.Instance.ActiveList(MonoBehaviourSingleton<AIManager>.Instance.EnemyAI_List).Count <= 1 &&
            !m_IsSlowMo)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the panel's title animation and advances the queue at once without waiting for it;
    /// LevelStartAnimation runs when the title animation reports back.
    /// </summary>
    private void TitleAnimation()
    {
        var mainPanel = PanelManager.Instance.GetPanelScript<Gameplay_Main>(ENUM.GamePanelType.Gameplay, ENUM.PanelType.Main);
        mainPanel.TitleAnimation(() => LevelStartAnimation());

        NextQueue();
    }

    /// <summary>
    /// Applies the saved speed, removes the black cover, and fades all background images from black
    /// to white over 0.5 seconds. Arena stages then play the start animation and enter Start with
    /// both energy loops. Other stages set the first wave trigger 250 past the camera, so Update's
    /// wave check moves the battle into Start.
    /// </summary>
    private void LevelStartAnimation(UnityAction action = null)
    {
        SetSpeed(GetSaveSpeed());
        GetBlackImage().gameObject.SetActive(false);

        Color color = Color.black;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(DOTween.To(() => color, x => color = x, Color.white, 0.5f).OnUpdate(() => {
            foreach( var item in m_bgObj_List)
            {
                Utility.SetColor(item.transform, color);
            }
        })).AppendCallback(() => {
            switch ((ENUM.StageType)m_StageData.type)
            {
                case ENUM.StageType.Arena:
                    UnityAction startAction = () => {
                        ChangeState(State.Start);
                        MonoBehaviourSingleton<AIManager>.Instance.StartCD();
                        EnergyGeneration();
                        ArenaEnergyGeneration();
                        MonoBehaviourSingleton<AIManager>.Instance.SetReady();
                    };

                    var mainPanel = PanelManager.Instance.GetPanelScript<Gameplay_Main>(ENUM.GamePanelType.Gameplay, ENUM.PanelType.Main);
                    mainPanel.StartGameAnimation(startAction);
                    break;
                default:
                    m_Wave = 0;
                    m_TargetDistance = GetCameraRect().anchoredPosition.x + 250f;
                    shouldCheck = true;
                    break;
            }
            MonoBehaviourSingleton<SCTManager>.Instance.Init();
        });
    }

    /// <summary>
    /// Called between waves; it arms the wave check for a point WAVE_DISTANCE ahead of the camera.
    /// </summary>
    public void SetNextWave()
    {
        m_TargetDistance = GetCameraRect().anchoredPosition.x + WAVE_DISTANCE;
        shouldCheck = true;
    }
    /// <summary>
    /// Triggered by Update when the camera reaches m_TargetDistance. Moves to the next wave without
    /// going past the wave count, then has AIManager lay out the enemy party 1000 past the trigger
    /// point. If the battle isn't yet in Start, the callback enters Start, starts AI cooldowns and
    /// starts the energy loop.
    /// </summary>
    private void CheckWave()
    {
        // Cleared first so that Update doesn't call this again on later frames until SetNextWave
        // or LevelStartAnimation rearm it.
        shouldCheck = false;
        m_Wave = m_Wave + 1 <= m_StageData.ene_group.Length ? m_Wave + 1 : m_Wave;
        if (m_Wave <= m_StageData.ene_group.Length)
        {
            StartCoroutine(MonoBehaviourSingleton<AIManager>.Instance.SortPartyPos(ENUM.PlayerType.Enemy, m_TargetDistance + 1000f, () => 
            {
                if(m_GameState != State.Start)
                {
                    ChangeState(State.Start);
                    MonoBehaviourSingleton<AIManager>.Instance.StartCD();
                    EnergyGeneration();
                }
            }));
        }
        else
        {
            if (!m_IsSlowMo)
                EndGame(true);
        }

    }

    private void ChangeState(State state)
    {
        m_GameState = state;
        if (onState != null)
        {
            onState(m_GameState);
        }
    }
    #endregion

    public Transform GetBackgroundTransform()
    {
        return GameObject.Find("MainCamera/Background_Canvas").GetComponent<Transform>();
    }

    #region Energy
    public int EnergyLevel
    {
        get { return (int)m_Energy; }
    }

    /// <summary>
    /// On each frame, advances the timer; for non-Prologue stages it also moves the camera, checks
    /// the wave trigger and scrolls the background layers.
    /// </summary>
    private void Update()
    {

        Timer();
        // 國王序章 不隨角色移動
        if (m_StageData != null && m_StageData.type != (int)ENUM.StageType.Prologue)
        {
            BasicAI ai = MonoBehaviourSingleton<AIManager>.Instance.GetFrontAI();
            if (ai != null)
            {
                // The camera starts following once the front AI reaches x -200, heading for a
                // point 200 ahead of it at 300 units per scaled second; it holds still during slow
                // motion.
                if (ai.Position.x >= -200 && !m_IsSlowMo)
                {
                    GetCameraRect().anchoredPosition = Vector2.MoveTowards(GetCameraRect().anchoredPosition, new Vector2(ai.Position.x + 200, 0), 300 * DeltaTime);
                }
            }

            // m_Wave below the wave count stops triggers after the last wave, and an
            // m_TargetDistance of 0 is treated as unset.
            if (shouldCheck && m_TargetDistance != 0)
            {
                if ((GetCameraRect().anchoredPosition.x) >= m_TargetDistance && m_Wave < m_StageData.ene_group.Length)
                {
                    CheckWave();
                }
            }

            // Parallax: when the camera x is positive, Top trails it by 1% and Middle by 5% of its
            // distance from the layer's base value, while Bottom stays put. E.g. a camera at 1000
            // with bases of 0 puts Top at 990 and Middle at 950.
            foreach (var item in m_BGDict.Keys)
            {
                float layerX = 0f;
                switch(item)
                {
                    case BackgroundControl.Type.Top:
                        {
                            layerX = GetCameraRect().anchoredPosition.x > 0 ? GetCameraRect().anchoredPosition.x - (GetCameraRect().anchoredPosition.x - topValue) * 0.01f : m_BGDict[item].anchoredPosition.x;
                            break;
                        }
                    case BackgroundControl.Type.Bottom:
                        {
                            layerX = m_BGDict[item].anchoredPosition.x;
                            break;
                        }
                    case BackgroundControl.Type.Middle:
                        {
                            layerX = GetCameraRect().anchoredPosition.x > 0 ? GetCameraRect().anchoredPosition.x - (GetCameraRect().anchoredPosition.x - middleValue) * 0.05f : m_BGDict[item].anchoredPosition.x;
                            break;
                        }
                }

                // A layer that falls 1920 or more behind the camera jumps to the camera position,
                // and that x becomes its new base, so the parallax offset restarts from zero.
                if(m_BGDict[item].anchoredPosition.x <= GetCameraRect().anchoredPosition.x - 1920f)
                {
                    m_BGDict[item].anchoredPosition = GetCameraRect().anchoredPosition;

                    switch (item)
                    {
                        case BackgroundControl.Type.Top:
                            topValue = m_BGDict[item].anchoredPosition.x;
                            break;
                        case BackgroundControl.Type.Middle:
                            middleValue = m_BGDict[item].anchoredPosition.x;
                            break;
                    }
                }
                else
                {
                    m_BGDict[item].anchoredPosition = new Vector2(layerX, 0);
                }
            }
        }
    }

    /// <summary>
    /// Base x values for the Middle and Top parallax layers, updated each time a layer is reset
    /// onto the camera.
    /// </summary>
    float middleValue = 0;
    float topValue = 0;

    /// <summary>
    /// Counts scaled time while in Start, and reaching the time limit ends the battle. Arena
    /// compares the remaining HP fractions, with a tie going to the player; e.g. 600/1000 against
    /// 500/1000 is a win. Every other stage type loses on timeout.
    /// </summary>
    private void Timer()
    {
        if(m_GameState == State.Start)
        {
            m_Timer += DeltaTime;
            if (m_Timer >= m_TargetTime)
            {
                switch ((ENUM.StageType)m_StageData.type)
                {
                    case ENUM.StageType.Arena:
                        float playerScale = MonoBehaviourSingleton<AIManager>.Instance.AllPlayerHP / MonoBehaviourSingleton<AIManager>.Instance.AllPlayerMaxHP;
                        float enemyScale = MonoBehaviourSingleton<AIManager>.Instance.AllEnemyHP / MonoBehaviourSingleton<AIManager>.Instance.AllEnemyMaxHP;
                        if (playerScale >= enemyScale)
                        {
                            EndGame(true);
                        }
                        else
                        {
                            EndGame(false);
                        }
                        break;
                    default:
                        EndGame(false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Armed by LevelStartAnimation and SetNextWave, cleared by CheckWave.
    /// </summary>
    private bool shouldCheck;

    /// <summary>
    /// A self-repeating one-second regeneration cycle. Completing the previous sequence sends its
    /// tween to its end value. Then, only in Start, it tweens m_Energy up by EnergyRegen of the
    /// party's current and max HP at the current time scale, clamping to 0..10 on every update, and
    /// calls itself at the end. Leaving Start stops the chain on its next call.
    /// </summary>
    private void EnergyGeneration()
    {
        if (m_EnergySequence != null)
        {
            m_EnergySequence.Complete();
        }
        if(m_GameState == State.Start)
        {
            var targetEnergy = m_Energy + CharacterStatManager.Instance.EnergyRegen(MonoBehaviourSingleton<AIManager>.Instance.AllPlayerHP, MonoBehaviourSingleton<AIManager>.Instance.AllPlayerMaxHP);
            m_EnergySequence = DOTween.Sequence();
            m_EnergySequence.timeScale = m_TimeScale;
            m_EnergySequence.Append(DOTween.To(() => m_Energy, x => m_Energy = x, targetEnergy, 1f).OnUpdate(() => {
                                m_Energy = Mathf.Clamp(m_Energy, 0, 10);
                            }))
                            .AppendCallback(() => EnergyGeneration());
        }
    }

    /// <summary>
    /// The same loop for the arena opponent's energy, driven by the enemy side's HP totals.
    /// </summary>
    private void ArenaEnergyGeneration()
    {
        if (m_ArenaEnergySequence != null)
        {
            m_ArenaEnergySequence.Complete();
        }
        if (m_GameState == State.Start)
        {
            var targetEnergy = m_ArenaEnergy + CharacterStatManager.Instance.EnergyRegen(MonoBehaviourSingleton<AIManager>.Instance.AllEnemyHP, MonoBehaviourSingleton<AIManager>.Instance.AllEnemyMaxHP);
            m_ArenaEnergySequence = DOTween.Sequence();
            m_ArenaEnergySequence.timeScale = m_TimeScale;
            m_ArenaEnergySequence.Append(DOTween.To(() => m_ArenaEnergy, x => m_ArenaEnergy = x, targetEnergy, 1f).OnUpdate(() => {
                m_ArenaEnergy = Mathf.Clamp(m_ArenaEnergy, 0, 10);
            }))
                            .AppendCallback(() => ArenaEnergyGeneration());
        }
    }

    /// <summary>
    /// Called from SetSpeed; it pauses both energy tweens for a speed of 0 and resumes them
    /// otherwise.
    /// </summary>
    private void PauseEnergy(bool isPause)
    {
        if (isPause)
        {
            m_EnergySequence.Pause();
            m_ArenaEnergySequence.Pause();
        }
        else
        {
            m_EnergySequence.Play();
            m_ArenaEnergySequence.Play();
        }
    }

    #endregion

    #region Public Methodd
    /// <summary>
    /// Registers an AI as casting, at most once; UseEnergy and UseArenaEnergy call it.
    /// </summary>
    public void Casting(BasicAI targetAI)
    {
        if (!m_CastingAI.Contains(targetAI))
        {
            m_CastingAI.Add(targetAI);
        }
    }

    public int CastingCount
    {
        get { return m_CastingAI.Count; }
    }

    public bool IsCasting
    {
        get { return m_CastingAI.Count > 0; }
    }

    public bool IsAuto
    {
        get { return m_IsAuto; }
    }

    public bool IsPause
    {
        get { return m_IsPause; }
    }

    public bool IsSlowMo
    {
        get { return m_IsSlowMo; }
    }

    /// <summary>
    /// Drops the AI from the casting list. When the last caster finishes, it restores the saved
    /// speed, which also restarts energy regeneration, and hides the mask.
    /// </summary>
    public void FinishCasting(BasicAI targetAI)
    {
        if (m_CastingAI.Contains(targetAI))
        {
            m_CastingAI.Remove(targetAI);
            if (m_CastingAI.Count <= 0)
            {
                GameplayManager.Instance.SetSpeed(GetSaveSpeed());
                GameplayManager.Instance.SetMask(false);
            }
        }
    }
    
    public void SaveTimeScale()
    {
        m_TempTimeScale = m_TimeScale;
    }
    
    /// <summary>
    /// Returns the scale stored by SaveTimeScale, or -99 when none is stored, and clears it, so a
    /// second call returns -99.
    /// </summary>
    public float GetSaveTimeScale()
    {
        float tempValue = m_TempTimeScale;
        m_TempTimeScale = -99;
        return tempValue;
    }
    
    public string StageID
    {
        get { return m_StageID; }
    }
    
    public MasterClass.Stage_Data StageData
    {
        get { return m_StageData; }
    }

    public MasterClass.Stage_Type_Data StageTypeData
    {
        get { return m_StageTypeData; }
    }

    public Dictionary<string, MasterClass.Formula_Table_Data> FormulaTableData
    {
        get { return m_FormulaTableData; }
    }

    public Dictionary<string, MasterClass.Skill_Power_Table_Data> SkillPowerTableData
    {
        get { return m_SkillPowerTableData; }
    }

    public float GameTimer
    {
        get { return m_Timer; }
    }

    /// <summary>
    /// Pausing saves the current scale and sets speed 0, which pauses the energy tweens; resuming
    /// applies the stored preference speed, not the saved scale. The music pauses and resumes along
    /// with it.
    /// </summary>
    public void Pause(bool isPaused)
    {
        m_IsPause = isPaused;
        if (isPaused)
        {
            SaveTimeScale();
            SetSpeed(0);
        }
        else
        {
            SetSpeed(GetSaveSpeed());
        }

        MonoBehaviourSingleton<AudioManager>.Instance.PauseBGM(isPaused);
    }

    /// <summary>
    /// Spends energy for a living AI's skill. It marks the AI as casting, kills the regeneration
    /// tween without its end callback so the loop stops, and floors energy at 0; e.g. 3.4 minus 5
    /// gives 0. Regeneration resumes when FinishCasting or AddEnergy calls back into it.
    /// </summary>
    public void UseEnergy(int value, BasicAI targetAI)
    {
        if (targetAI.IsDead)
        {
            return;
        }
        Casting(targetAI);
        m_EnergySequence.Kill(false);
        m_Energy = m_Energy - value <= 0 ? 0 : m_Energy - value;
    }

    /// <summary>
    /// The arena opponent's version of UseEnergy, with the same steps applied to its own energy.
    /// </summary>
    public void UseArenaEnergy(int value, BasicAI targetAI)
    {
        if (targetAI.IsDead)
        {
            return;
        }
        Casting(targetAI);
        m_ArenaEnergySequence.Kill(false);
        m_ArenaEnergy = m_ArenaEnergy - value <= 0 ? 0 : m_ArenaEnergy - value;
    }

    /// <summary>
    /// 增加能量
    /// </summary>
    public void AddEnergy(float value)
    {
        // Stops the current cycle, adds the energy capped at 10 (e.g. 8.5 plus 3 gives 10), then
        // starts a fresh regeneration cycle.
        m_EnergySequence.Kill(false);
        m_Energy = m_Energy + value >= 10f ? 10f : m_Energy + value;
        EnergyGeneration();
    }

    public void AddArenaEnergy(float value)
    {
        m_ArenaEnergySequence.Kill(false);
        m_ArenaEnergy = m_ArenaEnergy + value >= 10f ? 10f : m_ArenaEnergy + value;
        ArenaEnergyGeneration();
    }

    public void SetMask(bool isActive)
    {
        GetMaskObj().SetActive(isActive);
    }

    #endregion

    #region Queue
    /// <summary>
    /// Adds a step to the end of the queue; it runs only when NextQueue reaches it.
    /// </summary>
    private void SetQueue(UnityAction action)
    {
        m_QueueInfo.Enqueue(new CLASS.QueueInfo(action));
    }

    /// <summary>
    /// Runs the next queued step, or with an empty queue invokes the callback given to PreGame or
    /// StartGame. Each step runs synchronously inside this call, so a step that calls NextQueue at
    /// once runs the following step in the same call chain.
    /// </summary>
    private void NextQueue()
    {        
        if (m_QueueInfo.Count <= 0)
        {
            m_Action?.Invoke();
            m_CurrentQueueInfo = null;
        }
        else
        {
            m_CurrentQueueInfo = m_QueueInfo.Dequeue();

            m_CurrentQueueInfo.action.Invoke();
        }
    }
    #endregion
}
