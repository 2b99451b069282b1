// Stand-in for UnityEngine.UI.Graphic: a drawn UI element's colour and whether it takes taps.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual bool raycastTarget { get; set; } = true;
	}
}
