// Stand-in for UnityEngine.UI.Selectable: the base of the controls, which take input only while interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public virtual bool IsInteractable() => interactable;
	}
}
