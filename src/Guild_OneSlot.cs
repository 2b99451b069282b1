/*
 * Fills one row of a guild list from a guild record with its name, a "persons / max" count, its
 * level and a state line. SetGuildInfo is the entry point: it builds the table of localization
 * keys once per instance and then picks the state line. That line shows the player's application
 * state when it is Waiting or Refuse, and the guild's join setting otherwise. OnDisable resets
 * colors, outlines and the join-level line, so a reused row drops the highlights of its previous
 * guild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class Guild_OneSlot : MonoBehaviour
{
    APIClass.System_Corps_Query.CorpsList_Data guildData;
    public Text name_text;
    public Text member_text;
    public Text state_text;
    public Text level_text;
    public Text joinLevel_text;

    private int maxGuildMember;
    /// <summary>
    /// Maps enum names and "LevelLimit" to localization keys. KeyListInit fills it only while it is
    /// empty, because Add throws on a key that is already present.
    /// </summary>
    Dictionary<string, string> keyList = new Dictionary<string, string>();
        /// <summary>
        /// Hex strings turned into colors by HexToColor. The original color is what OnDisable
        /// restores.
        /// </summary>
        string textColorOriginal = "3e210d";
        string textColorRed = "ff3000";
        string textColorGreen = "97ee00";

    private void OnDisable()
    {
        joinLevel_text.gameObject.SetActive(false);
        member_text.color = Utility.HexToColor(textColorOriginal);
        member_text.GetComponent<BetterOutline>().enabled = false;
        state_text.color = Utility.HexToColor(textColorOriginal);
        state_text.GetComponent<BetterOutline>().enabled = false;
    }

    public void SetGuildInfo(APIClass.System_Corps_Query.CorpsList_Data data)
    {
        KeyListInit();
        guildData = data;
        maxGuildMember = data.max_persons;

        name_text.text = data.corps_name;
        member_text.text = data.persons + " / " + maxGuildMember;
        level_text.text = data.corps_level.ToString();

        // Only an exact match, e.g. 30 / 30, turns the count red with an outline. In any other
        // case the color is left as it is until OnDisable resets it.
        if (data.persons == maxGuildMember)
        {
            member_text.color = Utility.HexToColor(textColorRed);
            member_text.GetComponent<BetterOutline>().enabled = true;
        }

        SetState();
    }

    private void SetState()
    {
        // Null, Joined and Leave fall back to the join setting text, Waiting shows green and
        // Refuse shows red, both with an outline.
        switch(GetStateType())
        {
            case ENUM.GuildState.Null:
            case ENUM.GuildState.Joined:
            case ENUM.GuildState.Leave:
                SetGuildType();
                break;
            case ENUM.GuildState.Waiting:
                SetStateText(keyList[ENUM.GuildState.Waiting.ToString()], textColorGreen);
                break;
            case ENUM.GuildState.Refuse:
                SetStateText(keyList[ENUM.GuildState.Refuse.ToString()], textColorRed);
                break;
        }
    }

    private void SetGuildType()
    {
        // The setting's enum name is the dictionary key. For CanJoin the level-limit line is also
        // shown.
        state_text.text = Localization.GetString(keyList[GetGuildSetting().ToString()]);

        if (GetGuildSetting() == ENUM.GuildSetting.CanJoin)
        {
            joinLevel_text.gameObject.SetActive(true);
            // level_limit is passed as the format argument of the level-limit string.
            joinLevel_text.text = Localization.GetString(keyList["LevelLimit"], guildData.level_limit);
        }
        else
        {
            joinLevel_text.gameObject.SetActive(false);
        }
    }

    private void SetStateText(string txtKey, string color)
    {
        state_text.text = Localization.GetString(txtKey);
        state_text.color = Utility.HexToColor(color);
        state_text.GetComponent<BetterOutline>().enabled = true;
    }

    public void SetSelect(GameObject effect_obj)
    {
        // Moves the shared selection effect under this row, centers it, resets its scale and puts
        // it at sibling index 0 so it draws behind the row's other children.
        effect_obj.transform.SetParent(transform);
        effect_obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
        effect_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect_obj.transform.SetSiblingIndex(0);
    }

    private ENUM.GuildSetting GetGuildSetting()
    {
        // Enum.Parse accepts the number as text, so corps_type is mapped to the enum by its
        // numeric value, the same way application_type is mapped below.
        return (ENUM.GuildSetting)System.Enum.Parse(typeof(ENUM.GuildSetting), guildData.corps_type.ToString());
    }

    private ENUM.GuildState GetStateType()
    {
        return (ENUM.GuildState)System.Enum.Parse(typeof(ENUM.GuildState), guildData.application_type.ToString());
    }

    private void KeyListInit()
    {
        if(keyList.Count <= 0)
        {
            keyList.Add(ENUM.GuildSetting.CanJoin.ToString(),    "024000010");
            keyList.Add(ENUM.GuildSetting.Free.ToString(),       "024000011");
            keyList.Add(ENUM.GuildSetting.CanNotJoin.ToString(), "024000005");
            keyList.Add("LevelLimit",                            "024000006");
            keyList.Add(ENUM.GuildState.Waiting.ToString(),      "024000018");
            keyList.Add(ENUM.GuildState.Refuse.ToString(),       "024000095");
        }
    }
}
