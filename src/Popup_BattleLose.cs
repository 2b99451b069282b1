/// <summary>
/// The result of a lost battle: as after a won one, the OK button goes back to the menu, where the
/// scene action set at the stage entry reopens the screen the battle came from.
/// </summary>
public class Popup_BattleLose : Popup_BattleWin
{
}
