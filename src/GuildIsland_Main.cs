/*
 * Runs the guild island screen, where guild buildings are drawn as Spine animations whose visual
 * tier follows each building's level, and lets the player zoom into a building to see its effects
 * and invest quartz in it. Entry is a chain of calls: In loads the skeletons and queries the
 * guild, OnSystem_Corps_Query sets the guild name, CheckIsCastle fetches the building list, and
 * SetBuildingState compares it with the levels cached in ObscuredPrefs before EnteredPlaySpine
 * shows each building. A tier rise since the last visit is stored per building as a pending start
 * animation that plays when the building is tapped. Zooming is done with DOTween sequences that
 * scale and move world_pos, with the global button lock held while they run. CheckAfterInvest is
 * called after an investment to update the cached level, show rewards and queue a tier-up
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;
using DG.Tweening;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine.Unity;

/// <summary>
/// Panel for the guild island. The building and spine_skeleton arrays are parallel by index, and
/// each building GameObject's name is used as the key into building_title, building_scale, the
/// cached building list and the per-building ObscuredPrefs keys.
/// </summary>
public class GuildIsland_Main : GamePanel
{
    public SkeletonGraphic[] spine_skeleton;
    public SkeletonGraphic castle_spine_skeleton;
    public GameObject[] building;
    public GameObject castle;
    public GameObject world_pos;
    public GameObject content;
    public GameObject menu_with_enter;
    public GameObject back_btn;
    public GameObject menu_title;
    public GameObject menu_effect;
    public GameObject menu_effect1;
    public GameObject menu_invest_bar;
    public GameObject menu_invest_btn;
    public GameObject menu_enter_btn;
    public Image menu_right_bg;
    public Image menu_left_bg;
    public Text guild_title_text;
    public Image guild_icon;
    public Text gem_text;
    public Text guild_coin_text;
    public GameObject gem_btn;
    public GameObject question_btn;
    public GameObject island_scrollview;
    public GameObject guild_gift;
    public ParticleSystem invest_particle;
    public Image mask;
    public RawImage guild_island_bg;
    public GameObject showPower_Obj;

    /// <summary>
    /// Zoom targets. A building tapped on the right half goes to right_pos with its menu at
    /// left_menu_pos, and the reverse on the left, so the menu never covers the building.
    /// center_pos is used for the castle intro and for pending start animations.
    /// </summary>
    private Vector2 right_pos = new Vector2(150f, -35f);
    private Vector2 left_pos = new Vector2(-150f, -50f);
    private Vector2 center_pos = new Vector2(0f, -40f);
    private Vector2 right_menu_pos = new Vector2(400f, -40f);
    private Vector2 left_menu_pos = new Vector2(-400f, -40f);
    /// <summary>
    /// Where the power-up display is placed, on the side opposite the open menu (chosen in
    /// CheckAfterInvest).
    /// </summary>
    private Vector2 right_show_power_ob_pos = new Vector2(280f, 0f);
    private Vector2 left_show_power_ob_pos = new Vector2(-955f, 0f);
    /// <summary>
    /// Local position of the building being zoomed to, read before the zoom so the offset math uses
    /// its unscaled place.
    /// </summary>
    private Vector2 obj_original_pos;
    /// <summary>
    /// Scroll offset of content at the moment of the tap; it is subtracted from every zoom target
    /// so the zoom lands correctly whatever the scroll position.
    /// </summary>
    private Vector2 content_vector;
    private Vector2 content_size;
    /// <summary>
    /// Whether today's guild treasure was already claimed; set from the building list response and
    /// set to true after a successful claim.
    /// </summary>
    private bool is_receive;
    private string now_building;
    private string guild_name;
    /// <summary>
    /// Investments made today. It starts from the server count and is incremented locally in
    /// CheckAfterInvest, then compared with the daily cap and used for the quartz cost check.
    /// </summary>
    private int invested_times;
    private GameObject now_click_building_obj;
    private Sequence zoom_in_sequence;
    private Sequence zoom_out_sequence;
    /// <summary>
    /// The sibling index that now_click_building_obj had before it was moved to the front for a
    /// zoom, so the draw order can be restored afterward.
    /// </summary>
    private int building_sibling_index_before_moving;
    /// <summary>
    /// JSON of the building levels last seen by this player in this guild, stored under the
    /// last-building-state prefs key.
    /// </summary>
    private string json_player_last_building_state;
    /// <summary>
    /// Building levels keyed by building name. It holds the cached levels from the previous visit
    /// (or is empty on a first visit) and is updated by CheckAfterInvest, so menus show these
    /// values and not a fresh server read.
    /// </summary>
    Dictionary<string, APIClass.System_Corps_Building_List.Corps_Building_List> m_system_crops_building_list = new Dictionary<string, APIClass.System_Corps_Building_List.Corps_Building_List>();
    MasterClass.Game_Settings_Table_Data game_settings_table_data;

    /// <summary>
    /// Handle for the master data fetched in In, released again in Out.
    /// </summary>
    List<ENUM.MasterData> masterDataList = new List<ENUM.MasterData>();

    // 공격대 건물 제목
    Dictionary<string, string> building_title = new Dictionary<string, string>() {
        {"Guild_Dining", "024000129"},
        {"Guild_Cloth", "024000130"},
        {"Guild_Bath", "024000131"},
        {"Guild_Temple", "024000132"},
        {"Guild_Play", "024000133"},
        {"Guild_Dorm", "024000134"},
        {"Guild_Dessert", "024000135"},
        {"Guild_Shop", "024000136"}
    };
    // 애니메이션에서 건물 클릭 시 비교적 자연스러운 scale 과 position 값 (허용 scale 1~3 , 각 건물별 scale을 다르게 지정하고 position을 조정해야함)
    Dictionary<string, Vector3> building_scale = new Dictionary<string, Vector3>() {
        {"Guild_Dining", new Vector3(3f, 3f, 0)},
        {"Guild_Temple", new Vector3(2.7f, 2.7f, 0)},
        {"Guild_Dessert", new Vector3(3f, 3f, 0)},
        {"Guild_Bath", new Vector3(2.8f, 2.8f, 0)},
        {"Guild_Cloth", new Vector3(3f, 3f, 0)},
        {"Guild_Dorm", new Vector3(2.9f, 2.9f, 0)},
        {"Guild_Shop", new Vector3(2.9f, 2.9f, 0)},
        {"Guild_Play", new Vector3(2.8f, 2.8f, 0)}
    };


    #region 투자 바 텍스트를 표시하기위해 필요한 다이아 소유량 업데이트 함수들
    /// <summary>
    /// Refreshes both currency labels; called once on entry, after which the GameManager events
    /// keep them current.
    /// </summary>
    void RefreshTopCurrency()
    {
        RefreshQuartz();
        RefreshGuildCoin();
    }

    /// <summary>
    /// Shows the player's total quartz, which is also the balance the invest button checks.
    /// </summary>
    void RefreshQuartz()
    {
        if (gem_text != null)
            gem_text.text = MonoBehaviourSingleton<DataManager>.Instance.GetPlayerTotalQuartz().ToString();
    }

    void RefreshGuildCoin()
    {
        if (gem_text != null)
            guild_coin_text.text = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.guild_gold.ToString();
    }

    /// <summary>
    /// Hooks the labels to GameManager currency events. In registers them and OnOut removes them,
    /// so each entry adds exactly one subscription.
    /// </summary>
    void RegisterCurrencyChangeCallBack()
    {
        MonoBehaviourSingleton<GameManager>.Instance.onQuartzRefresh += RefreshQuartz;
        MonoBehaviourSingleton<GameManager>.Instance.onGuildCoinRefresh += RefreshGuildCoin;
    }

    void UnRegisterCurrencyChangeCallBack()
    {
        MonoBehaviourSingleton<GameManager>.Instance.onQuartzRefresh -= RefreshQuartz;
        MonoBehaviourSingleton<GameManager>.Instance.onGuildCoinRefresh -= RefreshGuildCoin;
    }

    #endregion

    /// <summary>
    /// Wires all click handlers and sets each building's title text once. Every building's name
    /// must be a key in building_title, or the lookup throws.
    /// </summary>
    void Awake()
    {
        RegisterBtnEvent();
        for (int i = 0; i < building.Length; i++)
        {
            Utility.GetComponent<Text>(building[i], "Title_Text").text = Localization.GetString(building_title[building[i].name]);
        }
    }

    /// <summary>
    /// Starts entry. Skeleton loads are asynchronous, so later code waits for each skeleton's
    /// AnimationState before using it. The query callback (OnSystem_Corps_Query) continues the
    /// entry chain, which ends in base.In inside SetBuildingState.
    /// </summary>
    public override void In()
    {
        game_settings_table_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, masterDataList);
        for (int i = 0; i < building.Length; i++)
        {
            // Copies into locals so each load callback captures its own building and skeleton and
            // not the loop variable.
            string tmp_building_name = building[i].name;
            SkeletonGraphic tmp_spine_skeleton = spine_skeleton[i];
            MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadGuildSpine(tmp_building_name, tmp_spine_skeleton, () => { now_building = tmp_building_name; tmp_spine_skeleton.Initialize(true); });
        }
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadGuildSpine("Guild_Castle", castle_spine_skeleton, null);
        RefreshTopCurrency();
        RegisterCurrencyChangeCallBack();
        MonoBehaviourSingleton<GameAPI>.Instance.System_Corps_Query(ENUM.SearchType.SELF.ToString(), MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.guild_name, OnSystem_Corps_Query);
    }

    /// <summary>
    /// Reloads the cached building levels for this player and guild, then shows all building
    /// objects that Reset hid.
    /// </summary>
    protected override void OnIn()
    {
        m_system_crops_building_list = JsonConvert.DeserializeObject<Dictionary<string, APIClass.System_Corps_Building_List.Corps_Building_List>>(ObscuredPrefs.GetString(CONST.Player_Perfs_Key_Last_Building_State + CONST.Player_Uid + guild_name));

        for (int i = 0; i < building.Length; i++)
        {
            building[i].SetActive(true);
        }
    }



    /// <summary>
    /// Releases the master data taken in In and asks for a recheck of character power before the
    /// base panel closes.
    /// </summary>
    public override void Out(UnityAction action)
    {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(masterDataList);
        MonoBehaviourSingleton<DataManager>.Instance.CheckSetRecheckCharacterPower();
        base.Out(action);
    }

    /// <summary>
    /// Tears down on close: resets visuals, saves the current level cache so the next visit can
    /// detect tier changes, and clears the back handler and currency hooks.
    /// </summary>
    protected override void OnOut()
    {
        Reset();
        json_player_last_building_state = JsonConvert.SerializeObject(m_system_crops_building_list);
        ObscuredPrefs.SetString(CONST.Player_Perfs_Key_Last_Building_State + CONST.Player_Uid + guild_name, json_player_last_building_state);
        // 페널 off 할 때는 무조건 잠금 해제
        MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
        MonoBehaviourSingleton<GameManager>.Instance.onBack = null;
        UnRegisterCurrencyChangeCallBack();
    }

    /// <summary>
    /// Returns the screen to its unloaded state: skeleton data is dropped and colours made
    /// transparent, so nothing shows until the next load sets them opaque again.
    /// </summary>
    void Reset()
    {
        // 배경 이미지 초기화
        guild_island_bg.texture = null;
        guild_island_bg.gameObject.SetActive(false);
        // 내부 건물 초기화
        for (int i = 0; i < spine_skeleton.Length; i++)
        {
            building[i].SetActive(false);
            spine_skeleton[i].skeletonDataAsset = null;
            spine_skeleton[i].color = new Color(0f, 0f, 0f, 0f);
            Utility.GetComponent<Image>(building[i], "Title_Image").gameObject.SetActive(false);
            Utility.GetComponent<Text>(building[i], "Title_Text").gameObject.SetActive(false);
            Utility.GetComponent<Image>(building[i], "Base_Image").gameObject.SetActive(false);
        }
        Utility.GetComponent<Image>(castle, "Title_Image").gameObject.SetActive(false);
        Utility.GetComponent<Text>(castle, "Title_Text").gameObject.SetActive(false);
        Utility.GetComponent<Image>(castle, "Base_Image").gameObject.SetActive(false);
        castle_spine_skeleton.skeletonDataAsset = null; castle_spine_skeleton.color = new Color(0f, 0f, 0f, 0f);

        // 하위메뉴 닫혀있으면 리셋에서 제외 (리셋의 대부분이 메뉴(하위메뉴)를 초기화하기 때문에)
        if (mask.gameObject.activeSelf)
        {
            // Undoes a zoom left open: world scale 1 and the default offset, the menu collapsed to
            // zero height, and the mask hidden and made clickable again.
            world_pos.transform.localScale = new Vector3(1, 1, 0);
            world_pos.transform.localPosition = new Vector2(0, -60);
            mask.color = new Color(0f, 0f, 0f, 0f);
            menu_with_enter.transform.localScale = new Vector3(1.3f, 0, 0);
            mask.GetComponent<Image>().raycastTarget = true;
            menu_with_enter.SetActive(false);
            mask.gameObject.SetActive(false);
            island_scrollview.GetComponent<ScrollRect>().enabled = true;
        }
        // Always runs, putting a building moved to the front back at its stored index.
        RestoreBuildingSiblingIndex();
    }

    /// <summary>
    /// Sets the stored guild name as well as the title. guild_name is part of every prefs key, so
    /// it must be set before any prefs are read or written.
    /// </summary>
    public void UpdateGuildName(string guildName)
    {
        guild_name = guildName;
        guild_title_text.text = guild_name;
    }

    public void UpdateGuildIcon(string id)
    {
        // The sprite name is "guild_icon_guild" followed by the id, for example id "3" loads
        // "guild_icon_guild3".
        guild_icon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("guild_icon_guild" + id);
    }

    /// <summary>
    /// Shows every building in its stored or computed tier, then plays the castle. A building with
    /// a pending start animation shows the tier stored in its "last_state" key, where 0 means only
    /// the base image. Without a pending key, the cached level gives the tier: 0 or below shows the
    /// base image, 1–3 gives 1, 4–6 gives 2 and 7 or more gives 3, as in CountStateLv. An empty
    /// cache marks a first visit, which plays the castle intro zoom.
    /// </summary>
    void EnteredPlaySpine()
    {
        int spine_lv;
        // Taken before the loop; the cache is not changed here, so this only records whether any
        // levels were cached on entry.
        bool is_first_enter = m_system_crops_building_list.Count == 0;
        for (int i = 0; i < building.Length; i++)
        {
            string building_name = building[i].name;
            GameObject building_obj = building[i];
            SkeletonGraphic spine = spine_skeleton[i];
            Utility.GetComponent<Image>(building_obj, "Title_Image").gameObject.SetActive(true);
            Utility.GetComponent<Text>(building_obj, "Title_Text").gameObject.SetActive(true);
            if (ObscuredPrefs.HasKey(building_name + CONST.Player_Uid + guild_name))
            {
                // The pending key only exists when a tier rise has not yet been seen, so the
                // attention mark tells the player to tap the building.
                Utility.GetComponent<Image>(building_obj, "AttentionMark").gameObject.SetActive(true);
                if (ObscuredPrefs.GetInt(building_name + CONST.Player_Uid + guild_name + "last_state") == 0)
                {
                    Utility.GetComponent<Image>(building_obj, "Base_Image").gameObject.SetActive(true);
                    spine.color = new Color(0f, 0f, 0f, 0f);
                    continue;
                }
                else
                {
                    StartCoroutine(PlaySpine(spine, ObscuredPrefs.GetInt(building_name + CONST.Player_Uid + guild_name + "last_state")));
                    continue;
                }
            }
            else if (m_system_crops_building_list.Count > 0)
            {
                // 처음 입장시 저장된 값이 없을 경우
                if (m_system_crops_building_list[building_name].level <= 0)
                {
                    Utility.GetComponent<Image>(building_obj, "Base_Image").gameObject.SetActive(true);
                    continue;
                }
                else if (m_system_crops_building_list[building_name].level <= 6)
                    spine_lv = m_system_crops_building_list[building_name].level / 4 + 1;
                else
                    spine_lv = 3;

                // PlaySpine based on the spine_lv
                StartCoroutine(PlaySpine(spine, spine_lv));
            }
            else
            {
                Utility.GetComponent<Image>(building_obj, "Base_Image").gameObject.SetActive(true);
            }
        }
        // The castle skeleton was loaded without a callback, so it is initialised here.
        castle_spine_skeleton.Initialize(true);
        Utility.GetComponent<Image>(castle, "Title_Image").gameObject.SetActive(true);
        Utility.GetComponent<Text>(castle, "Title_Text").gameObject.SetActive(true);
        if (is_first_enter)
        {
            // First visit: zooms to the castle at twice the scale with the castle moved to the
            // front, plays its start animation, waits 4 seconds and zooms back, with buttons
            // locked throughout. The castle is stored as the moved object so
            // RestoreBuildingSiblingIndex puts it back.
            obj_original_pos = castle.transform.localPosition;
            KeepBuildingSiblingIndexBeforeMoving(castle);

            // Target offset is (center_pos − castle position) × 2 − scroll offset; for a castle at
            // (100, 60) and no scroll, that is (−200, −200).
            zoom_in_sequence = DOTween.Sequence()
            .Append(world_pos.transform.DOScale(new Vector3(2f, 2f, 0), 1f))
            .Join(world_pos.transform.DOLocalMove((center_pos - obj_original_pos) * 2f - content_vector, 1f))
            .PrependCallback(() => { MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true); })
            .AppendCallback(() => { castle.transform.SetAsLastSibling(); StartCoroutine(PlayStartCastle()); })
            .AppendInterval(4)
            .Append(world_pos.transform.DOScale(new Vector3(1f, 1f, 0), 1f))
            .Join(world_pos.transform.DOLocalMove(new Vector2(0, 0), 1f))
            .AppendCallback(() => { RestoreBuildingSiblingIndex(); MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false); });
        }
        else
        {
            StartCoroutine(PlaySpine(castle_spine_skeleton, 0));
        }

    }

    /// <summary>
    /// Records the object and its draw order before it is raised to the front. Only one object is
    /// tracked, so a second call replaces the first.
    /// </summary>
    void KeepBuildingSiblingIndexBeforeMoving(GameObject buildingObj)
    {
        building_sibling_index_before_moving = buildingObj.transform.GetSiblingIndex();
        now_click_building_obj = buildingObj;
    }

    /// <summary>
    /// Does nothing until some object has been tracked.
    /// </summary>
    void RestoreBuildingSiblingIndex()
    {
        if (now_click_building_obj != null)
        {
            now_click_building_obj.transform.SetSiblingIndex(building_sibling_index_before_moving);
        }
    }

    /// <summary>
    /// On success, uses the first entry of the query result for the title, the guild name and the
    /// icon, then fetches the building list. On failure nothing further runs, so SetBuildingState
    /// and base.In are not reached from here.
    /// </summary>
    void OnSystem_Corps_Query(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            guild_title_text.text = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Query().corps_query_data.Values.ElementAt(0).corps_name;
            guild_name = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Query().corps_query_data.Values.ElementAt(0).corps_name;
            guild_icon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("guild_icon_guild" + MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Query().corps_query_data.Values.ElementAt(0).corps_icon);
            CheckIsCastle();
        }
    }

    /// <summary>
    /// Fetches buildings and the treasure flags. A visible treasure loads the "guildmap_y"
    /// background with the gift button and its red dot shown if today's treasure is unclaimed.
    /// Otherwise "guildmap_n" loads and the gift is hidden. The daily investment count is taken
    /// from the same response before building states are set.
    /// </summary>
    void CheckIsCastle()
    {
        MonoBehaviourSingleton<GameAPI>.Instance.System_Corps_Building_List((isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_List().corps_treasure_visible)
                {
                    MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadBackground("guildmap_y", guild_island_bg, () =>
                    {
                        guild_island_bg.gameObject.SetActive(true);
                        guild_gift.SetActive(true);
                        is_receive = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_List().corps_treasure_received_today;
                        Utility.GetComponent<Image>(guild_gift, "Red_Point").gameObject.SetActive(!is_receive);
                        Utility.GetComponent<Text>(guild_gift, "Gift_Text").text = Localization.GetString("024000388");
                    });
                }
                else
                {
                    MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadBackground("guildmap_n", guild_island_bg, () => { guild_island_bg.gameObject.SetActive(true); guild_gift.SetActive(false); });
                }

                invested_times = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_List().corps_building_fund_times_today;
                SetBuildingState();
            }
        });
    }

    /// <summary>
    /// Mask, castle and buildings use the scroll-aware listener, as they sit inside the scroll
    /// view; the others use the plain listener. The gem button and its plus image share one
    /// handler.
    /// </summary>
    private void RegisterBtnEvent()
    {
        EventListenerScroll.Get(mask.gameObject).onClick = OnClickFunction;
        EventListenerScroll.Get(castle).onClick = OnClickFunction;
        EventListener.Get(guild_gift).onClick = OnClickFunction;
        EventListener.Get(back_btn).onClick = OnClickFunction;
        EventListener.Get(question_btn).onClick = OnClickFunction;
        EventListener.Get(gem_btn).onClick = OnClickFunction;
        EventListener.Get(Utility.GetComponent<Image>(gem_btn, "PlusBtn_Image").gameObject).onClick = OnClickFunction;
        for (int i = 0; i < building.Length; i++)
        {
            EventListenerScroll.Get(building[i]).onClick = OnScrollClickFunction;
        }
        EventListener.Get(menu_invest_btn).onClick = MenuClickFunction;
        EventListener.Get(menu_enter_btn).onClick = MenuClickFunction;
    }

    /// <summary>
    /// Plays a pending tier-up: spine_lv is a prefix such as "LV2", giving "LV2_start" once, then
    /// "LV2_idle" looping. When the start entry ends, the view zooms back to scale 1 and the
    /// origin, the draw order is restored and buttons unlock. The skeleton turns opaque a frame
    /// after the animation is set.
    /// </summary>
    IEnumerator PlayStartSpine(SkeletonGraphic start_spine, string spine_lv)
    {
        // The skeleton data is loaded asynchronously in In, so AnimationState stays null until
        // then.
        yield return new WaitUntil(() => start_spine.AnimationState != null);
        start_spine.startingAnimation = spine_lv + "_start";
        start_spine.AnimationState.SetAnimation(0, spine_lv + "_start", false);
        start_spine.AnimationState.AddAnimation(0, spine_lv + "_idle", true, 0);
        // The handler removes itself, so a later start animation of the same building does not
        // run it again.
        Spine.AnimationState.TrackEntryDelegate on_start_end = null;
        on_start_end = delegate
        {
            start_spine.AnimationState.End -= on_start_end;
            zoom_in_sequence = DOTween.Sequence()
            .Append(world_pos.transform.DOScale(new Vector3(1f, 1f, 0), 1f))
            .Join(world_pos.transform.DOLocalMove(new Vector2(0, 0), 1f))
            .AppendCallback(() => { RestoreBuildingSiblingIndex(); MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false); });
        };
        start_spine.AnimationState.End += on_start_end;
        yield return null;
        start_spine.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Loops an idle animation: level 0 plays "idle" (used for the castle), level 2 plays
    /// "LV2_idle". The skeleton turns opaque one frame after the animation is set.
    /// </summary>
    IEnumerator PlaySpine(SkeletonGraphic spine, int level = 0)
    {
        yield return new WaitUntil(() => spine.AnimationState != null);
        string spine_action_name = "";
        if (level == 0)
        {
            spine_action_name = "idle";
        }
        else
        {
            spine_action_name = "LV" + level.ToString() + "_idle";
        }

        spine.AnimationState.SetAnimation(0, spine_action_name, true);
        yield return null;
        spine.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Castle intro, started by the first-visit sequence: "start" once, then "idle" looping.
    /// </summary>
    IEnumerator PlayStartCastle()
    {
        yield return new WaitUntil(() => castle_spine_skeleton.AnimationState != null);
        castle_spine_skeleton.Initialize(true);
        castle_spine_skeleton.AnimationState.SetAnimation(0, "start", false);
        castle_spine_skeleton.AnimationState.AddAnimation(0, "idle", true, 0);
        yield return null;
        castle_spine_skeleton.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Handles a building tap in one of three ways. A pending tier-up plays its start animation. If
    /// no menu is open, the view zooms in and the menu opens. If a menu is already open, the tap
    /// closes it.
    /// </summary>
    void OnScrollClickFunction(GameObject building_obj)
    {
        now_building = building_obj.name;
        obj_original_pos = building_obj.transform.localPosition;
        if (Utility.GetComponent<Image>(building_obj, "AttentionMark").gameObject.activeSelf)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            KeepBuildingSiblingIndexBeforeMoving(building_obj);
            // The zoom target cancels the current scroll offset, as in ZoomIn.
            content_vector = content.transform.localPosition;
            // The stored value is a start name such as "LV2_start"; the part before the first
            // underscore, "LV2", is passed to PlayStartSpine.
            string spine_split_name = ObscuredPrefs.GetString(building_obj.name + CONST.Player_Uid + guild_name).Split('_')[0];

            // The building is zoomed to center_pos at its building_scale; buttons stay locked
            // until PlayStartSpine's end handler zooms back out.
            zoom_in_sequence = DOTween.Sequence()
            .PrependCallback(() => { MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true); })
            .Append(world_pos.transform.DOScale(building_scale[building_obj.name], 0.75f))
            .Join(world_pos.transform.DOLocalMove((center_pos - obj_original_pos) * building_scale[building_obj.name].x - content_vector, 0.75f))
            .AppendCallback(() => { building_obj.transform.SetAsLastSibling(); StartCoroutine(PlayStartSpine(Utility.GetComponent<SkeletonGraphic>(building_obj, building_obj.name + "_Spine"), spine_split_name)); });
            // Both keys are removed and the mark hidden as soon as the sequence is built, so the
            // animation plays only once and EnteredPlaySpine falls back to the cached level next
            // time.
            ObscuredPrefs.DeleteKey(building_obj.name + CONST.Player_Uid + guild_name);
            ObscuredPrefs.DeleteKey(building_obj.name + CONST.Player_Uid + guild_name + "last_state");
            Utility.GetComponent<Image>(building_obj, "AttentionMark").gameObject.SetActive(false);
        }
        else if (!mask.gameObject.activeSelf)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            KeepBuildingSiblingIndexBeforeMoving(building_obj);
            content_vector = content.transform.localPosition;
            // Buildings at x ≥ −366 go to right_pos with the menu at left; for example, x = −400
            // goes to left_pos with the menu on the right.
            if (building_obj.transform.localPosition.x >= -366)
            {
                ZoomIn(building_obj, right_pos, left_menu_pos, obj_original_pos, content_vector, now_building);
            }
            else
            {
                ZoomIn(building_obj, left_pos, right_menu_pos, obj_original_pos, content_vector, now_building);
            }
            // Scrolling stays off while zoomed; ZoomOut's final callback turns it back on.
            island_scrollview.GetComponent<ScrollRect>().enabled = false;
        }
        else
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
            ZoomOut();
        }
    }

    /// <summary>
    /// Opens the building menu with a zoom. Each Prepend is put before the earlier ones, so the
    /// setup callback runs first, then the zero-length resets of mask colour and menu scale and
    /// position. Then the view scales to the building's building_scale and moves to
    /// (building_position − original_position) × scale − content_position over 0.75 s while the
    /// mask darkens to alpha 177/255. After a 0.3 s pause the menu pops open. Mask clicks and
    /// buttons stay locked until the end.
    /// </summary>
    void ZoomIn(GameObject building_obj, Vector2 building_position, Vector2 menu_position, Vector2 original_position, Vector2 content_position, string _building_name)
    {
        // Completes any running zoom-in at once so two sequences never move world_pos together.
        zoom_in_sequence.Kill(true);
        zoom_in_sequence = DOTween.Sequence()
        .Prepend(menu_with_enter.transform.DOLocalMove(menu_position, 0))
        .Prepend(menu_with_enter.transform.DOScale(new Vector3(1.3f, 0, 0), 0))
        .Prepend(mask.DOColor(new Color(0f, 0f, 0f, 0f), 0))
        .PrependCallback(() => { mask.GetComponent<Image>().raycastTarget = false; MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true); MonoBehaviourSingleton<GameManager>.Instance.onBack = OnBack; menu_with_enter.SetActive(true); SetMenuInfo(_building_name); building_obj.transform.SetAsLastSibling(); mask.gameObject.SetActive(true); })
        .Append(world_pos.transform.DOScale(building_scale[_building_name], 0.75f).SetEase(Ease.InOutQuad))
        .Join(world_pos.transform.DOLocalMove((building_position - original_position) * building_scale[_building_name].x - content_position, 0.75f).SetEase(Ease.InOutQuad))
        .Join(mask.DOColor(new Color(0f, 0f, 0f, 177f / 255f), 0.75f))
        .AppendInterval(0.3f)
        .Append(menu_with_enter.transform.DOScale(new Vector3(1.3f, 1.3f, 0), 0.4f).SetEase(Ease.OutBack))
        .AppendCallback(() => { mask.GetComponent<Image>().raycastTarget = true; MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false); });
    }

    /// <summary>
    /// Reverses ZoomIn over 0.75 s: scale 1 at the origin, the mask faded out and the menu
    /// collapsed to zero height. The end callback restores the draw order, hides the menu and mask,
    /// turns scrolling back on, unlocks buttons and clears the back handler.
    /// </summary>
    public void ZoomOut()
    {
        zoom_out_sequence = DOTween.Sequence()
        .PrependCallback(() => { mask.GetComponent<Image>().raycastTarget = false; MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true); })
        .Append(world_pos.transform.DOScale(new Vector3(1f, 1f, 0), 0.75f).SetEase(Ease.InOutQuad))
        .Join(world_pos.transform.DOLocalMove(new Vector2(0, 0), 0.75f).SetEase(Ease.InOutQuad))
        .Join(mask.DOColor(new Color(0f, 0f, 0f, 0f), 0.75f))
        .Join(menu_with_enter.transform.DOScale(new Vector3(1.3f, 0, 0), 0.4f).SetEase(Ease.InBack))
        .AppendCallback(() => { mask.GetComponent<Image>().raycastTarget = true; menu_with_enter.SetActive(false); RestoreBuildingSiblingIndex(); mask.gameObject.SetActive(false); island_scrollview.GetComponent<ScrollRect>().enabled = true; MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false); MonoBehaviourSingleton<GameManager>.Instance.onBack = null; });
    }

    /// <summary>
    /// Enter opens the temple's or shop's own panel; other buildings hide the enter button in
    /// SetMenuInfo. Invest checks in order: max level, then the daily cap, then quartz against
    /// invested_times × 50.
    /// </summary>
    void MenuClickFunction(GameObject btn)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
        if (btn == menu_enter_btn)
        {
            if (now_building == "Guild_Temple")
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.MythEquip, 0f);
            }
            else if (now_building == "Guild_Shop")
            {
                MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(ENUM.GamePanelType.Shop, ENUM.PanelType.Main, new object[] { ENUM.SHOP_STORE_TYPE.Guild });
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.Shop, 0f);
            }
        }
        else if (btn == menu_invest_btn)
        {
            if (m_system_crops_building_list[now_building].level >= game_settings_table_data.guild_building_lv)
            {
                // 최대 레벨이면
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("024000146"), 1f);
            }
            else if (invested_times >= game_settings_table_data.guild_build_times)
            {
                // 최대 투자 횟수
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("024000147"), 1f);
            }
            else if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerTotalQuartz() >= (invested_times * 50))
            {
                // The investment popup gets the building and today's count; its result comes back
                // through CheckAfterInvest.
                MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.GuildIslandInvestment, new object[] { now_building, invested_times });
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.GuildIslandInvestment);
            }
            else if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerTotalQuartz() < (invested_times * 50))
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("810000002"), MessageType.GotoBuyQuartz);
            }

        }
    }

    /// <summary>
    /// Fills the menu for a building from the cached levels. The temple shows ceil(level / 3), so
    /// level 4 → 2. The dormitory shows level × 2, so level 5 → "+10". The invest bar needs 30 + 60
    /// × level² exp: at level 2 that is 270, and 135 exp fills half and reads "135/270". At the max
    /// level from game settings the bar is full and reads "MAX".
    /// </summary>
    void SetMenuInfo(string _building_name)
    {
        Utility.GetComponent<Text>(menu_title, "BuildingLv_Text").text = Localization.GetString("035000008") + m_system_crops_building_list[_building_name].level.ToString();
        menu_enter_btn.SetActive(_building_name == "Guild_Temple" || _building_name == "Guild_Shop");
        Utility.GetComponent<Text>(menu_title, "BuildingName_Text").text = Localization.GetString(building_title[_building_name]);
        menu_effect1.SetActive(_building_name == "Guild_Temple" || _building_name == "Guild_Dorm");
        if (_building_name == "Guild_Temple")
        {
            Utility.GetComponent<Text>(menu_effect1, "Effect_Text").text = Localization.GetString("024000148");
            Utility.GetComponent<Text>(menu_effect1, "EffectValue_Text").text = Mathf.CeilToInt(m_system_crops_building_list[_building_name].level / 3f).ToString();
        }
        else if (_building_name == "Guild_Dorm")
        {
            Utility.GetComponent<Text>(menu_effect1, "Effect_Text").text = Localization.GetString("024000142");
            Utility.GetComponent<Text>(menu_effect1, "EffectValue_Text").text = "+" + (m_system_crops_building_list[_building_name].level * 2).ToString();

        }
        SetEffect(_building_name);
        if (m_system_crops_building_list[_building_name].level >= game_settings_table_data.guild_building_lv)
        {
            Utility.GetComponent<Image>(menu_invest_bar, "InvestmentBar_Image").fillAmount = 1;
            Utility.GetComponent<Text>(menu_invest_bar, "InvestmentBar_Text").text = "MAX";
        }
        else
        {
            Utility.GetComponent<Image>(menu_invest_bar, "InvestmentBar_Image").fillAmount = m_system_crops_building_list[_building_name].exp / (30f + (60f * Mathf.Pow(m_system_crops_building_list[_building_name].level, 2f)));
            Utility.GetComponent<Text>(menu_invest_bar, "InvestmentBar_Text").text = m_system_crops_building_list[_building_name].exp.ToString()
                + "/" + (30f + (60f * Mathf.Pow(m_system_crops_building_list[_building_name].level, 2f))).ToString();
        }

        StartCoroutine(MenuAppear());
    }

    void SetEffect(string _building_name)
    {
        // The stat type of the building gives the icon (a prefix plus the type), the label and the
        // value shown.
        CLASS.GuildBuildingInfo building_info = new CLASS.GuildBuildingInfo(_building_name);
        Utility.GetComponent<Image>(menu_effect, "EffectIcon_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.FIGHTING_ICON_DEFAULT_NAME + building_info.building_state_type);
        Utility.GetComponent<Text>(menu_effect, "Effect_Text").text = MonoBehaviourSingleton<DataManager>.Instance.GetValueTypeString(building_info.building_state_type);
        Utility.GetComponent<Text>(menu_effect, "EffectValue_Text").text = "+ " + MonoBehaviourSingleton<DataManager>.Instance.GetValueString(building_info.building_state_type, MonoBehaviourSingleton<DataManager>.Instance.SetGuildBuildingStat(_building_name), false);
        menu_effect.SetActive(true);
    }

    /// <summary>
    /// Reads the menu Content size one frame after the menu texts are set, then gives each side
    /// background half its width and two-thirds of its height; 600×300 becomes 300×200.
    /// </summary>
    IEnumerator MenuAppear()
    {
        yield return null;
        content_size = Utility.GetComponent<RectTransform>(menu_with_enter, "Content").sizeDelta;
        content_size.y = content_size.y / 1.5f;
        content_size.x = content_size.x / 2f;
        menu_right_bg.GetComponent<RectTransform>().sizeDelta = content_size;
        menu_left_bg.GetComponent<RectTransform>().sizeDelta = content_size;
    }

    /// <summary>
    /// Routes the clicks that don't belong to buildings or menu buttons. Clicks on the mask and the
    /// back button close an open zoom. The gift claims today's guild treasure unless it was already
    /// claimed.
    /// </summary>
    void OnClickFunction(GameObject obj)
    {
        if(obj == mask.gameObject)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
            ZoomOut();
        }
        else if(obj == castle)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.GuildLobby);
        }
        else if (obj == guild_gift)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            if (is_receive)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("024000141"), 1f);
                Utility.GetComponent<Image>(guild_gift, "Red_Point").gameObject.SetActive(false);
            }
            else
            {
                // On success with at least one reward, hero rewards are added to the player's
                // items, then every reward is shown in the obtain popup and the gift is marked
                // claimed. A failed or empty reply leaves the red dot and is_receive unchanged.
                MonoBehaviourSingleton<GameAPI>.Instance.System_Receive_Systemreward("guild_treasure", (isSuccess, errorCode, userData) =>
                {
                    if (isSuccess && MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Receive_Systemreward().reward_list.Length > 0)
                    {
                        for (int i = 0; i < MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Receive_Systemreward().reward_list.Length; i++)
                        {
                            if (MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Receive_Systemreward().reward_list[i].reward_type == (int)ENUM.CommonResource.hero)
                                MonoBehaviourSingleton<DataManager>.Instance.AddPlayerItem(MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Receive_Systemreward().reward_list[i].reward_id, MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Receive_Systemreward().reward_list[i].quantity);
                        }

                        var rewardList = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Receive_Systemreward().reward_list;
                        CLASS.ItemInfo[] itemList = new CLASS.ItemInfo[rewardList.Length];
                        for (int i = 0; i < rewardList.Length; i++)
                        {
                            itemList[i] = new CLASS.ItemInfo(rewardList[i].reward_id, (ENUM.ItemOneSlotType)rewardList[i].reward_type, rewardList[i].quantity, rewardList[i].reward_lv);
                        }

                        MonoBehaviourSingleton<GameManager>.Instance.ShowCommonObtain(itemList);

                        Utility.GetComponent<Image>(guild_gift, "Red_Point").gameObject.SetActive(false);
                        is_receive = true;
                    }
                });
            }
        }
        else if (obj == back_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
            // With no menu open, back also leaves the panel; with a menu open, it only zooms out.
            if (!menu_with_enter.activeSelf)
            {
                ZoomOut();
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPreviousPanel();
            }
            else
            {
                ZoomOut();
                island_scrollview.GetComponent<ScrollRect>().enabled = true;
            }
        }
        else if (obj == gem_btn || obj == Utility.GetComponent<Image>(gem_btn, "PlusBtn_Image").gameObject)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(ENUM.GamePanelType.IAP, ENUM.PanelType.Main, new object[] { IAP_Main.Type.IAP });
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.IAP, 0f);
        }
        else if (obj == question_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.Information, new object[] { "024000389" });
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.Information);
        }
    }

    /// <summary>
    /// Passes the power before and after an upgrade to the power display, which ShowPower later
    /// plays in CheckAfterInvest.
    /// </summary>
    public void PresetPowerUpShowPower(int presetted_before_power, int presetted_after_power)
    {
        showPower_Obj.GetComponent<PowerUpShow>().PresetPower(presetted_before_power, presetted_after_power);
    }

    /// <summary>
    /// Applies an investment result: updates the cached exp, builds the reward list from the fund
    /// response and counts the investment. Without a level change, closing the reward popup plays
    /// the particle after 0.5 s. With a level change, the cached level is raised and closing the
    /// popup plays the particle and the power display. The menu is refreshed at once with the new
    /// values.
    /// </summary>
    public void CheckAfterInvest(string _building_name, int after_building_lv, int after_building_exp)
    {
        string spine_start_action_name;
        m_system_crops_building_list[_building_name].exp = after_building_exp;

        UnityAction onObtainClosed = null;

        CLASS.ItemInfo[] itemList = new CLASS.ItemInfo[MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_Fund().receive_list.Length];
        var rewardList = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_Fund().receive_list;
        for (int i = 0; i < rewardList.Length; i++)
        {
            itemList[i] = new CLASS.ItemInfo(rewardList[i].reward_id, (ENUM.ItemOneSlotType)rewardList[i].reward_type, rewardList[i].quantity, rewardList[i].reward_lv);
        }

        invested_times++;

        // 레벨업이 없는 경우
        if (m_system_crops_building_list[_building_name].level == after_building_lv)
        {
            onObtainClosed += delegate { DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => invest_particle.Play()); };
            MonoBehaviourSingleton<GameManager>.Instance.ShowCommonObtain(itemList, true, delegate
            {
                onObtainClosed();
            });
        }
        // 레벨업이 있는 경우
        else
        {
            m_system_crops_building_list[_building_name].level = after_building_lv;
            // 연출 준비
            showPower_Obj.transform.localPosition = ((menu_with_enter.transform.localPosition.x > 0f) ? left_show_power_ob_pos : right_show_power_ob_pos);
            UnityAction actionAfterAnimationEnd = delegate
            {
                // Levels 1, 4 and 7 are the first levels of tiers 1, 2 and 3: level 4 stores
                // "LV2_start" (4/3+1) and, if not set yet, the last shown tier 1 (4/3). The
                // zoom-out then shows the attention mark, and tapping plays the animation.
                if (after_building_lv == 1 || after_building_lv == 4 || after_building_lv == 7)
                {
                    spine_start_action_name = "LV" + (after_building_lv / 3 + 1).ToString() + "_start";
                    Utility.GetComponent<Image>(now_click_building_obj, "AttentionMark").gameObject.SetActive(true);
                    ObscuredPrefs.SetString(_building_name + CONST.Player_Uid + guild_name, spine_start_action_name);
                    // The tier before this one stays shown until the building is tapped, as in
                    // SetBuildingState.
                    if (!ObscuredPrefs.HasKey(_building_name + CONST.Player_Uid + guild_name + "last_state"))
                        ObscuredPrefs.SetInt(_building_name + CONST.Player_Uid + guild_name + "last_state", after_building_lv / 3);
                    ZoomOut();
                }
            };
            onObtainClosed += delegate { DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => { invest_particle.Play(); showPower_Obj.GetComponent<PowerUpShow>().ShowPower(true, actionAfterAnimationEnd); }); };
            MonoBehaviourSingleton<GameManager>.Instance.ShowCommonObtain(itemList, true, delegate
            {
                onObtainClosed();
            });
        }
        SetMenuInfo(_building_name);
    }

    /// <summary>
    /// Writes the server's current levels to the cache key. Called before EnteredPlaySpine, which
    /// still uses the previous levels held in memory, so the next comparison starts from what the
    /// player has now seen listed.
    /// </summary>
    void SaveBuildingInfo()
    {
        Dictionary<string, APIClass.System_Corps_Building_List.Corps_Building_List> dictionary = new Dictionary<string, APIClass.System_Corps_Building_List.Corps_Building_List>();
        foreach (string key in MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_List().corps_building_list.Keys)
        {
            dictionary.Add(key, MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_List().corps_building_list[key]);
        }
        json_player_last_building_state = JsonConvert.SerializeObject(dictionary);
        ObscuredPrefs.SetString(CONST.Player_Perfs_Key_Last_Building_State + CONST.Player_Uid + guild_name, json_player_last_building_state);
    }

    /// <summary>
    /// Finds buildings whose tier rose since the cached levels. With no cache every building counts
    /// as level 0, so any built building gets a pending start. The start name uses the new tier,
    /// for example level 2 → 5 gives "LV2_start". The "last_state" tier is written only if absent,
    /// so after several rises it still holds the oldest unseen tier. The cache is then saved,
    /// buildings are shown, and base.In ends the entry chain.
    /// </summary>
    void SetBuildingState()
    {
        m_system_crops_building_list.Clear();
        // 처음 플레이에서는 last_state에 값이 없으니 처음에만 스킵 
        if (ObscuredPrefs.HasKey(CONST.Player_Perfs_Key_Last_Building_State + CONST.Player_Uid + guild_name))
        {
            m_system_crops_building_list = JsonConvert.DeserializeObject<Dictionary<string, APIClass.System_Corps_Building_List.Corps_Building_List>>(ObscuredPrefs.GetString(CONST.Player_Perfs_Key_Last_Building_State + CONST.Player_Uid + guild_name));
        }

        string spine_start_action_name;
        int before_level, present_level;
        foreach (var item in MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_List().corps_building_list.Keys)
        {
            before_level = (m_system_crops_building_list.Count == 0 ? 0 : m_system_crops_building_list[item].level);
            present_level = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Building_List().corps_building_list[item].level;
            if (CountStateLv(before_level) < CountStateLv(present_level))
            {
                spine_start_action_name = "LV" + CountStateLv(present_level) + "_start";
                ObscuredPrefs.SetString(item + CONST.Player_Uid + guild_name, spine_start_action_name);
                if (!ObscuredPrefs.HasKey(item + CONST.Player_Uid + guild_name + "last_state"))
                    ObscuredPrefs.SetInt(item + CONST.Player_Uid + guild_name + "last_state", CountStateLv(before_level));
            }
        }
        SaveBuildingInfo();
        EnteredPlaySpine();
        base.In();
    }

    /// <summary>
    /// Maps a level to its visual tier: 0 → 0, 1–3 → 1, 4–6 → 2, anything else → 3. For example 6 →
    /// 6/4+1 = 2 and 7 → 3.
    /// </summary>
    int CountStateLv(int level)
    {
        if (level == 0)
        {
            return 0;
        }
        else if (0 < level && level <= 6)
        {
            return level / 4 + 1;
        }
        return 3;
    }

    /// <summary>
    /// Back handler while zoomed: an open popup other than None or COMMON is closed first;
    /// otherwise the view zooms out.
    /// </summary>
    void OnBack()
    {
        if (MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPopPanelType != ENUM.PopPanelType.None && MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPopPanelType != ENUM.PopPanelType.COMMON)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPopPanelType);
        }
        else
        {
            ZoomOut();
        }
    }
}
