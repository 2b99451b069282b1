/*
 * Fills the item detail view for one reward: its name and first description looked up by the
 * reward id, plus an icon slot given the same reward entry.
 */
using UnityEngine;
using UnityEngine.UI;

using ElneRo;
using APIClass;

public class GachaItem : MonoBehaviour
{
    public Text name_Text;
    public Text description_Text;
    public Gacha_OneSlot item_icon;

    public void SetInfo(Gacha_List.Reward_List info)
    {
        name_Text.text = MonoBehaviourSingleton<DataManager>.Instance.GetItemName(info.id);
        description_Text.text =  Localization.GetString((MonoBehaviourSingleton<DataManager>.Instance.GetItemData(info.id).description_1));
        item_icon.GetComponent<Gacha_OneSlot>().SetGachaOneSlotInfo(info);
    } 
}
