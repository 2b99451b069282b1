using UnityEngine;
using ElneRo;

/// <summary>
/// The result of a won battle. Its screen is not among these files; the OK button goes back to
/// the menu, where the scene action set at the stage entry reopens the screen the battle came from.
/// </summary>
public class Popup_BattleWin : GamePanel
{
	public GameObject ok_btn;

	void Start()
	{
		EventListener.Get(ok_btn).onClick = delegate (GameObject btn)
		{
			GameManager.Instance.LoadScenes("Menu");
		};
	}
}
