/*
 * Runs the popup shown before entering a stage. It shows the stage's stars, rank, description, SSS
 * reward, boss art, AP cost, drop items and sweep controls, and handles sweeping, entering the
 * stage and buying sweep refreshes. SetInfo must run first: it loads the master tables into
 * fields, and those fields register in m_ResetList. It then takes the stage key and calls
 * CalculateVariable, which caches the player and stage state that every Set* method and the click
 * handler read. OnIn then spawns pooled drop items. OnOut returns the pooled items and clears the
 * sprites, and Out releases the master tables.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElneRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameCore;



public class Popup_EnterStageConfirm : GamePanel {
	#region UI Bind Variable Define Begin
	public GameObject closeBtnObj;
	public Image[] starImageArray;
	public Text stageNameLabel;
	public Text chapterNameLabel;
	public Image[] rankImageArray;
	public Text stageDescriptionLabel;
	public GameObject sssRewardItemObj;
	public GameObject sweepRemainingTimesObj;
	public GameObject sweepOnceBtnObj;
	public GameObject sweepMultipleBtnObj;
	public GameObject enterStageBtnObj;
	public GameObject apCostObj;
	public GameObject leftArrowObj;
	public GameObject rightArrowObj;
	public GameObject helpBtnObj;
	public GameObject rankObj;
	public GameObject ruleRestrictionBtnObj;
	public GameObject sweepBtnNodeObj;
	public GameObject refreshSweepTimesBtnObj;
	public GameObject alreadyReceiveObj;
	public RawImage leftCharacterRawImage;
	public RawImage leftCharacterNameRawImage;
	public Text leftCharacterDescriptionText;
	public GameObject itemObj;
	public GameObject itemLayoutObj;
	public UnityEngine.UI.Extensions.ScrollSnap scrollSnap;
	public Text SSSReward_Title_Text;
	public Text attachment_Text;
	#endregion UI Bind Variable Define End

	#region Variable Define Begin
	private const int MAX_STAGE_STAR_COUNT = 3;

	private string stageKey;
	private MasterClass.Stage_Data stageData;
	private bool stageArriveThreeStar;

	private int openSweepThreeTimesVipLimit;
	private int openSweepTenTimesVipLimit;
	private int playerVipLv;
	private int playerSweepRefreshTimes;
	private int playerSweepTimes;
	private int playerSweepRefreshMaxTimes;
	private int stageSweepMaxTimes;
	/// <summary>
	/// Pool tag for the row containers that group drop items; OnOut despawns these under the same
	/// tag.
	/// </summary>
	private readonly string ITEM_LAYOUT_OBJ_TAG = "EnterStageConfirm_ITEM_LAYOUT_OBJ_TAGTAG";
	private readonly string ITEM_OBJ_TAG = "EnterStageConfirm_ITEM_OBJ_TAG";
	/// <summary>
	/// Drop items per row; a new layout is spawned each time this many qualifying drops have been
	/// placed.
	/// </summary>
	private readonly int MAX_ITEM_AMOUNT_IN_ONE_GROUP = 4;
	/// <summary>
	/// Holds every layout and item spawned by CreateAttachmentAndSetInfo, so OnOut can hand exactly
	/// those back to the pool.
	/// </summary>
	private List<GameObject> m_ItemLayoutObjList = new List<GameObject>();
	private List<GameObject> m_ItemObjList = new List<GameObject>();
	private ENUM.AreaType areaType;
	private bool isEventStage;
	private bool isDailyStage;
	/// <summary>
	/// Filled by each GetMaster_Data call in SetMasterData, then passed to ResetMasterData in Out.
	/// </summary>
	private List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

	private int playerAp { // 玩家体力
		get {
			return GameAPI.Instance.GetPlayer_Me().user_data.ap;
		}
	}

	/// <summary>
	/// Normal-area and event stages always report the full max sweep count; other stages subtract
	/// sweeps already used. For example, a max of 10 with 3 used gives 7.
	/// </summary>
	private int stageSweepRemainingTimes { // 扫荡的剩余次数
		get {
			var remainingTimes = (DataManager.Instance.GetStageAreaType(stageKey) == ENUM.AreaType.Normal || GameManager.Instance.IsEventStage(stageKey))
								 ? DataManager.Instance.GetStageMaxSweepCount(stageKey)
								 : DataManager.Instance.GetStageMaxSweepCount(stageKey) - DataManager.Instance.GetStageAreadySweepTimes(stageKey);
			return remainingTimes;
		}
	}

	MasterClass.Area_Data m_AreaData;
	Dictionary<string, MasterClass.Stage_Data> m_StageData;
	Dictionary<string, MasterClass.Stage_Drop_Data> m_StageDropData;
	Dictionary<string, MasterClass.Vip_Data> m_VipData;
	Dictionary<string, MasterClass.Item_Data> m_ItemData;
	Dictionary<string, MasterClass.Character_Data> m_CharacterData;

	#endregion Variable Define End

	#region Unity Function

	protected override void OnOut ()
	{
		// Clears only the first MAX_STAGE_STAR_COUNT stars; SetStars fills exactly those indexes.
		for(int i=0;i<MAX_STAGE_STAR_COUNT;i++) {
			starImageArray[i].sprite = null;
		}
		for(int i=0;i<rankImageArray.Length;i++) {
			rankImageArray[i].sprite = null;
		}
		GameManager.Instance.SetTextureNull(true, new RawImage[]{ leftCharacterRawImage, leftCharacterNameRawImage });
		PoolManager.Instance.DespawnList (ITEM_OBJ_TAG, m_ItemObjList);
		PoolManager.Instance.DespawnList (ITEM_LAYOUT_OBJ_TAG, m_ItemLayoutObjList);
	}

	public override void Out (UnityAction action)
	{
		// Releases the master tables this panel registered before the base close runs the OnOut
		// cleanup.
		MasterDataManager.Instance.ResetMasterData (m_ResetList);
		base.Out (action);
	}

	void Awake() {
		RegisterBtnsEvent ();
		SetUILocalizationLabel();
	}
	
	void SetUILocalizationLabel() {
		Utility.GetComponent<Text>(sweepRemainingTimesObj, "Title_Text").text = Localization.GetString("027000011");
		Utility.GetComponent<Text>(sweepOnceBtnObj, "Text").text = Localization.GetString("010000046");
		Utility.GetComponent<Text>(enterStageBtnObj, "Text").text = Localization.GetString("010000055");
		Utility.GetComponent<Text>(apCostObj, "Title_Text").text = Localization.GetString("010000054");
		Utility.GetComponent<Text>(refreshSweepTimesBtnObj, "Text").text = Localization.GetString("010000056");
		SSSReward_Title_Text.text = Localization.GetString("010000053");
		attachment_Text.text = Localization.GetString("010000052");
	}
	
	void RegisterBtnsEvent() {
		EventListener.Get(closeBtnObj).onClick = OnClickFunction;
		EventListener.Get(sweepOnceBtnObj).onClick = OnClickFunction;
		EventListener.Get(sweepMultipleBtnObj).onClick = OnClickFunction;
		EventListener.Get(enterStageBtnObj).onClick = OnClickFunction;
		EventListener.Get(leftArrowObj).onClick = OnClickFunction;
		EventListener.Get(rightArrowObj).onClick = OnClickFunction;
		EventListener.Get(refreshSweepTimesBtnObj).onClick = OnClickFunction;
	}
	
	public void OnClickFunction(GameObject clickedObj) {
		if(clickedObj == closeBtnObj) { // 点击关闭
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.EnterStageConfirm);

		} else if(clickedObj == sweepOnceBtnObj) { // 点击扫荡一次
			AudioManager.Instance.PlayEffect("sys_ui_con02");

			// A result of -1 is treated as an error and simply closes the popup; any other value
			// is the count sent to the sweep request.
			var sweepCount = DataManager.Instance.GetPlayerCouldSweepCount(stageKey, 1);
			if(sweepCount == -1) { // 则说明有问题
				PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.EnterStageConfirm);
				return ;
			}

			GameManager.Instance.Player_Stage_sweep(stageKey, sweepCount, () => {
				PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.StageSweepResult, stageKey, 1);
				PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.StageSweepResult);
			});
			// Only Elite stages have a per-stage sweep allowance shown on screen, so only they
			// recalculate the sweep UI here.
			if(areaType == ENUM.AreaType.Elite) {
				RefreshSweepUI();
			}

		} else if(clickedObj == sweepMultipleBtnObj) { // 点击扫荡多次(vip等级>=限制等级才可以)
			AudioManager.Instance.PlayEffect("sys_ui_con02");

			// Normal areas are gated by the ten-sweep VIP level and all other areas by the
			// three-sweep level. The toast shows that level and the stage's max sweep count.
			if(areaType == ENUM.AreaType.Normal) {
				if(this.playerVipLv < openSweepTenTimesVipLimit) {
					PanelManager.Instance.ShowToastMessage(string.Format(Localization.GetString("010000044"), openSweepTenTimesVipLimit, DataManager.Instance.GetStageMaxSweepCount(stageKey)), 1f);
					return ;
				}
			}
			else {
				if(this.playerVipLv < openSweepThreeTimesVipLimit) {
					PanelManager.Instance.ShowToastMessage(string.Format(Localization.GetString("010000044"), openSweepThreeTimesVipLimit, DataManager.Instance.GetStageMaxSweepCount(stageKey)), 1f);
					return ;
				}
			}

			// Asks for the stage's full max sweep count. The result-panel callback also passes
			// that max, not the returned sweepCount.
			var sweepCount = DataManager.Instance.GetPlayerCouldSweepCount(stageKey, DataManager.Instance.GetStageMaxSweepCount(stageKey));
			if(sweepCount == -1) { // 则说明有问题
				PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.EnterStageConfirm);
				return ;
			}

			GameManager.Instance.Player_Stage_sweep(stageKey, sweepCount, () => {
				PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.StageSweepResult, stageKey, DataManager.Instance.GetStageMaxSweepCount(stageKey));
				PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.StageSweepResult);
			});
			if(areaType == ENUM.AreaType.Elite) {
				RefreshSweepUI();
			}

		} else if(clickedObj == enterStageBtnObj) { // 点击出征	
			AudioManager.Instance.PlayEffect("sys_ui_con02");

			// A daily stage that the player stage record marks as finished cannot be entered
			// again; the toast ends the click.
			if(this.isDailyStage) {
				var dailyStageId = GameAPI.Instance.GetPlayer_Stage().deep_id;
				if(GameAPI.Instance.GetPlayer_Stage().stage_data.ContainsKey(dailyStageId) && GameAPI.Instance.GetPlayer_Stage().stage_data[dailyStageId].stage.ContainsKey(stageKey)) {
					// A stage missing from the daily record is not finished yet.
					if(GameAPI.Instance.GetPlayer_Stage().stage_data[dailyStageId].stage[stageKey].is_finished) {
						PanelManager.Instance.ShowToastMessage(Localization.GetString("805020212"), 1f);
						return ;
					}
				}
			}

			// 检查体力是否充足
			if(this.playerAp < DataManager.Instance.GetStageApCost(stageKey)) { // 弹出buyAp弹框
				PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BuyAp);
			} else {
				// An Elite stage whose sweep count has reached its max blocks entry. The toast
				// differs only by whether buy refreshes remain, and neither path opens the refresh
				// dialog.
				if(areaType == ENUM.AreaType.Elite && this.playerSweepTimes >= stageSweepMaxTimes) {
					if(playerSweepRefreshTimes >= playerSweepRefreshMaxTimes) {
						PanelManager.Instance.ShowToastMessage(Localization.GetString("015000066"), 1f);
						return ;
					}
					else {
						PanelManager.Instance.ShowToastMessage(Localization.GetString("015000067"), 1f);
						return ;
					}
				}
				// 展示请求好友列表
				PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.EnterStageConfirm);
				// The popup closes first, then the friend support panel gets the stage key, so the
				// stage selection carries through to that step.
				PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.SelectedFriendSupport, stageKey);
				PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.SelectedFriendSupport);
			}

		} else if(clickedObj == refreshSweepTimesBtnObj) { // 点击刷新精英10次[刷新按钮]
			if(playerSweepRefreshTimes >= playerSweepRefreshMaxTimes) {
				PanelManager.Instance.ShowToastMessage(Localization.GetString("015000066"), 1f);
				return ;
			}

			// The cost rises 5 per refresh already bought, starting at 30. For example, 2 prior
			// refreshes give 2*5+30 = 40.
			var quartzCost = playerSweepRefreshTimes * 5 + 30;
			// The quartz total is read once when the dialog opens; the confirm lambda compares
			// against this captured value.
			var playerQuartz = DataManager.Instance.GetPlayerTotalQuartz();
			var message = string.Format(Localization.GetString("015000068"), "<color=#60fdfbff>"+quartzCost+"</color>");
			UnityAction cancelAction = () => {
				AudioManager.Instance.PlayEffect("sys_ui_clo");
			};
			UnityAction confirmAction = () => {
				AudioManager.Instance.PlayEffect("sys_ui_con02");
				if(playerQuartz >= quartzCost) {
					GameAPI.Instance.Player_Stage_Charge_Sweep_Count(stageKey, (bool isSuccess, int errorCode, object userData) => {
						if(isSuccess) {
							// Copies the server's new sweep counters into the local stage record
							// before CalculateVariable re-reads them from there, so the order of
							// these lines matters.
							DataManager.Instance.GetPlayerStageData(stageKey).sweep_count = GameAPI.Instance.GetPlayer_Stage_Charge_Sweep_Count().sweep_count;
							DataManager.Instance.GetPlayerStageData(stageKey).charge_sweep_count = GameAPI.Instance.GetPlayer_Stage_Charge_Sweep_Count().charge_sweep_count;
							CalculateVariable(stageKey);
							SetSweep();
						}
						else {
							// 如果失败, user_status上的已购买的状态值也要刷新
							GameAPI.Instance.Player_Vip_Status((bool isSuccess2, int errorCode2, object userData2) => {
								if(isSuccess2) {
									playerSweepRefreshMaxTimes = GameAPI.Instance.GetPlayer_Vip_Status().vip_status.max_buy_elite_stage_count;
								}
							}, true, null);
						}
					}, true, null);
				}
				else {
					PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("810000002"), MessageType.GotoBuyQuartz);
				}
			};
			PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), message, confirmAction, cancelAction);
		}
	}

	// 子类复写这个方法, 根据需要对panel进行init 
	public override void SetInfo(params object[] _data) {
		// Must run before ResetEnterPopupStageUI, because CalculateVariable indexes m_StageData
		// and scans m_VipData.
		SetMasterData();

		this.stageKey			= (string)_data[0];
		ResetEnterPopupStageUI(stageKey);
	}

	void SetMasterData() {
		m_AreaData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data, m_ResetList);
		m_StageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>> (ENUM.MasterData.stage_data, m_ResetList);
		m_StageDropData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Drop_Data>>(ENUM.MasterData.stage_drop_data, m_ResetList);
		m_VipData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Vip_Data>>(ENUM.MasterData.vip_data, m_ResetList);
		m_ItemData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data, m_ResetList);
		m_CharacterData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data, m_ResetList);
	}

	public void ResetEnterPopupStageUI(string _stageKey) {
		// CalculateVariable must come first; every Set* call below reads the stageData, areaType,
		// VIP and sweep fields it fills.
		CalculateVariable(_stageKey);
		SetMainTitle();
		SetStageDescription();
		SetSSSReward();
		SetExtraAddition();
		SetSweep();
		SetApCost();
		SetLeftCharacter();
	}

	protected override void OnIn ()
	{
		// Drop items are built on OnIn from stageData, so SetInfo has to have run before the panel
		// comes in.
		CreateAttachmentAndSetInfo ();
		StartCoroutine (ResetScrollView ());
	}

	IEnumerator ResetScrollView()
	{
		// Waits two frames so the page change runs after the newly spawned layouts have gone
		// through frame updates, then snaps to the first page.
		yield return null;
		yield return null;
		this.scrollSnap.ChangePage (0);
	}

	// 刷新扫荡UI
	public void RefreshSweepUI() {
		CalculateVariable(stageKey);
		SetSweep();
	}

	#endregion Unity Function
	
	#region Custom Function
	// 计算不变的变量
	private void CalculateVariable(string _stageKey) {
		this.stageKey				 	= _stageKey;
		this.isEventStage				= GameManager.Instance.IsEventStage(this.stageKey);
		this.isDailyStage				= GameManager.Instance.IsDailyStage(stageKey);

		var playerMe = GameAPI.Instance.GetPlayer_Me();
		// For event stages these two counters are not re-read and keep whatever values they held
		// before.
		if(!this.isEventStage) {
			var stageData 				= DataManager.Instance.GetPlayerStageData(stageKey);
			playerSweepRefreshTimes		= stageData.charge_sweep_count;
			playerSweepTimes			= stageData.sweep_count;
		}

		// Reset to -1 as a "not found" marker for the loop below. If no VIP row qualifies, the
		// limit stays -1, and every VIP level passes the >= checks.
		this.openSweepThreeTimesVipLimit = -1; // 开通3次扫荡需要的vip等级
		this.openSweepTenTimesVipLimit = -1; // 开通10次扫荡需要的vip等级
		this.stageSweepMaxTimes		= DataManager.Instance.GetStageMaxSweepCount(stageKey);
		this.stageData				= m_StageData[stageKey];
		this.stageArriveThreeStar	= DataManager.Instance.GetStageStarCount(stageKey) == MAX_STAGE_STAR_COUNT ? true : false; 
		this.playerVipLv			= playerMe.user_data.vip_level; // 玩家vip信息
		this.areaType				= DataManager.Instance.GetStageAreaType(stageKey); // 区分区域类型
		this.playerSweepRefreshMaxTimes		= GameAPI.Instance.GetPlayer_Vip_Status().vip_status.max_buy_elite_stage_count;

		// 获取vip数据
		foreach(var key in m_VipData.Keys) {
			// Takes the first matching key in the dictionary's enumeration order, parsed by
			// Utility.LoadInt.
			if(m_VipData[key].stage_sweep_10 && this.openSweepTenTimesVipLimit == -1) {
				this.openSweepTenTimesVipLimit = Utility.LoadInt(key);
			}
			if(m_VipData[key].stage_sweep_10 && this.openSweepThreeTimesVipLimit == -1) {
				this.openSweepThreeTimesVipLimit = Utility.LoadInt(key);
			}
		}
	}

	// 获取改地图Area中所有的可以直接扫荡的关卡
	private string[] GetCanSweepStagesArrayInThisChap(string _stageId) {
		// Gathers every stage in the same area whose star count equals MAX_STAGE_STAR_COUNT.
		// Returns null, not an empty array, when none qualify.
		var areaId 			= m_AreaData.area_of_stage[_stageId];
		var stages 			= new List<string>();
		string[] stagesArray = null;
		foreach(var key in m_AreaData.area[areaId].stages.Keys) {
			if(DataManager.Instance.GetStageStarCount(key) == MAX_STAGE_STAR_COUNT) {
				stages.Add(key);
			}
		}
		if(stages.Count > 0) {
			stagesArray = new string[stages.Count];
			stagesArray = stages.ToArray();
		}
		return stagesArray;
	}

	// 设置左边角色信息
	private void SetLeftCharacter() {
		// The boss image and the name image are shown only when boss_img passes StringCheck. Each
		// image's alpha is set to 1 once its asynchronous load completes.
		leftCharacterRawImage.gameObject.SetActive(Utility.StringCheck(stageData.boss_img));
		leftCharacterNameRawImage.gameObject.SetActive(Utility.StringCheck(stageData.boss_img));
		if(Utility.StringCheck(stageData.boss_img)) {
			AssetBundleManager.Instance.LoadCharacter(stageData.boss_img, leftCharacterRawImage, () => {
				Utility.SetAlpha(leftCharacterRawImage.transform, 1f);
			});
			AssetBundleManager.Instance.LoadCharacterName(stageData.boss_img, leftCharacterNameRawImage, () => {
				leftCharacterNameRawImage.SetNativeSize();
				Utility.SetAlpha(leftCharacterNameRawImage.transform, 1f);
			});
		}

		// The description's parent container is hidden as a whole when there is no boss_info key,
		// so an empty box is never shown.
		leftCharacterDescriptionText.transform.parent.gameObject.SetActive(Utility.StringCheck(stageData.boss_info));
		if(Utility.StringCheck(stageData.boss_info)) {
			leftCharacterDescriptionText.text = Localization.GetString(stageData.boss_info);
		}
	}

	// 设置体力花费
	private void SetApCost() {
		Utility.GetComponent<Text>(apCostObj, "Sushi/Cost_Text").text = this.stageData.ap_cost.ToString();
	}

	// 设置扫荡信息
	private void SetSweep() {
		// Daily stages hide the whole sweep area, including remaining count and buttons.
		if(this.isDailyStage) {
			sweepBtnNodeObj.transform.parent.gameObject.SetActive(false);
		}
		else {
			sweepBtnNodeObj.transform.parent.gameObject.SetActive(true);
			// Uses the same VIP rule as the multi-sweep click: the ten-sweep limit for Normal
			// areas and the three-sweep limit for others.
			var isVipLevelEnough = areaType == ENUM.AreaType.Normal ? this.playerVipLv >= openSweepTenTimesVipLimit : this.playerVipLv >= openSweepThreeTimesVipLimit;

			// 剩余扫荡次数
			Utility.GetComponent<Text>(sweepRemainingTimesObj, "Value_Text").text = this.stageSweepRemainingTimes.ToString();
			// 扫荡一次
			Utility.GetComponent<Image>(sweepOnceBtnObj, "Image").color = this.stageArriveThreeStar  ? Color.white : Color.gray;
			// 扫荡多次
			Utility.GetComponent<Image>(sweepMultipleBtnObj, "Image").color = this.stageArriveThreeStar && isVipLevelEnough ? Color.white : Color.gray;
			Utility.GetComponent<Text>(sweepMultipleBtnObj, "Text").text = Localization.GetString("010000061", stageSweepRemainingTimes.ToString());
			// Normal areas hide the remaining-times row, so the button node shifts up 28 units to
			// fill the gap.
			sweepBtnNodeObj.transform.localPosition = (areaType == ENUM.AreaType.Normal ? new Vector2(0, 28) : new Vector2(0, 0));
			sweepRemainingTimesObj.SetActive(areaType == ENUM.AreaType.Elite);
			// The refresh button appears for non-Normal areas only when used sweeps exactly equal
			// the max.
			refreshSweepTimesBtnObj.SetActive(areaType != ENUM.AreaType.Normal && this.playerSweepTimes == this.stageSweepMaxTimes ? true : false);
		}
	}

	// 设置额外的加成
	private void SetExtraAddition() {
	}

	// 设置SSS奖励
	private void SetSSSReward() {
		// Once the reward is received, the slot's collider is turned off and its icon is tinted
		// gray.
		var hasReceived = DataManager.Instance.SSSRewardGot(stageKey);
		this.sssRewardItemObj.GetComponent<Item_OneSlot>().SetInfo(this.stageData.sss_reward.id, this.stageData.sss_reward.count, (ENUM.ItemOneSlotType)this.stageData.sss_reward.type, null).EnableLongPressShowItemDetail();
		this.alreadyReceiveObj.SetActive(hasReceived);
		this.sssRewardItemObj.transform.Find("Collider").gameObject.SetActive(!hasReceived);
		Utility.GetComponent<RawImage>(this.sssRewardItemObj, "Item_RawImage").color = hasReceived ? Color.gray : Color.white;
		Utility.GetComponent<Text>(this.alreadyReceiveObj, "Text").text = Localization.GetString("010000059");
	}

	// 设置关卡描述
	private void SetStageDescription() {
		var dramaInfo = this.m_StageData[stageKey].drama_info.ToString();
		this.stageDescriptionLabel.text = Localization.GetString(dramaInfo);
	}

	// 设置标题
	private void SetMainTitle() {
		SetStageNameLabel();
		SetStageChapterLabel();
		SetStars();
		SetRank();
	}

	// 设置评级
	private void SetRank() {
		var maxRankX = 423;
		var intervalX = 120;
		var newX = 0;
		var stageRank = DataManager.Instance.GetStageRank(this.stageKey);
		// At least three rank images are expected. The first is always shown, the second for ss or
		// sss, and the third only for sss. All of them get the same sprite, named from the rank
		// value.
		rankImageArray[0].gameObject.SetActive(true);
		rankImageArray[1].gameObject.SetActive(stageRank == ENUM.StageRank.ss || stageRank == ENUM.StageRank.sss);
		rankImageArray[2].gameObject.SetActive(stageRank == ENUM.StageRank.sss);
		for(int i=0;i<rankImageArray.Length;i++) {
			rankImageArray[i].sprite = SpriteManager.Instance.LoadSprite(CONST.STAGE_RANK_BASE_SPRITE_NAME + stageRank);
		}
		// Shifts the rank group right as more images show. Rank 0 gives 423-120*2/4 = 363, ss
		// gives 423-30 = 393, and any other rank stays at 423.
		if(stageRank == 0) {
			newX = maxRankX - intervalX * 2 / 4;
		}
		else if(stageRank == ENUM.StageRank.ss) {
			newX = maxRankX - intervalX * 1 / 4;
		}
		else {
			newX = (maxRankX - intervalX * 0 / 4);
		}
		rankObj.transform.localPosition = new Vector3(newX, rankObj.transform.localPosition.y, 0);
	}

	// 设置stageName
	private void SetStageNameLabel() {
		this.stageNameLabel.text = DataManager.Instance.GetStageName(this.stageKey);
	}

	// 设置chapterName
	private void SetStageChapterLabel() {
		this.chapterNameLabel.text = DataManager.Instance.GetStageSubTitle(this.stageKey);
	}

	// 设置star
	private void SetStars() {
		var stageStarCount = DataManager.Instance.GetStageStarCount(this.stageKey);
		for(int i=0;i<MAX_STAGE_STAR_COUNT;i++) {
			// Lights the first stageStarCount stars and darkens the rest. For example, 2 stars
			// light indexes 0 and 1 and darken index 2.
			starImageArray[i].sprite = i < stageStarCount ? SpriteManager.Instance.LoadSprite(CONST.LIGHT_STAR_SPRITE_NAME) : SpriteManager.Instance.LoadSprite(CONST.DARK_STAR_SPRITE_NAME);
		}
	}

	// 设置item
	private void CreateAttachmentAndSetInfo()
	{
		GameObject itemLayout = null;
		int itemCount = 0;
		foreach (string stageDropKey in this.stageData.stage_drop_key_array) {
			// A drop counts only if its list is non-empty and its first entry's item_id exists in
			// m_ItemData. Skipped drops don't advance itemCount, so rows stay packed.
			if (m_StageDropData [stageDropKey].drop_list != null && m_StageDropData [stageDropKey].drop_list.Length > 0 && m_ItemData.ContainsKey (m_StageDropData [stageDropKey].drop_list [0].item_id)) {
				// Starts a new row at counts 0, 4, 8 and so on. For example, 6 qualifying drops
				// give two rows of 4 and 2.
				if (itemCount % MAX_ITEM_AMOUNT_IN_ONE_GROUP == 0) {
					itemLayout = PoolManager.Instance.SpawnInList (ITEM_LAYOUT_OBJ_TAG, itemLayoutObj, m_ItemLayoutObjList);
					// New rows are parented beside the template layout, under its parent, not
					// inside it.
					itemLayout.transform.SetParent (itemLayoutObj.transform.parent);
					itemLayout.SetActive (true);
				}
				GameObject nowItem = PoolManager.Instance.SpawnInList (ITEM_OBJ_TAG, itemObj, m_ItemObjList);
				nowItem.transform.SetParent (itemLayout.transform);
				nowItem.transform.localScale = new Vector3 (0.7f, 0.7f, 1f);
				// Only the first item of each drop list is shown, with a fixed count of 1 and its
				// count text hidden.
				nowItem.GetComponent<Item_OneSlot> ().SetInfo (m_StageDropData [stageDropKey].drop_list [0].item_id, 1, ENUM.ItemOneSlotType.Item, null).HideCountText ().EnableLongPressShowItemDetail ().DisableSetAlphaInAwake ();
				nowItem.SetActive (true);
				itemCount++;
			}
		}
	}
	#endregion Custom Function
}
