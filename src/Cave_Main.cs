using System.Collections.Generic;
using UnityEngine;
using ElneRo;

/// <summary>
/// The cave screen. Its screen is not among these files: it keeps the party it shows, read again
/// from the party data after the unit picker saved it, and the cave's floor and strong enemies of
/// the last Cave_Current reply, which it asks for when shown, with today's floor's rewards. Its
/// sweep button sweeps the cleared floors and shows the result.
/// </summary>
public class Cave_Main : GamePanel
{
	/// <summary> The strong-enemy list has been opened since a new enemy came </summary>
	public bool isAlreadySeeEnemy = false;
	public GameObject sweep_btn;
	public RewardListControl rewardList;

	private int[] m_Party = new int[5];
	private int m_TodayFloor = 0;
	private List<string> m_EnemyStages = new List<string>();

	void Start()
	{
		EventListener.Get(sweep_btn).onClick = OnClickFunction;
	}

	public override void In()
	{
		MonoBehaviourSingleton<GameAPI>.Instance.Cave_Current(OnCaveCurrent);
		base.In();
	}

	public void SetPartyInfo()
	{
		APIClass.Player_Party playerParty = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party();
		m_Party = playerParty.party_data[playerParty.use_party.ToString()];
	}

	/// <summary>
	/// Callback of Cave_Current: keeps today's floor and the strong enemies; an enemy that was not
	/// in the last list makes the list unseen again.
	/// </summary>
	public void OnCaveCurrent(bool isSuccess, int errorCode, object userData)
	{
		if (!isSuccess)
		{
			return;
		}
		APIClass.Cave_Current caveCurrent = MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current();
		m_TodayFloor = caveCurrent.today_floor;
		foreach (string stage in caveCurrent.enemy_list.Keys)
		{
			if (!m_EnemyStages.Contains(stage))
			{
				isAlreadySeeEnemy = false;
			}
		}
		m_EnemyStages = new List<string>(caveCurrent.enemy_list.Keys);
		rewardList.SetRewardInfo(m_TodayFloor);
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == sweep_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			MonoBehaviourSingleton<GameAPI>.Instance.Cave_Sweep(OnCaveSweep);
		}
	}

	void OnCaveSweep(bool isSuccess, int errorCode, object userData)
	{
		if (isSuccess)
		{
			MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.CaveSweepResult);
		}
	}
}
