/*
 * Hosts the setting, language, exchange code and web login views in one popup, showing the one
 * chosen by SetInfo. In() records the notification setting on open, and closing sends
 * System_Set_Setting only if that setting changed meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// 遊戲設定
/// </summary>
public class Popup_Setting : GamePanel {

    public GameObject setting_obj;
    public GameObject selectLanguage_obj;
    public GameObject exchangeCode_obj;
    public GameObject webLogin_obj;
    public GameObject close_btn;
    public Text title_text;
    /// <summary>
    /// Snapshot of GameManager.Instance.IsNotificationOn taken in In(), compared on close.
    /// </summary>
    public bool wasNotificationOn;
    void Start()
    {
        EventListener.Get(close_btn).onClick += OnClickFunction;
    }
    public override void In()
    {
        wasNotificationOn = GameManager.Instance.IsNotificationOn;
        base.In();
    }
    public override void SetInfo(params object[] _data)
    {
        string content = string.Empty;
        // _data[0] must be an ENUM.Option; each view is active only when it matches, so at most
        // one shows.
        setting_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.GameSetting);
        selectLanguage_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.SelectLanguage);
        exchangeCode_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.ExchangeCode);
        webLogin_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.WebLogin);
        if (setting_obj.activeSelf)
        {
            setting_obj.GetComponent<GameSetting>().SetSettingInfo();
            content = Localization.GetString("032000001");
        }

        if (exchangeCode_obj.activeSelf)
            content = Localization.GetString("032000007");

        if (webLogin_obj.activeSelf)
        {
            webLogin_obj.GetComponent<WebLogin>().SetLoginInfo();
            content = Localization.GetString("032000006");
        }

        // For SelectLanguage no branch assigns content, so the title keeps its initial value.
        title_text.text = content;
    }
    private void OnClickFunction(GameObject btn)
    {
        if (btn == close_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.Setting);
            // Example: notifications on at open and off at close make the values differ, so the
            // new setting is sent.
            if (wasNotificationOn != GameManager.Instance.IsNotificationOn)
            {
                GameAPI.Instance.System_Set_Setting(null, true, null);
            }
        }
    }
}
