/// <summary>
/// The shop of premium currency and VIP. Its screen is not among these files: other screens pass
/// the page to open.
/// </summary>
public class IAP_Main : GamePanel
{
	public enum Type
	{
		IAP,
		Vip,
	}
}
