using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElneRo;

/// <summary>
/// The guild war's results (Popup_GuildLobby's Battle tab, once the war is over): which reports of
/// the player's guild there are. Mode 2 shows both, 1 the attack reports only, 0 the defence
/// reports only; OK closes it and runs the action it was given.
/// </summary>
public class Popup_GuildWarResult : GamePanel
{
	public Text title_text;
	public Text atk_text;
	public Text def_text;
	public GameObject ok_btn;

	private UnityAction m_Action;

	void Start()
	{
		EventListener.Get(ok_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: the mode and the action to run on OK.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		int mode = Utility.LoadInt(_data[0]);
		m_Action = _data[1] as UnityAction;
		title_text.text = Localization.GetString("024000420");
		atk_text.text = Localization.GetString("024000422");
		def_text.text = Localization.GetString("024000423");
		atk_text.gameObject.SetActive(mode != 0);
		def_text.gameObject.SetActive(mode != 1);
		Utility.GetComponent<Text>(ok_btn, "Text").text = Localization.GetString("016000005");
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == ok_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.GuildWarResult);
			if (m_Action != null)
			{
				m_Action();
			}
		}
	}
}
