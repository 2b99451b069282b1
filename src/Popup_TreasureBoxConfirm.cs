/*
 * Shows a confirmation popup for one treasure box and lets the player claim it. SetInfo loads the
 * master tables and reads the box key, sprite name and the two slot scripts from its argument
 * array. It then asks DataManager for the box type and open state, and SetUI builds the conditions
 * text, button look, box sprite and rows of drop items from those values. Pressing confirm on an
 * openable box sends the accept request. On success it records the key locally, closes the popup,
 * shows the obtained drops and refreshes the slot that matches the box type. Pooled rows are
 * despawned before each rebuild and on OnOut, and the master tables are released in Out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElneRo;

public class Popup_TreasureBoxConfirm : GamePanel
{
	public Text titleText;
	public Text conditionsText;
	public GameObject confirmBtnObj;
	public GameObject leftArrowObj;
	public GameObject rightArrowObj;
	public GameObject itemObj;
	public GameObject itemLayoutObj;
	public GameObject closeBtnObj;
	public Image treasureBoxImage;
	public Image moneyImage;
	public UnityEngine.UI.Extensions.ScrollSnap itemSnap;

	private ENUM.BoxOpenType boxOpenType;
	private ENUM.TreasureBoxType boxType;
	private string boxKey;
	private string boxSpriteName;
	private AreaBox_OneSlot areaBoxOneSlotScript;
	private StarBox_OneSlot starBoxOneSlotScript;

	/// <summary>
	/// Lookup tables keyed by string id, refilled by SetMasterData on every SetInfo call before
	/// SetUI reads them.
	/// </summary>
	private Dictionary<string, MasterClass.Area_Box_Data> m_AreaBoxData;
	private Dictionary<string, MasterClass.Stage_Drop_Data> m_StageDropData;
	private Dictionary<string, MasterClass.Star_Box_Data> m_StarBoxData;
	private Dictionary<string, MasterClass.Item_Data> m_ItemData;
	private MasterClass.Game_Settings_Table_Data m_GameSettingsTableData;
	private Dictionary<string, MasterClass.Character_Data> m_CharacterData;
	private MasterClass.Area_Data m_AreaData;

	/// <summary>
	/// Items per layout row: indices 0 to 4 share the first row, and index 5 starts the second.
	/// </summary>
	private readonly int MAX_ITEM_AMOUNT_IN_ONE_GROUP = 5;
	/// <summary>
	/// Pool tags; each must be despawned with the same list it was spawned into, as Reset and OnOut
	/// do.
	/// </summary>
	private readonly string ITEM_LAYOUT_OBJ_TAG = "TreasureBoxConfirm_ITEM_LAYOUT_OBJ_TAGTAG";
	private readonly string ITEM_OBJ_TAG = "TreasureBoxConfirm_ITEM_OBJ_TAG";
	private List<GameObject> m_ItemLayoutObjList = new List<GameObject>();
	private List<GameObject> m_ItemObjList = new List<GameObject>();

	/// <summary>
	/// Passed to every GetMaster_Data call here and later handed to ResetMasterData in Out.
	/// </summary>
	private List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

	private void Awake()
	{
		RegisterBtnsEvent();
		SetUILocalizationLabel();
	}

	private void SetMasterData()
	{
		m_AreaBoxData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Area_Box_Data>>(ENUM.MasterData.area_box_data, m_ResetList);
		m_StageDropData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Drop_Data>>(ENUM.MasterData.stage_drop_data, m_ResetList);
		m_StarBoxData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Star_Box_Data>>(ENUM.MasterData.star_box_data, m_ResetList);
		m_ItemData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data, m_ResetList);
		m_GameSettingsTableData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, m_ResetList);
		m_AreaData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data, m_ResetList);
		m_CharacterData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data, m_ResetList);
	}

	private void SetUILocalizationLabel()
	{
		titleText.text = Localization.GetString("016000019");
		// The label is written once on the itemObj template, from which CreateAttachmentItems
		// spawns the item slots.
		Utility.GetComponent<Text>(itemObj, "AlreadyReceive/Text").text = Localization.GetString("005000042");
	}

	private void RegisterBtnsEvent()
	{
		EventListener.Get(confirmBtnObj).onClick = OnClickFunction;
		EventListener.Get(closeBtnObj).onClick = OnClickFunction;
		// Page changes only toggle the arrow objects; see OnPageChange.
		itemSnap.onPageChange += new UnityEngine.UI.Extensions.ScrollSnap.PageSnapChange(OnPageChange);
	}

	public void OnClickFunction(GameObject obj)
	{
		if (obj == confirmBtnObj)
		{
			AudioManager.Instance.PlayEffect("sys_ui_con02");
			// Only a CanOpen box sends the accept request; in every other state confirm just
			// closes the popup.
			if (boxOpenType == ENUM.BoxOpenType.CanOpen)
			{
				GameAPI.Instance.Player_Accept_Stage_Treasure(boxKey,
													 boxType,
													 delegate (bool isSuccess, int errorCode, object userData)
													 {
														 // On failure nothing is done here, so the popup
														 // stays open.
														 if (isSuccess)
														 {
															 // Grows the cached treasure_data array by one and
															 // stores the key in the new last slot, so the local
															 // list matches without a refetch; a length of 3
															 // becomes 4, with the key at index 3.
															 System.Array.Resize(ref GameAPI.Instance.GetPlayer_Stage_Treasure_Info().treasure_data, GameAPI.Instance.GetPlayer_Stage_Treasure_Info().treasure_data.Length + 1);
															 GameAPI.Instance.GetPlayer_Stage_Treasure_Info().treasure_data[GameAPI.Instance.GetPlayer_Stage_Treasure_Info().treasure_data.Length - 1] = boxKey;
															 PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.TreasureBoxConfirm);
															 // Uses the same drop-id lookup as
															 // CreateAttachmentItems, so the reward shown matches
															 // the preview rows.
															 string _dropId = (boxType == ENUM.TreasureBoxType.Area)?m_AreaBoxData[boxKey].drop_id:m_StarBoxData[boxKey].drop_id;
															 CLASS.ItemInfo[] _itemInfoArray = new CLASS.ItemInfo[m_StageDropData[_dropId].drop_list.Length];
															 for (int i = 0; i < m_StageDropData[_dropId].drop_list.Length; i++)
															 {
																 MasterClass.Drop_List _dropList = m_StageDropData[_dropId].drop_list[i];
																 // Each drop entry becomes an ItemInfo built from its
																 // id, its type cast to ItemOneSlotType, its count
																 // and 0.
																 _itemInfoArray[i] = new CLASS.ItemInfo(_dropList.item_id, (ENUM.ItemOneSlotType)_dropList.type, _dropList.count, 0);
															 }
                                                             GameManager.Instance.ShowCommonObtain(_itemInfoArray, true, null);
															 // Only the slot script that matches the box type is
															 // refreshed; the other one passed in SetInfo is not
															 // touched.
															 if(boxType == ENUM.TreasureBoxType.Area)
                                                             {
																 areaBoxOneSlotScript.RefreshAreaBoxUI();
															 }
                                                             else
                                                             {
                                                                 starBoxOneSlotScript.RefreshStarBoxUI();
                                                             }
														 }
													 },
													 true);
			}
			else
			{
				PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.TreasureBoxConfirm);
			}
		}
		else if (obj == closeBtnObj)
		{
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.TreasureBoxConfirm);
		}
	}

	private void OnPageChange(int page)
	{
		// With MaxPage 3, page 0 hides the left arrow, page 2 hides the right arrow and page 1
		// shows both; with MaxPage 1 both are hidden.
		leftArrowObj.SetActive(page != 0);
		rightArrowObj.SetActive(page != itemSnap.MaxPage - 1);
	}

	private void Reset()
	{
		// Returns the previous rows to the pool before SetUI rebuilds them, so opening the popup
		// again does not stack old items.
		PoolManager.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);
		PoolManager.Instance.DespawnList(ITEM_LAYOUT_OBJ_TAG, m_ItemLayoutObjList);
	}

	protected override void OnOut()
	{
		PoolManager.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);
		PoolManager.Instance.DespawnList(ITEM_LAYOUT_OBJ_TAG, m_ItemLayoutObjList);
		// Unlike Reset, leaving the popup also drops the box sprite reference.
		treasureBoxImage.sprite = null;
	}

	public override void Out(UnityAction action)
	{
		// The tables are released before the base class runs the close action.
		MasterDataManager.Instance.ResetMasterData(m_ResetList);
		base.Out(action);
	}

	/// <summary>
	/// _data layout: [0] box key, [2] sprite name, [3] AreaBox_OneSlot, [4] StarBox_OneSlot; index
	/// 1 is not read. SetMasterData must run first because SetUI reads the tables.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		SetMasterData();
		boxKey = (string)_data[0];
		boxSpriteName = (string)_data[2];
		areaBoxOneSlotScript = (AreaBox_OneSlot)_data[3];
		starBoxOneSlotScript = (StarBox_OneSlot)_data[4];

		boxType = DataManager.Instance.GetTreasureBoxType(boxKey);
		boxOpenType = DataManager.Instance.GetBoxOpenType(boxKey);

		SetUI();
	}

	private void SetUI()
	{
		Reset();
		SetConditionsText();
		SetConfirmButtonSpriteAndText();
		SetBoxSprite();
		CreateAttachmentItems();
	}

	private void SetBoxSprite()
	{
		string _spriteName = boxSpriteName;
		moneyImage.gameObject.SetActive(false);
		switch (boxOpenType)
		{
			case ENUM.BoxOpenType.CanNotOpen:
				treasureBoxImage.gameObject.SetActive(false);
				break;
			case ENUM.BoxOpenType.CanOpen:
				treasureBoxImage.gameObject.SetActive(true);

				// An openable box swaps to its open sprite: "_off" becomes "_on", a name
				// containing "treasurechest1" becomes "treasurechest2" and shows the money image,
				// and "treasurechest2" keeps its name but also shows money. Opened boxes keep the
				// given name.
				if (boxSpriteName.Contains("_off"))
				{
					_spriteName = boxSpriteName.Replace("_off", "_on");
				}
				else if (boxSpriteName.Contains("treasurechest1"))
				{
					_spriteName = boxSpriteName.Replace("treasurechest1", "treasurechest2");
                    moneyImage.gameObject.SetActive(true);
				}
				else if (boxSpriteName.Contains("treasurechest2"))
				{
                    moneyImage.gameObject.SetActive(true);
				}

				break;
			case ENUM.BoxOpenType.Opened:
				treasureBoxImage.gameObject.SetActive(true);

				break;
		}
		// The sprite is loaded in every state, even when CanNotOpen has hidden the image.
		treasureBoxImage.sprite = SpriteManager.Instance.LoadSprite(_spriteName);
	}

	private void CreateAttachmentItems()
	{
		GameObject _tableObj = null;

		string _dropId = (boxType == ENUM.TreasureBoxType.Area) ? m_AreaBoxData[boxKey].drop_id : m_StarBoxData[boxKey].drop_id;
		MasterClass.Drop_List[] _dropList = m_StageDropData[_dropId].drop_list;
		for (int i = 0; i < _dropList.Length; i++)
		{
			MasterClass.Drop_List _oneDropList = _dropList[i];

			// A new layout row is spawned at every multiple of 5; 7 drops give rows at i=0 and
			// i=5, holding 5 and 2 items.
			if (i % MAX_ITEM_AMOUNT_IN_ONE_GROUP == 0)
			{
				_tableObj = PoolManager.Instance.SpawnInList(ITEM_LAYOUT_OBJ_TAG, itemLayoutObj, m_ItemLayoutObjList);
				// Parented next to the template so the row appears inside the same scroll content.
				_tableObj.transform.SetParent(itemLayoutObj.transform.parent);
				_tableObj.SetActive(true);
			}

			GameObject _itemObj = PoolManager.Instance.SpawnInList(ITEM_OBJ_TAG, itemObj, m_ItemObjList);
			_itemObj.transform.SetParent(_tableObj.transform);
			_itemObj.transform.localScale = new Vector3(0.74f, 0.74f, 1f);
			// Ids found in the item table are shown as Item type with long-press details; other
			// ids use the drop entry's own type and get no long press.
			if (m_ItemData.ContainsKey(_oneDropList.item_id))
			{
				_itemObj.GetComponent<Item_OneSlot>().SetInfo(_oneDropList.item_id, _oneDropList.count, ENUM.ItemOneSlotType.Item, null).EnableLongPressShowItemDetail();
			}
			else
			{
				_itemObj.GetComponent<Item_OneSlot>().SetInfo(_oneDropList.item_id,
															  _oneDropList.count,
															  (ENUM.ItemOneSlotType)_oneDropList.type,
															  null);
			}
			// The "already received" mark is shown only when the box is Opened.
			_itemObj.transform.Find("AlreadyReceive").gameObject.SetActive(boxOpenType == ENUM.BoxOpenType.Opened);
		   	_itemObj.SetActive(true);
		}
	}

	private void SetConfirmButtonSpriteAndText()
	{
		// CanOpen gets the red button; CanNotOpen and Opened both use the blue one with different
		// labels.
		switch (boxOpenType)
		{
			case ENUM.BoxOpenType.CanNotOpen:
				Utility.GetComponent<Image>(confirmBtnObj, "Image").sprite = SpriteManager.Instance.LoadSprite(CONST.COMMON_BUTTON_BLUE_TYPE_ONE);
				Utility.GetComponent<Text>(confirmBtnObj, "Text").text = Localization.GetString("005000037");
				break;
			case ENUM.BoxOpenType.CanOpen:
				Utility.GetComponent<Image>(confirmBtnObj, "Image").sprite = SpriteManager.Instance.LoadSprite(CONST.COMMON_BUTTON_RED_TYPE_ONE);
				Utility.GetComponent<Text>(confirmBtnObj, "Text").text = Localization.GetString("005000026");
				break;
			case ENUM.BoxOpenType.Opened:
				Utility.GetComponent<Image>(confirmBtnObj, "Image").sprite = SpriteManager.Instance.LoadSprite(CONST.COMMON_BUTTON_BLUE_TYPE_ONE);
				Utility.GetComponent<Text>(confirmBtnObj, "Text").text = Localization.GetString("010000059");
				break;
		}
	}

	private void SetConditionsText()
	{
		// The requirement text is shown only for a box that cannot open yet. Area boxes treat
		// conditions as a stage id and show its subtitle and name, while star boxes show
		// star_cost.
		if(boxOpenType == ENUM.BoxOpenType.CanNotOpen)
		{
			string _conditionsStr = string.Empty;
			conditionsText.gameObject.SetActive(true);
			if (boxType == ENUM.TreasureBoxType.Area)
			{
				string _areaId = m_AreaBoxData[boxKey].conditions;
				_conditionsStr = string.Format(Localization.GetString("010000057"), " " + DataManager.Instance.GetStageSubTitle(_areaId) + " " +DataManager.Instance.GetStageName(_areaId) + " ");
			}
			else
			{
				_conditionsStr = string.Format(Localization.GetString("010000058"), m_StarBoxData[boxKey].star_cost);
			}

            conditionsText.text = _conditionsStr;
		}
        else
        {
            conditionsText.gameObject.SetActive(false);
        }
	}
}
