// Stand-in for UnityEngine.UI.BaseMeshEffect: the base of the text and image effects.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
	}
}
