/// <summary>
/// A component beside a CharacterFrame that shows the unit's level and rarity.
/// </summary>
public interface ILevelRarity
{
	/// <summary> From the owned unit of the frame </summary>
	void SetAdditionalInfo();

	/// <summary> From given values, for units that are not the player's own </summary>
	void SetAdditionalInfo(int level, int starLv, int qualityLv);
}
