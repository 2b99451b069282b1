/*
 * Fills the web login view with the account and login code from ElneRo.API and copies either one
 * to the clipboard on request. Popup_Setting calls SetLoginInfo when it shows this view.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// 官網帳密碼
/// </summary>
public class WebLogin : MonoBehaviour {
    public GameObject accountCopy_btn;
    public GameObject loginCodeCopy_btn;
    public InputField account_input;
    public InputField loginCode_input;
    public Text account_text;
    public Text loginCode_text;
    public Text msg_text;
    void Start()
    {
        EventListener.Get(accountCopy_btn).onClick = OnClickFunction;
        EventListener.Get(loginCodeCopy_btn).onClick = OnClickFunction;
    }
    public void SetLoginInfo()
    {
        account_text.text = Localization.GetString("032000014");
        loginCode_text.text = Localization.GetString("032000015");
        msg_text.text = Localization.GetString("016000065");
        // Both fields are read from GetWebLoginInfo, which is called once per field.
        account_input.text = ElneRo.API.Instance.GetWebLoginInfo().account;
        loginCode_input.text = ElneRo.API.Instance.GetWebLoginInfo().password;
    }
    private void OnClickFunction(GameObject btn)
    {
        if (btn == accountCopy_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Copies the input's current text, so any edit made in the field is what gets copied,
            // then shows a toast with 1 as its second argument.
            ElneRo.API.Instance.CopyTextToClipboard(account_input.text);
            PanelManager.Instance.ShowToastMessage(Localization.GetString("015000058"), 1);
        }
        else if (btn == loginCodeCopy_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            ElneRo.API.Instance.CopyTextToClipboard(loginCode_input.text);
            PanelManager.Instance.ShowToastMessage(Localization.GetString("015000058"), 1);
        }
    }
}
