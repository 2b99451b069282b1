/*
 * Shows a popup whose body text comes from the first SetInfo argument, and closes it with a sound
 * when its close button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class Popup_CommonInfo : GamePanel
{
    public Text title_Text;
    public Text main_Text;
    public GameObject close_btn;
    private void Start()
    {
        EventListener.Get(close_btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        // Only _data[0] is read, so callers must pass at least one argument.
        main_Text.text = Utility.LoadString(_data[0], string.Empty);
    }

    void Update()
    {

    }

    private void OnClickFunction(GameObject btn)
    {
        if (btn == close_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.CommonInfo);
        }
    }
}
