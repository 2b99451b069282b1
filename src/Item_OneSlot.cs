using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using ENUM;
using MasterClass;

/// <summary>
/// One pooled reward or item icon: the picture, the count and, for levelled items, the level.
/// Items show their item_data icon, currencies the icon of their Currency number.
/// </summary>
public class Item_OneSlot : MonoBehaviour, IReset
{
	/// <summary> Seconds a press must last to open the item detail </summary>
	public const float LONG_PRESS_TIME = 0.5f;

	public RawImage item_RawImage;
	public Image currency_Image;
	public Text count_Text;
	public Text lv_Text;

	private string m_ItemId;
	private bool m_IsLongPressEnabled;
	private Coroutine m_LongPress;

	public Item_OneSlot SetInfo(string itemId, int count, ItemOneSlotType type, object extra = null)
	{
		return SetInfo(itemId, count, 0, type, extra);
	}

	/// <summary>
	/// A level above 0 is shown beside the count.
	/// </summary>
	public Item_OneSlot SetInfo(string itemId, int count, int level, ItemOneSlotType type, object extra = null)
	{
		m_ItemId = itemId;
		item_RawImage.texture = null;
		currency_Image.sprite = null;
		switch (type)
		{
			case ItemOneSlotType.Currency:
				currency_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetCurrencySprite(Utility.LoadInt(itemId));
				break;
			default:
				Item_Data itemData;
				if (MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(MasterData.item_data).TryGetValue(itemId, out itemData))
				{
					item_RawImage.texture = MonoBehaviourSingleton<SpriteManager>.Instance.LoadItemTexture(itemData.icon_resource);
				}
				break;
		}
		item_RawImage.gameObject.SetActive(type != ItemOneSlotType.Currency);
		currency_Image.gameObject.SetActive(type == ItemOneSlotType.Currency);
		count_Text.text = count.ToString();
		lv_Text.text = "Lv." + level;
		lv_Text.gameObject.SetActive(level > 0);
		return this;
	}

	/// <summary>
	/// Holding the slot for LONG_PRESS_TIME opens the detail popup of its item.
	/// </summary>
	public Item_OneSlot EnableLongPressShowItemDetail()
	{
		m_IsLongPressEnabled = true;
		EventListener.Get(gameObject).onPress = OnPress;
		return this;
	}

	/// <summary>
	/// Hides the count until the slot is reset.
	/// </summary>
	public Item_OneSlot HideCountText()
	{
		count_Text.gameObject.SetActive(false);
		return this;
	}

	/// <summary>
	/// This slot sets no alpha when it wakes, so there is nothing to turn off.
	/// </summary>
	public Item_OneSlot DisableSetAlphaInAwake()
	{
		return this;
	}

	public void Reset()
	{
		m_IsLongPressEnabled = false;
		count_Text.gameObject.SetActive(true);
		OnPress(gameObject, false);
		item_RawImage.texture = null;
		currency_Image.sprite = null;
		count_Text.text = string.Empty;
		m_ItemId = null;
	}

	private void OnPress(GameObject go, bool isPressed)
	{
		if (m_LongPress != null)
		{
			StopCoroutine(m_LongPress);
			m_LongPress = null;
		}
		if (isPressed && m_IsLongPressEnabled)
		{
			m_LongPress = StartCoroutine(ShowItemDetail());
		}
	}

	private IEnumerator ShowItemDetail()
	{
		yield return new WaitForSecondsRealtime(LONG_PRESS_TIME);
		m_LongPress = null;
		MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(PopPanelType.ItemGetWay, m_ItemId);
		MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(PopPanelType.ItemGetWay);
	}
}
