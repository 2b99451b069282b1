/*
 * Runs the mission panel: two tabs keyed "1" and "2", a scrolling list of pooled MissionObj rows,
 * a slider tied to the scroll position, and a claim-all button. In loads master tables, sets the
 * tab labels and loads the background. It then requests the mission list tagged "BaseIn";
 * OnMissionList uses that tag to finish opening with base.In, and otherwise rebuilds the current
 * tab. Every list response first refreshes the tab red points, and ChangeTab reads those red
 * points to tint the claim-all button. Out releases the master tables recorded in masterDataList,
 * and OnOut returns rows to the pool and clears the sprites and textures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using APIClass;
using MasterClass;
using CLASS;
using ENUM;
public class Mission_Main : GamePanel {
    public const string DAILYKEY = "1";
    public const string ACHEKEY = "2";

    public ScrollRect missionScrollRect;
    public Slider slider;
    public GameObject mission_obj;
    public GameObject Daily_Btn;
    public GameObject Ache_Btn;
    public GameObject oneKeyGetMission_Btn;
    public List<GameObject> missionobj_list;
    public RawImage background_rawImage;

    private Dictionary<string, Mission_Data> mission_data;
    private Dictionary<string, Item_Data> master_Item;
    private Dictionary<string, Cmn_Reward_Data> cmn_reward_data;
    private Dictionary<string, Character_Data> character_data;
    
    public const string MISSIONOBJ = "MissionObj";

    /// <summary>
    /// Records which master tables this panel loaded, so Out can release exactly those.
    /// </summary>
    private List<MasterData> masterDataList = new List<MasterData>();
    void SetMasterData()
    {
        mission_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Mission_Data>>(MasterData.mission_data, masterDataList);
        cmn_reward_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Cmn_Reward_Data>>(MasterData.cmn_reward_data, masterDataList);
        master_Item = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(MasterData.item_data, masterDataList);
        character_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(MasterData.character_data, masterDataList);
    }
    void Awake()
    {
        // Scroll and slider drive each other through inverse mappings, so each update runs one
        // round trip. Setting the second control gives back the value already held, and the loop
        // stops there.
        missionScrollRect.onValueChanged.AddListener((a) => {
            ChangeScrollPos();
        });
        slider.onValueChanged.AddListener((a) => {
            ChangeSliderPos();
        });
        EventListener.Get(Daily_Btn).onClick = this.OnClick;
        EventListener.Get(Ache_Btn).onClick = this.OnClick;
        EventListener.Get(oneKeyGetMission_Btn).onClick = this.OnClick;
    }
    /// <summary>
    /// Key of the tab currently shown; ChangeTab sets it and the refresh and claim-all paths read
    /// it.
    /// </summary>
    public string nowType;
    public void ChangeScrollPos()
    {
        // Inverts the axis: scroll top (1) maps to slider 0, and a scroll position of 0.25 maps to
        // slider 0.75.
        slider.value = 1 - missionScrollRect.verticalNormalizedPosition;
    }
    public void ChangeSliderPos()
    {
        missionScrollRect.verticalNormalizedPosition = 1 - slider.value;
    }
    protected override void OnOut()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(MISSIONOBJ, missionobj_list);
        background_rawImage.texture = null;
        Utility.GetComponent<Image>(Daily_Btn, "Bg_Image").sprite = null;
        Utility.GetComponent<Image>(Ache_Btn, "Bg_Image").sprite = null;
        Daily_Btn.SetActive(false);
        Ache_Btn.SetActive(false);
    }
    public override void Out(UnityEngine.Events.UnityAction action = null)
    {
        // Master tables are released before the base close runs.
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(masterDataList);
        base.Out(action);
    }
    public override void In()
    {
        SetMasterData();
        Utility.GetComponent<Text>(Daily_Btn, "Tab_Text").text = Localization.GetString("019000049");
        Utility.GetComponent<Text>(Ache_Btn, "Tab_Text").text = Localization.GetString("019000050");

        //畫面背板
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadBackground("lobby_bg", background_rawImage, () => {  
            // The list request waits for the background to load. The "BaseIn" tag tells
            // OnMissionList this is the opening call.
            MonoBehaviourSingleton<GameAPI>.Instance.Mission_List(OnMissionList, true, "BaseIn");
        });
    }
    void OnMissionList(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            CheckRedPoint();
            // Only the opening request calls base.In. Any other tag, or none as from OnFocus,
            // rebuilds the tab in nowType instead.
            if (Utility.LoadString(userData) == "BaseIn")
            {                
                base.In();
            }
            else
            {
                ChangeTab(nowType);
            }
        }
    }
    public override void OnFocus()
    {
        MonoBehaviourSingleton<GameAPI>.Instance.Mission_List(OnMissionList, true);
    }

    protected override void OnIn() 
    {
        // Opening always starts on the daily tab, scrolled to the top.
        ChangeTab(DAILYKEY);
        missionScrollRect.verticalNormalizedPosition = 1;
        ChangeScrollPos();
        Daily_Btn.SetActive(true);
        Ache_Btn.SetActive(true);
    }
    void OnClick(GameObject btn)
    {
        if (btn == Ache_Btn) 
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
            ChangeTab(ACHEKEY);
        }
        else if (btn == Daily_Btn) 
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
            ChangeTab(DAILYKEY);
        } 
        else if (btn == oneKeyGetMission_Btn) 
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // A claim-all request is sent only when the current tab's red point is lit, meaning at
            // least one of its missions has status 1. Otherwise the click only plays the sound.
            switch (nowType)
            {
                case DAILYKEY:
                    if (Daily_Btn.transform.Find("RedPoint").gameObject.activeSelf)
                        MonoBehaviourSingleton<GameAPI>.Instance.Mission_Daily_Claim_All(OnMission_Daily_Claim_All, true);
                    break;
                case ACHEKEY:
                    if (Ache_Btn.transform.Find("RedPoint").gameObject.activeSelf)
                        MonoBehaviourSingleton<GameAPI>.Instance.Mission_Achievement_Claim_All(OnMission_Achievement_Claim_All, true);
                    break;
            }
        }
    }
    public void ChangeTab(string type)
    {
        nowType = type;
        // Rows for the previous tab go back to the pool before the new ones spawn.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(MISSIONOBJ, missionobj_list);
        int i = 0;
        // Iterates the cached mission list for this tab key; a key absent from refresh_type throws
        // here.
        foreach (string id in MonoBehaviourSingleton<GameAPI>.Instance.GetMission_List().refresh_type[type].mission_data.Keys)
        {
            GameObject newObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(MISSIONOBJ, mission_obj, missionobj_list);
            MissionInfo mInfo = new MissionInfo(id, type);
            // Rows are named by their index in iteration order: "0", "1" and so on.
            newObj.name = i.ToString();
            newObj.SetActive(true);
            newObj.GetComponent<MissionObj>().SetInfo(mInfo);
            ++i;
        }
        switch (type)
        {
            case DAILYKEY:
                Utility.GetComponent<Image>(Ache_Btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_OFF_SPRITE_NAME);
                Utility.GetComponent<Text>(Ache_Btn, "Tab_Text").color = Utility.HexToColor(CONST.TAB_OFF_TEXT_COLOR);
                Utility.GetComponent<Image>(Daily_Btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_ON_SPRITE_NAME);
                Utility.GetComponent<Text>(Daily_Btn, "Tab_Text").color =  Utility.HexToColor(CONST.TAB_ON_TEXT_COLOR);
                // The active tab gets sibling index 2 and the inactive one 0. In Unity UI a later
                // sibling draws on top, so the active tab overlaps the other.
                Daily_Btn.transform.SetSiblingIndex(2);
                Ache_Btn.transform.SetSiblingIndex(0);
                // White when the daily red point is lit, gray otherwise. This reads the state
                // CheckRedPoint left, so CheckRedPoint must run first for the tint to be current.
                oneKeyGetMission_Btn.transform.SetColor(Daily_Btn.transform.Find("RedPoint").gameObject.activeSelf ? Color.white : Color.gray);
                break;
            case ACHEKEY:
                Utility.GetComponent<Image>(Ache_Btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_ON_SPRITE_NAME);
                Utility.GetComponent<Text>(Ache_Btn, "Tab_Text").color = Utility.HexToColor(CONST.TAB_ON_TEXT_COLOR);
                Utility.GetComponent<Image>(Daily_Btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_OFF_SPRITE_NAME);
                Utility.GetComponent<Text>(Daily_Btn, "Tab_Text").color = Utility.HexToColor(CONST.TAB_OFF_TEXT_COLOR);
                Daily_Btn.transform.SetSiblingIndex(0);
                Ache_Btn.transform.SetSiblingIndex(2);
                oneKeyGetMission_Btn.transform.SetColor(Ache_Btn.transform.Find("RedPoint").gameObject.activeSelf ? Color.white : Color.gray);
                break;
        }
        // Every tab change resets the list to the top and syncs the slider to match.
        missionScrollRect.verticalNormalizedPosition = 1;
        ChangeScrollPos();
    }
    public void CheckRedPoint()
    {
        //檢查有沒有已完成未領取的任務 有的話要亮redpoint
        Daily_Btn.transform.Find("RedPoint").gameObject.SetActive(false);
        Ache_Btn.transform.Find("RedPoint").gameObject.SetActive(false);
        foreach (var refreshType in MonoBehaviourSingleton<GameAPI>.Instance.GetMission_List().refresh_type.Keys) 
        {
            foreach (var missionId in MonoBehaviourSingleton<GameAPI>.Instance.GetMission_List().refresh_type[refreshType].mission_data.Keys)
            {
                // Status 1 is the same code MissionObj treats as COMPLETE.
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetMission_List().refresh_type[refreshType].mission_data[missionId].status == 1)
                {
                    if (refreshType == DAILYKEY)
                    {
                        Daily_Btn.transform.Find("RedPoint").gameObject.SetActive(true);
                    }
                    else if (refreshType == ACHEKEY)
                    {
                        Ache_Btn.transform.Find("RedPoint").gameObject.SetActive(true);
                    }
                    // One status-1 mission is enough to light its tab, so the rest of that refresh
                    // type is skipped. Refresh types other than "1" and "2" are scanned but light
                    // nothing.
                    break;
                }
            }
        }  
    }
    void OnMission_Daily_Claim_All(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            API.EventLog("Mission", "1", "1");
            // The tag is not "BaseIn", so OnMissionList rechecks red points and rebuilds the
            // current tab rather than reopening the panel.
            MonoBehaviourSingleton<GameAPI>.Instance.Mission_List(OnMissionList, true, "OneKey_Daily_Claim_All");

            Mission_Daily_Claim_All.Receive_List[] tempList = MonoBehaviourSingleton<GameAPI>.Instance.GetMission_Daily_Claim_All().receive_list;
            // Each received entry becomes one ItemInfo. An empty receive_list still calls
            // ShowCommonObtain with an empty array.
            ItemInfo[] aItemList = new ItemInfo[tempList.Length];
            for(int i=0;i< tempList.Length; i++)
            {
                aItemList[i] = new ItemInfo(tempList[i].reward_id, (ItemOneSlotType)tempList[i].reward_type, tempList[i].quantity, tempList[i].reward_lv);
            }
            MonoBehaviourSingleton<GameManager>.Instance.ShowCommonObtain(aItemList, true);
        }
    }
    void OnMission_Achievement_Claim_All(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            API.EventLog("Mission", "1", "1");
            // Same refresh as the daily claim-all path, with its own tag; only "BaseIn" is treated
            // differently.
            MonoBehaviourSingleton<GameAPI>.Instance.Mission_List(OnMissionList, true, "OneKey_Achievement_Claim_All");

            // Rewards come from the achievement claim-all response cached in GameAPI, converted
            // the same way as in the daily path.
            Mission_Achievement_Claim_All.Receive_List[] tempList = MonoBehaviourSingleton<GameAPI>.Instance.GetMission_Achievement_Claim_All().receive_list;
            ItemInfo[] aItemList = new ItemInfo[tempList.Length];
            for (int i = 0; i < tempList.Length; i++)
            {
                aItemList[i] = new ItemInfo(tempList[i].reward_id, (ItemOneSlotType)tempList[i].reward_type, tempList[i].quantity, tempList[i].reward_lv);
            }
            MonoBehaviourSingleton<GameManager>.Instance.ShowCommonObtain(aItemList, true);
        } 
    }
}
