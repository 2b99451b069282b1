using ElneRo;

/// <summary>
/// A new-unit reveal shown over this screen holds its story events back until it ends.
/// </summary>
public class Stage_Main : GamePanel
{
	bool m_IsGetNewUnit = false;

	/// <summary>
	/// True while a new-unit reveal is showing over this screen.
	/// </summary>
	public void SetGetNewUnitEnd(bool value)
	{
		m_IsGetNewUnit = value;
	}

	/// <summary>
	/// Once no reveal is showing, plays the story event of the stage the player is on.
	/// </summary>
	public void CheckEvent()
	{
		if (!m_IsGetNewUnit && !MonoBehaviourSingleton<EventManager>.Instance.IsPlaying)
		{
			MonoBehaviourSingleton<EventManager>.Instance.CheckEvent(EventManager.StoryType.Gameplay, MonoBehaviourSingleton<DataManager>.Instance.CurrentStageID, null);
		}
	}
}
