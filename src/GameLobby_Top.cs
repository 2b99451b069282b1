/*
 * Drives the lobby's top bar: the player's name, level, experience bar, VIP level, party power,
 * gold, gems and stamina, plus the shortcut buttons for missions, sign-in, purchases, limited
 * stages, the seven-day event and guild war. In() loads master data, sums the active party's
 * power, fills the labels and asks the server which buttons and red dots to show, and most of
 * those answers arrive later in callbacks. Between In and OnOut the panel is subscribed to
 * GameManager refresh events, so currency and level changes update the labels. OnOut hides and
 * fades the buttons and resets the counters and flags, and Out releases the master data listed in
 * resetList. Every button routes through one click handler that compares the clicked object
 * against each field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using APIClass;
using APIClass.Event_Purchase;
using APIClass.Event_Sevenday_Transaction;
using APIClass.System_Corps_War_City_List;
using APIClass.System_Corps_War_City_Status;
using CLASS;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using MasterClass;
using ElneRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class GameLobby_Top : GamePanel
{
    [Space(10)]
    [Header("玩家名稱Label")]
    public Text name_Text;
    [Header("戰鬥力Label")]
    public Text power_Text;
    /// <summary>
    /// Running total of the active party's power. GetPartyPower only adds to it and OnOut is the
    /// one place it goes back to zero, so each In counts on a prior OnOut having cleared it.
    /// </summary>
    private int main_power;
    [Header("玩家LV Label")]
    public Text lv_Text;
    [Header("玩家經驗值Label")]
    public Text exp_Text;
    [Header("玩家VIP Label")]
    public Text vip_Text;
    [Header("玩家金幣Label")]
    public Text gold_Text;
    [Header("玩家寶石Label")]
    public Text diamond_Text;
    [Header("玩家AP Label")]
    public Text stamina_Text;
    [Header("玩家AP Refill Timer Label")]
    public Text reChargeTime_Text;

    [Space(10)]
    [Header("PlayerInfo_Animation")]
    public Animation playerInfoAnimation;

    [Space(10)]
    [Header("游戲界面UI_Button")]
    public GameObject playerInfo_btn;
    public GameObject gold_btn;
    public GameObject diamond_btn;
    public GameObject stamina_btn;
    public GameObject infoClose_btn;
    public GameObject mission_btn;
    public GameObject login_btn;
    public GameObject firstpay_btn;
    public GameObject new_firstpay_btn;
    public GameObject guildBattle_btn;
    public Text newFirstPurchaseFakeTimeLeftText;
    /// <summary>
    /// Deadline, as a Unix-style timestamp, for the countdown on the new first-purchase button; it
    /// is saved per player in ObscuredPrefs so the countdown carries over between sessions.
    /// </summary>
    private int newFirstPurchaseFakeTimeLeft;
    public GameObject iap_btn;
    public GameObject top_btn;
    public GameObject reChargeTime_obj;
    public GameObject firstPayTip_obj;
    public GameObject blackMask_obj;

    public GameObject event_seven_days_btn;
    public Image titleWord_Image;

    /// <summary>
    /// Vip頭像Button
    /// </summary>
    public GameObject vipCollider;

    public Image exp_image;
    private Sequence firstPayTipSequence;

    /// <summary>
    /// Toggled by ShowUI: false means the next toggle plays the close clip, true means it plays the
    /// open clip.
    /// </summary>
    private bool isClose = false;
    public Text power_Title_Text;
    public GameObject event_stage_button;

    /// <summary>
    /// Read through on every access rather than cached, so each label refresh sees the latest
    /// player data from GameAPI.
    /// </summary>
    private APIClass.Player_Me.User_Data playerMeUserData
    {
        get
        {
            return GameAPI.Instance.GetPlayer_Me().user_data;
        }
    }

    private Dictionary<string, User_Level_Data> master_UserLevel;
    private Dictionary<string, UI_Activate_Data> master_UIActivate;
    private Area_Data master_Area;

    /// <summary>
    /// Unit ids of the active party; keeps the five-slot default when the player's party data has
    /// no entry for the party in use.
    /// </summary>
    private int[] main_party = new int[5];

    /// <summary>
    /// Number of cities with button status None counted by SetGuildBattleUI; a value of exactly 4
    /// switches the guild war button to its sign-up state and lets a click open the guild lobby.
    /// </summary>
    private int noneStatusCityCount = 0;
    /// <summary>
    /// Set by SetGuildBattleUI when the guild war button should lead into the guild lobby;
    /// OnClickFunction checks it before querying.
    /// </summary>
    private bool isShowGuildBattle = false;

    /// <summary>
    /// Tutorial event id; until EventManager reports it finished, In keeps the black mask over the
    /// top bar.
    /// </summary>
    private readonly string eventCheckPoint = "newbie005";

    /// <summary>
    /// Filled by each GetMaster_Data call in SetMasterData and handed back to ResetMasterData in
    /// Out, so the same tables that were loaded are the ones released.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

    /// <summary>
    /// Button handlers and localized captions are set once per component life, unlike the data
    /// refresh in In, which runs every time the panel opens.
    /// </summary>
    private void Start()
    {
        RegisterBtnEvent();
        SetUILocalizationLabel();
    }

    /// <summary>
    /// Ticks the new first-purchase countdown each frame; it does nothing while that button is
    /// hidden.
    /// </summary>
    private void Update()
    {
        CheckNewFirstPurchaseFakeTimeLeft();
    }

    /// <summary>
    /// 設置UI上的LocalizationLabel
    /// </summary>
    private void SetUILocalizationLabel()
    {
        // Each button's caption lives in a child object named "Btn_Text", so renaming that child
        // in the prefab breaks these lookups.
        Utility.GetComponent<Text>(mission_btn, "Btn_Text").text = Localization.GetString("016000053");
        Utility.GetComponent<Text>(login_btn, "Btn_Text").text = Localization.GetString("041000004");
        Utility.GetComponent<Text>(iap_btn, "Btn_Text").text = Localization.GetString("016000070");
        Utility.GetComponent<Text>(event_seven_days_btn, "Btn_Text").text = Localization.GetString("041000242");
        power_Title_Text.text = Localization.GetString("021000017");
        Utility.GetComponent<Text>(event_stage_button, "Btn_Text").text = Localization.GetString("041000119");
    }

    /// <summary>
    /// Puts the panel back to its closed state: the tip tween is finished and killed, the purchase
    /// and event buttons are hidden with alpha 0 so their LoadUI callbacks can fade them in again
    /// on the next In, the guild war sprite goes back to the default, and the GameManager handlers
    /// added in RegisterCallBack are removed.
    /// </summary>
    protected override void OnOut()
    {
        main_power = 0;
        isClose = false;

        // Kill(true) completes the tween before killing it, which ends the loop that
        // ShowFirstPayTip restarts from its own last callback.
        firstPayTipSequence.Kill(true);

        iap_btn.SetActive(false);
        event_stage_button.SetActive(false);
        firstpay_btn.SetActive(false);
        new_firstpay_btn.SetActive(false);

        newFirstPurchaseFakeTimeLeft = 0;
        noneStatusCityCount = 0;
        newFirstPurchaseFakeTimeLeftText.text = string.Empty;

        Utility.SetAlpha(firstpay_btn.transform, 0, null);
        Utility.SetAlpha(new_firstpay_btn.transform, 0, null);
        Utility.SetAlpha(event_stage_button.transform, 0, new List<string>{"Btn_Text"});

        Utility.GetComponent<Image>(guildBattle_btn, "Btn_Image").sprite = SpriteManager.Instance.LoadSprite("lobby_guild_war");

        UnRegisterCallBack();
    }

    /// <summary>
    /// Runs only when the player leaves the panel, so master data is released only then and not on
    /// every hide.
    /// </summary>
    public override void Out(UnityAction action)
    {
        //玩家手動離開這個介面時會去release master data
        CharacterStatManager.Instance.ResetMasterData();
        MasterDataManager.Instance.ResetMasterData(resetList);

        base.Out(action);
    }

    /// <summary>
    /// All buttons share OnClickFunction, which tells them apart by reference, so any new button
    /// must also get a branch there. The three Plus_Btn children are registered separately because
    /// they are their own click targets.
    /// </summary>
    private void RegisterBtnEvent()
    {
        EventListener.Get(playerInfo_btn).onClick = OnClickFunction;

        EventListener.Get(gold_btn).onClick = OnClickFunction;

        EventListener.Get(diamond_btn).onClick = OnClickFunction;

        EventListener.Get(stamina_btn).onClick = OnClickFunction;

        EventListener.Get(infoClose_btn).onClick = OnClickFunction;

        EventListener.Get(vipCollider).onClick = OnClickFunction;

        EventListener.Get(mission_btn).onClick = OnClickFunction;

        EventListener.Get(login_btn).onClick = OnClickFunction;

        EventListener.Get(firstpay_btn).onClick = OnClickFunction;

        EventListener.Get(new_firstpay_btn).onClick = OnClickFunction;

        EventListener.Get(guildBattle_btn).onClick = OnClickFunction;

        EventListener.Get(top_btn).onClick = OnClickFunction;

        EventListener.Get(iap_btn).onClick = OnClickFunction;

        EventListener.Get(event_seven_days_btn).onClick = OnClickFunction;

        EventListener.Get(Utility.GetGameObject(gold_btn, "Plus_Btn")).onClick = OnClickFunction;

        EventListener.Get(Utility.GetGameObject(diamond_btn, "Plus_Btn")).onClick = OnClickFunction;

        EventListener.Get(Utility.GetGameObject(stamina_btn, "Plus_Btn")).onClick = OnClickFunction;

        EventListener.Get(event_stage_button).onClick = OnClickFunction;
    }

    /// <summary>
    /// Must run before SetPlayerInfo and RefreshUI, since both index master_UserLevel, and before
    /// CheckGuildBattleButton, which reads master_UIActivate.
    /// </summary>
    private void SetMasterData()
    {
        master_Area = MasterDataManager.Instance.GetMaster_Data<Area_Data>(ENUM.MasterData.area_data, resetList);
        master_UserLevel = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, User_Level_Data>>(ENUM.MasterData.user_level_data, resetList);
        master_UIActivate = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(ENUM.MasterData.ui_activate_data, resetList);
    }

    /// <summary>
    /// Order matters: callbacks are hooked first so no refresh event is missed, master data and
    /// party power are loaded before SetPlayerInfo reads them, and the server-backed checks after
    /// that update their buttons only when their responses return.
    /// </summary>
    public override void In()
    {
        RegisterCallBack();

        SetMasterData();
        GetPartyPower();
        SetPlayerInfo();
        RefreshUI();

        CheckMissionRedPoint();
        CheckSignInRedPoint();
        CheckShowFirstPurchaseButton();
        CheckShowNewFirstPurchaseButton();

        CheckShowEventStageButton();
        CheckShowEventSevenDaysButton();

        CheckGuildBattleButton();

        // With the tutorial disabled the mask never shows; otherwise it blocks the bar until the
        // checkpoint event is finished.
        if(GameSettings.Instance.DisableTutorial)
        {
            blackMask_obj.SetActive(false);
        }
        else
        {
            blackMask_obj.SetActive(!EventManager.Instance.IsEventFinished(eventCheckPoint));
        }

        base.In();
    }

    /// <summary>
    /// Uses the same condition as CheckShowFirstPurchaseButton (event present and received_status
    /// not 2), so the looping tip plays only while that button is visible.
    /// </summary>
    protected override void OnIn()
    {
        if(GameAPI.Instance.GetEvent_First_Transaction() != null && GameAPI.Instance.GetEvent_First_Transaction().received_status != 2)
        {
            ShowFirstPayTip();
        }
    }

    /// <summary>
    /// 刷新一些有變動的UI
    /// </summary>
    private void RefreshUI()
    {
        // Redraws every label that a GameManager event can also change; the title sprite is set
        // here too and sized to its native pixels.
        RefreshQuartzLabel();

        RefreshGoldLabel();

        RefreshPlayerLevelLabel();

        RefreshPlayerExpLabel();

        RefreshStaminaLabel();

        RefreshPlayerNickNameLabel();

        titleWord_Image.sprite = SpriteManager.Instance.LoadSprite("title_lobby");
        titleWord_Image.SetNativeSize();
    }

    /// <summary>
    /// 設定玩家資訊
    /// </summary>
    private void SetPlayerInfo()
    {
        // Level, VIP and power are plain numbers; power shows main_power, so GetPartyPower has to
        // have run first.
        name_Text.text = DataManager.Instance.GetPlayerNickname();
        lv_Text.text = playerMeUserData.level.ToString();

        vip_Text.text = playerMeUserData.vip_level.ToString();

        power_Text.text = main_power.ToString();

        //玩家目前的exp/下一等級的經驗值 ex:5/15
        exp_Text.text = playerMeUserData.exp.ToString() + " / " + master_UserLevel[(playerMeUserData.level + 1).ToString()].exp;

        //公式:目前的exp/下一等級的總經驗值
        exp_image.fillAmount = (float)playerMeUserData.exp / playerMeUserData.next_exp;
    }

    /// <summary>
    /// 復原時間倒數刷新事件
    /// </summary>
    /// <param name="text"></param>
    private void OnStamina(string text)
    {
        if (reChargeTime_Text != null)
        {
            reChargeTime_Text.text = text;
        }
    }

    /// <summary>
    /// Assigning null drops every handler on onStamina, not only this panel's OnStamina.
    /// </summary>
    private void OnDisable()
    {
        GameManager.Instance.onStamina = null;
    }

    /// <summary>
    /// 設置顯示隊伍戰鬥力
    /// </summary>
    private void GetPartyPower()
    {
        GetMainParty();
        Player_Unit player_Unit = GameAPI.Instance.GetPlayer_Unit();

        for (int i = 0; i < main_party.Length; i++)
        {
            SetPartyPower(player_Unit, main_party[i].ToString());
        }
    }

    /// <summary>
    /// 取得主要隊伍的力量數值
    /// </summary>
    private void GetMainParty()
    {
        // Fetches party data twice; use_party picks which saved party counts, keyed by its number
        // as a string.
        Player_Party cloud_party_data = GameAPI.Instance.GetPlayer_Party();
        int use_party_value = GameAPI.Instance.GetPlayer_Party().use_party;
        if (cloud_party_data.party_data.ContainsKey(use_party_value.ToString()))
        {
            main_party = cloud_party_data.party_data[use_party_value.ToString()];
        }
    }

    /// <summary>
    /// 計算隊伍戰鬥力
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="key"></param>
    private void SetPartyPower(Player_Unit unit, string key)
    {
        if (unit.unit_data.ContainsKey(key))
        {
            this.main_power += CharacterStatManager.Instance.GetPower(key); //计算每个英雄的力量值 并且累加 GetPower=力量值
        }
    }

    /// <summary>
    /// 玩家個人訊息顯示開關
    /// </summary>
    private void ShowUI()
    {
        playerInfoAnimation.enabled = true;
        string clip = isClose ? "PlayerInfoOpen" : "PlayerInfoClose";
        isClose = !isClose;
        playerInfoAnimation.Play(clip, PlayMode.StopAll);
    }

    /// <summary>
    /// Loops forever: it clears the tip text, waits 2 s, scales in over 0.25 s, sets the bubble
    /// text, waits 2 s, scales out over 0.25 s and then calls itself again, about 4.5 s per cycle.
    /// It kills any running sequence first so only one loop exists.
    /// </summary>
    private void ShowFirstPayTip()
    {
        firstPayTipSequence.Kill(true);

        firstPayTipSequence = DOTween.Sequence();

        firstPayTipSequence.PrependCallback(() =>
        {
            Utility.GetComponent<Text>(firstPayTip_obj, "Tip_Text").text = string.Empty;
        }).AppendInterval(2f).Append(firstPayTip_obj.GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.OutBack)).AppendCallback(() =>
        {
            // Reads the last stage key of stage group "1" and its area; the bubble text itself
            // comes from the first-transaction event.
            var lastStageIndex = GameAPI.Instance.GetPlayer_Stage().stage_data["1"].stage.Keys.Last();
            string lastStageAreaId = master_Area.area_of_stage[lastStageIndex];
            Utility.GetComponent<Text>(firstPayTip_obj, "Tip_Text").text = Localization.GetString(GameAPI.Instance.GetEvent_First_Transaction().bubble_text);
        }).AppendInterval(2f).Append(firstPayTip_obj.GetComponent<RectTransform>().DOScale(new Vector3(0, 0, 1), 0.25f).SetEase(Ease.InBack)).AppendCallback(() =>
        {
            ShowFirstPayTip();
        });
    }

    /// <summary>
    /// 點擊事件處理func.
    /// </summary>
    /// <param name="btn"></param>
    private void OnClickFunction(GameObject btn)
    {
        if (playerInfoAnimation.isPlaying)
        {
            return;
        }

        if (btn.Equals(infoClose_btn))
        {
            AudioManager.Instance.PlayEffect("bat_ma_ju");
            ShowUI();
        }
        else if (btn.Equals(gold_btn) || btn.Equals(Utility.GetGameObject(gold_btn, "Plus_Btn")))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BuyGold);
        }
        else if (btn.Equals(diamond_btn) || btn.Equals(Utility.GetGameObject(diamond_btn, "Plus_Btn")))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // The IAP panel is told which tab to open (IAP here, Vip for the VIP avatar) through
            // SetPanelInfo before ShowPanel.
            PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.IAP, ENUM.PanelType.Main, new object[] { IAP_Main.Type.IAP });
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.IAP, 0);
        }
        else if (btn.Equals(stamina_btn) || btn.Equals(Utility.GetGameObject(stamina_btn, "Plus_Btn")))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BuyAp);
        }
        else if (btn.Equals(vipCollider))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.IAP, ENUM.PanelType.Main, new object[] { IAP_Main.Type.Vip });
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.IAP, 0);
        }
        else if (btn.Equals(playerInfo_btn) || btn.Equals(top_btn))
        {
            var loginData = GameAPI.Instance.GetLogin();
            GameManager.Instance.ShowPlayerInfoPanel(loginData.uid);
        }
        else if (btn.Equals(mission_btn))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Mission, 0);
        }
        else if (btn.Equals(login_btn))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.SignIn, 0);
        }
        else if (btn.Equals(firstpay_btn))
        {
            // The server call has to succeed before the panel opens; on failure the click does
            // nothing.
            GameAPI.Instance.Event_First_Transaction((isSuccess, errorCode, userData) =>
            {
                if (isSuccess)
                {
                    AudioManager.Instance.PlayEffect("sys_ui_con02");
                    PanelManager.Instance.ShowPanel(ENUM.GamePanelType.FirstPurchase, 0);
                }
            }, true);
        }
        else if (btn.Equals(new_firstpay_btn))
        {
            GameAPI.Instance.Event_Firstv2_Transaction((isSuccess, errorCode, userData) =>
            {
                if (isSuccess)
                {
                    AudioManager.Instance.PlayEffect("sys_ui_con02");
                    PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.NewFirstPurchase);
                }
            }, true);
        }
        else if (btn.Equals(iap_btn))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // The event IAP panel opens only if the refreshed list reports is_activity; otherwise
            // nothing visible happens after the sound.
            GameAPI.Instance.Event_Get_Iap_List((isSuccess, errorCode, userData) =>
            {
                if (isSuccess)
                {
                    if (GameAPI.Instance.GetEvent_Get_Iap_List().is_activity)
                    {
                        PanelManager.Instance.ShowPanel(ENUM.GamePanelType.EventIAP, 0);
                    }
                }
            }, true);
        }
        else if (btn.Equals(event_stage_button))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");

            // Opens the stage chooser if any event stage has not reached its end_at yet. If all
            // have ended, the button is hidden and a toast is shown instead.
            var stageDataExist = false;
            foreach (var item in GameAPI.Instance.GetPlayer_Event_Stage().stage_data.Keys)
            {
                if (Utility.GetTimestamp(DateTime.Now) <= GameAPI.Instance.GetPlayer_Event_Stage().stage_data[item].end_at)
                {
                    stageDataExist = true;
                    break;
                }
            }

            if (stageDataExist)
            {
                PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.ChoiceEventStage);
            }
            else
            {
                event_stage_button.SetActive(false);
                PanelManager.Instance.ShowToastMessage(Localization.GetString("041000120"), 1f);
            }
        }
        else if (btn.Equals(event_seven_days_btn))
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            GameAPI.Instance.Event_Get_Activity_Sevenday_List((isSuccess, errorCode, userData) =>
            {
                if (isSuccess)
                {
                    // Same deadline test as CheckShowEventSevenDaysButton, made on fresh server
                    // data, so an expired event does not open.
                    bool timesuccess = Utility.GetTimestamp(DateTime.Now) <= GameAPI.Instance.GetEvent_Get_Activity_Sevenday_List().activity_receiving_end_at;
                    if (timesuccess)
                    {
                        PanelManager.Instance.ShowPanel(ENUM.GamePanelType.EventSevenDays, 0);
                    }
                }
            }, true);
        }
        else if (btn.Equals(guildBattle_btn))
        {
            // The click sound is skipped while the guild war is counting or ongoing, the stages in
            // which SetGuildBattleUI greys the button.
            if (GameAPI.Instance.GetSystem_Corps_War_City_List().stage != (int)GameAPI.SystemStage.Count && GameAPI.Instance.GetSystem_Corps_War_City_List().stage != (int)GameAPI.SystemStage.Ongoing)
            {
                AudioManager.Instance.PlayEffect("sys_ui_con02");
            }

            // Players with no guild are sent to the guild list instead of the war flow.
            if (GameAPI.Instance.GetPlayer_Me().user_data.guild_name == string.Empty)
            {
                PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.ALLGuildList);
                return;
            }

            //進入報名頁面
            if (isShowGuildBattle || noneStatusCityCount == 4)
            {
                GameAPI.Instance.System_Corps_Query(ENUM.SearchType.SELF.ToString(), GameAPI.Instance.GetPlayer_Me().user_data.guild_name, OnSystem_Corps_Query);
            }
        }
    }

    /// <summary>
    /// 刷新玩家名稱Label
    /// </summary>
    public void RefreshPlayerNickNameLabel()
    {
        if (name_Text != null)
        {
            name_Text.text = DataManager.Instance.GetPlayerNickname();
        }
    }

    /// <summary>
    /// 刷新玩家Level Label
    /// </summary>
    public void RefreshPlayerLevelLabel()
    {
        if (lv_Text != null)
        {
            lv_Text.text = playerMeUserData.level.ToString();
        }
    }

    /// <summary>
    /// 刷新玩家經驗值Label
    /// </summary>
    public void RefreshPlayerExpLabel()
    {
        // Uses the master data total for both text and fill, so the bar reads exp over the next
        // level's requirement, for example 30 / 60 fills 0.5.
        int nowExpMax = master_UserLevel[(playerMeUserData.level + 1).ToString()].exp;

        if (exp_Text != null)
        {
            exp_Text.text = playerMeUserData.exp + " / " + nowExpMax;
        }

        if (exp_image != null)
        {
            exp_image.fillAmount = (float)playerMeUserData.exp / nowExpMax;
        }
    }

    /// <summary>
    /// 刷新玩家Qurtz Label
    /// </summary>
    public void RefreshQuartzLabel()
    {
        if (diamond_Text != null)
        {
            diamond_Text.text = DataManager.Instance.GetPlayerTotalQuartz().ToString();
        }
    }

    /// <summary>
    /// 刷新玩家AP Label
    /// </summary>
    public void RefreshStaminaLabel()
    {
        // Without the timer object this returns before the AP text as well, so the stamina label
        // stays unchanged.
        if (reChargeTime_obj == null)
        {
            return;
        }
        
        // AP above its cap is tinted with a different color than normal. Example: ap 120 with
        // ap_max 100 renders the 120 in the alternate color, followed by " / 100".
        string ApStringColor = playerMeUserData.ap > playerMeUserData.ap_max ? "#FF4500FF" : "#FFFFFFFF";

        if (stamina_Text != null)
        {
            stamina_Text.text = "<color=" + ApStringColor + ">" + playerMeUserData.ap + "</color>" + " / " + playerMeUserData.ap_max;
        }
        
        // The recharge timer shows only below the cap; at or above the cap it hides.
        if(playerMeUserData.ap < playerMeUserData.ap_max)
        {
            reChargeTime_obj.SetActive(true);
        }
        else
        {
            reChargeTime_obj.SetActive(false);
        }
        
    }

    /// <summary>
    /// 刷新玩家Gold Label
    /// </summary>
    public void RefreshGoldLabel()
    {
        if (gold_Text != null)
        {
            gold_Text.text = playerMeUserData.gold.ToString();
        }
    }

    /// <summary>
    /// 檢查是否顯示首購Button
    /// </summary>
    private void CheckShowFirstPurchaseButton()
    {
        var check = GameAPI.Instance.GetEvent_First_Transaction() != null && GameAPI.Instance.GetEvent_First_Transaction().received_status != 2;
        firstpay_btn.SetActive(check);
        if(check)
        {
            AssetBundleManager.Instance.LoadUI(GameAPI.Instance.GetEvent_First_Transaction().icon, Utility.GetComponent<RawImage>(firstpay_btn, "Btn_RawImage"), () =>
            {
                Utility.SetAlpha(firstpay_btn.transform, 1, null);
                Utility.GetComponent<Text>(firstpay_btn, "Btn_Text").text = Localization.GetString(GameAPI.Instance.GetEvent_First_Transaction().icon_text);
            });
        }
    }

    /// <summary>
    /// 檢查是否顯示新首購Button
    /// </summary>
    public void CheckShowNewFirstPurchaseButton()
    {
        var check = GameAPI.Instance.GetEvent_Firstv2_Transaction() != null && GameAPI.Instance.GetEvent_Firstv2_Transaction().view_status;
        new_firstpay_btn.SetActive(check);
        if (check)
        {
            SetNewFirstPurchaseFakeTimeLeft();
            AssetBundleManager.Instance.LoadUI(GameAPI.Instance.GetEvent_Firstv2_Transaction().icon, Utility.GetComponent<RawImage>(new_firstpay_btn, "Btn_RawImage"), () =>
            {
                Utility.SetAlpha(new_firstpay_btn.transform, 1, null);
                Utility.GetComponent<Text>(new_firstpay_btn, "Btn_Text").text = Localization.GetString(GameAPI.Instance.GetEvent_Firstv2_Transaction().icon_text);
            });
        }
    }

    /// <summary>
    /// The prefs key joins a fixed prefix with the player uid, so each account keeps its own
    /// deadline. A stored deadline that has already passed, or a missing one, is replaced by now
    /// plus activity_end_at, treating that field as a length of time. Example: now 1000 and
    /// activity_end_at 3600 store 4600.
    /// </summary>
    private void SetNewFirstPurchaseFakeTimeLeft()
    {
        var key = CONST.Player_Perfs_Key_New_First_Purchase_Fake_Time_Left + CONST.Player_Uid;
        if (ObscuredPrefs.HasKey(key))
        {
            newFirstPurchaseFakeTimeLeft = ObscuredPrefs.GetInt(key);
            if(Utility.GetTimestamp(DateTime.Now) >= newFirstPurchaseFakeTimeLeft)
            {
                newFirstPurchaseFakeTimeLeft = (int)(Utility.GetTimestamp(DateTime.Now) + GameAPI.Instance.GetEvent_Firstv2_Transaction().activity_end_at);
                ObscuredPrefs.SetInt(key, newFirstPurchaseFakeTimeLeft);
            }
        }
        else
        {
            newFirstPurchaseFakeTimeLeft = (int)(Utility.GetTimestamp(DateTime.Now) + GameAPI.Instance.GetEvent_Firstv2_Transaction().activity_end_at);
            ObscuredPrefs.SetInt(key, newFirstPurchaseFakeTimeLeft);
        }
    }

    /// <summary>
    /// 顯示或隱藏限時促銷活動Icon
    /// </summary>
    /// <param name="show"></param>
    public void ShowIapIcon(bool show)
    {
        if(iap_btn.activeSelf != show)
        {
            iap_btn.SetActive(show);
        }
    }

    /// <summary>
    /// 檢查任務的紅點是否顯示
    /// </summary>
    private void CheckMissionRedPoint()
    {
        // The red dot is a child named "RedPoint_Image"; the mission list is requested fresh and
        // the dot is updated when the reply arrives.
        GameObject missionRedPointObj = mission_btn.transform.Find("RedPoint_Image").gameObject;
        GameAPI.Instance.Mission_List((isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                foreach (string refreshType in GameAPI.Instance.GetMission_List().refresh_type.Keys)
                {
                    foreach (string missionId in GameAPI.Instance.GetMission_List().refresh_type[refreshType].mission_data.Keys)
                    {
                        // The first mission in any refresh type with status 1 turns the dot on,
                        // and the return ends the search. The dot is cleared only when no mission
                        // matches.
                        if (GameAPI.Instance.GetMission_List().refresh_type[refreshType].mission_data[missionId].status == 1)
                        {
                            if (!missionRedPointObj.activeSelf)
                            {
                                missionRedPointObj.SetActive(true);
                            }

                            return;
                        }
                    }
                }

                if (missionRedPointObj.activeSelf)
                {
                    missionRedPointObj.SetActive(false);
                }
            }
        }, true);
    }

    /// <summary>
    /// 檢查登入獎勵的紅點是否顯示
    /// </summary>
    private void CheckSignInRedPoint()
    {
        GameObject signInRedPointObj = login_btn.transform.Find("RedPoint_Image").gameObject;
        // The dot shows while today's sign-in has not been done and hides once today_sign_in is
        // true.
        if (GameAPI.Instance.GetEvent_Get_Sign_In_Form().daily_reward_data.today_sign_in)
        {
            if (signInRedPointObj.activeSelf)
            {
                signInRedPointObj.SetActive(false);
            }
        }
        else
        {
            if (!signInRedPointObj.activeSelf)
            {
                signInRedPointObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 檢查限時關卡按鈕是否顯示
    /// </summary>
    private void CheckShowEventStageButton()
    {
        GameAPI.Instance.Player_Event_Stage((isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                // The button shows only when at least one event stage exists; it becomes visible
                // at alpha 1 once its lobby icon has loaded.
                var check = GameAPI.Instance.GetPlayer_Event_Stage().stage_data.Count > 0;
                event_stage_button.SetActive(check);
                if(check)
                {
                    AssetBundleManager.Instance.LoadUI(GameAPI.Instance.GetPlayer_Event_Stage().lobby_event_stage_icon_name, Utility.GetComponent<RawImage>(event_stage_button, "Btn_RawImage"), () =>
                    {
                        Utility.SetAlpha(event_stage_button.transform, 1, new List<string> { "Btn_Text" });
                    });
                }
            }
        }, true);
    }

    /// <summary>
    /// 檢查七日免費加碼活動按鈕是否顯示
    /// </summary>
    private void CheckShowEventSevenDaysButton()
    {
        GameAPI.Instance.Event_Get_Activity_Sevenday_List((isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                // The button shows until activity_receiving_end_at. Its red dot follows the spot
                // list's sevenday flag, left as is when there is no spot list.
                bool timesuccess = Utility.GetTimestamp(DateTime.Now) <= GameAPI.Instance.GetEvent_Get_Activity_Sevenday_List().activity_receiving_end_at;
                event_seven_days_btn.SetActive(timesuccess);
                if (timesuccess && GameAPI.Instance.GetSystem_Spot_List() != null)
                {
                    event_seven_days_btn.transform.Find("RedPoint_Image").gameObject.SetActive(GameAPI.Instance.GetSystem_Spot_List().spot_list.sevenday);
                }
            }
        }, true);
    }

    /// <summary>
    /// 檢查公會戰按鈕是否顯示
    /// </summary>
    private void CheckGuildBattleButton()
    {     
        // With a guild, the city list is requested and SetGuildBattleUI sets the button once it
        // arrives. Without one, the button gets a fixed prompt and grey tint and shows only from
        // the level in master_UIActivate row "1".
        if(GameAPI.Instance.GetPlayer_Me().user_data.guild_name != string.Empty) //有加公會
        {
            GameAPI.Instance.System_Corps_War_City_List(OnSystem_Corps_War_City_List);
        }
        else   //沒加公會
        {
            Utility.GetComponent<Text>(guildBattle_btn, "Btn_Text").text = "加入公會\n參加公會戰";
            Utility.GetComponent<Image>(guildBattle_btn, "Btn_Image").color = Color.gray;

            guildBattle_btn.SetActive(GameAPI.Instance.GetPlayer_Me().user_data.level >= master_UIActivate["1"].act_lv);    //ui_activity.act_lv等級開放
        }
    }

    /// <summary>
    /// 向伺服器請求公會戰資料
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="errorCode"></param>
    /// <param name="userData"></param>
    private void OnSystem_Corps_Query(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.GuildLobby, new object[] { (int)PopGuildLobby.Type.GuildComuunity });  //進入顯示公會大廳公告
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.GuildLobby);
        }
    }

    /// <summary>
    /// Only a successful city list reply updates the button; on failure it keeps its previous
    /// state.
    /// </summary>
    private void OnSystem_Corps_War_City_List(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            SetGuildBattleUI();
        }
    }

    //設置公會戰按鈕
    public void SetGuildBattleUI()
    {
        guildBattle_btn.SetActive(true);
        guildBattle_btn.GetComponent<ButtonScale>().enabled = true;
        // Reset before the city count so counts and an earlier update's flag do not carry over
        // across calls.
        noneStatusCityCount = 0;
        isShowGuildBattle = false;

        // In both greyed stages isShowGuildBattle is still set, which keeps clicks routed to the
        // guild query.
        if (GameAPI.Instance.GetSystem_Corps_War_City_List().stage == (int)GameAPI.SystemStage.Ongoing)    //是否為正在進行中
        {
            isShowGuildBattle = true;
            Utility.GetComponent<Text>(guildBattle_btn, "Btn_Text").text = Localization.GetString("024000421");
            Utility.GetComponent<Image>(guildBattle_btn, "Btn_Image").color = Color.gray;
            guildBattle_btn.GetComponent<ButtonScale>().enabled = false;
            return;
        }

        if (GameAPI.Instance.GetSystem_Corps_War_City_List().stage == (int)GameAPI.SystemStage.Count)
        {
            isShowGuildBattle = true;
            Utility.GetComponent<Text>(guildBattle_btn, "Btn_Text").text = Localization.GetString("024000420");
            Utility.GetComponent<Image>(guildBattle_btn, "Btn_Image").color = Color.gray;
            guildBattle_btn.GetComponent<ButtonScale>().enabled = false;
            return;
        }

        if (GameAPI.Instance.GetSystem_Corps_War_City_List().corps_war_apply_status == 0)           //玩家公會戰狀態(0~不在報名時程,1~在報名時程)
        {
            isShowGuildBattle = true;
            guildBattle_btn.SetActive(true);
            Utility.GetComponent<Text>(guildBattle_btn, "Btn_Text").text = Localization.GetString("024000418");
        }
        else if (GameAPI.Instance.GetSystem_Corps_War_City_List().corps_war_apply_status == 1)      //公會戰狀態(0~不在報名時程,1~在報名時程)
        {
            // Counts None cities until the first Apply or Dissolution city, where it stops.
            // Example: statuses None, Apply, None count 1 with the flag set, which gives the
            // sign-up sprite; four None cities count 4, which gives the default sprite.
            for (int i = 0; i < GameAPI.Instance.GetSystem_Corps_War_City_List().corps_city_list.Count; i++)
            {
                if (GameAPI.Instance.GetSystem_Corps_War_City_List().corps_city_list.Values.ElementAt(i).button_status == (int)SystemCorpsWarCityListButtonStatus.None)
                {
                    noneStatusCityCount++;
                }
                else if (GameAPI.Instance.GetSystem_Corps_War_City_List().corps_city_list.Values.ElementAt(i).button_status == (int)SystemCorpsWarCityListButtonStatus.Apply || GameAPI.Instance.GetSystem_Corps_War_City_List().corps_city_list.Values.ElementAt(i).button_status == (int)SystemCorpsWarCityListButtonStatus.Dissolution)
                {
                    isShowGuildBattle = true;
                    break;
                }
            }

            // A count of 4 wins over the flag, and a count above 4 with no flag hides the button.
            // Any apply_status other than 0 or 1 leaves the button active with its earlier text
            // and sprite.
            if (isShowGuildBattle && noneStatusCityCount < 4)
            {
                guildBattle_btn.SetActive(true);
                Utility.GetComponent<Image>(guildBattle_btn, "Btn_Image").sprite = SpriteManager.Instance.LoadSprite("lobby_guild_war_Sign");
                Utility.GetComponent<Text>(guildBattle_btn, "Btn_Text").text = Localization.GetString("024000421");
            }
            else if (noneStatusCityCount == 4)
            {
                guildBattle_btn.SetActive(true);
                Utility.GetComponent<Image>(guildBattle_btn, "Btn_Image").sprite = SpriteManager.Instance.LoadSprite("lobby_guild_war");
                Utility.GetComponent<Text>(guildBattle_btn, "Btn_Text").text = Localization.GetString("024000418");
            }
            else
            {
                guildBattle_btn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 強制開關關卡按鈕
    /// </summary>
    /// <param name="set_btn_active"></param>
    public void ForceSetStageButton(bool set_btn_active)
    {
        float set_alpha = set_btn_active ? 1 : 0;
        event_stage_button.SetActive(set_btn_active);
        Utility.SetAlpha(event_stage_button.transform, set_alpha, new List<string> { "Btn_Text" });
    }

    /// <summary>
    /// 開關限時關卡按鈕的紅點顯示
    /// </summary>
    /// <param name="set_active"></param>
    public void SetEventStageBtnRedPoint(bool set_active)
    {
        event_stage_button.transform.Find("RedPoint_Image").gameObject.SetActive(set_active);
    }

    /// <summary>
    /// 檢查新首購的倒數計時時間
    /// </summary>
    private void CheckNewFirstPurchaseFakeTimeLeft()
    {
        if (new_firstpay_btn.gameObject.activeSelf)
        {
            TimeLeftInfo newFirstPurchaseTimeLeftInfo = GameManager.Instance.CheckTimeLeft(newFirstPurchaseFakeTimeLeft, true);
            if (newFirstPurchaseTimeLeftInfo.timeOut)
            {
                newFirstPurchaseFakeTimeLeft = (int)(Utility.GetTimestamp(DateTime.Now) + GameAPI.Instance.GetEvent_Firstv2_Transaction().activity_end_at);
                ObscuredPrefs.SetInt(CONST.Player_Perfs_Key_New_First_Purchase_Fake_Time_Left + CONST.Player_Uid, newFirstPurchaseFakeTimeLeft);
            }
            else
            {
                newFirstPurchaseFakeTimeLeftText.text = newFirstPurchaseTimeLeftInfo.displayString;
            }
        }
    }

    /// <summary>
    /// 連接事件
    /// </summary>
    private void RegisterCallBack()
    {
        GameManager.Instance.onQuartzRefresh += RefreshQuartzLabel; //檢查是否有Quartz數量的變化,如果有則刷新quartz label
        GameManager.Instance.onGoldRefresh += RefreshGoldLabel;//檢查是否有gold數量的變化,如果有則刷新gold label
        GameManager.Instance.onPlayerLevelRefresh += RefreshPlayerLevelLabel;//檢查是否有player level數量的變化,如果有則刷新level label
        GameManager.Instance.onPlayerExpRefresh += RefreshPlayerExpLabel;//檢查是否有player exp數量的變化,如果有則刷新exp label
        GameManager.Instance.onApRefresh += RefreshStaminaLabel;//檢查是否有stamina(ap)數量的變化,如果有則刷新stamina label
        GameManager.Instance.onStamina += OnStamina;
    }

    /// <summary>
    /// 取消連結事件
    /// </summary>
    private void UnRegisterCallBack()
    {
        GameManager.Instance.onQuartzRefresh -= RefreshQuartzLabel;       //檢查是否有Quartz數量的變化,如果有則刷新quartz label
        GameManager.Instance.onGoldRefresh -= RefreshGoldLabel;           //檢查是否有gold數量的變化,如果有則刷新gold label
        GameManager.Instance.onPlayerLevelRefresh -= RefreshPlayerLevelLabel; //檢查是否有player level數量的變化,如果有則刷新level label
        GameManager.Instance.onPlayerExpRefresh -= RefreshPlayerExpLabel;   //檢查是否有player exp數量的變化,如果有則刷新exp label
        GameManager.Instance.onApRefresh -= RefreshStaminaLabel;          //檢查是否有stamina(ap)數量的變化,如果有則刷新stamina label
        GameManager.Instance.onStamina -= OnStamina;
    }
}
