/*
 * Offers a jump from the guild-war building flow to the VIP page of the IAP panel. SetInfo takes a
 * camp value, and In uses it to pick one of two localized messages. Confirm hides the GuildWar
 * building menu, sets up and shows the IAP main panel and closes this popup. Close only closes it.
 */
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 修復VIP確認
/// </summary>
public class Popup_FixVipConfirm : GamePanel
{
    public Text message1_Text;
    public Text message2_Text;
    public GameObject confirm_Btn;
    public Text confirm_Text;
    public GameObject close_Btn;
    /// <summary>
    /// Camp from SetInfo; it is used only to choose the first message.
    /// </summary>
    private int m_Camp = 0;

    private void Start()
    {
        EventListener.Get(confirm_Btn).onClick = OnClickFunction;
        EventListener.Get(close_Btn).onClick = OnClickFunction;

        message2_Text.text = Localization.GetString("024000391");
        confirm_Text.text = Localization.GetString("024000392");
    }

    public override void SetInfo(params object[] _data)
    {
        m_Camp = Utility.LoadInt(_data[0], 0);
    }

    public override void In()
    {
        // Camp 0 picks one message; any other value, for example 1 or -1, picks the other.
        message1_Text.text = m_Camp == 0 ? Localization.GetString("024000185") : Localization.GetString("024000218");
        base.In();
    }

    private void OnClickFunction(GameObject btn)
    {
        if (btn == confirm_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Hides the building menu on the GuildWar main panel before the IAP panel opens; this
            // needs that panel to be registered.
            PanelManager.Instance.GetPanelScript<GuildWar_Main>(ENUM.GamePanelType.GuildWar, ENUM.PanelType.Main).ShowBuildingMenu(false, 0);
            // The panel info is set before ShowPanel, so the IAP panel opens with the Vip type.
            PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.IAP, ENUM.PanelType.Main, IAP_Main.Type.Vip);
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.IAP, 0f);
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.FixVipConfirm);
        }
        else if (btn == close_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.FixVipConfirm);
        }
    }
}
