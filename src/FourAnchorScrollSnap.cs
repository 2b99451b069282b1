using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal strip of items that snaps one item into focus: tapping an item focuses it, which
/// moves the strip so that item sits at the anchor and reports it through the focus callback.
/// </summary>
public class FourAnchorScrollSnap : MonoBehaviour
{
	public RectTransform content;
	public float itemSpacing = 180f;

	List<GameObject> m_Items = new List<GameObject>();
	Action<GameObject, int> m_OnFocus;
	Action<GameObject, int> m_OnUpdate;
	int m_FocusIndex = 0;

	/// <summary>
	/// Replaces the items with count copies of prefab, fills each through onUpdate, then focuses
	/// the first one.
	/// </summary>
	public GameObject[] Populate(GameObject prefab, int count, Action<GameObject, int> onFocus, Action<GameObject, int> onUpdate)
	{
		Clear();
		m_OnFocus = onFocus;
		m_OnUpdate = onUpdate;

		for (int i = 0; i < count; i++)
		{
			GameObject go = Instantiate(prefab, content);
			go.SetActive(true);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector2(itemSpacing * i, 0f);
			EventListener.Get(go).onClick = OnClickItem;
			m_Items.Add(go);
			if (m_OnUpdate != null)
			{
				m_OnUpdate(go, i);
			}
		}

		if (m_Items.Count > 0)
		{
			Focus(0);
		}
		return m_Items.ToArray();
	}

	public void Clear()
	{
		foreach (GameObject go in m_Items)
		{
			if (go != null)
			{
				go.transform.SetParent(null);
				Destroy(go);
			}
		}
		m_Items.Clear();
		m_FocusIndex = 0;
	}

	/// <summary>
	/// Back to the first item at the anchor, without telling anyone.
	/// </summary>
	public void Reset()
	{
		m_FocusIndex = 0;
		content.anchoredPosition = Vector2.zero;
	}

	void Focus(int index)
	{
		m_FocusIndex = index;
		content.anchoredPosition = new Vector2(-itemSpacing * index, content.anchoredPosition.y);
		if (m_OnFocus != null)
		{
			m_OnFocus(m_Items[index], index);
		}
	}

	void OnClickItem(GameObject go)
	{
		int index = m_Items.IndexOf(go);
		if (index >= 0 && index != m_FocusIndex)
		{
			Focus(index);
		}
	}
}
