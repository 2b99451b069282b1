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

	/// <summary> Red points of GachaInfo_Main's tabs: unit, friend, awake, soul weapon, soul </summary>
	private const int GACHA_TABS = 5;

	/// <summary> Bells on the rope of GachaShow_Main </summary>
	private const int GACHA_BELLS = 3;

	/// <summary> Effects of an egg of GachaShow_Main, one for each rarity </summary>
	private const int EGG_PARTICLES = 3;

	/// <summary> Names of Popup_GachaInfo's tabs, in the order of its tab_Objs: all, units, fragments, items </summary>
	private static readonly string[] GACHA_INFO_TABS = { "All_Tab", "Unit_Tab", "Fragment_Tab", "Item_Tab" };

	/// <summary> Light images of Popup_GetNewUnit, shown by turns </summary>
	private const int NEW_UNIT_LIGHTS = 2;

	/// <summary>
	/// The buildings of GuildIsland_Main's island (their names are the keys of its building tables)
	/// and where each stands; those left of x -366 zoom to the left with the menu on the right.
	/// </summary>
	private static readonly string[] GUILD_BUILDINGS = { "Guild_Dining", "Guild_Cloth", "Guild_Bath", "Guild_Temple", "Guild_Play", "Guild_Dorm", "Guild_Dessert", "Guild_Shop" };
	private static readonly Vector2[] GUILD_BUILDING_POSITIONS =
	{
		new Vector2(-720f, 120f), new Vector2(-520f, -180f), new Vector2(-300f, 210f), new Vector2(300f, 220f),
		new Vector2(-120f, -230f), new Vector2(520f, -160f), new Vector2(160f, -250f), new Vector2(720f, 100f)
	};
	private static readonly Vector2 GUILD_CASTLE_POSITION = new Vector2(0f, 60f);

	/// <summary> Icons of Popup_SetGuildIcon (guild_icon_guild1 and on) </summary>
	private const int GUILD_ICONS = 8;

	public static void Build(GameObject panel)
	{
		BuildEach<Popup_Options>(panel, BuildOptions);
		BuildEach<Popup_SelectUnit>(panel, BuildSelectUnit);
		BuildEach<Practice_Main>(panel, BuildPractice);
		BuildEach<Popup_Relationship>(panel, BuildRelationship);
		BuildEach<Popup_EnterStageConfirm>(panel, BuildEnterStageConfirm);
		BuildEach<Popup_SelectedFriendSupport>(panel, BuildSelectedFriendSupport);
		BuildEach<Popup_StageSweepResult>(panel, BuildStageSweepResult);
		BuildEach<Popup_TreasureBoxConfirm>(panel, treasureBox => BuildPages(treasureBox.itemSnap, treasureBox.itemLayoutObj, treasureBox.itemObj));
		BuildEach<Popup_CaveStrongEnemy>(panel, strongEnemy => strongEnemy.strongEnemy_Obj.SetActive(false));
		BuildEach<Popup_CaveSweepResult>(panel, BuildCaveSweepResult);
		BuildEach<GachaInfo_Main>(panel, BuildGachaInfo);
		BuildEach<GachaShow_Main>(panel, BuildGachaShow);
		BuildEach<Popup_GachaInfo>(panel, BuildGachaInfoPopup);
		BuildEach<Popup_GetNewUnit>(panel, BuildGetNewUnit);
		BuildEach<GuildIsland_Main>(panel, BuildGuildIsland);
		BuildEach<Popup_SetGuildIcon>(panel, BuildSetGuildIcon);
		BuildEach<Stage_Main>(panel, stage => stage.areaBoxObj.SetActive(false));
	}

	/// <summary>
	/// Runs build on each component T of the panel: GetComponents, because GetComponent on a blank
	/// prefab copy would add the component.
	/// </summary>
	private static void BuildEach<T>(GameObject panel, System.Action<T> build)
	{
		foreach (T component in panel.GetComponents<T>())
		{
			build(component);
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

	/// <summary>
	/// The machine view sits in the view root; each tab button carries its red point, and the
	/// unit preview hangs under the unit root (the preview shows and hides its parent).
	/// </summary>
	private static void BuildGachaInfo(GachaInfo_Main gachaInfo)
	{
		GameObject view = new GameObject("GachaView", typeof(RectTransform));
		view.transform.SetParent(gachaInfo.gachaView_obj.transform, false);
		gachaInfo.gachaView = new GachaView[] { view.AddComponent<GachaView>() };

		GameObject[] tabs = { gachaInfo.unitTab_btn, gachaInfo.friendTab_btn, gachaInfo.awakeTab_btn, gachaInfo.soulWeaponTab_btn, gachaInfo.soulTab_btn };
		gachaInfo.redPoints_obj = new GameObject[GACHA_TABS];
		for (int i = 0; i < GACHA_TABS; i++)
		{
			GameObject redPoint = new GameObject("RedPoint", typeof(RectTransform), typeof(Image));
			redPoint.transform.SetParent(tabs[i].transform, false);
			gachaInfo.redPoints_obj[i] = redPoint;
		}

		gachaInfo.unitView.transform.SetParent(gachaInfo.unit_root.transform, false);
	}

	/// <summary>
	/// The bells hang from the rope root; the flowers and the two rows of units are images of the
	/// panel; the egg template carries its slot with one background and one opening effect for
	/// each rarity.
	/// </summary>
	private static void BuildGachaShow(GachaShow_Main gachaShow)
	{
		gachaShow.bells_obj = new GameObject[GACHA_BELLS];
		for (int i = 0; i < GACHA_BELLS; i++)
		{
			GameObject bell = new GameObject("Bell" + i, typeof(RectTransform), typeof(Image));
			bell.transform.SetParent(gachaShow.ropeRoot_obj.transform, false);
			gachaShow.bells_obj[i] = bell;
		}
		FillImages(gachaShow.portentFlowers_obj, "Flower", gachaShow.transform);
		FillImages(gachaShow.Units1_obj, "Units1_", gachaShow.transform);
		FillImages(gachaShow.Units2_obj, "Units2_", gachaShow.transform);

		// The egg template is hidden; the show turns on each copy it places.
		gachaShow.gachaEgg_obj.SetActive(false);
		Egg_Slot egg = gachaShow.gachaEgg_obj.GetComponent<Egg_Slot>();
		for (int i = 0; i < EGG_PARTICLES; i++)
		{
			egg.bg_Particle[i] = NewParticle("Bg_Particle" + i, egg.transform);
			egg.open_Particle[i] = NewParticle("Open_Particle" + i, egg.transform);
		}
	}

	/// <summary>
	/// Each tab is a toggle of one group with its label, its icon and the text beside the icon; a
	/// change of a toggle colours its label (ChangeButton) and shows its tab (SetNowTab with the
	/// tab's GACHA_TAB_TYPE, which is its index).
	/// </summary>
	private static void BuildGachaInfoPopup(Popup_GachaInfo gachaInfoPopup)
	{
		ToggleGroup group = gachaInfoPopup.gameObject.AddComponent<ToggleGroup>();
		gachaInfoPopup.tab_Objs = new GameObject[GACHA_INFO_TABS.Length];
		for (int i = 0; i < GACHA_INFO_TABS.Length; i++)
		{
			GameObject tab = new GameObject(GACHA_INFO_TABS[i], typeof(RectTransform), typeof(Toggle));
			tab.transform.SetParent(gachaInfoPopup.transform, false);
			new GameObject("Label", typeof(RectTransform), typeof(Text)).transform.SetParent(tab.transform, false);
			new GameObject("Image", typeof(RectTransform), typeof(Image)).transform.SetParent(tab.transform, false);
			new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(tab.transform, false);
			gachaInfoPopup.tab_Objs[i] = tab;

			Toggle toggle = tab.GetComponent<Toggle>();
			toggle.group = group;
			int tabType = i;
			toggle.onValueChanged.AddListener(isOn =>
			{
				gachaInfoPopup.ChangeButton(toggle);
				gachaInfoPopup.SetNowTab(tabType);
			});
		}
	}

	private static void BuildGetNewUnit(Popup_GetNewUnit getNewUnit)
	{
		getNewUnit.lights_rawImage = new RawImage[NEW_UNIT_LIGHTS];
		for (int i = 0; i < NEW_UNIT_LIGHTS; i++)
		{
			GameObject light = new GameObject("Light" + i, typeof(RectTransform), typeof(RawImage));
			light.transform.SetParent(getNewUnit.transform, false);
			getNewUnit.lights_rawImage[i] = light.GetComponent<RawImage>();
		}
	}

	/// <summary>
	/// Fills the array (its length set by the script) with images named name + index under parent.
	/// </summary>
	private static void FillImages(RectTransform[] images, string name, Transform parent)
	{
		for (int i = 0; i < images.Length; i++)
		{
			GameObject image = new GameObject(name + i, typeof(RectTransform), typeof(Image));
			image.transform.SetParent(parent, false);
			images[i] = image.GetComponent<RectTransform>();
		}
	}

	private static ParticleSystem NewParticle(string name, Transform parent)
	{
		GameObject particle = new GameObject(name, typeof(ParticleSystem));
		particle.transform.SetParent(parent, false);
		return particle.GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// The island scrolls its content, which holds the world that zooms: the buildings, the castle
	/// and the mask (a tapped building is raised above it). Each building has its title, its base,
	/// its attention mark (hidden) and its spine named after it. The menu and the mask are hidden;
	/// the menu's parts sit in its Content.
	/// </summary>
	private static void BuildGuildIsland(GuildIsland_Main guildIsland)
	{
		guildIsland.content.transform.SetParent(guildIsland.island_scrollview.transform, false);
		guildIsland.world_pos.transform.SetParent(guildIsland.content.transform, false);
		Transform world = guildIsland.world_pos.transform;

		guildIsland.building = new GameObject[GUILD_BUILDINGS.Length];
		guildIsland.spine_skeleton = new Spine.Unity.SkeletonGraphic[GUILD_BUILDINGS.Length];
		for (int i = 0; i < GUILD_BUILDINGS.Length; i++)
		{
			GameObject building = new GameObject(GUILD_BUILDINGS[i], typeof(RectTransform));
			building.transform.SetParent(world, false);
			building.transform.localPosition = GUILD_BUILDING_POSITIONS[i];
			NewChild<Image>("Base_Image", building.transform);
			guildIsland.spine_skeleton[i] = NewChild<Spine.Unity.SkeletonGraphic>(GUILD_BUILDINGS[i] + "_Spine", building.transform);
			NewChild<Image>("Title_Image", building.transform);
			NewChild<Text>("Title_Text", building.transform);
			NewChild<Image>("AttentionMark", building.transform).gameObject.SetActive(false);
			guildIsland.building[i] = building;
		}
		guildIsland.castle.transform.SetParent(world, false);
		guildIsland.castle.transform.localPosition = GUILD_CASTLE_POSITION;
		guildIsland.mask.transform.SetParent(world, false);
		guildIsland.mask.gameObject.SetActive(false);

		Transform menuContent = new GameObject("Content", typeof(RectTransform)).transform;
		menuContent.SetParent(guildIsland.menu_with_enter.transform, false);
		foreach (GameObject part in new GameObject[] { guildIsland.menu_title, guildIsland.menu_effect, guildIsland.menu_effect1, guildIsland.menu_invest_bar, guildIsland.menu_invest_btn, guildIsland.menu_enter_btn })
		{
			part.transform.SetParent(menuContent, false);
		}
		guildIsland.menu_right_bg.transform.SetParent(guildIsland.menu_with_enter.transform, false);
		guildIsland.menu_left_bg.transform.SetParent(guildIsland.menu_with_enter.transform, false);
		guildIsland.menu_with_enter.SetActive(false);
	}

	/// <summary>
	/// The icon buttons, one image each, named icon_btn1 and on by their icon id.
	/// </summary>
	private static void BuildSetGuildIcon(Popup_SetGuildIcon setGuildIcon)
	{
		setGuildIcon.icon_btns = new GameObject[GUILD_ICONS];
		for (int i = 0; i < GUILD_ICONS; i++)
		{
			setGuildIcon.icon_btns[i] = NewChild<Image>("icon_btn" + (i + 1), setGuildIcon.transform).gameObject;
		}
	}
}
