/*
 * Builds the options popup and routes each of its button clicks. In() labels the buttons and hides
 * most of them when the login's system_guard flag is set. OnClickFunction maps each array slot to
 * one action: two slots open the Setting popup with an ENUM.Option, three call ElneRo.API with a
 * callback, one opens a web page and one asks to restart. The callbacks then show a common message
 * or, after web login, open the Setting popup on its WebLogin view.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// 選項面板(按下齒輪圖示)
/// </summary>
public class Popup_Options : GamePanel
{
    /// <summary>
    /// Indexed by fixed slots 0 to 6 in In() and OnClickFunction, so it needs at least seven
    /// entries in that order.
    /// </summary>
    public GameObject[] buttons_obj;
    public GameObject close_obj;
    public Text uid_text;
 
    private void Start()
    {
        EventListener.Get(close_obj).onClick = OnClickFunction;
        // Every slot shares one handler, which tells buttons apart by reference.
        for (int i=0;i<buttons_obj.Length;i++)
            EventListener.Get(buttons_obj[i]).onClick = OnClickFunction;
    }

    public override void In()
    {
        uid_text.text = "UID：" + GameAPI.Instance.GetLogin().uid;
        Utility.GetComponent<Text>(buttons_obj[0], "Btn_Text").text = Localization.GetString("032000001");
        Utility.GetComponent<Text>(buttons_obj[1], "Btn_Text").text = Localization.GetString("032000003");

        // When system_guard is true, slots 1 to 5 are hidden, while slots 0 and 6 keep whatever
        // state they already had.
        buttons_obj[1].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[2].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        // On iPhone slot 3 is hidden regardless of system_guard.
        buttons_obj[3].SetActive(Application.platform == RuntimePlatform.IPhonePlayer ? false : !GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[4].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[5].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        // This later call leaves slot 1 hidden whatever system_guard holds.
        buttons_obj[1].SetActive(false);

        Utility.GetComponent<Text>(buttons_obj[2], "Btn_Text").text = Localization.GetString("032000004");
        Utility.GetComponent<Text>(buttons_obj[3], "Btn_Text").text = Localization.GetString("032000005");
        Utility.GetComponent<Text>(buttons_obj[4], "Btn_Text").text = Localization.GetString("032000006");
        Utility.GetComponent<Text>(buttons_obj[5], "Btn_Text").text = Localization.GetString("032000007");
        Utility.GetComponent<Text>(buttons_obj[6], "Btn_Text").text = Localization.GetString("016000133");

        base.In();
    }
    /// <summary>
    /// 點擊功能
    /// </summary>
    private void OnClickFunction(GameObject btn)
    {       
        // Buttons are compared in order and the first match wins.
        if (btn == close_obj)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.Options);
        }

        else if (btn == buttons_obj[0])
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // The array carries the ENUM.Option that Popup_Setting.SetInfo reads as _data[0] to
            // pick which view it shows.
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Setting, new object[] { ENUM.Option.GameSetting });
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Setting);
        }

        else if (btn == buttons_obj[1])
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            Application.OpenURL("https://member.gameportal.example/Customer/CustomerPro");
        }

        else if (btn == buttons_obj[2])
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Sends the login uid and the player's level as a string; OnTransferAccount receives
            // the result.
            ElneRo.API.Instance.TransferAccount(GameAPI.Instance.GetLogin().uid, GameAPI.Instance.GetPlayer_Me().user_data.level.ToString(), OnTransferAccount, null);
        }

        else if (btn == buttons_obj[3])
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            ElneRo.API.Instance.AccountSwitchAndBind(OnAccountSwitchAndBind, null);
        }

        else if (btn == buttons_obj[4])
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            ElneRo.API.Instance.WebLogin(OnWebLogin, null);
        }

        else if (btn == buttons_obj[5])
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Setting, new object[] { ENUM.Option.ExchangeCode });
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Setting);
        }

        else if (btn == buttons_obj[6])
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Opens a message of type RestartGame rather than restarting directly.
            PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("016000134"), MessageType.RestartGame);
        }
    }

    /// <summary>
    /// 移轉帳號回傳
    /// </summary>
    private void OnTransferAccount(bool isSuccess, object userData)
    {
        // Success shows a RestartGame message and failure a Confirm message; both use the same
        // title key.
        if (isSuccess)
            PanelManager.Instance.ShowCommonMessage
                (Localization.GetString("016000012"),
            Localization.GetString("015000046"),
            MessageType.RestartGame);
        else
            PanelManager.Instance.ShowCommonMessage
                (Localization.GetString("016000012"),
            Localization.GetString("015000047"),
            MessageType.Confirm);
    }

    /// <summary>
    /// 帳號綁定回傳
    /// </summary>
    private void OnAccountSwitchAndBind(bool isSuccess, object userData)
    {
        // Read before isSuccess is checked, so it is fetched even on failure; its type picks the
        // success text.
        API.SwitchAndBindInfo data = ElneRo.API.Instance.GetSwitchAndBindInfo();
        if (isSuccess)
        {
            // A type other than "Switch" or "Binding" leaves messageKey as string.Empty for the lookup.
            string messageKey = string.Empty;
            switch (data.type)
            {
                case "Switch": messageKey = "015000048"; break;
                case "Binding": messageKey = "015000061"; break;
            }
            PanelManager.Instance.ShowCommonMessage
            (Localization.GetString("016000012"),
               Localization.GetString(messageKey),
               MessageType.RestartGame);
        }
        else
            PanelManager.Instance.ShowCommonMessage
                (Localization.GetString("016000012"),
            Localization.GetString("015000049"),
            MessageType.Confirm);
    }

    /// <summary>
    /// Failure does nothing; success opens the Setting popup on its WebLogin view, whose SetInfo
    /// fills the account and login code.
    /// </summary>
    private void OnWebLogin(bool isSuccess, object userData)
    {
        if (isSuccess)
        {
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Setting, new object[] { ENUM.Option.WebLogin });
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Setting);
        }
    }
}
