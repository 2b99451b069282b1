/// <summary>
/// The unit bar under the equipment, forging, soul and training screens. Its screen is not among
/// these files: it keeps the unit that a jump selects.
/// </summary>
public class Member_Bot : GamePanel
{
	private string m_CharacterID = string.Empty;

	public void SetCharacteID(string charId)
	{
		m_CharacterID = charId;
	}
}
