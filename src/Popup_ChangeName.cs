/*
 * Runs a popup that renames either the player or their guild, chosen by the type passed to
 * SetInfo. SetInfo fills the localization key table and reads the optional first-time flag, and In
 * then builds the labels for the chosen type, so SetInfo has to come before In. The OK button
 * checks for a blank name, then checks free renames or quartz and may ask for confirmation before
 * calling the server. Server callbacks update local player or guild state and close the popup.
 * Master data loaded for the guild path is tracked in resetList and released in Out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MasterClass;
using APIClass;
using UnityEngine.Events;
using ElneRo;

public class Popup_ChangeName : GamePanel
{
    public GameObject ok_btn;
    public GameObject cancel_btn;
    public GameObject randomName_btn;
    public GameObject backMask_obj;
    public Text title_text, message_text, tip_text;
    public InputField name_text;

    private ENUM.ChangeNameType changeType;
    /// <summary>
    /// Maps readable names to localization keys; it is refilled by KeyListInit and cleared in
    /// OnDisable.
    /// </summary>
    private Dictionary<string, string> keyList = new Dictionary<string, string>();
    /// <summary>
    /// Collects master data entries fetched in the guild path so Out can hand them to
    /// ResetMasterData.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
    /// <summary>
    /// Overwritten with the real cost each time the UI is built, from user info for players and
    /// from game settings for guilds.
    /// </summary>
    private int quartzAmount = 300;
    public bool isFirstSetName;
    private bool isFirst;
    /// <summary>
    /// Together with _byte this gives the byte limit 8 * 3 = 24 passed to CheckTextBytes.
    /// </summary>
    private int max_textCount = 8;
    private int _byte = 3;

    private void OnDisable()
    {
        // Clearing lets KeyListInit, which only fills an empty table, run again on the next
        // SetInfo.
        keyList.Clear();
    }

    private void Start()
    {
        // All three buttons share one handler that tells them apart by reference.
        EventListener.Get(ok_btn).onClick = OnClickFunction;
        EventListener.Get(cancel_btn).onClick = OnClickFunction;
        EventListener.Get(randomName_btn).onClick = OnClickFunction;
    }

    public override void In()
    {
        if (changeType == ENUM.ChangeNameType.Player)
            SetChangePlayerNameUI();
        else
            SetChangeGuildNameUI();
        base.In();
    }

    public override void Out(UnityAction action)
    {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void SetInfo(params object[] _data)
    {
        KeyListInit();
        // _data[0] must be a ChangeNameType; whether a second element exists decides the back
        // mask, and its value, read by Utility.LoadBool, sets isFirst.
        changeType = (ENUM.ChangeNameType)_data[0];
        if (_data.Length > 1)
        {
            isFirst = Utility.LoadBool(_data[1]);
            backMask_obj.SetActive(true);
        }
        else
        {
            isFirst = false;
            backMask_obj.SetActive(false);
        }
    }

    private void SetChangePlayerNameUI()
    {
        randomName_btn.SetActive(true);
        randomName_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("031000038");
        quartzAmount = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.rename_cost;
        // A first-time naming starts with an empty field; otherwise the current nickname is
        // prefilled.
        if (isFirst)
            name_text.text = string.Empty;
        else
            name_text.text = MonoBehaviourSingleton<DataManager>.Instance.GetPlayerNickname();
        name_text.gameObject.GetComponent<Text>("Placeholder").text = Localization.GetString(keyList["InputPlayerNameTip"]);
        ok_btn.GetComponent<Text>("OK_Text").text = Localization.GetString(keyList["OK"]);
        cancel_btn.GetComponent<Text>("Cancel_Text").text = Localization.GetString(keyList["Cancel"]);
        title_text.text = isFirst ? Localization.GetString(keyList["PlayerFisrtNameTitle"]) : Localization.GetString(keyList["PlayerNameTitle"]);
        message_text.text = Localization.GetString(keyList["playerNameTip"]);
        // The cost read above is appended after the localized tip text.
        string chageNameTip = "<color=#000000FF>" + Localization.GetString(keyList["PlayerNameChangeTip"]) + " [quartz] " + quartzAmount + "</color>";
        tip_text.text = "<color=#000000FF>" + Localization.GetString(keyList["FirstChangeFree"]) + "\n" + chageNameTip + "</color>";
        // On first naming both the tip and the cancel button are hidden, so the player cannot
        // close the popup by cancelling.
        tip_text.gameObject.SetActive(!isFirst);
        cancel_btn.SetActive(!isFirst);
    }

    private void SetChangeGuildNameUI()
    {
        // Random names are offered only for players.
        randomName_btn.SetActive(false);
        Game_Settings_Table_Data gameSetting_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, resetList);
        // Takes the first entry of the corps query data; ElementAt(0) throws if that collection is
        // empty.
        var myData = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_Query().corps_query_data.ElementAt(0);
        var corps_query_data = myData.Value;
        quartzAmount = gameSetting_data.corps_name_change_cost;
        name_text.text = corps_query_data.corps_name;
        name_text.gameObject.GetComponent<Text>("Placeholder").text = Localization.GetString(keyList["InputGuildNameTip"]);
        ok_btn.GetComponent<Text>("OK_Text").text = Localization.GetString(keyList["OK"]);
        cancel_btn.GetComponent<Text>("Cancel_Text").text = Localization.GetString(keyList["Cancel"]);
        title_text.text = Localization.GetString(keyList["GuildNameTitle"]);
        message_text.text = Localization.GetString(keyList["playerNameTip"]);
        // The cost is passed as a format argument to the localized tip.
        var msg = Localization.GetString(keyList["ChangeGuildTip"], quartzAmount);
        tip_text.text = msg;
    }

    private void RandomName()
    {
        // Unity's integer Random.Range excludes the upper bound, so the indexes fall in 1–500,
        // 501–1000 and 1001–1030.
        int index1 = UnityEngine.Random.Range(1, 501);
        int index2 = UnityEngine.Random.Range(501, 1001);
        int index3 = UnityEngine.Random.Range(1001, 1031);
        // Example: index1 = 7 gives "809000007"; index2 = 501 gives "809000501"; index3 = 1030
        // gives "809001030".
        string title1 = "809000" + string.Format("{0:000}", index1);
        string title2 = "80900" + string.Format("{0:0000}", index2);
        string title3 = "80900" + string.Format("{0:0000}", index3);
        // Parts are joined in the order first, third, second.
        name_text.text = Localization.GetString(title1) + Localization.GetString(title3) + Localization.GetString(title2);
    }

    /// <summary>
    /// Applies the same length and legality checks as SendChangeName and copies the text into the
    /// input field only if both pass.
    /// </summary>
    public void SendNewNickName(Text text)
    {
        if (!MonoBehaviourSingleton<GameManager>.Instance.CheckTextBytes(text.text, max_textCount * _byte))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["LengthError"]), MessageType.Confirm);
            return;
        }

        if (!MonoBehaviourSingleton<GameManager>.Instance.CheckTextLegal(text.text))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["NameError"]), MessageType.Confirm);
            return;
        }

        name_text.text = text.text;
    }

    private void SendChangeName()
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
        // Length is checked before legality, and each failure shows its own message and stops
        // before any server call.
        if (!MonoBehaviourSingleton<GameManager>.Instance.CheckTextBytes(name_text.text, max_textCount * _byte))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["LengthError"]), MessageType.Confirm);
            return;
        }

        if (!MonoBehaviourSingleton<GameManager>.Instance.CheckTextLegal(name_text.text))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["NameError"]), MessageType.Confirm);
            return;
        }

        string nickName = name_text.text;

        // The request is asynchronous; OnModifyNickName handles the result.
        MonoBehaviourSingleton<GameAPI>.Instance.Player_Modify_Nickname(nickName, OnModifyNickName);
    }

    private void SendChangeGuildName()
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
        string corpName = name_text.text;
        MonoBehaviourSingleton<GameAPI>.Instance.System_Corps_Edit(corpName, OnSystem_Corps_Edit);
    }

    private void UpdateNickName()
    {
        // Pushes the new name to the player info popup before closing; the success message is
        // skipped on first naming.
        MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.PlayerInfo, "UpdateNickName", name_text.text);
        if (!isFirst)
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["ChangePlayerNameSuccess"]), MessageType.Confirm);
        MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.ChangeName);
    }

    /// <summary>
    /// On failure nothing happens here, so the popup stays open with the entered name.
    /// </summary>
    private void OnModifyNickName(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            if (isFirst)
                MonoBehaviourSingleton<EventManager>.Instance.isFirstSetName = true;
            // Setting nickname_free to 0 makes the next rename go through the paid branch of
            // ChangePlayerNameCheck.
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.nickname_free = 0;
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.nickname.str = name_text.text;
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.nickname.is_default = false;
            // The lobby's top label is refreshed only when the lobby is the current panel.
            if (MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPanel.type == ENUM.GamePanelType.GameLobby)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GameLobby_Top>(ENUM.GamePanelType.GameLobby, ENUM.PanelType.Top).RefreshPlayerNickNameLabel();
            }

            UpdateNickName();
            MonoBehaviourSingleton<ChatManager>.Instance.UpdatePlayerName();
        }
    }

    private void OnSystem_Corps_Edit(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["ChangeGuildNameSuccess"]), MessageType.Confirm);
            // The guild lobby popup is given the new name before this popup closes.
            MonoBehaviourSingleton<PanelManager>.Instance.GetPopPanelScript<Popup_GuildLobby>(ENUM.PopPanelType.GuildLobby).UpdateGuildName(name_text.text);
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.ChangeName);
        }
    }

    private void ChangePlayerNameCheck()
    {
        // A free rename on first naming is sent straight away; other free renames ask for
        // confirmation first.
        if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.nickname_free > 0)
        {
            if (isFirst)
                SendChangeName();
            else
                MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["FirstChangePlayerNameTip"]),
                    SendChangeName, null);
        }
        else if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerTotalQuartz() >= quartzAmount)
        {
            var msg = Localization.GetString(keyList["ChangePlayerNameTip"], quartzAmount);
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), msg, SendChangeName, null);
        }
        else
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["QuartzNotEnoughError"]), MessageType.GotoBuyQuartz);
    }

    private void ChangeGuildNameCheck()
    {
        // Guild renames have no free path; they depend only on the quartz total.
        if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerTotalQuartz() >= quartzAmount)
        {
            var msg = Localization.GetString(keyList["ChangePlayerNameTip"], quartzAmount);
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), msg, SendChangeGuildName, null);
        }
        else
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["QuartzNotEnoughError"]), MessageType.GotoBuyQuartz);
    }

    /// <summary>
    /// Filling only when the table is empty keeps Dictionary.Add from throwing on duplicate keys
    /// when SetInfo runs again.
    /// </summary>
    private void KeyListInit()
    {
        if (keyList.Count == 0)
        {
            keyList.Add("PlayerNameTitle", "021000005");
            keyList.Add("PlayerFisrtNameTitle", "805020211");
            keyList.Add("playerNameTip", "021000006");
            keyList.Add("PlayerNameChangeTip", "021000009");
            keyList.Add("FirstChangeFree", "021000008");
            keyList.Add("InputPlayerNameTip", "021000007");
            keyList.Add("OK", "016000005");
            keyList.Add("Cancel", "016000006");
            keyList.Add("SystemTitle", "016000012");
            keyList.Add("FirstChangePlayerNameTip", "021000019");
            keyList.Add("ChangePlayerNameTip", "021000020");
            keyList.Add("QuartzNotEnoughError", "810000002");
            keyList.Add("LengthError", "024000097");
            keyList.Add("NameError", "024000036");
            keyList.Add("NoInputName", "040000009");
            keyList.Add("ChangePlayerNameSuccess", "021000018");

            keyList.Add("InputGuildNameTip", "024000103");
            keyList.Add("GuildNameTitle", "024000084");
            keyList.Add("ChangeGuildTip", "024000108");
            keyList.Add("ChangeGuildNameSuccess", "024000070");
        }
    }

    private void OnClickFunction(GameObject btn)
    {
        if (btn == ok_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // Spaces are removed only to test for a blank name, so "   " counts as empty, while
            // the name that is sent keeps its spaces.
            string noSpaceName = name_text.text.Replace(" ", string.Empty);
            if (noSpaceName == string.Empty)
                MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString(keyList["SystemTitle"]), Localization.GetString(keyList["NoInputName"]), MessageType.Confirm);
            else
            {
                if (changeType == ENUM.ChangeNameType.Player)
                    ChangePlayerNameCheck();
                else
                    ChangeGuildNameCheck();
            }
        }
        else if (btn == cancel_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
            // Cancel closes through GamePanelManager.ClosePopup, whereas the success paths close
            // through PanelManager.ClosePopPanel.
            MonoBehaviourSingleton<GamePanelManager>.Instance.ClosePopup(ENUM.PopPanelType.ChangeName);
        }
        else if (btn == randomName_btn)
            RandomName();
    }
}
