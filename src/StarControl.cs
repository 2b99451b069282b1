using UnityEngine;

/// <summary>
/// A row of star icons (the children of this object, left to right); the first amount of them show.
/// </summary>
public class StarControl : MonoBehaviour
{
	public void SetAmount(int amount)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i < amount);
		}
	}
}
