/// <summary>
/// A component beside a CharacterFrame that shows the unit's soul rarity.
/// </summary>
public interface ISoulRarity
{
	void SetAdditionalInfo();
}
