/// <summary>
/// A component beside a CharacterFrame that shows the unit's battle state.
/// </summary>
public interface IBattle
{
	void SetAdditionalInfo();
}
