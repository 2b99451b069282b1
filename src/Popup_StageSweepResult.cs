/*
 * Plays back the results of a stage sweep, one slot per run. Each slot shows the stage's gold and
 * exp from master data and the items that run dropped, and the content scrolls up one slot per
 * run. A completion object with an endlessly rotating light follows the last run. SetInfo takes
 * the stage id and requested sweep count, In clears the pooled objects and timing, and OnIn starts
 * the playback coroutine. While playback runs, any click only removes the remaining delays.
 * Afterwards, close and confirm close the popup and refresh the enter-stage popup, and re-sweep
 * requests another sweep and replays the new result. The scroll rect and the slider mirror each
 * other through an inverted normalized position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ElneRo;
using MasterClass;

public class Popup_StageSweepResult : GamePanel
{

	public GameObject closeBtnObj;

	public GameObject confirmBtnObj;

	public GameObject reSweepBtnObj;

	public RectTransform contentRectTransform;

	public GameObject sweepOneSlotObj;

	public GameObject sweepCompleteObj;

	public Text titleText;

	public ScrollRect sweepScrollRect;

	public Slider slider;

	private readonly string SWEEP_ONE_SLOT_OBJ_TAG = "SWEEP_ONE_SLOT_OBJ_TAG";

	private readonly string SWEEP_DROP_ITEM_OBJ_TAG = "SWEEP_DROP_ITEM_OBJ_TAG";

	private readonly string SWEEP_COMPLETE_TAG = "SWEEP_COMPLETE_TAG";

	private List<GameObject> m_SweepObjList = new List<GameObject>();

	private List<GameObject> m_DropItemObjList = new List<GameObject>();

	private List<GameObject> m_SweepCompleteObjList = new List<GameObject>();

	/// <summary>
	/// Looping light animation; it is killed in Reset and rebuilt by each ShowLightAnimation call.
	/// </summary>
	private DG.Tweening.Sequence lightSequence;

	private string stageId;

	private int tryToSweepCount;

	/// <summary>
	/// One row per sweep run, each holding that run's loot entries; a null row means the run shows
	/// no drop items.
	/// </summary>
	private APIClass.Player_Stage_Sweep.Stage_Loot[][] playerStageSweep;

	/// <summary>
	/// Vector3.zero means no position has been stored yet. The first playback records the content's
	/// starting position, and later playbacks restore it before scrolling again.
	/// </summary>
	private Vector3 defalutContentPos = Vector3.zero;

	#region Master

	private Dictionary<string, MasterClass.Stage_Data> m_StageData;

	#endregion

	List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

	/// <summary>
	/// True while PopulateSweepObj runs; it makes clicks skip delays instead of acting on buttons.
	/// </summary>
	private bool populatingSweepResult = false;

	/// <summary>
	/// Seconds between showing a run's title and its drops; Reset sets it to 0.25 and a click
	/// during playback sets it to 0.
	/// </summary>
	private float timeGapOfSweepTitleAndSweepDropItem;

	/// <summary>
	/// Duration of each content scroll; Reset sets it to 0.5 and a click during playback sets it to
	/// 0.
	/// </summary>
	private float timeOfSlotMoveDelay;

	private void Awake()
	{
		SetUILocalizationLabel();
		RegisterBtnsEvent();
	}

	private void SetUILocalizationLabel()
	{
		titleText.text = Localization.GetString("010000041");
	}

	private void RegisterBtnsEvent()
	{
		EventListener.Get(closeBtnObj).onClick = OnClickFunction;
		EventListener.Get(sweepScrollRect.gameObject).onClick = OnClickFunction;
		EventListener.Get(confirmBtnObj).onClick = OnClickFunction;
		EventListener.Get(reSweepBtnObj).onClick = OnClickFunction;
		// Slider value 0 matches the top of the scroll view. A scroll position of 1 (top) gives
		// slider 0, and a position of 0.25 gives 0.75. ChangeSliderPos applies the inverse
		// mapping.
		sweepScrollRect.onValueChanged.AddListener((Vector2 a) =>
		{
			ChangeScrollPos();
		});
		slider.onValueChanged.AddListener((float a) =>
		 {
			 ChangeSliderPos();
		 });
	}

	public void ChangeScrollPos()
	{
		slider.value = 1 - sweepScrollRect.verticalNormalizedPosition;
	}

	public void ChangeSliderPos()
	{
		sweepScrollRect.verticalNormalizedPosition = 1 - slider.value;
	}

	public override void SetInfo(params object[] _data)
	{
		#region Master

		m_StageData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data, m_ResetList);

		#endregion

		stageId = Utility.LoadString(_data[0]);
		// Requires two arguments: the stage id and the requested sweep count.
		tryToSweepCount = Utility.LoadInt(_data[1]);
	}

	public override void In()
	{
		// Clears leftovers from an earlier showing before the panel comes in; playback itself
		// starts later, in OnIn.
		Reset();
		base.In();
	}

	protected override void OnIn()
	{
		PopulateSatgeSweepResult();
		base.OnIn();
	}

	protected override void OnOut()
	{
		Reset();
	}

	public override void Out(UnityEngine.Events.UnityAction action)
	{
		MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(m_ResetList);
		base.Out(action);
	}

	/// <summary>
	/// Shows the slider again, which playback hides and leaves hidden on the level-up path.
	/// </summary>
	public override void OnFocus(){
		slider.gameObject.SetActive(true);
		MonoBehaviourSingleton<DataManager>.Instance.CheckShowTravelShopHint();
	}

	public void OnClickFunction(GameObject clickedObj)
	{
		// Any registered click during playback, including one on the scroll rect, zeroes both
		// delays and returns. Waits already created keep their old length; later waits and scrolls
		// take zero time.
		if (populatingSweepResult == true)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
			timeGapOfSweepTitleAndSweepDropItem = 0;
			timeOfSlotMoveDelay = 0;
			return;
		}

		if (clickedObj == closeBtnObj)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
			MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.StageSweepResult);
			MonoBehaviourSingleton<PanelManager>.Instance.GetPopPanelScript<Popup_EnterStageConfirm>(ENUM.PopPanelType.EnterStageConfirm).RefreshSweepUI();
		}
		else if (clickedObj == confirmBtnObj)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
			MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.StageSweepResult);
			MonoBehaviourSingleton<PanelManager>.Instance.GetPopPanelScript<Popup_EnterStageConfirm>(ENUM.PopPanelType.EnterStageConfirm).RefreshSweepUI();
		}
		else if (clickedObj == reSweepBtnObj)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");

			int playerCouldSweepCount = MonoBehaviourSingleton<DataManager>.Instance.GetPlayerCouldSweepCount(stageId, tryToSweepCount);
			// A result of -1 closes the enter-stage popup instead of sweeping, and this popup
			// stays open.
			if (playerCouldSweepCount == -1)
			{
				MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.EnterStageConfirm);
			}
			else
			{
				// The request uses the adjusted count, but the callback keeps tryToSweepCount for
				// the next re-sweep. SetInfo reloads the stage master data before Reset clears the
				// old objects and playback restarts.
				MonoBehaviourSingleton<GameManager>.Instance.Player_Stage_sweep(stageId, playerCouldSweepCount, () =>
				 {
					 SetInfo(stageId, tryToSweepCount);
					 Reset();
					 PopulateSatgeSweepResult();
				 });
			}
		}
	}

	private void Reset()
	{
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SWEEP_ONE_SLOT_OBJ_TAG, m_SweepObjList);
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SWEEP_DROP_ITEM_OBJ_TAG, m_DropItemObjList);
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SWEEP_COMPLETE_TAG, m_SweepCompleteObjList);

		timeGapOfSweepTitleAndSweepDropItem = 0.25f;
		timeOfSlotMoveDelay = 0.5f;
		populatingSweepResult = false;

		lightSequence.Kill(true);
	}

	private void PopulateSatgeSweepResult()
	{
		// Reads the latest sweep result each time, so a re-sweep shows the new loot.
		playerStageSweep = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Stage_Sweep().stage_loot;
		slider.gameObject.SetActive(false);
		populatingSweepResult = true;
		StartCoroutine(PopulateSweepObj(
			() =>
			{
				// On a pending level-up, the level-up popup gets the old and current level and the
				// slider stays hidden; otherwise the slider is shown and the travel shop hint is
				// checked.
				if (MonoBehaviourSingleton<GameManager>.Instance.playerExpLvData.needShowLvUpAnimation)
				{
					MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.PlayerLevelUp, MonoBehaviourSingleton<GameManager>.Instance.playerExpLvData.oldLv, MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level);
					MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.PlayerLevelUp);
					populatingSweepResult = false;
				}
				else
				{
					slider.gameObject.SetActive(true);
					populatingSweepResult = false;
					MonoBehaviourSingleton<DataManager>.Instance.CheckShowTravelShopHint();
				}
			})
			   );
	}

	private IEnumerator PopulateSweepObj(UnityEngine.Events.UnityAction completeAction = null)
	{
		int sweepOneSlotCount = playerStageSweep.Length;
		float sweepOneSlotHeight = sweepOneSlotObj.GetComponent<RectTransform>().sizeDelta.y;

		contentRectTransform.localPosition = defalutContentPos == Vector3.zero ? contentRectTransform.localPosition : defalutContentPos;
		defalutContentPos = contentRectTransform.localPosition;
		// Height is one slot per run plus one spare slot plus the completion object. For example,
		// 3 runs with 200-high slots and a 150-high completion object give 4 × 200 + 150 = 950.
		contentRectTransform.sizeDelta = new Vector2(0, (sweepOneSlotCount + 1) * sweepOneSlotHeight + sweepCompleteObj.GetComponent<RectTransform>().sizeDelta.y);

		for (int i = 0; i < sweepOneSlotCount; i++)
		{
			bool moveUpDone = false;

			GameObject newObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(SWEEP_ONE_SLOT_OBJ_TAG, sweepOneSlotObj, m_SweepObjList);
			Utility.GetComponent<Text>(newObj, "Title/Text").text = string.Format(Localization.GetString("010000066"), i + 1);
			Utility.GetComponent<Text>(newObj, "Gold/Text").text = m_StageData[stageId].gold.ToString();
			Utility.GetComponent<Text>(newObj, "Exp/Text").text = m_StageData[stageId].exp.ToString();
			GameObject dropItemObj = newObj.transform.Find("ScrollView/Content/Item_Obj").gameObject;
			newObj.SetActive(true);
			// WaitForSeconds uses the delay value at the moment it is created, so a click only
			// affects later waits.
			yield return new WaitForSeconds(timeGapOfSweepTitleAndSweepDropItem);
			if (playerStageSweep[i] != null)
			{
				for (int j = 0; j < playerStageSweep[i].Length; j++)
				{
					GameObject newItemObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(SWEEP_DROP_ITEM_OBJ_TAG, dropItemObj, m_DropItemObjList);
					newItemObj.GetComponent<Item_OneSlot>().SetInfo(playerStageSweep[i][j].reward_id, playerStageSweep[i][j].quantity, (ENUM.ItemOneSlotType)playerStageSweep[i][j].reward_type, null);
					newItemObj.SetActive(true);
				}
			}
			// The first run does not scroll; each later run raises the content by one slot height,
			// so 3 runs move it 2 slot heights in total.
			if (i > 0)
			{
				contentRectTransform.DOLocalMoveY(contentRectTransform.transform.localPosition.y + sweepOneSlotHeight, timeOfSlotMoveDelay).onComplete = () =>
				{
					moveUpDone = true;
				};
				// Holds the coroutine until the scroll tween's onComplete sets the flag.
				yield return new WaitUntil(() => moveUpDone == true);
			}
		}
		GameObject completeObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(SWEEP_COMPLETE_TAG, sweepCompleteObj, m_SweepCompleteObjList);
		// Stops any tweens left on this transform before the object is shown.
		DOTween.Kill(completeObj.transform);

		completeObj.SetActive(true);

		ShowLightAnimation(completeObj);

		if (completeAction != null)
			completeAction();
	}

	/// <summary>
	/// Resets the light's rotation to zero, then turns it 360 degrees over 3 seconds at a linear
	/// rate. The closing callback calls this method again, so the spin repeats until Reset kills
	/// the sequence.
	/// </summary>
	private void ShowLightAnimation(GameObject completeObj)
	{
		lightSequence.Kill(true);
		lightSequence = DOTween.Sequence();
		lightSequence.PrependCallback(() =>
		{
			completeObj.transform.Find("Light").transform.localRotation = Quaternion.identity;
		})
					  .Append(completeObj.transform.Find("Light").DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear))
					  .AppendCallback(() =>
				  {
					  ShowLightAnimation(completeObj);
				  });
	}

}
