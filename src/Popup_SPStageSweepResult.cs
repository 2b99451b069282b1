using System.Collections.Generic;
using UnityEngine;
using ElneRo;

/// <summary>
/// The rewards of one daily dungeon sweep (GameAPI.GetDungeon_Sweep): a row for the run, and one
/// for the bonus loot when there is any. Each row shows its items and then asks for the next one
/// (ShowNext); the close button shows after the last. Its screen is not among these files.
/// </summary>
public class Popup_SPStageSweepResult : GamePanel
{
	public GameObject sweepReward_obj;
	public GameObject close_btn;

	private readonly string SWEEP_REWARD_TAG = "SWEEP_REWARD";

	private List<GameObject> rewardList = new List<GameObject>();

	private int m_Difficult;
	private int m_NextIndex;

	void Start()
	{
		EventListener.Get(close_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: dungeon type (1 coin, 2 exp, 3 challenge) and difficulty key.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		m_Difficult = Utility.LoadInt(_data[1]);
	}

	public override void In()
	{
		PoolManager.Instance.DespawnList(SWEEP_REWARD_TAG, rewardList);
		sweepReward_obj.SetActive(false);
		close_btn.SetActive(false);

		AddRow(false);
		if (GameAPI.Instance.GetDungeon_Sweep().bonus_loot.Length > 0)
		{
			AddRow(true);
		}
		m_NextIndex = 0;

		// The sweep used one of today's attempts.
		PanelManager.Instance.GetPanelScript<SPStage_Main>(ENUM.GamePanelType.SPStage).UpdateCount();

		base.In();
	}

	protected override void OnIn()
	{
		ShowNext();
	}

	protected override void OnOut()
	{
		PoolManager.Instance.DespawnList(SWEEP_REWARD_TAG, rewardList);
	}

	/// <summary>
	/// Plays the next row's items; after the last row the popup can be closed.
	/// </summary>
	public void ShowNext()
	{
		if (m_NextIndex < rewardList.Count)
		{
			rewardList[m_NextIndex++].GetComponent<SweepReward_OneSlot>().ShowItemAnimation();
		}
		else
		{
			close_btn.SetActive(true);
		}
	}

	void AddRow(bool isBonus)
	{
		GameObject row = PoolManager.Instance.SpawnInList(SWEEP_REWARD_TAG, sweepReward_obj, rewardList);
		row.GetComponent<SweepReward_OneSlot>().SetRewardInfo(0, m_Difficult, isBonus);
		row.SetActive(true);
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == close_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.SPStageSweepResult);
		}
	}
}
