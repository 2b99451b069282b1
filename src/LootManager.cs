using ElneRo;

/// <summary>
/// Drops falling from beaten enemies; the battle result waits until none is left. The battle
/// drops nothing on the field (rewards come with the result reply), so none is ever falling.
/// </summary>
public class LootManager : MonoBehaviourSingleton<LootManager>
{
	private int m_LootCount = 0;

	public int LootCount
	{
		get { return m_LootCount; }
	}
}
