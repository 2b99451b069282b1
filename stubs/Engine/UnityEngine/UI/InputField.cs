// Stand-in for UnityEngine.UI.InputField: its text and events, with the non-Unity Type that the player's typing goes through.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }

		string m_Text = string.Empty;
		Text m_TextComponent;

		// The label that shows the text: a child made on first use, kept in step with text.
		public Text textComponent
		{
			get
			{
				if (m_TextComponent == null)
				{
					m_TextComponent = new GameObject("Text").AddComponent<Text>();
					m_TextComponent.transform.SetParent(transform);
					m_TextComponent.text = m_Text;
				}
				return m_TextComponent;
			}
		}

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
				if (m_TextComponent != null) m_TextComponent.text = value;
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
