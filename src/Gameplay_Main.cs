using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using ElneRo;
using ENUM;

/// <summary>
/// The battle panel (GamePanelType.Gameplay): starts the battle when it is in, shows the
/// guardian, the stage title, the arena start and the result, and has the auto, speed and pause
/// buttons. In the prologue it brings the first enemy wave in, since the camera stays put there.
/// </summary>
public class Gameplay_Main : GamePanel
{
	private const float TITLE_TIME = 1.5f;
	private const float START_TIME = 1f;
	private const float END_TIME = 1.5f;
	private const float PROLOGUE_ENEMY_X = 1000f;

	public GameObject Auto_Button;
	public GameObject Speed_Button;
	public GameObject Pause_Button;
	public GameObject autoOn_Obj;
	public GameObject pauseOn_Obj;
	public Text speed_Text;

	public GameObject title_Obj;
	public Text title_Text;
	public Text subTitle_Text;
	public GameObject start_Obj;
	public GameObject win_Obj;
	public GameObject lose_Obj;
	public RawImage guardian_RawImage;

	private bool m_IsStarted = false;
	private int m_Animating = 0;		// title, start or end animations running

	public bool CanEnd
	{
		get { return m_Animating == 0; }
	}

	private void Start()
	{
		EventListener.Get(Auto_Button).onClick += OnAuto;
		EventListener.Get(Speed_Button).onClick += OnSpeed;
		EventListener.Get(Pause_Button).onClick += OnPause;
	}

	public override void In()
	{
		title_Obj.SetActive(false);
		start_Obj.SetActive(false);
		win_Obj.SetActive(false);
		lose_Obj.SetActive(false);
		base.In();
		Refresh();
	}

	protected override void OnIn()
	{
		if (m_IsStarted)
		{
			return;
		}
		m_IsStarted = true;
		GameplayManager.Instance.StartGame(() => {
			if (GameplayManager.Instance.StageData.type == (int)StageType.Prologue)
			{
				StartCoroutine(MonoBehaviourSingleton<AIManager>.Instance.SortPartyPos(PlayerType.Enemy, PROLOGUE_ENEMY_X, null));
			}
		});
	}

	#region Buttons

	private void OnAuto(GameObject go)
	{
		GameplayManager.Instance.SetAuto();
		Refresh();
	}

	private void OnSpeed(GameObject go)
	{
		GameplayManager.Instance.SetSpeed();
		Refresh();
	}

	private void OnPause(GameObject go)
	{
		GameplayManager.Instance.Pause(!GameplayManager.Instance.IsPause);
		Refresh();
	}

	private void Refresh()
	{
		autoOn_Obj.SetActive(GameplayManager.Instance.IsAuto);
		pauseOn_Obj.SetActive(GameplayManager.Instance.IsPause);
		speed_Text.text = "x" + GameplayManager.Instance.GetSaveSpeed();
	}

	#endregion

	#region Animation

	/// <summary>
	/// Shows the image of the guardian fighting beside the party, if any.
	/// </summary>
	public void LoadGuardian(UnityAction onDone)
	{
		string usingGuardian = DataManager.Instance.GetUsingGuardian();
		guardian_RawImage.gameObject.SetActive(Utility.StringCheck(usingGuardian));
		if (Utility.StringCheck(usingGuardian))
		{
			MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadGuardian(usingGuardian, guardian_RawImage, onDone);
		}
		else
		{
			onDone?.Invoke();
		}
	}

	/// <summary>
	/// The stage's name and sub title for TITLE_TIME seconds.
	/// </summary>
	public void TitleAnimation(UnityAction onDone)
	{
		title_Text.text = Localization.GetString(GameplayManager.Instance.StageData.name);
		subTitle_Text.text = Localization.GetString(GameplayManager.Instance.StageData.sub_title);
		Show(title_Obj, TITLE_TIME, onDone);
	}

	public void StartGameAnimation(UnityAction onStart)
	{
		Show(start_Obj, START_TIME, onStart);
	}

	/// <summary>
	/// The win or lose sign; the buttons that slow motion locked are free again. The prologue's end
	/// is recorded as a story check point first, so it is not played again.
	/// </summary>
	public void EndGameAnimation(bool isVictory, UnityAction onDone)
	{
		MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
		Show(isVictory ? win_Obj : lose_Obj, END_TIME, () => {
			if (GameplayManager.Instance.StageData.type == (int)StageType.Prologue)
			{
				MonoBehaviourSingleton<EventManager>.Instance.FinishCheckPoint(EventManager.PROLOGUE_CHECK_POINT, onDone);
			}
			else
			{
				onDone?.Invoke();
			}
		});
	}

	private void Show(GameObject obj, float time, UnityAction onDone)
	{
		m_Animating++;
		obj.SetActive(true);
		DOTween.Sequence().AppendInterval(time).AppendCallback(() => {
			obj.SetActive(false);
			m_Animating--;
			onDone?.Invoke();
		});
	}

	#endregion
}
