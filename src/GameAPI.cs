/*
 * Runs as a Unity singleton that survives scene loads and acts as the client for the game server's
 * JSON API. Each public call builds a ListenPack holding the caller's callback and, where the
 * reply is kept, an OnX handler. It then serializes its arguments into a JSON object and hands a
 * Send coroutine to HttpRequestToServer. That coroutine starts at once, or waits in a batch opened
 * by SetStart until Execute runs the batch in order. Send posts to the server URL plus "api/" and
 * the action, sending identity and version headers. It turns transport failures into numeric codes
 * and keeps them for RetryApi, and turns a reply with a numeric status into a DataPack. Cached
 * replies live in private APIClass-typed fields read through Get methods, and Clear wipes them by
 * reflection along with the session, the URL and all pending work.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRo;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Security.Cryptography;
using APIClass;
using System.Collections;
using System.Reflection;
using System.Text;
using UnityEngine.Networking;
using Newtonsoft.Json;

public sealed partial class GameAPI : MonoBehaviourSingleton<GameAPI>{
  /// <summary>
  /// Result of one decoded reply. Only Send builds it, and only after the body parsed to a JSON
  /// object with a numeric status. Transport and format failures never produce a DataPack; they go
  /// through the pack's failure path with a code instead. So in every DataPack built here
  /// httpResult is true, errorCode holds the server's status, and apiResult tells whether that
  /// status was exactly 200.
  /// </summary>
  public class DataPack{
    public bool httpResult = false;
    public bool apiResult = false;
    /// <summary>
    /// Holds the server's own status value from the reply, narrowed from the long that the decoder
    /// gave. For example, a reply with status 403 sets this to 403 and leaves apiResult false.
    /// </summary>
    public int errorCode;
    public string message;
    /// <summary>
    /// The decoded reply object that Send already checked for a status key. The typed OnX handlers
    /// in this class read apiText instead, so both fields always describe the same reply.
    /// </summary>
    public Dictionary<string, object> apiData = null;
    /// <summary>
    /// The raw response body exactly as received. Every caching handler parses this text through
    /// ApiGenerator, and the master data handlers write it to disk unchanged.
    /// </summary>
    public string apiText = null;
  }

  public partial class ListenPack{
    /// <summary>
    /// Key under which createListenPack stores the pack in listenPackPool. IDs are handed out from
    /// 1 upward, so the default 0 never names a stored pack.
    /// </summary>
    public int packID = 0;
    /// <summary>
    /// The delegate the caller passed to the API method. It may be null, since most API methods
    /// default it to null and the rest accept null too.
    /// </summary>
    public OnCallback callback = null;
    /// <summary>
    /// Set to one of this class's OnX handlers when the reply is to be cached or saved. It is null
    /// for calls whose reply is handed only to the callback.
    /// </summary>
    public OnReceive receiveback = null;
    /// <summary>
    /// Stored on the pack exactly as the caller gave it, alongside the callback.
    /// </summary>
    public object userData = null;
  }

  /// <summary>
  /// Reply keys that Send reads. The status key must be present and numeric, or the reply is
  /// reported with code 130. The message key is optional and becomes an empty string when missing
  /// or null.
  /// </summary>
  private static readonly string KEY_STATUS  = "status";
  private static readonly string KEY_MESSAGE = "message";

  /// <summary>
  /// Action paths, each appended to the server URL after "api/". For example, ACTION_PLAYER_ME
  /// makes a POST to &lt;url&gt;/api/player/me, and a slash inside a value such as "cave/current"
  /// simply becomes part of the path.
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
  private static readonly string ACTION_TEST_ADD_POINT = "test_add_point";
  private static readonly string ACTION_TEST_ITEM = "test_item";
  private static readonly string ACTION_TEST_QUARTZ_ADD = "test_quartz_add";
  private static readonly string ACTION_TEST_UNIT_EQUIP_RESET = "test_unit_equip_reset";
  private static readonly string ACTION_TRANS_DATA = "trans_data";

  /// <summary>
  /// First path segment of every request URL. Send places it between the server URL and the action,
  /// with a slash on each side.
  /// </summary>
  private static readonly string BASE = "api";
  /// <summary>
  /// Sent unchanged as the X-App-Version header on every request, including retries.
  /// </summary>
  private static readonly string APPVERSION = "2.1.0";

  public static readonly string KEY = "KEY_PLACEHOLDER_";
  public static readonly string IV = "IV_PLACEHOLDER__";

  /// <summary>
  /// Assigned to UnityWebRequest.timeout, which counts seconds. A request still unanswered after 50
  /// seconds ends as a network error, which Send reports as code 110 when Unity's error text is
  /// "Request timeout".
  /// </summary>
  private static readonly int TIME_OUT = 50;
  
  /// <summary>
  /// Last parsed spot list. It is null until a System_Spot_List reply is handled, and null again
  /// after Clear, which nulls every private field of an APIClass type.
  /// </summary>
  private APIClass.System_Spot_List mSystem_Spot_List = null;
  /// <summary>
  /// Posts {"add_day": n}, so add_day 3 goes out as {"add_day":3}. No receive handler is set, so
  /// nothing is cached; the reply goes only to the pack.
  /// </summary>
  public void System_Setting_Time_At(int add_day, OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("add_day", add_day);

    HttpRequestToServer(ACTION_SYSTEM_SETTING_TIME_AT, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// With no data given, the body is the empty object {}. OnSystem_Spot_List is registered so that
  /// the parsed reply can be read later through GetSystem_Spot_List.
  /// </summary>
  public void System_Spot_List(OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Spot_List), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_SPOT_LIST, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Parses the raw text into a System_Spot_List through ApiGenerator. The "as" cast stores null if
  /// the populated object is of another type. Each handled reply replaces the one before it.
  /// </summary>
  private void OnSystem_Spot_List(DataPack pack){
    mSystem_Spot_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Spot_List>(pack.apiText, typeof(APIClass.System_Spot_List), null) as APIClass.System_Spot_List;
  }
  
  /// <summary>
  /// Returns the cached reference itself, so every caller shares one object until the next reply
  /// replaces it. It returns null before the first reply and after Clear.
  /// </summary>
  public APIClass.System_Spot_List GetSystem_Spot_List(){
    return mSystem_Spot_List;
  }
  /// <summary>
  /// The string array is written as a JSON array, so ["a","b"] sends {"spot_list":["a","b"]}, and a
  /// null array is written as JSON null. The reply is not cached.
  /// </summary>
  public void System_Spot_Set(string[] spot_list, OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("spot_list", spot_list);

    HttpRequestToServer(ACTION_SYSTEM_SPOT_SET, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// The dictionary is serialized as a nested JSON object under point_list. For example, {"x":2}
  /// goes out as {"point_list":{"x":2}}.
  /// </summary>
  public void Test_Add_Point(Dictionary<string, int> itemDic, OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);
    
    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("point_list", itemDic);
    
    HttpRequestToServer(ACTION_TEST_ADD_POINT, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// Same body shape as Test_Add_Point, but the dictionary goes under item_list. The reply reaches
  /// only the pack, with no cache.
  /// </summary>
  public void Test_Item(Dictionary<string, int> itemDic, OnCallback callback, bool lockButton = true, object userData = null){

    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("item_list", itemDic);

    HttpRequestToServer(ACTION_TEST_ITEM, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// Sends the single integer under point. For example, 50 gives {"point":50}.
  /// </summary>
  public void Test_Quartz_Add(int point, OnCallback callback, bool lockButton = true, object userData = null){

    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("point", point);

    HttpRequestToServer(ACTION_TEST_QUARTZ_ADD, dataDic, RequestType.POST, pack, lockButton);
  }
  /// <summary>
  /// The id array becomes a JSON array of numbers, so ids 11 and 12 give {"unit_id_list":[11,12]}.
  /// </summary>
  public void Test_Unit_Equip_Reset(int[] unit_id_list, OnCallback callback, bool lockButton = true, object userData = null){

    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("unit_id_list", unit_id_list);

    HttpRequestToServer(ACTION_TEST_UNIT_EQUIP_RESET, dataDic, RequestType.POST, pack, lockButton);
  }
  
  /// <summary>
  /// Registers OnTrans_Data, which writes the reply to a file instead of parsing it into
  /// mTrans_Data.
  /// </summary>
  public void Trans_Data(OnCallback callback, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnTrans_Data), callback, userData);

    HttpRequestToServer(ACTION_TRANS_DATA, null, RequestType.GET, pack, lockButton);
  }
  /// <summary>
  /// Filled only by LoadTrans_Data. A reply to Trans_Data does not touch it, so GetTrans_Data stays
  /// null until LoadTrans_Data runs. With no access modifier the field is private, so Clear's
  /// reflection pass nulls it too.
  /// </summary>
  APIClass.Trans_Data mTrans_Data = null;
  /// <summary>
  /// Hands the path and the isDownload flag to MasterDataManager.LoadData. The "as" cast stores
  /// null if the loaded object is not a Trans_Data, and each call replaces the previous value.
  /// </summary>
  public void LoadTrans_Data(string path, bool isDownload){
    mTrans_Data = MonoBehaviourSingleton<MasterDataManager>.Instance.LoadData<APIClass.Trans_Data>(path, isDownload) as APIClass.Trans_Data;
  }

  /// <summary>
  /// Saves the raw text under CONST.TRANS_DATA only when Utility.StringCheck accepts it; a rejected
  /// reply leaves the file as it was. Nothing is parsed here, so the data becomes readable through
  /// GetTrans_Data only after a later LoadTrans_Data.
  /// </summary>
  private void OnTrans_Data(DataPack pack){
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.TRANS_DATA);
    }
  }

  public APIClass.Trans_Data GetTrans_Data(){
    return mTrans_Data;
  }

  /// <summary>
  /// Sent as the X-Platform-Id header on each request, or as an empty value while null. Clear does
  /// not touch it, so it survives a reset.
  /// </summary>
  private string m_PlatformID = null;
  public string PlatformID{
    get { return m_PlatformID; }
  }

  /// <summary>
  /// Sent as X-Token and read when Send starts running, not when an API method is called. So a
  /// token set after a batched call, but before Execute, still reaches that request. Clear keeps
  /// it.
  /// </summary>
  private string m_Token = null;
  public string Token
  {
    get { return m_Token; }
  }

  /// <summary>
  /// Changes only the stored value. Requests already running keep the header they were sent with;
  /// later Sends pick up the new value.
  /// </summary>
  public void SetPlatformID(string id) {
    m_PlatformID = id;
  }

  /// <summary>
  /// Like SetPlatformID, this affects every Send that starts after it, including batched requests
  /// not yet executed and retries. It does not tell the server anything; Save_Token is a separate
  /// request.
  /// </summary>
  public void SetToken(string token) {
    m_Token = token;
  }

  /// <summary>
  /// Guild war stages as System_Corps_War_City_List.stage gives them.
  /// </summary>
  public enum SystemStage{
    Ongoing = 3,
    Count = 4
  }

  /// <summary>
  /// Server address used until SetURL, read from GAME_SERVER_URL.
  /// </summary>
  private static readonly string DEFAULT_URL = "http://127.0.0.1:8580/";

  public OnError onError;
  /// <summary>
  /// Send calls this with the raw body of every reply that passed the status check, whether the
  /// status is 200 or not. The call happens before the pack receives the DataPack. Transport
  /// failures and malformed replies never reach it.
  /// </summary>
  public NotificationDelegate onNotification;
  /// <summary>
  /// Store licence key for the billing SDK. No store key is kept, so it is empty.
  /// </summary>
  public string PUBLICKEY = string.Empty;

  /// <summary>
  /// Packs enter here in createListenPack, keyed by packID. Clear empties the whole pool at once.
  /// </summary>
  private Dictionary<int, ListenPack> listenPackPool = new Dictionary<int, ListenPack>();
  /// <summary>
  /// Highest pack ID handed out so far. Clear does not reset it, so IDs after a Clear keep counting
  /// up and never reuse one issued before.
  /// </summary>
  private int m_LastPackID = 0;
  /// <summary>
  /// Null means no URL has been chosen yet: the next Send fills it from GAME_SERVER_URL or
  /// DEFAULT_URL. SetURL sets it directly, and Clear returns it to null so the choice is made
  /// again.
  /// </summary>
  private string m_URL = null;
  /// <summary>
  /// Sent as the X-Session header. It starts empty, and Clear resets it to empty rather than null,
  /// so the header is always present.
  /// </summary>
  private string m_Session = string.Empty;
  /// <summary>
  /// One version string per MasterType. SetVersion overwrites an existing entry instead of throwing
  /// on a duplicate, and Clear empties the whole map.
  /// </summary>
  private Dictionary<MasterType, string> m_Versions = new Dictionary<MasterType, string>();
  /// <summary>
  /// Set through SetAssetBundleVersion and left unchanged by Clear.
  /// </summary>
  private int m_AssetBundleVersion = 0;
  /// <summary>
  /// Requests held between SetStart and Execute; null outside a batch.
  /// </summary>
  private List<IEnumerator> m_Batch = null;
  /// <summary>
  /// Requests whose transport failed; their packs stay in the pool until RetryApi sends them again.
  /// </summary>
  private List<Func<IEnumerator>> m_Failed = new List<Func<IEnumerator>>();
  /// <summary>
  /// Counts requests sent with lockButton that are still in flight. Send raises it before sending
  /// and lowers it after the reply or failure. Only Clear forces it to 0, for requests whose
  /// coroutine it stopped.
  /// </summary>
  private int m_LockCount = 0;
  /// <summary>
  /// The most recently started request. Every Send overwrites it and Clear nulls it, so
  /// SingleProgress follows only the newest one.
  /// </summary>
  private UnityWebRequest m_Request = null;

  /// <summary>
  /// Marks the object to survive scene loads, so the singleton, its cached replies and its running
  /// request coroutines stay alive across scene changes.
  /// </summary>
  protected override void OnAwake(){
    DontDestroyOnLoad(gameObject);
  }

  /// <summary>
  /// True while a request sent with lockButton is waiting for its reply.
  /// </summary>
  public bool IsQuerying{
    // For example, two locked calls raise the count to 2. After the first reply it drops to 1 and
    // this still reports true, until the second reply brings it to 0.
    get { return m_LockCount > 0; }
  }

  /// <summary>
  /// 0 while the latest request is in flight, 1 once its reply is in.
  /// </summary>
  public double SingleProgress{
    // Only the newest request counts. If an older request is still running after a newer one has
    // finished, this already reads 1, and it reads 0 once Clear has nulled the request.
    get { return m_Request != null && m_Request.isDone ? 1d : 0d; }
  }

  /// <summary>
  /// Applies to every Send that starts afterwards, including requests waiting in a batch. The
  /// trailing slash is optional, because Send adds one when it is missing.
  /// </summary>
  public void SetURL(string url){
    m_URL = url;
  }

  /// <summary>
  /// A null session is still sent as an empty X-Session header, because Send replaces null with an
  /// empty string.
  /// </summary>
  public void SetSession(string session){
    m_Session = session;
  }

  /// <summary>
  /// Adds the entry, or replaces it when the type is already present.
  /// </summary>
  public void SetVersion(MasterType type, string version){
    m_Versions[type] = version;
  }

  public void SetAssetBundleVersion(int version){
    m_AssetBundleVersion = version;
  }

  /// <summary>
  /// Requests made after this call wait for Execute.
  /// </summary>
  public void SetStart(){
    // A second SetStart while a batch is open keeps the same list. So nested SetStart calls join
    // one batch, and a single Execute sends it all.
    if (m_Batch == null){
      m_Batch = new List<IEnumerator>();
    }
  }

  /// <summary>
  /// Sends the batch one request after another, so the callbacks run in the order of the requests.
  /// </summary>
  public void Execute(){
    // With no open batch there is nothing to send, so the call returns without doing anything.
    if (m_Batch == null){
      return;
    }
    // The list is detached before it runs. Calls made while the batch is running, including calls
    // from its own callbacks, therefore go out at once instead of joining a batch that has already
    // started.
    List<IEnumerator> batch = m_Batch;
    m_Batch = null;
    // One coroutine drives the whole list, which is what makes each request wait for the reply to
    // the one before it. For example, SetStart, Player_Me, Player_Unit, Execute sends player/unit
    // only after player/me has been answered.
    StartCoroutine(SendInOrder(batch));
  }

  /// <summary>
  /// Forgets the session, the URL, the cached replies and any request not yet answered.
  /// </summary>
  public void Clear(){
    // Stops every coroutine on this object, including in-flight, batched and retried requests.
    // Their lock decrements never run, which is why the lock count is forced back to 0 below
    // instead of being left to Send.
    StopAllCoroutines();
    m_URL = null;
    m_Session = string.Empty;
    m_Batch = null;
    // Failed requests are dropped, so a RetryApi after Clear sends nothing. The platform id,
    // token, asset bundle version and the last pack ID are left as they were.
    m_Failed.Clear();
    m_LockCount = 0;
    m_Request = null;
    m_Versions.Clear();
    listenPackPool.Clear();
    // Nulls every private instance field whose type's namespace starts with "APIClass". These are
    // the cached m-prefixed replies, including the nested System_Corps_War_City_List type. String,
    // int and collection fields are outside this loop, so they are reset only by the explicit
    // lines above.
    foreach (FieldInfo field in typeof(GameAPI).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)){
      if (field.FieldType.Namespace != null && field.FieldType.Namespace.StartsWith("APIClass")){
        field.SetValue(this, null);
      }
    }
  }

  /// <summary>
  /// Sends the failed requests again, in their order.
  /// </summary>
  public void RetryApi(){
    // An IEnumerator cannot be rewound, so each stored factory is called to build a fresh Send
    // with the same action, body, pack and lockButton. The reply therefore goes to the pack
    // created by the original call.
    List<IEnumerator> failed = new List<IEnumerator>();
    foreach (Func<IEnumerator> request in m_Failed){
      failed.Add(request());
    }
    // The list is cleared before the retries start. A request that fails again is added back by
    // its new Send, so a later RetryApi can try it once more.
    m_Failed.Clear();
    // Retries go out in their original failure order and never join an open SetStart batch. If
    // nothing failed, the coroutine ends at once.
    StartCoroutine(SendInOrder(failed));
  }

  /// <summary>
  /// Runs when the API method is called, even inside a batch, so pack IDs follow call order. The
  /// pre-increment makes the first ID 1. Dictionary.Add would throw on a repeated key, but the
  /// ever-increasing ID never repeats.
  /// </summary>
  private ListenPack createListenPack(OnReceive receiveback, OnCallback callback, object userData){
    ListenPack pack = new ListenPack();
    pack.packID = ++m_LastPackID;
    pack.receiveback = receiveback;
    pack.callback = callback;
    pack.userData = userData;
    listenPackPool.Add(pack.packID, pack);
    return pack;
  }

  /// <summary>
  /// Every request is a POST of a JSON object to URL + "api/" + action; a request without data sends {}.
  /// </summary>
  private void HttpRequestToServer(string action, Dictionary<string, object> dataDic, RequestType type, ListenPack pack, bool lockButton){
    // The body is fixed here, at call time, and a null dataDic becomes "{}". Newtonsoft.Json turns
    // arrays into JSON arrays, nested dictionaries into objects, bools into true or false, and
    // null strings into null.
    string body = JsonConvert.SerializeObject(dataDic != null ? dataDic : new Dictionary<string, object>());
    // Calling Send only creates the iterator. None of its body runs until the coroutine first
    // advances, so the URL, the headers and the lock count are all read and changed at send time,
    // not at call time.
    IEnumerator request = Send(action, body, pack, lockButton);
    // Inside a batch the request waits for Execute. Otherwise Unity starts it now, several
    // requests may be in flight together, and their packs are answered in the order the replies
    // arrive.
    if (m_Batch != null){
      m_Batch.Add(request);
    } else {
      StartCoroutine(request);
    }
  }

  /// <summary>
  /// Advances each request by hand and yields its Current to Unity, so this outer coroutine waits
  /// exactly as long as the inner one would. The next request starts only after the previous Send
  /// has returned, including its hand-off to the pack on success or failure.
  /// </summary>
  private IEnumerator SendInOrder(List<IEnumerator> batch){
    foreach (IEnumerator request in batch){
      while (request.MoveNext()){
        yield return request.Current;
      }
    }
  }

  private IEnumerator Send(string action, string body, ListenPack pack, bool lockButton){
    // Chosen lazily on the first send after start-up or after Clear. A non-empty GAME_SERVER_URL
    // environment variable wins, otherwise DEFAULT_URL is used. Calling SetURL beforehand skips
    // both.
    if (m_URL == null){
      string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
      m_URL = string.IsNullOrEmpty(url) ? DEFAULT_URL : url;
    }
    // A slash is inserted only when the base lacks one, so a base with or without a trailing slash
    // gives the same .../api/<action> path. The verb is POST for every action.
    UnityWebRequest request = new UnityWebRequest((m_URL.EndsWith("/") ? m_URL : m_URL + "/") + BASE + "/" + action, "POST");
    // The body string is encoded as UTF-8 bytes, matching the charset declared in the Content-Type
    // header below.
    request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Content-Type", "application/json; charset=utf-8");
    // Null identity values are replaced by empty strings, so every request carries all four X-
    // headers whether or not login has happened.
    request.SetRequestHeader("X-Platform-Id", m_PlatformID != null ? m_PlatformID : string.Empty);
    request.SetRequestHeader("X-Token", m_Token != null ? m_Token : string.Empty);
    request.SetRequestHeader("X-Session", m_Session != null ? m_Session : string.Empty);
    request.SetRequestHeader("X-App-Version", APPVERSION);
    request.timeout = TIME_OUT;
    // Recorded before sending, so SingleProgress reports 0 for this request until Unity marks it
    // done. A later Send replaces it.
    m_Request = request;

    // Counted before the yield, so IsQuerying turns true as soon as the request is on its way. The
    // decrement after the yield runs on both the success and failure paths. It does not run if
    // Clear stops the coroutine, which is why Clear resets the count itself.
    if (lockButton){
      m_LockCount++;
    }
    // Suspends the coroutine until Unity finishes the request, whether with a reply, an error or
    // the timeout. Other coroutines, including other requests not in a batch, keep running
    // meanwhile.
    yield return request.SendWebRequest();
    if (lockButton){
      m_LockCount--;
    }

    // The body text is taken before Dispose releases the handlers. Every later check works from
    // this string.
    string text = request.downloadHandler.text;
    request.Dispose();
    // Transport failures carry the codes GameManager.ServerErrorCallBack knows: 100 no network,
    // 110 time-out, 120 server busy, 130 a reply that is not the expected JSON.
    if (request.isNetworkError){
      // Only transport failures are kept for RetryApi, each with a factory that rebuilds the same
      // request for the same pack. The malformed-reply case below is not kept.
      m_Failed.Add(() => Send(action, body, pack, lockButton));
      // A timeout reports 110; any other network error, such as no connection, reports 100.
      // Unity's error text goes along with the code.
      pack.callFailed(request.error == "Request timeout" ? 110 : 100, request.error);
      yield break;
    }
    if (request.isHttpError){
      m_Failed.Add(() => Send(action, body, pack, lockButton));
      // An HTTP status of 500 or above becomes 120. Below that the HTTP status itself is passed
      // on, so a 404 reply is reported as 404 with Unity's error text.
      pack.callFailed(request.responseCode >= 500 ? 120 : (int)request.responseCode, request.error);
      yield break;
    }
    // The "as" cast yields null when the body does not decode to a JSON object, for example a JSON
    // array, which the next check reports as 130.
    Dictionary<string, object> data = Json.Deserialize(text) as Dictionary<string, object>;
    // The status has to come out of Json.Deserialize as a long. A missing status, or a status of
    // any other type, fails here. The raw body is then passed in place of an error text so the
    // caller can see what arrived.
    if (data == null || !data.ContainsKey(KEY_STATUS) || !(data[KEY_STATUS] is long)){
      pack.callFailed(130, text);
      yield break;
    }

    // Runs for every decoded reply, whatever its status, and before the pack sees the result.
    if (onNotification != null){
      onNotification(text);
    }
    DataPack dataPack = new DataPack();
    dataPack.httpResult = true;
    // The double cast unboxes the long first and then narrows it to int. For example, status 200
    // gives errorCode 200 and apiResult true, while status 401 gives errorCode 401 and apiResult
    // false.
    dataPack.errorCode = (int)(long)data[KEY_STATUS];
    dataPack.apiResult = dataPack.errorCode == 200;
    // For example, {"status":200} with no message yields an empty message, while
    // {"status":500,"message":"busy"} yields "busy". Any non-null message value is converted with
    // ToString.
    dataPack.message = data.ContainsKey(KEY_MESSAGE) && data[KEY_MESSAGE] != null ? data[KEY_MESSAGE].ToString() : string.Empty;
    dataPack.apiText = text;
    dataPack.apiData = data;
    // The DataPack goes to the pack whatever the status, so a server-side error still reaches the
    // pack as a decoded reply with apiResult false.
    pack.callAction(dataPack);
  }

  // Boot, login, master data

  public void Ab_Version(OnCallback callback = null, bool lockButton = true, object userData = null){
    // Sends {} and registers OnAb_Version, which caches the parsed reply for GetAb_Version.
    ListenPack pack = createListenPack(new OnReceive(OnAb_Version), callback, userData);

    HttpRequestToServer(ACTION_AB_VERSION, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Ab_Version mAb_Version = null;
  /// <summary>
  /// Each reply replaces the cached Ab_Version. The "as" cast stores null if the populated object
  /// has another type.
  /// </summary>
  private void OnAb_Version(DataPack pack){
    mAb_Version = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Ab_Version>(pack.apiText, typeof(APIClass.Ab_Version), null) as APIClass.Ab_Version;
  }
  public APIClass.Ab_Version GetAb_Version(){
    return mAb_Version;
  }

  public void Master_Version(OnCallback callback = null, bool lockButton = true, object userData = null){
    // Sends {} and caches the parsed reply. It is separate from m_Versions, which only SetVersion
    // fills.
    ListenPack pack = createListenPack(new OnReceive(OnMaster_Version), callback, userData);

    HttpRequestToServer(ACTION_MASTER_VERSION, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Master_Version mMaster_Version = null;
  private void OnMaster_Version(DataPack pack){
    mMaster_Version = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Master_Version>(pack.apiText, typeof(APIClass.Master_Version), null) as APIClass.Master_Version;
  }
  public APIClass.Master_Version GetMaster_Version(){
    return mMaster_Version;
  }

  public void Server_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    // Sends {} and caches the parsed server list, so GetServer_List reads null until the first
    // reply is handled.
    ListenPack pack = createListenPack(new OnReceive(OnServer_List), callback, userData);

    HttpRequestToServer(ACTION_SERVER_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Server_List mServer_List = null;
  private void OnServer_List(DataPack pack){
    mServer_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Server_List>(pack.apiText, typeof(APIClass.Server_List), null) as APIClass.Server_List;
  }
  public APIClass.Server_List GetServer_List(){
    return mServer_List;
  }

  /// <summary>
  /// Posts {"server_id":"..."}, and a null id is sent as JSON null. X-Platform-Id and X-Token are
  /// read when this Send starts, so set them first, or at least before Execute when the call is
  /// batched.
  /// </summary>
  public void Login(string server_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnLogin), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("server_id", server_id);

    HttpRequestToServer(ACTION_LOGIN, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Login mLogin = null;
  private void OnLogin(DataPack pack){
    mLogin = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Login>(pack.apiText, typeof(APIClass.Login), null) as APIClass.Login;
  }
  public APIClass.Login GetLogin(){
    return mLogin;
  }

  /// <summary>
  /// Posts the same server_id body as Login. Nothing is cached, so the outcome reaches only the
  /// pack.
  /// </summary>
  public void Player_Create(string server_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("server_id", server_id);

    HttpRequestToServer(ACTION_PLAYER_CREATE, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Unlike most calls, this reply is not kept in a field. OnMaster_Data_Sometimes writes it to
  /// disk and hands it to MasterDataManager instead.
  /// </summary>
  public void Master_Data_Sometimes(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMaster_Data_Sometimes), callback, userData);

    HttpRequestToServer(ACTION_MASTER_DATA_SOMETIMES, null, RequestType.GET, pack, lockButton);
  }
  /// <summary>
  /// The order matters: the raw text is saved under its own CONST name first, then split into
  /// MasterDataManager, then ClearMasterData runs. If Utility.StringCheck rejects the text, none of
  /// the three steps runs and both the file and the loaded data stay as they were.
  /// </summary>
  private void OnMaster_Data_Sometimes(DataPack pack){
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.MASTER_DATA_SOMETIMES);
      MonoBehaviourSingleton<MasterDataManager>.Instance.SplitData(pack.apiText);
      MonoBehaviourSingleton<MasterDataManager>.Instance.ClearMasterData();
    }
  }

  /// <summary>
  /// Same handling as Master_Data_Sometimes, with the file saved under CONST.MASTER_DATA_MONTH.
  /// </summary>
  public void Master_Data_Month(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMaster_Data_Month), callback, userData);

    HttpRequestToServer(ACTION_MASTER_DATA_MONTH, null, RequestType.GET, pack, lockButton);
  }
  /// <summary>
  /// Writes the text, then splits it, then calls ClearMasterData, and only when Utility.StringCheck
  /// accepts the text.
  /// </summary>
  private void OnMaster_Data_Month(DataPack pack){
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.MASTER_DATA_MONTH);
      MonoBehaviourSingleton<MasterDataManager>.Instance.SplitData(pack.apiText);
      MonoBehaviourSingleton<MasterDataManager>.Instance.ClearMasterData();
    }
  }

  /// <summary>
  /// Same flow as the other master data calls, with the file saved under CONST.MASTER_DATA_DAILY.
  /// </summary>
  public void Master_Data_Daily(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMaster_Data_Daily), callback, userData);

    HttpRequestToServer(ACTION_MASTER_DATA_DAILY, null, RequestType.GET, pack, lockButton);
  }
  private void OnMaster_Data_Daily(DataPack pack){
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.MASTER_DATA_DAILY);
      MonoBehaviourSingleton<MasterDataManager>.Instance.SplitData(pack.apiText);
      MonoBehaviourSingleton<MasterDataManager>.Instance.ClearMasterData();
    }
  }

  /// <summary>
  /// Same flow as the other master data calls, with the file saved under CONST.MASTER_DATA_IDLE.
  /// </summary>
  public void Master_Data_Idle(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMaster_Data_Idle), callback, userData);

    HttpRequestToServer(ACTION_MASTER_DATA_IDLE, null, RequestType.GET, pack, lockButton);
  }
  private void OnMaster_Data_Idle(DataPack pack){
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.MASTER_DATA_IDLE);
      MonoBehaviourSingleton<MasterDataManager>.Instance.SplitData(pack.apiText);
      MonoBehaviourSingleton<MasterDataManager>.Instance.ClearMasterData();
    }
  }

  /// <summary>
  /// Same flow as the other master data calls, with the file saved under CONST.MASTER_DATA_CHAR.
  /// </summary>
  public void Master_Data_Char(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMaster_Data_Char), callback, userData);

    HttpRequestToServer(ACTION_MASTER_DATA_CHAR, null, RequestType.GET, pack, lockButton);
  }
  private void OnMaster_Data_Char(DataPack pack){
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.MASTER_DATA_CHAR);
      MonoBehaviourSingleton<MasterDataManager>.Instance.SplitData(pack.apiText);
      MonoBehaviourSingleton<MasterDataManager>.Instance.ClearMasterData();
    }
  }

  /// <summary>
  /// Same flow as the other master data calls, with the file saved under CONST.MASTER_DATA_SELDOM.
  /// </summary>
  public void Master_Data_Seldom(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMaster_Data_Seldom), callback, userData);

    HttpRequestToServer(ACTION_MASTER_DATA_SELDOM, null, RequestType.GET, pack, lockButton);
  }
  private void OnMaster_Data_Seldom(DataPack pack){
    if (Utility.StringCheck(pack.apiText)){
      MonoBehaviourSingleton<GameManager>.Instance.SaveFile(pack.apiText, CONST.MASTER_DATA_SELDOM);
      MonoBehaviourSingleton<MasterDataManager>.Instance.SplitData(pack.apiText);
      MonoBehaviourSingleton<MasterDataManager>.Instance.ClearMasterData();
    }
  }

  /// <summary>
  /// Posts the given string under token. It does not change m_Token or the X-Token header; only
  /// SetToken does that.
  /// </summary>
  public void Save_Token(string token, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("token", token);

    HttpRequestToServer(ACTION_SAVE_TOKEN, dataDic, RequestType.POST, pack, lockButton);
  }

  // Player

  public void Player_Me(OnCallback callback = null, bool lockButton = true, object userData = null){
    // Sends {} and caches the parsed reply. GetPlayer_Me returns the last one handled, or null
    // before the first reply and after Clear.
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Me), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_ME, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Me mPlayer_Me = null;
  private void OnPlayer_Me(DataPack pack){
    mPlayer_Me = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Me>(pack.apiText, typeof(APIClass.Player_Me), null) as APIClass.Player_Me;
  }
  public APIClass.Player_Me GetPlayer_Me(){
    return mPlayer_Me;
  }

  /// <summary>
  /// Posts {"uid":"..."}. The cache holds one player at a time, so with overlapping calls for two
  /// players it ends up with whichever reply is handled last.
  /// </summary>
  public void Player_User_Info(string uid, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_User_Info), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("uid", uid);

    HttpRequestToServer(ACTION_PLAYER_USER_INFO, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_User_Info mPlayer_User_Info = null;
  private void OnPlayer_User_Info(DataPack pack){
    mPlayer_User_Info = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_User_Info>(pack.apiText, typeof(APIClass.Player_User_Info), null) as APIClass.Player_User_Info;
  }
  public APIClass.Player_User_Info GetPlayer_User_Info(){
    return mPlayer_User_Info;
  }

  /// <summary>
  /// Posts both values, for example {"uid":"u1","team_id":2}. Like Player_User_Info, one cache slot
  /// serves every uid and team.
  /// </summary>
  public void Player_User_Teaminfo(string uid, int team_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_User_Teaminfo), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("uid", uid);
    dataDic.Add("team_id", team_id);

    HttpRequestToServer(ACTION_PLAYER_USER_TEAMINFO, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_User_Teaminfo mPlayer_User_Teaminfo = null;
  private void OnPlayer_User_Teaminfo(DataPack pack){
    mPlayer_User_Teaminfo = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_User_Teaminfo>(pack.apiText, typeof(APIClass.Player_User_Teaminfo), null) as APIClass.Player_User_Teaminfo;
  }
  public APIClass.Player_User_Teaminfo GetPlayer_User_Teaminfo(){
    return mPlayer_User_Teaminfo;
  }

  /// <summary>
  /// Sends {} and caches the parsed reply for GetPlayer_Unit.
  /// </summary>
  public void Player_Unit(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Unit), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_UNIT, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Unit mPlayer_Unit = null;
  private void OnPlayer_Unit(DataPack pack){
    mPlayer_Unit = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Unit>(pack.apiText, typeof(APIClass.Player_Unit), null) as APIClass.Player_Unit;
  }
  public APIClass.Player_Unit GetPlayer_Unit(){
    return mPlayer_Unit;
  }

  public void Player_Party(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Party), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_PARTY, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Party mPlayer_Party = null;
  private void OnPlayer_Party(DataPack pack){
    mPlayer_Party = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Party>(pack.apiText, typeof(APIClass.Player_Party), null) as APIClass.Player_Party;
  }
  public APIClass.Player_Party GetPlayer_Party(){
    return mPlayer_Party;
  }

  /// <summary>
  /// A Dictionary&lt;string,int[]&gt; serializes to an object of arrays. For example, party 1 with
  /// units 3 and 5, using party 1, sends {"party_data":{"1":[3,5]},"use_party":1}.
  /// </summary>
  public void Player_Set_Party_All(Dictionary<string, int[]> party_data, int use_party, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("party_data", party_data);
    dataDic.Add("use_party", use_party);

    HttpRequestToServer(ACTION_PLAYER_SET_PARTY_ALL, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts the party id and its unit array, such as {"party_id":2,"unit_list":[4,7]}.
  /// Player_Party's cache is not updated by this call.
  /// </summary>
  public void Player_Set_Party(int party_id, int[] unit_list, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("party_id", party_id);
    dataDic.Add("unit_list", unit_list);

    HttpRequestToServer(ACTION_PLAYER_SET_PARTY, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts {"unit_id":n} with no receive handler, so nothing is cached.
  /// </summary>
  public void Player_Set_Leader(int unit_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("unit_id", unit_id);

    HttpRequestToServer(ACTION_PLAYER_SET_LEADER, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// A null signature is written as JSON null rather than being left out.
  /// </summary>
  public void Player_Set_Signature(string signature, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("signature", signature);

    HttpRequestToServer(ACTION_PLAYER_SET_SIGNATURE, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts the nickname string. Cached Player_Me data is not updated by this call.
  /// </summary>
  public void Player_Modify_Nickname(string nickname, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("nickname", nickname);

    HttpRequestToServer(ACTION_PLAYER_MODIFY_NICKNAME, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed item list.
  /// </summary>
  public void Player_Item(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Item), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_ITEM, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Item mPlayer_Item = null;
  private void OnPlayer_Item(DataPack pack){
    mPlayer_Item = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Item>(pack.apiText, typeof(APIClass.Player_Item), null) as APIClass.Player_Item;
  }
  public APIClass.Player_Item GetPlayer_Item(){
    return mPlayer_Item;
  }

  public void Player_Guardian(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Guardian), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_GUARDIAN, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Guardian mPlayer_Guardian = null;
  private void OnPlayer_Guardian(DataPack pack){
    mPlayer_Guardian = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Guardian>(pack.apiText, typeof(APIClass.Player_Guardian), null) as APIClass.Player_Guardian;
  }
  public APIClass.Player_Guardian GetPlayer_Guardian(){
    return mPlayer_Guardian;
  }

  public void Player_Beast_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Beast_List), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_BEAST_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Beast_List mPlayer_Beast_List = null;
  private void OnPlayer_Beast_List(DataPack pack){
    mPlayer_Beast_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Beast_List>(pack.apiText, typeof(APIClass.Player_Beast_List), null) as APIClass.Player_Beast_List;
  }
  public APIClass.Player_Beast_List GetPlayer_Beast_List(){
    return mPlayer_Beast_List;
  }

  /// <summary>
  /// No handler and no getter: the soul list reaches only the pack.
  /// </summary>
  public void Player_Get_Soul_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_PLAYER_GET_SOUL_LIST, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Like Player_Get_Soul_List, the reply is handed only to the pack.
  /// </summary>
  public void Player_Get_Lng_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_PLAYER_GET_LNG_LIST, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Sends {}, and the reply is not cached.
  /// </summary>
  public void Player_Blacklist(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_PLAYER_BLACKLIST, null, RequestType.GET, pack, lockButton);
  }

  public void Player_Practice_Query(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Practice_Query), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_PRACTICE_QUERY, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Practice_Query mPlayer_Practice_Query = null;
  private void OnPlayer_Practice_Query(DataPack pack){
    mPlayer_Practice_Query = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Practice_Query>(pack.apiText, typeof(APIClass.Player_Practice_Query), null) as APIClass.Player_Practice_Query;
  }
  public APIClass.Player_Practice_Query GetPlayer_Practice_Query(){
    return mPlayer_Practice_Query;
  }

  /// <summary>
  /// Posts two integers, for example {"unit_id":10,"practice_type":1}. Player_Practice_Query's
  /// cache is left as it was.
  /// </summary>
  public void Player_Practice_Lv_Up(int unit_id, int practice_type, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("unit_id", unit_id);
    dataDic.Add("practice_type", practice_type);

    HttpRequestToServer(ACTION_PLAYER_PRACTICE_LV_UP, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts the unit and gift index and caches the parsed result for GetPlayer_Unit_Intimacy_Up.
  /// </summary>
  public void Player_Unit_Intimacy_Up(int unit_id, int gift_index, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Unit_Intimacy_Up), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("unit_id", unit_id);
    dataDic.Add("gift_index", gift_index);

    HttpRequestToServer(ACTION_PLAYER_UNIT_INTIMACY_UP, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Unit_Intimacy_Up mPlayer_Unit_Intimacy_Up = null;
  private void OnPlayer_Unit_Intimacy_Up(DataPack pack){
    mPlayer_Unit_Intimacy_Up = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Unit_Intimacy_Up>(pack.apiText, typeof(APIClass.Player_Unit_Intimacy_Up), null) as APIClass.Player_Unit_Intimacy_Up;
  }
  public APIClass.Player_Unit_Intimacy_Up GetPlayer_Unit_Intimacy_Up(){
    return mPlayer_Unit_Intimacy_Up;
  }

  /// <summary>
  /// gift_nums becomes a JSON array, for example {"unit_id":10,"gift_nums":[1,0,2]}. The reply has
  /// its own cache, separate from the single-gift call.
  /// </summary>
  public void Player_Unit_Intimacy_Batch_Up(int unit_id, int[] gift_nums, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Unit_Intimacy_Batch_Up), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("unit_id", unit_id);
    dataDic.Add("gift_nums", gift_nums);

    HttpRequestToServer(ACTION_PLAYER_UNIT_INTIMACY_BATCH_UP, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Unit_Intimacy_Batch_Up mPlayer_Unit_Intimacy_Batch_Up = null;
  private void OnPlayer_Unit_Intimacy_Batch_Up(DataPack pack){
    mPlayer_Unit_Intimacy_Batch_Up = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Unit_Intimacy_Batch_Up>(pack.apiText, typeof(APIClass.Player_Unit_Intimacy_Batch_Up), null) as APIClass.Player_Unit_Intimacy_Batch_Up;
  }
  public APIClass.Player_Unit_Intimacy_Batch_Up GetPlayer_Unit_Intimacy_Batch_Up(){
    return mPlayer_Unit_Intimacy_Batch_Up;
  }

  public void Player_Vip_Status(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Vip_Status), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_VIP_STATUS, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Vip_Status mPlayer_Vip_Status = null;
  private void OnPlayer_Vip_Status(DataPack pack){
    mPlayer_Vip_Status = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Vip_Status>(pack.apiText, typeof(APIClass.Player_Vip_Status), null) as APIClass.Player_Vip_Status;
  }
  public APIClass.Player_Vip_Status GetPlayer_Vip_Status(){
    return mPlayer_Vip_Status;
  }

  /// <summary>
  /// Sends {} and caches the parsed reply.
  /// </summary>
  public void Player_Query_Quartz(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Query_Quartz), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_QUERY_QUARTZ, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Query_Quartz mPlayer_Query_Quartz = null;
  private void OnPlayer_Query_Quartz(DataPack pack){
    mPlayer_Query_Quartz = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Query_Quartz>(pack.apiText, typeof(APIClass.Player_Query_Quartz), null) as APIClass.Player_Query_Quartz;
  }
  public APIClass.Player_Query_Quartz GetPlayer_Query_Quartz(){
    return mPlayer_Query_Quartz;
  }

  public void Player_Buy_Quartz_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_PLAYER_BUY_QUARTZ_LIST, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Posts the serial number as given and caches the parsed reply for GetPlayer_Buy_Quartz_Order.
  /// </summary>
  public void Player_Buy_Quartz_Order(string product_serial_number, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Buy_Quartz_Order), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("product_serial_number", product_serial_number);

    HttpRequestToServer(ACTION_PLAYER_BUY_QUARTZ_ORDER, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Buy_Quartz_Order mPlayer_Buy_Quartz_Order = null;
  private void OnPlayer_Buy_Quartz_Order(DataPack pack){
    mPlayer_Buy_Quartz_Order = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Buy_Quartz_Order>(pack.apiText, typeof(APIClass.Player_Buy_Quartz_Order), null) as APIClass.Player_Buy_Quartz_Order;
  }
  public APIClass.Player_Buy_Quartz_Order GetPlayer_Buy_Quartz_Order(){
    return mPlayer_Buy_Quartz_Order;
  }

  /// <summary>
  /// Posts {"game_order":"..."} and caches the parsed result separately from the order reply.
  /// </summary>
  public void Player_Buy_Quartz_Result(string game_order, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Buy_Quartz_Result), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("game_order", game_order);

    HttpRequestToServer(ACTION_PLAYER_BUY_QUARTZ_RESULT, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Buy_Quartz_Result mPlayer_Buy_Quartz_Result = null;
  private void OnPlayer_Buy_Quartz_Result(DataPack pack){
    mPlayer_Buy_Quartz_Result = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Buy_Quartz_Result>(pack.apiText, typeof(APIClass.Player_Buy_Quartz_Result), null) as APIClass.Player_Buy_Quartz_Result;
  }
  public APIClass.Player_Buy_Quartz_Result GetPlayer_Buy_Quartz_Result(){
    return mPlayer_Buy_Quartz_Result;
  }

  /// <summary>
  /// shop_types becomes a JSON array, so types 1 and 3 give {"shop_types":[1,3]}. One cache holds
  /// the reply, whichever types were asked for.
  /// </summary>
  public void Player_Shop_Info(int[] shop_types, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Shop_Info), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("shop_types", shop_types);

    HttpRequestToServer(ACTION_PLAYER_SHOP_INFO, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Shop_Info mPlayer_Shop_Info = null;
  private void OnPlayer_Shop_Info(DataPack pack){
    mPlayer_Shop_Info = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Shop_Info>(pack.apiText, typeof(APIClass.Player_Shop_Info), null) as APIClass.Player_Shop_Info;
  }
  public APIClass.Player_Shop_Info GetPlayer_Shop_Info(){
    return mPlayer_Shop_Info;
  }

  public void Player_Refresh_Ranking_Realtime_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_PLAYER_REFRESH_RANKING_REALTIME_LIST, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// The bool is serialized as JSON true or false, for example {"is_victory":true}.
  /// </summary>
  public void Player_Ranking_Realtime_Challengeresult(bool is_victory, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("is_victory", is_victory);

    HttpRequestToServer(ACTION_PLAYER_RANKING_REALTIME_CHALLENGERESULT, dataDic, RequestType.POST, pack, lockButton);
  }

  // Stages, dungeon, cave

  public void Player_Stage(OnCallback callback = null, bool lockButton = true, object userData = null){
    // Sends {} and caches the parsed stage data.
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Stage), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_STAGE, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Stage mPlayer_Stage = null;
  private void OnPlayer_Stage(DataPack pack){
    mPlayer_Stage = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Stage>(pack.apiText, typeof(APIClass.Player_Stage), null) as APIClass.Player_Stage;
  }
  public APIClass.Player_Stage GetPlayer_Stage(){
    return mPlayer_Stage;
  }

  public void Player_Event_Stage(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Event_Stage), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_EVENT_STAGE, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Event_Stage mPlayer_Event_Stage = null;
  private void OnPlayer_Event_Stage(DataPack pack){
    mPlayer_Event_Stage = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Event_Stage>(pack.apiText, typeof(APIClass.Player_Event_Stage), null) as APIClass.Player_Event_Stage;
  }
  public APIClass.Player_Event_Stage GetPlayer_Event_Stage(){
    return mPlayer_Event_Stage;
  }

  public void Player_Stage_Treasure_Info(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Stage_Treasure_Info), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_STAGE_TREASURE_INFO, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Stage_Treasure_Info mPlayer_Stage_Treasure_Info = null;
  private void OnPlayer_Stage_Treasure_Info(DataPack pack){
    mPlayer_Stage_Treasure_Info = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Stage_Treasure_Info>(pack.apiText, typeof(APIClass.Player_Stage_Treasure_Info), null) as APIClass.Player_Stage_Treasure_Info;
  }
  public APIClass.Player_Stage_Treasure_Info GetPlayer_Stage_Treasure_Info(){
    return mPlayer_Stage_Treasure_Info;
  }

  /// <summary>
  /// The enum is cast to int, so the body carries its numeric value, for example
  /// {"box_key":"k","box_type":1}, never the member's name.
  /// </summary>
  public void Player_Accept_Stage_Treasure(string box_key, ENUM.TreasureBoxType box_type, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("box_key", box_key);
    dataDic.Add("box_type", (int)box_type);

    HttpRequestToServer(ACTION_PLAYER_ACCEPT_STAGE_TREASURE, dataDic, RequestType.POST, pack, lockButton);
  }

  public void Player_Stage_Support(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Stage_Support), callback, userData);

    HttpRequestToServer(ACTION_PLAYER_STAGE_SUPPORT, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Player_Stage_Support mPlayer_Stage_Support = null;
  private void OnPlayer_Stage_Support(DataPack pack){
    mPlayer_Stage_Support = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Stage_Support>(pack.apiText, typeof(APIClass.Player_Stage_Support), null) as APIClass.Player_Stage_Support;
  }
  public APIClass.Player_Stage_Support GetPlayer_Stage_Support(){
    return mPlayer_Stage_Support;
  }

  /// <summary>
  /// Posts three fields. A null support_uid is sent as JSON null, and the parsed reply is cached
  /// for GetPlayer_Enter_Stage.
  /// </summary>
  public void Player_Enter_Stage(string stage_id, int party_id, string support_uid, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Enter_Stage), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("stage_id", stage_id);
    dataDic.Add("party_id", party_id);
    dataDic.Add("support_uid", support_uid);

    HttpRequestToServer(ACTION_PLAYER_ENTER_STAGE, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Enter_Stage mPlayer_Enter_Stage = null;
  private void OnPlayer_Enter_Stage(DataPack pack){
    mPlayer_Enter_Stage = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Enter_Stage>(pack.apiText, typeof(APIClass.Player_Enter_Stage), null) as APIClass.Player_Enter_Stage;
  }
  public APIClass.Player_Enter_Stage GetPlayer_Enter_Stage(){
    return mPlayer_Enter_Stage;
  }

  /// <summary>
  /// evaluate becomes a JSON array next to the integer score, for example
  /// {"evaluate":[1,1,0],"score":1200}.
  /// </summary>
  public void Player_Stage_Victory(int[] evaluate, int score, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Stage_Victory), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("evaluate", evaluate);
    dataDic.Add("score", score);

    HttpRequestToServer(ACTION_PLAYER_STAGE_VICTORY, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Stage_Victory mPlayer_Stage_Victory = null;
  private void OnPlayer_Stage_Victory(DataPack pack){
    mPlayer_Stage_Victory = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Stage_Victory>(pack.apiText, typeof(APIClass.Player_Stage_Victory), null) as APIClass.Player_Stage_Victory;
  }
  public APIClass.Player_Stage_Victory GetPlayer_Stage_Victory(){
    return mPlayer_Stage_Victory;
  }

  /// <summary>
  /// Posts the stage id and count, such as {"stage_id":"s1","count":5}, and caches the parsed
  /// result.
  /// </summary>
  public void Player_Stage_Sweep(string stage_id, int count, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Stage_Sweep), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("stage_id", stage_id);
    dataDic.Add("count", count);

    HttpRequestToServer(ACTION_PLAYER_STAGE_SWEEP, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Stage_Sweep mPlayer_Stage_Sweep = null;
  private void OnPlayer_Stage_Sweep(DataPack pack){
    mPlayer_Stage_Sweep = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Stage_Sweep>(pack.apiText, typeof(APIClass.Player_Stage_Sweep), null) as APIClass.Player_Stage_Sweep;
  }
  public APIClass.Player_Stage_Sweep GetPlayer_Stage_Sweep(){
    return mPlayer_Stage_Sweep;
  }

  /// <summary>
  /// Posts only the stage id and caches the parsed reply separately from the sweep cache.
  /// </summary>
  public void Player_Stage_Charge_Sweep_Count(string stage_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnPlayer_Stage_Charge_Sweep_Count), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("stage_id", stage_id);

    HttpRequestToServer(ACTION_PLAYER_STAGE_CHARGE_SWEEP_COUNT, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Player_Stage_Charge_Sweep_Count mPlayer_Stage_Charge_Sweep_Count = null;
  private void OnPlayer_Stage_Charge_Sweep_Count(DataPack pack){
    mPlayer_Stage_Charge_Sweep_Count = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Player_Stage_Charge_Sweep_Count>(pack.apiText, typeof(APIClass.Player_Stage_Charge_Sweep_Count), null) as APIClass.Player_Stage_Charge_Sweep_Count;
  }
  public APIClass.Player_Stage_Charge_Sweep_Count GetPlayer_Stage_Charge_Sweep_Count(){
    return mPlayer_Stage_Charge_Sweep_Count;
  }

  /// <summary>
  /// Posts the dungeon type and caches the parsed list. A list fetched for another type replaces
  /// it.
  /// </summary>
  public void Dungeon_List(int dungeon_type, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnDungeon_List), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("dungeon_type", dungeon_type);

    HttpRequestToServer(ACTION_DUNGEON_LIST, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Dungeon_List mDungeon_List = null;
  private void OnDungeon_List(DataPack pack){
    mDungeon_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Dungeon_List>(pack.apiText, typeof(APIClass.Dungeon_List), null) as APIClass.Dungeon_List;
  }
  public APIClass.Dungeon_List GetDungeon_List(){
    return mDungeon_List;
  }

  /// <summary>
  /// Posts type and difficulty. The reply is not cached.
  /// </summary>
  public void Dungeon_Fight_Start(int dungeon_type, int difficulty, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("dungeon_type", dungeon_type);
    dataDic.Add("difficulty", difficulty);

    HttpRequestToServer(ACTION_DUNGEON_FIGHT_START, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Same body as Dungeon_Fight_Start, but the parsed reply is kept for GetDungeon_Sweep.
  /// </summary>
  public void Dungeon_Sweep(int dungeon_type, int difficulty, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnDungeon_Sweep), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("dungeon_type", dungeon_type);
    dataDic.Add("difficulty", difficulty);

    HttpRequestToServer(ACTION_DUNGEON_SWEEP, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Dungeon_Sweep mDungeon_Sweep = null;
  private void OnDungeon_Sweep(DataPack pack){
    mDungeon_Sweep = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Dungeon_Sweep>(pack.apiText, typeof(APIClass.Dungeon_Sweep), null) as APIClass.Dungeon_Sweep;
  }
  public APIClass.Dungeon_Sweep GetDungeon_Sweep(){
    return mDungeon_Sweep;
  }

  /// <summary>
  /// Posts only the score, for example {"score":800}.
  /// </summary>
  public void Dungeon_Fight_Victory(int score, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("score", score);

    HttpRequestToServer(ACTION_DUNGEON_FIGHT_VICTORY, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed state for GetCave_Current.
  /// </summary>
  public void Cave_Current(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnCave_Current), callback, userData);

    HttpRequestToServer(ACTION_CAVE_CURRENT, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Cave_Current mCave_Current = null;
  private void OnCave_Current(DataPack pack){
    mCave_Current = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Cave_Current>(pack.apiText, typeof(APIClass.Cave_Current), null) as APIClass.Cave_Current;
  }
  public APIClass.Cave_Current GetCave_Current(){
    return mCave_Current;
  }

  public void Cave_Special_Fight_Start(int stage, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("stage", stage);

    HttpRequestToServer(ACTION_CAVE_SPECIAL_FIGHT_START, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// is_finish is an int, not a bool, so it is sent as a number such as {"is_finish":1}.
  /// </summary>
  public void Cave_Fight_End(int is_finish, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("is_finish", is_finish);

    HttpRequestToServer(ACTION_CAVE_FIGHT_END, dataDic, RequestType.POST, pack, lockButton);
  }

  // Gacha, missions, mail, friends, events

  public void Gacha_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    // Sends {} and caches the parsed gacha list.
    ListenPack pack = createListenPack(new OnReceive(OnGacha_List), callback, userData);

    HttpRequestToServer(ACTION_GACHA_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Gacha_List mGacha_List = null;
  private void OnGacha_List(DataPack pack){
    mGacha_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Gacha_List>(pack.apiText, typeof(APIClass.Gacha_List), null) as APIClass.Gacha_List;
  }
  public APIClass.Gacha_List GetGacha_List(){
    return mGacha_List;
  }

  /// <summary>
  /// Posts three fields, for example {"gacha_series_id":"a","gacha_id":"b","option":1}, and caches
  /// the parsed draw result.
  /// </summary>
  public void Gacha_Draw(string gacha_series_id, string gacha_id, int option, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnGacha_Draw), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("gacha_series_id", gacha_series_id);
    dataDic.Add("gacha_id", gacha_id);
    dataDic.Add("option", option);

    HttpRequestToServer(ACTION_GACHA_DRAW, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Gacha_Draw mGacha_Draw = null;
  private void OnGacha_Draw(DataPack pack){
    mGacha_Draw = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Gacha_Draw>(pack.apiText, typeof(APIClass.Gacha_Draw), null) as APIClass.Gacha_Draw;
  }
  public APIClass.Gacha_Draw GetGacha_Draw(){
    return mGacha_Draw;
  }

  public void Mission_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMission_List), callback, userData);

    HttpRequestToServer(ACTION_MISSION_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Mission_List mMission_List = null;
  private void OnMission_List(DataPack pack){
    mMission_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Mission_List>(pack.apiText, typeof(APIClass.Mission_List), null) as APIClass.Mission_List;
  }
  public APIClass.Mission_List GetMission_List(){
    return mMission_List;
  }

  /// <summary>
  /// Posts the mission id and caches the parsed result. Mission_List's cache is not touched.
  /// </summary>
  public void Mission_Complete(string mission_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMission_Complete), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("mission_id", mission_id);

    HttpRequestToServer(ACTION_MISSION_COMPLETE, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.Mission_Complete mMission_Complete = null;
  private void OnMission_Complete(DataPack pack){
    mMission_Complete = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Mission_Complete>(pack.apiText, typeof(APIClass.Mission_Complete), null) as APIClass.Mission_Complete;
  }
  public APIClass.Mission_Complete GetMission_Complete(){
    return mMission_Complete;
  }

  /// <summary>
  /// Sends {} and caches the parsed claim result.
  /// </summary>
  public void Mission_Daily_Claim_All(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMission_Daily_Claim_All), callback, userData);

    HttpRequestToServer(ACTION_MISSION_DAILY_CLAIM_ALL, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Mission_Daily_Claim_All mMission_Daily_Claim_All = null;
  private void OnMission_Daily_Claim_All(DataPack pack){
    mMission_Daily_Claim_All = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Mission_Daily_Claim_All>(pack.apiText, typeof(APIClass.Mission_Daily_Claim_All), null) as APIClass.Mission_Daily_Claim_All;
  }
  public APIClass.Mission_Daily_Claim_All GetMission_Daily_Claim_All(){
    return mMission_Daily_Claim_All;
  }

  public void Mission_Achievement_Claim_All(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMission_Achievement_Claim_All), callback, userData);

    HttpRequestToServer(ACTION_MISSION_ACHIEVEMENT_CLAIM_ALL, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Mission_Achievement_Claim_All mMission_Achievement_Claim_All = null;
  private void OnMission_Achievement_Claim_All(DataPack pack){
    mMission_Achievement_Claim_All = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Mission_Achievement_Claim_All>(pack.apiText, typeof(APIClass.Mission_Achievement_Claim_All), null) as APIClass.Mission_Achievement_Claim_All;
  }
  public APIClass.Mission_Achievement_Claim_All GetMission_Achievement_Claim_All(){
    return mMission_Achievement_Claim_All;
  }

  /// <summary>
  /// Sends {} and caches the parsed mail list.
  /// </summary>
  public void Mail_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnMail_List), callback, userData);

    HttpRequestToServer(ACTION_MAIL_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Mail_List mMail_List = null;
  private void OnMail_List(DataPack pack){
    mMail_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Mail_List>(pack.apiText, typeof(APIClass.Mail_List), null) as APIClass.Mail_List;
  }
  public APIClass.Mail_List GetMail_List(){
    return mMail_List;
  }

  /// <summary>
  /// Sends {}. The friend list reaches only the pack and has no getter.
  /// </summary>
  public void Friend_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_FRIEND_LIST, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Posts {"uid":"..."} with no receive handler.
  /// </summary>
  public void Friend_Receiveap(string uid, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("uid", uid);

    HttpRequestToServer(ACTION_FRIEND_RECEIVEAP, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed reply separately from Event_Firstv2_Transaction.
  /// </summary>
  public void Event_First_Transaction(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnEvent_First_Transaction), callback, userData);

    HttpRequestToServer(ACTION_EVENT_FIRST_TRANSACTION, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Event_First_Transaction mEvent_First_Transaction = null;
  private void OnEvent_First_Transaction(DataPack pack){
    mEvent_First_Transaction = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Event_First_Transaction>(pack.apiText, typeof(APIClass.Event_First_Transaction), null) as APIClass.Event_First_Transaction;
  }
  public APIClass.Event_First_Transaction GetEvent_First_Transaction(){
    return mEvent_First_Transaction;
  }

  /// <summary>
  /// Has its own action and its own cache, separate from Event_First_Transaction.
  /// </summary>
  public void Event_Firstv2_Transaction(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnEvent_Firstv2_Transaction), callback, userData);

    HttpRequestToServer(ACTION_EVENT_FIRSTV2_TRANSACTION, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Event_Firstv2_Transaction mEvent_Firstv2_Transaction = null;
  private void OnEvent_Firstv2_Transaction(DataPack pack){
    mEvent_Firstv2_Transaction = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Event_Firstv2_Transaction>(pack.apiText, typeof(APIClass.Event_Firstv2_Transaction), null) as APIClass.Event_Firstv2_Transaction;
  }
  public APIClass.Event_Firstv2_Transaction GetEvent_Firstv2_Transaction(){
    return mEvent_Firstv2_Transaction;
  }

  /// <summary>
  /// Sends {} and caches the parsed list for its getter.
  /// </summary>
  public void Event_Get_Activity_Sevenday_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnEvent_Get_Activity_Sevenday_List), callback, userData);

    HttpRequestToServer(ACTION_EVENT_GET_ACTIVITY_SEVENDAY_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Event_Get_Activity_Sevenday_List mEvent_Get_Activity_Sevenday_List = null;
  private void OnEvent_Get_Activity_Sevenday_List(DataPack pack){
    mEvent_Get_Activity_Sevenday_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Event_Get_Activity_Sevenday_List>(pack.apiText, typeof(APIClass.Event_Get_Activity_Sevenday_List), null) as APIClass.Event_Get_Activity_Sevenday_List;
  }
  public APIClass.Event_Get_Activity_Sevenday_List GetEvent_Get_Activity_Sevenday_List(){
    return mEvent_Get_Activity_Sevenday_List;
  }

  /// <summary>
  /// Sends {} and caches the parsed list.
  /// </summary>
  public void Event_Get_Iap_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnEvent_Get_Iap_List), callback, userData);

    HttpRequestToServer(ACTION_EVENT_GET_IAP_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Event_Get_Iap_List mEvent_Get_Iap_List = null;
  private void OnEvent_Get_Iap_List(DataPack pack){
    mEvent_Get_Iap_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Event_Get_Iap_List>(pack.apiText, typeof(APIClass.Event_Get_Iap_List), null) as APIClass.Event_Get_Iap_List;
  }
  public APIClass.Event_Get_Iap_List GetEvent_Get_Iap_List(){
    return mEvent_Get_Iap_List;
  }

  /// <summary>
  /// Sends {} and caches the parsed reply for GetEvent_Get_Push_At.
  /// </summary>
  public void Event_Get_Push_At(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnEvent_Get_Push_At), callback, userData);

    HttpRequestToServer(ACTION_EVENT_GET_PUSH_AT, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Event_Get_Push_At mEvent_Get_Push_At = null;
  private void OnEvent_Get_Push_At(DataPack pack){
    mEvent_Get_Push_At = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Event_Get_Push_At>(pack.apiText, typeof(APIClass.Event_Get_Push_At), null) as APIClass.Event_Get_Push_At;
  }
  public APIClass.Event_Get_Push_At GetEvent_Get_Push_At(){
    return mEvent_Get_Push_At;
  }

  /// <summary>
  /// Sends {} and caches the parsed reply.
  /// </summary>
  public void Event_Get_Sign_In_Form(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnEvent_Get_Sign_In_Form), callback, userData);

    HttpRequestToServer(ACTION_EVENT_GET_SIGN_IN_FORM, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Event_Get_Sign_In_Form mEvent_Get_Sign_In_Form = null;
  private void OnEvent_Get_Sign_In_Form(DataPack pack){
    mEvent_Get_Sign_In_Form = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Event_Get_Sign_In_Form>(pack.apiText, typeof(APIClass.Event_Get_Sign_In_Form), null) as APIClass.Event_Get_Sign_In_Form;
  }
  public APIClass.Event_Get_Sign_In_Form GetEvent_Get_Sign_In_Form(){
    return mEvent_Get_Sign_In_Form;
  }

  // System and guild (corps)

  public void System_Get_Banner(int banner_type, string language, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Get_Banner), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("banner_type", banner_type);
    dataDic.Add("language", language);

    HttpRequestToServer(ACTION_SYSTEM_GET_BANNER, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.System_Get_Banner mSystem_Get_Banner = null;
  private void OnSystem_Get_Banner(DataPack pack){
    mSystem_Get_Banner = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Get_Banner>(pack.apiText, typeof(APIClass.System_Get_Banner), null) as APIClass.System_Get_Banner;
  }
  public APIClass.System_Get_Banner GetSystem_Get_Banner(){
    return mSystem_Get_Banner;
  }

  /// <summary>
  /// Posts the reward key and caches the parsed result.
  /// </summary>
  public void System_Receive_Systemreward(string reward_key, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Receive_Systemreward), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("reward_key", reward_key);

    HttpRequestToServer(ACTION_SYSTEM_RECEIVE_SYSTEMREWARD, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.System_Receive_Systemreward mSystem_Receive_Systemreward = null;
  private void OnSystem_Receive_Systemreward(DataPack pack){
    mSystem_Receive_Systemreward = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Receive_Systemreward>(pack.apiText, typeof(APIClass.System_Receive_Systemreward), null) as APIClass.System_Receive_Systemreward;
  }
  public APIClass.System_Receive_Systemreward GetSystem_Receive_Systemreward(){
    return mSystem_Receive_Systemreward;
  }

  /// <summary>
  /// Sends {} and caches the parsed reply. Its getter is Get_System_Collect_Info, with an
  /// underscore after Get.
  /// </summary>
  public void System_Collect_Info(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Collect_Info), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_COLLECT_INFO, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Collect_Info mSystem_Collect_Info = null;
  private void OnSystem_Collect_Info(DataPack pack){
    mSystem_Collect_Info = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Collect_Info>(pack.apiText, typeof(APIClass.System_Collect_Info), null) as APIClass.System_Collect_Info;
  }
  public APIClass.System_Collect_Info Get_System_Collect_Info(){
    return mSystem_Collect_Info;
  }

  /// <summary>
  /// Sends the notification setting that GameManager keeps.
  /// </summary>
  public void System_Set_Setting(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    // IsNotificationOn is read when this method runs, and the body is fixed then. Changing the
    // setting after a batched call therefore does not change what that call sends.
    dataDic.Add("notification", MonoBehaviourSingleton<GameManager>.Instance.IsNotificationOn);

    HttpRequestToServer(ACTION_SYSTEM_SET_SETTING, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts the city id and building key and caches the parsed reply.
  /// </summary>
  public void System_Attack_Building(string city_id, string building_key, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Attack_Building), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("city_id", city_id);
    dataDic.Add("building_key", building_key);

    HttpRequestToServer(ACTION_SYSTEM_ATTACK_BUILDING, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.System_Attack_Building mSystem_Attack_Building = null;
  private void OnSystem_Attack_Building(DataPack pack){
    mSystem_Attack_Building = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Attack_Building>(pack.apiText, typeof(APIClass.System_Attack_Building), null) as APIClass.System_Attack_Building;
  }
  public APIClass.System_Attack_Building GetSystem_Attack_Building(){
    return mSystem_Attack_Building;
  }

  /// <summary>
  /// Same body shape as System_Attack_Building, but nothing is cached.
  /// </summary>
  public void System_Mend_Building(string city_id, string building_key, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("city_id", city_id);
    dataDic.Add("building_key", building_key);

    HttpRequestToServer(ACTION_SYSTEM_MEND_BUILDING, dataDic, RequestType.POST, pack, lockButton);
  }

  // The reply is the city's defence info after the upgrade, kept as System_Corps_War_Def_City_Info.
  public void System_Corps_War_Defense_Jobs(string city_id, string building_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    // Both this call and System_Corps_War_Def_City_Info use OnSystem_Corps_War_Def_City_Info.
    // Whichever reply is handled last is what GetSystem_Corps_War_Def_City_Info returns.
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_War_Def_City_Info), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("city_id", city_id);
    dataDic.Add("building_id", building_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_WAR_DEFENSE_JOBS, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts the search type and keyword as strings and caches the parsed result for
  /// GetSystem_Corps_Query.
  /// </summary>
  public void System_Corps_Query(string search_type, string keyword, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_Query), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("search_type", search_type);
    dataDic.Add("keyword", keyword);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_QUERY, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.System_Corps_Query mSystem_Corps_Query = null;
  private void OnSystem_Corps_Query(DataPack pack){
    mSystem_Corps_Query = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_Query>(pack.apiText, typeof(APIClass.System_Corps_Query), null) as APIClass.System_Corps_Query;
  }
  public APIClass.System_Corps_Query GetSystem_Corps_Query(){
    return mSystem_Corps_Query;
  }

  /// <summary>
  /// Sends {} and caches the parsed member list.
  /// </summary>
  public void System_Corps_Query_Member(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_Query_Member), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_QUERY_MEMBER, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_Query_Member mSystem_Corps_Query_Member = null;
  private void OnSystem_Corps_Query_Member(DataPack pack){
    mSystem_Corps_Query_Member = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_Query_Member>(pack.apiText, typeof(APIClass.System_Corps_Query_Member), null) as APIClass.System_Corps_Query_Member;
  }
  public APIClass.System_Corps_Query_Member GetSystem_Corps_Query_Member(){
    return mSystem_Corps_Query_Member;
  }

  public void System_Corps_Application(string corps_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("corps_id", corps_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_APPLICATION, dataDic, RequestType.POST, pack, lockButton);
  }

  public void System_Corps_Application_Cancel(string corps_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("corps_id", corps_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_APPLICATION_CANCEL, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed application list.
  /// </summary>
  public void System_Corps_Application_Query(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_Application_Query), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_APPLICATION_QUERY, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_Application_Query mSystem_Corps_Application_Query = null;
  private void OnSystem_Corps_Application_Query(DataPack pack){
    mSystem_Corps_Application_Query = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_Application_Query>(pack.apiText, typeof(APIClass.System_Corps_Application_Query), null) as APIClass.System_Corps_Application_Query;
  }
  public APIClass.System_Corps_Application_Query GetSystem_Corps_Application_Query(){
    return mSystem_Corps_Application_Query;
  }

  /// <summary>
  /// Posts {"type":n} with no receive handler.
  /// </summary>
  public void System_Corps_Approved_All(int type, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("type", type);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_APPROVED_ALL, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts the uid next to the same type field as System_Corps_Approved_All.
  /// </summary>
  public void System_Corps_Approved(string uid, int type, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("uid", uid);
    dataDic.Add("type", type);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_APPROVED, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed reply for GetSystem_Corps_Join_Quickly.
  /// </summary>
  public void System_Corps_Join_Quickly(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_Join_Quickly), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_JOIN_QUICKLY, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_Join_Quickly mSystem_Corps_Join_Quickly = null;
  private void OnSystem_Corps_Join_Quickly(DataPack pack){
    mSystem_Corps_Join_Quickly = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_Join_Quickly>(pack.apiText, typeof(APIClass.System_Corps_Join_Quickly), null) as APIClass.System_Corps_Join_Quickly;
  }
  public APIClass.System_Corps_Join_Quickly GetSystem_Corps_Join_Quickly(){
    return mSystem_Corps_Join_Quickly;
  }

  /// <summary>
  /// Same body as System_Corps_Create_Check, for example {"corps_name":"n","icon_id":"i"}. Neither
  /// call caches its reply.
  /// </summary>
  public void System_Corps_Create(string corps_name, string icon_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("corps_name", corps_name);
    dataDic.Add("icon_id", icon_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_CREATE, dataDic, RequestType.POST, pack, lockButton);
  }

  public void System_Corps_Create_Check(string corps_name, string icon_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("corps_name", corps_name);
    dataDic.Add("icon_id", icon_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_CREATE_CHECK, dataDic, RequestType.POST, pack, lockButton);
  }

  public void System_Corps_Edit(string corps_name, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("corps_name", corps_name);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_EDIT, dataDic, RequestType.POST, pack, lockButton);
  }

  public void System_Corps_Edit_Icon(string icon_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("icon_id", icon_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_EDIT_ICON, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts the uid and position, for example {"uid":"u","position":2}.
  /// </summary>
  public void System_Corps_Edit_Position(string uid, int position, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("uid", uid);
    dataDic.Add("position", position);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_EDIT_POSITION, dataDic, RequestType.POST, pack, lockButton);
  }

  public void System_Corps_Kick_Member(string uid, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("uid", uid);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_KICK_MEMBER, dataDic, RequestType.POST, pack, lockButton);
  }

  public void System_Corps_Info_Setting(string corps_info, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("corps_info", corps_info);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_INFO_SETTING, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Posts two integers, for example {"corps_type":1,"level_limit":30}.
  /// </summary>
  public void System_Corps_Setting(int corps_type, int level_limit, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("corps_type", corps_type);
    dataDic.Add("level_limit", level_limit);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_SETTING, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {}, and the reply reaches only the pack.
  /// </summary>
  public void System_Corps_Exit(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_EXIT, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed messages for GetSystem_Corps_Get_Message.
  /// </summary>
  public void System_Corps_Get_Message(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_Get_Message), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_GET_MESSAGE, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_Get_Message mSystem_Corps_Get_Message = null;
  private void OnSystem_Corps_Get_Message(DataPack pack){
    mSystem_Corps_Get_Message = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_Get_Message>(pack.apiText, typeof(APIClass.System_Corps_Get_Message), null) as APIClass.System_Corps_Get_Message;
  }
  public APIClass.System_Corps_Get_Message GetSystem_Corps_Get_Message(){
    return mSystem_Corps_Get_Message;
  }

  /// <summary>
  /// A null message is written as JSON null.
  /// </summary>
  public void System_Corps_Send_Message(string message, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("message", message);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_SEND_MESSAGE, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed building list.
  /// </summary>
  public void System_Corps_Building_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_Building_List), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_BUILDING_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_Building_List mSystem_Corps_Building_List = null;
  private void OnSystem_Corps_Building_List(DataPack pack){
    mSystem_Corps_Building_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_Building_List>(pack.apiText, typeof(APIClass.System_Corps_Building_List), null) as APIClass.System_Corps_Building_List;
  }
  public APIClass.System_Corps_Building_List GetSystem_Corps_Building_List(){
    return mSystem_Corps_Building_List;
  }

  /// <summary>
  /// Sends {} and caches the parsed city list. The getter below substitutes a blank list while
  /// nothing is cached.
  /// </summary>
  public void System_Corps_War_City_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_War_City_List), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_WAR_CITY_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_War_City_List.System_Corps_War_City_List mSystem_Corps_War_City_List = null;
  private void OnSystem_Corps_War_City_List(DataPack pack){
    mSystem_Corps_War_City_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_War_City_List.System_Corps_War_City_List>(pack.apiText, typeof(APIClass.System_Corps_War_City_List.System_Corps_War_City_List), null) as APIClass.System_Corps_War_City_List.System_Corps_War_City_List;
  }
  /// <summary>
  /// Before it is fetched (never, for a player without a guild) a blank list: the lobby's guild-war
  /// button reads its stage before it sends a player without a guild to the guild list.
  /// </summary>
  public APIClass.System_Corps_War_City_List.System_Corps_War_City_List GetSystem_Corps_War_City_List(){
    // The blank list is built anew on each call and not stored. Changes made to it are lost, and
    // the cache stays null until a reply arrives.
    return mSystem_Corps_War_City_List ?? new APIClass.System_Corps_War_City_List.System_Corps_War_City_List();
  }

  /// <summary>
  /// Sends {}, and the reply is not cached.
  /// </summary>
  public void System_Corps_War_Register(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(null, callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_WAR_REGISTER, null, RequestType.GET, pack, lockButton);
  }

  /// <summary>
  /// Sends {} and caches the parsed attack result.
  /// </summary>
  public void System_Corps_War_Atk_Result(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_War_Atk_Result), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_WAR_ATK_RESULT, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_War_Atk_Result mSystem_Corps_War_Atk_Result = null;
  private void OnSystem_Corps_War_Atk_Result(DataPack pack){
    mSystem_Corps_War_Atk_Result = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_War_Atk_Result>(pack.apiText, typeof(APIClass.System_Corps_War_Atk_Result), null) as APIClass.System_Corps_War_Atk_Result;
  }
  public APIClass.System_Corps_War_Atk_Result GetSystem_Corps_War_Atk_Result(){
    return mSystem_Corps_War_Atk_Result;
  }

  /// <summary>
  /// Sends {} and caches the parsed defence result.
  /// </summary>
  public void System_Corps_War_Def_Result(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_War_Def_Result), callback, userData);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_WAR_DEF_RESULT, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.System_Corps_War_Def_Result mSystem_Corps_War_Def_Result = null;
  private void OnSystem_Corps_War_Def_Result(DataPack pack){
    mSystem_Corps_War_Def_Result = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_War_Def_Result>(pack.apiText, typeof(APIClass.System_Corps_War_Def_Result), null) as APIClass.System_Corps_War_Def_Result;
  }
  public APIClass.System_Corps_War_Def_Result GetSystem_Corps_War_Def_Result(){
    return mSystem_Corps_War_Def_Result;
  }

  // Story
  public void Story_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    // Sends {} and caches the parsed list. Story_Check_Point writes the same cache.
    ListenPack pack = createListenPack(new OnReceive(OnStory_List), callback, userData);

    HttpRequestToServer(ACTION_STORY_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Story_List mStory_List = null;
  private void OnStory_List(DataPack pack){
    mStory_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Story_List>(pack.apiText, typeof(APIClass.Story_List), null) as APIClass.Story_List;
  }
  public APIClass.Story_List GetStory_List(){
    return mStory_List;
  }

  // The reply is the list of finished check points, kept as Story_List.
  public void Story_Check_Point(string check_point, OnCallback callback = null, bool lockButton = true, object userData = null){
    // Shares OnStory_List with Story_List, so GetStory_List returns whichever of the two replies
    // was handled last.
    ListenPack pack = createListenPack(new OnReceive(OnStory_List), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("check_point", check_point);

    HttpRequestToServer(ACTION_STORY_CHECK_POINT, dataDic, RequestType.POST, pack, lockButton);
  }

  /// <summary>
  /// Sends {} like the other calls without data, and caches the parsed sweep result.
  /// </summary>
  public void Cave_Sweep(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnCave_Sweep), callback, userData);

    HttpRequestToServer(ACTION_CAVE_SWEEP, null, RequestType.POST, pack, lockButton);
  }
  private APIClass.Cave_Sweep mCave_Sweep = null;
  private void OnCave_Sweep(DataPack pack){
    mCave_Sweep = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Cave_Sweep>(pack.apiText, typeof(APIClass.Cave_Sweep), null) as APIClass.Cave_Sweep;
  }
  public APIClass.Cave_Sweep GetCave_Sweep(){
    return mCave_Sweep;
  }

  /// <summary>
  /// Sends {} and caches the parsed explore list.
  /// </summary>
  public void Explore_Get_Explore_List(OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnExplore_Get_Explore_List), callback, userData);

    HttpRequestToServer(ACTION_EXPLORE_GET_EXPLORE_LIST, null, RequestType.GET, pack, lockButton);
  }
  private APIClass.Explore_Get_Explore_List mExplore_Get_Explore_List = null;
  private void OnExplore_Get_Explore_List(DataPack pack){
    mExplore_Get_Explore_List = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.Explore_Get_Explore_List>(pack.apiText, typeof(APIClass.Explore_Get_Explore_List), null) as APIClass.Explore_Get_Explore_List;
  }
  public APIClass.Explore_Get_Explore_List GetExplore_Get_Explore_List(){
    return mExplore_Get_Explore_List;
  }

  /// <summary>
  /// Posts the building id and caches the parsed result. System_Corps_Building_List's cache is not
  /// updated.
  /// </summary>
  public void System_Corps_Building_Fund(string building_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_Building_Fund), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("building_id", building_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_BUILDING_FUND, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.System_Corps_Building_Fund mSystem_Corps_Building_Fund = null;
  private void OnSystem_Corps_Building_Fund(DataPack pack){
    mSystem_Corps_Building_Fund = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_Building_Fund>(pack.apiText, typeof(APIClass.System_Corps_Building_Fund), null) as APIClass.System_Corps_Building_Fund;
  }
  public APIClass.System_Corps_Building_Fund GetSystem_Corps_Building_Fund(){
    return mSystem_Corps_Building_Fund;
  }

  /// <summary>
  /// Posts the city id and caches the parsed attack-side info.
  /// </summary>
  public void System_Corps_War_Atk_City_Info(string city_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_War_Atk_City_Info), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("city_id", city_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_WAR_ATK_CITY_INFO, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.System_Corps_War_Atk_City_Info mSystem_Corps_War_Atk_City_Info = null;
  private void OnSystem_Corps_War_Atk_City_Info(DataPack pack){
    mSystem_Corps_War_Atk_City_Info = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_War_Atk_City_Info>(pack.apiText, typeof(APIClass.System_Corps_War_Atk_City_Info), null) as APIClass.System_Corps_War_Atk_City_Info;
  }
  public APIClass.System_Corps_War_Atk_City_Info GetSystem_Corps_War_Atk_City_Info(){
    return mSystem_Corps_War_Atk_City_Info;
  }

  /// <summary>
  /// Posts the city id. Its handler is shared with System_Corps_War_Defense_Jobs, so either reply
  /// updates the cache read below.
  /// </summary>
  public void System_Corps_War_Def_City_Info(string city_id, OnCallback callback = null, bool lockButton = true, object userData = null){
    ListenPack pack = createListenPack(new OnReceive(OnSystem_Corps_War_Def_City_Info), callback, userData);

    Dictionary<string, object> dataDic = new Dictionary<string, object>();
    dataDic.Add("city_id", city_id);

    HttpRequestToServer(ACTION_SYSTEM_CORPS_WAR_DEF_CITY_INFO, dataDic, RequestType.POST, pack, lockButton);
  }
  private APIClass.System_Corps_War_Def_City_Info mSystem_Corps_War_Def_City_Info = null;
  private void OnSystem_Corps_War_Def_City_Info(DataPack pack){
    mSystem_Corps_War_Def_City_Info = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<APIClass.System_Corps_War_Def_City_Info>(pack.apiText, typeof(APIClass.System_Corps_War_Def_City_Info), null) as APIClass.System_Corps_War_Def_City_Info;
  }
  public APIClass.System_Corps_War_Def_City_Info GetSystem_Corps_War_Def_City_Info(){
    return mSystem_Corps_War_Def_City_Info;
  }
}
