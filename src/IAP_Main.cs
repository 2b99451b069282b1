using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// The premium-currency shop (GamePanelType.IAP). Its page is handed in SetPanelInfo as a Type.
/// Its screen is not among these files: when shown, it asks the store for the products of
/// money_charge_data; once the store answers, it shows a button for each product, named after its
/// product id and showing its quartz, and a tap buys that product.
/// </summary>
public class IAP_Main : GamePanel
{
	/// <summary> The page to open </summary>
	public enum Type
	{
		IAP,
		Vip,
	}

	public GameObject product_btn;

	private readonly string PRODUCT_TAG = "IAP_PRODUCT";

	private Type m_Page = Type.IAP;
	private List<GameObject> m_ProductList = new List<GameObject>();

	public override void SetInfo(params object[] data)
	{
		m_Page = (Type)data[0];
	}

	public override void In()
	{
		PoolManager.Instance.DespawnList(PRODUCT_TAG, m_ProductList);
		product_btn.SetActive(false);
		Dictionary<string, MasterClass.Money_Charge_Data> chargeData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Money_Charge_Data>>(ENUM.MasterData.money_charge_data);
		List<string> productIds = new List<string>();
		foreach (MasterClass.Money_Charge_Data charge in chargeData.Values)
		{
			productIds.Add(charge.product_id);
		}
		GameManager.Instance.InitIAPInfo(productIds.ToArray(), delegate { ShowProducts(chargeData); });
		base.In();
	}

	private void ShowProducts(Dictionary<string, MasterClass.Money_Charge_Data> chargeData)
	{
		foreach (KeyValuePair<string, MasterClass.Money_Charge_Data> charge in chargeData)
		{
			GameObject button = PoolManager.Instance.SpawnInList(PRODUCT_TAG, product_btn, m_ProductList);
			button.name = charge.Value.product_id;
			Utility.GetComponent<Text>(button, "Text").text = charge.Value.quartz.ToString();
			EventListener.Get(button).onClick = delegate { GameManager.Instance.Purchase(charge.Key, charge.Value.product_id); };
			button.SetActive(true);
		}
	}
}
