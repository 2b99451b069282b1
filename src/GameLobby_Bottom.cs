/*
 * Runs the lobby's bottom menu bar: it wires eight buttons to one click handler, tints the
 * level-gated buttons, and lights red-dot hints on the guardian, member, bag, practice and mail
 * buttons. In loads the master tables into fields and registers them in resetList, and Out hands
 * that list back to ResetMasterData, so every check here must run between those two calls. OnIn
 * and OnFocus re-run the gating and red-dot checks, reading live player state from GameAPI and
 * DataManager. A single flag, toggled by ShowMenu, tracks whether the menu is collapsed, and
 * SetInfo and the menu button both go through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NPDefine;
using NPFunction;
using ElneRo;
using NPUIControls;
using ENUM;

public class GameLobby_Bottom : GamePanel {
    public Animation menu_animation;
    public GameObject menu_btn;
    public GameObject guild_btn;
    public GameObject practice_btn;
    public GameObject practiceRed_obj;
    public GameObject box_btn;
    public GameObject member_btn;
    public GameObject memberRed_obj;
    public GameObject party_btn;
    public GameObject patronsaint_btn;
    public GameObject patronsaintRed_obj;
    public GameObject email_btn;
    /// <summary>
    /// Plays a fly clip while any mail has state 0, and a sleep clip otherwise.
    /// </summary>
    public Animation email_bird_animation;
    public MasterClass.Event_Data master_Event;

    /// <summary>
    /// First member of the active party, set only by the party button; until then it is 0 when
    /// passed on by the member button.
    /// </summary>
    private int char_id;
    /// <summary>
    /// True after the close clip has played; ShowMenu flips it, and In resets it to false without
    /// playing a clip.
    /// </summary>
    public bool isClose;
    /// <summary>
    /// Guardian level rows keyed by level as a string; checkGuardian reads the row for the next
    /// level, or for the current one at the cap.
    /// </summary>
    Dictionary<string, MasterClass.Guardian_Lv_Data> m_GuardianLVData;

    public Dictionary<string, MasterClass.UI_Activate_Data> master_UIActivate;
    public MasterClass.Game_Settings_Table_Data master_GameSettingTable;
    public Dictionary<string, MasterClass.Equip_Quality_Data> master_EquipQuality;
    public Dictionary<string, MasterClass.Equip_Rarity_Data> master_EquipRarity;
    public Dictionary<string, MasterClass.Equip_Level_Data> master_EquipLevel;
    public Dictionary<string, MasterClass.Char_Quality_Data> master_CharQuality;
    public Dictionary<string, MasterClass.Char_Intimacy_Data> master_CharIntimacy;
    public Dictionary<string, MasterClass.Char_Rarity_Data> master_CharRarity;
    public Dictionary<string, MasterClass.Skill_Level_Data> master_SkillLv;
    public Dictionary<string, MasterClass.Equip_Data> master_Equip;
    public Dictionary<string, MasterClass.Skill_Data> master_Skill;
    public Dictionary<string, MasterClass.Char_Fate_Data> master_CharFate;
    public Dictionary<string, MasterClass.Fate_Data> master_Fate;
    public Dictionary<string, MasterClass.Char_Skill_Data> master_CharSkill;
    Dictionary<string, MasterClass.Item_Data> master_Item;


    /// <summary>
    /// Collects the tables fetched in In so that Out can release exactly those through
    /// ResetMasterData.
    /// </summary>
    List<MasterData> resetList = new List<MasterData>();

    void Start() {
        // All eight buttons share OnClickFunction, which tells them apart by comparing the clicked
        // GameObject with each field.
        EventListener.Get(menu_btn).onClick = OnClickFunction;
        EventListener.Get(box_btn).onClick = OnClickFunction;
        EventListener.Get(member_btn).onClick = OnClickFunction;
        EventListener.Get(party_btn).onClick = OnClickFunction;
        EventListener.Get(email_btn).onClick = OnClickFunction;
        EventListener.Get(guild_btn).onClick = OnClickFunction;
        EventListener.Get(patronsaint_btn).onClick = OnClickFunction;
        EventListener.Get(practice_btn).onClick = OnClickFunction;
        // Labels are looked up by localization key on a child named Btn_Text; the menu button gets
        // no label.
        guild_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("024000048");
        practice_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("028000001");
        box_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("016000059");
        member_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("024000014");
        party_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("025000006");
        patronsaint_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("016000060");
        email_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("016000061");
    }


    public override void In() {
        // Each table is fetched with resetList, so the same list later drives the release in Out;
        // CheckLevelButtonStatus and the red-dot checks below need these fields to be loaded
        // first.
        master_SkillLv = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Skill_Level_Data>>(MasterData.skill_level_data, resetList);
        master_Equip = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Equip_Data>>(MasterData.equip_data, resetList);
        master_CharQuality = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Quality_Data>>(MasterData.char_quality_data, resetList);
        master_GameSettingTable = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(MasterData.game_settings_table_data, resetList);
        master_UIActivate = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(MasterData.ui_activate_data, resetList);
        m_GuardianLVData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Guardian_Lv_Data>>(MasterData.guardian_lv_data, resetList);
        master_EquipRarity = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Equip_Rarity_Data>>(MasterData.equip_rarity_data, resetList);
        master_EquipQuality = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Equip_Quality_Data>>(MasterData.equip_quality_data, resetList);
        master_Event = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<MasterClass.Event_Data>(MasterData.event_data, resetList);
        master_CharIntimacy = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Intimacy_Data>>(MasterData.char_intimacy_data, resetList);
        master_CharRarity = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Rarity_Data>>(MasterData.char_rarity_data, resetList);
        master_EquipLevel = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Equip_Level_Data>>(MasterData.equip_level_data, resetList);
        master_Skill = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Skill_Data>>(MasterData.skill_data, resetList);
        master_CharFate = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Fate_Data>>(MasterData.char_fate_data, resetList);
        master_Fate = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Fate_Data>>(MasterData.fate_data, resetList);
        master_CharSkill = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Skill_Data>>(MasterData.char_skill_data, resetList);
        master_Item = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(MasterData.item_data, resetList);

        isClose = false;
        // Keys 1, 2 and 4 of the UI activation table gate the guild, guardian and practice
        // buttons, the same keys OnClickFunction checks.
        CheckLevelButtonStatus("1", guild_btn);
        CheckLevelButtonStatus("2", patronsaint_btn);
        CheckLevelButtonStatus("4", practice_btn);
        // Sends a mail list request; the bird clip changes only when the callback reports success.
        CheckEmailBirdAnimation();
        CheckBagRedPoint();
        base.In();
    }

    protected override void OnOut() {
        // Hides the practice dot on leaving, so it stays off until SetPracticeBtnRedPoint is
        // called again.
        practiceRed_obj.SetActive(false);
    }

    public override void Out(UnityEngine.Events.UnityAction action) {
        // Releases the tables loaded in In before the base class runs the exit action.
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void SetInfo(params object[] _data) {
        // A true first argument collapses the menu; a false one leaves it as it is.
        if (Utility.LoadBool(_data[0])) {
            CloseUI();
        }
    }

    void CloseUI() {
        // Only acts while the menu is open, so a repeated close request cannot reopen it through
        // the toggle.
        if (!isClose) {
            ShowMenu();
        }
    }

    void SetBtnText(GameObject btn_obj, string _text) {
        btn_obj.GetComponentInChildren<Text>().text = _text;
    }

    void SetBtnColor(GameObject btn, Color color) {
        btn.GetComponentInChildren<Text>().color = color;
        btn.GetComponentInChildren<Image>().color = color;
    }

    void ShowMenu() {
        // Picks the clip from the state before the flip: with isClose false it plays MenuClose and
        // then records the menu as closed.
        var anim = isClose ? "MenuOpen" : "MenuClose";
        isClose = !isClose;
        // StopAll cuts any running clip, and OnClickFunction ignores clicks while this animation
        // plays.
        menu_animation.Play(anim, PlayMode.StopAll);
    }

    /// <summary>
    /// Same refresh as OnFocus except the bag dot; neither re-runs the mail request.
    /// </summary>
    protected override void OnIn() {
        CheckLevelButtonStatus("1", guild_btn);
        CheckLevelButtonStatus("2", patronsaint_btn);
        patronsaintRed_obj.SetActive(checkGuardian());
        CheckLevelButtonStatus("4", practice_btn);
        SetMemberBtnRedPoint(checkAllUnitRed());
    }

    public override void OnFocus() {
        CheckLevelButtonStatus("1", guild_btn);
        CheckLevelButtonStatus("2", patronsaint_btn);
        patronsaintRed_obj.SetActive(checkGuardian());
        CheckLevelButtonStatus("4", practice_btn);
        SetMemberBtnRedPoint(checkAllUnitRed());
        CheckBagRedPoint();
    }

    /// <summary>
    /// Returns true as soon as one guardian can be unlocked or levelled up, and false when the
    /// player is below the guardian unlock level or no guardian qualifies.
    /// </summary>
    private bool checkGuardian() {
        bool redPoint = false;
        if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= master_UIActivate["2"].act_lv) {
            foreach (string guardian in ElneRo.MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data.Keys) {
                MasterClass.Guardian_Lv_Data data = new MasterClass.Guardian_Lv_Data();
                // Clamps the row lookup at the cap: with guardian_level_max 50, a guardian at
                // level 50 reads row 50, while one at level 10 reads row 11.
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data[guardian].guardian_lv + 1 > master_GameSettingTable.guardian_level_max) {
                    data = m_GuardianLVData[(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data[guardian].guardian_lv).ToString()];
                } else {
                    data = m_GuardianLVData[(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data[guardian].guardian_lv + 1).ToString()];
                }
                // A locked guardian that the server marks as unlockable lights the dot without any
                // cost check.
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data[guardian].guardian_unlock == 0 && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data[guardian].guardian_can_unlock == 1) {
                    redPoint = true;
                    break;
                } else if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data[guardian].guardian_unlock == 1 && MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("glv_improver_1") >= data.material_1 && MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("glv_improver_2") >= data.material_2 && MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("glv_improver_3") >= data.material_3 && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= data.cost_gold) {
                    redPoint = true;
                    break;
                }
            }
        }

        return redPoint;
    }

    void OnClickFunction(GameObject btn) {
        // Clicks during the open or close clip are dropped so the flag and the clip cannot drift
        // apart.
        if (menu_animation.isPlaying) {
            return;
        }
        if (btn == menu_btn) {
            ShowMenu();
        } else if (btn == guild_btn) {
            if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= master_UIActivate["1"].act_lv) {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
                // Players without a guild name see the guild list popup, while members go straight
                // to the guild panel.
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.guild_name == string.Empty)
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(PopPanelType.ALLGuildList);
                else
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.GuildIsland);
            } else {
                // Locked features stay clickable; the toast formats the required level from the
                // same activation row.
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("015000059", master_UIActivate["1"].act_lv), 1f);
            }
        } else if (btn == practice_btn) {
            if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= master_UIActivate["4"].act_lv) {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.PracticeMenu);
            } else {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("015000059", master_UIActivate["4"].act_lv), 1f);
            }
        } else if (btn == box_btn) {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.Bag);
        } else if (btn == member_btn) {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // Passes char_id as a string, while the party button passes it as an int.
            MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(GamePanelType.PartyUnitSelect, PanelType.Main, char_id.ToString());
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.PartyUnitSelect);
        } else if (btn == party_btn) {
            var _party = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party();
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            // party_data is keyed by the active party number as a string, and its first entry
            // becomes char_id.
            char_id = _party.party_data[_party.use_party.ToString()][0];
            MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(GamePanelType.Party, PanelType.Main, char_id, _party.use_party);
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.Party);
        } else if (btn == patronsaint_btn) {
            if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= master_UIActivate["2"].act_lv) {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.Guardian);
            } else {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("015000059", master_UIActivate["2"].act_lv), 1f);
            }
        } else if (btn == email_btn) {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bi");
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(GamePanelType.Mail);
        }
    }

    /// <summary>
    /// Only tints the button, white once the player level reaches act_lv and gray below it; it does
    /// not disable clicks.
    /// </summary>
    void CheckLevelButtonStatus(string key, GameObject btn) {
        if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= master_UIActivate[key].act_lv) {
            btn.transform.SetColor(Color.white);
        } else {
            btn.transform.SetColor(Color.gray);
        }
    }

    void CheckEmailBirdAnimation() {
        // The callback runs after the request completes; on failure the bird keeps its current
        // clip.
        MonoBehaviourSingleton<GameAPI>.Instance.Mail_List((isSuccess, errorCode, userData) => {
            if (isSuccess) {
                foreach (string key in MonoBehaviourSingleton<GameAPI>.Instance.GetMail_List().mail_list_data.Keys) {
                    APIClass.Mail_List.Mail_List_Data data = MonoBehaviourSingleton<GameAPI>.Instance.GetMail_List().mail_list_data[key];
                    // The first mail with state 0 starts the flying clip and ends the scan; if
                    // none is found the sleep clip plays.
                    if (data.state == 0) {
                        email_bird_animation.Play("GameLobbyBird_Fly");
                        return;
                    }
                }
                email_bird_animation.Play("GameLobbyBird_sleep");
            }
        });
    }
    /// <summary>
    /// The caller decides whether a dot is due, but it only shows once the LobbyPractice activation
    /// level is met.
    /// </summary>
    public void SetPracticeBtnRedPoint(bool showRedPoint) {
        if (MonoBehaviourSingleton<GameManager>.Instance.UIAchieveActiveLv(UI_ACTIVE_TYPE.LobbyPractice)) {
            practiceRed_obj.SetActive(showRedPoint);
        } else {
            practiceRed_obj.SetActive(false);
        }
    }

    public void SetMemberBtnRedPoint(bool showRedPoint) {
        memberRed_obj.SetActive(showRedPoint);
    }

    /// <summary>
    /// Stops at the first unit with any available upgrade, so the member dot means at least one
    /// unit has one.
    /// </summary>
    private bool checkAllUnitRed() {
        foreach (string unit_ID in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data.Keys) {
            if (checkNormalRedPoint(unit_ID)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs the checks in order (level, quality, rarity, skills, each of the six equipment slots,
    /// intimacy, collection rewards) and returns true at the first one the player can act on.
    /// </summary>
    private bool checkNormalRedPoint(string unit_ID) {
        // 一般等級
        int unit_lv = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].lv;
        // Levelling needs the unit below both the character cap and the player level, and any one
        // of the six exp items owned.
        if (unit_lv < master_GameSettingTable.char_level_max && unit_lv < MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level) {
            if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("exp_water_01") > 0 ||
                MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("exp_water_02") > 0 ||
                MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("exp_water_03") > 0 ||
                MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("exp_water_04") > 0 ||
                MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("exp_water_05") > 0 ||
                MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("exp_water_06") > 0) {
                return true;
            }
        }

        // 一般品質
        int unit_quality = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].quality_lv;
        // Reads the row for the next quality level before comparing with char_quality_max.
        MasterClass.Char_Quality_Data qualityData = master_CharQuality[(unit_quality + 1).ToString()];
        // Copies the row's material names in key order into three slots, which the condition below
        // reads by position, so the row is expected to list three materials.
        string[] strMaterialArray = new string[3];
        var index = 0;
        foreach (string itemName in qualityData.material.Keys) {
            strMaterialArray[index] = itemName;
            index++;
        }

        // Quality up needs the unit below the cap, at or above the row's level limit, and enough
        // gold, breath and each of the three materials.
        if (unit_quality < master_GameSettingTable.char_quality_max && 
            unit_lv >= qualityData.lv_limit && 
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= qualityData.gold_cost && 
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("breath") >= qualityData.breath_cost && 
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(strMaterialArray[0]) >= qualityData.material[strMaterialArray[0]] &&
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(strMaterialArray[1]) >= qualityData.material[strMaterialArray[1]] &&
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(strMaterialArray[2]) >= qualityData.material[strMaterialArray[2]]) {
            return true;
        }

        // 一般稀有度
        int unit_rarity = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].star_lv;
        MasterClass.Char_Rarity_Data rarityData = master_CharRarity[(unit_rarity + 1).ToString()];

        // Rarity up spends this unit's own fragment item, named frag_ followed by the unit key.
        string fragItemId = "frag_" + unit_ID;

        if (unit_rarity < master_GameSettingTable.char_rarity_max &&
            unit_quality >= rarityData.quality_limit &&
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(fragItemId) >= rarityData.frag_cost &&
            MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= rarityData.gold_cost) {
            return true;
        }

        // 技能
        if(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.skill_point >0)
        {
            for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.GetCharacterSkill(unit_ID).Length; i++)
            {
                int skillGoldCost = 0;
                // The gold field is chosen by skill index: skill 2 at level 3 reads gold_cost_sk2
                // from row 4; an index above 4 leaves the cost at 0.
                switch (i)
                {
                case 0:
                        skillGoldCost = master_SkillLv[(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] + 1).ToString()].gold_cost_sk0;
                        break;
                case 1:
                        skillGoldCost = master_SkillLv[(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] + 1).ToString()].gold_cost_sk1;
                        break;
                case 2:
                        skillGoldCost = master_SkillLv[(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] + 1).ToString()].gold_cost_sk2;
                        break;
                case 3:
                        skillGoldCost = master_SkillLv[(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] + 1).ToString()].gold_cost_sk3;
                        break;
                case 4:
                        skillGoldCost = master_SkillLv[(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] + 1).ToString()].gold_cost_sk4;
                        break;
                }
                // A skill counts only if it is not at level 0, is below char_level_max and below
                // the unit level, and its gold cost is covered.
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] < master_GameSettingTable.char_level_max && 
                    MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] != 0 && 
                    MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].skill_info[i] < unit_lv && 
                    MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= skillGoldCost) {
                    return true;
                }
            }
        }


        // Each slot entry is read as level at index 0, quality at 1 and rarity at 2; the loop
        // expects six slots.
        int[][] tempEquipInfo = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_ID].equip_info;
        for (int i = 0; i < 6; i++) {
            // 裝備等級
            if (tempEquipInfo[i][0] < master_GameSettingTable.equip_level_max) {
                // Equipment level is capped by quality: quality 1 allows 10, quality 3 allows 10 +
                // 2 × 5 = 20; it must also stay under the quality row's max_lv.
                int level = 10 + ((tempEquipInfo[i][1] - 1) * 5);
                if (tempEquipInfo[i][0] < level && tempEquipInfo[i][0] < master_EquipQuality[tempEquipInfo[i][1].ToString()].max_lv) {
                    // Slots 0 to 3 level up with gold priced by the current level's row; slot 4
                    // uses token exp items once activation key 10 is met, and slot 5 seal exp
                    // items once key 11 is met.
                    if (i < 4) {
                        if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= master_EquipLevel[tempEquipInfo[i][0].ToString()].gold_cost) {
                            return true;
                        }
                    } else if (i == 4 && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= master_UIActivate["10"].act_lv) {
                        if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("token_exp_01") > 0 ||
                        MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("token_exp_02") > 0 ||
                        MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("token_exp_03") > 0 ||
                        MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("token_exp_04") > 0) {
                            return true;
                        }
                    } else if (i == 5 && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= master_UIActivate["11"].act_lv) {
                        if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("seal_exp_01") > 0 ||
                        MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("seal_exp_02") > 0 ||
                        MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("seal_exp_03") > 0 ||
                        MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("seal_exp_04") > 0) {
                            return true;
                        }
                    }
                }
            }

            // 裝備品質
            MasterClass.Equip_Quality_Data quaData = master_EquipQuality[(tempEquipInfo[i][1] + 1).ToString()];
            string[] strEquipMaterialArray = new string[2];
            var strItemCount = 0;
            foreach (string strItem in quaData.materials.Keys) {
                strEquipMaterialArray[strItemCount] = strItem;
                strItemCount++;
            }

            // Only an item below equip_quality_max can rise in quality.
            if (tempEquipInfo[i][1] < master_GameSettingTable.equip_quality_max) {
                // The unit level must reach the next quality row's max_lv, and both materials must
                // be owned in the listed amounts.
                if (unit_lv >= master_EquipQuality[(tempEquipInfo[i][1] + 1).ToString()].max_lv &&
                MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(strEquipMaterialArray[0]) >= quaData.materials[strEquipMaterialArray[0]] &&
                MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(strEquipMaterialArray[1]) >= quaData.materials[strEquipMaterialArray[1]]) {
                    if (i >= 4) {
                        if (i == 4) {
                            // Slot 4 costs honor_gold and slot 5 honor_silver, both compared with
                            // the player's honor_gold balance, plus gold_consumpt; slots 0 to 3
                            // cost gold only.
                            if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.honor_gold >= quaData.honor_gold && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= quaData.gold_consumpt) {
                                return true;
                            }
                        } else if (i == 5 && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.honor_gold >= quaData.honor_silver && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= quaData.gold_consumpt) {
                            return true;
                        }
                    } else if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold >= quaData.gold_consumpt) {
                        return true;
                    }
                }
            }

            // 裝備稀有度
            MasterClass.Equip_Rarity_Data rarData = master_EquipRarity[(tempEquipInfo[i][2] + 1).ToString()];
            MasterClass.Equip_Data equData = master_Equip[MonoBehaviourSingleton<DataManager>.Instance.GetEquipName(unit_ID, (EquipType)i, tempEquipInfo[i][2])];
            // Every slot needs rarity stones; slot 0 also needs its rarity material at the w cost,
            // slots 4 and 5 at the ts cost, and slots 1 to 3 need nothing more.
            if (tempEquipInfo[i][2] < master_GameSettingTable.equip_rarity_max &&
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem("rarity_stone") >= rarData.stone_cost) {
                if (i == 0) {
                    if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(equData.rarity_material) >= rarData.w_material_cost) {
                        return true;
                    }
                } else if (i == 4) {
                    if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(equData.rarity_material) >= rarData.ts_material_cost) {
                        return true;
                    }
                } else if (i == 5) {
                    if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(equData.rarity_material) >= rarData.ts_material_cost) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }

        //個人親密度
        MasterClass.Char_Intimacy_Data chaData = master_CharIntimacy[unit_ID];
        if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(chaData.material_list[0]) > 0 ||
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(chaData.material_list[1]) > 0 ||
            MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(chaData.material_list[2]) > 0) {
            if (master_UIActivate["21"].act_lv <= MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level) {
                return true;
            }
        }

        //角色圖鑑獎勵
        List<string> rewardList = new List<string>();

        // When the received-reward list is null the whole collection check is skipped.
        if (MonoBehaviourSingleton<GameAPI>.Instance.Get_System_Collect_Info().collect_reward_receive != null) {
            foreach (string reward in MonoBehaviourSingleton<GameAPI>.Instance.Get_System_Collect_Info().collect_reward_receive) {
                rewardList.Add(reward);
            }

            // illstration
            foreach (string key in master_Event.illustration.Keys) {
                // An illustration lights the dot if its reward has not been received and its unit
                // set is complete.
                if (!rewardList.Contains(key) && MonoBehaviourSingleton<DataManager>.Instance.CheckCollectionComplete(master_Event.illustration[key].unit_array)) {
                    return true;
                }
            }
        }

        return false;
    }

    void CheckBagRedPoint() {
        // The bag dot is a child named RedPoint, shown when GameManager reports a usable item.
        box_btn.transform.Find("RedPoint").gameObject.SetActive(MonoBehaviourSingleton<GameManager>.Instance.PlayerHaveItemCouldUse());
    }
}
