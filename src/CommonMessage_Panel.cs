using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElneRo;
using ENUM;

/// <summary>
/// PanelManager's own message popup: a title, a message and an OK button, with a Cancel button
/// when the message asks for a choice. Either button closes the popup, then runs its action.
/// Built in code, so its parts are named: Title_Text, Message_Text, OK_Button, Cancel_Button.
/// </summary>
public class CommonMessage_Panel : GamePanel
{
	private PopPanelType m_PopPanelType;
	private Text m_TitleText;
	private Text m_MessageText;
	private GameObject m_OKButton;
	private GameObject m_CancelButton;
	private UnityAction m_OnConfirm;
	private UnityAction m_OnCancel;

	/// <summary>
	/// Makes the popup (hidden) under parent; it opens and closes as the popup of popPanelType.
	/// </summary>
	public static CommonMessage_Panel Create(string name, Transform parent, PopPanelType popPanelType)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.SetActive(false);

		CommonMessage_Panel panel = go.AddComponent<CommonMessage_Panel>();
		panel.m_PopPanelType = popPanelType;
		panel.m_TitleText = AddChild(go, "Title_Text").AddComponent<Text>();
		panel.m_MessageText = AddChild(go, "Message_Text").AddComponent<Text>();
		panel.m_OKButton = AddChild(go, "OK_Button");
		panel.m_CancelButton = AddChild(go, "Cancel_Button");
		EventListener.Get(panel.m_OKButton).onClick = panel.OnClick;
		EventListener.Get(panel.m_CancelButton).onClick = panel.OnClick;
		return panel;
	}

	private static GameObject AddChild(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	/// <summary>
	/// Fills in the texts and actions; the Cancel button shows only with hasCancel.
	/// </summary>
	public void SetMessage(string title, string message, UnityAction onConfirm, UnityAction onCancel, bool hasCancel)
	{
		m_TitleText.text = title;
		m_MessageText.text = message;
		m_OnConfirm = onConfirm;
		m_OnCancel = onCancel;
		m_CancelButton.SetActive(hasCancel);
	}

	private void OnClick(GameObject button)
	{
		UnityAction action = button == m_OKButton ? m_OnConfirm : m_OnCancel;
		m_OnConfirm = null;
		m_OnCancel = null;

		// Closed first, so an action that opens another message opens it on top.
		MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(m_PopPanelType);
		if (action != null)
		{
			action();
		}
	}
}
