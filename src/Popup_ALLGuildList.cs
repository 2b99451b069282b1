/*
 * Runs a guild popup with four tabs: the full guild list, guild creation, search by name, and the
 * list of guilds the player has applied to. In loads the game settings, starts a loading spinner,
 * sets the labels and the create form, and sends the All query. The All query's callback keeps
 * that result in tempAllList, fills pooled slot objects and only then runs the base entry. Each
 * slot is named with its index in the result dictionary, so OnSelectGuild can map a click back to
 * a guild ID and its data and open guild_view. Out returns the slots to the pool and resets the
 * popup to the All tab.
 */
using DG.Tweening;
using ElneRo;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The panel base's entry step does not run when In starts. It runs from OnSystemCorpsQueryALL,
/// after the first All query has answered, whether that query succeeded or failed.
/// </summary>
public class Popup_ALLGuildList : GamePanel
{
    /// <summary>工會列表 one slot</summary>
    [SerializeField]
    public GameObject allGuild_oneSlot;
    /// <summary>工會搜尋 one slot</summary>
    [SerializeField]
    public GameObject searchGuild_oneSlot;
    /// <summary>讀取物件</summary>
    [SerializeField]
    public GameObject loading_obj;
    /// <summary>選中特效</summary>
    [SerializeField]
    public GameObject selectEffect_obj;
    /// <summary>工會列表View</summary>
    [SerializeField]
    public GameObject allListView_obj;
    /// <summary>工會創立View</summary>
    [SerializeField]
    public GameObject createGuildView_obj;
    /// <summary>工會搜尋View</summary>
    [SerializeField]
    public GameObject searchGuildView_obj;
    /// <summary>全部列表Title物件</summary>
    [SerializeField]
    public GameObject allListTitle_obj;
    /// <summary>搜尋/申請Title物件</summary>
    [SerializeField]
    public GameObject searchAndWaitingTitle_obj;
    /// <summary>創立等級上鎖</summary>
    [SerializeField]
    public GameObject createLockTip_obj;
    /// <summary>幫助按鈕</summary>
    [SerializeField]
    public GameObject help_btn;
    /// <summary>關閉按鈕</summary>
    [SerializeField]
    public GameObject close_btn;
    /// <summary>全部列表分頁按鈕</summary>
    [SerializeField]
    public GameObject allList_tabBtn;
    /// <summary>創立工會分頁按鈕</summary>
    [SerializeField]
    public GameObject createGuild_tabBtn;
    /// <summary>搜尋工會分頁按鈕</summary>
    [SerializeField]
    public GameObject searchGuild_tabBtn;
    /// <summary>等待加入工會列表分頁按鈕</summary>
    [SerializeField]
    public GameObject waitJoinList_tabBtn;
    /// <summary>創立工會按鈕</summary>
    [SerializeField]
    public GameObject create_btn;
    /// <summary>工會Icon選擇按鈕</summary>
    [SerializeField]
    public GameObject IconSelect_btn;
    /// <summary>工會搜尋按鍵</summary>
    [SerializeField]
    public GameObject searchGuild_btn;
    /// <summary>工會View</summary>
    [SerializeField]
    public OtherGuild_View guild_view;
    /// <summary>全部列表ScrollRect</summary>
    [SerializeField]
    public ScrollRect allGuildList_scrollView;
    /// <summary>搜尋ScrollRect</summary>
    [SerializeField]
    public ScrollRect searchGuildList_scrollview;
    /// <summary>訊息文字</summary>
    [SerializeField]
    public Text listMsg_text;
    /// <summary>創立工會提示文字</summary>
    [SerializeField]
    public Text createTip_text;
    /// <summary>創立工會名稱標題</summary>
    [SerializeField]
    public Text createNameTitle_text;
    /// <summary>創立工會Icon標題</summary>
    [SerializeField]
    public Text createIconTitle_text;
    /// <summary>創立工會費用文字</summary>
    [SerializeField]
    public Text createAmount_text;
    /// <summary>創立工會Icon</summary>
    [SerializeField]
    public Image guildIcon_image;
    /// <summary>工會名稱輸入框</summary>
    [SerializeField]
    public InputField create_input;
    /// <summary>搜尋工會輸入框</summary>
    [SerializeField]
    public InputField search_input;
    /// <summary>工會列表one slot Tag</summary>
    private readonly string ALLGUILD_ITEM_TAG = "AllGuild_Item";
    /// <summary>工會搜尋 one slot Tag</summary>
    private readonly string SEARCH_ITEM_TAG = "Search_Item";
    /// <summary>當前分頁</summary>
    private ENUM.PageType nowPage;
    /// <summary>工會列表one slot object 陣列</summary>
    private List<GameObject> allGuildOneSlot_list = new List<GameObject>();
    /// <summary>工會搜尋one slot object 陣列</summary>
    private List<GameObject> searchGuildOneSlot_list = new List<GameObject>();
    /// <summary>暫存全部列表資訊</summary>
    private Dictionary<string, APIClass.System_Corps_Query.CorpsList_Data> tempAllList = new Dictionary<string, APIClass.System_Corps_Query.CorpsList_Data>();
    /// <summary>是否可以創立狀態</summary>
    private bool isCanCreate;
    /// <summary>當前選中工會ID</summary>
    private string nowGuildID = string.Empty;
    /// <summary>創立工會用ICON</summary>
    private string createGuildIconID = "1";
    /// <summary>輔助變數</summary>
    private int pageType = 1;
    /// <summary>重置Resource List</summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
    /// <summary>MasterClass Game_Settings_Table_Data</summary>
    private MasterClass.Game_Settings_Table_Data game_settings_table_data;
    /// <summary>MasterClass UI_Activate_Data</summary>
    private Dictionary<string, MasterClass.UI_Activate_Data> ui_activate_data;

    /// <summary>
    /// Init
    /// </summary>
    private void Start()
    {
        // Every button sends its clicks to the same OnClick, which tells them apart by comparing
        // the sender with each field. A new button needs a line here and a branch in OnClick.
        EventListener.Get(help_btn).onClick = OnClick;
        EventListener.Get(close_btn).onClick = OnClick;
        EventListener.Get(allList_tabBtn).onClick = OnClick;
        EventListener.Get(createGuild_tabBtn).onClick = OnClick;
        EventListener.Get(searchGuild_tabBtn).onClick = OnClick;
        EventListener.Get(waitJoinList_tabBtn).onClick = OnClick;
        EventListener.Get(IconSelect_btn).onClick = OnClick;
        EventListener.Get(create_btn).onClick = OnClick;
        EventListener.Get(searchGuild_btn).onClick = OnClick;
    }

    /// <summary>
    /// 進場
    /// </summary>
    public override void In()
    {
        //Init Master Data
        game_settings_table_data = MasterDataManager.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, resetList);
        // Both master data loads pass resetList. Out later hands that same list to
        // ResetMasterData, so the two loads and that reset belong together.
        ui_activate_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data, resetList);

        //讀取讀轉
        loading_obj.SetActive(true);
        // The spinner turns one full circle per second, forever. Hiding it with SetActive(false)
        // does not kill the tween, so the last one is killed before a new one starts.
        loading_obj.transform.DOKill();
        // FastBeyond360 makes the -360 target count as a full turn; without it the target would
        // equal the start angle and the spinner would not move. SetLoops(-1) repeats the turn
        // forever, and Linear easing keeps the speed even.
        loading_obj.transform.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        //Text
        Utility.GetComponent<Text>(allList_tabBtn, "Tab_Text").text = Localization.GetString("024000001");
        Utility.GetComponent<Text>(createGuild_tabBtn, "Tab_Text").text = Localization.GetString("024000002");
        Utility.GetComponent<Text>(searchGuild_tabBtn, "Tab_Text").text = Localization.GetString("024000003");
        Utility.GetComponent<Text>(waitJoinList_tabBtn, "Tab_Text").text = Localization.GetString("024000004");

        //placeholder
        Utility.GetComponent<Text>(search_input.gameObject, "Placeholder").text = Localization.GetString("024000103");

        //Init Create Guild UI
        SetCreateGuildUI();

        // The create lock depends on this level check. The player's level must be at least
        // corps_level_create_init; for example, a threshold of 10 unlocks creation at level 10 and
        // keeps it locked at level 9.
        isCanCreate = GameAPI.Instance.GetPlayer_Me().user_data.level >= game_settings_table_data.corps_level_create_init;

        //取得工會列表
        SetALLGuildList();
    }

    /// <summary>
    /// 退場
    /// </summary>
    /// <param name="action">Get同步後執行</param>
    public override void Out(UnityAction action = null)
    {
        // Both slot lists go back to the pool under their own tags, so the next time the popup
        // opens it starts with no slots showing.
        PoolManager.Instance.DespawnList(ALLGUILD_ITEM_TAG, allGuildOneSlot_list);
        PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);

        guild_view.gameObject.SetActive(false);
        loading_obj.SetActive(false);

        // These calls reset the tab state. The next time the popup opens it shows the All tab with
        // help index 1, and ChangePage also hides the create and search views.
        nowPage = ENUM.PageType.GuildList;
        SetPageType(1);
        ChangePage(ENUM.PageType.GuildList);

        listMsg_text.gameObject.SetActive(false);
        // The next In fills tempAllList again from a new All query.
        tempAllList.Clear();

        // ResetMasterData runs before base.Out, so the master data is released before the base
        // exit step and its action run.
        MasterDataManager.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    /// <summary>
    /// 創立全部列表
    /// </summary>
    private void CreateALLGuildList()
    {
        // This method redraws the All list from the kept tempAllList and does not send a new
        // query. That is why the All tab button can redraw the list right away.
        SetTitle(allListTitle_obj);
        // Both pools are emptied because the All and Search views are never filled at the same
        // time. Any search or waiting slots left over are returned here.
        PoolManager.Instance.DespawnList(ALLGUILD_ITEM_TAG, allGuildOneSlot_list);
        PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);

        if (GameAPI.Instance.GetSystem_Corps_Query() != null && tempAllList.Count > 0)
        {
            listMsg_text.gameObject.SetActive(false);
            for (int i = 0; i < tempAllList.Count; ++i)
            {
                GameObject spawn_Obj = PoolManager.Instance.SpawnInList(ALLGUILD_ITEM_TAG, allGuild_oneSlot, allGuildOneSlot_list);
                // The slot's name is its index i in the enumeration of tempAllList. OnSelectGuild
                // parses that name back and reads the same dictionary with ElementAt, so the slot
                // order and the dictionary order must match.
                spawn_Obj.GetComponent<Guild_OneSlot>().SetGuildInfo(tempAllList.Values.ElementAt(i));
                spawn_Obj.name = i.ToString();
                EventListenerScroll.Get(spawn_Obj).onClick = OnSelectGuild;
                spawn_Obj.SetActive(true);
                // The content size is recomputed after each slot is added, so the scroll position
                // set on the next line uses the new content height. A verticalNormalizedPosition
                // of 1 is the top of the list.
                Utility.GetGameObject(allGuildList_scrollView.gameObject, "Root").GetComponent<ContentSizeFitter>().SetLayoutVertical();
                allGuildList_scrollView.verticalNormalizedPosition = 1f;
            }

            // The query answers later, not at once, so the user may already be on another tab when
            // this runs. In that case the list is filled but its view stays hidden.
            allListView_obj.SetActive(nowPage == ENUM.PageType.GuildList);
        }
        else
        {
            // 目前並無工會
            SetTipMessage("024000091");
        }
    }

    /// <summary>
    /// 更新工會狀態
    /// </summary>
    /// <param name="guildID">工會 ID</param>
    /// <param name="type">工會狀態</param>
    private void UpdateAllGuildList(string guildID, int type)
    {
        // A guild found only through search may be missing from the All list.
        if (tempAllList.ContainsKey(guildID))
            tempAllList[guildID].application_type = type;
        // UpdateList runs this on every tab. The All list is redrawn even while hidden, so it
        // already shows the new application state when the user returns to the All tab.
        CreateALLGuildList();
    }

    /// <summary>
    /// 創立搜尋列表
    /// </summary>
    private void CreateSearchGuildList()
    {
        // The Search and Waiting tabs share this title, the search slot pool and
        // searchGuildView_obj. Both draw whatever result the most recent query left in
        // GetSystem_Corps_Query.
        SetTitle(searchAndWaitingTitle_obj);
        PoolManager.Instance.DespawnList(ALLGUILD_ITEM_TAG, allGuildOneSlot_list);
        PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);

        if (GameAPI.Instance.GetSystem_Corps_Query() != null && GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.Count > 0)
        {
            listMsg_text.gameObject.SetActive(false);
            for (int i = 0; i < GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.Count; ++i)
            {
                GameObject spawn_Obj = PoolManager.Instance.SpawnInList(SEARCH_ITEM_TAG, searchGuild_oneSlot, searchGuildOneSlot_list);
                // Like the All list, each slot is named with its index in the query dictionary.
                // OnSelectGuild parses that index back against the same query data.
                spawn_Obj.GetComponent<Guild_OneSlot>().SetGuildInfo(GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.Values.ElementAt(i));
                spawn_Obj.name = i.ToString();
                EventListenerScroll.Get(spawn_Obj).onClick = OnSelectGuild;
                spawn_Obj.SetActive(true);
            }
            // Like the All list, this list is pinned to the top (1 = top).
            searchGuildList_scrollview.verticalNormalizedPosition = 1f;
        }
        else
        {
            // 目前並無工會
            SetTipMessage("024000091");
        }
    }

    /// <summary>
    /// 創立UI初始化
    /// </summary>
    private void SetCreateGuildUI()
    {
        // Below the create level the controls are locked; once the level is met, an earlier lock
        // is undone.
        isCanCreate = GameAPI.Instance.GetPlayer_Me().user_data.level >= game_settings_table_data.corps_level_create_init;

        // 判斷是否可以創立工會
        if (!isCanCreate)
        {
            // The lock is applied by greying out the create button and turning off the name input.
            // OnClick still checks isCanCreate itself, so a click on the grey button shows the
            // level message instead of sending a request.
            Utility.GetComponent<Text>(createLockTip_obj, "Text").text = Localization.GetString("024000027");
            createLockTip_obj.SetActive(true);
            Utility.GetComponent<Image>(create_btn, "Image").color = Color.gray;
            Utility.GetComponent<Text>(create_btn, "Text").color = Color.gray;
            create_input.enabled = false;
        }
        else
        {
            createLockTip_obj.SetActive(false);
            Utility.GetComponent<Image>(create_btn, "Image").color = Color.white;
            Utility.GetComponent<Text>(create_btn, "Text").color = Color.white;
            create_input.enabled = true;
        }
        //placeholder
        Utility.GetComponent<Text>(create_input.gameObject, "Placeholder").text = Localization.GetString("024000103");

        // 字串
        createTip_text.text = Localization.GetString( "024000022", game_settings_table_data.corps_level_create_init, game_settings_table_data.corps_create_cost, game_settings_table_data.corps_people_max);
        createNameTitle_text.text = Localization.GetString("024000023");
        createIconTitle_text.text = Localization.GetString("024000025");
        // This label shows only the cost, corps_create_cost.
        createAmount_text.text = Localization.GetString("024000026", game_settings_table_data.corps_create_cost);

        // 讀取Icon圖片
        guildIcon_image.sprite = SpriteManager.Instance.LoadSprite("guild_icon_guild1");

        // Runs on every In, so the create button's label is set again each time the popup opens.
        Utility.GetComponent<Text>(create_btn, "Text").text = Localization.GetString("024000105");

    }

    /// <summary>
    /// 更新創立工會Icon
    /// </summary>
    /// <param name="icon_id">工會ICON</param>
    public void UpdateCreateGuildUI(string icon_id)
    {
        // Stores the chosen icon ID for the create requests and shows its sprite. For example, the
        // ID "3" loads guild_icon_guild3, and "3" is then sent by both System_Corps_Create_Check
        // and System_Corps_Create.
        createGuildIconID = icon_id;
        guildIcon_image.sprite = SpriteManager.Instance.LoadSprite(string.Format("guild_icon_guild{0}", createGuildIconID));
    }

    /// <summary>
    /// 更新列表
    /// </summary>
    /// <param name="guildID">工會 ID</param>
    /// <param name="state">工會狀態</param>
    public void UpdateList(string guildID, ENUM.GuildState state)
    {
        // Runs after a guild's state changes. It clears the selection and closes the guild view
        // first, because the slot that was selected is about to be despawned.
        selectEffect_obj.SetActive(false);
        guild_view.gameObject.SetActive(false);
        // The enum is stored as an int in application_type. UpdateAllGuildList redraws the All
        // list, which also empties the search pool, so the branches below fill the current tab
        // again.
        UpdateAllGuildList(guildID, (int)state);

        if (nowPage == ENUM.PageType.Search)
        {
            PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);
            // On the Search tab, the search is sent again with the text still in the input, so the
            // results show the new state.
            GameAPI.Instance.System_Corps_Query(ENUM.SearchType.NAME.ToString(), search_input.text, OnSystemCorpsQueryName);
        }
        else if (nowPage == ENUM.PageType.Waiting)
        {
            PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);
            search_input.text = string.Empty;
            // On the Waiting tab the input is cleared and the full application list is requested.
            // The userData "APPLICATION" makes OnSystemCorpsQueryWaiting draw every result instead
            // of filtering by name.
            GameAPI.Instance.System_Corps_Query(ENUM.SearchType.APPLICATION.ToString(), ENUM.SearchType.APPLICATION.ToString(), OnSystemCorpsQueryWaiting, true, ENUM.SearchType.APPLICATION.ToString());
        }
    }

    /// <summary>
    /// 設定Title
    /// </summary>
    /// <param name="title_obj">Title object</param>
    private void SetTitle(GameObject title_obj)
    {
        // The All title and the search/waiting title share the same four child text names, so one
        // method can label either title.
        Utility.GetComponent<Text>(title_obj, "Name_Text").text = Localization.GetString("024000007");
        Utility.GetComponent<Text>(title_obj, "Member_Text").text = Localization.GetString("024000008");
        Utility.GetComponent<Text>(title_obj, "Stint_Text").text = Localization.GetString("024000009");
        Utility.GetComponent<Text>(title_obj, "Level_Text").text = Localization.GetString("036000045");
    }

    /// <summary>
    /// 設定提示文字
    /// </summary>
    /// <param name="key">key</param>
    private void SetTipMessage(string key)
    {
        // The message is made visible before its text is set. The list-drawing paths hide it again
        // when results are shown.
        listMsg_text.gameObject.SetActive(true);
        listMsg_text.text = Localization.GetString(key);
    }

    /// <summary>
    /// 設定分頁
    /// </summary>
    /// <param name="type_id">分頁ID</param>
    public void SetPageType(int type_id)
    {
        // pageType only chooses which help text ShowHelp opens. The four tabs set it to 1 (All), 2
        // (Create), 3 (Search) and 4 (Waiting).
        this.pageType = type_id;
    }

    /// <summary>
    /// 切換分頁
    /// </summary>
    /// <param name="page">分頁Type</param>
    private void ChangePage(ENUM.PageType page)
    {
        // nowPage must be set before SetTabState and SetViewState, because both compare each tab
        // and view against it.
        nowPage = page;
        SetTabState();
        SetViewState();

        if (page == ENUM.PageType.Waiting)
        {
            search_input.text = string.Empty;
            // Opening the Waiting tab always requests the full application list. The userData
            // "APPLICATION" routes the answer to CreateSearchGuildList, and the loading spinner is
            // not started on this path.
            GameAPI.Instance.System_Corps_Query(ENUM.SearchType.APPLICATION.ToString(), ENUM.SearchType.APPLICATION.ToString(), OnSystemCorpsQueryWaiting,false,ENUM.SearchType.APPLICATION.ToString());
        }
        else if (page == ENUM.PageType.Create)
        {
            listMsg_text.gameObject.SetActive(false);
        }
        else if (page == ENUM.PageType.Search)
        {
            search_input.text = string.Empty;
            listMsg_text.gameObject.SetActive(false);
            // The Search tab opens empty. Old search or waiting slots are removed, and nothing is
            // queried until the search button is pressed.
            PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);
        }
    }

    /// <summary>
    /// 設定Tab Button狀態
    /// </summary>
    private void SetTabState()
    {
        SetTabSprite(allList_tabBtn, ENUM.PageType.GuildList);
        SetTabSprite(createGuild_tabBtn, ENUM.PageType.Create);
        SetTabSprite(searchGuild_tabBtn, ENUM.PageType.Search);
        SetTabSprite(waitJoinList_tabBtn, ENUM.PageType.Waiting);
    }

    /// <summary>
    /// 設定Tab sprite and color
    /// </summary>
    /// <param name="tab_btn">tab button</param>
    /// <param name="targetPage">目標頁面</param>
    private void SetTabSprite(GameObject tab_btn, ENUM.PageType targetPage)
    {
        // A tab is drawn as on only when it matches nowPage, so exactly one of the four tabs looks
        // selected.
        Utility.GetComponent<Image>(tab_btn, "TabBg_Image").sprite = SpriteManager.Instance.LoadSprite(nowPage == targetPage ? CONST.TAB_H_ON_SPRITE_NAME : CONST.TAB_H_OFF_SPRITE_NAME);
        Utility.GetComponent<Text>(tab_btn, "Tab_Text").color = Utility.HexToColor(nowPage == targetPage ? CONST.TAB_ON_TEXT_COLOR : CONST.TAB_OFF_TEXT_COLOR);
    }

    /// <summary>
    /// 設定頁面內容
    /// </summary>
    private void SetViewState()
    {
        selectEffect_obj.SetActive(false);
        guild_view.gameObject.SetActive(false);

        allListView_obj.SetActive(nowPage == ENUM.PageType.GuildList);
        createGuildView_obj.SetActive(nowPage == ENUM.PageType.Create);
        // Search and Waiting share one view. Switching between them changes only the query that
        // fills the view.
        searchGuildView_obj.SetActive(nowPage == ENUM.PageType.Search || nowPage == ENUM.PageType.Waiting);
    }

    /// <summary>
    /// 取得工會列表
    /// </summary>
    private void SetALLGuildList()
    {
        guild_view.gameObject.SetActive(false);
        // Sets the help index to 1 to match the All tab, which is where the popup opens.
        SetPageType(1);
        GameAPI.Instance.System_Corps_Query(ENUM.SearchType.ALL.ToString(), ENUM.SearchType.ALL.ToString(), OnSystemCorpsQueryALL);
    }

    /// <summary>
    /// 顯示說明視窗
    /// </summary>
    private void ShowHelp()
    {
        string key = string.Empty;
        // For example, on the Create tab pageType is 2, so the Information popup receives key
        // "024000032".
        if (this.pageType == 1)
        {
            key = "024000031";
        }
        else if (this.pageType == 2)
        {
            key = "024000032";
        }
        else if (this.pageType == 3)
        {
            key = "024000033";
        }
        else if (this.pageType == 4)
        {
            key = "024000034";
        }
        PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Information, new object[] { key });
        PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Information);
    }

    /// <summary>
    /// 創立工會
    /// </summary>
    private void CreateGuild()
    {
        // Runs as the confirm callback of the dialog opened by OnSystem_Corps_Create_Check. The
        // name is checked again with StringCheck just before the create request is sent.
        if (Utility.StringCheck(create_input.text))
        {
            // The name and icon ID sent here are the current contents of the input and
            // createGuildIconID when the user confirms.
            GameAPI.Instance.System_Corps_Create(create_input.text, createGuildIconID, OnSystem_Corps_Create);
        }
        else
        {
            PanelManager.Instance.ShowToastMessage(Localization.GetString("040000007"));
        }
    }

    /// <summary>
    /// 指定名稱搜尋waiting list
    /// </summary>
    private void SearchWaitingByInput()
    {
        // Filters the waiting results on the client by exact name match. Only the first guild
        // whose corps_name equals the input text gets a slot.
        for (int i = 0; i < GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.Count; i++)
        {
            if (search_input.text == GameAPI.Instance.GetSystem_Corps_Query().corps_query_data[GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(i).Key].corps_name)
            {
                listMsg_text.gameObject.SetActive(false);
                // The index passed on is the guild's position in the query dictionary, not its
                // position on screen. A filtered slot can be named "2" while it is the only slot
                // shown.
                CreateWaiting(i);
                break;
            }
            else
            {
                PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);
                // 並無此工會搜尋結果
                SetTipMessage("024000020");
            }
        }
    }

    /// <summary>
    /// 創立 waitinglist one slot
    /// </summary>
    /// <param name="index">index</param>
    private void CreateWaiting(int index)
    {
        PoolManager.Instance.DespawnList(SEARCH_ITEM_TAG, searchGuildOneSlot_list);
        GameObject spawn_Obj = PoolManager.Instance.SpawnInList(SEARCH_ITEM_TAG, searchGuild_oneSlot, searchGuildOneSlot_list);
        spawn_Obj.GetComponent<Guild_OneSlot>().SetGuildInfo(GameAPI.Instance.GetSystem_Corps_Query().corps_query_data[GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(index).Key]);
        spawn_Obj.name = index.ToString();
        // This slot's click handler uses EventListener, while the slots built by the list methods
        // use EventListenerScroll. Both call OnSelectGuild.
        EventListener.Get(spawn_Obj).onClick = OnSelectGuild;
        spawn_Obj.SetActive(true);
    }

    /// <summary>
    /// 加入成功
    /// </summary>
    /// <param name="msg">提示訊息</param>
    /// <param name="guild_Name">工會名稱</param>
    public void JoinSuccess(string msg, string guild_Name)
    {
        // The new guild name is written into both cached player records, Player_User_Info and
        // Player_Me. Code that reads either record will then see the player as a guild member
        // without a new request.
        GameAPI.Instance.GetPlayer_User_Info().userinfo_data.guild_name = guild_Name;
        GameAPI.Instance.GetPlayer_Me().user_data.guild_name = guild_Name;
        GameManager.Instance.SetUsingPartyReCheckPower();
        ChatManager.Instance.UpdateGuildChannel(guild_Name);
        // The message type GotoGuild is used here and after a successful create, so both ways of
        // joining a guild end with the same kind of message.
        PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), msg, MessageType.GotoGuild);
    }

    /// <summary>
    /// OnSystemCorpsQueryALL
    /// </summary>
    private void OnSystemCorpsQueryALL(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // This assignment keeps a reference to the query's dictionary; it does not copy it.
            // CreateALLGuildList, UpdateAllGuildList and OnSelectGuild on the All tab read this
            // field rather than the latest query result.
            tempAllList = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data;
            loading_obj.SetActive(false);
            CreateALLGuildList();
        }
        else
        {
            // 目前並無工會
            SetTipMessage("024000091");
        }

        // Runs after both branches, so the panel's base entry happens once per In, whatever the
        // All query returned.
        base.In();
    }

    /// <summary>
    /// OnSystem_Corps_Create_Check
    /// </summary>
    private void OnSystem_Corps_Create_Check(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            string msg = Localization.GetString("024000037", create_input.text);

            // The request only checks the name, so a confirm dialog comes first. Confirming calls
            // CreateGuild, which sends the actual create request; the null fourth argument is
            // passed where CreateGuild is the third.
            PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), msg, CreateGuild, null);
        }
    }

    /// <summary>
    /// OnSystem_Corps_Create
    /// </summary>
    private void OnSystem_Corps_Create(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // Only a successful create updates the cached guild name, and the name comes from the
            // input text at that moment.
            GameAPI.Instance.GetPlayer_Me().user_data.guild_name = create_input.text;
            GameAPI.Instance.GetPlayer_User_Info().userinfo_data.guild_name = create_input.text;
            PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000102"), MessageType.GotoGuild);
        }
    }

    /// <summary>
    /// OnSystemCorpsQueryName
    /// </summary>
    private void OnSystemCorpsQueryName(bool isSuccess, int errorCode, object userData)
    {
        // The spinner was started by the search button. It is hidden before either branch, so it
        // stops whether the search succeeds or fails.
        loading_obj.SetActive(false);
        if (isSuccess)
        {
            CreateSearchGuildList();
        }
        else
        {
            // 並無此工會搜尋結果
            SetTipMessage("024000020");
        }
    }

    /// <summary>
    /// OnSystemCorpsQueryWaiting
    /// </summary>
    private void OnSystemCorpsQueryWaiting(bool isSuccess, int errorCode, object userData)
    {
        loading_obj.SetActive(false);
        if (isSuccess)
        {
            // userData carries the last argument of the query call. The tab and UpdateList pass
            // "APPLICATION" and draw the whole list. The search button passes the input text, so
            // typing "Foo" and searching on the Waiting tab leads to SearchWaitingByInput.
            if (Utility.LoadString(userData) == ENUM.SearchType.APPLICATION.ToString())
            {
                CreateSearchGuildList();
            }
            else
            {
                SearchWaitingByInput();
            }
        }
        else
        {
            string tipMsgKey = string.Empty;

            // A failure shows the no-guilds message for the full application list and the
            // no-search-result message for a search by name.
            tipMsgKey = Utility.LoadString(userData) == ENUM.SearchType.APPLICATION.ToString() ? "024000091" : "024000020";

            SetTipMessage(tipMsgKey);
        }
    }

    /// <summary>
    /// 選擇工會
    /// </summary>
    /// <param name="btn">按鈕</param>
    private void OnSelectGuild(GameObject btn)
    {
        List<GameObject> nowList = new List<GameObject>();
        APIClass.System_Corps_Query.CorpsList_Data guildData = new APIClass.System_Corps_Query.CorpsList_Data();

        if (nowPage == ENUM.PageType.GuildList)
        {
            nowList = allGuildOneSlot_list;
            // Both the ID and the data come from the same index, parsed from the slot's name. On
            // the All tab that index is read against tempAllList, and on the other tabs against
            // the latest query result.
            nowGuildID = tempAllList.ElementAt(int.Parse(btn.name)).Key;

            guildData = tempAllList.Values.ElementAt(int.Parse(btn.name));
        }
        else
        {
            nowList = searchGuildOneSlot_list;
            nowGuildID = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(int.Parse(btn.name)).Key;

            guildData = GameAPI.Instance.GetSystem_Corps_Query().corps_query_data.Values.ElementAt(int.Parse(btn.name));
        }

        // Guards against a click from a slot that is not in the active list. The name is the
        // guild's index in the result, not the slot's position: a Waiting filter shows one slot.
        if (nowList.Contains(btn))
        {
            // The selection effect is shown and handed to the clicked slot. guild_view then gets
            // this guild's ID and data, plus nowPage so its buttons match the current tab.
            AudioManager.Instance.PlayEffect("sys_ui_con02");

            selectEffect_obj.SetActive(true);
            btn.GetComponent<Guild_OneSlot>().SetSelect(selectEffect_obj);

            guild_view.SetGuildViewInfo(nowGuildID, guildData);
            guild_view.SetButtons(nowPage);

            guild_view.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 按鈕監聽
    /// </summary>
    /// <param name="btn">按鈕</param>
    private void OnClick(GameObject btn)
    {
        if (btn == help_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            ShowHelp();
        }
        else if (btn == allList_tabBtn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            SetPageType(1);
            ChangePage(ENUM.PageType.GuildList);
            // Switching back to the All tab only redraws from tempAllList. The guild list is not
            // fetched again until the popup is opened the next time.
            CreateALLGuildList();
        }
        else if (btn == createGuild_tabBtn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            SetPageType(2);        
            ChangePage(ENUM.PageType.Create);
        }
        else if (btn == searchGuild_tabBtn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            SetPageType(3);
            ChangePage(ENUM.PageType.Search);
        }
        else if (btn == waitJoinList_tabBtn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            SetPageType(4);
            ChangePage(ENUM.PageType.Waiting);
        }
        else if (btn == IconSelect_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.SetGuildIcon, new object[] { false });
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.SetGuildIcon);
        }
        else if (btn == create_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Only ASCII spaces are removed before the blank check. For example, "   " becomes
            // empty and shows the message 040000009, while "a b" is sent as "a b" with its space.
            string nameWithoutSpaces = create_input.text.Replace(" ", string.Empty);
            if (isCanCreate)
            {
                if (nameWithoutSpaces != string.Empty)
                {
                    // This sends the check request only. The guild is created later, through
                    // OnSystem_Corps_Create_Check and then CreateGuild.
                    GameAPI.Instance.System_Corps_Create_Check(create_input.text, createGuildIconID, OnSystem_Corps_Create_Check);
                }
                else
                {                  
                    PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("040000009"), MessageType.Confirm);
                }
            }
            else
            {
                int level = game_settings_table_data.corps_level_create_init;
                // The level needed is formatted into the message, so a player below the threshold
                // sees the required level.
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000027", level), MessageType.Confirm);
            }
        }
        else if (btn == searchGuild_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            selectEffect_obj.SetActive(false);
            listMsg_text.gameObject.SetActive(false);
            loading_obj.SetActive(true);
            // Any running spin tween is stopped before a new one starts, so repeated searches do
            // not stack rotations.
            loading_obj.transform.DOKill();
            loading_obj.transform.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            if (nowPage == ENUM.PageType.Search)
            {
                GameAPI.Instance.System_Corps_Query(ENUM.SearchType.NAME.ToString(), search_input.text, OnSystemCorpsQueryName);
            }
            else
            {
                // On any tab other than Search this branch runs, so the Waiting tab searches with
                // the input text as both the query value and userData. That userData sends the
                // answer to SearchWaitingByInput.
                GameAPI.Instance.System_Corps_Query(ENUM.SearchType.APPLICATION.ToString(), search_input.text, OnSystemCorpsQueryWaiting, false, search_input.text);
            }        
        }
        else if (btn == close_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            // Closing goes through PanelManager, not through Out directly.
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.ALLGuildList);
        }
    }
}
