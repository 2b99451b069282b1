/*
 * Shows one reward of a gacha list as either a character head or an item icon, and exposes its
 * reward kind and rarity through Type and Talent. SetGachaOneSlotInfo sets those values from
 * info.type and item data; the character head loads asynchronously and becomes visible only in its
 * load callback. Reset clears the head and frame and hides the head again.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class Gacha_OneSlot : MonoBehaviour, ElneRo.IReset
{
    int m_Type = 0; //獎勵（1.角色、2.道具、3.通用物）
    int m_Talent = 0; //稀有度

    public GameObject item_obj; //物品
    public GameObject char_obj; //角色
    public RawImage icon_Image; // 頭像icon
    public Image frame_Image; //稀有度框框
    public Image rarityImage; // 角色九宮格稀有度
    public Image fragment_Image; //替換碎片icon

    public int Type { get { return m_Type; } }
    public int Talent { get { return m_Talent; } }

    void Awake()
    {
        // The head stays invisible until the load callback in SetGachaOneSlotInfo sets alpha to 1.
        icon_Image.transform.SetAlpha(0);
    }

    /// <summary>
    /// 設定
    /// </summary>
    public void SetGachaOneSlotInfo(APIClass.Gacha_List.Reward_List info)
    {
        // Any info.type other than 1 or 2 only hides the fragment icon; Type and Talent keep their
        // previous values.
        fragment_Image.gameObject.SetActive(false);

        if (info.type == 1)
        {
            char_obj.SetActive(false);
            frame_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.CHARACTER_FRAME_BASE_SPRITE_NAME + "7");

            MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterHead(info.id, icon_Image, () =>
            {
                icon_Image.transform.SetAlpha(1);
            });

            rarityImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRarityImage(info.id);
            m_Type = 1;
            m_Talent = DataManager.Instance.GetCharacterData(info.id).talent;

            item_obj.SetActive(false);
            char_obj.SetActive(true);
        }
        else if (info.type == 2)
        {
            int type = DataManager.Instance.GetItemType(info.id);
            // Item types 3 and 6 are recorded as Type 2 with their talent from plus_img; other
            // items become Type 3 with quality.
            if (type == 3 || type == 6)
            {
                m_Type = 2;
                // int.Parse throws if plus_img is not an integer string.
                m_Talent = int.Parse(DataManager.Instance.GetItemData(info.id).plus_img); //碎片星等
                item_obj.GetComponent<Item_OneSlot>().SetInfo(info.id, info.quantity, info.lv, ENUM.ItemOneSlotType.Item).EnableLongPressShowItemDetail(); //碎片不用0
            }
            else
            {
                m_Type = 3;
                m_Talent = DataManager.Instance.GetItemData(info.id).quality;
                item_obj.GetComponent<Item_OneSlot>().SetInfo(info.id, 0, 0, ENUM.ItemOneSlotType.Item).EnableLongPressShowItemDetail(); //只顯示圖等
            }

            char_obj.SetActive(false);
            // Turning item_obj off and then on makes its components run OnDisable and OnEnable
            // again.
            item_obj.SetActive(false);
            item_obj.SetActive(true);
        }
    }

    #region IReset

    /// <summary>
    /// Type, Talent and the rarity sprite are not cleared here.
    /// </summary>
    public void Reset()
    {
        icon_Image.texture = null;
        frame_Image.sprite = null;
        icon_Image.transform.SetAlpha(0);
    }

    #endregion
}
