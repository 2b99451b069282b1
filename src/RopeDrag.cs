using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Handle of the bell rope: pressing it starts a pull, letting go ends it and tells the registered
/// listener once. startRecover makes the handle spring back to where Init found it.
/// </summary>
public class RopeDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public bool dragging = false;
	public bool startRecover = false;
	public float recoverSpeed = 600f;

	UnityAction m_OnPulled;
	Vector3 m_StartPos;
	bool m_HasStartPos = false;

	/// <summary>
	/// Back to the rest position with no pull going on; the listener stays until the next pull.
	/// </summary>
	public void Init()
	{
		if (!m_HasStartPos)
		{
			m_StartPos = transform.localPosition;
			m_HasStartPos = true;
		}
		transform.localPosition = m_StartPos;
		dragging = false;
		startRecover = false;
	}

	/// <summary>
	/// onPulled runs once, at the end of the next pull.
	/// </summary>
	public void RegisterListener(UnityAction onPulled)
	{
		m_OnPulled = onPulled;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!m_HasStartPos)
		{
			m_StartPos = transform.localPosition;
			m_HasStartPos = true;
		}
		dragging = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!dragging)
		{
			return;
		}
		dragging = false;

		if (m_OnPulled != null)
		{
			UnityAction onPulled = m_OnPulled;
			m_OnPulled = null;
			onPulled();
		}
	}

	void Update()
	{
		if (!startRecover || dragging)
		{
			return;
		}

		transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_StartPos, recoverSpeed * Time.deltaTime);
		if (transform.localPosition == m_StartPos)
		{
			startRecover = false;
		}
	}
}
