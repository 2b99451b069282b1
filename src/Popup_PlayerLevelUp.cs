using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// The player's level-up after a stage sweep (Popup_StageSweepResult): the level before and the
/// level now. Showing it clears GameManager.playerExpLvData.needShowLvUpAnimation, so it comes once
/// for each level-up; closing it gives the sweep result its focus back.
/// </summary>
public class Popup_PlayerLevelUp : GamePanel
{
	public Text title_text;
	public Text before_lv_text;
	public Text after_lv_text;
	public GameObject ok_btn;

	void Start()
	{
		EventListener.Get(ok_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: the level before and the level now.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		title_text.text = Localization.GetString("021000002");
		before_lv_text.text = Utility.LoadInt(_data[0]).ToString();
		after_lv_text.text = Utility.LoadInt(_data[1]).ToString();
		Utility.GetComponent<Text>(ok_btn, "Text").text = Localization.GetString("016000005");
		GameManager.Instance.playerExpLvData.needShowLvUpAnimation = false;
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == ok_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.PlayerLevelUp);
		}
	}
}
