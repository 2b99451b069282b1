using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bell rope: a chain of links hanging below this object, each a child with a Rigidbody2D,
/// the first link at the top.
/// </summary>
public class RopeSystem : MonoBehaviour
{
	public int linkCount = 10;
	public float linkLength = 30f;

	List<GameObject> m_Links = new List<GameObject>();

	/// <summary>
	/// Builds the links afresh (the old ones are removed) and returns them from the top down.
	/// </summary>
	public GameObject[] GenerateRope()
	{
		Reset();
		for (int i = 0; i < linkCount; i++)
		{
			GameObject link = new GameObject("Link_" + i);
			link.transform.SetParent(transform);
			link.transform.localPosition = new Vector3(0f, -linkLength * i, 0f);
			link.AddComponent<Rigidbody2D>();
			m_Links.Add(link);
		}
		return m_Links.ToArray();
	}

	/// <summary>
	/// Removes the links.
	/// </summary>
	public void Reset()
	{
		foreach (GameObject link in m_Links)
		{
			if (link != null)
			{
				link.transform.SetParent(null);
				Destroy(link);
			}
		}
		m_Links.Clear();
	}
}
