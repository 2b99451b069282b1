using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shrinks the button a little while it is pressed; does nothing while disabled.
/// </summary>
public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private const float PRESSED_SCALE = 0.9f;

	private Vector3 normalScale = Vector3.one;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!enabled)
		{
			return;
		}
		normalScale = transform.localScale;
		transform.localScale = normalScale * PRESSED_SCALE;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!enabled)
		{
			return;
		}
		transform.localScale = normalScale;
	}
}
