using ElneRo;

/// <summary>
/// The premium-currency shop (GamePanelType.IAP). Its page is handed in SetPanelInfo as a Type.
/// </summary>
public class IAP_Main : GamePanel
{
	/// <summary> The page to open </summary>
	public enum Type
	{
		IAP,
		Vip,
	}
}
