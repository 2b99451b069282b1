/*
 * Reports a successful building upgrade. Start sets the fixed texts and the one confirm button.
 * SetInfo takes the building key and name key, and In reads that building's level from the cached
 * defence-city info. Confirm plays a sound and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// 建物強化成功
/// </summary>
public class Popup_BuildingSuccess : GamePanel
{
    public Text title_Text;
    public Text message1_Text;
    public Text message2_Text;
    public GameObject confirm_Btn;
    public Text confirm_Text;
    /// <summary>
    /// Public, but filled through SetInfo; Popup_BuildingConfirm passes its building ID as
    /// buildingKey.
    /// </summary>
    public string buildingNameKey;
    public string buildingKey;

    private void Start()
    {
        confirm_Text.text = Localization.GetString("016000005");
        title_Text.text = Localization.GetString("024000192");
        message1_Text.text = Localization.GetString("024000193");
        EventListener.Get(confirm_Btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        buildingKey = Utility.LoadString(_data[0], string.Empty);
        buildingNameKey = Utility.LoadString(_data[1], string.Empty);
    }

    public override void In()
    {
        // The level shown is whatever the cached defence-city info holds for buildingKey at the
        // moment In runs.
        message2_Text.text = Localization.GetString("024000387",
            Localization.GetString(buildingNameKey),
            GameAPI.Instance.GetSystem_Corps_War_Def_City_Info().city_info[buildingKey].lv);
        base.In();
    }

    private void OnClickFunction(GameObject btn)
    {
        if (btn == confirm_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.BuildingSuccess);
        }
    }
}
