using UnityEngine;

namespace ElneRo
{
	/// <summary>
	/// Base of the project's plain components; its users need nothing beyond MonoBehaviour.
	/// </summary>
	public class MonoBehaviourExtend : MonoBehaviour
	{
	}
}
