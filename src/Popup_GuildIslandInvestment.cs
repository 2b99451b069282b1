using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Investing in a building of the guild island: shows the cost of today's next investment and on
/// confirm invests, then hands the building's new level and exp to GuildIsland_Main.
/// </summary>
public class Popup_GuildIslandInvestment : GamePanel
{
	public Text title_text;
	public Text cost_text;
	public GameObject confirm_btn;
	public GameObject cancel_btn;

	private string building_name;
	private int before_power;

	void Start()
	{
		title_text.text = Localization.GetString("guild_invest_title");
		Utility.GetComponent<Text>(confirm_btn, "Btn_Text").text = Localization.GetString("016000005");
		Utility.GetComponent<Text>(cancel_btn, "Btn_Text").text = Localization.GetString("016000006");
		EventListener.Get(confirm_btn).onClick = OnClickFunction;
		EventListener.Get(cancel_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: the building's name, the player's investments today (each one costs 50 gems more
	/// than the one before, as GuildIsland_Main checks).
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		building_name = Utility.LoadString(_data[0], string.Empty);
		cost_text.text = Localization.GetString("guild_invest_cost", Utility.LoadInt(_data[1], 0) * 50);
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == confirm_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			before_power = DataManager.Instance.GetPartyPower();
			GameAPI.Instance.System_Corps_Building_Fund(building_name, OnSystem_Corps_Building_Fund);
		}
		else if (btn == cancel_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.GuildIslandInvestment);
		}
	}

	/// <summary>
	/// The fund reply holds the rewards only; the building's new level and exp are read from the
	/// building list, fetched again.
	/// </summary>
	void OnSystem_Corps_Building_Fund(bool isSuccess, int errorCode, object userData)
	{
		if (isSuccess)
		{
			GameAPI.Instance.System_Corps_Building_List(OnSystem_Corps_Building_List);
		}
	}

	void OnSystem_Corps_Building_List(bool isSuccess, int errorCode, object userData)
	{
		if (isSuccess)
		{
			APIClass.System_Corps_Building_List.Corps_Building_List building = GameAPI.Instance.GetSystem_Corps_Building_List().corps_building_list[building_name];
			GuildIsland_Main guildIsland = PanelManager.Instance.GetPanelScript<GuildIsland_Main>(ENUM.GamePanelType.GuildIsland, ENUM.PanelType.Main);
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.GuildIslandInvestment);

			// The buildings raise every unit's stats, so the power after is computed again.
			DataManager.Instance.CheckSetRecheckCharacterPower();
			guildIsland.PresetPowerUpShowPower(before_power, DataManager.Instance.GetPartyPower());
			guildIsland.CheckAfterInvest(building_name, building.level, building.exp);
		}
	}
}
