using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One city of the guild war list in the guild hall: its name, defence and the guild's sign-up
/// state there. The state is greyed for members below officer (position 2), who cannot sign up.
/// </summary>
public class Castle_OneSlot : MonoBehaviour
{
	public Text name_text;
	public Text defence_text;
	public Text state_text;

	public void SetCastleInfo(int cityIndex, int myGuildPosition)
	{
		KeyValuePair<string, APIClass.System_Corps_War_City_List.System_Corps_War_City_List.Corps_City_List> city = GameAPI.Instance.GetSystem_Corps_War_City_List().corps_city_list.ElementAt(cityIndex);
		MasterClass.Guild_Castle_Data castle_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Guild_Castle_Data>>(ENUM.MasterData.guild_castle_data, null)[city.Key];

		name_text.text = Localization.GetString("guild_castle_" + city.Key);
		defence_text.text = castle_data.defence.ToString();

		// button_status: 0 nothing to do, 1 the guild can sign up here, 2 the guild is signed up
		// (SystemCorpsWarCityListButtonStatus None, Apply, Dissolution).
		state_text.gameObject.SetActive(city.Value.button_status != (int)SystemCorpsWarCityListButtonStatus.None);
		state_text.text = Localization.GetString(city.Value.button_status == (int)SystemCorpsWarCityListButtonStatus.Dissolution ? "guild_castle_signed_up" : "guild_castle_open");
		Utility.SetColor(state_text.transform, myGuildPosition <= 2 ? Color.white : Color.gray);
	}
}
