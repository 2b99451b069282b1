/*
 * Lets the player pick units for one of several modes and then saves the result: a leader, an
 * exploration team, a party chosen from a scrollable set of parties, or the PvP defense team.
 * SetInfo must run before In, because it fixes the mode, snapshots the stored parties and loads
 * the current party into partyList. In fetches units from the server and builds pooled unit slots
 * through sortByType, which only shows the panel once the last slot is spawned. Each slot click
 * goes through OneSlotOnClickFunction, which edits partyList and the shared party data. Closing or
 * backing out goes through SetUnit, which checks and sends changes before the popup closes.
 */
using APIClass;
using MasterClass;
using ElneRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class Popup_SelectUnit : GamePanel
{
    public GameObject unit_oneSlot_obj;
    public GameObject Sort_obj;
    public GameObject partys_obj;
    public GameObject bottom_obj;
    public GameObject buttons_obj;
    public GameObject listRoot_obj;
    public GameObject close_btn;
    public GameObject sort_btn;
    public GameObject usingSort_btn;
    public GameObject powerSort_btn;
    public GameObject rareSort_btn;
    public GameObject lvSort_btn;
    public GameObject starSort_btn;
    public GameObject qualitySort_btn;
    public GameObject SortClose_btn;
    public GameObject left_btn;
    public GameObject right_btn;
    public Image scrolBg_image;
    public Text title_text;
    public Text partyNumber_text;
    public Text partyTip_text;
    public Text partyPower_text;
    public ScrollRect scroll_scrollRect;
    public InfiniteScroll party_scrol;

    /// <summary>
    /// Pool tag under which unit slot objects are spawned into and despawned from m_unitObjList.
    /// </summary>
    private readonly string UNIT_ONESLOT_OBJ_TAG = "UNIT_ONESLOT_OBJ";
    private List<GameObject> m_unitObjList = new List<GameObject>();
    /// <summary>
    /// Per-key copies of every stored party, taken when the popup opens, so CheckIsChangeParty can
    /// tell whether anything was edited since then.
    /// </summary>
    private Dictionary<string, int[]> tempPartyList = new Dictionary<string, int[]>();
    /// <summary>
    /// Holds the array stored under party key "6" at opening; SetUnit compares it by reference, so
    /// a click that replaces that array counts as a change.
    /// </summary>
    private int[] tempDefPartyList = new int[5];
    /// <summary>
    /// The party being edited: five unit ids where 0 marks an empty slot. ResetParty keeps filled
    /// slots packed at the front.
    /// </summary>
    private int[] partyList = new int[5];

    private ENUM.SelectType select_type;

    /// <summary>
    /// One-based party number; the matching page in party_scrol is named with this number minus
    /// one.
    /// </summary>
    public int nowPartyIndex;
    /// <summary>
    /// Count of non-zero ids in partyList, kept in step by SetUnitInParty and
    /// CheckPartyMemberCount.
    /// </summary>
    private int memberCount;
    /// <summary>
    /// Party key used for the PvP defense team.
    /// </summary>
    private int pvpDefenseIndex = 6;
    /// <summary>
    /// Party in use when the popup opened; SetUnit saves if the player ends on a different one.
    /// </summary>
    private int tempUseParty;
    /// <summary>
    /// Leader picked in this popup, kept as a string; it is only sent to the server in SetUnit.
    /// </summary>
    private string leaderId;

    /// <summary>
    /// Master data tables loaded for this popup, released again in Out.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
    private Dictionary<string, Character_Data> character_data;

    /// <summary>
    /// Hides the party widgets and unlocks scrolling, so the next opening starts neutral whatever
    /// mode it uses.
    /// </summary>
    private void OnDisable()
    {
        partys_obj.SetActive(false);
        bottom_obj.SetActive(false);
        buttons_obj.SetActive(false);
        partyNumber_text.gameObject.SetActive(false);
        party_scrol.isCanScrol = true;
    }

    /// <summary>
    /// Routes every button to the single OnClickFunction handler and fills the sort button labels
    /// from localization.
    /// </summary>
    void Start()
    {
        EventListener.Get(sort_btn).onClick = OnClickFunction;
        EventListener.Get(close_btn).onClick = OnClickFunction;
        EventListener.Get(SortClose_btn).onClick = OnClickFunction;
        EventListener.Get(usingSort_btn).onClick = OnClickFunction;
        EventListener.Get(powerSort_btn).onClick = OnClickFunction;
        EventListener.Get(rareSort_btn).onClick = OnClickFunction;
        EventListener.Get(lvSort_btn).onClick = OnClickFunction;
        EventListener.Get(starSort_btn).onClick = OnClickFunction;
        EventListener.Get(qualitySort_btn).onClick = OnClickFunction;
        EventListener.Get(left_btn).onClick = OnClickFunction;
        EventListener.Get(right_btn).onClick = OnClickFunction;
        Utility.GetComponent<Text>(usingSort_btn, "Btn_Text").text = Localization.GetString("036000042");
        Utility.GetComponent<Text>(powerSort_btn, "Btn_Text").text = Localization.GetString("036000043");
        Utility.GetComponent<Text>(rareSort_btn, "Btn_Text").text = Localization.GetString("036000044");
        Utility.GetComponent<Text>(lvSort_btn, "Btn_Text").text = Localization.GetString("036000045");
        Utility.GetComponent<Text>(starSort_btn, "Btn_Text").text = Localization.GetString("036000046");
        Utility.GetComponent<Text>(qualitySort_btn, "Btn_Text").text = Localization.GetString("036000047");
    }

    /// <summary>
    /// A vertical normalized position of 1 scrolls the list to the top.
    /// </summary>
    protected override void OnIn() { scroll_scrollRect.verticalNormalizedPosition = 1f; }
    /// <summary>
    /// The popup only builds when the unit request succeeds; on failure nothing is shown and the
    /// back handler is not set.
    /// </summary>
    public override void In()
    {
        MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit((isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                SetScrolSize();
                SetShowUI();
                // CreateUnitList calls base.In itself once the list is built, so the panel appears
                // with its slots filled.
                CreateUnitList();
                // Pressing back goes through SetUnit as well, so backing out is checked and saved
                // the same way as the close button.
                MonoBehaviourSingleton<GameManager>.Instance.onBack = OnBack;
            }
        }, true, null);
    }
    /// <summary>
    /// Clears the snapshot so the next SetInfo can Add the keys again without duplicate-key errors,
    /// and returns all slots to the pool.
    /// </summary>
    protected override void OnOut()
    {
        tempPartyList.Clear();
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(UNIT_ONESLOT_OBJ_TAG, m_unitObjList);
        MonoBehaviourSingleton<GameManager>.Instance.onBack = null;
    }
    public override void Out(UnityAction action)
    {
        // Releases the master data that SetInfo registered in resetList.
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }
    /// <summary>
    /// Expects _data[0] to be an ENUM.SelectType. Explore may pass an int[] party in _data[1];
    /// otherwise it starts with the player's leader alone.
    /// </summary>
    public override void SetInfo(params object[] _data)
    {
        character_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data, resetList);
        select_type = (ENUM.SelectType)_data[0];

        tempUseParty = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party;

        if (select_type == ENUM.SelectType.Leader)
        {
            title_text.text = Localization.GetString("021000013");
            leaderId = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.leader_unit;
        }
        else if (select_type == ENUM.SelectType.Explore)
        {
            title_text.text = Localization.GetString("026000053");
            partyList = _data.Length > 1 ? (int[])_data[1] : new int[] { MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.leader_unit, 0, 0, 0, 0 };
        }
        else if (select_type == ENUM.SelectType.SPParty || select_type == ENUM.SelectType.PvP || select_type == ENUM.SelectType.Cave || select_type == ENUM.SelectType.GuildBattle)
        {
            foreach(string key in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data.Keys)
            {
                // Copies into a fresh array so later in-place edits of party_data do not also
                // change the snapshot; each stored party must have at most five entries.
                int[] tempParty = new int[5];
                for (int i = 0; i < MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[key].Length; i++)
                {
                    tempParty[i] = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[key][i];
                }
                tempPartyList.Add(key, tempParty);
            }
            title_text.text = Localization.GetString("026000054");
            SetPartyInfo(Localization.GetString("026000050"), MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party);
            // Starts the party scroller on the zero-based page of the current party, with 5 as the
            // second argument, and has it call ChangeParty on page changes.
            party_scrol.SetInfo(ChangeParty, new object[] { nowPartyIndex - 1, 5 });
        }
        else if (select_type == ENUM.SelectType.PvPDef)
        {
            tempDefPartyList = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data["6"];
            title_text.text = Localization.GetString("025000022");
            // Names the visible page "5" so SetParty(6) treats it as the current page; scrolling
            // is locked, so only the defense party can be edited.
            party_scrol.transform.GetChild(0).GetChild(1).name = (pvpDefenseIndex - 1).ToString();
            party_scrol.isCanScrol = false;
            SetPartyInfo(Localization.GetString("025000032"), pvpDefenseIndex);
            SetParty(pvpDefenseIndex);
            // Records locally that this player has opened defense-team setup, then tells the arena
            // panel to re-check that state.
            ObscuredPrefs.SetBool(CONST.Player_Perfs_Keys_Is_PvP_Defense_Team_Setted + CONST.Player_Uid, true);
            MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Arena_Main>(ENUM.GamePanelType.Arena, ENUM.PanelType.Main).CheckIsSetDefenseTeam();
        }
        // The leader mode has no party, so no power is shown.
        if (select_type != ENUM.SelectType.Leader) { SetPartyPower(); }
    }

    private void SetScrolSize()
    {
        Vector2 size = scrolBg_image.GetComponent<RectTransform>().sizeDelta;
        // Leader and Explore hide the party bar, so the list gets the taller height of 716 instead
        // of 537.
        size.y = select_type == ENUM.SelectType.Leader || select_type == ENUM.SelectType.Explore ? 716 : 537;
        scrolBg_image.GetComponent<RectTransform>().sizeDelta = size;
    }

    /// <summary>
    /// partyList takes the stored array itself, so in-place slot edits also change party_data.
    /// </summary>
    private void SetPartyInfo(string tip_text, int useParty)
    {
        partyTip_text.text = tip_text;
        nowPartyIndex = useParty;
        partyList = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[nowPartyIndex.ToString()];
        memberCount = CheckPartyMemberCount();
    }
    private void SetShowUI()
    {
        // Each party widget is shown only for the modes that use it; PvPDef shows the bottom bar
        // but not the party buttons or the party number.
        partys_obj.SetActive(select_type != ENUM.SelectType.Leader);
        bottom_obj.SetActive(select_type == ENUM.SelectType.SPParty || select_type == ENUM.SelectType.PvPDef || select_type == ENUM.SelectType.PvP || select_type == ENUM.SelectType.Cave || select_type == ENUM.SelectType.GuildBattle);
        buttons_obj.SetActive(select_type == ENUM.SelectType.SPParty || select_type == ENUM.SelectType.PvP || select_type == ENUM.SelectType.Cave || select_type == ENUM.SelectType.GuildBattle);
        partyNumber_text.gameObject.SetActive(select_type == ENUM.SelectType.SPParty || select_type == ENUM.SelectType.PvP || select_type == ENUM.SelectType.Cave || select_type == ENUM.SelectType.GuildBattle);
        SetPartyNumber();
        SetMemberCount();
    }
    /// <summary>
    /// index is the one-based party number. For example, SetParty(3) redraws the page named "2". A
    /// missing party key shows empty frames.
    /// </summary>
    private void SetParty(int index)
    {
        string partyKey = index.ToString();
        for (int i = 0; i < 5; i++)
        {
            string unit_id = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data.ContainsKey(partyKey) ? MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[partyKey][i].ToString() : string.Empty;
            // Only frames whose shown id differs are refreshed, which avoids reloading unchanged
            // portraits.
            if (party_scrol.transform.GetChild(0).Find((index - 1).ToString()).GetChild(i).GetComponent<CharacterFrame>().ID != unit_id)
            {
                party_scrol.transform.GetChild(0).Find((index - 1).ToString()).GetChild(i).GetComponent<CharacterFrame>().SetInfo(unit_id);
            }
        }

        // The party becomes current only if its page is the one at child position 1, so refreshing
        // other pages leaves the edited party alone.
        if (party_scrol.transform.GetChild(0).GetChild(1).name == (index - 1).ToString())
        {
            nowPartyIndex = int.Parse(party_scrol.transform.GetChild(0).GetChild(1).name) + 1;
            // A party that has no stored entry starts with the player's leader in slot 0 and four
            // empty slots.
            partyList = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data.ContainsKey(partyKey) ? MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[partyKey] : new int[] { MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.leader_unit, 0, 0, 0, 0 };
            SetPartyNumber();
            memberCount = CheckPartyMemberCount();
            SetMemberCount();
            UpdateUnitList();
            SetPartyPower();
        }
    }
    private void SetPartyNumber()
    {
        // The party number is only shown in the scrollable party modes, so the text is left alone
        // otherwise.
        if (partyNumber_text.gameObject.activeSelf)
        {
            partyNumber_text.text = Localization.GetString("025000036", nowPartyIndex);
        }
    }
    /// <summary>
    /// Adds the power of each non-zero id in partyList. For example, [101, 205, 0, 0, 0] gives the
    /// power of unit 101 plus that of unit 205.
    /// </summary>
    private void SetPartyPower()
    {
        int power = 0;
        for (int i = 0; i < partyList.Length; i++)
        {
            if (partyList[i] != 0)
            {
                power += MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[partyList[i].ToString()].power;
            }
        }
        partyPower_text.text = Localization.GetString("036000119") + power.ToString();
    }
    /// <summary>
    /// Called by the party scroller with a zero-based page, which becomes party number index + 1.
    /// </summary>
    private void ChangeParty(int index)
    {
        SetParty(index + 1);
        for (int i = 0; i < m_unitObjList.Count; i++)
        {
            string id = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data.ElementAt(i).Key;
        }
        // Updates only the local use_party; SetUnit compares it with tempUseParty to decide
        // whether to save.
        MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party = nowPartyIndex;
    }
    /// <summary>
    /// Returns true as soon as any position of any party differs from its snapshot, and false if
    /// all match.
    /// </summary>
    private bool CheckIsChangeParty()
    {
        foreach (string key in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data.Keys)
        {
            for (int j = 0; j < partyList.Length; j++)
            {
                if (tempPartyList[key][j] != MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[key][j])
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Toggles the unit. If id is already in partyList its slot becomes 0, otherwise it fills the
    /// first empty slot. For example, [101,0,0,0,0] plus 205 gives [101,205,0,0,0] and 2 members,
    /// and clicking 101 next gives [0,205,0,0,0] and 1 member.
    /// </summary>
    private void SetUnitInParty(int id)
    {
        int index = CheckParty(id);
        // If the unit is in the party, the slot to clear is its own slot; otherwise it is the
        // first 0 slot. -1 means the party is full.
        int emptyIndex = index == -1 ? CheckParty(0) : index;

        if (emptyIndex == -1)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("2912"), 1f);  //編成可能な最大数に達しています
        }
        else
        {
            partyList[emptyIndex] = index == -1 ? id : 0;  // If the unitInfo.ID could not be found, it is empty and replaced with the member.
            listRoot_obj.transform.Find(id.ToString()).GetComponent<Unit_OneSlot>().UseAnimation(partyList[emptyIndex]);
            // Only the changed slot is counted up or down, so no rescan of the party is needed.
            memberCount = index == -1 ? (memberCount + 1) : (memberCount - 1);
        }

        if (select_type != ENUM.SelectType.PvPDef)
        {
            // An empty party locks paging, so the player can't leave a party with no members.
            // SetUnit also refuses to close while it is locked.
            party_scrol.isCanScrol = !(memberCount == 0);
        }
    }
    /// <summary>
    /// Packs non-zero ids to the front in their original order into a new array. For example,
    /// [0,205,0,301,0] becomes [205,301,0,0,0]. Because the array is new, callers must write it
    /// back to party_data.
    /// </summary>
    private void ResetParty()
    {
        int[] newParty = new int[5];
        int newPartyIndex = 0;
        for (int i = 0; i < 5; i++)
        {
            if (partyList[i] != 0)
            {
                newParty[newPartyIndex] = partyList[i];
                newPartyIndex++;
            }
        }
        partyList = newParty;
    }
    /// <summary>
    /// Counts filled slots, treating 0 as empty.
    /// </summary>
    private int CheckPartyMemberCount()
    {
        int count = 0;
        for (int i = 0; i < partyList.Length; i++)
        {
            if (partyList[i] != 0)
            {
                count++;
            }
        }
        return count;
    }
    private void SetMemberCount()
    {
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(partys_obj, Localization.GetString("026000048"), memberCount.ToString() + " / 5");
        // A full party of 5 shows red text with a light outline; any other count shows light text
        // with a black outline.
        Utility.GetComponent<Text>(partys_obj, "Value_Text").color = Utility.HexToColor(memberCount == 5 ? "A81717FF" : "FFD9CDFF");
        Utility.GetComponent<Text>(partys_obj, "Value_Text").GetComponent<BetterOutline>().effectColor = Utility.HexToColor(memberCount == 5 ? "FFD9CDFF" : "000000FF");
    }
    /// <summary>
    /// True when the unit id, as a string, is in the current exploration list; such units can't
    /// join an exploration team.
    /// </summary>
    public bool CheckIsExploring(int unit_id) { return Array.IndexOf(MonoBehaviourSingleton<GameAPI>.Instance.GetExplore_Get_Explore_List().unit_id_list, unit_id.ToString()) > -1; }
    /// <summary>
    /// Returns the first slot holding target_unit, or -1. With the default of 0 it finds the first
    /// empty slot.
    /// </summary>
    public int CheckParty(int target_unit = 0)
    {
        for(int i = 0; i < partyList.Length; i++)
        {
            if(partyList[i] == target_unit) { return i; }
        }
        return -1;
    }
    /// <summary>
    /// Commits the choice for the current mode. On a server failure the callbacks do nothing, so
    /// the popup stays open.
    /// </summary>
    private void SetUnit()
    {
        switch (select_type)
        {
            case ENUM.SelectType.Leader:
                // The leader is only sent when it differs from the stored one; otherwise the popup
                // just closes.
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.leader_unit != leaderId)
                {
                    MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Leader(int.Parse(leaderId), OnPlayer_Set_Leader, true, null);
                }
                else
                {
                    MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectUnit);
                }
                break;
            case ENUM.SelectType.SPParty:
            case ENUM.SelectType.PvP:
            case ENUM.SelectType.Cave:
            case ENUM.SelectType.GuildBattle:
                // A locked scroller here means the current party is empty, so a warning is shown
                // and the popup stays open.
                if (!party_scrol.isCanScrol)
                {
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("1303"), MessageType.Confirm);
                    break;
                }
                // Sends every party plus the chosen party number when any party was edited or a
                // different party is now in use. OnPlayer_Set_Party_All then reloads the parties
                // before closing.
                if (CheckIsChangeParty() || tempUseParty != nowPartyIndex) { MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Party_All(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data, nowPartyIndex, OnPlayer_Set_Party_All, true, null); }
                else { MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectUnit); }
                break;
            case ENUM.SelectType.Explore:
                // Exploration has no server call here; the team is handed to the stage bottom
                // panel.
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<SPStage_Bottom>(ENUM.GamePanelType.SPStage, ENUM.PanelType.Bottom).UpdateParty(nowPartyIndex, partyList);
                MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectUnit);
                break;
            case ENUM.SelectType.PvPDef:
                if (memberCount <= 0)
                {
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("1303"), MessageType.Confirm);
                    break;
                }
                // A reference comparison: it is true once a click has stored a new array under key
                // "6".
                if (tempDefPartyList != MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data["6"]) { MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Party(6, partyList, OnPlayer_Set_Party, true, null); }
                else { MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectUnit); }
                break;
        }
    }
    
    /// <summary>
    /// Builds the list with the last sort type the player used, and marks it as the first build so
    /// the panel is shown afterwards.
    /// </summary>
    private void CreateUnitList() { sortByType(MonoBehaviourSingleton<GameManager>.Instance.SortType, true); }
    /// <summary>
    /// Refreshes each slot's in-party marker after the current party changes.
    /// </summary>
    private void UpdateUnitList() { for (int i = 0; i < m_unitObjList.Count; i++) { m_unitObjList[i].GetComponent<Unit_OneSlot>().SetPartyUnit(); } }

    
    /// <summary>
    /// Scales the sort panel over 0.25 seconds; callers pass 1 with OutBack to open it and 0 with
    /// InBack to close it.
    /// </summary>
    private void SortControl(Vector3 size, bool isOpen, Ease ease)
    {
        var sequence = DOTween.Sequence();

        sequence.Append(Sort_obj.GetComponent<RectTransform>().DOScale(size, 0.25f).SetEase(ease));
    }
    private void OnPlayer_Set_Leader(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            // Both cached copies of the leader are updated, a string in userinfo_data and an int
            // in user_data, so every reader sees the new leader.
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.leader_unit = leaderId;
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.leader_unit = int.Parse(leaderId);
            MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.PlayerInfo, "UpdateLeader", leaderId);  //更新Info
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectUnit);
        }
    }
    /// <summary>
    /// Runs after the parties are reloaded from the server, and tells the panel that opened this
    /// popup to refresh before closing.
    /// </summary>
    private void OnPlayer_Party(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            if (select_type == ENUM.SelectType.SPParty)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<SPStage_Bottom>(ENUM.GamePanelType.SPStage, ENUM.PanelType.Bottom).UpdateParty(nowPartyIndex, partyList);
            }
            else if (select_type == ENUM.SelectType.Cave)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Cave_Main>(ENUM.GamePanelType.Cave, ENUM.PanelType.Main).SetPartyInfo();
            }
            else if(select_type == ENUM.SelectType.GuildBattle)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GuildWar_Main>(ENUM.GamePanelType.GuildWar, ENUM.PanelType.Main).SetPartyInfo();
            }          
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectUnit);
        }
    }
    private void OnPlayer_Set_Party(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess) { MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.SelectUnit); }
    }
    /// <summary>
    /// A successful save first reloads party data from the server; OnPlayer_Party then finishes the
    /// close.
    /// </summary>
    private void OnPlayer_Set_Party_All(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess) { MonoBehaviourSingleton<GameAPI>.Instance.Player_Party(OnPlayer_Party, true, null); }
    }
    public void OnClickFunction(GameObject btn)
    {
        // The close button plays the close sound; every other button plays the confirm sound.
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(btn == close_btn ? "sys_ui_clo" : "sys_ui_con02");
        if (btn == close_btn) { SetUnit(); }
        else if (btn == sort_btn) { SortControl(new Vector3(1f, 1f, 1f), true, Ease.OutBack); }
        else if (btn == left_btn || btn == right_btn) { if (!party_scrol.isCanScrol) { MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("1303"), MessageType.Confirm); } }
        else if (btn == usingSort_btn) { sortByType(ENUM.SORT_TYPE.Party); }
        else if (btn == powerSort_btn) { sortByType(ENUM.SORT_TYPE.Power); }
        else if (btn == rareSort_btn) { sortByType(ENUM.SORT_TYPE.Rarity); }
        else if (btn == lvSort_btn) { sortByType(ENUM.SORT_TYPE.Level); }
        else if (btn == starSort_btn) { sortByType(ENUM.SORT_TYPE.Starlevel); }
        else if (btn == qualitySort_btn) { sortByType(ENUM.SORT_TYPE.Quality); }
        else if (btn == SortClose_btn) { SortControl(new Vector3(0f, 0f, 0f), true, Ease.InBack); }
    }

    /// <summary>
    /// Turns off every sort highlight, then turns on only the one for the chosen type.
    /// </summary>
    private void showTabFrame(ENUM.SORT_TYPE type)
    {
        usingSort_btn.transform.Find("Light_Image").gameObject.SetActive(false);
        powerSort_btn.transform.Find("Light_Image").gameObject.SetActive(false);
        rareSort_btn.transform.Find("Light_Image").gameObject.SetActive(false);
        lvSort_btn.transform.Find("Light_Image").gameObject.SetActive(false);
        starSort_btn.transform.Find("Light_Image").gameObject.SetActive(false);
        qualitySort_btn.transform.Find("Light_Image").gameObject.SetActive(false);

        switch (type)
        {
            case ENUM.SORT_TYPE.Party: usingSort_btn.transform.Find("Light_Image").gameObject.SetActive(true); break;
            case ENUM.SORT_TYPE.Power: powerSort_btn.transform.Find("Light_Image").gameObject.SetActive(true); break;
            case ENUM.SORT_TYPE.Rarity: rareSort_btn.transform.Find("Light_Image").gameObject.SetActive(true); break;
            case ENUM.SORT_TYPE.Level: lvSort_btn.transform.Find("Light_Image").gameObject.SetActive(true); break;
            case ENUM.SORT_TYPE.Starlevel: starSort_btn.transform.Find("Light_Image").gameObject.SetActive(true); break;
            case ENUM.SORT_TYPE.Quality: qualitySort_btn.transform.Find("Light_Image").gameObject.SetActive(true); break;
        }
    }
    /// <summary>
    /// Saves the chosen sort type on the GameManager so the next opening reuses it. It then
    /// despawns the old slots and spawns one slot for each unit id in sorted order.
    /// </summary>
    private void sortByType(ENUM.SORT_TYPE type, bool isFirstBuild = false)
    {
        MonoBehaviourSingleton<GameManager>.Instance.SortType = type;
        showTabFrame(type);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(UNIT_ONESLOT_OBJ_TAG, m_unitObjList);

        int index = 0;
        int typeId = (int)type;
        // With Party sort in the defense mode, the sort type id is replaced by 7 before it is
        // passed to SortUnitByType.
        if (select_type == ENUM.SelectType.PvPDef && type == ENUM.SORT_TYPE.Party)
        {
            typeId = 7;
        }
        //Sort by each type.
        System.Collections.Generic.List<string> sort = MonoBehaviourSingleton<DataManager>.Instance.SortUnitByType(typeId);
        foreach (string id in sort)
        {
            GameObject unitSlot = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(UNIT_ONESLOT_OBJ_TAG, unit_oneSlot_obj, m_unitObjList);
            unitSlot.GetComponent<Unit_OneSlot>().SetInfo(int.Parse(id), nowPartyIndex, select_type, OneSlotOnClickFunction);
            // The slot is named with the unit id, which is what the Find(id.ToString()) lookups in
            // the click handlers match.
            unitSlot.name = id;
            unitSlot.SetActive(true);
            index++;
            // The last spawned slot triggers the scroll reset and, on the first build, base.In.
            if (index == MonoBehaviourSingleton<DataManager>.Instance.SortUnitByType(typeId).Count)
            {
                if (isFirstBuild) { base.In(); }
                scroll_scrollRect.verticalNormalizedPosition = 1f;
            }
        }
    }

    private void OnBack() { SetUnit(); }
    /// <summary>
    /// Handles a click on a unit slot; what happens depends on the mode set in SetInfo.
    /// </summary>
    public void OneSlotOnClickFunction(int id)
    {
        if (select_type == ENUM.SelectType.Leader) //隊長
        {
            if (int.Parse(leaderId) != id)
            {
                // Both slots get the new id: the old leader's slot sees it is no longer leader,
                // and the new one sees it is. leaderId is only saved in SetUnit.
                listRoot_obj.transform.Find(leaderId).GetComponent<Unit_OneSlot>().SetLeader(id.ToString()); //卸下前一個角色的隊長狀態
                listRoot_obj.transform.Find(id.ToString()).GetComponent<Unit_OneSlot>().SetLeader(id.ToString()); //替換新角色的隊長狀態
                leaderId = id.ToString();
            }
        }
        else if (select_type == ENUM.SelectType.Explore) //探索
        {
            // Units already out exploring are ignored.
            if (!CheckIsExploring(id))
            {
                SetUnitInParty(id);
                ResetParty();
                memberCount = CheckPartyMemberCount();
                SetMemberCount();
                listRoot_obj.transform.Find(id.ToString()).GetComponent<Unit_OneSlot>().SetExploreUnit(id.ToString());
            }
        }
        else if (select_type == ENUM.SelectType.SPParty || select_type == ENUM.SelectType.PvP || select_type == ENUM.SelectType.Cave || select_type == ENUM.SelectType.GuildBattle)
        {
            SetUnitInParty(id);
            ResetParty();
            // Writes the compacted array back so party_data, the change check and the power total
            // all see the edit.
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[nowPartyIndex.ToString()] = partyList;
            // Redraws the party page and refreshes the member count, the slot markers and the
            // power.
            SetParty(nowPartyIndex);
            listRoot_obj.transform.Find(id.ToString()).GetComponent<Unit_OneSlot>().SetPartyUnit();
        }
        else if (select_type == ENUM.SelectType.PvPDef)
        {
            SetUnitInParty(id);
            ResetParty();
            // The defense team is always stored under key "6", which also sets it apart from
            // tempDefPartyList for SetUnit.
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data["6"] = partyList;
            SetParty(6);
            listRoot_obj.transform.Find(id.ToString()).GetComponent<Unit_OneSlot>().SetPartyUnit();
        }
    }
}
