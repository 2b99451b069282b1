using UnityEngine.Events;

namespace CLASS
{
	/// <summary>
	/// One step of a queue that runs its steps in order; the queue's owner calls action when the
	/// step comes up. data travels with the step.
	/// </summary>
	public class QueueInfo
	{
		public UnityAction action;
		public object data;

		public QueueInfo(UnityAction action, object data = null)
		{
			this.action = action;
			this.data = data;
		}
	}
}
