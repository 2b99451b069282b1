/*
 * Gathers the game's shared fixed values in one class: key strings for master-data version stamps
 * and the .txt files they pair with, sprite names, player preference key strings,
 * refresh-notification keys, numeric limits, and enum-keyed tables of colors, sprite names, text
 * keys and panel part ids. The only member with runtime logic is Player_Uid, which asks GameAPI
 * for the current login on every read. Static fields initialize in declaration order, so
 * BANNER_DOWNLOAD_PATH and statusImageDic, which read fields declared above them, get real values
 * only while they stay below those fields. Many members are plain static rather than readonly,
 * including every dictionary and the array, so code anywhere can reassign or edit them and every
 * reader sees the change.
 */
using UnityEngine;
using System.Collections.Generic;
using ENUM;

/// <summary>
/// All members are static and are read as CONST.Name. The enum-keyed tables near the end hold Unity
/// Colors, whose channels run from 0 to 1, so byte values are written as n/255f; for example,
/// 94f/255f is about 0.369. characterTalentColorDic repeats the Green, Blue, Purple and Orange
/// colors of characterQualityDic for R, SR, SSR and UR, so a change to one table does not carry
/// over to the other. Each gradient and equip-quality entry is a two-element array. StatStatusDict
/// gives each stat a pair of text keys, with p_atk_rate and m_atk_rate reusing the pairs of p_atk
/// and m_atk. PanelInfoDict lists one to three part ids per panel type.
/// </summary>
public class CONST
{
	//master協義
	public static readonly string MASTER_VERSION_SOMETIMES = "Master_Version_Sometimes";
	/// <summary>
	/// The version keys pair by suffix with the data file names below: Sometimes, Month, Daily,
	/// Idle, Char and Seldom each have one key and one file, and TRANS_VERSION goes with
	/// TRANS_DATA.
	/// </summary>
	public static readonly string MASTER_VERSION_MONTH = "Master_Version_Month";
	public static readonly string MASTER_VERSION_DAILY = "Master_Version_Daily";
	public static readonly string MASTER_VERSION_IDLE = "Master_Version_Idle";
	public static readonly string MASTER_VERSION_CHAR = "Master_Version_Char";
    public static readonly string MASTER_VERSION_SELDOM = "Master_Version_Seldom";
    public static readonly string TRANS_VERSION = "Trans_Version";

	/// <summary>
	/// Each file name mirrors its version key with Version replaced by Data and adds a .txt
	/// extension; for example, Master_Version_Month pairs with Master_Data_Month.txt.
	/// </summary>
	public static readonly string MASTER_DATA_SOMETIMES = "Master_Data_Sometimes.txt";
	public static readonly string MASTER_DATA_MONTH = "Master_Data_Month.txt";
	public static readonly string MASTER_DATA_DAILY = "Master_Data_Daily.txt";
	public static readonly string MASTER_DATA_IDLE = "Master_Data_Idle.txt";
	public static readonly string MASTER_DATA_CHAR = "Master_Data_Char.txt";
    public static readonly string MASTER_DATA_SELDOM = "Master_Data_Seldom.txt";
    public static readonly string TRANS_DATA = "Trans_Data.txt";
    public static readonly string GAME_BID;

    //CDN
    public static readonly string CDN_DOWNLOAD_PATH = "https://content-cdn.example/";
    /// <summary>
    /// Built from CDN_DOWNLOAD_PATH during class initialization, so its value is the CDN base
    /// followed by "Banner/". This relies on the base being declared first: if the base were
    /// declared later, it would still be null here, and the concatenation would yield just
    /// "Banner/". The trailing slash lets a file name be appended directly.
    /// </summary>
    public static readonly string BANNER_DOWNLOAD_PATH = CDN_DOWNLOAD_PATH + "Banner/";
 
    //CONST
    public static readonly int MAGIC_CAREER_END_INDEX = 1;
	public static readonly int EQUIP_AWAKE_INDEX = 0;
	public static readonly string EQUIP_FRAGMENT_KEY = "frag_awa";
	public static readonly string ITEM_FRAME_BASE_SPRITE_NAME = "frame_item"; //需依照稀有度補上後綴
	public static readonly string EQUIP_FRAME_BASE_SPRITE_NAME = "frame_equipment"; //需依照稀有度補上後綴
	public static readonly string	CHARACTER_FRAME_BASE_SPRITE_NAME = "frame_chr"; //需依照稀有度補上後綴
	public static readonly string CHARACTER_STAR_SPRITE_NAME = "common_icon_star";
	public static readonly string CHARACTER_STAR_SPECIAL_SPRITE_NAME = "common_icon_special_star";
	public static readonly string RANK_TAG_SPRITE_NAME = "guild_button_level";
	/// <summary>
	/// Unlike the full names around it, this one ends with an underscore, so it is a prefix rather
	/// than a complete sprite name.
	/// </summary>
	public static readonly string FIGHTING_ICON_DEFAULT_NAME = "member_icon_fightingValue_";
    /// <summary>
    /// For both horizontal and vertical tabs, the "02" sprite is the on state and the "01" sprite
    /// is the off state.
    /// </summary>
    public static readonly string TAB_H_ON_SPRITE_NAME = "common_tab_horizontal02";
    public static readonly string TAB_H_OFF_SPRITE_NAME = "common_tab_horizontal01";
	public static readonly string TAB_V_ON_SPRITE_NAME = "common_tab_vertical02";
	public static readonly string TAB_V_OFF_SPRITE_NAME = "common_tab_vertical01";
	/// <summary>
	/// Both colors are eight hex digits without a leading '#'. The on color FAF8D9 is lighter than
	/// the off color D8AB93, and both end in FF.
	/// </summary>
	public static readonly string TAB_ON_TEXT_COLOR = "FAF8D9FF";
	public static readonly string TAB_OFF_TEXT_COLOR = "D8AB93FF";
	/// <summary>
	/// There are four colors in two styles; each name ends in 1 for the TYPE_ONE style or 2 for the
	/// TYPE_TWO style.
	/// </summary>
	public static readonly string COMMON_BUTTON_YELLOW_TYPE_ONE = "common_button_yellow1";
	public static readonly string COMMON_BUTTON_RED_TYPE_ONE = "common_button_red1";
	public static readonly string COMMON_BUTTON_GREEN_TYPE_ONE = "common_button_green1";
	public static readonly string COMMON_BUTTON_BLUE_TYPE_ONE = "common_button_blue1";
	public static readonly string COMMON_BUTTON_YELLOW_TYPE_TWO = "common_button_yellow2";
	public static readonly string COMMON_BUTTON_RED_TYPE_TWO = "common_button_red2";
	public static readonly string COMMON_BUTTON_GREEN_TYPE_TWO = "common_button_green2";
	public static readonly string COMMON_BUTTON_BLUE_TYPE_TWO = "common_button_blue2";

    //Player Perfs Key
	public static string Player_Uid { 
		// Evaluated on every read rather than cached, so it follows login changes. It calls
		// GetLogin twice: when the first call returns null, the result is string.Empty; otherwise
		// it returns that login's uid, which is itself null if the login object holds none.
		get{ return GameAPI.Instance.GetLogin () == null ? string.Empty : GameAPI.Instance.GetLogin ().uid; } 
	}
    /// <summary>
    /// The values are the stored key strings, not the field names. Renaming a field is harmless,
    /// but changing a value means anything saved under the old string is no longer found. These
    /// keys are static but not readonly, so an assignment at runtime redirects every later use.
    /// </summary>
    public static string Player_Perfs_Key_friendListTabHasRedPoint="friendListTabHasRedPoint";
	public static string Player_Perfs_Key_friendListIds ="friendListIds";
	public static string Player_Perfs_Key_friendVerifyTabHasRedPoint="friendVerifyTabHasRedPoint";
	public static string Player_Perfs_Key_friendVerifyIds ="friendVerifyIds";
    public static string Player_Perfs_Key_SkipBigBanner = "SkipBigBanner";
    public static string Player_Perfs_Key_BigBannerIds = "BigBannerIds";
	/// <summary>
	/// From here on, each value repeats its field name exactly, whereas the six keys above use
	/// short values. The Keys_ spelling at the end of the group is part of both the names and the
	/// values, so it must match whatever was stored before.
	/// </summary>
	public static string Player_Perfs_Key_Shop_Store_Type = "Player_Perfs_Key_Shop_Store_Type";
	public static string Player_Perfs_Key_Auto_Show_SignIn = "Player_Perfs_Key_Auto_Show_SignIn";
	public static string Player_Perfs_Key_Area_Box_Show_Ids = "Player_Perfs_Key_Area_Box_Show_Ids";
	public static string Player_Perfs_Key_Star_Box_Show_Ids = "Player_Perfs_Key_Star_Box_Show_Ids";
	public static string Player_Perfs_Key_Stage_Show_Ids = "Player_Perfs_Key_Stage_Show_Ids";
	public static string Player_Perfs_Key_Show_Stage_Bottom_Hint = "Player_Perfs_Key_Show_Stage_Bottom_Hint";
	public static string Player_Perfs_Key_Six_Star_Full_Particle = "Player_Perfs_Key_Six_Star_Full_Particle";
	public static string Player_Perfs_Key_Last_Entered_Stage_Type = "Player_Perfs_Key_Last_Entered_Stage_Type";
	public static string Player_Perfs_Key_Last_Entered_Normal_AreaId = "Player_Perfs_Key_Last_Entered_Normal_AreaId";
	public static string Player_Perfs_Key_Last_Entered_Elite_AreaId = "Player_Perfs_Key_Last_Entered_Elite_AreaId";
	public static string Player_Perfs_Key_Last_Building_State = "Player_Perfs_Key_Last_Building_State";
	public static string Player_Perfs_Key_Event_Flower_Card_Skip_Draw_Confirm = "Player_Perfs_Key_Event_Flower_Card_Skip_Draw_Confirm";
	public static string Player_Perfs_Key_New_First_Purchase_Fake_Time_Left = "Player_Perfs_Key_New_First_Purchase_Fake_Time_Left";
	public static string Player_Perfs_Keys_Is_PvP_Defense_Team_Setted = "Player_Perfs_Keys_Is_PvP_Defense_Team_Setted";
	public static string Player_Perfs_Keys_Last_Day_Auto_Popup_New_First_Purchase = "Player_Perfs_Keys_Last_Day_Auto_Popup_New_First_Purchase";
	public static string Player_Perfs_Keys_Show_New_First_Purchase_Popup = "Player_Perfs_Keys_Show_New_First_Purchase_Popup";
	public static string Player_Perfs_Keys_Last_Time_Show_New_First_Purchase_Popup = "Player_Perfs_Keys_Last_Time_Show_New_First_Purchase_Popup";
	public static string Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House = "Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House";

    //Refresh Notification Key
    public static string Refresh_Notification_Key = "refresh_notification";
    public static string Refresh_Notification_Key_Currency = "currency";
	public static string Refresh_Notification_Key_Ap = "ap_info";
	public static string Refresh_Notification_Key_Quartz = "quartz";
    public static string Refresh_Notification_Key_Player_Level = "player_level";
	public static string Refresh_Notification_Key_Player_Exp = "player_exp";

    /// <summary>
    /// Not readonly, unlike most constants around it, so any assignment changes this start index
    /// for every reader.
    /// </summary>
    public static int areaStartIndex = 1;
	public static readonly string LIGHT_STAR_SPRITE_NAME = "story_icon_starpoint01";
	public static readonly string DARK_STAR_SPRITE_NAME = "story_icon_starpoint02";
	/// <summary>
	/// A prefix ending in an underscore, like FIGHTING_ICON_DEFAULT_NAME, rather than a full sprite
	/// name.
	/// </summary>
	public static readonly string STAGE_RANK_BASE_SPRITE_NAME = "story_icon_scores_";
	/// <summary>
	/// The sweep caps are 10 for event and normal stages but only 3 for elite stages.
	/// </summary>
	public static readonly int MAX_EVENT_STAGE_SWEEP_COUNT = 10;
	public static readonly int MAX_NORMAL_STAGE_SWEEP_COUNT = 10;
	public static readonly int MAX_ELITE_STAGE_SWEEP_COUNT = 3;
	public static readonly string RED_BG_SPRITE_NAME = "sign_tag_red";
	public static readonly string GREEN_BG_SPRITE_NAME = "sign_tag_green";
	/// <summary>
	/// The red icon marks full, the gray one maintenance and the green one smooth; statusImageDic
	/// maps the integer statuses 1, 0 and 2 to these three names.
	/// </summary>
	public static readonly string STATUS_FULL_SPRITE_NAME = "sign_icon_red";
	public static readonly string STATUS_MAINTANCE_SPRITE_NAME = "sign_icon_gray";
	public static readonly string STATUS_SMOOTH_SPRITE_NAME = "sign_icon_green";
	/// <summary>
	/// stageThreeStarConditionLocalizationKey also has three entries, but its size is a separate
	/// literal, so changing this constant does not resize that array.
	/// </summary>
	public static readonly int MAX_STAGE_STAR_COUNT = 3;
	/// <summary>
	/// Equals 24 × 60 × 60 = 86400 seconds.
	/// </summary>
	public static readonly int ONE_DAY_SECONDS = 86400;
	public static readonly string EXPLORE_LV_UP_ITEM_ID = "explore_lvup_item";
	public static readonly string SOUL_MINE_ITME_KEY  = "practice_item_1";

    /// <summary>
    /// Guild message, auto-refresh and list refresh time key names; unlike APTIMEKEY and SPTIMEKEY
    /// below, these are readonly.
    /// </summary>
    public static readonly string GUILD_MSG_REFRESH_TIME = "guild_msg_refresh_time";
    public static readonly string GUILD_MSG_AUTO_REFRESH_TIME = "guild_msg_auto_refresh_time";
    public static readonly string GUILD_REFRESHLIST_TIME = "guild_refreshList_time";
    /// <summary>
    /// With MAX_STAGE_STAR_COUNT at 3, three stars at 20 each add up to 60.
    /// </summary>
    public static readonly int STAGE_EACH_STAR_WORTH_SCORE = 20;
	/// <summary>
	/// AP and SP recovery time key names, which are static but not readonly.
	/// </summary>
	public static string APTIMEKEY = "ApRecoverTime";
	public static string SPTIMEKEY = "SpRecoverTime";

	public static string FRAGMENT = "icon_universal";
	public static string SOULFRAGMENT = "icon_soul";
	public static string SOULWEAPON = "icon_weapon";

    public static string NOTIFICATIONON = "push_notification_on";

	/// <summary>
	/// Sized with a literal 3 that matches MAX_STAGE_STAR_COUNT. The entries are localization keys
	/// stored as strings, so their leading zeros are kept.
	/// </summary>
	public static string[] stageThreeStarConditionLocalizationKey = new string[3] {"009000029", "009000026", "009000027"};

	/// <summary>
	/// Maps an integer status to a sprite name: 0 gives the gray maintenance icon, 1 the red full
	/// icon and 2 the green smooth icon. The initializer reads the three STATUS_ fields above and
	/// works only because they are declared earlier. The indexer throws KeyNotFoundException for
	/// any other integer, so callers that may hold other values need TryGetValue.
	/// </summary>
	public static Dictionary<int,string> statusImageDic = new Dictionary<int, string>(){
		{ 0 , STATUS_MAINTANCE_SPRITE_NAME },
		{ 1 , STATUS_FULL_SPRITE_NAME },
		{ 2 , STATUS_SMOOTH_SPRITE_NAME }
	};

	/*
	 * 數字顏色框漸層色
	 */
	public static Dictionary<Currency, Color> currencyGradientColorMapDic = new Dictionary<Currency, Color>()
    {
            { Currency.gold, new Color(1f, 1f, 94f/255f)},
            { Currency.quartz, new Color(96f/255f, 253f/255f, 251f/255f)},
            { Currency.honor_gold, new Color(1f, 200f/255f, 79f/255f) }, //橘
            { Currency.honor_silver, new Color(177f/255f, 169f/255f, 143f/255f) },
            { Currency.equip_frag_gold, new Color(44f/255f, 173f/255f, 240f/255f) },    //藍
            { Currency.guild_gold, new Color(1f, 0.41568628f, 0.31764707f) },  // 紅
			{ Currency.friend_point, new Color(1f, 128f/255f, 147f/255f) },  //紅
			{ Currency.exp_point, new Color(162f/255f, 1f, 117f/255f) }
    };

	/*
	 * 數字icon
	 */
	public static Dictionary<Currency, string> currencySpriteMapDic = new Dictionary<Currency, string>()
    {
        {Currency.gold, "common_icon_coin"},
        {Currency.honor_gold, "common_icon_honorg"},
        {Currency.honor_silver, "common_icon_honors"},
        {Currency.guild_gold, "common_icon_fcoin"},
        {Currency.equip_frag_gold, "common_icon_bcoin"},
        {Currency.quartz, "common_icon_gem"},
		{Currency.friend_point, "common_icon_friend"},
		{Currency.exp_point, "common_icon_exp"}
    };

	/*
	 * 角色屬性文字框顏色
	 */
	public static Dictionary<CharacterTalent, Color> characterTalentColorDic = new Dictionary<CharacterTalent, Color>()
	{
		{ CharacterTalent.R, new Color(0.5686275f, 1f, 0.3647059f) },
		{ CharacterTalent.SR, new Color(0.4f, 0.8784314f, 1f) },
		{ CharacterTalent.SSR, new Color(0.9607843f, 0.5568628f, 1f) },
		{ CharacterTalent.UR, new Color(1f, 0.70980394f, 0.3647059f) },
	};

	/*
	 * 角色稀有度單色
	 */
	public static Dictionary<CharacterQuality, Color> characterQualityDic = new Dictionary<CharacterQuality, Color>()
	{
		{ CharacterQuality.White, Color.white },
		{ CharacterQuality.Green, new Color(0.5686275f, 1f, 0.3647059f) }, // 綠
		{ CharacterQuality.Blue, new Color(0.4f, 0.8784314f, 1f) }, // 藍
		{ CharacterQuality.Purple, new Color(0.9607843f, 0.5568628f, 1f) }, //紫
		{ CharacterQuality.Orange, new Color(1f, 0.70980394f, 0.3647059f) }, // 橘
		{ CharacterQuality.Red, new Color(1f, 0.41568628f, 0.41568628f) }, // 紅
		{ CharacterQuality.Golden, new Color(1f, 0.9098039f, 0.32941177f) }, // 金
	};

	/*
	 * 角色稀有度漸層色
	 */
	public static Dictionary<CharacterQuality, Color[]> characterQualityGradientDic = new Dictionary<CharacterQuality, Color[]>()
	{
		{ CharacterQuality.White, new Color[2]{ new Color(231f/255f , 230f/255f , 230f/255f),
				new Color(116f/255f , 117f/255f , 117f/255f)} }, // 白
		{ CharacterQuality.Green, new Color[2]{ new Color(0.7921569f, 0.99607843f, 0.7254902f),
				new Color(0.38431373f, 0.8745098f, 0.06666667f)} }, // 綠
		{ CharacterQuality.Blue, new Color[2]{  new Color(0.78431374f, 0.8980392f, 1f),
				new Color(30f/255f , 150f/255f , 1f)} }, // 藍
        { CharacterQuality.Purple, new Color[2]{ new Color(0.99215686f, 0.8509804f, 1f),
                new Color(0.94509804f, 0.24705882f, 0.94509804f)} }, // 紫
		{ CharacterQuality.Orange, new Color[2]{ new Color(0.9843137f, 0.8901961f, 0.7411765f),
                new Color(238f/255f , 128f/255f , 38f/255f)} }, // 橘
        { CharacterQuality.Red, new Color[2]{ new Color(1f, 0.69411767f, 0.69411767f), 
				new Color(0.83137256f, 0.1882353f, 0.19215687f)} }, // 紅
        { CharacterQuality.Golden, new Color[2]{ new Color(1f, 0.99215686f, 0.9137255f),
                new Color(0.9843137f, 0.9372549f, 0.2627451f)} } // 黃
    };

	/*
	 * 裝備稀有度顏色
	 */
	public static Dictionary<CharacterQuality, Color[]> equipQualityColor = new Dictionary<CharacterQuality, Color[]>()
	{
		{ CharacterQuality.White, new Color[2]{
				Color.white , Color.white} }, // 白
		{ CharacterQuality.Green, new Color[2]{
				new Color(56/255f , 167/255f , 53/255f) ,   new Color(0.13333334f, 0.31764707f, 0.07058824f)} }, // 綠
		{ CharacterQuality.Blue, new Color[2]{
				new Color(40/255f , 178/255f , 213/255f) ,   new Color(0.07058824f, 0.23921569f, 0.31764707f)} }, // 藍
        { CharacterQuality.Purple, new Color[2]{
                new Color(202/255f , 45/255f , 200/255f) ,   new Color(0.20784314f, 0.07058824f, 0.31764707f)} }, // 紫
		{ CharacterQuality.Orange, new Color[2]{
				new Color(222/255f , 113/255f , 32/255f) ,   new Color(84/255f , 51/255f , 16/255f)} }, // 橘
        { CharacterQuality.Red, new Color[2]{
				new Color(214/255f , 22/255f , 22/255f) ,   new Color(0.32941177f, 0.0627451f, 0.0627451f)} }, // 紅
        { CharacterQuality.Golden, new Color[2]{
                new Color(201/255f , 173/255f , 20/255f) ,   new Color(102/255f , 78/255f , 6/255f)} } // 黃
    };

	/// <summary>
	/// Maps four store types to the currency each one uses. Each of these four currencies also has
	/// an entry in both currencySpriteMapDic and currencyGradientColorMapDic, so a store type can
	/// be chained to an icon and a color. Store types not listed here have no entry, and the
	/// indexer throws KeyNotFoundException for them.
	/// </summary>
	public static Dictionary<SHOP_STORE_TYPE, Currency> shopStoreCurrencyMapDic = new Dictionary<SHOP_STORE_TYPE, Currency>() {
		{ SHOP_STORE_TYPE.HonorGold, Currency.honor_gold },
		{ SHOP_STORE_TYPE.HonorSilver, Currency.honor_silver },
		{ SHOP_STORE_TYPE.Guild, Currency.guild_gold },
		{ SHOP_STORE_TYPE.Equip, Currency.equip_frag_gold }
	};

	//角色屬性相關說明
	public static Dictionary<StatType, string[]> StatStatusDict = new Dictionary<StatType, string[]>() {
		{ StatType.p_atk, new string[2]{"201", "202"}},
 		{ StatType.m_atk, new string[2]{"203", "204"}},
 		{ StatType.hp, new string[2]{"256", "257"}},
 		{ StatType.p_def, new string[2]{"205", "206"}},
 		{ StatType.m_def, new string[2]{"207", "208"}},
 		{ StatType.crit_rate, new string[2]{"209", "210"}},
 		{ StatType.crit_resist_rate, new string[2]{"211", "212"}},
 		{ StatType.hit_rate, new string[2]{"213", "214"}},
 		{ StatType.dodge_rate, new string[2]{"215", "216"}},
 		{ StatType.p_atk_rate, new string[2]{"201", "202"}},
 		{ StatType.m_atk_rate, new string[2]{"203", "204"}},
 		{ StatType.pm_atk_rate, new string[2]{"241", "242"}},
 		{ StatType.pm_def_rate, new string[2]{"243", "244"}},
 		{ StatType.p_dmg_reduction_rate, new string[2]{"219","247"}},
		{ StatType.m_dmg_reduction_rate, new string[2]{"220","248"}},
 		{ StatType.all_dmg_reduction_rate, new string[2]{"228","246"}},
 		{ StatType.heal_rate, new string[2]{"217", "218"}},
 		{ StatType.healed_rate, new string[2]{"230", "231"}},
 		{ StatType.crit_dmg_rate, new string[2]{"252", "253"}},
 		{ StatType.crit_dmg_reduction_rate, new string[2]{"229","251"}},
 		{ StatType.shield_rate, new string[2]{"237", "238"}},
 		{ StatType.penetration, new string[2]{"224", "254"}},
 		{ StatType.energy_regen_rate, new string[2]{"258", "259"}},
 		{ StatType.reflect_dmg_reduction_rate, new string[2]{"239", "240"}},
 		{ StatType.all_dmg_rate, new string[2]{"227","245"}},
 		{ StatType.max_hp_regen_rate, new string[2]{"232", "233"}},
 		{ StatType.p_dmg_rate, new string[2]{"223","249"}},
 		{ StatType.m_dmg_rate, new string[2]{"236","250"}},
	};

	//查詢該畫面ˊ所對應的id清單
	public static Dictionary<GamePanelType,string[]> PanelInfoDict = new Dictionary<GamePanelType, string[]> {
		{ GamePanelType.Loading, new string[]{ "Loading_Main" } },
		{ GamePanelType.Title, new string[]{ "Title_Main"} },
		{ GamePanelType.GameLobby, new string[]{ "GameLobby_Main", "GameLobby_Bottom", "GameLobby_Top"} },
        { GamePanelType.Forging, new string[]{ "Forging_Main", "Equip_Top", "Member_Bot"} }, //鍛造
		{ GamePanelType.Party, new string[]{ "Party_Main", "Equip_Top", "Party_Bot"} }, //編隊
		{ GamePanelType.PartyUnitInfo, new string[]{ "PartyUnitInfo_Main", "Equip_Top" }}, //編隊內單位詳細資訊
		{ GamePanelType.PartyUnitSelect, new string[]{ "PartyUnitSelect_Main", "Equip_Top"}}, //編隊內換隊界面
		{ GamePanelType.Stage, new string[]{ "Stage_Main","Stage_Bottom","Equip_Top"} }, //關卡
		{ GamePanelType.Bag, new string[]{ "Bag_Main", "Equip_Top"} }, //背包
		{ GamePanelType.GachaInfo, new string[]{ "GachaInfo_Main", "Equip_Top"} }, //招募
		{ GamePanelType.GachaShow, new string[]{ "GachaShow_Main" }},
		{ GamePanelType.Shop, new string[]{ "Shop_Main", "Equip_Top"}},
		{ GamePanelType.Equip, new string[]{ "Equip_Main", "Member_Bot", "Equip_Top"}}, 
		{ GamePanelType.IAP, new string[]{ "IAP_Main", "Equip_Top"}},
		{ GamePanelType.Mail, new string[]{ "Mail_Main", "Equip_Top"}},
		{ GamePanelType.Gameplay, new string[]{ "Gameplay_Main" }},
		{ GamePanelType.Mission, new string[]{ "Mission_Main", "Equip_Top"}},
		{ GamePanelType.Leaderboard, new string[]{ "Leaderboard_Main", "Equip_Top"}},
		{ GamePanelType.Soul, new string[]{ "Soul_Main", "Equip_Top", "Member_Bot"}},  //靈魂
		{ GamePanelType.PracticeMenu, new string[]{ "PracticeMenu_Main", "Equip_Top"}}, //修行選單
		{ GamePanelType.Practice, new string[]{ "Practice_Main", "Equip_Top", "Member_Bot"}}, //修行
		{ GamePanelType.Guardian, new string[]{ "Guardian_Main", "Equip_Top"}}, //守護獸設定
		{ GamePanelType.TravelShop, new string[]{ "TravelShop_Main", "Equip_Top"}}, //商會
		{ GamePanelType.Arena, new string[]{ "Arena_Main", "Equip_Top"}}, //競技場
		{ GamePanelType.SoulWeapon, new string[]{ "SoulWeapon_Main", "Equip_Top", "Member_Bot"}}, //靈魂武器
		{ GamePanelType.Improve, new string[]{ "ImproveMenu_Main", "Equip_Top"}}, //培養
		{ GamePanelType.SPStage, new string[]{ "SPStage_Main", "Equip_Top", "SPStage_Bottom"}}, //特殊關卡
		{ GamePanelType.FieldExploration, new string[]{ "FieldExploration_Main", "Equip_Top"} }, //原野探索
		{ GamePanelType.ExploreChoiceDifficulty, new string[]{ "ExploreChoiceDifficulty_Main", "Equip_Top", "SPStage_Bottom"} }, //原野探索區域選擇
		{ GamePanelType.Cave, new string[]{ "Cave_Main", "Equip_Top"} }, //魔石礦
		{ GamePanelType.Event, new string[]{ "Event_Main", "Equip_Top"} }, //活動主頁面
		{ GamePanelType.SignIn, new string[]{ "SignIn_Main", "Equip_Top" } }, //簽到
		{ GamePanelType.FirstPurchase, new string[]{ "FirstPurchase_Main", "Equip_Top" } }, //首購
		{ GamePanelType.EventIAP, new string[]{ "EventIAP_Main", "Equip_Top" } },
		{ GamePanelType.Collection, new string[]{ "Collection_Main" } }, //收藏
		{ GamePanelType.EventStage, new string[]{ "EventStage_Main" , "Equip_Top"} }, //活動關卡
		{ GamePanelType.GuildIsland, new string[]{ "GuildIsland_Main" } }, //聯盟島
		{ GamePanelType.MythEquip, new string[]{ "MythEquip_Main" }},
		{ GamePanelType.GuildWar, new string[]{ "GuildWar_Main" }},
		{ GamePanelType.MythMonster, new string[]{ "MythMonster_Main", "Equip_Top" }},
		{ GamePanelType.EventSevenDays, new string[]{ "SevenDays_Main" } },
		{ GamePanelType.DailyStage, new string[]{ "DailyStage_Main","Stage_Bottom","Equip_Top"} },
	};
}
