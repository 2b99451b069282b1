/*
 * Shows the friends who can support a stage, grouped into pages of up to five slots, and enters
 * that stage when the player confirms. SetInfo loads master tables, records each in m_ResetList,
 * and takes the stage id from its first argument. In requests stage support data, and only its
 * success callback builds the slots and calls base.In, so the panel appears after the data has
 * arrived. OnOut hands the spawned objects back to the pool, and Out releases the master data.
 * Confirm sends an enter-stage request with the current party, and success hands the stage id to
 * GameManager to start the battle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.UI.Extensions;
using ElneRo;
using MasterClass;

public class Popup_SelectedFriendSupport : GamePanel
{

	public GameObject closeBtnObj;

	public GameObject confirmBtnObj;

	public Text titleText;

	public Text getFriendPointText;

	/// <summary>
	/// Template for one friend slot; Awake localizes its labels before anything is spawned from it.
	/// </summary>
	public GameObject friendCharObj;

	/// <summary>
	/// 最多可以有五人
	/// </summary>
	public GameObject friendCharLayoutObj;

	public ScrollSnap snapScript;

	public GameObject leftArrowObj;

	public GameObject rightArrowObj;

	/// <summary>
	/// Pool tag for layout groups; SpawnInList and DespawnList must use the same tag for the same
	/// list.
	/// </summary>
	private readonly string FRIEND_CHAR_LAYOUT_OBJ_TAG = "SelectedFriendSupport_FRIEND_CHAR_LAYOUT_OBJ_TAG";

	private readonly string FRIEND_CHAR_OBJ_TAG = "SelectedFriendSupport_FRIEND_CHAR_OBJ_TAG";

	/// <summary>
	/// Receives the spawned layout groups so OnOut can pass the same list to DespawnList.
	/// </summary>
	private List<GameObject> m_FriendCharLayOutObjList = new List<GameObject>();

	private List<GameObject> m_FriendCharObjList = new List<GameObject>();

	private const int MAX_FRIEND_POINT_OF_SUPPORT_GET_ONE_DAY = 200;

	/// <summary>
	/// Slots per layout group. With 12 support users, new groups start at indexes 0, 5 and 10,
	/// giving three groups that hold 5, 5 and 2 slots.
	/// </summary>
	private int MAX_AMOUNT_IN_ONE_GROUP = 5;

	private string stageId;

    #region Master

	private MasterClass.Area_Data m_AreaData;

	private Dictionary<string, MasterClass.Quality_Disp_Data> m_QualityDispData;

	private Dictionary<string, MasterClass.Character_Data> m_CharacterData;

	private Dictionary<string, MasterClass.Stage_Data> m_StageData;

	private MasterClass.Game_Settings_Table_Data m_GameSettingsTableData;

	#endregion

	/// <summary>
	/// Passed to every GetMaster_Data call in SetInfo, then handed to ResetMasterData in Out.
	/// </summary>
	List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

	private void Awake()
	{
		SetUILocalizationLabel();
		RegisterBtnsEvent();
	}

	private void SetUILocalizationLabel()
	{
		titleText.text = Localization.GetString("010000064");
		getFriendPointText.text = Localization.GetString("010000065");
		Utility.GetComponent<Text>(friendCharObj, "Power/Title_Text").text = Localization.GetString("010000062");
		Utility.GetComponent<Text>(friendCharObj, "OutOfTimes/Value_Text").text = Localization.GetString("010000063");
		Utility.GetComponent<Text>(confirmBtnObj, "Text").text = Localization.GetString("015000086");
	}

	private void RegisterBtnsEvent()
	{
		EventListener.Get(confirmBtnObj).onClick = OnClickFunction;
		EventListener.Get(closeBtnObj).onClick = OnClickFunction;
		snapScript.onPageChange += OnPageChange;
	}

	/// <summary>
	/// Hides an arrow at each end of the pages. With MaxPage 3, page 0 hides the left arrow and
	/// page 2 hides the right one; with a single page both are hidden.
	/// </summary>
	private void OnPageChange(int page){
		leftArrowObj.SetActive(page != 0);
		rightArrowObj.SetActive(page != snapScript.MaxPage - 1);
	}

	public override void SetInfo(params object[] _data)
    {
		#region Master

		m_AreaData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data, m_ResetList);

		m_QualityDispData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, m_ResetList);

		m_CharacterData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data, m_ResetList);

		m_StageData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data, m_ResetList);

		m_GameSettingsTableData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, m_ResetList);

		#endregion

		// Requires at least one argument, otherwise indexing _data throws.
		stageId = Utility.LoadString(_data[0]);
    }

    public override void In()
    {
		// base.In is not called here; OnPlayerStageSupport calls it only when the request
		// succeeds.
		MonoBehaviourSingleton<GameAPI>.Instance.Player_Stage_Support(OnPlayerStageSupport);
    }

	protected override void OnOut()
	{
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(FRIEND_CHAR_OBJ_TAG, m_FriendCharObjList);
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(FRIEND_CHAR_LAYOUT_OBJ_TAG, m_FriendCharLayOutObjList);
	}

	public override void Out(UnityEngine.Events.UnityAction action)
	{
		MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(m_ResetList);
		base.Out(action);
	}

	private void OnPlayerStageSupport(bool isSuccess, int errorCode, object userData)
	{
		// On failure nothing is built and the panel is never brought in.
		if (isSuccess)
		{
			CreateFriendCharsAndSetInfo();
			// Replaces the unformatted label set in Awake with one filled in with the friend
			// points the server reports.
			getFriendPointText.text = string.Format(Localization.GetString("010000065"), MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Stage_Support().support_friend_point);

			base.In();
		}
	}

    private void CreateFriendCharsAndSetInfo(){
		APIClass.Player_Stage_Support stageSupport = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Stage_Support();
		// A null result or an empty support_data shows a toast instead of building slots.
		if (stageSupport != null && stageSupport.support_data.Count > 0){
			int objCount = 0;
			GameObject newLayOutObj  = null;
			foreach (string supportUser in stageSupport.support_data.Keys){
				// Every fifth slot, starting from index 0, opens a new layout group. Because of
				// this, newLayOutObj is always set before the first slot is parented.
				if (objCount % MAX_AMOUNT_IN_ONE_GROUP == 0){
					newLayOutObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(FRIEND_CHAR_LAYOUT_OBJ_TAG, friendCharLayoutObj, m_FriendCharLayOutObjList);
					// Each group becomes a sibling of the layout template, under the template's
					// parent.
					newLayOutObj.transform.SetParent(friendCharLayoutObj.transform.parent);
					newLayOutObj.SetActive(true);
				}
				GameObject friendSlot = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(FRIEND_CHAR_OBJ_TAG, friendCharObj, m_FriendCharObjList);
				friendSlot.transform.SetParent(newLayOutObj.transform);
				friendSlot.transform.localScale = Vector3.one;
				friendSlot.SetActive(true);
				// The slot's name records its running index across all groups.
				friendSlot.name = objCount.ToString();
				friendSlot.GetComponent<SelectedFriend_OneSlot>().SetInfo(supportUser, stageId);
				objCount++;
			}
		}
		else{
			MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("015000052"));
		}
    }

	public void OnClickFunction(GameObject clickedObj)
	{
		MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
		if (clickedObj == closeBtnObj)
		{
			MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectedFriendSupport);
		}
		else if (clickedObj == confirmBtnObj)
		{
			//Enter Stage
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
			// Enters with the party that GetPlayer_Party reports as use_party.
			MonoBehaviourSingleton<GameAPI>.Instance.Player_Enter_Stage(stageId, MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party, "0", OnPlayer_Enter_Stage);
		}
	}

    private void OnPlayer_Enter_Stage(bool isSuccess, int errorCode, object userData)
    {
		if (isSuccess)
		{
			MonoBehaviourSingleton<GameManager>.Instance.SetLastEnterStageInfoAndGotoBattle(stageId);
		}
    }
}
