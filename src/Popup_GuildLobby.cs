/*
 * Runs the guild lobby popup: a member list, a message board, a settings page with join
 * applications, and a guild battle page with castle slots. In() loads master data and requests the
 * member list. That reply fills the guild view and builds the member slots. It then finds the
 * logged-in user's rank and, for ranks 2 and below, requests the applications. base.In is called
 * only after the member reply arrives. Tab clicks go through ChangePage, and each page sends its
 * own request, whose callback rebuilds a pooled slot list. Update runs the refresh cooldown fills
 * and the board's auto-reload, and Out returns every pooled slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using APIClass;
using ENUM;
using ElneRo;
using MasterClass;

/// <summary>
/// After each request's callback, the panel reads server data back through GameAPI getters. The
/// first entry of corps_query_data is used as this guild throughout, so that collection must hold
/// at least one entry whenever these methods run.
/// </summary>
public class Popup_GuildLobby : GamePanel
{
    #region Var
    /// <summary>
    /// Slot templates passed to PoolManager.SpawnInList. Each one is paired with one of the tag
    /// strings and one of the GameObject lists below that track its spawned copies.
    /// </summary>
    [SerializeField] public GameObject member_oneSlot;
    [SerializeField] public GameObject player_oneSlot;
    [SerializeField] public GameObject systemMsg_oneSlot;
    [SerializeField] public GameObject playerMsg_oneSlot;
    [SerializeField] public GameObject castle_oneSlot;
    /// <summary>
    /// Start wires these buttons to the shared OnClick. OnClick tells them apart by reference
    /// comparison, so each field must point to a distinct object.
    /// </summary>
    [SerializeField] public GameObject help_btn;
    [SerializeField] public GameObject sendMsg_btn;
    [SerializeField] public GameObject refresh_btn;
    [SerializeField] public GameObject allOK_btn;
    [SerializeField] public GameObject allCancel_btn;
    [SerializeField] public GameObject setting_btn;
    [SerializeField] public GameObject refreshList_btn;
    [SerializeField] public GameObject close_btn;
    [SerializeField] public GameObject memberListTab_btn;
    [SerializeField] public GameObject msgBoardTab_btn;
    [SerializeField] public GameObject settingTab_btn;
    [SerializeField] public GameObject guildBattleTab_btn;

    [SerializeField] public GameObject loading_obj;
    /// <summary>
    /// A single highlight object. OnClickMember hands it to the clicked member slot through
    /// Member_OneSlot.SetSelect, and SetPageState hides it on every page change.
    /// </summary>
    [SerializeField] public GameObject selectEffect_obj;
    [SerializeField] public GameObject memberListView_obj;
    [SerializeField] public GameObject msgBoardView_obj;
    [SerializeField] public GameObject settingView_obj;
    [SerializeField] public GameObject guildBattleView_obj;

    [SerializeField] public GameObject listTitle_obj;
    [SerializeField] public GameObject settingTitle_obj;
    [SerializeField] public GameObject memberCount_obj;
    [SerializeField] public GameObject board_obj;
    [SerializeField] public GameObject gem_obj;

    [SerializeField] public Text settingTip_text;
    [SerializeField] public Text noWaitingTip_text;
    [SerializeField] public Text guildName_text;
    [SerializeField] public Text topGuildName_text;
    [SerializeField] public Text gem_text;
    [SerializeField] public Text guild_coin_text;

    /// <summary>
    /// Each frame, SetCoolDownTime sets these fill amounts from the remaining time of the message
    /// and application refresh timers.
    /// </summary>
    [SerializeField] public Image refreshCoolTime_image;
    [SerializeField] public Image refreshListCoolTime_image;
    [SerializeField] public Image icon_image;
    [SerializeField] public Image topIcon_image;

    [SerializeField] public InputField message_input;
    [SerializeField] public CastleGuild_View guild_view;
    [SerializeField] public ScrollRect msg_scroll;

    /// <summary>
    /// SetInfo sets this to GameLobby and OnOut sets it back to GuildIsland. While it is GameLobby,
    /// SetCastleListUI also refreshes the lobby top bar's guild battle UI.
    /// </summary>
    public GamePanelType fromPanelType = GamePanelType.GuildIsland;
    /// <summary>
    /// In() reads this from the first corps query entry. It is used only for the "current/max"
    /// member text; the approve-all check in OnClick reads its own limit from game settings through
    /// a local of the same name.
    /// </summary>
    private int corps_people_max; //軍團人數上限

    /// <summary>
    /// Taken from the logged-in user's member record in OnSystem_Corps_Query_Member. Values of 2 or
    /// lower show the setting tab and trigger the application query.
    /// </summary>
    private int myPosition = 0;
    /// <summary>
    /// The application count captured just before approve-all. The application query callback
    /// subtracts the new count from it to find how many applicants were admitted.
    /// </summary>
    private int tempWaitingCount = 0; //前置list數量(暫時用的)

    /// <summary>
    /// Rebuilt on every CreateMessageList call from the server's string keys, which are loaded as
    /// ints so that sorting is numeric: "9" sorts before "10", unlike text order.
    /// </summary>
    private Dictionary<int, System_Corps_Get_Message.message_data> messagesByKey = new Dictionary<int, System_Corps_Get_Message.message_data>();
    /// <summary>
    /// Pool tags. Each tag must be used with the same slot list in every Spawn and Despawn call, or
    /// slots return to the wrong pool.
    /// </summary>
    private readonly string LIST_ITEM_TAG = "MEMBERLIST_ITEM";
    private readonly string WAIT_ITEM_TAG = "WAITINGLIST_ITEM";
    private readonly string SYSTEM_MSG_ITEM_TAG = "SYSTEM_MSG_ITEM";
    private readonly string PLAYER_MSG_ITEM_TAG = "PLAYER_MSG_ITEM";
    private readonly string CASTLE_ITEM_TAG = "CASTLE_ITEM";
    private List<GameObject> memberList = new List<GameObject>();
    private List<GameObject> waitingList = new List<GameObject>();
    private List<GameObject> systemMsgList = new List<GameObject>();
    private List<GameObject> playerMsgList = new List<GameObject>();
    private List<GameObject> castleList = new List<GameObject>();
    /// <summary>
    /// Decides which view is visible, which tab looks selected and whether TimeCount auto-reloads
    /// the board.
    /// </summary>
    private PageType nowPage = PageType.Guild;
    public GuildSetting newGuildType = GuildSetting.Free;

    private Dictionary<string, UI_Activate_Data> ui_activate_data;
    private Game_Settings_Table_Data game_settings_table_data;
    private Dictionary<string, Quality_Disp_Data> quality_disp_data;
    private Dictionary<string, Character_Data> character_data;

    /// <summary>
    /// Kept alongside nowPage because SetInfo receives the page as a number, and the help button
    /// and SetGuildUI read it. Tab clicks update both values together.
    /// </summary>
    private int pageType = 1; //1:guild 5:list 6:board 7:setting 8:battle

    /// <summary>
    /// The message byte budget is bytesPerChar * max_textCount = 3 * 45 = 135 bytes.
    /// GameManager.CheckTextBytes checks it when editing ends and again on send.
    /// </summary>
    private int max_textCount = 45; //可輸入文字上限
    private int bytesPerChar = 3;

    /// <summary>
    /// Each cooldown value serves both as the timer length passed to ScheduleTimer and as the
    /// divisor that turns remaining time into a fill fraction.
    /// </summary>
    private float autoGetMessageTime = 60f;   //自動取得進入頁面訊息時間
    private float refreshMsgCoolTime = 5f;  //訊息在5秒內只能刷新一次
    private float refreshWaitingCoolTime = 10f;  //列表在10秒內只能刷新一次

    /// <summary>
    /// Collects the master data kinds loaded in In(), so Out can pass the same list to
    /// ResetMasterData.
    /// </summary>
    private List<MasterData> resetList = new List<MasterData>();

    #endregion Var

    #region DefaultMethod
    /// <summary>
    /// Fills both currency labels once on entry. Later changes arrive through the GameManager
    /// events registered in RegisterCurrencyChangeCallBack.
    /// </summary>
    private void RefreshTopCurrency()
    {
        RefreshQuartz();
        RefreshGuildCoin();
    }
    private void RefreshQuartz()
    {
        // The label may be left unassigned on the prefab, so a null label skips the update instead
        // of throwing.
        if (gem_text != null)
        {
            gem_text.text = DataManager.Instance.GetPlayerTotalQuartz().ToString();
        }
    }
    private void RefreshGuildCoin()
    {
        if (guild_coin_text != null)
        {
            guild_coin_text.text = GameAPI.Instance.GetPlayer_Me().user_data.guild_gold.ToString();
        }
    }
    /// <summary>
    /// Paired with UnRegisterCurrencyChangeCallBack in OnOut. Each In() adds the handlers again, so
    /// a second In() before OnOut would make each event call them twice.
    /// </summary>
    private void RegisterCurrencyChangeCallBack()
    {
        GameManager.Instance.onQuartzRefresh += RefreshQuartz;
        GameManager.Instance.onGuildCoinRefresh += RefreshGuildCoin;
    }
    private void UnRegisterCurrencyChangeCallBack()
    {
        GameManager.Instance.onQuartzRefresh -= RefreshQuartz;
        GameManager.Instance.onGuildCoinRefresh -= RefreshGuildCoin;
    }
    /// <summary>
    /// Handlers are assigned to onClick, not added, so any earlier handler on these objects is
    /// replaced. The gem icon and its PlusBtn_Image child both reach the IAP branch of OnClick.
    /// </summary>
    private void Start()
    {
        EventListener.Get(help_btn).onClick = OnClick;
        EventListener.Get(sendMsg_btn).onClick = OnClick;
        EventListener.Get(refresh_btn).onClick = OnClick;
        EventListener.Get(allOK_btn).onClick = OnClick;
        EventListener.Get(allCancel_btn).onClick = OnClick;
        EventListener.Get(setting_btn).onClick = OnClick;
        EventListener.Get(close_btn).onClick = OnClick;
        EventListener.Get(memberListTab_btn).onClick = OnClick;
        EventListener.Get(msgBoardTab_btn).onClick = OnClick;
        EventListener.Get(settingTab_btn).onClick = OnClick;
        EventListener.Get(guildBattleTab_btn).onClick = OnClick;
        EventListener.Get(refreshList_btn).onClick = OnClick;
        EventListener.Get(gem_obj).onClick = OnClick;
        EventListener.Get(Utility.GetComponent<Image>(gem_obj, "PlusBtn_Image").gameObject).onClick = OnClick;
        // The lambda ignores the submitted string and validates whatever the field holds when
        // editing ends.
        message_input.onEndEdit.AddListener(a => { ValueCheck(message_input); });
    }

    /// <summary>
    /// Does not call base.In directly. The member query carries true as userData, and
    /// OnSystem_Corps_Query_Member calls base.In only after a successful reply, so the panel opens
    /// with members loaded. If the query fails, base.In is never reached.
    /// </summary>
    public override void In()
    {
        ui_activate_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(MasterData.ui_activate_data, resetList);
        game_settings_table_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Game_Settings_Table_Data>(MasterData.game_settings_table_data, resetList);
        quality_disp_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Quality_Disp_Data>>(MasterData.quality_disp_data, resetList);
        character_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(MasterData.character_data, resetList);

        // Enumerable.ElementAt(0) throws on an empty collection, so the guild query must already
        // hold data before this panel opens.
        corps_people_max = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Query().corps_query_data.Values.ElementAt(0).max_persons;

        // Judging by the other calls in this class, the last argument comes back as userData. Here
        // it is true, which makes the callback call base.In.
        GameAPI.Instance.System_Corps_Query_Member(OnSystem_Corps_Query_Member, true, true);

        RefreshTopCurrency();
        RegisterCurrencyChangeCallBack();
    }

    /// <summary>
    /// Returns all five pooled lists and releases the master data loaded in In() before the base
    /// class closes the panel.
    /// </summary>
    public override void Out(UnityAction action = null)
    {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);

        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(LIST_ITEM_TAG, memberList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(WAIT_ITEM_TAG, waitingList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SYSTEM_MSG_ITEM_TAG, systemMsgList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(PLAYER_MSG_ITEM_TAG, playerMsgList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(CASTLE_ITEM_TAG, castleList);

        base.Out(action);
    }

    /// <summary>
    /// Resets fromPanelType to its default, so a later opening without SetInfo counts as coming
    /// from the guild island.
    /// </summary>
    protected override void OnOut()
    {
        UnRegisterCurrencyChangeCallBack();
        fromPanelType = GamePanelType.GuildIsland;
    }

    /// <summary>
    /// Only the first element is read, with 0 as the fallback. Any call to SetInfo marks the source
    /// as GameLobby, which later makes SetCastleListUI refresh the lobby top bar.
    /// </summary>
    public override void SetInfo(params object[] _data)
    {
        pageType = Utility.LoadInt(_data[0], 0);
        fromPanelType = GamePanelType.GameLobby;
    }

    private void Update()
    {
        // Both cooldown fills update on every frame, whatever the page. A fill only changes while
        // its timer is still positive.
        TimeCount();

        SetCoolDownTime(refreshCoolTime_image, CONST.GUILD_MSG_REFRESH_TIME, refreshMsgCoolTime);
        SetCoolDownTime(refreshListCoolTime_image, CONST.GUILD_REFRESHLIST_TIME, refreshWaitingCoolTime);
    }

    /// <summary>
    /// Runs only on the message board and only while the auto-refresh timer is positive. The
    /// remainder against autoGetMessageTime keeps the value within one period, so 75 becomes 15.
    /// When the countdown span of that remainder shows zero minutes and zero seconds, the board is
    /// reloaded and the timer is scheduled for another full period, which keeps the cycle going.
    /// </summary>
    private void TimeCount()
    {
        if (nowPage == PageType.MessageBoard && Utility.GetTimerInterval(CONST.GUILD_MSG_AUTO_REFRESH_TIME) > 0)
        {
            double time = Utility.GetTimerInterval(CONST.GUILD_MSG_AUTO_REFRESH_TIME) % autoGetMessageTime;

            if (time <= 0 || (Utility.GetCountdownTimeSpan(time).Minutes == 0 && Utility.GetCountdownTimeSpan(time).Seconds == 0))
            {
                GameAPI.Instance.System_Corps_Get_Message(OnSystem_Corps_Get_Message);
                Utility.ScheduleTimer(CONST.GUILD_MSG_AUTO_REFRESH_TIME, autoGetMessageTime);
            }
        }
    }
    /// <summary>
    /// fillAmount is the remaining time over the cooldown length: 2.5 left on a 5-second cooldown
    /// gives 0.5. Once the timer is no longer positive, the image keeps its last fill.
    /// </summary>
    private void SetCoolDownTime(Image image, string key, float sec)
    {
        if (Utility.GetTimerInterval(key) > 0)
        {
            double time = Utility.GetTimerInterval(key) % sec;

            image.fillAmount = (float)(time / sec);
        }
    }
    /// <summary>
    /// The byte check runs first and only warns, leaving the text in place. The legality check
    /// clears the field and then warns. Text that is both too long and illegal therefore gets only
    /// the length warning on this pass.
    /// </summary>
    private void ValueCheck(InputField target)
    {
        if (target == message_input)
        {
            if (!GameManager.Instance.CheckTextBytes(target.text, bytesPerChar * max_textCount))
            {
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000097"), MessageType.Confirm);
                return;
            }

            if (!GameManager.Instance.CheckTextLegal(target.text))
            {
                message_input.text = String.Empty;
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000036"), MessageType.Confirm);
                return;
            }
        }
    }
    #endregion DefaultMethod

    #region PublicMethod
    /// <summary>
    /// Sends the new icon to the embedded guild_view, to this panel's two icons and to the
    /// GuildIsland main panel, which PanelManager must be able to return.
    /// </summary>
    public void UpdateGuildIcon(string id)
    {
        guild_view.SetGuildIcon(id);
        SetGuildIcon(id);
        PanelManager.Instance.GetPanelScript<GuildIsland_Main>(GamePanelType.GuildIsland, PanelType.Main).UpdateGuildIcon(id);
    }
    public void UpdateGuildName(string name)
    {
        guild_view.SetGuildName(name);
        SetGuildName(name);
        PanelManager.Instance.GetPanelScript<GuildIsland_Main>(GamePanelType.GuildIsland, PanelType.Main).UpdateGuildName(name);
    }
    /// <summary>
    /// Writes the new setting into the cached first corps query entry, so later reads in SetText
    /// and the setting button see it without a reload. The tip text is then read back from that
    /// cache.
    /// </summary>
    public void UpdateGuildSetting(GuildSetting setting, int lv)
    {
        GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.corps_type = (int)setting;
        GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.level_limit = lv;
        int type = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.corps_type;
        settingTip_text.text = GetGuildSettingText((GuildSetting)type);
    }
    /// <summary>
    /// count is a change, not a total. With persons at 10, a count of 3 gives 13, shown as
    /// "13/max"; a negative count lowers it.
    /// </summary>
    public void UpdateMemberCount(int count)
    {
        GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.persons += count;
        int currentPerson = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.persons;

        guild_view.SetGuildMemberCount(currentPerson);
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(memberCount_obj, Localization.GetString("024000014"), currentPerson + "/" + corps_people_max);
    }
    //進入工會時更新玩家營地狀況
    public void UpdateCastleStatus()
    {
        // The reply goes to the same handler as the battle tab, so it also rebuilds the castle
        // list and may start the war report requests.
        GameAPI.Instance.System_Corps_War_City_List(OnSystem_Corps_War_City_List);
    }

    public void SetMemberList()
    {
        CreateMemberList();
    }
    #endregion PublicMethod

    #region PrivateMethod
    /// <summary>
    /// The tab and view state is applied before the page's request, so the new view appears at once
    /// and is refreshed when the callback rebuilds its slots. The message board schedules its
    /// auto-refresh timer before fetching, so TimeCount starts from a full period. The setting page
    /// sends nothing here; its list comes from the application query made in the member callback or
    /// from the refresh button.
    /// </summary>
    private void ChangePage(PageType page)
    {
        nowPage = page;
        SetTabState();
        SetPageState();

        if (nowPage == PageType.Guild)
        {
            guild_view.SetButtons(PageType.Guild);
        }
        else if (nowPage == PageType.MessageBoard)
        {
            Utility.ScheduleTimer(CONST.GUILD_MSG_AUTO_REFRESH_TIME, autoGetMessageTime);

            GameAPI.Instance.System_Corps_Get_Message(OnSystem_Corps_Get_Message);
        }
        else if (nowPage == PageType.GuildBattle)
        {
            GameAPI.Instance.System_Corps_War_City_List(OnSystem_Corps_War_City_List);
        }
    }

    private void SetTabState()
    {
        SetTabSprite(memberListTab_btn, PageType.Guild);
        SetTabSprite(msgBoardTab_btn, PageType.MessageBoard);
        SetTabSprite(settingTab_btn, PageType.GuildSetting);
        SetTabSprite(guildBattleTab_btn, PageType.GuildBattle);
    }

    /// <summary>
    /// guild_view is shared by the member page and the battle page. The no-application tip is
    /// changed only for ranks 2 and below on the setting page. Since the inner condition repeats
    /// the page test, it shows exactly when the application count is zero.
    /// </summary>
    private void SetPageState()
    {
        selectEffect_obj.SetActive(false);

        memberListView_obj.SetActive(nowPage == PageType.Guild);
        guild_view.gameObject.SetActive(nowPage == PageType.Guild || nowPage == PageType.GuildBattle);
        msgBoardView_obj.SetActive(nowPage == PageType.MessageBoard);
        settingView_obj.SetActive(nowPage == PageType.GuildSetting);
        guildBattleView_obj.SetActive(nowPage == PageType.GuildBattle);
        if (myPosition <= 2 && nowPage == PageType.GuildSetting)
        {
            noWaitingTip_text.gameObject.SetActive(GameAPI.Instance.GetSystem_Corps_Application_Query().corps_application_query.Count <= 0 && nowPage == PageType.GuildSetting);
        }
    }

    /// <summary>
    /// The tab whose page equals nowPage gets the ON sprite and text colour; every other tab gets
    /// the OFF ones.
    /// </summary>
    private void SetTabSprite(GameObject tab_btn, PageType targetPage)
    {
        Utility.GetComponent<Image>(tab_btn, "TabBg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(nowPage == targetPage ? CONST.TAB_H_ON_SPRITE_NAME : CONST.TAB_H_OFF_SPRITE_NAME);
        Utility.GetComponent<Text>(tab_btn, "Tab_Text").color = Utility.HexToColor(nowPage == targetPage ? CONST.TAB_ON_TEXT_COLOR : CONST.TAB_OFF_TEXT_COLOR);
    }

    /// <summary>
    /// Called from every member query reply, so the page choice runs again after each reload. Code
    /// 1 becomes 5 before switching, so later reloads stay on the member page. Codes 6, 7 and 8
    /// reopen their own page on every reload, and any other code leaves the page unchanged.
    /// </summary>
    private void SetGuildUI()
    {
        SetText();

        SetGuildIcon(GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.corps_icon);
        SetGuildName(GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.corps_name);

        if(pageType == 1)
        {
            pageType = 5;
            ChangePage(PageType.Guild);
        }
        else if(pageType == 5)
        {
            ChangePage(PageType.Guild);
        }
        else if (pageType == 6)
        {
            ChangePage(PageType.MessageBoard);
        }
        else if (pageType == 7)
        {
            ChangePage(PageType.GuildSetting);
        }
        else if (pageType == 8)
        {
            ChangePage(PageType.GuildBattle);
        }
    }

    private void SetGuildIcon(string id)
    {
        // The sprite name is a fixed prefix plus the id, so id "3" loads "guild_icon_guild3". Both
        // the large icon and the top icon get the same sprite.
        icon_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("guild_icon_guild" + id);
        topIcon_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("guild_icon_guild" + id);
    }
    private void SetGuildName(string name)
    {
        guildName_text.text = name;
        topGuildName_text.text = name;
    }
    //設定成員的職稱
    public void SetPosition(int index, int newPos)
    {
        // index is the slot's position in memberList, which CreateMemberList also writes into the
        // slot's name.
        memberList[index].GetComponent<Member_OneSlot>().UpdatePosition(newPos);

        // When a member is given position 1, the slot at index 0 is given whatever GetNewPosition
        // computes from the current slot counts.
        if (newPos == 1)
        {
            memberList[0].GetComponent<Member_OneSlot>().UpdatePosition(GetNewPosition());
        }

        // The tab's visibility follows GetNewPosition, not myPosition: the tab stays visible only
        // while fewer than three slots hold position 2.
        settingTab_btn.SetActive(GetNewPosition() <= 2);
    }
    #endregion PrivateMethod

    #region SetUI
    /// <summary>
    /// Reads corps_type and persons from the cached corps query. SetGuildUI calls this on every
    /// member reload, so the labels and the member count are refreshed each time.
    /// </summary>
    private void SetText()
    {
        noWaitingTip_text.text = Localization.GetString("024000057");
        int type = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.corps_type;
        settingTip_text.text = GetGuildSettingText((GuildSetting)type);

        Utility.GetComponent<Text>(memberListTab_btn, "Tab_Text").text = Localization.GetString("024000048");
        Utility.GetComponent<Text>(msgBoardTab_btn, "Tab_Text").text = Localization.GetString("024000049");
        Utility.GetComponent<Text>(settingTab_btn, "Tab_Text").text = Localization.GetString("024000050");
        Utility.GetComponent<Text>(guildBattleTab_btn, "Tab_Text").text = Localization.GetString("024000123");

        Utility.GetComponent<Text>(listTitle_obj, "TitleName_Text").text = Localization.GetString("024000106");
        Utility.GetComponent<Text>(listTitle_obj, "TitleLevel_Text").text = Localization.GetString("001000026");
        Utility.GetComponent<Text>(listTitle_obj, "TitleLoginTime_Text").text = Localization.GetString("017000015");

        Utility.GetComponent<Text>(settingTitle_obj, "TitleName_Text").text = Localization.GetString("033000015");
        Utility.GetComponent<Text>(settingTitle_obj, "TitleLevel_Text").text = Localization.GetString("001000026");
        Utility.GetComponent<Text>(settingTitle_obj, "TitlePower_Text").text = Localization.GetString("036000043");
        Utility.GetComponent<Text>(settingTitle_obj, "TitleLoginTime_Text").text = Localization.GetString("017000015");

        Utility.GetComponent<Text>(message_input.gameObject, "Placeholder").text = Localization.GetString("024000059");
        Utility.GetComponent<Text>(sendMsg_btn, "Btn_Text").text = Localization.GetString("024000061");
        Utility.GetComponent<Text>(refresh_btn, "Btn_Text").text = Localization.GetString("016000010");
        Utility.GetComponent<Text>(allOK_btn, "Btn_Text").text = Localization.GetString("024000052");
        Utility.GetComponent<Text>(allCancel_btn, "Btn_Text").text = Localization.GetString("024000053");
        Utility.GetComponent<Text>(setting_btn, "Btn_Text").text = Localization.GetString("024000054");

        int currentPerson = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.persons;
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(memberCount_obj, Localization.GetString("024000014"), currentPerson + "/" + corps_people_max);
    }

    /// <summary>
    /// For CanJoin, the colour opening tag plus the level is passed as the format argument and the
    /// closing tag is appended after the whole string. A level of 20 therefore inserts
    /// "&lt;color=#E94626FF&gt;20", and the colour runs from that point to the end. Any other
    /// setting value returns an empty string.
    /// </summary>
    private string GetGuildSettingText(GuildSetting setting)
    {
        switch (setting)
        {
            case GuildSetting.CanJoin:
                int lv = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.level_limit;
                return Localization.GetString("024000107", "<color=#E94626FF>" + lv) + "</color>";
            case GuildSetting.CanNotJoin:
                return "<color=#E94626FF>" + Localization.GetString("024000005") + "</color>";
            case GuildSetting.Free:
                return "<color=#60fdfb>" + Localization.GetString("024000011") + "</color>";
            default:
                return string.Empty;
        }
    }

    //取得新成員職位
    private int GetNewPosition()
    {
        // Counts slots with position 2 and with position 3, then returns the first rank that still
        // has room, at three per rank. Two at 2 gives 2; three at 2 and one at 3 gives 3; three of
        // each gives 4. Other positions are not counted.
        int seniorNum = 0;
        int generalNum = 0;

        for (int i = 0; i < memberList.Count; i++)
        {
            if (memberList[i].GetComponent<Member_OneSlot>().GetPosition() == 2)
            {
                seniorNum++;
            }
            else if (memberList[i].GetComponent<Member_OneSlot>().GetPosition() == 3)
            {
                generalNum++;
            }
        }

        if (seniorNum < 3)
        {
            return 2;
        }
        else if (generalNum < 3)
        {
            return 3;
        }
        else
        {
            return 4;
        }
    }
    //生成軍團成員名單
    private void CreateMemberList()
    {
        // Old slots are despawned first, so every call rebuilds the list from scratch in the
        // enumeration order of corps_member.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(LIST_ITEM_TAG, memberList);

        for (int i = 0; i < GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member.Count; i++)
        {
            GameObject oneSlot = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(LIST_ITEM_TAG, member_oneSlot, memberList);
            oneSlot.GetComponent<Member_OneSlot>().SetInfo(true, GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member.ElementAt(i).Key);
            // OnClickMember parses this name back into the index used to look the slot up in
            // memberList.
            oneSlot.name = i.ToString();
            EventListenerScroll.Get(oneSlot).onClick = OnClickMember;
            oneSlot.SetActive(true);
        }
    }
    //生成訊息欄
    private void CreateMessageList()
    {
        // Both message pools and the keyed dictionary are emptied on every call, so a refresh
        // replaces the board instead of appending to it.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SYSTEM_MSG_ITEM_TAG, systemMsgList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(PLAYER_MSG_ITEM_TAG, playerMsgList);

        messagesByKey.Clear();

        string dateString = string.Empty;
        System_Corps_Get_Message.message_data data = new System_Corps_Get_Message.message_data();

        foreach(string key in GameAPI.Instance.GetSystem_Corps_Get_Message().corps_get_message_data.Keys)
        {
            // If two server keys load to the same int, Dictionary.Add throws and the board is not
            // rebuilt.
            messagesByKey.Add(Utility.LoadInt(key), GameAPI.Instance.GetSystem_Corps_Get_Message().corps_get_message_data[key]);
        }

        // Sorting by the loaded key sets the order in which rows are spawned, top to bottom.
        messagesByKey = messagesByKey.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);

        foreach (int key in messagesByKey.Keys)
        {
            data = messagesByKey[key];

            GameObject tempObj = null;

            DateTime time = Utility.ReturnTimestamp(data.create_date);
            // A date header row is inserted whenever the formatted month/day differs from the
            // previous message's. Three messages on one day followed by one on the next day give
            // two headers.
            string tempDateString = Localization.GetString("024000060", new object[] { time.Month.ToString("00"), time.Day.ToString("00") });

            if (dateString != tempDateString)
            {
                tempObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(SYSTEM_MSG_ITEM_TAG, systemMsg_oneSlot, systemMsgList);
                tempObj.GetComponent<Text>().text = Localization.GetString("024000060", new object[] { time.Month.ToString("00"), time.Day.ToString("00") });
                // Reading dateString back from the label gives the same formatted text as
                // tempDateString, so the next comparison works on equal strings.
                dateString = tempObj.GetComponent<Text>().text;
                tempObj.SetActive(true);
            }

            tempObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(PLAYER_MSG_ITEM_TAG, playerMsg_oneSlot, playerMsgList);
            tempObj.GetComponent<Text>().text = data.corps_message;
            Utility.GetComponent<Text>(tempObj, "Name_Text").text = DataManager.Instance.GetNickName(data.nickname);
            // Hours and minutes are padded to two digits and joined by a full-width colon
            // character.
            Utility.GetComponent<Text>(tempObj, "Time_Text").text = time.Hour.ToString("00") + "：" + time.Minute.ToString("00");
            tempObj.SetActive(true);
        }

        // The layout is forced before and after setting the scroll position to 0, so the new rows
        // are measured and the view ends at the bottom, on the last message.
        Canvas.ForceUpdateCanvases();
        msg_scroll.verticalNormalizedPosition = 0;
        Canvas.ForceUpdateCanvases();
    }
    //生成新成員申請列表
    private void CreateWaitingList()
    {
        // Uses the same pattern as CreateMemberList, but with the application query, false as
        // SetInfo's first argument and the waiting pool.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(WAIT_ITEM_TAG, waitingList);

        for (int i = 0; i < GameAPI.Instance.GetSystem_Corps_Application_Query().corps_application_query.Count; i++)
        {
            GameObject oneSlot = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(WAIT_ITEM_TAG, player_oneSlot, waitingList);
            oneSlot.GetComponent<Member_OneSlot>().SetInfo(false, GameAPI.Instance.GetSystem_Corps_Application_Query().corps_application_query.ElementAt(i).Key);
            oneSlot.name = i.ToString();
            EventListenerScroll.Get(oneSlot).onClick = OnClickMember;
            oneSlot.SetActive(true);
        }
    }
    //生成營地列表
    private void CreateCastleList()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(CASTLE_ITEM_TAG, castleList);

        for (int i = 0; i < GameAPI.Instance.GetSystem_Corps_War_City_List().corps_city_list.Count; i++)
        {
            GameObject oneSlot = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(CASTLE_ITEM_TAG, castle_oneSlot, castleList);
            // Indexing corps_member by the login uid throws KeyNotFoundException if the user is
            // missing from the loaded member data.
            oneSlot.GetComponent<Castle_OneSlot>().SetCastleInfo(i, GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member[GameAPI.Instance.GetLogin().uid].position);
            oneSlot.SetActive(true);
        }
    }

    //有成員離開軍團
    public void RemoveMember(int index)
    {
        // index must be the slot's position as named in CreateMemberList.
        MonoBehaviourSingleton<PoolManager>.Instance.Despawn(LIST_ITEM_TAG, memberList[index]);
    }
    //有軍團成員申請從waitinglist移除
    public void RemoveWaitingPlayer(int index)
    {
        MonoBehaviourSingleton<PoolManager>.Instance.Despawn(WAIT_ITEM_TAG, waitingList[index]);

        // The tip is shown or hidden according to waitingList.Count as it stands after the Despawn
        // call.
        noWaitingTip_text.gameObject.SetActive(waitingList.Count <= 0);
    }

    //更新營地狀態(簡易戰鬥內容顯示)
    private void SetCastleListUI()
    {
        CreateCastleList();

        // At stage 4 with an unread report, the attack and then defence result requests start, and
        // the cached flag is set to read right away, before the replies. Any later stage 4 call
        // shows the toast instead.
        if (GameAPI.Instance.GetSystem_Corps_War_City_List().stage == 4 && !GameAPI.Instance.GetSystem_Corps_War_City_List().is_read_war_report)
        {
            GameAPI.Instance.System_Corps_War_Atk_Result(OnSystem_Corps_War_Atk_Result);
            GameAPI.Instance.GetSystem_Corps_War_City_List().is_read_war_report = true;
        }
        else if (GameAPI.Instance.GetSystem_Corps_War_City_List().stage == 4)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("024000403"), 1f);
        }

        if (fromPanelType == GamePanelType.GameLobby)
        {
            PanelManager.Instance.GetPanelScript<GameLobby_Top>(GamePanelType.GameLobby, PanelType.Top).SetGuildBattleUI();
        }

        // The guild view buttons are set for the battle page whichever branch ran above.
        guild_view.SetButtons(PageType.GuildBattle);
    }
    #endregion SetUI

    #region DelegateMethod
    /// <summary>
    /// Does nothing on failure, including not calling base.In. SetGuildUI and its page switch run
    /// before myPosition is read below, so SetPageState sees the value left from before (0 on the
    /// first load). If the login uid is not among the members, myPosition keeps its old value and
    /// the setting tab is not changed.
    /// </summary>
    private void OnSystem_Corps_Query_Member(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            guild_view.SetGuildViewInfo(GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Key, GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value);
            SetGuildUI();
            SetMemberList();

            foreach (string key in GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member.Keys)
            {
                if (key == GameAPI.Instance.GetLogin().uid)
                {
                    myPosition = GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member[key].position;
                    settingTab_btn.SetActive(myPosition <= 2);

                    if (myPosition <= 2)
                    {
                        GameAPI.Instance.System_Corps_Application_Query(OnSystem_Corps_Application_Query, true, false);
                    }
                }
            }

            // Only the call made from In() passes true, so reloads after approve-all do not call
            // base.In again.
            if (Utility.LoadBool(userData))
            {
                base.In();
            }
        }
    }
    private void OnSystem_Corps_Get_Message(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            CreateMessageList();
        }
    }
    /// <summary>
    /// Clears the input and reloads the whole board, so the sent message appears among the others
    /// in key order.
    /// </summary>
    private void OnSystem_Corps_Send_Message(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            message_input.text = string.Empty;
            GameAPI.Instance.System_Corps_Get_Message(OnSystem_Corps_Get_Message);
        }
    }
    private void OnSystem_Corps_Application_Query(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            CreateWaitingList();

            noWaitingTip_text.gameObject.SetActive(GameAPI.Instance.GetSystem_Corps_Application_Query().corps_application_query.Count <= 0);
            // The button tints follow waitingList.Count after the rebuild: gray when there are no
            // applications, white otherwise.
            Utility.GetComponent<Image>(allOK_btn, "Image").color = waitingList.Count > 0 ? Color.white : Color.gray;
            Utility.GetComponent<Text>(allOK_btn, "Btn_Text").color = waitingList.Count > 0 ? Color.white : Color.gray;
            Utility.GetComponent<Image>(allCancel_btn, "Image").color = waitingList.Count > 0 ? Color.white : Color.gray;
            Utility.GetComponent<Text>(allCancel_btn, "Btn_Text").color = waitingList.Count > 0 ? Color.white : Color.gray;

            // true comes only from approve-all. The member count is then adjusted and the members
            // are reloaded.
            if (Utility.LoadBool(userData))
            {
                // With 5 applications captured before and 1 left after, 4 is added to persons.
                int approvedCount = tempWaitingCount - GameAPI.Instance.GetSystem_Corps_Application_Query().corps_application_query.Count;

                UpdateMemberCount(approvedCount); //更新軍團人數
                // userData is false here, so this reload refreshes members without calling
                // base.In.
                GameAPI.Instance.System_Corps_Query_Member(OnSystem_Corps_Query_Member, true, false);
            }
        }
    }
    //全體同意/全體拒絕 軍團申請
    private void OnSystem_Corps_Approved_All(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            string messageKey = string.Empty;

            // userData repeats the action code sent from OnClick: 2 for approve-all and 3 for
            // refuse-all. Each code picks its own result message.
            messageKey = Utility.LoadInt(userData) == 2 ? "024000112" : "024000113";
            PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString(messageKey), MessageType.Confirm);
            // Only accepting adds members; after a refusal the list is only reloaded.
            GameAPI.Instance.System_Corps_Application_Query(OnSystem_Corps_Application_Query, true, Utility.LoadInt(userData) == 2);
        }
    }
    //取得軍團戰資訊(營地狀態、訊息)
    private void OnSystem_Corps_War_City_List(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // Rebuilds the castle list, and stage 4 may then start the war report requests.
            SetCastleListUI();
        }
    }
    //領取我軍攻方戰報
    private void OnSystem_Corps_War_Atk_Result(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // The attack result is requested first and the defence result after it succeeds. Both
            // are read from GameAPI caches in the defence callback.
            GameAPI.Instance.System_Corps_War_Def_Result(OnSystem_Corps_War_Def_Result);
        }
    }
    //領取我軍守方戰報
    private void OnSystem_Corps_War_Def_Result(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // Runs only when a result popup is shown. It saves the current day of the month under
            // a key that includes the login uid, then returns to the member page.
            UnityAction onResultClosed = () =>
            {
                PlayerPrefs.SetInt("GuildWarResult" + GameAPI.Instance.GetLogin().uid, System.DateTime.Now.Day);
                pageType = 5;
                ChangePage(PageType.Guild);
            };

            // The popup mode is 2 for both reports, 1 for the attack report only and 0 for the
            // defence report only. With neither report, the same toast appears as for a report
            // already read.
            if (GameAPI.Instance.GetSystem_Corps_War_Atk_Result().is_data && GameAPI.Instance.GetSystem_Corps_War_Def_Result().is_data)
            {
                PanelManager.Instance.SetPopPanelInfo(PopPanelType.GuildWarResult, 2, onResultClosed);
                PanelManager.Instance.ShowPopPanel(PopPanelType.GuildWarResult);
            }
            else if (GameAPI.Instance.GetSystem_Corps_War_Atk_Result().is_data)
            {
                PanelManager.Instance.SetPopPanelInfo(PopPanelType.GuildWarResult, 1, onResultClosed);
                PanelManager.Instance.ShowPopPanel(PopPanelType.GuildWarResult);
            }
            else if (GameAPI.Instance.GetSystem_Corps_War_Def_Result().is_data)
            {
                PanelManager.Instance.SetPopPanelInfo(PopPanelType.GuildWarResult, 0, onResultClosed);
                PanelManager.Instance.ShowPopPanel(PopPanelType.GuildWarResult);
            }
            else
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("024000403"), 1f);
            }
        }
    }
    private void Reset()
    {
        // Returns the member, waiting and message slots to their pools, hides the tip, and moves
        // the selection effect back under board_obj, hidden.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(LIST_ITEM_TAG, memberList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(WAIT_ITEM_TAG, waitingList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SYSTEM_MSG_ITEM_TAG, systemMsgList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(PLAYER_MSG_ITEM_TAG, playerMsgList);
        noWaitingTip_text.gameObject.SetActive(false);
        selectEffect_obj.transform.SetParent(board_obj.transform);
        selectEffect_obj.SetActive(false);
    }
    #endregion DelegateMethod

    #region UIMethod
    #region OnClick
    private void OnClick(GameObject btn)
    {
        if (btn == help_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");

            string descriptionID = string.Empty;

            // The help text follows pageType, not nowPage. Codes outside 5 to 8 leave
            // descriptionID empty.
            if(pageType == 5)
            {
                descriptionID = "024000045";
            }
            else if(pageType == 6)
            {
                descriptionID = "024000046";
            }
            else if(pageType == 7)
            {
                descriptionID = "024000047";
            }
            else if (pageType == 8)
            {
                descriptionID = "024000171";
            }

            PanelManager.Instance.SetPopPanelInfo(PopPanelType.Information, descriptionID);
            PanelManager.Instance.ShowPopPanel(PopPanelType.Information);
        }
        else if (btn == sendMsg_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // Over-long text is kept in the field by ValueCheck, so it is checked again here.
            if (!GameManager.Instance.CheckTextBytes(message_input.text, bytesPerChar * max_textCount))
            {
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000097"), MessageType.Confirm);
            }
            else if (message_input.text != string.Empty)
            {
                GameAPI.Instance.System_Corps_Send_Message(message_input.text, OnSystem_Corps_Send_Message);
            }
            else
            {
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000059"), MessageType.Confirm);
            }
        }
        else if (btn == refresh_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // A manual refresh works only after the cooldown has run out. Scheduling the timer
            // starts the 5-second lockout and the fill animation in Update.
            if (Utility.GetTimerInterval(CONST.GUILD_MSG_REFRESH_TIME) <= 0)
            {
                GameAPI.Instance.System_Corps_Get_Message(OnSystem_Corps_Get_Message);
                Utility.ScheduleTimer(CONST.GUILD_MSG_REFRESH_TIME, refreshMsgCoolTime);
            }
        }
        else if (btn == allOK_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // The approve-all check compares the current member count with this settings limit.
            // The number actually admitted is worked out afterwards from tempWaitingCount.
            int corps_people_max = MonoBehaviourSingleton<
                 MasterDataManager>.Instance.GetMaster_Data<Game_Settings_Table_Data>(MasterData.game_settings_table_data)
                 .corps_people_max;

            //有軍團申請 且 軍團人數未滿
            if (waitingList.Count > 0)
            {
                if (GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member.Count < corps_people_max)
                {
                    tempWaitingCount = GameAPI.Instance.GetSystem_Corps_Application_Query().corps_application_query.Count;
                    GameAPI.Instance.System_Corps_Approved_All(2, OnSystem_Corps_Approved_All, true, 2);
                }
                else
                {
                    PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000170"), MessageType.Confirm);
                }
            }
            else
            {
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000118"), MessageType.Confirm);
            }

        }
        else if (btn == allCancel_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            if (waitingList.Count > 0)
            {
                // Refusing adds no members, so there is no limit check and tempWaitingCount is not
                // captured. userData 3 makes the callback reload the list without changing the
                // member count.
                GameAPI.Instance.System_Corps_Approved_All(3, OnSystem_Corps_Approved_All, true, 3);
            }
            else
            {
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000118"), MessageType.Confirm);
            }
        }
        else if (btn == setting_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");

            // The popup receives the guild's current join type and level limit from the cached
            // query.
            int type = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.corps_type;
            int level = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0).Value.level_limit;

            PanelManager.Instance.SetPopPanelInfo(PopPanelType.ApplyGuildLimitSetting, (GuildSetting)type, level);
            PanelManager.Instance.ShowPopPanel(PopPanelType.ApplyGuildLimitSetting);
        }
        else if (btn == refreshList_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // Works like the message refresh, with a 10-second cooldown on the application list.
            if (Utility.GetTimerInterval(CONST.GUILD_REFRESHLIST_TIME) <= 0)
            {
                GameAPI.Instance.System_Corps_Application_Query(OnSystem_Corps_Application_Query, true, false);
                Utility.ScheduleTimer(CONST.GUILD_REFRESHLIST_TIME, refreshWaitingCoolTime);
            }
        }
        else if (btn == close_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.ClosePopPanel(PopPanelType.GuildLobby);
        }
        else if (btn == memberListTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
            // Each tab sets pageType and nowPage together, so the help text and later member
            // reloads keep the selected page.
            pageType = 5;
            ChangePage(PageType.Guild);
        }
        else if (btn == msgBoardTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
            pageType = 6;
            ChangePage(PageType.MessageBoard);
        }
        else if (btn == settingTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
            pageType = 7;
            ChangePage(PageType.GuildSetting);
        }
        else if (btn == guildBattleTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
            pageType = 8;
            ChangePage(PageType.GuildBattle);
        }
        else if (btn == gem_obj || btn == Utility.GetComponent<Image>(gem_obj, "PlusBtn_Image").gameObject)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // The IAP main panel is opened first and then this popup is closed.
            PanelManager.Instance.SetPanelInfo(GamePanelType.IAP, PanelType.Main, IAP_Main.Type.IAP);
            PanelManager.Instance.ShowPanel(GamePanelType.IAP);
            PanelManager.Instance.ClosePopPanel(PopPanelType.GuildLobby);
        }
    }

    private void OnClickMember(GameObject btn)
    {
        // Slot names are the indexes set in CreateMemberList, and int.Parse throws on a name that
        // is not a number. The bounds and identity check ignores any object that is not the
        // memberList slot at that index.
        int index = int.Parse(btn.name);
        if (index < memberList.Count && btn == memberList[index])
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            selectEffect_obj.SetActive(true);
            memberList[index].GetComponent<Member_OneSlot>().SetSelect(selectEffect_obj);
        }
    }
    #endregion OnClick
    #endregion UIMethod
}
