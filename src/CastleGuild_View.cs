/*
 * Drives the guild info panel in the guild lobby. SetGuildViewInfo must run first: it stores the
 * guild record, the rank unlock level, the member cap and whether the local player holds position
 * 1, and later methods read all of these. SetButtons then chooses which action buttons show for
 * the guild page or the guild battle page. Clicks on the buttons and the icon all go through one
 * handler, which opens popups or sends server requests. Info edits are checked when editing ends
 * and applied locally at once, and the server callbacks update cached player, city and lobby data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using ElneRo;

public class CastleGuild_View : MonoBehaviour
{
    public GameObject leader_obj;
    public GameObject member_obj;
    public GameObject changeGuildName_btn;
    public GameObject leave_btn;
    public GameObject registerBattle_btn;
    public GameObject rank_btn;

    public Image icon_image;
    public Text guildName_text;
    public Text infoTitle_text;
    public Text level_text;
    public InputField info_input;

    /// <summary>
    /// Holds the record given to SetGuildViewInfo and stays unset until then. Info edits change it
    /// in place, and SetButtons, the click handler and the callbacks all read it.
    /// </summary>
    APIClass.System_Corps_Query.CorpsList_Data guildData;

    public HorizontalLayoutGroup buttons_group;
    /// <summary>
    /// ValueCheck passes the product of these two fields, 70 × 3 = 210, to CheckTextBytes as the
    /// byte limit for the info text.
    /// </summary>
    private int max_textCount = 70;
    private int bytesPerChar = 3;
    private int corps_people_max;    //공회 최대인원
    /// <summary>
    /// Player level needed for the rank button, read from UI activation entry "3". Below it the
    /// button is tinted gray and clicks on it do nothing.
    /// </summary>
    private int rankAct_lv;
    private bool isHaveAuthority;    //직위권한이 있는가
    /// <summary>
    /// Set from the cached apply status in SetButtons or after a successful register callback.
    /// While true, further register clicks send no request.
    /// </summary>
    private bool isRegisterGuildBattle;  //공회전 신청

    /// <summary>
    /// Hides every action button but the rank button when the panel closes, so the next SetButtons
    /// starts from a blank row.
    /// </summary>
    private void OnDisable()
    {
        ButtonsInit();
    }

    private void Start()
    {
        // All five click targets share OnClickFunction, which tells them apart by comparing the
        // sender with each field.
        EventListener.Get(changeGuildName_btn).onClick             = OnClickFunction;
        EventListener.Get(icon_image.gameObject).onClick           = OnClickFunction;
        EventListener.Get(leave_btn).onClick                       = OnClickFunction;
        EventListener.Get(registerBattle_btn).onClick              = OnClickFunction;
        EventListener.Get(rank_btn).onClick                        = OnClickFunction;
        // The lambda ignores the string it receives and reads the field itself, which ValueCheck
        // expects.
        info_input.onEndEdit.AddListener((string x) => { ValueCheck(info_input); });
    }

    public void SetGuildViewInfo(string guildID, APIClass.System_Corps_Query.CorpsList_Data data)
    {
        guildData = data;
        // Indexes the activation table by key "3" directly, so the lookup throws if that entry is
        // absent.
        rankAct_lv = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data)["3"].act_lv;
        corps_people_max = data.max_persons;
        // Authority means position 1 in the cached member query for the logged-in uid. It gates
        // editing the info text, tapping the icon and renaming.
        isHaveAuthority = GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member[GameAPI.Instance.GetLogin().uid].position == 1;
        info_input.enabled = isHaveAuthority;
        icon_image.raycastTarget = isHaveAuthority;
        changeGuildName_btn.SetActive(isHaveAuthority);

        // Fills the leader row with a localized label and the guild master's nickname.
        ObjValueManager.Instance.SetText(leader_obj, Localization.GetString("024000101"), DataManager.Instance.GetNickName(guildData.corpsmaster_nickname));
        level_text.text = data.corps_level.ToString();
        SetGuildIcon(guildData.corps_icon);
        SetGuildName(guildData.corps_name);
        SetGuildInfo(guildData.corps_info);
        SetGuildMemberCount(guildData.persons);

        infoTitle_text.text = Localization.GetString("024000015");
        Utility.GetComponent<Text>(info_input.gameObject, "Placeholder").text = Localization.GetString("024000090");
        Utility.GetComponent<Text>(leave_btn, "Btn_Text").text = Localization.GetString("024000096");
        Utility.GetComponent<Text>(rank_btn, "TitleStint_Text").text = Localization.GetString("031000024");
        // Runs last so that SetButtons sees the guildData, rankAct_lv and isHaveAuthority set
        // above.
        SetButtons(ENUM.PageType.Guild);
    }

    private void ValueCheck(InputField target)
    {
        if (target == info_input)
        {
            // Empty text is replaced by a default localized string and does not return, so it
            // falls through to the save below and that default is what gets sent.
            if (target.text == string.Empty)
                target.text = Localization.GetString("024000085");
            else if (!GameManager.Instance.CheckTextBytes(target.text, bytesPerChar * max_textCount))
            {
                SetGuildInfo(guildData.corps_info);
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000097"), MessageType.Confirm);
                return;
            }
            else if (!GameManager.Instance.CheckTextLegal(target.text))
            {
                SetGuildInfo(guildData.corps_info);
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000036"), MessageType.Confirm);
                return;
            }

            // The local copy is updated before the server answers; the saved text goes along so
            // that a failed request puts it back.
            string saved_info = guildData.corps_info;
            guildData.corps_info = target.text;
            SetGuildInfo(guildData.corps_info);
            // saved_info travels as the request's user data, and OnSystem_Corps_Info_Setting reads
            // it back to undo the edit if the request fails.
            GameAPI.Instance.System_Corps_Info_Setting(info_input.text, OnSystem_Corps_Info_Setting, true, saved_info);
        }
    }

    public void SetGuildIcon(string id)
    {
        // The sprite name is the prefix plus the id, e.g. id "5" loads "guild_icon_guild5".
        icon_image.sprite = SpriteManager.Instance.LoadSprite("guild_icon_guild" + id);
    }

    public void SetGuildName(string name)
    {
        guildName_text.text = name;
        // Besides the label, the name is written into the cached player record and, when loaded,
        // the user info record, so both caches carry the new name.
        GameAPI.Instance.GetPlayer_Me().user_data.guild_name = name;
        if(GameAPI.Instance.GetPlayer_User_Info() != null)
            GameAPI.Instance.GetPlayer_User_Info().userinfo_data.guild_name = name;
    }

    public void SetGuildMemberCount(int count)
    {
        // Shows "persons/max", e.g. 12 and 30 give "12/30". The max comes from SetGuildViewInfo,
        // so before that call it reads 0.
        ObjValueManager.Instance.SetText(member_obj, Localization.GetString("024000014"), count + "/" + corps_people_max);
    }

    private void SetGuildInfo(string info)
    {
        info_input.text = info;
    }

    public void SetButtons(ENUM.PageType type = ENUM.PageType.Guild)
    {
        // Buttons but the rank button start hidden and only the ones the current page needs are
        // switched back on.
        ButtonsInit();
        // The tint uses the same level check as the rank click handler, so a gray button is one
        // whose clicks are ignored.
        Utility.SetColor(rank_btn.transform, GameAPI.Instance.GetPlayer_Me().user_data.level >= rankAct_lv ? Color.white : Color.gray);

        // On the guild page, leave shows only when application_type is 2, and rename too, for a
        // member with authority, as in SetGuildViewInfo.
        if (guildData.application_type == (int)ENUM.GuildState.Joined && type == ENUM.PageType.Guild)
        {
            leave_btn.SetActive(true);
            changeGuildName_btn.SetActive(isHaveAuthority);
            icon_image.raycastTarget = isHaveAuthority;
            info_input.enabled = isHaveAuthority;
        }
        else if (type == ENUM.PageType.GuildBattle)
        {
            registerBattle_btn.SetActive(true);
            icon_image.raycastTarget = false;
            info_input.enabled = false;
            changeGuildName_btn.SetActive(false);

            // Status 1 means already applied: the flag blocks new requests and the button is
            // grayed. Status 0 shows the register label in white. Any other value except 2 leaves
            // the label and color as they were.
            isRegisterGuildBattle = GameAPI.Instance.GetSystem_Corps_War_City_List().corps_war_apply_status == 1;
            if (GameAPI.Instance.GetSystem_Corps_War_City_List().corps_war_apply_status == 1)
            {
                Utility.GetComponent<Text>(registerBattle_btn, "Btn_Text").text = Localization.GetString("024000385");
                Utility.SetColor(registerBattle_btn.transform, Color.gray);
            }
            else if (GameAPI.Instance.GetSystem_Corps_War_City_List().corps_war_apply_status == 0)
            {
                Utility.GetComponent<Text>(registerBattle_btn, "Btn_Text").text = Localization.GetString("024000124");
                Utility.SetColor(registerBattle_btn.transform, Color.white);
            }
            else if (GameAPI.Instance.GetSystem_Corps_War_City_List().corps_war_apply_status == 2)
            {
                //참가 불가.. ex 공회본부성
                registerBattle_btn.SetActive(false);
            }
        }
        // ButtonsInit hid the group, so it is shown again here and its horizontal layout input is
        // recomputed to fit only the buttons now active.
        buttons_group.gameObject.SetActive(true);
        buttons_group.CalculateLayoutInputHorizontal();
    }

    private void LeaveGuild()
    {
        AudioManager.Instance.PlayEffect("sys_ui_con02");
        // Reached only as the action of the leave confirmation dialog, never straight from the
        // button.
        GameAPI.Instance.System_Corps_Exit(OnSystem_Corps_Exit);
    }

    private void ButtonsInit()
    {
        leave_btn.SetActive(false);
        registerBattle_btn.SetActive(false);
        buttons_group.gameObject.SetActive(false);
        // The rank button is kept visible on both pages; its clicks are gated by level instead.
        rank_btn.SetActive(true);
    }

    /// <summary>
    /// The action argument is used only by the Other type, where it becomes the dialog's confirm
    /// action. The other types ignore it.
    /// </summary>
    private void ShowMessage(string msg, ENUM.MsgType msg_type, UnityEngine.Events.UnityAction action = null)
    {
        switch (msg_type)
        {
            case ENUM.MsgType.Common:
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), msg, MessageType.Confirm);
                break;
            case ENUM.MsgType.Toast:
                PanelManager.Instance.ShowToastMessage(msg, 1.0f);
                break;
            case ENUM.MsgType.Other:
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), msg, action, null);
                break;
            case ENUM.MsgType.GoGameLobby:
                PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), msg, MessageType.GotoGameLobby);
                break;
        }
    }

    void OnSystem_Corps_Info_Setting(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            ShowMessage(Localization.GetString("024000114"), ENUM.MsgType.Common);
        }
        else
        {
            // Restores the text saved before the request, or an empty string if the user data
            // holds none, then refreshes the field.
            guildData.corps_info = Utility.LoadString(userData, string.Empty);
            SetGuildInfo(guildData.corps_info);
        }
    }

    /// <summary>
    /// A failed exit changes nothing. On success the guild name is cleared from both cached player
    /// records before the message goes back to the game lobby.
    /// </summary>
    void OnSystem_Corps_Exit(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            string msg = Localization.GetString("024000100", guildData.corps_name);
            GameAPI.Instance.GetPlayer_Me().user_data.guild_name = string.Empty;
            if (GameAPI.Instance.GetPlayer_User_Info() != null)
                GameAPI.Instance.GetPlayer_User_Info().userinfo_data.guild_name = string.Empty;
            GameManager.Instance.SetUsingPartyReCheckPower();
            ShowMessage(msg, ENUM.MsgType.GoGameLobby);
        }
    }

    void OnSystem_Corps_War_Register(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            isRegisterGuildBattle = true;
            Utility.SetColor(registerBattle_btn.transform, Color.gray);
            // Writing 1 into the cached city list keeps later SetButtons calls showing the applied
            // state. The lobby popup is then told to refresh its castle status.
            GameAPI.Instance.GetSystem_Corps_War_City_List().corps_war_apply_status = 1;
            PanelManager.Instance.GetPopPanelScript<Popup_GuildLobby>(ENUM.PopPanelType.GuildLobby).UpdateCastleStatus();
        }
    }

    /* ==============================  Events ================================= */

    private void OnClickFunction(GameObject btn)
    {
        if (btn == changeGuildName_btn)//Notice :공회 명 변경
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.ChangeName, ENUM.ChangeNameType.Guild);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.ChangeName);
        }
        else if (btn == icon_image.gameObject)//Notice :공회 마크 변경
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // The icon popup gets a one-element array holding true as its info before it is shown.
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.SetGuildIcon, 
                                    new object[] {true});
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.SetGuildIcon);
            return;
        }
        else if (btn == leave_btn)//Notice :공회 탈퇴
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            string msg = Localization.GetString("024000076", guildData.corps_name);
            // Leaving first asks for confirmation with the guild name filled into the text, and
            // LeaveGuild runs only if the dialog's action fires.
            ShowMessage(msg, ENUM.MsgType.Other, LeaveGuild);
            
        }
        else if(btn == registerBattle_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Once applied, a click only plays the sound.
            if (!isRegisterGuildBattle)
            {
                GameAPI.Instance.System_Corps_War_Register(OnSystem_Corps_War_Register);
            }

        }
        else if (btn == rank_btn)//Notice :랭킹
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Below the unlock level only the sound plays. Otherwise the leaderboard opens and the
            // guild lobby popup is closed.
            if (GameAPI.Instance.GetPlayer_Me().user_data.level >= rankAct_lv)
            {
                PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Leaderboard);
                PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.GuildLobby);
            }
        }
    }
}
