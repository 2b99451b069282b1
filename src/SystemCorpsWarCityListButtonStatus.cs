/// <summary>
/// The button state of a city in the guild war city list (button_status of
/// System_Corps_War_City_List).
/// </summary>
public enum SystemCorpsWarCityListButtonStatus
{
	None,
	Apply,
	Dissolution,
}
