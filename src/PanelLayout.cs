using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What some panel prefabs hold beyond the blank objects of their fields: rows of buttons that the
/// scripts reach by index, children in the order the scripts expect, values set in the prefab.
/// Unity keeps this in the prefab files, which are not here; PanelManager applies it to each panel
/// it makes.
/// </summary>
public static class PanelLayout
{
	/// <summary>
	/// Names of Popup_Options' buttons, in the order of its buttons_obj.
	/// </summary>
	private static readonly string[] OPTION_BUTTONS = { "Setting_Button", "Service_Button", "Transfer_Button", "SwitchBind_Button", "WebLogin_Button", "RedeemCode_Button", "Restart_Button" };

	/// <summary> Pages of the party carousel of Popup_SelectUnit, and unit frames on each </summary>
	private const int PARTY_PAGES = 3;
	private const int PARTY_SLOTS = 5;
	private const float PARTY_PAGE_WIDTH = 600f;

	/// <summary> Attribute buttons of Practice_Main (the attributes of a unit in practice_data) </summary>
	private const int PRACTICE_STATES = 3;

	/// <summary> Gift buttons of Popup_Relationship (the gifts of a unit's material_list) </summary>
	private const int RELATIONSHIP_GIFTS = 3;
	/// <summary> Stars and rank icons of Popup_EnterStageConfirm </summary>
	private const int STAGE_STARS = 3;

	public static void Build(GameObject panel)
	{
		// GetComponents, because GetComponent on a blank prefab copy would add the component.
		foreach (Popup_Options options in panel.GetComponents<Popup_Options>())
		{
			BuildOptions(options);
		}
		foreach (Popup_SelectUnit selectUnit in panel.GetComponents<Popup_SelectUnit>())
		{
			BuildSelectUnit(selectUnit);
		}
		foreach (Practice_Main practice in panel.GetComponents<Practice_Main>())
		{
			BuildPractice(practice);
		}
		foreach (Popup_Relationship relationship in panel.GetComponents<Popup_Relationship>())
		{
			BuildRelationship(relationship);
		}
		foreach (Popup_EnterStageConfirm enterStage in panel.GetComponents<Popup_EnterStageConfirm>())
		{
			BuildEnterStageConfirm(enterStage);
		}
		foreach (Popup_SelectedFriendSupport friendSupport in panel.GetComponents<Popup_SelectedFriendSupport>())
		{
			BuildSelectedFriendSupport(friendSupport);
		}
		foreach (Popup_StageSweepResult sweepResult in panel.GetComponents<Popup_StageSweepResult>())
		{
			BuildStageSweepResult(sweepResult);
		}
		foreach (Popup_TreasureBoxConfirm treasureBox in panel.GetComponents<Popup_TreasureBoxConfirm>())
		{
			BuildPages(treasureBox.itemSnap, treasureBox.itemLayoutObj, treasureBox.itemObj);
		}
		foreach (Popup_CaveStrongEnemy strongEnemy in panel.GetComponents<Popup_CaveStrongEnemy>())
		{
			strongEnemy.strongEnemy_Obj.SetActive(false);
		}
		foreach (Popup_CaveSweepResult sweepResult in panel.GetComponents<Popup_CaveSweepResult>())
		{
			BuildCaveSweepResult(sweepResult);
		}
	}

	private static void BuildOptions(Popup_Options options)
	{
		options.buttons_obj = new GameObject[OPTION_BUTTONS.Length];
		for (int i = 0; i < OPTION_BUTTONS.Length; i++)
		{
			GameObject button = new GameObject(OPTION_BUTTONS[i], typeof(RectTransform));
			button.transform.SetParent(options.transform, false);
			new GameObject("Btn_Text", typeof(RectTransform), typeof(Text)).transform.SetParent(button.transform, false);
			options.buttons_obj[i] = button;
		}
	}

	/// <summary>
	/// The unit row template sits in the list root and is hidden; the party carousel's first child
	/// is its grid of three pages of five unit frames, and its arrows are the popup's arrows.
	/// </summary>
	private static void BuildSelectUnit(Popup_SelectUnit selectUnit)
	{
		selectUnit.unit_oneSlot_obj.transform.SetParent(selectUnit.listRoot_obj.transform, false);
		selectUnit.unit_oneSlot_obj.SetActive(false);

		InfiniteScroll scroll = selectUnit.party_scrol;
		scroll.scrollView_grid.transform.SetSiblingIndex(0);
		for (int page = 0; page < PARTY_PAGES; page++)
		{
			GameObject pageObj = new GameObject(page.ToString(), typeof(RectTransform));
			pageObj.transform.SetParent(scroll.scrollView_grid.transform, false);
			for (int slot = 0; slot < PARTY_SLOTS; slot++)
			{
				GameObject frame = new GameObject("Unit_Frame" + slot, typeof(RectTransform));
				frame.transform.SetParent(pageObj.transform, false);
				frame.AddComponent<CharacterFrame>();
			}
		}
		scroll.left_btn.SetActive(false);
		scroll.right_btn.SetActive(false);
		scroll.pointSlot_obj.SetActive(false);
		scroll.left_btn = selectUnit.left_btn;
		scroll.right_btn = selectUnit.right_btn;
		scroll.haveLRButton = true;
		scroll.isCanScrol = true;
		scroll.item_width = PARTY_PAGE_WIDTH;
	}

	/// <summary>
	/// The attribute buttons sit in a parent named "State" (Practice_Main tells them from its other
	/// buttons by that name), each with its title and icon.
	/// </summary>
	private static void BuildPractice(Practice_Main practice)
	{
		GameObject state = new GameObject("State", typeof(RectTransform));
		state.transform.SetParent(practice.transform, false);
		practice.stateBtnObjArray = new GameObject[PRACTICE_STATES];
		for (int i = 0; i < PRACTICE_STATES; i++)
		{
			GameObject button = new GameObject("State_Button" + i, typeof(RectTransform));
			button.transform.SetParent(state.transform, false);
			new GameObject("Title_Text", typeof(RectTransform), typeof(Text)).transform.SetParent(button.transform, false);
			new GameObject("Image", typeof(RectTransform), typeof(Image)).transform.SetParent(button.transform, false);
			practice.stateBtnObjArray[i] = button;
		}
	}

	/// <summary>
	/// Three stars in the title and three rank icons in its rank row; the boss text and the sweep
	/// buttons each sit in a group that the popup shows or hides; the drop rows are pages of its
	/// scroll view.
	/// </summary>
	private static void BuildEnterStageConfirm(Popup_EnterStageConfirm enterStage)
	{
		enterStage.starImageArray = new Image[STAGE_STARS];
		enterStage.rankImageArray = new Image[STAGE_STARS];
		for (int i = 0; i < STAGE_STARS; i++)
		{
			enterStage.starImageArray[i] = NewChild<Image>("Star" + i, enterStage.stageNameLabel.transform.parent);
			enterStage.rankImageArray[i] = NewChild<Image>("Rank" + i, enterStage.rankObj.transform);
		}
		PutInGroup("BossInfo", enterStage.leftCharacterDescriptionText.transform);
		PutInGroup("Sweep", enterStage.sweepBtnNodeObj.transform);
		BuildPages(enterStage.scrollSnap, enterStage.itemLayoutObj, enterStage.itemObj);
	}

	/// <summary>
	/// The helper card is a SelectedFriend_OneSlot whose "used today" mark is its OutOfTimes child
	/// (the one the popup labels); the cards are in pages of the snap scroll.
	/// </summary>
	private static void BuildSelectedFriendSupport(Popup_SelectedFriendSupport friendSupport)
	{
		GameObject card = friendSupport.friendCharObj;
		card.AddComponent<SelectedFriend_OneSlot>().outOfTimesObj = card.transform.Find("OutOfTimes").gameObject;
		BuildPages(friendSupport.snapScript, friendSupport.friendCharLayoutObj, card);
	}

	/// <summary>
	/// The round and the "complete" banner are hidden templates in the scrolled content.
	/// </summary>
	private static void BuildStageSweepResult(Popup_StageSweepResult sweepResult)
	{
		foreach (GameObject template in new GameObject[] { sweepResult.sweepOneSlotObj, sweepResult.sweepCompleteObj })
		{
			template.transform.SetParent(sweepResult.contentRectTransform, false);
			template.SetActive(false);
		}
	}

	/// <summary>
	/// The gift buttons sit on the bond tab; each is an item slot with the text of the bond exp
	/// its gift gives.
	/// </summary>
	private static void BuildRelationship(Popup_Relationship relationship)
	{
		relationship.relationship_obj = new GameObject[RELATIONSHIP_GIFTS];
		relationship.gift_exp_text = new Text[RELATIONSHIP_GIFTS];
		for (int i = 0; i < RELATIONSHIP_GIFTS; i++)
		{
			GameObject gift = new GameObject("relationship_obj" + i, typeof(RectTransform));
			gift.transform.SetParent(relationship.relationship_panel.transform, false);
			gift.AddComponent<Item_OneSlot>();
			GameObject expText = new GameObject("Exp_Text", typeof(RectTransform), typeof(Text));
			expText.transform.SetParent(gift.transform, false);
			relationship.relationship_obj[i] = gift;
			relationship.gift_exp_text[i] = expText.GetComponent<Text>();
		}
	}

	/// <summary>
	/// A paged list: the hidden row template is a page of the snap scroll, and the hidden slot
	/// template sits in the row.
	/// </summary>
	private static void BuildPages(UnityEngine.UI.Extensions.ScrollSnap snap, GameObject rowTemplate, GameObject slotTemplate)
	{
		rowTemplate.transform.SetParent(snap.transform, false);
		slotTemplate.transform.SetParent(rowTemplate.transform, false);
		slotTemplate.SetActive(false);
		rowTemplate.SetActive(false);
	}

	private static void PutInGroup(string groupName, Transform child)
	{
		Transform group = new GameObject(groupName, typeof(RectTransform)).transform;
		group.SetParent(child.parent, false);
		child.SetParent(group, false);
	}

	private static T NewChild<T>(string name, Transform parent) where T : Component
	{
		GameObject child = new GameObject(name, typeof(RectTransform), typeof(T));
		child.transform.SetParent(parent, false);
		return child.GetComponent<T>();
	}

	/// <summary>
	/// The run row template sits in the scrolled content and is hidden, like the complete banner
	/// template.
	/// </summary>
	private static void BuildCaveSweepResult(Popup_CaveSweepResult sweepResult)
	{
		sweepResult.sweepOneSlotObj.transform.SetParent(sweepResult.contentRectTransform, false);
		sweepResult.sweepOneSlotObj.SetActive(false);
		sweepResult.sweepCompleteObj.SetActive(false);
	}
}
