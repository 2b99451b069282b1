using UnityEngine;

/// <summary>
/// One copy of a battle background layer. SetInfo puts the copy under its layer's holder (a child
/// of MainCamera/Background_Canvas named after the layer, made when missing) and one screen width
/// from the holder by index (0, 1, -1), so three copies cover the camera's way as the holder
/// scrolls.
/// </summary>
public class BackgroundControl : MonoBehaviour
{
	public enum Type
	{
		None,
		Top,
		Middle,
		Bottom,
	}

	private const float WIDTH = 1920f;

	private Type m_Type;
	private int m_Index;

	public Type LayerType
	{
		get { return m_Type; }
	}

	public void SetInfo(Type type, int index)
	{
		m_Type = type;
		m_Index = index;

		Transform canvas = GameplayManager.Instance.GetBackgroundTransform();
		Transform holder = canvas.Find(type.ToString());
		if (holder == null)
		{
			GameObject holderObj = new GameObject(type.ToString());
			holder = holderObj.AddComponent<RectTransform>();
			holder.SetParent(canvas, false);
		}

		RectTransform rect = gameObject.AddComponent<RectTransform>();
		rect.SetParent(holder, false);
		rect.anchoredPosition = new Vector2(index * WIDTH, 0f);
	}
}
