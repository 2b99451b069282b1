using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// A page of rules or help: the text of the translation id the opener hands over. Its screen is
/// not among these files.
/// </summary>
public class Popup_Information : GamePanel
{
	public Text info_text;
	public GameObject close_btn;

	void Start()
	{
		EventListener.Get(close_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: the translation id of the text.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		info_text.text = Localization.GetString(Utility.LoadString(_data[0], string.Empty));
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == close_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.Information);
		}
	}
}
