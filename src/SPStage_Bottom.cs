/// <summary>
/// The party bar under the special stage screen. Its screen is not among these files: it keeps the
/// party that the unit picker chose.
/// </summary>
public class SPStage_Bottom : GamePanel
{
	private int m_PartyIndex;
	private int[] m_Party = new int[5];

	public void UpdateParty(int partyIndex, int[] party)
	{
		m_PartyIndex = partyIndex;
		m_Party = party;
	}
}
