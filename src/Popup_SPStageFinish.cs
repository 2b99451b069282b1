using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// The result of a won daily dungeon fight: the finish conditions met are its stars. Its screen is
/// not among these files; the OK button goes back to the menu, where the scene action that
/// SPStage_OneSlot set reopens the dungeon screen.
/// </summary>
public class Popup_SPStageFinish : GamePanel
{
	public Text star_text;
	public GameObject ok_btn;

	void Start()
	{
		EventListener.Get(ok_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: battle time, finish conditions (int[3], 1 = met), stage type.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		int star = 0;
		foreach (int condition in (int[])_data[1])
		{
			star += condition;
		}
		star_text.text = star + " / 3";
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == ok_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			GameManager.Instance.LoadScenes("Menu");
		}
	}
}
