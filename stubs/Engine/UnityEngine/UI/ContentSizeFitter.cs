// Stand-in for UnityEngine.UI.ContentSizeFitter: no layout is computed, so fitting does nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour
	{
		public virtual void SetLayoutVertical() { }
	}
}
