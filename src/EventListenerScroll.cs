using UnityEngine;
using UnityEngine.EventSystems;
using ElneRo;

/// <summary>
/// Click listener for items inside a scroll view. Drags go on to the nearest parent that handles
/// them (the scroll view), and a press that became a drag is not a click.
/// </summary>
public class EventListenerScroll : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	private bool m_IsDragging;

	/// <summary>
	/// The listener on go, added when it has none.
	/// </summary>
	public static EventListenerScroll Get(GameObject go)
	{
		EventListenerScroll listener = go.GetComponent<EventListenerScroll>();
		if (listener == null)
		{
			listener = go.AddComponent<EventListenerScroll>();
		}
		return listener;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null && !m_IsDragging && !MonoBehaviourSingleton<GameManager>.Instance.IsButtonLocked)
		{
			onClick(gameObject);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		m_IsDragging = true;
		IBeginDragHandler parent = ParentHandler<IBeginDragHandler>();
		if (parent != null)
		{
			parent.OnBeginDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		m_IsDragging = false;
		IEndDragHandler parent = ParentHandler<IEndDragHandler>();
		if (parent != null)
		{
			parent.OnEndDrag(eventData);
		}
	}

	private T ParentHandler<T>() where T : class
	{
		return transform.parent == null ? null : transform.parent.GetComponentInParent<T>();
	}
}
