using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// The party bar under the special stage screen. Its screen is not among these files: it shows the
/// number of the party that fights and opens the unit picker, which hands back the party it chose
/// (on the exploration screen, the exploration team). When shown it asks which units are out
/// exploring.
/// </summary>
public class SPStage_Bottom : GamePanel
{
	public Text partyNumber_text;
	public GameObject party_btn;

	private int m_PartyIndex;
	private int[] m_Party = new int[5];

	void Start()
	{
		EventListener.Get(party_btn).onClick = OnClickFunction;
	}

	public override void In()
	{
		APIClass.Player_Party playerParty = GameAPI.Instance.GetPlayer_Party();
		UpdateParty(playerParty.use_party, playerParty.party_data[playerParty.use_party.ToString()]);
		GameAPI.Instance.Explore_Get_Explore_List();
		base.In();
	}

	public void UpdateParty(int partyIndex, int[] party)
	{
		m_PartyIndex = partyIndex;
		m_Party = party;
		partyNumber_text.text = partyIndex.ToString();
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == party_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.SelectUnit, ENUM.SelectType.SPParty);
			PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.SelectUnit);
		}
	}
}
