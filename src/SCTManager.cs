using ElneRo;

/// <summary>
/// Scrolling combat text: the damage numbers over the units. The numbers are not drawn here, so
/// there is nothing to prepare.
/// </summary>
public class SCTManager : MonoBehaviourSingleton<SCTManager>
{
	public void Init()
	{
	}
}
