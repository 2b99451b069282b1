// Stand-in for UnityEngine.UI.Toggle: an on/off state that a left click flips while active and interactable, raising onValueChanged; in a group turning one on turns the others off.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn;
		ToggleGroup m_Group;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public ToggleGroup group
		{
			get => m_Group;
			set
			{
				m_Group?.UnregisterToggle(this);
				m_Group = value;
				m_Group?.RegisterToggle(this);
			}
		}

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (m_Group != null)
				{
					if (m_IsOn) m_Group.NotifyToggleOn(this);
					// The last toggle on in a group that does not allow switching off stays on.
					else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()) m_IsOn = true;
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}
}
