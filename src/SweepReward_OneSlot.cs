/*
 * Shows one entry of a sweep result. SetRewardInfo fills the title and the gold and exp texts from
 * the slot's own entry in the cached Dungeon_Sweep reply, reading dungeon_loot or, for a bonus
 * slot, bonus_loot. ShowItemAnimation then spawns pooled item slots one by one from the chosen
 * loot array and adds item rewards to the player's inventory. When it is done, it asks the sweep
 * result popup to ShowNext. Reset returns the spawned items to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using System.Collections;
using System.Collections.Generic;

public class SweepReward_OneSlot : MonoBehaviour, IReset
{
    public GameObject itemOneSlot_obj;

    public Text title_text;
    public Text exp_text;
    public Text gold_text;

    private readonly string ITEM_TAG = "ITEM_TAG";

    private List<GameObject> itemList = new List<GameObject>();

    /// <summary>
    /// Set in SetRewardInfo. It decides both the title and which loot array ShowItemAnimation
    /// reads, so SetRewardInfo must run first.
    /// </summary>
    private bool isBonus = false;

    public void SetRewardInfo(int index, int _difficult, bool _isBonus)
    {
        // Clears the items left from an earlier use of this pooled slot before the texts are
        // rewritten.
        PoolManager.Instance.DespawnList(ITEM_TAG, itemList);

        isBonus = _isBonus;

        gold_text.text = "+ 0";
        exp_text.text = "+ 0";
        // Numbered slots show index + 1, so index 0 is titled with 1.
        title_text.text = (isBonus) ? Localization.GetString("010000042") : Localization.GetString("010000066", index + 1);

        if (!isBonus)
        {
            // Reward type 3 fills the gold text and type 4 the exp text. Any other type leaves
            // both at "+ 0".
            if (GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[index].reward_type == 3)
            {
                gold_text.text = "+ " + GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[index].quantity;
            }
            else if (GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[index].reward_type == 4)
            {
                exp_text.text = "+ " + GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[index].quantity;
            }
        }
        else
        {
            if (GameAPI.Instance.GetDungeon_Sweep().bonus_loot[index].reward_type == 3)
            {
                gold_text.text = "+ " + GameAPI.Instance.GetDungeon_Sweep().bonus_loot[index].quantity;
            }
            else if (GameAPI.Instance.GetDungeon_Sweep().bonus_loot[index].reward_type == 4)
            {
                exp_text.text = "+ " + GameAPI.Instance.GetDungeon_Sweep().bonus_loot[index].quantity;
            }
        }
    }

    public void ShowItemAnimation()
    {
        if (!isBonus)
            StartCoroutine(CreateDungeonReward());
        else
            StartCoroutine(CreateBonusReward());
    }

    IEnumerator CreateDungeonReward()
    {
        for (int i = 0; i < GameAPI.Instance.GetDungeon_Sweep().dungeon_loot.Length; i++)
        {
            // Walks every entry of dungeon_loot. Type 3 spawns a currency slot. Type 2 spawns an
            // item slot and adds the quantity to the player's items. Other types spawn nothing but
            // still take the 0.25 s wait.
            if (GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].reward_type == 3)
            {
                GameObject item = PoolManager.Instance.SpawnInList(ITEM_TAG, itemOneSlot_obj, itemList);

                item.GetComponent<Item_OneSlot>().SetInfo(GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].reward_id,
                    GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].quantity,
                    ENUM.ItemOneSlotType.Currency, null);

                item.SetActive(true);
            }
            else if (GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].reward_type == 2)
            {
                GameObject item = PoolManager.Instance.SpawnInList(ITEM_TAG, itemOneSlot_obj, itemList);

                item.GetComponent<Item_OneSlot>().SetInfo(GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].reward_id,
                    GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].quantity,
                    ENUM.ItemOneSlotType.Item, null);

                item.SetActive(true);

                // 增加物品數量                
                DataManager.Instance.AddPlayerItem(GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].reward_id, GameAPI.Instance.GetDungeon_Sweep().dungeon_loot[i].quantity);
            }

            // With 4 entries, the reveal takes 1 second before ShowNext is called.
            yield return new WaitForSeconds(0.25f);
        }

        // Reached only after the last wait, once every entry has been handled.
        PanelManager.Instance.GetPopPanelScript<Popup_SPStageSweepResult>(ENUM.PopPanelType.SPStageSweepResult).ShowNext();
    }

    IEnumerator CreateBonusReward()
    {
        // Same steps as CreateDungeonReward, over bonus_loot instead.
        for (int i = 0; i < GameAPI.Instance.GetDungeon_Sweep().bonus_loot.Length; i++)
        {
            if (GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].reward_type == 3)
            {
                GameObject item = PoolManager.Instance.SpawnInList(ITEM_TAG, itemOneSlot_obj, itemList);

                item.GetComponent<Item_OneSlot>().SetInfo(GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].reward_id,
                    GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].quantity,
                    ENUM.ItemOneSlotType.Currency, null);

                item.SetActive(true);
            }
            else if (GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].reward_type == 2)
            {
                GameObject item = PoolManager.Instance.SpawnInList(ITEM_TAG, itemOneSlot_obj, itemList);

                item.GetComponent<Item_OneSlot>().SetInfo(GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].reward_id,
                    GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].quantity,
                    ENUM.ItemOneSlotType.Item, null);

                item.SetActive(true);

                // 增加物品數量
                DataManager.Instance.AddPlayerItem(GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].reward_id, GameAPI.Instance.GetDungeon_Sweep().bonus_loot[i].quantity);
            }

            yield return new WaitForSeconds(0.25f);
        }

        PanelManager.Instance.GetPopPanelScript<Popup_SPStageSweepResult>(ENUM.PopPanelType.SPStageSweepResult).ShowNext();
    }

    /// <summary>
    /// Despawns the spawned item slots. The texts keep their last values until the next
    /// SetRewardInfo.
    /// </summary>
    public void Reset()
    {
        PoolManager.Instance.DespawnList(ITEM_TAG, itemList);
    }
}
