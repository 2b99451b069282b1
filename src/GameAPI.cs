using UnityEngine;
using System.Collections.Generic;
using ElneRo;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Security.Cryptography;
using APIClass;

public sealed partial class GameAPI : MonoBehaviourSingleton<GameAPI>{
  /// <summary>
  /// Result of one request as handed to receive handlers. httpResult and apiResult are separate
  /// flags, so a response can arrive over HTTP yet still be refused by the API. Check both before
  /// reading apiData or apiText, which stay null until filled.
  /// </summary>
  public class DataPack{
    public bool httpResult = false;
    public bool apiResult = false;
    public int errorCode;
    public string message;
    /// <summary>
    /// Both start null. Handlers such as OnSystem_Spot_List read apiText rather than apiData, so
    /// they rely on the raw text being set.
    /// </summary>
    public Dictionary<string, object> apiData = null;
    public string apiText = null;
  }

  public partial class ListenPack{
    /// <summary>
    /// Starts at 0 and is assigned only outside the shown members.
    /// </summary>
    public int packID = 0;
    public OnCallback callback = null;
    public OnReceive receiveback = null;
    public object userData = null;
  }

  /// <summary>
  /// Field names read from every server reply for the outcome and the text shown to the player.
  /// </summary>
  private static readonly string KEY_STATUS  = "status";
  private static readonly string KEY_MESSAGE = "message";

  /// <summary>
  /// Action paths sent to the server, relative to BASE. Each string must match the server's route
  /// exactly, including case ("DataConvert/..."), so renaming a constant is fine but changing its
  /// value is not.
  /// </summary>
  private static readonly string ACTION_AB_VERSION = "ab_version";
  private static readonly string ACTION_CAVE_BUY_RESET_COUNT = "cave/buy_reset_count";
  private static readonly string ACTION_CAVE_CURRENT = "cave/current";
  private static readonly string ACTION_CAVE_FIGHT_END = "cave/fight_end";
  private static readonly string ACTION_CAVE_FIGHT_START = "cave/fight_start";
  private static readonly string ACTION_CAVE_RESET = "cave/reset";
  private static readonly string ACTION_CAVE_SPECIAL_FIGHT_START = "cave/special_fight_start";
  private static readonly string ACTION_CAVE_SWEEP = "cave/sweep";
  private static readonly string ACTION_CONVERT_EDITOR_DATA = "DataConvert/convert_editor_data";
  private static readonly string ACTION_CONVERT_MASTER_DATA = "DataConvert/convert_master_data";
  private static readonly string ACTION_CONVERT_TRANS_DATA = "DataConvert/convert_trans_data";
  private static readonly string ACTION_DUNGEON_FIGHT_START = "dungeon/fight_start";
  private static readonly string ACTION_DUNGEON_FIGHT_VICTORY = "dungeon/fight_victory";
  private static readonly string ACTION_DUNGEON_LIST = "dungeon/list";
  private static readonly string ACTION_DUNGEON_SWEEP = "dungeon/sweep";
  private static readonly string ACTION_EDITOR_DATA = "editor_data";
  private static readonly string ACTION_EVENT_ACTIVITY_LV_RECEIVE = "event/activity_lv_receive";
  private static readonly string ACTION_EVENT_ACTIVITY_RANKING_RECEIVE = "event/activity_ranking_receive";
  private static readonly string ACTION_EVENT_ACTIVITY_SEVENDAY_CHOOSE = "event/activity_sevenday_choose";
  private static readonly string ACTION_EVENT_ACTIVITY_SEVENDAY_RECEIVE = "event/activity_sevenday_receive";
  private static readonly string ACTION_EVENT_ACTIVITY_VIP_LV_RECEIVE = "event/activity_vip_lv_receive";
  private static readonly string ACTION_EVENT_AP_RECEIVE = "event/ap_receive";
  private static readonly string ACTION_EVENT_CHECK_ACTIVITY_EVENT = "event/check_activity_event";
  private static readonly string ACTION_EVENT_CHECK_ACTIVITY_VIP_IAP = "event/check_activity_vip_iap";
  private static readonly string ACTION_EVENT_CLAIM_FLOWERCARD_CUMULATE_REWARD = "event/claim_flowercard_cumulate_reward";
  private static readonly string ACTION_EVENT_CONTINUOUS_TRADE_RECEIVE = "event/continuous_trade_receive";
  private static readonly string ACTION_EVENT_DAU_RECLAIM = "event/dau_reclaim";
  private static readonly string ACTION_EVENT_DAU_SIGN_IN = "event/dau_sign_in";
  private static readonly string ACTION_EVENT_DRAW_FLOWERCARD = "event/draw_flowercard";
  private static readonly string ACTION_EVENT_EXCHANGE_RECEIVE = "event/exchange_receive";
  private static readonly string ACTION_EVENT_FIRST_REWARD_LIST = "event/first_reward_list";
  private static readonly string ACTION_EVENT_FIRST_TRANSACTION = "event/first_transaction";
  private static readonly string ACTION_EVENT_FIRST_TRANSACTION_RECEIVE = "event/first_transaction_receive";
  private static readonly string ACTION_EVENT_FIRSTV2_TRANSACTION = "event/firstv2_transaction";
  private static readonly string ACTION_EVENT_FIRSTV2_TRANSACTION_RECEIVE = "event/firstv2_transaction_receive";
  private static readonly string ACTION_EVENT_GET_ACTIVITY_FLOWERCARD_SEQUENCE = "event/get_activity_flowercard_sequence";
  private static readonly string ACTION_EVENT_GET_ACTIVITY_LIST = "event/get_activity_list";
  private static readonly string ACTION_EVENT_GET_ACTIVITY_LV_LIST = "event/get_activity_lv_list";
  private static readonly string ACTION_EVENT_GET_ACTIVITY_RANKING_LIST = "event/get_activity_ranking_list";
  private static readonly string ACTION_EVENT_GET_ACTIVITY_SEVENDAY_LIST = "event/get_activity_sevenday_list";
  private static readonly string ACTION_EVENT_GET_ACTIVITY_VIP_LV_LIST = "event/get_activity_vip_lv_list";
  private static readonly string ACTION_EVENT_GET_AP_LIST = "event/get_ap_list";
  private static readonly string ACTION_EVENT_GET_CONTINUOUS_TRADE_LIST = "event/get_continuous_trade_list";
  private static readonly string ACTION_EVENT_GET_COST_REWARD_LIST = "event/get_cost_reward_list";
  private static readonly string ACTION_EVENT_GET_DAU_REWARD_LIST = "event/get_dau_reward_list";
  private static readonly string ACTION_EVENT_GET_EXCHANGE_LIST = "event/get_exchange_list";
  /// <summary>
  /// The spelling "comsume" is part of the route and must stay as written to match the server.
  /// </summary>
  private static readonly string ACTION_EVENT_GET_GRAND_TOTAL_COMSUME_REWARD_LIST = "event/get_grand_total_comsume_reward_list";
  private static readonly string ACTION_EVENT_GET_GRAND_TOTAL_COST_REWARD_LIST = "event/get_grand_total_cost_reward_list";
  private static readonly string ACTION_EVENT_GET_IAP_LIST = "event/get_iap_list";
  private static readonly string ACTION_EVENT_GET_PUSH_AT = "event/get_push_at";
  private static readonly string ACTION_EVENT_GET_SHOP_SALE_LIST = "event/get_shop_sale_list";
  private static readonly string ACTION_EVENT_GET_SIGN_IN_FORM = "event/get_sign_in_form";
  private static readonly string ACTION_EVENT_GET_SIGN_IN_REWARD = "event/get_sign_in_reward";
  private static readonly string ACTION_EVENT_GET_TURNTABLE_DATA = "event/get_turntable_data";
  private static readonly string ACTION_EVENT_GET_TURNTABLE_LIST = "event/get_turntable_list";
  private static readonly string ACTION_EVENT_GRAND_TOTAL_COMSUME_RECEIVE = "event/grand_total_comsume_receive";
  private static readonly string ACTION_EVENT_GRAND_TOTAL_COST_RECEIVE = "event/grand_total_cost_receive";
  private static readonly string ACTION_EVENT_LIST_OF_AWARDS = "event/list_of_awards";
  private static readonly string ACTION_EVENT_SHOP_SALE_RECEIVE = "event/shop_sale_receive";
  private static readonly string ACTION_EVENT_SINGLE_COST_RECEIVE = "event/single_cost_receive";
  private static readonly string ACTION_EVENT_TURNTABLE_LIST_RECEIVE = "event/turntable_list_receive";
  private static readonly string ACTION_EVENT_TURNTABLE_LOTTERY = "event/turntable_lottery";
  private static readonly string ACTION_EXPLORE_EXPLORE_FINISH_QUARTZ = "explore/explore_finish_quartz";
  private static readonly string ACTION_EXPLORE_EXPLORE_ID_UNLOCK = "explore/explore_id_unlock";
  private static readonly string ACTION_EXPLORE_EXPLORE_LV_UP = "explore/explore_lv_up";
  private static readonly string ACTION_EXPLORE_EXPLORE_RECEIVE_AWARD = "explore/explore_receive_award";
  private static readonly string ACTION_EXPLORE_EXPLORE_START = "explore/explore_start";
  private static readonly string ACTION_EXPLORE_GET_EXPLORE_LIST = "explore/get_explore_list";
  private static readonly string ACTION_FRIEND_AGREE = "friend/agree";
  private static readonly string ACTION_FRIEND_AGREE_ALL = "friend/agree_all";
  private static readonly string ACTION_FRIEND_AGREE_LIST = "friend/agree_list";
  private static readonly string ACTION_FRIEND_APPLY = "friend/apply";
  private static readonly string ACTION_FRIEND_DISABLE_NEW = "friend/disable_new";
  private static readonly string ACTION_FRIEND_GIFTAP = "friend/giftap";
  private static readonly string ACTION_FRIEND_GIFTAP_ALL = "friend/giftap_all";
  private static readonly string ACTION_FRIEND_LIST = "friend/list";
  private static readonly string ACTION_FRIEND_RECEIVEAP = "friend/receiveap";
  private static readonly string ACTION_FRIEND_RECEIVEAP_ALL = "friend/receiveap_all";
  private static readonly string ACTION_FRIEND_RECOMMEND_LIST = "friend/recommend_list";
  private static readonly string ACTION_FRIEND_REFRESH_RECOMMEND = "friend/refresh_recommend";
  private static readonly string ACTION_FRIEND_REJECT = "friend/reject";
  private static readonly string ACTION_FRIEND_REJECT_ALL = "friend/reject_all";
  private static readonly string ACTION_FRIEND_REMOVE = "friend/remove";
  private static readonly string ACTION_FRIEND_SEARCH = "friend/search";
  private static readonly string ACTION_GACHA_DRAW = "gacha/draw";
  private static readonly string ACTION_GACHA_LIST = "gacha/list";
  private static readonly string ACTION_LOGIN = "login";
  private static readonly string ACTION_MAIL_DELETE = "mail/delete";
  private static readonly string ACTION_MAIL_DETAIL = "mail/detail";
  private static readonly string ACTION_MAIL_LIST = "mail/list";
  private static readonly string ACTION_MAIL_RECEIVE = "mail/receive";
  private static readonly string ACTION_MAIL_RECEIVEALL = "mail/receiveall";
  private static readonly string ACTION_MASTER_DATA_CHAR = "master_data_char";
  private static readonly string ACTION_MASTER_DATA_DAILY = "master_data_daily";
  private static readonly string ACTION_MASTER_DATA_IDLE = "master_data_idle";
  private static readonly string ACTION_MASTER_DATA_MONTH = "master_data_month";
  private static readonly string ACTION_MASTER_DATA_SELDOM = "master_data_seldom";
  private static readonly string ACTION_MASTER_DATA_SOMETIMES = "master_data_sometimes";
  private static readonly string ACTION_MASTER_VERSION = "master_version";
  private static readonly string ACTION_MISSION_ACHIEVEMENT_CLAIM_ALL = "mission/achievement_claim_all";
  private static readonly string ACTION_MISSION_COMPLETE = "mission/complete";
  private static readonly string ACTION_MISSION_DAILY_CLAIM_ALL = "mission/daily_claim_all";
  private static readonly string ACTION_MISSION_LIST = "mission/list";
  private static readonly string ACTION_PLAYER_ACCEPT_STAGE_TREASURE = "player/accept_stage_treasure";
  private static readonly string ACTION_PLAYER_ACHIEVEMENT_CLAIM_ALL = "player/achievement_claim_all";
  private static readonly string ACTION_PLAYER_ARENA_MISSION_LIST = "player/arena_mission_list";
  private static readonly string ACTION_PLAYER_ARENA_RANKING_LIST = "player/arena_ranking_list";
  private static readonly string ACTION_PLAYER_BEAST_LIST = "player/beast_list";
  private static readonly string ACTION_PLAYER_BEAST_LV_UP = "player/beast_lv_up";
  private static readonly string ACTION_PLAYER_BEAST_QUALITY_UP = "player/beast_quality_up";
  private static readonly string ACTION_PLAYER_BEAST_UNLOCK = "player/beast_unlock";
  private static readonly string ACTION_PLAYER_BLACKLIST = "player/blacklist";
  private static readonly string ACTION_PLAYER_BLACKLIST_ADD = "player/blacklist_add";
  private static readonly string ACTION_PLAYER_BLACKLIST_CANCEL = "player/blacklist_cancel";
  private static readonly string ACTION_PLAYER_BUY_AP = "player/buy_ap";
  private static readonly string ACTION_PLAYER_BUY_GOLD = "player/buy_gold";
  private static readonly string ACTION_PLAYER_BUY_QUARTZ_LIST = "player/buy_quartz_list";
  private static readonly string ACTION_PLAYER_BUY_QUARTZ_ORDER = "player/buy_quartz_order";
  private static readonly string ACTION_PLAYER_BUY_QUARTZ_RESULT = "player/buy_quartz_result";
  private static readonly string ACTION_PLAYER_BUY_SHOP_ITEM = "player/buy_shop_item";
  private static readonly string ACTION_PLAYER_BUY_SKILL_POINT = "player/buy_skill_point";
  private static readonly string ACTION_PLAYER_BUY_VIP_PACK = "player/buy_vip_pack";
  private static readonly string ACTION_PLAYER_CHATROOM_BAN = "player/chatroom_ban";
  private static readonly string ACTION_PLAYER_CHATROOM_CHECK = "player/chatroom_check";
  private static readonly string ACTION_PLAYER_CREATE = "player/create";
  private static readonly string ACTION_PLAYER_DAILY_CLAIM_ALL = "player/daily_claim_all";
  private static readonly string ACTION_PLAYER_ENTER_STAGE = "player/enter_stage";
  private static readonly string ACTION_PLAYER_EQUIP_QUALITY_UP = "player/equip_quality_up";
  private static readonly string ACTION_PLAYER_EQUIP_STAR_DOWN = "player/equip_star_down";
  private static readonly string ACTION_PLAYER_EQUIP_STAR_UP = "player/equip_star_up";
  private static readonly string ACTION_PLAYER_EQUIP_STRENGTHEN = "player/equip_strengthen";
  private static readonly string ACTION_PLAYER_EVENT_STAGE = "player/event_stage";
  private static readonly string ACTION_PLAYER_GET_LNG_LIST = "player/get_lng_list";
  private static readonly string ACTION_PLAYER_GET_SOUL_LIST = "player/get_soul_list";
  private static readonly string ACTION_PLAYER_GUARDIAN = "player/guardian";
  private static readonly string ACTION_PLAYER_GUARDIAN_LV_UP = "player/guardian_lv_up";
  private static readonly string ACTION_PLAYER_GUARDIAN_ONE_KEY_LV_UP = "player/guardian_one_key_lv_up";
  private static readonly string ACTION_PLAYER_GUARDIAN_UNLOCK = "player/guardian_unlock";
  private static readonly string ACTION_PLAYER_GUARDIAN_USING = "player/guardian_using";
  private static readonly string ACTION_PLAYER_ITEM = "player/item";
  private static readonly string ACTION_PLAYER_ITEM_FRAG = "player/item_frag";
  private static readonly string ACTION_PLAYER_ITEM_SELL = "player/item_sell";
  private static readonly string ACTION_PLAYER_ITEM_USE = "player/item_use";
  private static readonly string ACTION_PLAYER_LNG_EQUIPPED = "player/lng_equipped";
  private static readonly string ACTION_PLAYER_LNG_EXPANSION = "player/lng_expansion";
  private static readonly string ACTION_PLAYER_LNG_LV_UP = "player/lng_lv_up";
  private static readonly string ACTION_PLAYER_ME = "player/me";
  private static readonly string ACTION_PLAYER_MODIFY_NICKNAME = "player/modify_nickname";
  private static readonly string ACTION_PLAYER_PARTY = "player/party";
  private static readonly string ACTION_PLAYER_PRACTICE_LV_UP = "player/practice_lv_up";
  private static readonly string ACTION_PLAYER_PRACTICE_QUERY = "player/practice_query";
  private static readonly string ACTION_PLAYER_QUERY_BUY_AP = "player/query_buy_ap";
  private static readonly string ACTION_PLAYER_QUERY_BUY_GOLD = "player/query_buy_gold";
  private static readonly string ACTION_PLAYER_QUERY_FATE = "player/query_fate";
  private static readonly string ACTION_PLAYER_QUERY_QUARTZ = "player/query_quartz";
  private static readonly string ACTION_PLAYER_QUERY_VIP_PACK = "player/query_vip_pack";
  private static readonly string ACTION_PLAYER_RANKING_LIST = "player/ranking_list";
  private static readonly string ACTION_PLAYER_RANKING_REALTIME_CHALLENGEBUY = "player/ranking_realtime_challengebuy";
  private static readonly string ACTION_PLAYER_RANKING_REALTIME_CHALLENGERESULT = "player/ranking_realtime_challengeresult";
  private static readonly string ACTION_PLAYER_RANKING_REALTIME_CHALLENGETARGET = "player/ranking_realtime_challengetarget";
  private static readonly string ACTION_PLAYER_RANKING_REALTIME_DOJO = "player/ranking_realtime_dojo";
  private static readonly string ACTION_PLAYER_RANKING_REALTIME_LIST = "player/ranking_realtime_list";
  private static readonly string ACTION_PLAYER_REDEEM_CODE = "player/redeem_code";
  private static readonly string ACTION_PLAYER_REFRESH_RANKING_REALTIME_LIST = "player/refresh_ranking_realtime_list";
  private static readonly string ACTION_PLAYER_REFRESH_SHOP = "player/refresh_shop";
  private static readonly string ACTION_PLAYER_SET_LEADER = "player/set_leader";
  private static readonly string ACTION_PLAYER_SET_PARTY = "player/set_party";
  private static readonly string ACTION_PLAYER_SET_PARTY_ALL = "player/set_party_all";
  private static readonly string ACTION_PLAYER_SET_SIGNATURE = "player/set_signature";
  private static readonly string ACTION_PLAYER_SHOP_INFO = "player/shop_info";
  private static readonly string ACTION_PLAYER_SOUL_EQUIPPED = "player/soul_equipped";
  private static readonly string ACTION_PLAYER_SOUL_EXPANSION = "player/soul_expansion";
  private static readonly string ACTION_PLAYER_SOUL_FRAG_MIXING = "player/soul_frag_mixing";
  private static readonly string ACTION_PLAYER_SOUL_STAR_UP = "player/soul_star_up";
  private static readonly string ACTION_PLAYER_SPECIAL_EQUIP_QUALITY_UP = "player/special_equip_quality_up";
  private static readonly string ACTION_PLAYER_SPECIAL_EQUIP_STRENGTHEN = "player/special_equip_strengthen";
  private static readonly string ACTION_PLAYER_STAGE = "player/stage";
  private static readonly string ACTION_PLAYER_STAGE_CHARGE_SWEEP_COUNT = "player/stage_charge_sweep_count";
  private static readonly string ACTION_PLAYER_STAGE_SUPPORT = "player/stage_support";
  private static readonly string ACTION_PLAYER_STAGE_SWEEP = "player/stage_sweep";
  private static readonly string ACTION_PLAYER_STAGE_TREASURE_INFO = "player/stage_treasure_info";
  private static readonly string ACTION_PLAYER_STAGE_VICTORY = "player/stage_victory";
  private static readonly string ACTION_PLAYER_UNIT = "player/unit";
  private static readonly string ACTION_PLAYER_UNIT_INTIMACY_BATCH_UP = "player/unit_intimacy_batch_up";
  private static readonly string ACTION_PLAYER_UNIT_INTIMACY_UP = "player/unit_intimacy_up";
  private static readonly string ACTION_PLAYER_UNIT_MERGE_FRAGMENT = "player/unit_merge_fragment";
  private static readonly string ACTION_PLAYER_UNIT_QUALITY_UP = "player/unit_quality_up";
  private static readonly string ACTION_PLAYER_UNIT_SKILL_UP = "player/unit_skill_up";
  private static readonly string ACTION_PLAYER_UNIT_STAR_UP = "player/unit_star_up";
  private static readonly string ACTION_PLAYER_UNIT_STRENGTHEN = "player/unit_strengthen";
  private static readonly string ACTION_PLAYER_UNIVERSAL_FRAGMENT = "player/universal_fragment";
  private static readonly string ACTION_PLAYER_USER_INFO = "player/user_info";
  private static readonly string ACTION_PLAYER_USER_TEAMINFO = "player/user_teaminfo";
  private static readonly string ACTION_PLAYER_VIP_STATUS = "player/vip_status";
  /// <summary>
  /// The only DataConvert route in upper camel case. Keep the case unchanged.
  /// </summary>
  private static readonly string ACTION_REFRESH = "DataConvert/Refresh";
  private static readonly string ACTION_SAVE_TOKEN = "save_token";
  private static readonly string ACTION_SERVER_LIST = "server_list";
  private static readonly string ACTION_STORY_CHECK_POINT = "story/check_point";
  private static readonly string ACTION_STORY_LIST = "story/list";
  private static readonly string ACTION_STORY_RECEIVE_REWARD = "story/receive_reward";
  private static readonly string ACTION_STORY_RESET = "story/reset";
  private static readonly string ACTION_SYSTEM_ATTACK_BUILDING = "system/attack_building";
  private static readonly string ACTION_SYSTEM_COLLECT_INFO = "system/collect_info";
  private static readonly string ACTION_SYSTEM_CORPS_APPLICATION = "system/corps_application";
  private static readonly string ACTION_SYSTEM_CORPS_APPLICATION_CANCEL = "system/corps_application_cancel";
  private static readonly string ACTION_SYSTEM_CORPS_APPLICATION_QUERY = "system/corps_application_query";
  private static readonly string ACTION_SYSTEM_CORPS_APPROVED = "system/corps_approved";
  private static readonly string ACTION_SYSTEM_CORPS_APPROVED_ALL = "system/corps_approved_all";
  private static readonly string ACTION_SYSTEM_CORPS_BUILDING_FUND = "system/corps_building_fund";
  private static readonly string ACTION_SYSTEM_CORPS_BUILDING_LIST = "system/corps_building_list";
  private static readonly string ACTION_SYSTEM_CORPS_CREATE = "system/corps_create";
  private static readonly string ACTION_SYSTEM_CORPS_CREATE_CHECK = "system/corps_create_check";
  private static readonly string ACTION_SYSTEM_CORPS_EDIT = "system/corps_edit";
  private static readonly string ACTION_SYSTEM_CORPS_EDIT_ICON = "system/corps_edit_icon";
  private static readonly string ACTION_SYSTEM_CORPS_EDIT_POSITION = "system/corps_edit_position";
  private static readonly string ACTION_SYSTEM_CORPS_EXIT = "system/corps_exit";
  private static readonly string ACTION_SYSTEM_CORPS_GET_MESSAGE = "system/corps_get_message";
  private static readonly string ACTION_SYSTEM_CORPS_INFO_SETTING = "system/corps_info_setting";
  private static readonly string ACTION_SYSTEM_CORPS_JOIN_QUICKLY = "system/corps_join_quickly";
  private static readonly string ACTION_SYSTEM_CORPS_KICK_MEMBER = "system/corps_kick_member";
  private static readonly string ACTION_SYSTEM_CORPS_QUERY = "system/corps_query";
  private static readonly string ACTION_SYSTEM_CORPS_QUERY_MEMBER = "system/corps_query_member";
  private static readonly string ACTION_SYSTEM_CORPS_SEND_MESSAGE = "system/corps_send_message";
  private static readonly string ACTION_SYSTEM_CORPS_SETTING = "system/corps_setting";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_ATK_CITY_INFO = "system/corps_war_atk_city_info";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_ATK_RESULT = "system/corps_war_atk_result";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_ATTACK_EMBRAVE = "system/corps_war_attack_embrave";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_CITY_INFO = "system/corps_war_city_info";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_CITY_LIST = "system/corps_war_city_list";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_DEF_CITY_INFO = "system/corps_war_def_city_info";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_DEF_RESULT = "system/corps_war_def_result";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_DEFENSE_JOBS = "system/corps_war_defense_jobs";
  private static readonly string ACTION_SYSTEM_CORPS_WAR_REGISTER = "system/corps_war_register";
  private static readonly string ACTION_SYSTEM_ERROR_REPORT = "system/error_report";
  private static readonly string ACTION_SYSTEM_GET_BANNER = "system/get_banner";
  private static readonly string ACTION_SYSTEM_GET_MARQUEE = "system/get_marquee";
  private static readonly string ACTION_SYSTEM_GET_SETTING = "system/get_setting";
  private static readonly string ACTION_SYSTEM_MEND_BUILDING = "system/mend_building";
  private static readonly string ACTION_SYSTEM_MYTH_CONVERT = "system/myth_convert";
  private static readonly string ACTION_SYSTEM_MYTH_LIST = "system/myth_list";
  private static readonly string ACTION_SYSTEM_MYTH_UNLOCK = "system/myth_unlock";
  private static readonly string ACTION_SYSTEM_MYTH_UPGRADE = "system/myth_upgrade";
  private static readonly string ACTION_SYSTEM_RECEIVE_COLLECTREWARD = "system/receive_collectreward";
  private static readonly string ACTION_SYSTEM_RECEIVE_SYSTEMREWARD = "system/receive_systemreward";
  private static readonly string ACTION_SYSTEM_RESET_CORPS_WAR_COUNT = "system/reset_corps_war_count";
  private static readonly string ACTION_SYSTEM_SELECT_ATTACK_CITY = "system/select_attack_city";
  private static readonly string ACTION_SYSTEM_SET_SETTING = "system/set_setting";
  private static readonly string ACTION_SYSTEM_SETTING_CORPS_WAR_TYPE = "system/setting_corps_war_type";
  private static readonly string ACTION_SYSTEM_SETTING_TIME_AT = "system/setting_time_at";
  private static readonly string ACTION_SYSTEM_SPOT_LIST = "system/spot_list";
  private static readonly string ACTION_SYSTEM_SPOT_SET = "system/spot_set";
  /// <summary>
  /// Test_* routes grant items, points and premium currency or reset equipment. They are reached
  /// only through the Test_* methods below.
  /// </summary>
  private static readonly string ACTION_TEST_ADD_POINT = "test_add_point";
  private static readonly string ACTION_TEST_ITEM = "test_item";
  private static readonly string ACTION_TEST_QUARTZ_ADD = "test_quartz_add";
  private static readonly string ACTION_TEST_UNIT_EQUIP_RESET = "test_unit_equip_reset";
  private static readonly string ACTION_TRANS_DATA = "trans_data";

  /// <summary>
  /// Path prefix placed in front of every action route.
  /// </summary>
  private static readonly string BASE = "api";
  /// <summary>
  /// Client version string. Change it together with each release so it stays in step with what the
  /// server accepts.
  /// </summary>
  private static readonly string APPVERSION = "2.1.0";

  /// <summary>
  /// KEY and IV are public so other classes of the client can read them. Only this class assigns
  /// them, and readonly stops any later change.
  /// </summary>
  public static readonly string KEY = "KEY_PLACEHOLDER_";
  public static readonly string IV = "IV_PLACEHOLDER__";

  /// <summary>
  /// Request time limit kept in one place for the request helpers. Its unit is set by the code that
  /// reads it.
  /// </summary>
  private static readonly int TIME_OUT = 50;
  
  /// <summary>
  /// Last parsed spot list. It stays null until a System_Spot_List reply has been handled, and each
  /// later reply replaces it.
  /// </summary>
  private APIClass.System_Spot_List mSystem_Spot_List = null;
  /// <summary>
  /// Shifts the server date by add_day days. The value is posted as given with no range check here,
  /// so negative or zero values reach the server unchanged. There is no receive handler, so only
  /// callback learns the outcome.
  /// </summary>
  public void System_Setting_Time_At(int add_day, OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("add_day", add_day);

    HttpRequestToServer(ACTION_SYSTEM_SETTING_TIME_AT, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// GET with no body. The reply is parsed by OnSystem_Spot_List before callback runs, so callback
  /// can read GetSystem_Spot_List.
  /// </summary>
  public void System_Spot_List(OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Spot_List), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_SPOT_LIST, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Replaces the cached list on every reply. Because of the "as" cast, a reply that does not
  /// populate a System_Spot_List leaves the cache null instead of keeping the old list.
  /// </summary>
  private void OnSystem_Spot_List(DataPack pack){
    mSystem_Spot_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Spot_List>(pack.apiText, typeof(APIClass.System_Spot_List), null) as APIClass.System_Spot_List;
  }
  
  /// <summary>
  /// Returns null before the first successful System_Spot_List call. Callers must handle that case.
  /// </summary>
  public APIClass.System_Spot_List GetSystem_Spot_List(){
    return mSystem_Spot_List;
  }
  /// <summary>
  /// Sends the whole spot_list array under "spot_list". The array is stored by reference and not
  /// copied or checked here, so a null or empty array is passed on as is. Avoid changing it until
  /// the request has been built.
  /// </summary>
  public void System_Spot_Set(string[] spot_list, OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("spot_list", spot_list);

    HttpRequestToServer(ACTION_SYSTEM_SPOT_SET, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// Keys of itemDic name the points and values give the amounts. The dictionary goes in as
  /// "point_list" without validation, so duplicate handling and negative amounts are left to the
  /// server.
  /// </summary>
  public void Test_Add_Point(Dictionary<string, int> itemDic, OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);
    
    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("point_list", itemDic);
    
    HttpRequestToServer(ACTION_TEST_ADD_POINT, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// Same shape as Test_Add_Point but sent as "item_list": keys identify items and values give
  /// counts. Nothing is checked on the client.
  /// </summary>
  public void Test_Item(Dictionary<string, int> itemDic, OnCallback callback, bool lockButton = true, object userData = null){

    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("item_list", itemDic);

    HttpRequestToServer(ACTION_TEST_ITEM, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// Adds premium currency by point. The int is posted unchanged, so zero or negative values are
  /// not blocked here.
  /// </summary>
  public void Test_Quartz_Add(int point, OnCallback callback, bool lockButton = true, object userData = null){

    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("point", point);

    HttpRequestToServer(ACTION_TEST_QUARTZ_ADD, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// Resets equipment for each id in unit_id_list. An empty or null array is sent as is.
  /// </summary>
  public void Test_Unit_Equip_Reset(int[] unit_id_list, OnCallback callback, bool lockButton = true, object userData = null){

    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("unit_id_list", unit_id_list);

    HttpRequestToServer(ACTION_TEST_UNIT_EQUIP_RESET, dataDic, RequestType.POST, pack, lockButton);
  }
  
  /// <summary>
  /// Fetches translation data. The handler only writes the text to a file and does not fill
  /// mTrans_Data, so GetTrans_Data stays unchanged until LoadTrans_Data is called afterward.
  /// </summary>
  public void Trans_Data(OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnTrans_Data), callback, userData);

    HttpRequestToServer(ACTION_TRANS_DATA, null, RequestType.GET, pack, lockButton);
  }
  /// <summary>
  /// Filled only by LoadTrans_Data and never by the network handler.
  /// </summary>
  APIClass.Trans_Data mTrans_Data = null;
  /// <summary>
  /// Loads translation data from path through MasterDataManager. isDownload is passed straight
  /// through to it. The "as" cast leaves mTrans_Data null if the loader returns another type, which
  /// also overwrites any earlier value.
  /// </summary>
  public void LoadTrans_Data(string path, bool isDownload){
    mTrans_Data = MonoBehaviourSingleton<MasterDataManager>.Instance.LoadData<APIClass.Trans_Data>(path, isDownload) as APIClass.Trans_Data;
  }

  /// <summary>
  /// Writes the raw reply to the file named by CONST.TRANS_DATA. The text is not parsed here, so a
  /// later LoadTrans_Data is needed to use it.
  /// </summary>
  private void OnTrans_Data(DataPack pack){
    // Saves only when Utility.StringCheck accepts the text. Otherwise the previously saved file
    // stays in place.
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.TRANS_DATA);
    }
  }

  /// <summary>
  /// Returns null until LoadTrans_Data has run. Calling Trans_Data alone does not change the
  /// result.
  /// </summary>
  public APIClass.Trans_Data GetTrans_Data(){
    return mTrans_Data;
  }

  /// <summary>
  /// Platform ID and session token are held only in memory. Both stay null until their setters run,
  /// and the getters return null until then.
  /// </summary>
  private string m_PlatformID = null;
  /// <summary>
  /// Read-only from outside. Use SetPlatformID to change it.
  /// </summary>
  public string PlatformID{
    get { return m_PlatformID; }
  }

  private string m_Token = null;
  /// <summary>
  /// Read-only from outside. Use SetToken to replace it.
  /// </summary>
  public string Token
  {
    get { return m_Token; }
  }

  /// <summary>
  /// Accepts any value, including null or empty, and overwrites the previous ID without checks.
  /// </summary>
  public void SetPlatformID(string id) {
    m_PlatformID = id;
  }

  /// <summary>
  /// Accepts any value, including null, and replaces the previous token at once. Requests built
  /// after this call use the new value.
  /// </summary>
  public void SetToken(string token) {
    m_Token = token;
  }
}
