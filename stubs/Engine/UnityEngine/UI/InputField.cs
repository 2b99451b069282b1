// Stand-in for UnityEngine.UI.InputField: its text and events, with the non-Unity Type that the player's typing goes through.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }

		string m_Text = string.Empty;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		// Setting a different text raises onValueChanged, as in Unity.
		public string text
		{
			get => m_Text;
			set
			{
				value = value ?? string.Empty;
				if (m_Text == value) return;
				m_Text = value;
				onValueChanged.Invoke(m_Text);
			}
		}

		// Non-Unity: the user types `text` into the field and ends the edit. A field that is not active,
		// enabled and interactable takes no typing.
		public void Type(string text)
		{
			if (!IsActive() || !IsInteractable()) return;
			this.text = text;
			onEndEdit.Invoke(m_Text);
		}
	}
}
