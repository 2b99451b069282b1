using UnityEngine;
using UnityEngine.EventSystems;
using ElneRo;

/// <summary>
/// Pointer handlers for any clickable object, added on demand with Get. Clicks are dropped while
/// GameManager locks the buttons (a request in flight, a panel transition, a manual lock).
/// </summary>
public class EventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool isPressed);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragBegin;
	public VoidDelegate onDragEnd;

	/// <summary>
	/// The listener on go, added when it has none.
	/// </summary>
	public static EventListener Get(GameObject go)
	{
		EventListener listener = go.GetComponent<EventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventListener>();
		}
		return listener;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null && !MonoBehaviourSingleton<GameManager>.Instance.IsButtonLocked)
		{
			onClick(gameObject);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onPress != null)
		{
			onPress(gameObject, true);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (onPress != null)
		{
			onPress(gameObject, false);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (onDragBegin != null)
		{
			onDragBegin(gameObject);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (onDragEnd != null)
		{
			onDragEnd(gameObject);
		}
	}
}
