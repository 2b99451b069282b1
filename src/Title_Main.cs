/*
 * Runs the title screen from its intro animation, through sign-in and data download, to loading
 * the next scene. When the tween sequence ends, it authenticates with retries, fetches the
 * asset-bundle version and file list, then requests master versions and the server list, and only
 * then enables the touch button. A tap logs in, creating a player first on error 601. It then
 * compares stored table versions with the server's, counts missing bundle files and, after the
 * user confirms, runs the queued downloads one at a time through NextQueue, each completion
 * callback pulling the next item. StartProgress sets m_IsUpdating and m_DownloadType, which make
 * Update redraw the progress bar every frame from the shared size fields. When the queue is empty
 * the "LoadingTable" scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using DorlezoAssetBundle;
using ElneRo;

/// <summary>
/// タイトル-メイン用のクラス
/// </summary>
public class Title_Main : GamePanel {

	#region Public Variables

	/// <summary> タイトル継続時間 </summary>
	private float m_Duration = 3f;

	/// <summary> タイトルマスクトランスフォーム </summary>
	public Transform mask_Transform;

	/// <summary> タイトルロゴトランスフォーム </summary>
	public Transform logo_Transform;

	/// <summary> クラウドトランスフォーム </summary>
	public RectTransform cloud_Rect;

	/// <summary> テンプルトランスフォーム </summary>
	public RectTransform temple_Rect;

	/// <summary> 鳥居トランスフォーム </summary>
	public RectTransform torii_Rect;

	/// <summary> テンプル風オブジェクト </summary>
	public GameObject templeWave_Obj;

	/// <summary> テンプル背景オブジェクト </summary>
	public GameObject templeNormal_Obj;

	/// <summary> 柱風オブジェクト </summary>
	public GameObject pillarWave_Obj;

	/// <summary> 柱背景オブジェクト </summary>
	public GameObject pillarNormal_Obj;

	/// <summary> ローディングゲームオブジェクト </summary>
	public GameObject loading_Obj;

	/// <summary> 接続情報ゲームオブジェクト </summary>
	public GameObject info_Obj;

	/// <summary> ボタンゲームオブジェクト </summary>
	public GameObject buttons_Obj;

	/// <summary> サーバーボタンゲームオブジェクト </summary>
	public GameObject serverButton_Obj;

	/// <summary> 接続ボタンゲームオブジェクト </summary>
	public GameObject touchButton_Obj;

	/// <summary> ニュースボタンゲームオブジェクト </summary>
	public GameObject newsButton_Obj;

	/// <summary> アカウントボタンゲームオブジェクト </summary>
	public GameObject accountButton_Obj;

	/// <summary> キャラクター作成ゲームオブジェクト </summary>
	public GameObject creating_Obj;

	/// <summary> キャッシュを削除ボタンゲームオブジェクト </summary>
	public GameObject clearSaveButton_Obj;

	/// <summary> キャラクタ－を作成テキスト </summary>
	public Text creating_Text;

	/// <summary> アセットローディングテキスト </summary>
	public Text assetLoading_Text;

	/// <summary> テキストアニメーションシーケンス </summary>
	private Sequence TextSequence;

	/// <summary> BGMクリップ </summary>
	public AudioClip bgmClip;

	/// <summary> ローディングテキスト </summary>
	public Text loading_Text;

	#endregion

	#region Private Variables

	/// <summary> 更新フラグ </summary>
	private bool m_IsUpdating;

	/// <summary> クリックフラグ </summary>
	private bool m_CanClick = true;

	/// <summary> 作成フラグ </summary>
	private bool m_IsCreated;

	/// <summary> サーバー情報 </summary>
	private string m_TargetServer;

	/// <summary> カウント </summary>
	private int m_DotCount;

	/// <summary> ダウンロード状態 </summary>
	private DownloadType m_DownloadType;

	/// <summary> マスター（時々使用）サイズ </summary>
	private double m_MasterSometimesSize;

	/// <summary> マスター（月１使用）サイズ </summary>
	private double m_MasterMonthSize;

	/// <summary> マスター（放置用）サイズ </summary>
	private double m_MasterIdleSize;

	/// <summary> マスター（毎日使用）サイズ </summary>
	private double m_MasterDailySize;

	/// <summary> マスター（キャラ用）サイズ </summary>
	private double m_MasterCharSize;

	/// <summary> マスター（滅多に使用）サイズ </summary>
	private double m_MasterSeldomSize;

	/// <summary> 翻訳挿入済みTableサイズ </summary>
	private double m_TransSize;
	
	/// <summary> アセットサイズ </summary>
	private double m_AssetSize; 

	/// <summary> 現在の展開進捗 </summary>
	private double m_CurrentProgress;

	/// <summary> 全体展開進捗 </summary>
	private double m_TotalProgress;

	/// <summary> アセットチェックフラグ </summary>
	private bool m_AssetChecked;

	/// <summary> キュー </summary>
	private Queue<CLASS.QueueInfo> m_QueueInfo = new Queue<CLASS.QueueInfo>();

	/// <summary> 現在のキュー </summary>
	private CLASS.QueueInfo m_CurrentQueueInfo;

	#endregion

	#region MonoBehaviour Functions

	/// <summary>
	/// 開始時にボタンのクリック処理を登録します。
	/// </summary>
	private void Start() {
		// Only these four buttons get a handler here; the touch button's handler is attached in
		// SetServerInfo, so login cannot start before the server list has arrived and
		// m_TargetServer is set.
		EventListener.Get (serverButton_Obj).onClick = this.OnClick;
		EventListener.Get (newsButton_Obj).onClick = this.OnClick;
		EventListener.Get (accountButton_Obj).onClick = this.OnClick;
		EventListener.Get (clearSaveButton_Obj).onClick = this.OnClick;
		m_CanClick = true;
	}
	private void Update() {
		// While a download phase is running (StartProgress until StopProgress), the bar and text
		// are recomputed every frame; otherwise the loading object is hidden once and left alone.
		if (m_IsUpdating) {
			Loading ();
		} else {
			if (loading_Obj.activeSelf) {
				loading_Obj.SetActive (false);
			}
		}
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// 画面用の開始処理。
	/// </summary>
	public override void In() {
		// The logo starts fully transparent, and the last fade in TitleAnimation brings it up to
		// 1.
		Utility.SetAlpha (logo_Transform, 0f);
		// Audio settings are applied only when their keys exist, so a first launch keeps whatever
		// AudioManager already uses.
		if (ObscuredPrefs.HasKey ("BGM")) {
			MonoBehaviourSingleton<AudioManager>.Instance.EnableBGM (ObscuredPrefs.GetBool ("BGM"));
		}
		if (ObscuredPrefs.HasKey ("Effect")) {
			MonoBehaviourSingleton<AudioManager>.Instance.EnableEffect (ObscuredPrefs.GetBool ("Effect"));
		}
		// Removes any touch handler so tapping does nothing until SetServerInfo attaches it again.
		EventListener.Get(touchButton_Obj).onClick = null;
		assetLoading_Text.text = Localization.GetString ("015000090");
		base.In ();
	}

	#endregion

	#region Protected Functions

	/// <summary>
	/// In アニメーションの終了時に呼ばれます。
	/// </summary>
	protected override void OnIn() {
		MonoBehaviourSingleton<AudioManager>.Instance.PlayBGMFadeIn(bgmClip, true);
		// Ends any dot sequence left from CreatingAnimation, completing it first.
		TextSequence.Kill (true);
		// The account button is shown on every platform except iPhone.
		accountButton_Obj.SetActive (Application.platform != RuntimePlatform.IPhonePlayer);
		TitleAnimation ();
	}

	/// <summary>
	/// Out アニメーションの終了時に呼ばれます。
	/// </summary>
	protected override void OnOut() {
		// After its out animation, the title panel removes itself through PanelManager.
		MonoBehaviourSingleton<PanelManager>.Instance.RemovePanel (ENUM.GamePanelType.Title);
	}

	#endregion

	#region Private Functions

	/// <summary>
	/// ローディングゲージ/数値アニメーション機能
	/// </summary>
	private void Loading() {
		// The percentage text and mask are looked up by path on every call, which means once per
		// frame while updating.
		loading_Obj.SetActive (true);
		Text loading_Text = Utility.GetComponent<Text> (loading_Obj, "Info/Texts/Percentage_Text");
		RectTransform mask_Image = Utility.GetComponent<RectTransform> (loading_Obj, "Mask/Mask_Image");
		double singleProgress = MonoBehaviourSingleton<GameAPI>.Instance.SingleProgress;
		// In every mode except Local, the total is the sum of all table and asset sizes in bytes.
		// In Local it is the step count given to SetProgress; for example, 9 bundle entries give
		// 10.
		double totalProgress = m_DownloadType != DownloadType.Local ? m_MasterSometimesSize + m_MasterMonthSize + m_MasterDailySize
			+ m_MasterIdleSize + m_MasterCharSize + m_MasterSeldomSize + m_TransSize + m_AssetSize : m_TotalProgress;
		// Only the table currently downloading takes its bytes from GameAPI.SingleProgress, a
		// fraction of that table. Every other mode keeps the previous m_CurrentProgress. Example:
		// MasterMonth of 1,000,000 bytes at 0.5 gives 500,000.
		m_CurrentProgress = m_DownloadType == DownloadType.MasterSometimes ? m_MasterSometimesSize * singleProgress
			: m_DownloadType == DownloadType.MasterMonth ? m_MasterMonthSize * singleProgress
				: m_DownloadType == DownloadType.MasterDaily ? m_MasterDailySize * singleProgress
					: m_DownloadType == DownloadType.MasterIdle ? m_MasterIdleSize * singleProgress
						: m_DownloadType == DownloadType.MasterChar ? m_MasterCharSize * singleProgress
							: m_DownloadType == DownloadType.MasterSeldom ? m_MasterSeldomSize * singleProgress
							: m_DownloadType == DownloadType.Trans ? m_TransSize * singleProgress : m_CurrentProgress;
		// The bar position is the bytes done in the current phase plus the full sizes of all
		// earlier phases, in the order CheckTableSize queues them. Example: Sometimes is 2,000,000
		// and complete, and Month is half of 1,000,000, so the position is 2,500,000. AssetBundle
		// adds the manager's downloaded bytes to all table sizes, because it is queued last.
		// Master scales the whole total by SingleProgress.
		double anchorSizeY = m_DownloadType == DownloadType.MasterSometimes ? m_CurrentProgress
			: m_DownloadType == DownloadType.MasterMonth ? m_CurrentProgress + m_MasterSometimesSize
				: m_DownloadType == DownloadType.MasterDaily ? m_CurrentProgress + m_MasterSometimesSize + m_MasterMonthSize
					: m_DownloadType == DownloadType.MasterIdle ? m_CurrentProgress + m_MasterSometimesSize + m_MasterMonthSize + m_MasterDailySize
						: m_DownloadType == DownloadType.MasterChar ? m_CurrentProgress + m_MasterSometimesSize + m_MasterMonthSize + m_MasterDailySize + m_MasterIdleSize
							: m_DownloadType == DownloadType.MasterSeldom ? m_CurrentProgress + m_MasterSometimesSize + m_MasterMonthSize + m_MasterDailySize + m_MasterIdleSize + m_MasterCharSize
							: m_DownloadType == DownloadType.Trans ? m_CurrentProgress + m_MasterSometimesSize + m_MasterMonthSize + m_MasterDailySize + m_MasterIdleSize + m_MasterCharSize + m_MasterSeldomSize 
							: m_DownloadType == DownloadType.AssetBundle ? MonoBehaviourSingleton<AssetBundleManager>.Instance.CurrentDownloadSize + m_MasterSometimesSize + m_MasterMonthSize + m_MasterDailySize + m_MasterIdleSize + m_MasterCharSize
								+ m_MasterSeldomSize + m_TransSize : m_DownloadType == DownloadType.Local ? m_CurrentProgress : (totalProgress) * singleProgress;
		double totalSize = totalProgress;
		// This fraction drives both the text and the bar width. Example: 2,500,000 / 3,000,000 ≈
		// 0.83.
		double currentProgress = anchorSizeY / totalSize;
		object[] currentMetrics = Conversion (anchorSizeY);
		// In Local mode, raw step counts are shown with no unit and no decimals, and the
		// percentage is appended to the total. Example: 3 of 10 steps reads "3/10    30%".
		double currentKBMB = m_DownloadType != DownloadType.Local ? (double)currentMetrics [0] : anchorSizeY;
		string currentString = m_DownloadType == DownloadType.Local ? string.Empty : (string)currentMetrics [1];
		object[] totalMetrics = Conversion (totalSize);
		double totalKBMB = m_DownloadType != DownloadType.Local ? (double)totalMetrics [0] : totalSize;
		string totalString = m_DownloadType == DownloadType.Local ? string.Format ("    {0}%", (currentProgress * 100).ToString ("N0")) : (string)totalMetrics [1];
		string format = m_DownloadType == DownloadType.Local ? string.Empty : "N2";
		// In the other modes, each side is converted on its own, so the units can differ. Example:
		// "800.00 KB/3.00 MB" or "2.50 MB/3.00 MB".
		loading_Text.text = string.Format ("{0}/{1}", currentKBMB.ToString (format) + currentString, totalKBMB.ToString (format) + totalString);
		// The width grows linearly to 1470 at completion while the height stays 35. Example: 0.83
		// gives about 1225.
		mask_Image.sizeDelta = new Vector2 ((float)currentProgress * 1470f, 35f);
	}

	/// <summary>
	/// タ－トルアニメーション
	/// </summary>
	private void TitleAnimation() {
		float mask_Alpha = 1;
		var needShowNews = false;
		var delay = 0f;

		// Days > 1 needs at least two whole days since the stored time; 1 day 23 hours gives Days
		// = 1 and no popup. When the popup is due, the current time is stored, so it appears again
		// only after another such gap.
		var newsTime = ObscuredPrefs.GetLong ("newsTime", 1500000000L);
		var newsDateTime = Utility.ReturnTimestamp (newsTime);
		if ((System.DateTime.Now - newsDateTime).Days > 1) {
			needShowNews = true;
			// The extra second lets the final callback, which opens the news popup, wait one more
			// second after the logo appears.
			delay = 1f;
			newsTime = Utility.GetTimestamp(System.DateTime.Now);
			ObscuredPrefs.SetLong("newsTime", Utility.GetTimestamp(System.DateTime.Now));
		}

		Sequence sequence = DOTween.Sequence ();
		// Order of the sequence: static backgrounds on, mask fade from 1 to 0 over 1 s, then
		// cloud, temple and torii moving and scaling together over m_Duration (3 s). Join runs
		// each tween alongside the previous Append. Then 0.25 s, the switch to wave objects, 0.25
		// s, and the logo fade.
		sequence.PrependCallback (() => {
			templeWave_Obj.SetActive (false);
			templeNormal_Obj.SetActive (true);
			pillarWave_Obj.SetActive (false);
			pillarNormal_Obj.SetActive (true);
		}).Append(DOTween.To (() => mask_Alpha, x => mask_Alpha = x, 0, 1).OnUpdate (() => {
			Utility.SetAlpha (mask_Transform, mask_Alpha);
		})).Append(cloud_Rect.DOAnchorPosY(-78, m_Duration).SetEase(Ease.OutExpo))
		   .Join(temple_Rect.DOAnchorPosY(375, m_Duration).SetEase(Ease.OutExpo))
		   .Join(temple_Rect.DOScale(new Vector3(0.33f, 0.33f, 1), m_Duration).SetEase(Ease.OutExpo))
		   .Join(torii_Rect.DOAnchorPosY(65.5f, m_Duration).SetEase(Ease.OutExpo))
		   .Join(torii_Rect.DOScale(new Vector3(1, 1, 1), m_Duration).SetEase(Ease.OutExpo))
		   .AppendInterval(0.25f).AppendCallback (() => {
			templeWave_Obj.SetActive (true);
			templeNormal_Obj.SetActive (false);
			pillarWave_Obj.SetActive (true);
			pillarNormal_Obj.SetActive (false);
		}).AppendInterval (0.25f).Append (DOTween.To (() => mask_Alpha, x => mask_Alpha = x, 1, 0.25f).OnUpdate (() => {
			Utility.SetAlpha (logo_Transform, mask_Alpha);
		})).AppendInterval(delay).AppendCallback(() => {
			if (needShowNews) {
				MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.News);
				needShowNews = false;
			}
			// Authentication starts only after the whole animation, so every later step (versions,
			// server list, login) waits for it.
			Galletec(0);
		});
	}

	/// <summary>
	/// 作成アニメーション
	/// </summary>
	private void CreatingAnimation() {
		// Each pass builds a new sequence whose last callback, 0.25 s later, calls this method
		// again. The dots therefore tick every quarter second until OnPlayer_Create sets
		// m_IsCreated, and the chain then ends at the next call.
		if(!m_IsCreated) {
			TextSequence = DOTween.Sequence();
			TextSequence.AppendCallback (() => {
				// This adds up to three dots, then shows the text with no dot for one tick.
				if (m_DotCount < 3) {
					m_DotCount++;
					creating_Text.text += ".";
				} else {
					m_DotCount = 0;
					creating_Text.text = Localization.GetString ("015000060");
				}
			}).AppendInterval (0.25f).AppendCallback (() => {
				CreatingAnimation ();
			});
		}
	}

	/// <summary>
	/// ニースプレイ関数
	/// </summary>
	/// <param name="count">所定回数</param>
	private void Galletec(int count = 0) {
		// The attempt count travels as user data and comes back in OnGalleTecAuth, so retries are
		// counted without a field.
		MonoBehaviourSingleton<API>.Instance.GalleTecAuth("cht", OnGalleTecAuth, count);
	}

	/// <summary>
	/// ニースプレイ認証終了関数
	/// </summary>
	/// <param name="isSuccess">通信状態</param>
	/// <param name="userData">ユーザーデータ</param>
	private void OnGalleTecAuth(bool isSuccess,object userData) {
		// The first call passes 0. Each failure adds one and retries after 2 s while the count is
		// below 5, which gives five attempts in total. After that a message appears whose callback
		// starts over from 0.
		int count = Utility.LoadInt (userData);
		if (isSuccess) {
			// The user's uid and token are stored in GameAPI before CheckABVersion runs.
			MonoBehaviourSingleton<GameManager>.Instance.SetIOSSwitchCallback ();
			var info = MonoBehaviourSingleton<API>.Instance.GetUserInfo ();
			MonoBehaviourSingleton<GameAPI>.Instance.SetPlatformID (info.uid);
			MonoBehaviourSingleton<GameAPI>.Instance.SetToken (info.token);
			CheckABVersion ();
		} else {
			count++;
			if (count < 5) {
				Sequence sequence = DOTween.Sequence ();
				sequence.AppendInterval (2f).AppendCallback (() => {
					Galletec (count);
				});
			} else {
				MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage (Localization.GetString ("016000012"), Localization.GetString ("017000065"), () => {
					Galletec (0);
				});
			}
		}
	}

	/// <summary>
	/// 起動処理
	/// </summary>
	private void StartUp() {
		// Only Server_List gets a callback. The master version response is read later through
		// GetMaster_Version in CheckSize, CheckTableSize's callers and LoadLocalData_Pre.
		MonoBehaviourSingleton<GameAPI>.Instance.SetStart ();
		MonoBehaviourSingleton<GameAPI>.Instance.Master_Version (null);
		MonoBehaviourSingleton<GameAPI>.Instance.Server_List (OnServer_List);
		MonoBehaviourSingleton<GameAPI>.Instance.Execute ();
	}

	/// <summary>
	/// ABバージョンをサーバーから取得する処理
	/// </summary>
	private void CheckABVersion() {
		// Any object named AssetbundleLoader is destroyed before the version request; Find is run
		// twice for this.
		if(GameObject.Find("AssetbundleLoader") != null) {
			GameObject.DestroyImmediate (GameObject.Find ("AssetbundleLoader"));
		}
		MonoBehaviourSingleton<GameAPI>.Instance.Ab_Version ((isSuccess, errorCode, userData) => {
			// A failed version request does nothing more, so the title never reaches the server
			// list.
			if (isSuccess) {
				MonoBehaviourSingleton<GameAPI>.Instance.SetAssetBundleVersion(MonoBehaviourSingleton<GameAPI>.Instance.GetAb_Version().ab_version);
				StartCoroutine (InitAssetBundleSettings ());
			}
		});
	}

	/// <summary>
	/// アセットバンドル設定用のコルーチン。
	/// </summary>
	/// <returns>アセットバンドル設定用のコルーチン</returns>
	private IEnumerator InitAssetBundleSettings() {
		// The version is read back from the same Ab_Version result that CheckABVersion just
		// stored.
		var version = MonoBehaviourSingleton<GameAPI>.Instance.GetAb_Version ().ab_version;
		AssetbundleLoader.setCDNUrl(CONST.CDN_DOWNLOAD_PATH);
		AssetbundleLoader.setDownloadAssetbundleVersion(version.ToString());
		// This polls each frame until the loader reports its list as downloaded. StartUp must come
		// after this, because LoadLocalData_Pre later reads that list through getAllData.
		yield return new WaitUntil(() => AssetbundleLoader.getInstance.IsListDownloaded == true);
		StartUp ();
	}

	/// <summary>
	/// サイズ単位変換
	/// </summary>
	/// <param name="size">バイト数</param>
	/// <returns>変換後のサイズ、単位、MBかどうか</returns>
	private object[] Conversion(double size) {
		// The threshold is strictly above 1,000,000 in decimal units. For example, 2,500,000
		// becomes 2.5 " MB", 1,000,000 becomes 1000 " KB", and 800 becomes 0.8 " KB". Callers cast
		// index 0 to double and index 1 to string.
		bool isMB = size / 1000000d > 1;
		size = isMB ? size / 1000000d : size / 1000d;
		string unitString = isMB ? " MB" : " KB";
		object[] metrics = new object[] { size, unitString, isMB };
		return metrics;
	}

	/// <summary>
	/// マスター略称確認
	/// </summary>
	/// <param name="type">マスター略称型</param>
	/// <param name="version">確認用版数</param>
	/// <param name="localVersion">クライアント版数</param>
	/// <param name="name">マスター名称</param>
	private void CheckSize(MasterType type, string version, string localVersion, string name) {
		// Every caller passes string.Empty as localVersion, so a missing stored version always
		// counts as a mismatch.
		version = Utility.StringCheck (version) ? version : localVersion; //端末上とクライアント版数が無い場合はローカル版数を代入する
		var serverVersion = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version ().data_version [name].version;
		// The server version is recorded in GameAPI whether or not a download follows.
		MonoBehaviourSingleton<GameAPI>.Instance.SetVersion (type, serverVersion); //サーバー版数に更新

		// 差分更新
		if (!(Utility.StringCheck (version) && version.Equals (serverVersion))) {
			UnityEngine.Events.UnityAction action = null;
			MonoBehaviourSingleton<GameManager>.Instance.SetIsMasterUpdate(type, true);
			switch(type) {
			case MasterType.Sometimes:
				m_MasterSometimesSize = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().data_version[name].size;
				// The action captures both versions but runs only when NextQueue dequeues it,
				// which happens after the user confirms in CheckAssetBundle.
				action = () => {
					StartCoroutine (GetMasterDataSometimes (version, serverVersion));
				};
				break;
			case MasterType.Month:
				m_MasterMonthSize = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().data_version[name].size;
				action = () => {
					StartCoroutine (GetMasterDataMonth (version, serverVersion));
				};
				break;
			case MasterType.Idle:
				m_MasterIdleSize = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().data_version[name].size;
				action = () => {
					StartCoroutine (GetMasterDataIdle (version, serverVersion));
				};
				break;
			case MasterType.Daily:
				m_MasterDailySize = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().data_version[name].size;
				action = () => {
					StartCoroutine (GetMasterDataDaily (version, serverVersion));
				};
				break;
			case MasterType.Char:
				m_MasterCharSize = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().data_version[name].size;
				action = () => {
					StartCoroutine (GetMasterDataChar (version, serverVersion));
				};
				break;
			case MasterType.Seldom:
				m_MasterSeldomSize = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().data_version[name].size;
				action = () => {
					StartCoroutine (GetMasterDataSeldom (version, serverVersion));
				};
				break;
			case MasterType.Trans:
				m_TransSize = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().data_version[name].size;
				action = () => {
					StartCoroutine (GetTransData (version, serverVersion));
				};
				break;
			}
			// Actions join the queue in the order CheckTableSize calls this method.
			SetQueue(action);
		}
	}

	/// <summary>
	/// マスター状態整理
	/// </summary>
	private void CheckTableSize() {
		// Sizes are zeroed and the queue cleared first, so a repeat run neither adds stale sizes
		// nor queues duplicates.
		m_TransSize = 0d;
		m_MasterSometimesSize = 0d;
		m_MasterMonthSize = 0d;
		m_MasterDailySize = 0d;
		m_MasterIdleSize = 0d;
		m_MasterCharSize = 0d;
		m_MasterSeldomSize = 0d;
		
		ClearQueue();
		
		// This call order fixes the queue order. It must match the summation order in Loading
		// (Sometimes, Month, Daily, Idle, Char, Seldom, Trans); changing one without the other
		// puts the bar in the wrong place.
		string masterVersionSometimes = ObscuredPrefs.GetString(CONST.MASTER_VERSION_SOMETIMES);
		CheckSize(MasterType.Sometimes, masterVersionSometimes, string.Empty, "sometimes");

		string masterVersionMonth = ObscuredPrefs.GetString(CONST.MASTER_VERSION_MONTH);
		CheckSize(MasterType.Month, masterVersionMonth, string.Empty, "month");

		string masterVersionDaily = ObscuredPrefs.GetString(CONST.MASTER_VERSION_DAILY);
		CheckSize(MasterType.Daily, masterVersionDaily, string.Empty, "daily");

		string masterVersionIdle = ObscuredPrefs.GetString(CONST.MASTER_VERSION_IDLE);
		CheckSize(MasterType.Idle, masterVersionIdle, string.Empty, "idle");

		string masterVersionChar = ObscuredPrefs.GetString(CONST.MASTER_VERSION_CHAR);
		CheckSize(MasterType.Char, masterVersionChar, string.Empty, "char");

		string masterVersionSeldom = ObscuredPrefs.GetString(CONST.MASTER_VERSION_SELDOM);
		CheckSize(MasterType.Seldom, masterVersionSeldom, string.Empty, "seldom");

		string transVersion = ObscuredPrefs.GetString(CONST.TRANS_VERSION);
		CheckSize(MasterType.Trans, transVersion, string.Empty, "trans");
	}

	/// <summary>
	/// マスター（時々使用）状態管理
	/// </summary>
	/// <param name="masterVersion">マスター（時々使用）版数</param>
	/// <param name="serverMasterVersion">サーバー版数</param>
	/// <returns>マスター（時々使用）用のコルーチン</returns>
	private IEnumerator GetMasterDataSometimes(string masterVersion, string serverMasterVersion) {
		// The bar switches to this table before the 0.25 s wait. The request then carries the
		// prefs key and server version, which OnTableVersion saves only on success.
		StartProgress(DownloadType.MasterSometimes);
		yield return new WaitForSeconds (0.25f);
		masterVersion = serverMasterVersion;
		MonoBehaviourSingleton<GameAPI>.Instance.Master_Data_Sometimes(OnTableVersion, true, new object[]{ CONST.MASTER_VERSION_SOMETIMES, masterVersion }); //マスターデータリクエスト
	}

	/// <summary>
	/// マスター（月１使用）状態管理
	/// </summary>
	/// <param name="masterVersion">マスター（月１使用）版数</param>
	/// <param name="serverMasterVersion">サーバー版数</param>
	/// <returns>マスター（月１使用）用のコルーチン</returns>
	private IEnumerator GetMasterDataMonth(string masterVersion, string serverMasterVersion) {
		// Same pattern as GetMasterDataSometimes, for the Month table and its own prefs key.
		StartProgress(DownloadType.MasterMonth);
		yield return new WaitForSeconds (0.25f);
		masterVersion = serverMasterVersion;
		MonoBehaviourSingleton<GameAPI>.Instance.Master_Data_Month(OnTableVersion, true, new object[]{ CONST.MASTER_VERSION_MONTH, masterVersion }); //マスターデータリクエスト
	}

	/// <summary>
	/// マスター（毎日使用）状態管理
	/// </summary>
	/// <param name="masterVersion">マスター（毎日使用）版数</param>
	/// <param name="serverMasterVersion">サーバー版数</param>
	/// <returns>マスター（毎日使用）用のコルーチン</returns>
	private IEnumerator GetMasterDataDaily(string masterVersion, string serverMasterVersion) {
		// Same pattern, for the Daily table.
		StartProgress(DownloadType.MasterDaily);
		yield return new WaitForSeconds (0.25f);
		masterVersion = serverMasterVersion;
		MonoBehaviourSingleton<GameAPI>.Instance.Master_Data_Daily(OnTableVersion, true, new object[]{ CONST.MASTER_VERSION_DAILY, masterVersion }); //マスターデータリクエスト
	}

	/// <summary>
	/// マスター（放置用）状態管理
	/// </summary>
	/// <param name="masterVersion">マスター（放置用）版数</param>
	/// <param name="serverMasterVersion">サーバー版数</param>
	/// <returns>マスター（放置用）用のコルーチン</returns>
	private IEnumerator GetMasterDataIdle(string masterVersion, string serverMasterVersion) {
		// Same pattern, for the Idle table.
		StartProgress(DownloadType.MasterIdle);
		yield return new WaitForSeconds (0.25f);
		masterVersion = serverMasterVersion;
		MonoBehaviourSingleton<GameAPI>.Instance.Master_Data_Idle(OnTableVersion, true, new object[]{ CONST.MASTER_VERSION_IDLE, masterVersion }); //マスターデータリクエスト
	}

	/// <summary>
	/// マスター（キャラ用）状態管理
	/// </summary>
	/// <param name="masterVersion">マスター（キャラ用）版数</param>
	/// <param name="serverMasterVersion">サーバー版数</param>
	/// <returns>マスター（キャラ用）用のコルーチン</returns>
	private IEnumerator GetMasterDataChar(string masterVersion, string serverMasterVersion) {
		// Same pattern, for the Char table.
		StartProgress(DownloadType.MasterChar);
		yield return new WaitForSeconds (0.25f);
		masterVersion = serverMasterVersion;
		MonoBehaviourSingleton<GameAPI>.Instance.Master_Data_Char(OnTableVersion, true, new object[]{ CONST.MASTER_VERSION_CHAR, masterVersion }); //マスターデータリクエスト
	}

	/// <summary>
	/// マスター（滅多に使用）状態管理
	/// </summary>
	/// <param name="masterVersion">マスター（滅多に使用）版数</param>
	/// <param name="serverMasterVersion">サーバー版数</param>
	/// <returns>マスター（滅多に使用）用のコルーチン</returns>
	private IEnumerator GetMasterDataSeldom(string masterVersion, string serverMasterVersion) {
		// Same pattern, for the Seldom table.
		StartProgress(DownloadType.MasterSeldom);
		yield return new WaitForSeconds (0.25f);
		masterVersion = serverMasterVersion;
		MonoBehaviourSingleton<GameAPI>.Instance.Master_Data_Seldom(OnTableVersion, true, new object[]{ CONST.MASTER_VERSION_SELDOM, masterVersion }); //マスターデータリクエスト
	}

	/// <summary>
	/// 翻訳挿入済みTable状態管理
	/// </summary>
	/// <param name="transVersion">翻訳挿入済みTable版数</param>
	/// <param name="serverTransVersion">サーバー版数</param>
	/// <returns>翻訳挿入済みTable用のコルーチン</returns>
	private IEnumerator GetTransData(string transVersion, string serverTransVersion) {
		StartProgress(DownloadType.Trans);
		yield return new WaitForSeconds (0.25f);
		// Unlike the master coroutines, this one also sets the translation-update flag in
		// GameManager before requesting.
		MonoBehaviourSingleton<GameManager>.Instance.SetIsTransUpdate (true);
		transVersion = serverTransVersion;
		MonoBehaviourSingleton<GameAPI>.Instance.Trans_Data(OnTableVersion, true, new object[]{ CONST.TRANS_VERSION, transVersion }); //翻訳挿入済みTableデータリクエスト
	}

	/// <summary>
	/// マスター委譲用の処理。
	/// </summary>
	/// <param name="isSuccess">通信状態</param>
	/// <param name="errorCode">エラーコード</param>
	/// <param name="userData">オブジェクトデータ</param>
	private void OnTableVersion(bool isSuccess, int errorCode, object userData){
		// userData is the {prefs key, version} array passed with the request. On success the
		// version is saved, so the next CheckSize sees a match and skips this table, and the next
		// queued item starts. On failure nothing is saved and the queue does not advance.
		if(isSuccess) {
			object[] loadedData = (object[])userData;
			string versionKey = Utility.LoadString (loadedData [0]);
			string version = Utility.LoadString (loadedData [1]);
			ObscuredPrefs.SetString (versionKey, version);//サーバー最終取得版数を記録
			StartCoroutine (NextQueue());
		}
	}

	/// <summary>
	/// マスタデータ更新に伴うローディング画面表示
	/// </summary>
	private IEnumerator LoadLocalData_Pre() {
		// When system_guard is true, StartProgress is skipped and the Local bar stays hidden
		// during the scan.
		assetLoading_Text.text = Localization.GetString ("015000064");
		if(!MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version().system_guard) {
			StartProgress(DownloadType.Local);
		}
		yield return new WaitForSeconds (0.25f);
		List<Data> tempData = AssetbundleLoader.getInstance.getAllData();
		// Total steps are the entry count plus one: one step for CheckTableSize and one per entry.
		// Example: 9 entries give 10 steps, which reads 1/10 = 10% after CheckTableSize and ends
		// at 10/10.
		SetProgress(0d, tempData.Count + 1); 
		m_AssetSize = 0d;
		yield return null;
		CheckTableSize();
		UpdateProgress();
		yield return null;
		float timer = 0f;
		// Only entries for which Manager.Exists is false are passed to LoadAsset and add their
		// size to m_AssetSize; existing ones just count a step.
		for (int i = 0; i < tempData.Count; i++) {
			if (!Manager.Exists (tempData [i])) {
				MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadAsset (tempData [i].path + tempData [i].file + "." + tempData [i].ext, true);
				m_AssetSize += tempData [i].size;
			}
			UpdateProgress ();
			// It yields only once the summed deltaTime reaches 1 s. Because deltaTime does not
			// change within a frame, a 0.02 s frame means 50 entries are checked before the next
			// yield.
			timer += Time.deltaTime;
			if (timer >= 1f) {
				timer = 0f;
				yield return null;
			}
		}
		yield return null;
		// With this flag set, a later PlayPrologue goes straight to CheckAssetBundle and reuses
		// the sizes and queue from this run.
		m_AssetChecked = true;
		StopProgress ();
		CheckAssetBundle ();
	}

	/// <summary>
	/// 換算処理開始
	/// </summary>
	/// <param name="type">換算するマスターファイルの種類</param>
	private void StartProgress(DownloadType type) {
		m_DownloadType = type;
		m_IsUpdating = true;
	}
	
	/// <summary>
	/// 換算処理終了
	/// </summary>
	private void StopProgress() {
		// Update hides the bar on the next frame once this is cleared.
		m_IsUpdating = false;
	}
	
	/// <summary>
	/// 換算現在の進捗と全体の進捗を更新
	/// </summary>
	/// <param name="current">更新したい現在の進捗</param>
	/// <param name="total">更新したい全体の進捗</param>
	private void SetProgress(double current, double total) {
		// Only Local mode reads these values.
		m_CurrentProgress = current;
		m_TotalProgress = total;
	}
	
	/// <summary>
	/// 進捗が加算された時に呼ばれるメソッド 現在の進捗を加算
	/// </summary>
	private void UpdateProgress() {
		// Adds one step; this is meaningful only in Local mode.
		m_CurrentProgress ++;
	}

	/// <summary>
	/// アセットバンドル状態管理
	/// </summary>
	private void CheckAssetBundle(){
		loading_Text.gameObject.SetActive (false);
		assetLoading_Text.text = Localization.GetString ("015000090");
		double totalMasterSize = m_MasterSometimesSize + m_MasterMonthSize + m_MasterDailySize + m_MasterIdleSize + m_MasterCharSize + m_MasterSeldomSize + m_TransSize;
		// Current progress is reset so the next queued phase starts from 0.
		m_CurrentProgress = 0;
		// Example: 1,200,000 bytes of assets plus 300,000 bytes of tables appears as "1.50 MB" in
		// the confirmation message.
		if (m_AssetSize > 0 || totalMasterSize > 0) {
			string msg = Localization.GetString ("016000012");
			object[] metrics = Conversion (m_AssetSize + totalMasterSize);
			double size = (double)metrics [0];
			string unitString = (string)metrics [1];
			string str = Localization.GetString("015000089", new object[] { size.ToString ("N2") + unitString });
			MonoBehaviourSingleton<PanelManager>.Instance.ShowAssetMessage(msg, str, () => {
				buttons_Obj.SetActive (false);
				// The asset action is queued after all table actions, so bundles download last.
				// Its Preload callback advances the queue, and an empty queue leads to
				// OnAssetLoaded.
				if (m_AssetSize > 0) {
					UnityEngine.Events.UnityAction action = () => {
						StartProgress (DownloadType.AssetBundle);
						MonoBehaviourSingleton<AssetBundleManager>.Instance.Preload (() => {
							StartCoroutine (NextQueue ());
						}, false, true, m_AssetSize);
					};
					SetQueue(action);
				}
				// The queue is started even when only tables need downloading.
				StartCoroutine (NextQueue ());
			}, () => {//ダウンロードしない場合の処理
				// Declining returns to the server screen and sets m_CanClick, so a new tap logs in
				// again.
				buttons_Obj.SetActive (true);
				m_CanClick = true;
				info_Obj.SetActive (true);
			});
		} else {
			// With nothing to download, control goes straight to the next scene.
			OnAssetLoaded ();
		}
	}

	/// <summary>
	/// サーバーとの通信処理
	/// </summary>
	private void DoLogin() {
		// m_TargetServer must be a key in server_list_data, since both the API URL and the app id
		// are looked up with it before Login.
		MonoBehaviourSingleton<API>.Instance.SetToolListInfo (MonoBehaviourSingleton<GameAPI>.Instance.PlatformID, m_TargetServer);
		MonoBehaviourSingleton<GameAPI>.Instance.SetURL (MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data[m_TargetServer].api_url);
		MonoBehaviourSingleton<ChatManager>.Instance.SetAppID (MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data[m_TargetServer].photon_app_id);
		MonoBehaviourSingleton<GameAPI>.Instance.Login(m_TargetServer, OnLogin); //ログイン開始
	}

	/// <summary>
	/// アセットバンドル読み終わった時の処理
	/// </summary>
	private void OnAssetLoaded() {
		// Reached either from CheckAssetBundle when nothing is needed or from NextQueue when the
		// queue is empty.
		info_Obj.SetActive(false);
		StopProgress ();
		MonoBehaviourSingleton<GameManager>.Instance.LoadScenes ("LoadingTable");
	}

	/// <summary>
	/// サーバー情報を設定
	/// </summary>
	private void SetServerInfo(){
		// The creating text is reset to its base string, which is where CreatingAnimation's dots
		// start.
		creating_Text.text = Localization.GetString ("015000060");
		loading_Text.gameObject.SetActive (false);
		loading_Obj.SetActive (false);
		info_Obj.SetActive (true);
		string key = string.Empty;
		// Only the first key of server_last_login, in enumeration order, is used. If that key
		// fails Utility.StringCheck, the first key of server_list_data is used instead.
		foreach(string _key in MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_last_login.Keys) {
			key = _key;
			break;
		}
		if(!Utility.StringCheck(key)) {
			key = MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data.Keys.First();
		}
		string serverName = MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data[key].server_name;
		m_TargetServer = key; //ターゲットサーバーに鍵をセット
		Text serverNumber_Text = Utility.GetComponent<Text> (info_Obj, "Server_Button/Texts/Server_Text"); //取得したサーバー番号をオブジェクトにゲット
		Text touchNumber_Text = Utility.GetComponent<Text> (info_Obj, "Server_Button/Texts/Touch_Text"); //取得した数値をオブジェクトにゲット
		Text news_Text = Utility.GetComponent<Text>(buttons_Obj,"News_Button/News_Text");
		Text account_Text = Utility.GetComponent<Text>(buttons_Obj,"Account_Button/Account_Text");
		Text clearSave_Text = Utility.GetComponent<Text>(clearSaveButton_Obj,"ClearSave_Text");
		// The label shows the server key followed by the localized server name.
		serverNumber_Text.text = key + " " + Localization.GetString(serverName); //数値と名前をセットする
		touchNumber_Text.text = Localization.GetString("017000010");
		news_Text.text = Localization.GetString("017000012");
		account_Text.text = Localization.GetString("017000013");
		clearSave_Text.text = Localization.GetString("017000064");
		// Attaching the touch handler here completes the start-up chain; only now can a tap call
		// DoLogin.
		EventListener.Get(touchButton_Obj).onClick = this.OnClick;
		buttons_Obj.SetActive (true);
	}

	/// <summary>
	/// サーバー情報更新
	/// </summary>
	/// <param name="_pickServerNum">LastedLoginモード/ServerPickモードから選択したサーバー番号</param>
	/// <param name="_pickServerName">LastedLoginモード/ServerPickモードから選択したサーバー名称</param>
	public void UpdateServerInfo(string _pickServerNum,string _pickServerName) {
		// Unlike SetServerInfo, the name is shown as given without localization. DoLogin then uses
		// the new key.
		Text serverNumber_Text = Utility.GetComponent<Text> (info_Obj, "Server_Button/Texts/Server_Text"); //取得したサーバー番号をオブジェクトにゲット
		serverNumber_Text.text = _pickServerNum + " " + _pickServerName;//数値と名前をセットする
		m_TargetServer = _pickServerNum;//ターゲットサーバーを更新
	}

	/// <summary>
	/// サーバー知らせ終わり
	/// </summary>
	/// <param name="isSuccess">通信状態</param>
	/// <param name="errorCode">エラーコード</param>
	/// <param name="userData">オブジェクトデータ</param>
	private void OnServer_List(bool isSuccess, int errorCode, object userData) {
		// If the server list fails, SetServerInfo never runs and the touch button stays without a
		// handler.
		if (isSuccess) {
			SetServerInfo ();
		}
	}

	/// <summary>
	/// 序章シーンへ
	/// </summary>
	private void PlayPrologue() {
		// The session from the login result is stored before any download step runs.
		var login = MonoBehaviourSingleton<GameAPI>.Instance.GetLogin ();
		MonoBehaviourSingleton<GameAPI>.Instance.SetSession (login.session); //ログイン終わったのなら、セッション情報をAPIにセット
		if (m_AssetChecked) {
			CheckAssetBundle ();
		} else {
			StartCoroutine (LoadLocalData_Pre ());
		}
	}

	/// <summary>
	/// ログイン終わり
	/// </summary>
	/// <param name="isSuccess">正常通信</param>
	/// <param name="errorCode">エラーコード</param>
	/// <param name="userData">保存データ</param>
	private void OnLogin(bool isSuccess, int errorCode, object userData) {
		if (isSuccess) {
			MonoBehaviourSingleton<DataManager>.Instance.NowLoginServerId = m_TargetServer;
			API.EventLog ("GAME_START", new string[] { m_TargetServer });
			PlayPrologue ();
		} else {
			// Only error 601 starts player creation; other failure codes take no action here.
			if(errorCode == 601) {
				// The creating panel scales up, the dot loop starts, and a player is created on
				// m_TargetServer.
				creating_Obj.transform.DOScale (Vector3.one, 0.25f);
				CreatingAnimation ();
				API.EventLog ("ROLE_CREATE", new string[] { "0", m_TargetServer }); // 1.レベル　2.対象サーバ
				MonoBehaviourSingleton<GameAPI>.Instance.Player_Create(m_TargetServer, OnPlayer_Create);
			}
		}
	}
	
	/// <summary>
	/// プレイヤー進捗状況報告
	/// </summary>
	/// <param name="isSuccess">常通信</param>
	/// <param name="errorCode">エラーコード</param>
	/// <param name="userData">オブジェクトデータ</param>
	private void OnPlayer_Create(bool isSuccess, int errorCode, object userData) {
		if (isSuccess) {
			var info = MonoBehaviourSingleton<API>.Instance.GetUserInfo ();
			// After creation, tool info is set with the user's uid, and login runs again; its
			// success then goes through PlayPrologue.
			MonoBehaviourSingleton<API>.Instance.SetToolListInfo (info.uid, m_TargetServer);
			API.EventLog ("ROLE_CREATE", new string[] { "2", m_TargetServer });
			MonoBehaviourSingleton<GameAPI>.Instance.Login(m_TargetServer, OnLogin);
			creating_Obj.transform.DOScale (Vector3.zero, 0.25f);
			// Setting this flag ends CreatingAnimation's loop at its next call.
			m_IsCreated = true;
		}
	}

	/// <summary>
	/// アカウント委譲用の処理。
	/// </summary>
	/// <param name="isSuccess">通信状態</param>
	/// <param name="userData">オブジェクトデータ</param>
	private void OnAccountSwitchAndBind(bool isSuccess,object userData){
		// Switch and bind info is read before isSuccess is checked. Its type picks the message
		// key, and either success message uses the RestartGame message type.
		var info = MonoBehaviourSingleton<API>.Instance.GetSwitchAndBindInfo();
		if (isSuccess) {
			string messageText = string.Empty;
			switch (info.type) {
			case "Switch":
				messageText = "015000048";
				break;
			case "Binding":
				messageText = "015000061";
				break;
			}
			MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage (Localization.GetString ("016000012"),
				Localization.GetString (messageText),
				MessageType.RestartGame);
		} else {
			MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage (Localization.GetString ("016000012"),
				Localization.GetString ("015000049"),
				MessageType.Confirm);
		}
	}

	/// <summary>
	/// オブジェクト押下用の処理。
	/// </summary>
	/// <param name="button">タップしたオブジェクト</param>
	private void OnClick(GameObject button) {
		// m_CanClick blocks a second login. It is cleared on the tap and set again only when the
		// user declines the download in CheckAssetBundle.
		if (button == touchButton_Obj && m_CanClick) {
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect ("sys_sh_ga04");
			info_Obj.SetActive (false);
			m_CanClick = false;
			buttons_Obj.SetActive (false);
			DoLogin ();
		} else if(button == serverButton_Obj) {
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect ("sys_ui_ca");
			MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel (ENUM.PopPanelType.ChoiceServer);
		} else if(button == newsButton_Obj) {
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect ("sys_ui_con02");
			MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel (ENUM.PopPanelType.News);
		} else if(button == accountButton_Obj) {
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
			MonoBehaviourSingleton<API>.Instance.AccountSwitchAndBind(OnAccountSwitchAndBind);
		} else if(button == clearSaveButton_Obj) {
			// This runs only after the user confirms. Deleting all ObscuredPrefs also removes the
			// stored table versions, so the next start downloads every table again.
			var action = new UnityEngine.Events.UnityAction (() => {
				MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
				ObscuredPrefs.DeleteAll();
				MonoBehaviourSingleton<GameAPI>.Instance.Clear();
				SceneManager.LoadSceneAsync("GalleTecLogo");
			});
			MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("015000122"), action, null);
		}
	}

	/// <summary>
	/// キューのクリア
	/// </summary>
	private void ClearQueue() {
		m_QueueInfo.Clear ();
	}
	
	/// <summary>
	/// キューの挿入
	/// </summary>
	/// <param name="action">挿入したいキューの情報</param>
	private void SetQueue(UnityEngine.Events.UnityAction action) {
		// Items run first-in, first-out when NextQueue dequeues and invokes them.
		m_QueueInfo.Enqueue(new CLASS.QueueInfo(action));
	}
	
	/// <summary>
	/// 次のキューの動作
	/// </summary>
	/// <returns>次のキューの情報</returns>
	private IEnumerator NextQueue() {
		// It waits one frame before deciding, so a step started from a response callback begins on
		// the next frame.
		yield return null;
		if(m_QueueInfo.Count <= 0) {
			StopProgress();
			OnAssetLoaded();
		} else {
			// Each dequeued action must lead to another NextQueue call, through OnTableVersion or
			// the Preload callback, or the chain stops here.
			m_CurrentQueueInfo = m_QueueInfo.Dequeue();
			m_CurrentQueueInfo.action();
		}
	}

	/// <summary>
	/// ダウンロード状態
	/// </summary>
	#region DownloadType 
	public enum DownloadType {
		/// <summary> バージョン確認中 </summary>
		Master,
		/// <summary> バージョン（時々使用） </summary>
		MasterSometimes,
		/// <summary> バージョン（月１使用） </summary>
		MasterMonth,
		/// <summary> バージョン（毎日使用） </summary>
		MasterDaily,
		/// <summary> バージョン（放置用） </summary>
		MasterIdle,
		/// <summary> バージョン（キャラ用） </summary>
		MasterChar,
		/// <summary> バージョン（滅多に使用） </summary>
		MasterSeldom,
		/// <summary> 翻訳挿入済みTableバージョン </summary>
		Trans,
		/// <summary> アセットバンドル </summary>
		AssetBundle,
		/// <summary> 端末 </summary>
		Local
	}
	#endregion

	#endregion
}
