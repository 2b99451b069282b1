/*
 * Fills a cave stage's reward panel from the giftbox reward master data. Each fixed reward stored
 * under "cave_reward_" plus the stage number gets a pooled Item_OneSlot. The first entry under the
 * same key with "_1" appended goes into the single random-reward slot. Earlier items are despawned
 * before each fill and again on Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class RewardListControl : MonoBehaviour, IReset
{

    public Text title_Text;
    public Text tipMust_Text;
    public Text tipRandom_Text;
    public GameObject item_Obj;
    const string REWARDLISTITEM = "rewardItemList";
    public GameObject ranItem_Obj;
    List<GameObject> rewardItemList = new List<GameObject>();
    Dictionary<string, MasterClass.Reward_Data> master_giftboxReward;
    /// <summary>
    /// Stage 5, for example, reads "cave_reward_5" for the fixed rewards and "cave_reward_5_1" for
    /// the random one; a missing key throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public const string caveKey = "cave_reward_";

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Reset()
    {
        PoolManager.Instance.DespawnList(REWARDLISTITEM, rewardItemList);
    }

    public void SetRewardInfo(int stage)
    {
        // Fetched from MasterDataManager again on every call.
        master_giftboxReward = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Reward_Data>>(ENUM.MasterData.giftbox_reward_data);
        title_Text.text = Localization.GetString("031000008", stage);
        tipMust_Text.text = Localization.GetString("031000037");
        tipRandom_Text.text = Localization.GetString("031000038");
        // Clears items from a previous stage so that repeated calls do not stack entries.
        PoolManager.Instance.DespawnList(REWARDLISTITEM, rewardItemList);
        for (int i = 0; i < master_giftboxReward[caveKey + stage].reward_list.Length; i ++)
        {
            MasterClass.Reward_Data.Reward_List_Data reward_Data = master_giftboxReward[caveKey + stage].reward_list[i];
            GameObject newItemObj = PoolManager.Instance.SpawnInList(REWARDLISTITEM,item_Obj,rewardItemList);
            // A type 2 reward whose item type is 6 or 4 also passes the reward level; other type 2
            // items and type 3 rewards are set without it. A slot of any other type is still
            // activated, without a SetInfo call.
            if (reward_Data.type == 2)
            {
                if (DataManager.Instance.GetItemType(reward_Data.item_id) == 6 || DataManager.Instance.GetItemType(reward_Data.item_id) == 4)
                {
                    newItemObj.GetComponent<Item_OneSlot>().SetInfo(reward_Data.item_id, reward_Data.count,reward_Data.lv, (ENUM.ItemOneSlotType)reward_Data.type).EnableLongPressShowItemDetail();
                }
                else
                {
                    newItemObj.GetComponent<Item_OneSlot>().SetInfo(reward_Data.item_id, reward_Data.count,(ENUM.ItemOneSlotType)reward_Data.type).EnableLongPressShowItemDetail();
                }
                
            }
            else if (reward_Data.type == 3)
            {
                newItemObj.GetComponent<Item_OneSlot>().SetInfo(reward_Data.item_id, reward_Data.count, (ENUM.ItemOneSlotType)reward_Data.type).EnableLongPressShowItemDetail();
            }
            newItemObj.SetActive(true);
        }

        // Only the first entry of the random list is shown, using the same type rules as the fixed
        // list.
        MasterClass.Reward_Data.Reward_List_Data randomReward = master_giftboxReward[caveKey + stage + "_1"].reward_list[0];
        if (randomReward.type == 2)
        {
            if (DataManager.Instance.GetItemType(randomReward.item_id) == 6 || DataManager.Instance.GetItemType(randomReward.item_id) == 4)
            {
                ranItem_Obj.GetComponent<Item_OneSlot>().SetInfo(randomReward.item_id, randomReward.count, randomReward.lv, (ENUM.ItemOneSlotType)randomReward.type).EnableLongPressShowItemDetail();
            }
            else
            {
                ranItem_Obj.GetComponent<Item_OneSlot>().SetInfo(randomReward.item_id, randomReward.count, (ENUM.ItemOneSlotType)randomReward.type).EnableLongPressShowItemDetail();
            }
        }
        else if (randomReward.type == 3)
        {
            ranItem_Obj.GetComponent<Item_OneSlot>().SetInfo(randomReward.item_id, randomReward.count, (ENUM.ItemOneSlotType)randomReward.type).EnableLongPressShowItemDetail();
        }
        ranItem_Obj.SetActive(true);
    }
}
