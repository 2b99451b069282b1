/// <summary>
/// The equipment screen. Its screen is not among these files: it keeps the unit that a jump opens.
/// </summary>
public class Equip_Main : GamePanel
{
	public string nowCharId = string.Empty;
}
