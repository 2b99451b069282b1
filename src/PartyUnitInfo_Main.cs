/// <summary>
/// The unit detail screen of the party. Its screen is not among these files: the bond popup marks
/// here that the unit's stats changed, so they are drawn again on return.
/// </summary>
public class PartyUnitInfo_Main : GamePanel
{
	public bool isChangeStat;
}
