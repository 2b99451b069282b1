/// <summary>
/// A unit's bond reaching the grade of the highest bond level: shown as the grade-up popup is.
/// </summary>
public class Popup_RelationshipHigherGradeUp : Popup_RelationshipGradeUp
{
	protected override ENUM.PopPanelType PopType
	{
		get { return ENUM.PopPanelType.RelationshipHigherGradeUp; }
	}
}
