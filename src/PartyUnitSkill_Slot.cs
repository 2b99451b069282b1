/*
 * Fills one skill slot of a party unit's UI from the character's skill list and keeps that skill's
 * id and level for later queries. SetInfo looks up the skill id at the given index, takes the
 * level from the player's data only when the unit is owned, and from that level sets the icon
 * tint, lock overlay and labels. GetSkillLv and GetSkillData read the values SetInfo stored, so
 * SetInfo must run first; before it, skill is null and the dictionary lookup throws.
 */
using System.Collections.Generic;
using MasterClass;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class PartyUnitSkill_Slot : MonoBehaviour
{
    public GameObject lock_obj;
    public Image skillIcon_Image;
    public Text lv_text;
    public Text name_text;

    private int skillLv = 0;
    private string skill;

    public void SetInfo(string id, int index)
    {
        Dictionary<string, Skill_Data> skillDic = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Skill_Data>>(ENUM.MasterData.skill_data);

        skill = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterSkill(id)[index];
        string skillName = string.Empty;
        // Unowned units always get level 0; owned units report their stored level for this skill
        // index.
        skillLv = MonoBehaviourSingleton<DataManager>.Instance.CheckHaveUnit(id) ? MonoBehaviourSingleton<DataManager>.Instance.GetCharacterSkillLevel(id, index) : 0;
        bool isLock = skillLv == 0 ? true : false;
        // The name comes from DataManager.GetSkillData, while the icon below comes from the master
        // skill dictionary; both are keyed by the same skill id.
        skillName = Localization.GetString(MonoBehaviourSingleton<DataManager>.Instance.GetSkillData(skill).name);
        // Graying to half brightness applies only to an owned unit whose skill is still level 0;
        // an unowned unit keeps a white icon.
        skillIcon_Image.color = MonoBehaviourSingleton<DataManager>.Instance.CheckHaveUnit(id) && isLock ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
        skillIcon_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(skillDic[skill].skill_icon);
        lv_text.text = Localization.GetString("033000004") + skillLv;
        name_text.text = skillName;
        lock_obj.SetActive(MonoBehaviourSingleton<DataManager>.Instance.CheckHaveUnit(id) && isLock);
        // The level label is shown only for owned units, so the "0" level of an unowned unit is
        // never displayed.
        lv_text.gameObject.SetActive(MonoBehaviourSingleton<DataManager>.Instance.CheckHaveUnit(id));
    }

    public int GetSkillLv()
    {
        return skillLv;
    }

    public Skill_Data GetSkillData()
    {
        Dictionary<string, Skill_Data> skillDic = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Skill_Data>>(ENUM.MasterData.skill_data);
        return skillDic[skill];
    }
}
