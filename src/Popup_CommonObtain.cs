using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElneRo;
using CLASS;
using ENUM;

/// <summary>
/// The rewards just received (DataManager.commonObtainItemInfoArray, set by
/// GameManager.ShowCommonObtain): a row for each with its name and quantity. When the opener asks,
/// the items go into the local bag; OK closes the popup and runs the opener's action.
/// </summary>
public class Popup_CommonObtain : GamePanel
{
	public GameObject item_obj;
	public GameObject ok_btn;

	private readonly string ITEM_TAG = "COMMON_OBTAIN";

	private List<GameObject> itemList = new List<GameObject>();

	private UnityAction m_ActionAfterClickOK;

	void Start()
	{
		EventListener.Get(ok_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: whether to add the items to the local bag, and the action to run after OK (or null).
	/// Currencies are not added: the server's push brings them.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		m_ActionAfterClickOK = _data[1] as UnityAction;
		if ((bool)_data[0])
		{
			foreach (ItemInfo info in DataManager.Instance.commonObtainItemInfoArray)
			{
				if (info.type == ItemOneSlotType.Item)
				{
					DataManager.Instance.AddPlayerItem(info.id, info.count);
				}
			}
		}
	}

	public override void In()
	{
		PoolManager.Instance.DespawnList(ITEM_TAG, itemList);
		item_obj.SetActive(false);
		foreach (ItemInfo info in DataManager.Instance.commonObtainItemInfoArray)
		{
			GameObject row = PoolManager.Instance.SpawnInList(ITEM_TAG, item_obj, itemList);
			row.GetComponent<Item_OneSlot>().SetInfo(info.id, info.count, info.lv, info.type);
			Utility.GetComponent<Text>(row, "Name_Text").text = (info.type == ItemOneSlotType.Currency) ? DataManager.Instance.GetCurrencyName(Utility.LoadInt(info.id)) : DataManager.Instance.GetItemName(info.id);
			row.SetActive(true);
		}
		Utility.GetComponent<Text>(ok_btn, "Text").text = Localization.GetString("016000005");
		base.In();
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == ok_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			PanelManager.Instance.ClosePopPanel(PopPanelType.CommonObtain);
			if (m_ActionAfterClickOK != null)
			{
				m_ActionAfterClickOK();
			}
		}
	}
}
