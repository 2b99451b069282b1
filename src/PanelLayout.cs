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
