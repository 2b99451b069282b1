// Stand-in for the Facebook SDK behind ElneRo.FBAPI: nothing is initialized and no one is logged in.
namespace ElneRo
{
	public class FBAPI : MonoBehaviourSingleton<FBAPI>
	{
		public void Init()
		{
		}
	}
}
