using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game settings section of Popup_Setting: music, sound effects and notifications, each
/// switched on and off by a tap. The choices are kept in the prefs that Title_Main and GameManager
/// read ("BGM", "Effect", "Notification"); music and effects apply at once.
/// </summary>
public class GameSetting : MonoBehaviour
{
	public GameObject bgm_btn;
	public GameObject effect_btn;
	public GameObject notification_btn;

	private const string BGM_KEY = "BGM";
	private const string EFFECT_KEY = "Effect";
	private const string NOTIFICATION_KEY = "Notification";

	private void Start()
	{
		EventListener.Get(bgm_btn).onClick = OnClickFunction;
		EventListener.Get(effect_btn).onClick = OnClickFunction;
		EventListener.Get(notification_btn).onClick = OnClickFunction;
	}

	public void SetSettingInfo()
	{
		SetButton(bgm_btn, "game_setting_bgm", ObscuredPrefs.GetBool(BGM_KEY, true));
		SetButton(effect_btn, "game_setting_effect", ObscuredPrefs.GetBool(EFFECT_KEY, true));
		SetButton(notification_btn, "game_setting_notification", ObscuredPrefs.GetBool(NOTIFICATION_KEY, true));
	}

	private void SetButton(GameObject btn, string titleKey, bool isOn)
	{
		Utility.GetComponent<Text>(btn, "Title_Text").text = Localization.GetString(titleKey);
		Utility.GetComponent<Text>(btn, "State_Text").text = Localization.GetString(isOn ? "game_setting_on" : "game_setting_off");
	}

	private void OnClickFunction(GameObject btn)
	{
		MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
		if (btn == bgm_btn)
		{
			bool isOn = !ObscuredPrefs.GetBool(BGM_KEY, true);
			ObscuredPrefs.SetBool(BGM_KEY, isOn);
			MonoBehaviourSingleton<AudioManager>.Instance.EnableBGM(isOn);
		}
		else if (btn == effect_btn)
		{
			bool isOn = !ObscuredPrefs.GetBool(EFFECT_KEY, true);
			ObscuredPrefs.SetBool(EFFECT_KEY, isOn);
			MonoBehaviourSingleton<AudioManager>.Instance.EnableEffect(isOn);
		}
		else if (btn == notification_btn)
		{
			ObscuredPrefs.SetBool(NOTIFICATION_KEY, !ObscuredPrefs.GetBool(NOTIFICATION_KEY, true));
		}
		SetSettingInfo();
	}
}
