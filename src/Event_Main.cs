using ElneRo;

/// <summary>
/// The events screen. Its screen is not among these files: it keeps the tab that a jump asks for.
/// </summary>
public class Event_Main : GamePanel
{
	private string m_Tab = string.Empty;

	public override void SetInfo(params object[] data)
	{
		if (data.Length > 0)
		{
			m_Tab = Utility.LoadString(data[0]);
		}
	}

	public void ChangeTab(string tab)
	{
		m_Tab = tab;
	}
}
