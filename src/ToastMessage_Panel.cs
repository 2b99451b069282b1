using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PanelManager's own toast: a line of text (Message_Text) that hides itself after its duration.
/// It is not a popup, so it never becomes the current pop panel.
/// </summary>
public class ToastMessage_Panel : GamePanel
{
	private Text m_MessageText;
	private Coroutine m_Hide;

	/// <summary>
	/// Makes the toast (hidden) under parent.
	/// </summary>
	public static ToastMessage_Panel Create(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.SetActive(false);

		ToastMessage_Panel panel = go.AddComponent<ToastMessage_Panel>();
		GameObject text = new GameObject("Message_Text");
		text.transform.SetParent(go.transform, false);
		panel.m_MessageText = text.AddComponent<Text>();
		return panel;
	}

	/// <summary>
	/// Shows message for duration seconds (after the in animation); a new message restarts the time.
	/// </summary>
	public void Show(string message, float duration)
	{
		m_MessageText.text = message;
		In();
		if (m_Hide != null)
		{
			StopCoroutine(m_Hide);
		}
		m_Hide = StartCoroutine(Hide(duration));
	}

	private IEnumerator Hide(float duration)
	{
		yield return new WaitForSecondsRealtime(TRANSITION_TIME + duration);
		m_Hide = null;
		Out();
	}
}
