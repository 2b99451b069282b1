/*
 * Asks the player to confirm raising a guild-castle building by one level and shows the bonus
 * before and after. SetInfo stores the total building level, city ID, building ID and name key. In
 * reads the city's defence value from castle master data for the message. Confirm compares the
 * player's quartz with that same value, then either offers the buy-quartz message or sends the
 * defense-job request. The success callback refreshes the GuildWar main panel, closes this popup
 * and opens BuildingSuccess with the building's IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// 建物進行確認
/// </summary>
public class Popup_BuildingConfirm : GamePanel
{
    public Text title_Text;
    public Text message_Text;
    public Text before_Text;
    public Text beforeDes_Text;
    public Text after_Text;
    public Text afterDes_Text;
    public GameObject cancel_Btn;
    public Text cancel_Text;
    public GameObject confirm_Btn;
    public Text confirm_Text;
    /// <summary>
    /// Total building level from SetInfo; it is used only to compute the before and after
    /// percentages.
    /// </summary>
    private int totalBuildingLv;
    private string cityID;
    private string buildingID;
    private string buildingNameKey;

    private void Start()
    {
        cancel_Text.text = Localization.GetString("016000006");
        confirm_Text.text = Localization.GetString("016000005");
        EventListener.Get(cancel_Btn).onClick = OnClickFunction;
        EventListener.Get(confirm_Btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        // The order of _data is fixed: total level, city ID, building ID, name key.
        totalBuildingLv = Utility.LoadInt(_data[0], 0);
        cityID = Utility.LoadString(_data[1], string.Empty);
        buildingID = Utility.LoadString(_data[2], string.Empty);
        buildingNameKey = Utility.LoadString(_data[3], string.Empty);
    }

    public override void In()
    {
        title_Text.text = Localization.GetString("024000194");
        // Reads the defence value from the castle master row for cityID; a city ID with no row
        // throws KeyNotFoundException.
        message_Text.text = Localization.GetString("024000195", MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Guild_Castle_Data>>(ENUM.MasterData.guild_castle_data, null)[cityID].defence);
        // The bonus is the level divided by 3, shown with two decimals. Level 5 gives "+1.67％",
        // and the after text uses 6, giving "+2.00％".
        before_Text.text = "+" + (totalBuildingLv / 3f).ToString("f2") + "％";
        after_Text.text = "+" + ((totalBuildingLv + 1) / 3f).ToString("f2") + "％";
        beforeDes_Text.text = Localization.GetString("024000196");
        afterDes_Text.text = Localization.GetString("024000196");

        base.In();
    }

    private void OnClickFunction(GameObject btn)
    {
        if (btn == confirm_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // The castle's defence value is also the quartz threshold. With a defence value of
            // 100, 99 quartz opens the buy-quartz message and 100 sends the request.
            if (DataManager.Instance.GetPlayerTotalQuartz() < MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Guild_Castle_Data>>(ENUM.MasterData.guild_castle_data, null)[cityID].defence)
            {
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("810000002"), MessageType.GotoBuyQuartz);
            }
            else
            {
                GameAPI.Instance.System_Corps_War_Defense_Jobs(cityID, buildingID, OnDefJob, true, null);
            }
        }
        else if (btn == cancel_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.BuildingConfirm);
        }
    }

    private void OnDefJob(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // Both calls fetch the GuildWar main panel script and rely on it being registered
            // while this popup is open.
            PanelManager.Instance.GetPanelScript<GuildWar_Main>(ENUM.GamePanelType.GuildWar, ENUM.PanelType.Main).RefreshCityInfo();
            PanelManager.Instance.GetPanelScript<GuildWar_Main>(ENUM.GamePanelType.GuildWar, ENUM.PanelType.Main).SetBotInfo();
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.BuildingConfirm);
            // BuildingSuccess takes the building key first and the name key second; buildingID is
            // passed as its key.
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.BuildingSuccess, buildingID, buildingNameKey);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BuildingSuccess);
        }
    }
}
