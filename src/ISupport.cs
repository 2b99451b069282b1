/// <summary>
/// A component beside a CharacterFrame that shows the unit's support (friend) state.
/// </summary>
public interface ISupport
{
	void SetAdditionalInfo();
}
