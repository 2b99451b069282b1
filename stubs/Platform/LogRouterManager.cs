// Stand-in for the analytics log router behind LogRouterManager: nothing is routed.
using ElneRo;

public class LogRouterManager : MonoBehaviourSingleton<LogRouterManager>
{
	public void Init()
	{
	}
}
