/*
 * Asks the player to confirm repairing a guild-war building and sends the mend request. SetInfo
 * stores the city ID, building key and name key. In shows the building name, the remaining count
 * from the cached defence-city info and the VIP battle AP. On success the callback lowers that
 * cached count, closes the popup and refreshes the GuildWar main panel.
 */
using System.Collections.Generic;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 建物修復確認
/// </summary>
public class Popup_BuildingFixConfirm : GamePanel
{
    public Text title_Text;
    public Text message1_Text;
    public Text message2_Text;
    public GameObject confirm_Btn;
    public Text confirm_Text;
    public GameObject cancel_Btn;
    public Text cancel_Text;
    private string cityID;
    private string buildingNameKey;
    private string buildingKey;

    private void Start()
    {
        title_Text.text = Localization.GetString("024000188");
        confirm_Text.text = Localization.GetString("024000189");
        cancel_Text.text = Localization.GetString("016000006");
        EventListener.Get(confirm_Btn).onClick = OnClickFunction;
        EventListener.Get(cancel_Btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        // The order of _data is fixed: city ID, building key, name key; fewer than three entries
        // throws.
        cityID = Utility.LoadString(_data[0], string.Empty);
        buildingKey = Utility.LoadString(_data[1], string.Empty);
        buildingNameKey = Utility.LoadString(_data[2], string.Empty);
    }

    public override void In()
    {
        var _vip_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Vip_Data>>(ENUM.MasterData.vip_data, null);
        // The VIP master row is keyed by the VIP level as a string; a level with no row throws
        // KeyNotFoundException.
        var _battle_ap = _vip_data[GameAPI.Instance.GetPlayer_Me().user_data.vip_level.ToString()].battle_ap;
        message1_Text.text = Localization.GetString("024000186", Localization.GetString(buildingNameKey));
        message2_Text.text = Localization.GetString("024000187", GameAPI.Instance.GetSystem_Corps_War_Def_City_Info().remaining_count, _battle_ap);
        base.In();
    }

    private void OnClickFunction(GameObject btn)
    {
        if (btn == confirm_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            GameAPI.Instance.System_Mend_Building(cityID, buildingKey, OnBuildingMend, true, null);
        }
        else if (btn == cancel_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.BuildingFixConfirm);
        }
    }

    /// <summary>
    /// Failure is not handled here, so the popup stays open after a rejected request.
    /// </summary>
    private void OnBuildingMend(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // The cached count is lowered on the client right after success, so a count of 3 shows
            // as 2 the next time In runs.
            GameAPI.Instance.GetSystem_Corps_War_Def_City_Info().remaining_count--;
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.BuildingFixConfirm);
            // The main panel is refreshed after the count changes, so its city and bottom info
            // read the lowered value.
            PanelManager.Instance.GetPanelScript<GuildWar_Main>(ENUM.GamePanelType.GuildWar, ENUM.PanelType.Main).RefreshCityInfo();
            PanelManager.Instance.GetPanelScript<GuildWar_Main>(ENUM.GamePanelType.GuildWar, ENUM.PanelType.Main).SetBotInfo();
        }
    }
}
