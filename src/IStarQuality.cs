/// <summary>
/// A component beside a CharacterFrame that shows the unit's stars and quality.
/// </summary>
public interface IStarQuality
{
	/// <summary> From the owned unit of the frame </summary>
	void SetAdditionalInfo();

	/// <summary> From given values, for units that are not the player's own </summary>
	void SetAdditionalInfo(int starLv, int qualityLv);
}
