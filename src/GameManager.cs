/*
 * Keeps one scene-persistent singleton that links server replies, UI navigation, scene loading,
 * in-app purchases and several game formulas. On wake it hooks GameAPI's notification and error
 * callbacks. Server pushes then flow through CheckRefreshNotification into the cached Player_Me
 * data and out to the refresh delegates that panels subscribe to, while server errors become a
 * message plus a follow-up action. Every frame, Update spawns click effects, handles the Escape
 * key and ticks the stamina countdown. LoadScene clears per-scene hooks before loading, and
 * SceneAction with TargetPanelType tells the next scene what to open. A purchase runs as a server
 * order, then a platform purchase, then a polled result, holding the button lock until one of
 * these ends.
 */
using CLASS;
using APIClass;
using UnityEngine;
using System.Collections;
using ElneRo;
using ENUM;
using MasterClass;
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviourSingleton<GameManager> {

	#region Enum

	/// <summary>
	/// Follow-up chosen for a server error. The error_code_data table stores these as integers, so
	/// a stored 0 means NONE, 1 GOTO_APP_STORE, 2 SHOW_HINT, 3 GOTO_TITLE and 4 RETRY; the cast in
	/// ServerErrorCallBack depends on this order.
	/// </summary>
	private enum SERVER_ERROR_ACTION_TYPE
	{
		NONE,
		GOTO_APP_STORE,
		SHOW_HINT,
		GOTO_TITLE,
		RETRY
	}

	#endregion

	#region Delegate

	public delegate void VoidDelegate();
	/// <summary>
	/// Refresh hooks raised by CheckRefreshNotification, and by StaminaTimer for AP, after the
	/// cached player data has been changed. UnRegisterAllRefreshNotificationCallBack clears them
	/// all together.
	/// </summary>
	public VoidDelegate onQuartzRefresh;
	public VoidDelegate onGoldRefresh;
	public VoidDelegate onGuildCoinRefresh;
	public VoidDelegate onPlayerLevelRefresh;
	public VoidDelegate onPlayerExpRefresh;
	public VoidDelegate onApRefresh;
	public delegate void StaminaDelegate(string text);
	/// <summary>
	/// Receives the remaining time to the next AP point as "mm:ss", once per frame while that time
	/// is positive.
	/// </summary>
	public StaminaDelegate onStamina;
	public delegate void BackDelegate();
	/// <summary>
	/// When set, replaces the built-in Escape handling in BackButton. LoadScene clears it, so a
	/// scene must register it again after loading.
	/// </summary>
	public BackDelegate onBack;

	#endregion

	#region Normal Variable

	/// <summary>
	/// Lock set by callers through SetButtonLock. IsButtonLocked reports it only when none of the
	/// stronger lock conditions hold.
	/// </summary>
	private bool m_ButtonLocked = false;

	/// <summary>
	/// Set for 0.5 seconds after each handled Escape press by BackReset, so one press cannot act
	/// twice.
	/// </summary>
	private bool m_BackButtonLocked = false;

	/// <summary>
	/// Name of the scene that was active when LoadScene last began a load.
	/// </summary>
	private string m_FromSceneName;
	public string FromSceneName { get { return m_FromSceneName; } }

	private ENUM.GamePanelType m_TargetPanelType;
	public ENUM.GamePanelType TargetPanelType { get { return m_TargetPanelType; } }

	/// <summary>
	/// Action the next scene runs once through ExecuteSceneAction. SetSceneAction stores it
	/// together with the target panel.
	/// </summary>
	private UnityAction m_SceneAction = null;
	public UnityAction SceneAction { get { return m_SceneAction; } }

	/// <summary>
	/// The DOTween sequence that releases m_BackButtonLocked. It is kept so a new press can kill
	/// the pending release before starting its own.
	/// </summary>
	private Sequence m_BackSequence = null;

	private GameObject clickEffectObj = null;

	/// <summary>
	/// Token from Firebase messaging. onTokenReceive replaces it with the received token, or with
	/// "0" when the token fails Utility.StringCheck.
	/// </summary>
	private string m_FirebaseToken = "abc";

	public bool openShopStoreRedPoint = false;

	private const string MOUSE_TAG = "MOUSE_TAG";

	private bool m_IsTransUpdate = false; //資源站是否需要更新
	private string m_TransData; //資源站版號

	private bool m_ShouldCheckBL = false; //金鑰是否需要更新

	/// <summary>
	/// One-shot callback run when the product query succeeds. OnQueryProductInfo clears it
	/// afterwards, so it fires at most once per InitIAPInfo call.
	/// </summary>
	private UnityAction actionAfterInitComplete = null;

	/// <summary>
	/// Buttons count as locked while a GameAPI query is running, during a panel transition with no
	/// event playing, or during the 0.5 s Escape cooldown. Only when none of these hold does the
	/// manual m_ButtonLocked flag decide.
	/// </summary>
	public bool IsButtonLocked { get { return GameAPI.Instance.IsQuerying || (GamePanelManager.Instance.InTransition && !EventManager.Instance.IsPlaying) || m_BackButtonLocked ? true : m_ButtonLocked; } }

	/// <summary>
	/// Read from ObscuredPrefs each time it is accessed. Defaults to false, which makes SetFPS
	/// choose 60.
	/// </summary>
	public bool IsBatterySaving { get { return ObscuredPrefs.GetBool("BatterySaving", false); } }

	public bool IsNotificationOn { get { return ObscuredPrefs.GetBool("Notification", true); } }

	/// <summary>
	/// Stored as an int under "SortType" and defaults to ATK. The setter writes straight to
	/// ObscuredPrefs.
	/// </summary>
	public SORT_TYPE SortType { get { return (SORT_TYPE)ObscuredPrefs.GetInt("SortType", (int)SORT_TYPE.ATK); } set { ObscuredPrefs.SetInt("SortType", (int)value); } }

	public string Language { get { return ObscuredPrefs.GetString("Language", "zh-TW"); } }

	/// <summary>
	/// 0:iOS 1:Android
	/// </summary>
	public int Device { get { return Application.platform == RuntimePlatform.IPhonePlayer ? (int)Device_Type.Ios :(int)Device_Type.Android; } }

	public string FirebaseToken { get { return m_FirebaseToken; } }

	public string TransData { get { return m_TransData; } }

	public bool IsTransUpdate { get { return m_IsTransUpdate; } }

	public bool ShouldCheckBL { get { return m_ShouldCheckBL; } }

	/// <summary>
	/// One shared instance that every CheckTimeLeft call overwrites and returns. A caller that
	/// keeps the result will see it change on the next call. The Travel shop branch of
	/// MoveByTypeAndValue reads this field directly after calling CheckTimeLeft.
	/// </summary>
	private CLASS.TimeLeftInfo timeLeftInfo = new CLASS.TimeLeftInfo();

	/// <summary>
	/// Times already handed to RegisterOpenShopStoreRedPoint, so each time starts at most one
	/// waiting coroutine.
	/// </summary>
	private List<long> openRedPointTimeList = new List<long>();

	/// <summary>
	/// Filled by CheckRefreshNotification with the level and exp held before a push applied new
	/// values, so the UI can animate from old to new.
	/// </summary>
	public PlayerExpLvData playerExpLvData = new PlayerExpLvData();

	/// <summary>
	/// Per master-data type flag of whether an update is needed. A type that has never been set
	/// reads as false in IsMasterUpdate.
	/// </summary>
	Dictionary<MasterType, bool> m_MasterUpdateDict = new Dictionary<MasterType, bool>();

	#endregion

	#region Inherit Function

	/// <summary>
	/// Frame rate is applied first, from the saved battery-saving choice. The object is then kept
	/// across scene loads, so the hooks installed here stay valid for the whole session.
	/// </summary>
	protected override void OnAwake()
	{
		SetFPS();

		DontDestroyOnLoad(gameObject);

		// From here on, every GameAPI push goes to CheckRefreshNotification and every request
		// error goes to ServerErrorCallBack.
		GameAPI.Instance.onNotification = CheckRefreshNotification;
		GameAPI.Instance.onError = ServerErrorCallBack;

		clickEffectObj = Resources.Load("Effect/Light/ClickEffect") as GameObject;
        LogRouterManager.Instance.Init();
		ElneRo.FBAPI.Instance.Init();

		// Informal login runs at wake. On success OnInformalLogin loads the logo scene, which
		// starts the scene chain.
		ElneRo.API.Instance.InformalLogin(OnInformalLogin);
		ElneRo.API.Instance.ToollistVIPCallback(GameManager.Instance.OnVipBindBack);
	}
	/// <summary>
	/// Starts Firebase messaging. It is kept separate from OnAwake, so tokens and messages only
	/// arrive after a caller invokes Init.
	/// </summary>
	public void Init(){

		FirebaseInit();

	}
	#endregion

	/// <summary>
	/// Removes the stored version key and data key for each MasterType from ObscuredPrefs, so every
	/// master table looks absent on the next check. Types outside the six listed cases keep empty
	/// names and go through the same StringCheck guard.
	/// </summary>
	public void ResetMasterData()
	{
		foreach (MasterType type in Enum.GetValues(typeof(MasterType)))
		{
			string version = string.Empty;
			string data = string.Empty;
			switch (type)
			{
				case MasterType.Sometimes:
					version = CONST.MASTER_VERSION_SOMETIMES;
					data = CONST.MASTER_DATA_SOMETIMES;
					break;
				case MasterType.Month:
					version = CONST.MASTER_VERSION_MONTH;
					data = CONST.MASTER_DATA_MONTH;
					break;
				case MasterType.Idle:
					version = CONST.MASTER_VERSION_IDLE;
					data = CONST.MASTER_DATA_IDLE;
					break;
				case MasterType.Daily:
					version = CONST.MASTER_VERSION_DAILY;
					data = CONST.MASTER_DATA_DAILY;
					break;
				case MasterType.Char:
					version = CONST.MASTER_VERSION_CHAR;
					data = CONST.MASTER_DATA_CHAR;
					break;
				case MasterType.Seldom:
					version = CONST.MASTER_VERSION_SELDOM;
					data = CONST.MASTER_DATA_SELDOM;
					break;
			}

			if (Utility.StringCheck(version))
			{
				ObscuredPrefs.DeleteKey(version);
			}

			if (Utility.StringCheck(data))
			{
				ObscuredPrefs.DeleteKey(data);
			}
		}
	}

	public void SetTransData(string text)
	{
		m_TransData = text;
	}

	public void SetShouldCheckBL(bool shouldCheck)
	{
		m_ShouldCheckBL = shouldCheck;
	}

	public void SetIsTransUpdate(bool isUpdate){
		m_IsTransUpdate = isUpdate;
	}
	/// <summary>
	/// A missing key and a stored false both return false.
	/// </summary>
	public bool IsMasterUpdate(MasterType type)
	{
		return m_MasterUpdateDict.ContainsKey(type) && m_MasterUpdateDict[type] == true ? true : false;
	}
	public void SetIsMasterUpdate(MasterType type, bool isUpdate)
	{
		m_MasterUpdateDict[type] = isUpdate;
	}
	/// <summary>
	/// Registers a callback with the platform API. On a reported switch it shows a common message
	/// that restarts the game.
	/// </summary>
	public void SetIOSSwitchCallback()
	{
		ElneRo.API.Instance.RegisteriOSSwitchCallback(delegate(bool isSuccess, object userData)
		{
			if (isSuccess)
			{
				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("015000048"), MessageType.RestartGame);
			}
		});
	}

	private void OnInformalLogin(bool isSuccess, object userData)
	{
		if (isSuccess)
		{
			SceneManager.LoadScene("GalleTecLogo");
		}
	}

	/// <summary>
	/// Builds a title, description and follow-up action for a failed request. When the error table
	/// and GameAPI's Trans_Data are both loaded, localized text is used and the action comes from
	/// the table, with unknown codes falling back to SHOW_HINT. Before those are loaded, fixed
	/// Chinese texts are used for a few transport codes. The list given to the table lookup is
	/// passed to MasterDataManager.ResetMasterData at the end in every case.
	/// </summary>
	public void ServerErrorCallBack(int error_code, UnityAction action, object userData)
	{
		List<ENUM.MasterData> masterDataType = new List<MasterData>();
		string title = string.Empty;
		string description = string.Empty;

		SERVER_ERROR_ACTION_TYPE serverErrorActionType;

		Dictionary<string, int> errorCodeData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, int>>(ENUM.MasterData.error_code_data, masterDataType);
		// Both the table and Trans_Data must exist. Early in startup neither has loaded, so the
		// fixed texts below are used instead.
		if (errorCodeData != null && GameAPI.Instance.GetTrans_Data() != null)
		{
			title = Localization.GetString("016000012");

			if (errorCodeData.ContainsKey(error_code.ToString()))
			{
				description = Localization.GetString(error_code.ToString());
				// The table's integer maps onto SERVER_ERROR_ACTION_TYPE by position. For example,
				// 4 becomes RETRY.
				serverErrorActionType = (SERVER_ERROR_ACTION_TYPE)errorCodeData[error_code.ToString()];
			}
			else
			{
				// An unknown code is formatted into a generic localized message. For example, code
				// 9999 fills the placeholder of string 040000008.
				description = string.Format(Localization.GetString("040000008"), error_code);
				serverErrorActionType = SERVER_ERROR_ACTION_TYPE.SHOW_HINT;
			}
		}
		else
		{
			title = "系統訊息";

			//底下為目前錯誤碼對應文字，之後要使用文字表呼叫的話可以修改IF判斷式
			switch (error_code)
			{
				// Codes 0 and 100 share the no-network text and both retry.
				case 0:
				case 100:
					description = "請檢查您的網路環境，目前沒有網路。";
					serverErrorActionType = SERVER_ERROR_ACTION_TYPE.RETRY;
					break;
				case 110: //timeout
					description = "伺服器沒有回應，請稍待片刻再重新嘗試。";
					serverErrorActionType = SERVER_ERROR_ACTION_TYPE.RETRY;
					break;
				case 120:
					description = "當前伺服器繁忙，請稍待片刻再重新嘗試。";
					serverErrorActionType = SERVER_ERROR_ACTION_TYPE.RETRY;
					break;
				case 130: // json異常
					description = "資料格式有誤，請稍待片刻再重新嘗試。";
					serverErrorActionType = SERVER_ERROR_ACTION_TYPE.GOTO_TITLE;
					break;
				case 1011:
					description = "版本已更新 請至商店更新";
					serverErrorActionType = SERVER_ERROR_ACTION_TYPE.GOTO_APP_STORE;
					break;
				// Any other code shows the generic text with the code appended, then restarts from
				// the title.
				default:
					description = "發生無法預期的錯誤" + error_code;
					serverErrorActionType = SERVER_ERROR_ACTION_TYPE.GOTO_TITLE;
					break;
			}
		}

		// On the Title panel, error 601 produces no message. The caller's action, if any, runs
		// directly.
		if (GamePanelManager.Instance.CurrentPanel != null && GamePanelManager.Instance.CurrentPanel.type == GamePanelType.Title)
		{
			if (error_code == 601)
			{
				serverErrorActionType = SERVER_ERROR_ACTION_TYPE.NONE;
			}
		}

		switch (serverErrorActionType)
		{
			// NONE only runs the caller's action. With no action, the error is ignored without any
			// message.
			case SERVER_ERROR_ACTION_TYPE.NONE:

				if (action != null)
				{
					action();
				}

				break;

			// With an action, the message's button runs that action. Without one, the message is a
			// plain confirmation.
			case SERVER_ERROR_ACTION_TYPE.SHOW_HINT:

				if (action == null)
				{
					PanelManager.Instance.ShowCommonMessage(title, description, MessageType.Confirm);
				}
				else
				{
					PanelManager.Instance.ShowCommonMessage(title, description, action);
				}

				break;

			case SERVER_ERROR_ACTION_TYPE.GOTO_APP_STORE:

				PanelManager.Instance.ShowCommonMessage(title, description, MessageType.Update);

				break;

			case SERVER_ERROR_ACTION_TYPE.GOTO_TITLE:

				PanelManager.Instance.ShowCommonMessage(title, description, MessageType.RestartGame);

				break;

			case SERVER_ERROR_ACTION_TYPE.RETRY:

				PanelManager.Instance.ShowCommonMessage(title, description, MessageType.RetryApi);

				break;
		}

		MasterDataManager.Instance.ResetMasterData(masterDataType);
	}

	/// <summary>
	/// After a successful VIP bind, claims the system reward "vip_phone_test". Entries with
	/// reward_type 2 in the returned list are added to the local inventory through
	/// DataManager.AddPlayerItem; other types are not added here.
	/// </summary>
	public void OnVipBindBack(bool isSuccess, object mobj){
		if(isSuccess){
			GameAPI.Instance.System_Receive_Systemreward("vip_phone_test", delegate(bool isSuccess2, int errorCode, object userData) {
				if (isSuccess2)
				{
					if (GameAPI.Instance.GetSystem_Receive_Systemreward().reward_list.Length > 0){
						for(int i = 0; i< GameAPI.Instance.GetSystem_Receive_Systemreward().reward_list.Length; i++){
							if(GameAPI.Instance.GetSystem_Receive_Systemreward().reward_list[i].reward_type == 2){
								DataManager.Instance.AddPlayerItem(GameAPI.Instance.GetSystem_Receive_Systemreward().reward_list[i].reward_id, GameAPI.Instance.GetSystem_Receive_Systemreward().reward_list[i].quantity);
							}
						}
					}
				}
			}
			);
		}
	}

	/// <summary>
	/// Shows a confirmation on success, or a one-second toast on failure, for a system reward
	/// request.
	/// </summary>
	private void OnSystem_Receive_Systemreward(bool isSuccess, int errorCode, object userData){
		if(isSuccess){
			PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("015000058"), MessageType.Confirm);;
		}else{
			PanelManager.Instance.ShowToastMessage("System_Receive_Systemreward Error", 1);
		}
	}

	#region Life Circle

	/// <summary>
	/// Runs every frame in this order: click effect, Escape key, stamina countdown. StaminaTimer
	/// can therefore fire onApRefresh and onStamina as often as once per frame.
	/// </summary>
	void Update(){
		CheckMouseClickEffect();
		BackButton();

		StaminaTimer();
	}

	#endregion

	#region 滑鼠效果

	/// <summary>
	/// On each left click or touch, takes a click effect from the pool, places it at the click
	/// point converted through the main camera, and parents it under this object so it survives
	/// scene loads. It is returned to the pool 0.8 s later. Depth is forced to 60 so the effect
	/// sits at a fixed distance, whatever the camera conversion gave.
	/// </summary>
	private void CheckMouseClickEffect(){
		
		if(Input.GetMouseButtonDown(0)){
			
			GameObject effectObj = PoolManager.Instance.Spawn(MOUSE_TAG, clickEffectObj);

			Vector3 effectPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			effectPos.z = 60;


			effectObj.transform.localPosition = effectPos;
			effectObj.transform.SetParent(this.gameObject.transform);
			effectObj.SetActive(true);

			StartCoroutine(DelayDespawnObj(effectObj));

		}

	}

	/// <summary>
	/// Returns the effect to the same MOUSE_TAG pool it was spawned from.
	/// </summary>
	private IEnumerator DelayDespawnObj(GameObject obj){
		yield return new WaitForSeconds(0.8f);
		PoolManager.Instance.Despawn(MOUSE_TAG, obj,true);
	}

	#endregion

	#region Firebase

	private void FirebaseInit(){
		FirebaseAPI.Instance.Init(onTokenReceive, OnMessage);
	}

	/// <summary>
	/// The raw token is still passed to AFUninstall even when it fails StringCheck and "0" is
	/// stored instead.
	/// </summary>
	public void onTokenReceive(string token)
	{
		m_FirebaseToken = Utility.StringCheck(token) ? token : "0";

		ElneRo.API.Instance.AFUninstall(token);

		Utility.DebugLog("Firebase Message Token => " + token);
	}

	/// <summary>
	/// Only logs incoming messages. Nothing else reacts to them here.
	/// </summary>
	public void OnMessage(string from, IDictionary<string, string> message)
	{
		Utility.DebugLog("Firebase Message From => " + from + "message => " + message);
	}

	#endregion

	/// <summary>
	/// Handles Escape only when buttons are unlocked and no event is playing. A registered onBack
	/// takes priority. Otherwise, on Menu with no pop-up (an EyeCatchEvent pop-up counts as none),
	/// the previous panel opens. On Title in that state, an exit confirmation opens and the
	/// exit-pop flag is set. With a pop-up open, a second Escape quits if that pop-up is the exit
	/// confirmation and closes the pop-up otherwise. Other scenes do nothing but still start the
	/// cooldown.
	/// </summary>
	private void BackButton()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !IsButtonLocked && !EventManager.Instance.IsPlaying)
		{
			if (onBack != null)
			{
				onBack();
			}
			else
			{
				switch (SceneManager.GetActiveScene().name)
				{
					case "Menu":

						if (GamePanelManager.Instance.CurrentPopPanelType == PopPanelType.None || GamePanelManager.Instance.CurrentPopPanelType == PopPanelType.EyeCatchEvent)
						{
							PanelManager.Instance.ShowPreviousPanel();
						}
						else
						{
							if (PanelManager.Instance.IsExitPop)
							{
								Application.Quit();
							}
							else
							{
								PanelManager.Instance.ClosePopPanel(GamePanelManager.Instance.CurrentPopPanelType);
							}
						}

						break;

					case "Title":

						if (GamePanelManager.Instance.CurrentPopPanelType == PopPanelType.None || GamePanelManager.Instance.CurrentPopPanelType == PopPanelType.EyeCatchEvent)
						{
							PanelManager.Instance.SetIsExitPop(true);
							PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("015000054"), MessageType.ExitGame);
						}
						else
						{
							if (PanelManager.Instance.IsExitPop)
							{
								Application.Quit();
							}
							else
							{
								PanelManager.Instance.ClosePopPanel(GamePanelManager.Instance.CurrentPopPanelType);
							}
						}

						break;
				}
			}

			// Starts the 0.5 s cooldown after every handled press, including presses routed to
			// onBack.
			BackReset();
		}
	}

	/// <summary>
	/// Kills any pending release with Kill(false), so the older release callback never runs. Only
	/// the newest press decides when the lock clears, which is 0.5 s after that press.
	/// </summary>
	private void BackReset()
	{
		m_BackButtonLocked = true;

		if (m_BackSequence != null) { m_BackSequence.Kill(false); }

		m_BackSequence = DOTween.Sequence();
		m_BackSequence.AppendInterval(0.5f).AppendCallback(() =>
		{
			m_BackButtonLocked = false;
		});
	}

	/// <summary>
	/// Chooses 30 fps in battery-saving mode and 60 otherwise. It must be called again after the
	/// preference changes to take effect.
	/// </summary>
	public void SetFPS()
	{
		Application.targetFrameRate = (IsBatterySaving ? 30 : 60);
	}

	/// <summary>
	/// Must be called once. Each further call adds OnSceneChanged again, and it would then run once
	/// per registration.
	/// </summary>
	public void RegisterSceneListener()
	{
		SceneManager.activeSceneChanged += OnSceneChanged;
	}

	public void LoadScenes(string target)
	{
		StartCoroutine(LoadScene(target));
	}

	/// <summary>
	/// Before loading, clears per-scene hooks (chat button, guild notice, onBack) and records the
	/// scene being left in FromSceneName. It then yields each frame until the async load completes.
	/// </summary>
	public IEnumerator LoadScene(string target)
	{
		ChatManager.Instance.SetChatBtnActive(false);
		ChatManager.Instance.onGuildNotice = null;

		GameManager.Instance.onBack = null;

        m_FromSceneName = SceneManager.GetActiveScene().name;

		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(target);

		while (!asyncLoad.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Stores both the one-shot action and the panel the next scene should open. Passing null keeps
	/// only the panel choice.
	/// </summary>
	public void SetSceneAction(UnityAction action, GamePanelType type)
	{
		m_SceneAction = action;

		m_TargetPanelType = type;
	}

	public void SetTargetPanelType(GamePanelType type)
	{
		m_TargetPanelType = type;
	}

	/// <summary>
	/// Runs the stored action at most once, then clears it. When no action is stored, this does
	/// nothing.
	/// </summary>
	public void ExecuteSceneAction()
	{
		if (m_SceneAction != null)
		{
			m_SceneAction();

			m_SceneAction = null;
		}
	}

	/// <summary>
	/// After each scene switch, clears panels and object pools and unloads unused assets. Then the
	/// Loading panel is shown at once for every scene except the logo, opening movie and Title
	/// scenes.
	/// </summary>
	private void OnSceneChanged(Scene from, Scene to)
	{
		PanelManager.Instance.Clear();
		PoolManager.Instance.ClearAll();

		Resources.UnloadUnusedAssets();

		if (to.name != "GalleTecLogo" && to.name != "OpeningMovie" && to.name != "Title")
		{
			PanelManager.Instance.ShowPanel(GamePanelType.Loading, 0f);
		}
	}

	public void SetButtonLock(bool isLocked)
	{
		m_ButtonLocked = isLocked;
	}

	/// <summary>
	/// Counts down to the next AP point. sec is the surplus timestamp minus the UTC now. A positive
	/// sec is shown as mm:ss; for example, 125 s becomes "02:05". When it reaches zero or less, the
	/// next point is scheduled ap_restore_sec from now, one AP is granted locally and onApRefresh
	/// fires. Nothing is shown on that frame.
	/// </summary>
	public void StaminaTimer()
	{
		APIClass.Player_Me data = GameAPI.Instance.GetPlayer_Me();

		if (data != null && data.user_data != null)
		{
			int sec = data.user_data.ap_surplus_timestamp - (int)Utility.GetUtcTimestamp();
			float t = 0;

			if (sec > 0)
			{
				t = sec;
			}
			else
			{
				DateTime now = DateTime.Now.AddSeconds(data.user_data.ap_restore_sec);

				data.user_data.ap_surplus_timestamp = (int)Utility.GetTimestamp(now);
				// AP above the cap stays unchanged; otherwise it rises by one but never past
				// ap_max. For example, with max 10: 9 becomes 10, 10 stays 10, and 12 stays 12.
				data.user_data.ap = data.user_data.ap > data.user_data.ap_max ? data.user_data.ap : data.user_data.ap + 1 >= data.user_data.ap_max ? data.user_data.ap_max : data.user_data.ap + 1;

				if (onApRefresh != null)
				{
					onApRefresh();
				}
			}

			if (t > 0)
			{
				int min = (int)(t / 60),
					seconds = (int)(t % 60);

				if (onStamina != null)
				{
					onStamina(string.Format("{0:00}", min) + ":" + string.Format("{0:00}", seconds));
				}
			}
		}
	}

	/// <summary>
	/// Parses the push JSON twice: once as a plain dictionary to test which sections exist, and
	/// once into Refresh_Notification to read typed values. Each section present is written into
	/// the cached Player_Me or quartz data, and only then is its refresh delegate fired.
	/// </summary>
	private void CheckRefreshNotification(string jsonStr) 
    {
		Dictionary<string, object> dicJson = (Dictionary<string, object>)Json.Deserialize(jsonStr);

        if(!dicJson.ContainsKey(CONST.Refresh_Notification_Key)){
            return;
        }

        Dictionary<string, object> refreshNotification = (Dictionary<string, object>)dicJson[CONST.Refresh_Notification_Key];
        CLASS.Refresh_Notification refreshNotificationClass = ApiGenerator.Instance.JSONPopulate<CLASS.Refresh_Notification>(jsonStr, typeof(CLASS.Refresh_Notification)) as CLASS.Refresh_Notification;

		if (refreshNotification.ContainsKey(CONST.Refresh_Notification_Key_Currency))
		{
			APIClass.Player_Me.User_Data playerMeUserData = GameAPI.Instance.GetPlayer_Me().user_data;
			Dictionary<string, object> currency = (Dictionary<string, object>)refreshNotification[CONST.Refresh_Notification_Key_Currency];
			// Currency keys are each enum value's integer as a string. The value is written to the
			// user_data field named after the enum member, so member names must match those field
			// names. Only gold and guild_gold fire a refresh delegate.
			foreach (ENUM.Currency currencyType in Enum.GetValues(typeof(ENUM.Currency)))
			{
				if (currency.ContainsKey(((int)currencyType).ToString()))
				{
					Utility.SetValue(playerMeUserData, currencyType.ToString(), refreshNotificationClass.refresh_notification.currency[((int)currencyType).ToString()]);
					switch (currencyType)
					{
						case ENUM.Currency.guild_gold:
							if (onGuildCoinRefresh != null)
							{
								onGuildCoinRefresh();
							}
							break;
						case ENUM.Currency.gold:
							if (onGoldRefresh != null)
							{
								onGoldRefresh();
							}
							break;
					}
				}
			}
		}

        if(refreshNotification.ContainsKey(CONST.Refresh_Notification_Key_Ap)){
            APIClass.Player_Me.User_Data playerMeUserData = GameAPI.Instance.GetPlayer_Me().user_data;

            // Every key in ap_info is written to the user_data field of the same name.
            foreach(string s in refreshNotificationClass.refresh_notification.ap_info.Keys){
                Utility.SetValue(playerMeUserData, s, refreshNotificationClass.refresh_notification.ap_info[s]);
            }

            if (onApRefresh != null)
			{
				onApRefresh();
			}
        }

		if(GameAPI.Instance.GetPlayer_Me() != null){
			// The current level is saved before any new level is applied, so oldLv holds the
			// pre-push value for the level-up animation. oldExp below follows the same rule.
			playerExpLvData.oldLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
		}

		if (refreshNotification.ContainsKey(CONST.Refresh_Notification_Key_Player_Level))
		{
			// Any level entry in the push flags the level-up animation, even if the value equals
			// the current level.
			playerExpLvData.needShowLvUpAnimation = true;
			ElneRo.API.EventLog("GET_LEVEL", new string[] { "0", refreshNotificationClass.refresh_notification.player_level.ToString() });
			GameAPI.Instance.GetPlayer_Me().user_data.level = refreshNotificationClass.refresh_notification.player_level;

            if (onPlayerLevelRefresh != null)
			{
				onPlayerLevelRefresh();
			}
		}

		if(GameAPI.Instance.GetPlayer_Me() != null){
			playerExpLvData.oldExp = GameAPI.Instance.GetPlayer_Me().user_data.exp;
		}

		if (refreshNotification.ContainsKey(CONST.Refresh_Notification_Key_Player_Exp))
		{
			ElneRo.API.EventLog("GET_LEVEL", new string[] { "1", refreshNotificationClass.refresh_notification.player_exp.ToString() });
			GameAPI.Instance.GetPlayer_Me().user_data.exp = refreshNotificationClass.refresh_notification.player_exp;

			if (onPlayerExpRefresh != null)
			{
				onPlayerExpRefresh();
			}
		}

		if(refreshNotification.ContainsKey(CONST.Refresh_Notification_Key_Quartz))
		{
			// With no quartz data cached yet, a full quartz query is requested instead of
			// patching, and onQuartzRefresh is not fired here.
			if (GameAPI.Instance.GetPlayer_Query_Quartz() == null)
			{
				GameAPI.Instance.Player_Query_Quartz();
			}
			else
			{
				Dictionary<string, int> playerQuartzQueryQuartzData = GameAPI.Instance.GetPlayer_Query_Quartz().quartz_data;

				// Only quartz ids already present in the cache are updated. New ids in the push
				// are ignored.
				foreach(string s in refreshNotificationClass.refresh_notification.quartz.Keys){
					if(playerQuartzQueryQuartzData.ContainsKey(s))
					{
						playerQuartzQueryQuartzData[s] = refreshNotificationClass.refresh_notification.quartz[s];
					}
				}

				if (onQuartzRefresh != null)
				{
					onQuartzRefresh();
				}
			}
		}
	}

	/// <summary>
	/// On success, tells DataManager that AP was received from this one friend.
	/// </summary>
	public void Friend_Receiveap(string uid)
	{
		GameAPI.Instance.Friend_Receiveap(uid, delegate (bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				DataManager.Instance.SuccessReceiveApFromFriendPage(new string[] { uid });
			}
		});
	}

	/// <summary>
	/// After a successful sweep, elite stages gain count on their local sweep_count. Item rewards
	/// from every looted round go into the inventory. The mystic shop flag is updated, and then the
	/// optional action runs. On failure nothing happens here.
	/// </summary>
	public void Player_Stage_sweep(string stageId, int count, UnityAction action = null)
	{
		GameAPI.Instance.Player_Stage_Sweep(stageId, count, delegate (bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);

				if (DataManager.Instance.GetStageAreaType(stageId) == AreaType.Elite)
				{
					// The player's stage progress is keyed first by the stage's area type as a
					// string, then by the stage id.
					GameAPI.Instance.GetPlayer_Stage().stage_data[stageData[stageId].type.ToString()].stage[stageId].sweep_count += count;
				}

				APIClass.Player_Stage_Sweep.Stage_Loot[][] sweepStageLoot = GameAPI.Instance.GetPlayer_Stage_Sweep().stage_loot;
				// A round without loot (null) adds nothing. Only item rewards go into the local
				// inventory.
				if (sweepStageLoot != null)
				{
					for (int i = 0; i < sweepStageLoot.Length; i++)
					{
						for (int j = 0; sweepStageLoot[i] != null && j < sweepStageLoot[i].Length; j++)
						{
							if(sweepStageLoot[i][j].reward_type == (int)Reward_Type.Item)
							{
								DataManager.Instance.AddPlayerItem(sweepStageLoot[i][j].reward_id, sweepStageLoot[i][j].quantity);
							}
						}
					}
				}

				CheckSetGetTravelShopDataFlag(GameAPI.Instance.GetPlayer_Stage_Sweep().shop_mystic_is_active);

				if (action != null)
				{
					action();
				}
			}
		});
	}

	/// <summary>
	/// Only acts while the lobby fetch flag is false. The flag then takes shouldGet and the hint is
	/// turned on in both cases. Once the flag is true, later calls leave both values as they are.
	/// </summary>
	public void CheckSetGetTravelShopDataFlag(bool shouldGet){
		if(!DataManager.Instance.shouldGetTravelShopDataInGameLobby)
		{
			DataManager.Instance.shouldGetTravelShopDataInGameLobby = shouldGet;
			DataManager.Instance.showTravelShopHint = true;
		}
	}

	/// <summary>
	/// On success, updates the mystic shop flag from the victory response and runs the optional
	/// action. On failure only the error path in ServerErrorCallBack reacts.
	/// </summary>
	public void Player_Stage_Victory(int[] evaluate, int score, UnityAction action = null)
	{
        
        GameAPI.Instance.Player_Stage_Victory(evaluate, score, delegate (bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				CheckSetGetTravelShopDataFlag(GameAPI.Instance.GetPlayer_Stage_Victory().shop_mystic_is_active);

				if (action != null)
				{
					action();
				}
			}

		});
	}

    /// <summary>
    /// The uid goes along as userData, so OnGetPlayerData can tell whose profile was loaded.
    /// </summary>
    public void ShowPlayerInfoPanel(string uid)
	{
		GameAPI.Instance.Player_User_Info(uid, OnGetPlayerData, true, uid);
	}

	/// <summary>
	/// The player's own uid opens the PlayerInfo pop-up at once with "GetMyInfo". For another
	/// player, that player's used team (used_team_id parsed as an int) is fetched first, and the
	/// pop-up opens in OnPlayer_User_Teaminfo with "GetFriendInfo".
	/// </summary>
	private void OnGetPlayerData(bool isSuccess, int errorCode, object userData)
	{
		if (!isSuccess)
		{
			return;
		}

		string panelInfo = GameAPI.Instance.GetLogin().uid == Utility.LoadString(userData) ? "GetMyInfo" : "GetFriendInfo";

		if (Utility.LoadString(panelInfo) == "GetFriendInfo")
		{
			GameAPI.Instance.Player_User_Teaminfo(Utility.LoadString(userData), Int32.Parse(GameAPI.Instance.GetPlayer_User_Info().userinfo_data.used_team_id), OnPlayer_User_Teaminfo, true, panelInfo);
		}
		else
		{
			PanelManager.Instance.SetPopPanelInfo(PopPanelType.PlayerInfo, new object[] { Utility.LoadString(panelInfo) });
			PanelManager.Instance.ShowPopPanel(PopPanelType.PlayerInfo);
		}
	}

	private void OnPlayer_User_Teaminfo(bool isSuccess, int errorCode, object userData)
	{
		if (isSuccess)
		{
			PanelManager.Instance.SetPopPanelInfo(PopPanelType.PlayerInfo, new object[] { Utility.LoadString(userData) });
			PanelManager.Instance.ShowPopPanel(PopPanelType.PlayerInfo);
		}
		else
		{

		}
	}

	/// <summary>
	/// Requests big banners using the fixed language code "zh-TW". The banner ids are checked
	/// against saved ids, then the banner data is saved, then the optional action runs.
	/// </summary>
	public void System_Get_Big_Banner(UnityAction action = null)
	{

		GameAPI.Instance.System_Get_Banner((int)BannerType.Big, "zh-TW", delegate (bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				List<string> bigBannerList = new List<string>();

				foreach (string s in GameAPI.Instance.GetSystem_Get_Banner().banner_data.Keys)
				{
					bigBannerList.Add(s);
				}
				DataManager.Instance.CheckSaveBigBannerId(bigBannerList);
				DataManager.Instance.SaveBigBannerData(GameAPI.Instance.GetSystem_Get_Banner());

				if (action != null)
				{
					action();
				}
			}
		});
	}

	/// <summary>
	/// Builds a localization key from "0360000" plus the type as two digits. For example, type 3
	/// gives "036000003".
	/// </summary>
	public string GetCharAttributeStr(object type)
	{
		string charAttrStrId = "0360000";
		string indexStr = Utility.LoadInt(type).ToString("00");
		return Localization.GetString(charAttrStrId + indexStr);
	}


	/// <summary>
	/// Describes the time remaining until endTime. endTime is either a Unix timestamp or a number
	/// of seconds from now. The display uses the two largest units with a colour: white with days,
	/// yellow with hours, red under an hour. Any remaining time of zero or less shows 0 minutes 0
	/// seconds and sets timeOut. For example, 3,700 s gives "1 hour 1 minute" in yellow.
	/// </summary>
	public CLASS.TimeLeftInfo CheckTimeLeft(double endTime, bool isUnixTimestamp = false){
		string timeColorOne = "<color=#FFFFFFFF>";
		string timeColorTwo = "<color=#FFFF00FF>";
		string timeColorEnd = "<color=#FF3000FF>";
		string timeColorEndStr = "</color>";

		string displayStringColorStr = string.Empty;
		string displayString = string.Empty;
		bool  nowTimeOut = false;

		DateTime dateTimeEnd = isUnixTimestamp ? Utility.ReturnTimestamp((long)endTime) : DateTime.Now.AddSeconds(endTime);

		TimeSpan timeSpan = dateTimeEnd.Subtract (DateTime.Now);

		if (timeSpan.Days > 0) 
		{
			displayString = timeColorOne + string.Format (Localization.GetString ("001000044"), timeSpan.Days) + " " + string.Format (Localization.GetString ("001000045"), timeSpan.Hours) + timeColorEndStr;
			displayStringColorStr = timeColorOne;
		} 
		else if (timeSpan.Hours > 0) 
		{
			displayString = timeColorTwo + string.Format (Localization.GetString ("001000045"), timeSpan.Hours) + " " +  string.Format (Localization.GetString ("001000046"), timeSpan.Minutes) + timeColorEndStr;
			displayStringColorStr = timeColorTwo;
		} 
		else if (timeSpan.Minutes > 0 || timeSpan.Seconds > 0) 
		{		
			displayString = timeColorEnd + string.Format(Localization.GetString("001000046"), timeSpan.Minutes) + " " + string.Format(Localization.GetString("001000047"), timeSpan.Seconds) + timeColorEndStr;
			displayStringColorStr = timeColorEnd;
		} 
		else if ( timeSpan.Seconds <= 0 )
		{
			displayString = timeColorEnd + string.Format(Localization.GetString("001000046"), 0) + " " + string.Format(Localization.GetString("001000047"), 0) + timeColorEndStr;
			nowTimeOut = true;
			displayStringColorStr = timeColorEnd;
		}

		timeLeftInfo.dateTime = dateTimeEnd;
		timeLeftInfo.timeSpan = timeSpan;
		timeLeftInfo.displayString = displayString;
		timeLeftInfo.timeOut = nowTimeOut;
		timeLeftInfo.displayStringColorStr = displayStringColorStr;

		return timeLeftInfo;

	}

	/// <summary>
	/// The array is stored in DataManager even when empty. The CommonObtain pop-up only opens when
	/// it has at least one entry.
	/// </summary>
	public void ShowCommonObtain(ItemInfo[] itemInfoArray, bool refreshLocalPlayerItemData = false, UnityAction actionAfterClickOK = null)
	{
		DataManager.Instance.commonObtainItemInfoArray = itemInfoArray;
		if(DataManager.Instance.commonObtainItemInfoArray.Length > 0)
		{
			PanelManager.Instance.SetPopPanelInfo(PopPanelType.CommonObtain, new object[] { refreshLocalPlayerItemData, actionAfterClickOK });
			PanelManager.Instance.ShowPopPanel(PopPanelType.CommonObtain);
		}
	}

	/// <summary>
	/// Counts UTF-8 bytes, not characters. For example, "abc" is 3 bytes, and each CJK character
	/// usually takes 3. Returns true when the count is at most targetCount.
	/// </summary>
	public bool CheckTextBytes(string txt, int targetCount){
		if (Encoding.UTF8.GetBytes (txt).Length > targetCount) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares the whole text, ignoring case, with each localized string 022000001 to 022000641 (i
	/// runs from 1 to 641). Returns false on the first exact match. A word that only appears inside
	/// a longer text does not match.
	/// </summary>
	public bool CheckTextLegal(string txt){
		int legalCount = 642;
		for (int i = 1; i < legalCount; i++) {
			if (string.Compare (txt, Localization.GetString ("022" + string.Format ("{0:000000}",i)), true, CultureInfo.InvariantCulture) == 0) {				
				return false;
			}
		}
		return true;
	}

	/* <summary> Set character texture position, and scale. </summary>
	   <param name="mType"> Use "CharDisplayType" enum. </param>
	   <param name="charID"> Character id. </param>
	   <param name="mTexture"> The texture that needs to be set. </param>
	   <returns> none </returns> */
	public void SetCharTexture(CharDisplayType mType, string charID, RawImage mTexture)
	{
		// Looks up the character's picture offsets and scale in character_data. The offsets are
		// added to the texture's current localPosition, so the result depends on where the image
		// sits when called. Only the narrow layout also sets rotation; wide leaves rotation as it
		// was. An unknown charID makes the dictionary lookup throw.
		Dictionary<string, Character_Data> characterData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(MasterData.character_data);
		
		switch(mType)
		{
			case ENUM.CharDisplayType.wide:
				float posX = characterData[charID.ToString()].picture_big_x;
				float posY = characterData[charID.ToString()].picture_big_y;
				Vector2 pos = new Vector2(mTexture.transform.localPosition.x + posX, mTexture.transform.localPosition.y + posY);
				mTexture.GetComponent<RectTransform>().anchoredPosition = pos;
				float scale = characterData[charID.ToString()].picture_big_scale_xy;
				Vector2 scaleXY = new Vector2(scale,scale);
				mTexture.transform.localScale = scaleXY;
				break;
			case ENUM.CharDisplayType.narrow:
				posX = characterData[charID.ToString()].picture_small_x;
				posY = characterData[charID.ToString()].picture_small_y;
				pos = new Vector2(mTexture.transform.localPosition.x + posX, mTexture.transform.localPosition.y + posY);
				mTexture.GetComponent<RectTransform>().anchoredPosition = pos;
				scale = characterData[charID.ToString()].picture_small_scale_xy;
				scaleXY = new Vector2(scale,scale);
				mTexture.transform.localScale = scaleXY;
				float rotation = characterData[charID.ToString()].picture_rotation;		
				mTexture.transform.eulerAngles = new Vector3(0.0f, 0.0f, rotation);
				break;
		}
	}

	#region Application Functions

	// On Quit Function
	void OnApplicationQuit()
	{
		ElneRo.API.EventLog("GAME_QUIT");
	}

	// On Focus Function
	void OnApplicationFocus(bool isFocus)
	{
		// On losing focus, clears local notifications when the player turned them off. Otherwise,
		// for a logged-in player, schedules an AP-full notice and the event AP pushes. Regaining
		// focus logs a resume and clears all scheduled notifications.
		if(!isFocus)
		{
			if (!IsNotificationOn)
			{
				ElneRo.API.Instance.ClearLocalNotification();
				return;
			}

			if (GameAPI.Instance.GetLogin() != null && Utility.StringCheck(GameAPI.Instance.GetLogin().uid))
			{
				if (GameAPI.Instance.GetPlayer_Me() != null && GameAPI.Instance.GetPlayer_Me().user_data != null)
				{
					long remainTime = GameAPI.Instance.GetPlayer_Me().user_data.ap_full_timestamp - Utility.GetUtcTimestamp();

					if (remainTime > 0)
					{
						DateTime fullTime = DateTime.Now.AddSeconds(remainTime);

						// The AP-full notice is only scheduled when the local hour at which AP
						// becomes full is 9 or later.
						if (fullTime.Hour >= 9)
						{
							string title = Localization.GetString("015000044");
							string msg = Localization.GetString("015000045");
							
							ElneRo.API.Instance.RegisterLocalNotification(title, msg, (int)remainTime);
						}
					}
				}

				RegisterReceiveEventApNotification();
			}
		}
		else
		{
			ElneRo.API.EventLog("GAME_RESUME");
			ElneRo.API.Instance.ClearLocalNotification();
		}
	}

	/// <summary>
	/// For each push time from the server, schedules up to seven daily notifications at the time's
	/// offset from now plus 0 to 6 days. Offsets that are not in the future are skipped. For
	/// example, a time one hour past skips day 0 and schedules days 1 to 6. Each notification uses
	/// one of the two messages, picked at random.
	/// </summary>
	private void RegisterReceiveEventApNotification()
	{
		System.Random rnd = new System.Random();
		string title = Localization.GetString("015000082");
		string[] msg = new string[]
		{
			Localization.GetString("015000083"),
			Localization.GetString("015000084")
		};

		if (GameAPI.Instance.GetEvent_Get_Push_At() != null && GameAPI.Instance.GetEvent_Get_Push_At().time.Length > 0)
		{
			long stamp = Utility.GetTimestamp(DateTime.Now);

			for(int i = 0; i < GameAPI.Instance.GetEvent_Get_Push_At().time.Length; i ++)
			{
				long pushDelay = GameAPI.Instance.GetEvent_Get_Push_At().time[i] - stamp;

				for (int j = 0; j < 7; j++)
				{
					if (pushDelay + CONST.ONE_DAY_SECONDS * j > 0)
					{
						ElneRo.API.Instance.RegisterLocalNotification(title, msg[rnd.Next(2)], (int)pushDelay + CONST.ONE_DAY_SECONDS * j);
					}
				}
			}
		}
	}

	#endregion Application Functions

	/// <summary>
	/// An empty hint means every entry condition holds, so the stage confirm pop-up opens. Any
	/// other hint is shown as a toast.
	/// </summary>
	public void TryOpenStageConfirm(string stageKey)
	{
		string cantEnterStageHintText = OpenStageConfirm(stageKey);

		if (!Utility.StringCheck(cantEnterStageHintText))
		{
			PanelManager.Instance.SetPopPanelInfo(PopPanelType.EnterStageConfirm, new object[] { stageKey });
			PanelManager.Instance.ShowPopPanel(PopPanelType.EnterStageConfirm);
		}
		else
		{
			PanelManager.Instance.ShowToastMessage(cantEnterStageHintText);
		}
	}

	/// <summary>
	/// Collects one line for each prerequisite stage not yet finished, plus a line when the
	/// player's level is below the stage's user_lv. Lines are joined with newlines, and the result
	/// is empty when the stage may be entered.
	/// </summary>
	public string OpenStageConfirm(string stageKey){
		string stageName = string.Empty;
		string hintStr = string.Empty;
		string hintOneStr = string.Empty;
		bool mIsUnFinished;
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		Stage_Data tmpStageData = stageData[stageKey];
		if(tmpStageData.conditions.stage_clear.Length>0){
			foreach(string s in tmpStageData.conditions.stage_clear){
				mIsUnFinished = true;
				int _type = stageData[s].type;
				string typeStr = _type.ToString();
				// Whether event or normal progress is checked depends on the target stage, not the
				// prerequisite. A prerequisite missing from progress data counts as unfinished.
				if(IsEventStage(stageKey)){
					if(GameAPI.Instance.GetPlayer_Event_Stage().stage_data.ContainsKey(typeStr))
					{
						if (GameAPI.Instance.GetPlayer_Event_Stage().stage_data[typeStr].stage.ContainsKey(s))
						{
							if (GameAPI.Instance.GetPlayer_Event_Stage().stage_data[typeStr].stage[s].is_finished)
							{
								mIsUnFinished = false;
							}
						}
					}
				}else{
					if(GameAPI.Instance.GetPlayer_Stage().stage_data.ContainsKey(typeStr))
					{
						if (GameAPI.Instance.GetPlayer_Stage().stage_data[typeStr].stage.ContainsKey(s))
						{
							if (GameAPI.Instance.GetPlayer_Stage().stage_data[typeStr].stage[s].is_finished)
							{
								mIsUnFinished = false;
							}
						}
					}
				}
				if(mIsUnFinished){					
					Stage_Data mData = stageData[s];

					// Main and Elite prerequisites get an area label in the hint; other types get
					// an empty label.
					if (mData.type == (int)AreaType.Main)
					{
						stageName = Localization.GetString("010000047");
					}
					else if (mData.type == (int)AreaType.Elite)
					{
						stageName = Localization.GetString("010000048");
					}
					else
					{
						stageName = string.Empty;
					}

					hintOneStr = string.Format(Localization.GetString("010000069"), stageName, Localization.GetString(mData.sub_title), Localization.GetString(mData.name));
					hintStr = hintStr == string.Empty ? hintOneStr : hintStr + "\n" + hintOneStr;
				}
			}
		}
		if(tmpStageData.conditions.user_lv > 0 && GameAPI.Instance.GetPlayer_Me().user_data.level<tmpStageData.conditions.user_lv){
			hintOneStr = string.Format(Localization.GetString("010000068"),tmpStageData.conditions.user_lv);
			hintStr = hintStr == string.Empty ? hintOneStr : hintStr + "\n" + hintOneStr;
		}
		return hintStr;
	}

	/// <summary>
	/// Ignores times that are not in the future and times already registered. Otherwise starts a
	/// coroutine that sets openShopStoreRedPoint once that time has passed.
	/// </summary>
	public void RegisterOpenShopStoreRedPoint(long time)
	{
		if (Utility.GetTimestamp(System.DateTime.Now) >= time)
		{
			return;
		}

		if (openRedPointTimeList.Contains(time))
		{
			return;
		}

		openRedPointTimeList.Add(time);

		StartCoroutine(OpenRedPoint(time));
	}

	private IEnumerator OpenRedPoint(long time)
	{
		yield return new WaitUntil(() =>
		{
			// Waits until now is strictly greater than the time. Registration only rejects times
			// up to now, so there is always at least one frame of waiting.
			return Utility.GetTimestamp(System.DateTime.Now) > time;
		});

		openShopStoreRedPoint = true;
	}

	/// <summary>
	/// The value is a comma-separated list, and targetKey must equal one whole entry. For example,
	/// "a,bc" contains "bc" but not "b". A missing key returns false.
	/// </summary>
	public bool PlayerPerfsContainKey(string playerPerfsKey, string targetKey)
	{
		if (ObscuredPrefs.HasKey(playerPerfsKey))
		{
			string value = ObscuredPrefs.GetString(playerPerfsKey);
			List<string> tmpList = value.Split(',').ToList();
			if (tmpList.Contains(targetKey))
			{
				return true;
			}

			return false;

		}

		return false;
	}

	/// <summary>
	/// Appends with a comma and does not check for duplicates. For example, "a,b" plus "c" becomes
	/// "a,b,c", and adding "c" again makes "a,b,c,c".
	/// </summary>
	public void SetPlayerPerfsValue(string playerPerfsKey, string targetValue)
	{

		if (ObscuredPrefs.HasKey(playerPerfsKey))
		{
			string oldValue = ObscuredPrefs.GetString(playerPerfsKey);

			ObscuredPrefs.SetString(playerPerfsKey, oldValue + "," + targetValue);
		}
		else
		{
			ObscuredPrefs.SetString(playerPerfsKey, targetValue);
		}
	}

	/// <summary>
	/// Party slots are keyed by the use_party index as a string. A zero id marks an empty slot, so
	/// the first non-zero id is returned, or an empty string when all slots are empty.
	/// </summary>
	public string GetFirstCharIdInUseParty(){
		foreach (int tmpCharId in GameAPI.Instance.GetPlayer_Party().party_data[GameAPI.Instance.GetPlayer_Party().use_party.ToString()])
		{
			if(tmpCharId != 0){
				return tmpCharId.ToString();
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Unlocks the button when the player's level reaches the act_lv stored for this UI type. A
	/// locked button is greyed, has its unlock tip shown with the level filled into hintKey, and
	/// loses its click handler. The button must have children "main", "unLockTip" and
	/// "unLockTip/Tip_Text".
	/// </summary>
	public void CheckUIActive(GameObject button, EventListener.VoidDelegate buttonClickedAction, UI_ACTIVE_TYPE uiActiveType, string hintKey = "016000076")
	{
		Dictionary<string, UI_Activate_Data> uiActivateData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(MasterData.ui_activate_data);
		int playerLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
		int unlockLv = uiActivateData[((int)uiActiveType).ToString()].act_lv;

		bool isUnlock = playerLv >= unlockLv;
		Color color = isUnlock ? Color.white : Color.gray;
		EventListener.VoidDelegate action = isUnlock ? buttonClickedAction : null;
		string text = isUnlock ? string.Empty : Localization.GetString(hintKey, unlockLv);

		Utility.SetColor(button.transform.Find("main"), color);
		button.transform.Find("unLockTip").gameObject.SetActive(!isUnlock);
		
		EventListener.Get(button).onClick = action;
		Utility.GetComponent<Text>(button, "unLockTip/Tip_Text").text = text;
	}

	/// <summary>
	/// Uses the same level rule as CheckUIActive, but only returns the result and leaves the UI
	/// untouched.
	/// </summary>
	public bool UIAchieveActiveLv(UI_ACTIVE_TYPE uiActiveType)
	{
		Dictionary<string, UI_Activate_Data> uiActivateData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(MasterData.ui_activate_data);
		int playerLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
		int unlockLv = uiActivateData[((int)uiActiveType).ToString()].act_lv;

		bool isUnlock = playerLv >= unlockLv;

		return isUnlock;
	}

	//判斷是否為活動區域
	public bool IsEventStage(string stageId)
	{
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		Game_Settings_Table_Data game_settings_table_data = MasterDataManager.Instance.GetMaster_Data<Game_Settings_Table_Data>(MasterData.game_settings_table_data);

		// Both bounds from game settings are inclusive.
		return stageData[stageId].type >= game_settings_table_data.bonus_map_type_min && stageData[stageId].type <= game_settings_table_data.bonus_map_type_max ? true : false;
	}

	//判斷是否為每日區域
	public bool IsDailyStage(string stageId)
	{
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		// A stage counts as daily when its type falls in the inclusive AreaType range from
		// Equipment_River to Challenge_Monster, so the enum order between them matters.
		return stageData[stageId].type >= (int)AreaType.Equipment_River && stageData[stageId].type <= (int)AreaType.Challenge_Monster ? true : false;
	}

	//判斷是否為每日區域
	public bool IsDailyStage(AreaType areaType)
	{
		return areaType >= AreaType.Equipment_River && areaType <= AreaType.Challenge_Monster? true : false;
	}
	

	//判斷是否為活動區域ID
	public bool IsEventArea(string areaId){

		Game_Settings_Table_Data game_settings_table_data = MasterDataManager.Instance.GetMaster_Data<Game_Settings_Table_Data>(MasterData.game_settings_table_data);
		Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<Area_Data>(MasterData.area_data);
		// Unlike IsEventStage, this tests the area's group rather than a stage type, against the
		// same inclusive bounds.
		return areaData.area[areaId].group >= game_settings_table_data.bonus_map_type_min && areaData.area[areaId].group <= game_settings_table_data.bonus_map_type_max ? true : false;
	}

	/// <summary>
	/// Adds up star counts of every stage in every area that shares this area's group. The total
	/// therefore covers the whole event group, not just one area.
	/// </summary>
	public int GetEventStageTotalStarCount(string areaId){

		Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<Area_Data>(MasterData.area_data);
		string groupStr = areaData.area[areaId].group.ToString();
		int sumStar = 0;
		foreach(string s in areaData.area.Keys){
			Area areaTmp = areaData.area[s];
			if(Utility.LoadString(areaTmp.group) == groupStr){
				
				foreach(string sTmp in areaTmp.stages.Keys){
					sumStar = sumStar + DataManager.Instance.GetStageStarCount(sTmp);
				}

			}
		}
		return sumStar;
	}

	/// <summary>
	/// On iPhone the store is initialised first and the product query follows in OniOSInit. Other
	/// platforms query directly. The optional callback runs only when that query succeeds.
	/// </summary>
	public void InitIAPInfo(string[] productIdArray, UnityAction _actionAfterInitComplete = null)
	{
		actionAfterInitComplete = _actionAfterInitComplete;

		switch (Application.platform)
		{
			default:
				ElneRo.API.Instance.QueryProductInfo(productIdArray, GameAPI.Instance.PUBLICKEY, OnQueryProductInfo);
				break;
			case RuntimePlatform.IPhonePlayer:
				ElneRo.API.Instance.iOSIAPInit(productIdArray, OniOSInit, productIdArray);
				break;
		}
	}

	/// <summary>
	/// Queries products whatever isSuccess reports, using the ids carried through userData.
	/// </summary>
	private void OniOSInit(bool isSuccess, object userData)
	{
		string[] productIdArray = (string[])userData;
		ElneRo.API.Instance.QueryProductInfo(productIdArray, GameAPI.Instance.PUBLICKEY, this.OnQueryProductInfo);
	}
						     
	/// <summary>
	/// On failure, with the first-purchase pop-up open, the message's button closes that pop-up.
	/// Otherwise the message is shown with MessageType.BackPanel.
	/// </summary>
	private void OnQueryProductInfo(bool isSuccess, object userData)
	{
		
		if (isSuccess)
		{
			if (actionAfterInitComplete != null)
			{
				actionAfterInitComplete();
			}

			actionAfterInitComplete = null;
		}
		else
		{
			if (GamePanelManager.Instance.CurrentPopPanelType == PopPanelType.NewFirstPurchase)
			{
				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("001000027"), new UnityAction[] { delegate () {
						PanelManager.Instance.ClosePopPanel(PopPanelType.NewFirstPurchase);
					}}
				);
			}
			else
			{
				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("001000027"), MessageType.BackPanel);
			}
		}
	}

	/// <summary>
	/// Locks buttons, creates a server order, and then starts the platform purchase using that
	/// order's gameorder and server_number. Every failure unlocks the buttons and shows the same
	/// error message. A successful purchase goes on to ResultCheck, which keeps the lock until the
	/// result is settled.
	/// </summary>
	public void Purchase(string product_serial_number, string product_id, UnityAction buy_success_action = null)
	{
		GameManager.Instance.SetButtonLock(true);
		GameAPI.Instance.Player_Buy_Quartz_Order(product_serial_number, delegate (bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				string server_trasaction_id = GameAPI.Instance.GetPlayer_Buy_Quartz_Order().buy_quartz_order.server_number;
				string game_order = GameAPI.Instance.GetPlayer_Buy_Quartz_Order().buy_quartz_order.gameorder;
				ElneRo.API.Instance.Purchase(product_id, game_order, server_trasaction_id, GameAPI.Instance.PlatformID, GameAPI.Instance.PUBLICKEY, delegate (bool isSuccess2, object userData2)
				{
					if (isSuccess2)
					{
						ResultCheck(0, product_id, buy_success_action);
					}
					else
					{
                        GameManager.Instance.SetButtonLock(false);
						buy_success_action = null;
						PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("001000027"), MessageType.Confirm);
					}
				});
			}
			else
			{
				GameManager.Instance.SetButtonLock(false);
				buy_success_action = null;
				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("001000027"), MessageType.Confirm);
			}
		});
	}

	/// <summary>
	/// Asks the server for the order result. On success it logs the first top-up and the purchase
	/// with the matching product's price, runs the success action once and unlocks buttons. On
	/// failure it increases the retry count and hands over to CheckOrder. When no product id
	/// matches, the logs use a new empty Product.
	/// </summary>
	private void ResultCheck(int retry, string product_id, UnityAction buy_success_action = null)
	{
		API.Product mProduct = new API.Product();
		string game_order = GameAPI.Instance.GetPlayer_Buy_Quartz_Order().buy_quartz_order.gameorder;

		foreach (API.Product product in ElneRo.API.Instance.GetProductInfo().products)
		{
			if (product.id == product_id)
			{
				mProduct = product;
			}
		}


		GameAPI.Instance.Player_Buy_Quartz_Result(game_order, delegate (bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				if (GameAPI.Instance.GetPlayer_Buy_Quartz_Result().is_first_topup)
				{
					API.EventLog("FIRST_PAY", new string[] { "0", mProduct.currencyCode, Utility.LoadFloat(mProduct.price).ToString() });
				}

				string deviceType = string.Empty;

				// Android logs device type "1"; iPhone leaves it empty.
				switch (Application.platform)
				{
					case RuntimePlatform.Android:
						deviceType = "1";
						break;
					case RuntimePlatform.IPhonePlayer:
						break;
				}

				API.EventLog("STORE_COIN", new string[] { deviceType, "0", mProduct.currencyCode, Utility.LoadFloat(mProduct.price).ToString() });

				if (buy_success_action != null)
				{
					buy_success_action();
				}

				buy_success_action = null;
				GameManager.Instance.SetButtonLock(false);
			}
			else
			{
				retry++;
				CheckOrder(retry, product_id, buy_success_action);
			}
		});
	}

	/// <summary>
	/// Retries every 2 s while retry is below 15. The first check runs with retry 0, so at most 15
	/// result queries are made over about 28 s before buttons unlock and the error message appears.
	/// </summary>
	private void CheckOrder(int retry, string product_id, UnityAction buy_success_action = null)
	{
		if (retry < 15)
		{
			Sequence mSequence = DOTween.Sequence();
			mSequence.AppendInterval(2.0f).AppendCallback(() =>
			{
				ResultCheck( retry,product_id, buy_success_action);
			});
		}
		else
		{
			GameManager.Instance.SetButtonLock(false);
			buy_success_action = null;

			PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("001000027"), MessageType.Confirm);
		}
	}

	/// <summary>
	/// Clears each image's texture and, when also_set_alpha is set, makes it fully transparent.
	/// </summary>
	public void SetTextureNull(bool also_set_alpha, params RawImage[] rawImageArray)
	{
		foreach (RawImage tmpRawImage in rawImageArray)
		{
			tmpRawImage.texture = null;
			if(also_set_alpha){
				Utility.SetAlpha(tmpRawImage.transform, 0f);
			}
		}
	}

	/// <summary>
	/// Encrypts the UTF-8 text with RijndaelManaged at its default settings. The key and IV are the
	/// MD5 hashes of GameAPI.KEY and GameAPI.IV, 16 bytes each. The result is written as Base64 to
	/// persistentDataPath/Data/ plus path, creating the folder if needed. Any existing file with
	/// that name is replaced.
	/// </summary>
	public void SaveFile(string text, string path){
		byte[] mText = Encoding.UTF8.GetBytes(text);

		byte[] keyBytes = Encoding.UTF8.GetBytes(GameAPI.KEY);
		byte[] ivBytes = Encoding.UTF8.GetBytes(GameAPI.IV);


		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] key = md5.ComputeHash(keyBytes);
		byte[] iv = md5.ComputeHash(ivBytes);


		RijndaelManaged rm = new RijndaelManaged();
		ICryptoTransform ict = rm.CreateEncryptor(key, iv);


		byte[] result = ict.TransformFinalBlock(mText, 0, mText.Length);

		string mPath = Application.persistentDataPath+"/Data/";
		if (!Directory.Exists(mPath))
		{
			Directory.CreateDirectory(mPath);
		}
			
		File.WriteAllText(mPath + path, Convert.ToBase64String(result));
	}

	/// <summary>
	/// True as soon as one owned item has abandon equal to 3 in item_data. False when no item data
	/// has been loaded or the player owns no items.
	/// </summary>
	public bool PlayerHaveItemCouldUse(){
		bool canUse = false;
		if(GameAPI.Instance.GetPlayer_Item() != null && GameAPI.Instance.GetPlayer_Item().item_data.Count>0){
			Dictionary<string, Item_Data> itemData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(MasterData.item_data);
			foreach(string s in GameAPI.Instance.GetPlayer_Item().item_data.Keys){
				if(itemData[s].abandon == 3){
					canUse = true;
					break;
				}
			}
		}
		return canUse;
	}

	#region 數值計算公式
	/* <summary> Formula to calculate attribute value. </summary>
	   <param name="default_value"> char_lv_up_data attribute value. </param>
	   <param name="lv"> temp_Char. </param>
	   <param name="quality_lv"> temp_Char. </param>
	   <returns> Attribute value. </returns> */
	public float GetAttributeValue(float default_value, int lv, int quality_lv)
	{		
		// Adds a tenth of the base value per level and quality squared over 30 times the base,
		// then rounds to four decimals with midpoints away from zero. For example, base 100, level
		// 20 and quality 3 give 100 + 200 + 30 = 330.
		float mResult = default_value + (lv / 10.0f * default_value) + (Utility.LoadFloat(Math.Pow(quality_lv, 2) / 30) * default_value);
		mResult = Utility.LoadFloat(Math.Round(mResult, 4, MidpointRounding.AwayFromZero));
		return mResult;
	}

	/* <summary> Calculating the experience required to reach level N. </summary>
	   <param name="lv"> Level. </param>
	   <returns> Need experience. </returns> */
	public long GetLvUpExpCost(int lv)
	{
		// For example, level 5 needs 200 + 200 × 25 = 5,200.
		long mResult = 200 + 200 * Convert.ToInt64(Math.Pow(lv, 2));
		return mResult;
	}
	/* <summary> Calculating the guild gold required to reach level N. </summary>
	   <param name="quality_lv"> Quality level. </param>
	   <returns> Need guild gold. </returns> */
	public int GetGuildGoldCost(int quality_lv)
	{
		// For example, quality 3 gives 1304 × 9 / 15 = 782.4, which rounds to 782.
		int mResult = Convert.ToInt32(Math.Round((1304 * Math.Pow(quality_lv, 2)) / 15, MidpointRounding.AwayFromZero));
		return mResult;
	}
	/* <summary> Calculating the upgrade item required to reach level N. </summary>
	   <param name="quality_lv"> Quality level. </param>
	   <returns> Need upgrade item. </returns> */
	public int GetUpgradeItemCost(int quality_lv)
	{
		// Math.Pow returns a double, so the division is not integer division. For example, quality
		// 3 gives 15 + 540 / 45 = 27.
		int mResult = Convert.ToInt32(Math.Round(15 + (20 * Math.Pow(quality_lv, 3)) / 45, MidpointRounding.AwayFromZero));
		return mResult;
	}
	#endregion
	#region 按鈕跳轉頁面功能
	/* <summary> Jump function common used. </summary>
	< param name="move_type"> Jump aciton. </param>
	< param name="move_value"> Jump target. </param>
	<returns> None. </returns> */
	public void MoveByTypeAndValue(int move_type, string move_value){
		switch ((BUTTON_GOTO_TYPE)move_type)
		{
			case BUTTON_GOTO_TYPE.NORMAL_STAGE:
			case BUTTON_GOTO_TYPE.ELITE_STAGE:
				GameManager.Instance.TryOpenStageConfirm(move_value);
				break;
			case BUTTON_GOTO_TYPE.STORE:
				switch ((SHOP_STORE_TYPE)Utility.LoadInt(move_value))
				{
					case SHOP_STORE_TYPE.Normal:
					case SHOP_STORE_TYPE.HonorGold:
					case SHOP_STORE_TYPE.HonorSilver:
					case SHOP_STORE_TYPE.Guild:
					case SHOP_STORE_TYPE.Equip:

						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Shop, ENUM.PanelType.Main, new object[] { (SHOP_STORE_TYPE)Utility.LoadInt(move_value) });
						PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Shop, 0f);
						
						break;
					case SHOP_STORE_TYPE.Travel:

						UnityAction ObtainAction = delegate ()
						{
							//check的時候是以信物失效狀態自動隱藏為優先
							CheckTimeLeft(GameAPI.Instance.GetPlayer_Shop_Info().shop_mystic_expired_at, true);
							// Takes the toast path when no expiry is set (0) or the time read back
							// from the shared timeLeftInfo has run out.
							if (GameAPI.Instance.GetPlayer_Shop_Info().shop_mystic_expired_at == 0 || timeLeftInfo.timeOut)
							{
								PanelManager.Instance.ShowToastMessage("041000126");
							}
							else
							{
								PanelManager.Instance.ShowPanel(ENUM.GamePanelType.TravelShop, 0f);
							}
						};

						if (GameAPI.Instance.GetPlayer_Shop_Info() == null)
						{
							GameAPI.Instance.Player_Shop_Info(new int[] { (int)SHOP_STORE_TYPE.Travel }, delegate (bool isSuccess, int errorCode, object userData)
							{
								if (isSuccess)
								{
									ObtainAction();
								}
							});
						}
						else
						{
							ObtainAction();
						}

						break;
				}
			break;
			case BUTTON_GOTO_TYPE.GACHA:

				UnityAction GotoGachaAction = delegate ()
				{
					PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.GachaInfo, ENUM.PanelType.Main, new object[] { move_value });
					PanelManager.Instance.ShowPanel(ENUM.GamePanelType.GachaInfo, 0f);
				};

				if (GameAPI.Instance.GetGacha_List() != null)
				{
					GotoGachaAction();
				}
				else
				{
					// The gacha panel opens after the list request returns, whether or not it
					// succeeded.
					GameAPI.Instance.Gacha_List(delegate (bool isSuccess, int errorCode, object userData)
					{
						GotoGachaAction();
					});
				}

				break;
			case BUTTON_GOTO_TYPE.CHALLENGE:
				Dictionary<string, UI_Activate_Data> uiActivateData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(MasterData.ui_activate_data);
				int userLv = GameAPI.Instance.GetPlayer_Me().user_data.level,
					needLv = 0,
					areaType = Utility.LoadInt(move_value);

				string warnActionType = string.Empty;

				GamePanelType panelType = GamePanelType.Title;

				StageType stageType = StageType.None;

				// Each area type reads its unlock level, warning text and target panel from a
				// fixed ui_activate_data id. Types 5 to 7 also choose an SPStage mode.
				switch (areaType)
				{
					case 1://銅雀台
						needLv = uiActivateData["29"].act_lv;
						warnActionType = Localization.GetString("025000001");
						panelType = GamePanelType.Arena;
						break;
					case 2://特謀關

						break;
					case 3://野外探險者
						needLv = uiActivateData["24"].act_lv;
						warnActionType = Localization.GetString("034000011");
						panelType = GamePanelType.FieldExploration;
						break;
					case 4://穿過迷幻之界
						needLv = uiActivateData["25"].act_lv;
						warnActionType = Localization.GetString("031000027");
						panelType = GamePanelType.Cave;
						break;

					case 5:
						needLv = uiActivateData["26"].act_lv;
						warnActionType = Localization.GetString("027000005");
						panelType = GamePanelType.SPStage;
						stageType = StageType.Coin;
						break;

					case 6:
						needLv = uiActivateData["27"].act_lv;
						warnActionType = Localization.GetString("027000007");
						panelType = GamePanelType.SPStage;
						stageType = StageType.Exp;
						break;

					case 7:
						needLv = uiActivateData["28"].act_lv;
						warnActionType = Localization.GetString("027000001");
						panelType = GamePanelType.SPStage;
						stageType = StageType.Challenge;
						break;
				}

				if (userLv >= needLv)
				{
					//如果getstagetype = 0 那就代表某個特別的ga
					if (stageType != StageType.None)
					{
						PanelManager.Instance.SetPanelInfo(panelType, ENUM.PanelType.Main, new object[] { stageType });
					}

					PanelManager.Instance.ShowPanel(panelType, 0f);
				}
				else
				{
					string warnMsg = warnActionType + Localization.GetString("016000076",needLv);
					PanelManager.Instance.ShowToastMessage(warnMsg);
				}

				break;
			case BUTTON_GOTO_TYPE.EVENT:
				// If the Event panel is already current, only its tab changes; otherwise the panel
				// opens on that tab.
				if (GamePanelManager.Instance.CurrentPanel.type == GamePanelType.Event)
				{
					PanelManager.Instance.GetPanelScript<Event_Main>(GamePanelType.Event, PanelType.Main).ChangeTab(move_value);
				}
				else
				{
					PanelManager.Instance.SetPanelInfo(GamePanelType.Event, PanelType.Main, new object[] { move_value });
					PanelManager.Instance.ShowPanel(GamePanelType.Event, 0f);
				}
				break;
			case BUTTON_GOTO_TYPE.EVENT_STAGE:

				UnityAction GotoEventGa = delegate()
				{
					// The choice pop-up opens if at least one event stage group has an end_at not
					// yet passed; otherwise a toast is shown.
					bool hasEvent = false;
					foreach(string s in GameAPI.Instance.GetPlayer_Event_Stage().stage_data.Keys){
						if(Utility.GetTimestamp(System.DateTime.Now) <= GameAPI.Instance.GetPlayer_Event_Stage().stage_data[s].end_at){
							hasEvent = true;
							break;
						}
					}
					if(hasEvent){
						PanelManager.Instance.ShowPopPanel(PopPanelType.ChoiceEventStage);
					}else{
						PanelManager.Instance.ShowToastMessage(Localization.GetString("041000120"));
					}
				};

				if (GameAPI.Instance.GetPlayer_Event_Stage() != null)
				{
					GotoEventGa();
				}
				else
				{
					GameAPI.Instance.Player_Event_Stage(delegate (bool isSuccess, int errorCode, object userData)
					{
						if (isSuccess)
						{
							GotoEventGa();
						}
					});
				}
				break;
			case BUTTON_GOTO_TYPE.MEMBER:

				// Every member option targets the first character in the active party. That id is
				// an empty string when the party has no characters.
				string charId = GameManager.Instance.GetFirstCharIdInUseParty();

				switch(move_value){
					case "1":
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.PartyUnitInfo, ENUM.PanelType.Main, new object[] { charId });
						PanelManager.Instance.ShowPanel(GamePanelType.PartyUnitInfo, 0f);

						break;
					case "2":
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Forging, ENUM.PanelType.Main, new object[] { charId });
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Forging, ENUM.PanelType.Bottom, new object[] { charId });
						// The Equip bottom panel script is given the character id here as well,
						// before Forging opens.
						PanelManager.Instance.GetPanelScript<Member_Bot>(ENUM.GamePanelType.Equip, ENUM.PanelType.Bottom).SetCharacteID(charId);
						PanelManager.Instance.ShowPanel(GamePanelType.Forging, 0f);

						break;
					case "3":
						PanelManager.Instance.GetPanelScript<Equip_Main>(ENUM.GamePanelType.Equip, ENUM.PanelType.Main).nowCharId = charId;
						PanelManager.Instance.GetPanelScript<Member_Bot>(ENUM.GamePanelType.Equip, ENUM.PanelType.Bottom).SetCharacteID(charId);
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Equip, ENUM.PanelType.Bottom, new object[] { charId });
						PanelManager.Instance.ShowPanel(GamePanelType.Equip, 0f);
						break;
					case "4":
						Dictionary<string, UI_Activate_Data> uiActivateDataSoc = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(MasterData.ui_activate_data);
						int userLvSoc = GameAPI.Instance.GetPlayer_Me().user_data.level,
							needLvSoc = uiActivateDataSoc["21"].act_lv;

						string warnMsg = Localization.GetString("805020209");

						if (userLvSoc >= needLvSoc)
						{
							// The bond popup belongs over the unit list and closes itself without it.
							PanelManager.Instance.ShowPanel(GamePanelType.PartyUnitSelect, 0f);
							PanelManager.Instance.SetPopPanelInfo(PopPanelType.Relationship, new object[] { charId });
							PanelManager.Instance.ShowPopPanel(PopPanelType.Relationship);
						}
						else
						{
							warnMsg = warnMsg + Localization.GetString("016000076",needLvSoc);
							PanelManager.Instance.ShowToastMessage(warnMsg);
						}
						break;
					default:
						PanelManager.Instance.ShowPanel(GamePanelType.PartyUnitSelect, 0f);

						break;				
				}

				break;
			case BUTTON_GOTO_TYPE.PRACTICE:
				Dictionary<string, UI_Activate_Data> uiActivateDataP = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(MasterData.ui_activate_data);
				int userLvP = GameAPI.Instance.GetPlayer_Me().user_data.level,
				needLvP = 0,
				type = Utility.LoadInt(move_value);

				string warnActionTypeP = string.Empty;

				GamePanelType panelTypeP = GamePanelType.Title;

				// Each practice type reads its unlock level from a fixed ui_activate_data id. An
				// unlisted type keeps level 0 and the Title panel.
				switch (type)
				{
					case 1:
						needLvP = uiActivateDataP["19"].act_lv;
						warnActionTypeP = Localization.GetString("028000001");
						panelTypeP = GamePanelType.Practice;
						break;
					case 2:
						needLvP = uiActivateDataP["22"].act_lv;
						warnActionTypeP = Localization.GetString("030000099");
						panelTypeP = GamePanelType.SoulWeapon;
						break;
					case 3:
						needLvP = uiActivateDataP["20"].act_lv;
						warnActionTypeP = Localization.GetString("030000098");
						panelTypeP = GamePanelType.Soul;
						break;
					case 4:
						needLvP = uiActivateDataP["37"].act_lv;
						warnActionTypeP = Localization.GetString("038000079");
						panelTypeP = GamePanelType.MythMonster;
						break;
				}

				if (userLvP >= needLvP)
				{
					PanelManager.Instance.ShowPanel(panelTypeP, 0f);
				}
				else
				{
					string warnMsg = warnActionTypeP + Localization.GetString("016000076",needLvP);
					PanelManager.Instance.ShowToastMessage(warnMsg);
				}
				break;
			case BUTTON_GOTO_TYPE.GUARDIAN:

				PanelManager.Instance.ShowPanel(GamePanelType.Guardian, 0f);

				break;
			case BUTTON_GOTO_TYPE.BUY_GOLD:
				
				PanelManager.Instance.ShowPopPanel(PopPanelType.BuyGold);

				break;
			case BUTTON_GOTO_TYPE.BUY_AP:

				PanelManager.Instance.ShowPopPanel(PopPanelType.BuyAp);

				break;
			case BUTTON_GOTO_TYPE.SOCIALITY:

				PanelManager.Instance.SetPanelInfo(GamePanelType.Mail, PanelType.Main, new object[] { move_value });
				PanelManager.Instance.ShowPanel(GamePanelType.Mail, 0f);

				break;
		}
	}

	/// <summary>
	/// Builds a skill's displayed value from effect_data at skill level lv. Types 0 to 2 are linear
	/// in the level; for example, type 0 with parameter_a 10, parameter_b 2 and level 3 gives 10 +
	/// 2 × 2 = 14. Type 3 uses the owned unit's reduced cooldown, or the base skill_cd when the
	/// unit is not owned. Any other type returns "0".
	/// </summary>
	public string SwitchSkillContentValue(int type, int effectKey, int lv, string id){

		Effect_Data effectData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Effect_Data>>(MasterData.effect_data)[effectKey.ToString()];
		float contentValue = 0f;
		switch(type)
		{
		case 0:	
			contentValue = effectData.parameter_a + ((lv -1) * effectData.parameter_b);
			break;
		case 1:	
			contentValue = effectData.parameter_f + ((lv -1) * effectData.parameter_g);
			break;
		case 2:	//機率特別處理
			contentValue = effectData.parameter_c + ((lv -1) * effectData.parameter_e);
			break;
		case 3:	//大招CD種類多，特別處理
			if(DataManager.Instance.CheckHaveUnit(id)){
				// CharacterStatManager is initialised before each cooldown calculation for the
				// owned unit.
				CharacterStatManager.Instance.Init();
				contentValue = CharacterStatManager.Instance.CDReductionTime(CharacterStatManager.Instance.ConvertToData(id, DataManager.Instance.GetUnitData(id)), effectKey.ToString());
			}else{
				contentValue = effectData.skill_cd;
			}
			break;			
		}
		return contentValue.ToString();
	}

	/// <summary>
	/// Toggles the optional "special_reward" child on each object. Objects without that child are
	/// skipped.
	/// </summary>
	public void CheckEventSpecialRewardObjEffectActive(List<GameObject> rewardObjList, bool active)
	{
		foreach (GameObject go in rewardObjList)
		{
			if (go.transform.Find("special_reward") != null)
			{
				go.transform.Find("special_reward").gameObject.SetActive(active);
			}
		}
	}

	public void InactiveEventSpecialRewardObjEffect(List<GameObject> specialRewardObjList)
	{
		foreach (GameObject go in specialRewardObjList)
		{
			if (go.transform.Find("special_reward") != null)
			{
				go.transform.Find("special_reward").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Marks each character in the active party for a power recheck. Zero ids are empty slots and
	/// are skipped.
	/// </summary>
	public void SetUsingPartyReCheckPower(){
		int partyIndex = GameAPI.Instance.GetPlayer_Party().use_party;
		int[] charIdArray = GameAPI.Instance.GetPlayer_Party().party_data[partyIndex.ToString()];
		for (int i = 0; i < charIdArray.Length; i++)
		{
			if (charIdArray[i] != 0)
			{
				CharacterStatManager.Instance.ShouldCheckPower(charIdArray[i].ToString());
			}
		}
	}
	#endregion

    /// <summary>
    /// A one-shot flag stored per player uid. The flag is cleared before the transaction data is
    /// checked, so the first-purchase pop-up opens at most once per setting of the flag, and only
    /// when view_status is true.
    /// </summary>
    public void CheckShowNewFirstPurchsePopup()
	{
		if (ObscuredPrefs.HasKey(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid) && ObscuredPrefs.GetBool(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid))
		{
			ObscuredPrefs.SetBool(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid, false);

			if (GameAPI.Instance.GetEvent_Firstv2_Transaction() != null)
			{
				if(GameAPI.Instance.GetEvent_Firstv2_Transaction().view_status)
				{
					PanelManager.Instance.ShowPopPanel(PopPanelType.NewFirstPurchase);
				}
			}
		}
	}

	/// <summary>
	/// onBack is not cleared here; LoadScene handles that separately.
	/// </summary>
	public void UnRegisterAllRefreshNotificationCallBack()
	{
		onQuartzRefresh = null;
		onGoldRefresh = null;
		onGuildCoinRefresh = null;
		onPlayerLevelRefresh = null;
		onPlayerExpRefresh = null;
		onApRefresh = null;
		onStamina = null;
	}

	/// <summary>
	/// Saves the stage's area star count before battle so the change can be compared afterwards. It
	/// then records the stage, chooses the panel to return to, and loads Gameplay. The event check
	/// runs first, so a stage that counts as both event and daily returns to EventStage.
	/// </summary>
	public void SetLastEnterStageInfoAndGotoBattle(string stageId)
	{
		Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<Area_Data>(MasterData.area_data);

		DataManager.Instance.oldAreaStarDic[areaData.area_of_stage[stageId]] = DataManager.Instance.GetAreaStarCount(areaData.area_of_stage[stageId]);

		DataManager.Instance.SetStageID(stageId);
		DataManager.Instance.SetLastEnteredStageInfo(stageId, StageType.Main);

		if (IsEventStage(stageId))
		{
			SetSceneAction(null, GamePanelType.EventStage);
		}
		else if (IsDailyStage(stageId))
		{
			// Daily stage entry writes the same timestamp key that EndlessAbyssHouseHasRedPoint
			// reads, so entering a daily stage resets that red point.
			GameManager.Instance.SetLastTimeInDailyStage();
			SetSceneAction(null, GamePanelType.DailyStage);
		}
		else
		{
			SetSceneAction(null, GamePanelType.Stage);
		}

		LoadScenes("Gameplay");
	}

	/// <summary>
	/// Shows the red point only after the feature's unlock level (ui_activate_data id 38) is
	/// reached. Once unlocked, it shows when no click time has been stored, or when more than
	/// 21,600 seconds (six hours) have passed since the stored time.
	/// </summary>
	public bool EndlessAbyssHouseHasRedPoint(){
		bool hasRP = false;
		Dictionary<string, UI_Activate_Data> uiActivateData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(MasterData.ui_activate_data);
		int userLv = GameAPI.Instance.GetPlayer_Me().user_data.level,
			needLv = uiActivateData["38"].act_lv;
		bool isUnlock = userLv >= needLv;
		if(isUnlock){
			if (ObscuredPrefs.HasKey(CONST.Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House + CONST.Player_Uid))
			{
				int clickTimeInSeconds = ObscuredPrefs.GetInt(CONST.Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House + CONST.Player_Uid);
				int currentTimeInSeconds = (int)Utility.GetTimestamp(System.DateTime.Now);
				if ((currentTimeInSeconds - clickTimeInSeconds) > 21600)
				{
					hasRP = true;
				}
			}else{
				hasRP = true;
			}
		}
		return hasRP;
	}


	/// <summary>
	/// Stores the current timestamp as an int under the per-player key that
	/// EndlessAbyssHouseHasRedPoint compares against.
	/// </summary>
	public void SetLastTimeInDailyStage(){
		ObscuredPrefs.SetInt(CONST.Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House + CONST.Player_Uid, (int)Utility.GetTimestamp(DateTime.Now));
	}
}
