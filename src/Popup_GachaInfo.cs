/*
 * Popup listing gacha rewards, filtered by tab. SetInfo stores the reward array. In clears the
 * pooled items and highlights the first tab. OnIn spawns one pooled slot per reward and shows tab
 * 0. Changing the tab activates only the slots of that type, re-sorts them and rebuilds the
 * layout. The scroll view and the slider mirror each other through their change listeners, and the
 * confirm object closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class Popup_GachaInfo : GamePanel
{

    public GameObject[] tab_Objs;
    public GameObject item_Obj;
    public GameObject confirm_Obj;
    public ScrollRect item_ScrollRect;
    public Slider slider;
    public Text title_text;
    private readonly string ITEM_OBJ_TAG = "GACHA_OBJ";
    /// <summary>
    /// Filled only by SetInfo, which must run before OnIn reads its Length.
    /// </summary>
    APIClass.Gacha_List.Reward_List[] m_RewardList;    //獎勵清單

    /// <summary>
    /// Holds the pooled slot objects. Reset, CreateItemsAndSetInfo and OpenItemsWithTargetTab all
    /// work on this list.
    /// </summary>
    private List<GameObject> m_ItemObjList = new List<GameObject>();
    Color m_OnColor = new Color(250f / 255f, 248f / 255f, 217f / 255f); //tier_On
    Color m_OffColor = new Color(216f / 255f, 171f / 255f, 148f / 255f); //tier_Off
    private ENUM.GACHA_TAB_TYPE m_NowTab;

    private void Awake()
    {
        foreach (var item in tab_Objs)
        {
            // Assigning with = replaces any handler already on these objects.
            EventListener.Get(item).onClick = OnClickFunction;
        }

        EventListener.Get(confirm_Obj).onClick = OnClickFunction;

        SetUILocalizationLabel();

        item_ScrollRect.onValueChanged.AddListener(a => {
            ChangeScrollPos();
        });
        slider.onValueChanged.AddListener(a => {
            ChangeSliderPos();
        });
    }

    public void ChangeScrollPos()
    {
        // The slider runs opposite to the scroll position, since verticalNormalizedPosition 1 is
        // the top of the list. A scroll position of 0.25 gives a slider value of 0.75.
        this.slider.value = 1 - this.item_ScrollRect.verticalNormalizedPosition;
    }

    public void ChangeSliderPos()
    {
        // This is the inverse of ChangeScrollPos, so either control moving sets the other to the
        // matching value.
        this.item_ScrollRect.verticalNormalizedPosition = 1 - this.slider.value;
    }

    public override void In()
    {
        // Empties the pool list before the first tab is set, so the popup never shows slots left
        // over from a previous opening.
        Reset();

        tab_Objs[0].GetComponent<Toggle>().isOn = true;
        ChangeButton(tab_Objs[0].GetComponent<Toggle>());

        base.In();
    }

    protected override void OnIn()
    {
        CreateItemsAndSetInfo();
        SetNowTab(0);
    }

    protected override void OnOut()
    {
        Reset();
    }

    public override void SetInfo(params object[] data)
    {
        // The cast succeeds only when the caller passes the reward array itself as the params
        // array; any other array throws InvalidCastException.
        m_RewardList = (APIClass.Gacha_List.Reward_List[])(object)data;
    }

    public void ChangeButton(Toggle obj)
    {
        // Colors the toggle's child Label on or off to match isOn.
        obj.gameObject.GetComponent<Text>("Label").color = obj.isOn ? m_OnColor : m_OffColor;
    }

    public void SetNowTab(int type)
    {
        // The int maps straight onto GACHA_TAB_TYPE, and value 0 means the tab that shows every
        // slot.
        m_NowTab = (ENUM.GACHA_TAB_TYPE)type;
        OpenItemsWithTargetTab(m_NowTab);
    }

    void ChangeTabImage(ENUM.GACHA_TAB_TYPE gachaTabType, bool turnOn = false)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");

        tab_Objs[(int)gachaTabType].GetComponent<Image>("Image").sprite =
            (turnOn ? MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_V_ON_SPRITE_NAME) : MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_V_OFF_SPRITE_NAME));
        tab_Objs[(int)gachaTabType].GetComponent<Image>("Image").SetNativeSize();

        tab_Objs[(int)gachaTabType].GetComponent<Text>("Text").color = turnOn ? m_OnColor : m_OffColor;
    }

    //點tab的作法是把該有的object打開讓他SetActive(true)
    void OpenItemsWithTargetTab(ENUM.GACHA_TAB_TYPE tabType)
    {
        List<GameObject> unlockItems = new List<GameObject>();

        foreach (GameObject item in m_ItemObjList)
        {
            // Tab 0 matches every slot. Any other tab shows only the slots whose Type equals the
            // tab's value.
            if (item.GetComponent<Gacha_OneSlot>().Type == (int)tabType || (int)tabType == 0)
            {
                item.SetActive(true);
                unlockItems.Add(item);
            }
            else
            {
                item.SetActive(false);
            }
        }
        // Only the visible slots are re-sorted, so they take the first sibling positions.
        ReSortBagItem(unlockItems);

        //由於layout的setactive會需要時間 所以需要強制做完所有layout設定
        LayoutRebuilder.ForceRebuildLayoutImmediate(item_ScrollRect.GetComponent<RectTransform>());
        // Scrolls back to the top after each tab change.
        item_ScrollRect.verticalNormalizedPosition = 1.0f;
    }

    private void ReSortBagItem(List<GameObject> itemList)
    {
        Dictionary<int, List<GameObject>> slotsByType = new Dictionary<int, List<GameObject>>();
        // Groups the visible slots by Type and orders each group by Talent, highest first.
        slotsByType = itemList.GroupBy(o => o.GetComponent<Gacha_OneSlot>().Type)
                            .ToDictionary(o => o.Key,
                                          o => o.OrderByDescending(oneSlot => oneSlot.GetComponent<Gacha_OneSlot>().Talent)
                                          .ToList());
        int siblingIndex = 0;
        // Groups are laid out in the order the dictionary enumerates its keys. Within each group,
        // slots take consecutive sibling indices starting at 0. With groups {1: A, B} and {2: C},
        // A goes to 0, B to 1 and C to 2, and hidden slots are pushed after them.
        foreach (var slotType in slotsByType.Keys)
        {
            for (int i = 0; i < slotsByType[slotType].Count; i++)
            {
                slotsByType[slotType][i].transform.SetSiblingIndex(siblingIndex);
                siblingIndex++;
            }
        }
    }

    void CreateItemsAndSetInfo()
    {
        // Returns the previous slots to the pool before spawning, so the list holds one slot per
        // current reward.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);
        for (int i = 0; i < m_RewardList.Length; i++)
        {
            GameObject item = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(ITEM_OBJ_TAG, item_Obj, m_ItemObjList);
            item.GetComponent<Gacha_OneSlot>().SetGachaOneSlotInfo(m_RewardList[i]);
            item.SetActive(true);
        }
    }

    public void Reset()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);
    }

    void SetUILocalizationLabel()
    {
        title_text.text = Localization.GetString("023000014");
        // Needs at least four tab objects, each with a Label text child.
        tab_Objs[0].GetComponent<Text>("Label").text = Localization.GetString("023000004");
        tab_Objs[1].GetComponent<Text>("Label").text = Localization.GetString("033000016");
        tab_Objs[2].GetComponent<Text>("Label").text = Localization.GetString("023000021");
        tab_Objs[3].GetComponent<Text>("Label").text = Localization.GetString("023000022");
        confirm_Obj.GetComponent<Text>("Text").text = Localization.GetString("016000005");
    }

    public void OnClickFunction(GameObject obj)
    {
        // Tab objects are also routed here, but only the confirm object has a branch.
        if (obj == confirm_Obj)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.GachaInfo);
        }
    }
}
