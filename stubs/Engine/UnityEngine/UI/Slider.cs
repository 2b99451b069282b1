// Stand-in for UnityEngine.UI.Slider: a value from 0 to 1 that raises onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float m_Value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float value
		{
			get => m_Value;
			set
			{
				value = Mathf.Clamp01(value);
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(m_Value);
			}
		}
	}
}
