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

	private Type m_Page = Type.IAP;

	public override void SetInfo(params object[] data)
	{
		m_Page = (Type)data[0];
	}
}
