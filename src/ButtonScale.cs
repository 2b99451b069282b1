using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shrinks the button a little while it is pressed. Turned off (enabled = false) where a button
/// is shown but not usable.
/// </summary>
public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary> Scale while pressed, relative to the scale before the press </summary>
	public float pressScale = 0.9f;

	private Vector3 m_Scale;
	private bool m_Pressed = false;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!enabled || m_Pressed)
		{
			return;
		}
		m_Pressed = true;
		m_Scale = transform.localScale;
		transform.localScale = m_Scale * pressScale;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!m_Pressed)
		{
			return;
		}
		m_Pressed = false;
		transform.localScale = m_Scale;
	}

	private void OnDisable()
	{
		OnPointerUp(null);
	}
}
