using ElneRo;

/// <summary>
/// The cave screen. Its screen is not among these files: it keeps the party it shows, read again
/// from the party data after the unit picker saved it.
/// </summary>
public class Cave_Main : GamePanel
{
	private int[] m_Party = new int[5];

	public void SetPartyInfo()
	{
		APIClass.Player_Party playerParty = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party();
		m_Party = playerParty.party_data[playerParty.use_party.ToString()];
	}
}
