// Stand-in for UnityEngine.EventSystems.BaseEventData: the data handed to event handlers.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
}
