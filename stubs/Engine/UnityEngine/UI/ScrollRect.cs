// Stand-in for UnityEngine.UI.ScrollRect: a scroll position that raises onValueChanged when it changes; nothing moves on its own.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		float m_Vertical = 1f;

		public RectTransform content { get; set; }

		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		// 1 is the top, 0 the bottom.
		public float verticalNormalizedPosition
		{
			get => m_Vertical;
			set
			{
				if (System.Math.Abs(m_Vertical - value) < 1e-5f) return;
				m_Vertical = value;
				onValueChanged.Invoke(new Vector2(0f, m_Vertical));
			}
		}

		// No inertia is simulated, so there is no movement to stop.
		public void StopMovement() { }
	}
}
