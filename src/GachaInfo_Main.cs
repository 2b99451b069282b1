/*
 * Shows the gacha machines in five tabs and handles paging between them. In loads master tables
 * and the background, then requests the gacha list. OnGachaList drops closed machines, writes the
 * filtered list back to the GameAPI cache and groups the rest by machine_type into
 * newGachaDataList. It then picks the tab and machine, and hands off to base.In through
 * LoadUnitResources("OnIn"). nowTabType and viewIndex index into that dictionary throughout. The
 * arrow buttons and a repeating auto-scroll timer both run ChangeGachaAnimation, which slides the
 * view out, steps viewIndex with wraparound, rebuilds the reward icons and slides back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Linq;

using ElneRo;
using APIClass;
using MasterClass;

public class GachaInfo_Main : GamePanel
{
	/// <summary>
	/// Holds one icon per entry of m_Reward_List; CreateCharIcons rebuilds it and OnOut resets it.
	/// </summary>
	public FourAnchorScrollSnap fourAnchorScrollSnap;
	public GameObject unit_root;
	public GameObject buttons_obj;
	public GameObject icon_obj;

    public GameObject unitTab_btn;
    public GameObject awakeTab_btn;
    public GameObject friendTab_btn;
    public GameObject soulWeaponTab_btn;
    public GameObject soulTab_btn;

    public GameObject gachaView_obj;

    /// <summary>
    /// Red dots indexed by tab type minus one (unit at 0 through soul at 4); CheckRedPoint only
    /// turns them on, and Out turns them all off.
    /// </summary>
    public GameObject[] redPoints_obj;

    /// <summary>
    /// Only element 0 is used in this class; it shows the machine at viewIndex.
    /// </summary>
    public GachaView[] gachaView;
    public GachaUnit unitView;
    public GachaItem itemView;

	/// <summary>
	/// Series id of the machine to open on, set by SetInfo; ChangeTab replaces it with the tab's
	/// first machine when the tab lacks it, and OnOut clears it.
	/// </summary>
	string m_MachineID = string.Empty;
    int gridIndex = 1;
    /// <summary>
    /// Seconds the auto-scroll timer waits before sliding to the next machine.
    /// </summary>
    float autoCoolTime = 5f;
    /// <summary>
    /// One-shot timer built by PlayAutoScrol; every restart kills the previous one first so two
    /// never run together.
    /// </summary>
    Sequence autoSequence;
    /// <summary> The running slide of ChangeGachaAnimation; OnOut kills it before it reaches the cleared list </summary>
    Sequence slideSequence;
    /// <summary>
    /// Set when the requested machine turns out closed, which forces OnGachaList to fall back to
    /// the unit tab.
    /// </summary>
    bool isHaveStop = false;
    public RawImage backghround_rawImage;

    /// <summary>
    /// Stays true until an arrow button is pressed; after that no timer is restarted until OnOut
    /// sets it back.
    /// </summary>
    bool isPlayAutoScrol = true;

    /// <summary>
    /// A GachaTabType value, used as the key into newGachaDataList.
    /// </summary>
    int nowTabType;
    /// <summary>
    /// Position of the shown machine within newGachaDataList[nowTabType].
    /// </summary>
    int viewIndex;

    /// <summary>
    /// While true, the arrow buttons are ignored and CreateCharIcons hides unit_root.
    /// </summary>
    bool isLerp = false;
    /// <summary>
    /// Open machines grouped by machine_type in server order; a type with no open machine has no
    /// key at all.
    /// </summary>
    Dictionary<int, List<Gacha_List.Gacha_List_Data>> newGachaDataList = new Dictionary<int, List<Gacha_List.Gacha_List_Data>>();

    private Dictionary<string, UI_Activate_Data> m_UIActiveData = null;
    /// <summary>
    /// Rewards of the shown machine whose sequence is above 0; icon index i maps to entry i.
    /// </summary>
    List<Gacha_List.Reward_List> m_Reward_List = new List<Gacha_List.Reward_List>();
    
    //master
    Dictionary<string, Item_Data> item_data;
    Dictionary<string, Character_Data> m_CharacterData = null;
    Dictionary<string, Char_Info_Data> m_CharInfoData = null;
    Dictionary<string, Char_Intimacy_Data> m_CharIntimacyData = null;
    /// <summary>
    /// Passed to each GetMaster_Data call that takes it and then to ResetMasterData in Out; the
    /// ui_activate_data load does not pass it.
    /// </summary>
    List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
	/// <summary>
	/// All seven buttons share OnClickFunction, which tells them apart by comparing the clicked
	/// object.
	/// </summary>
	void Start()
	{
        EventListener.Get(ElneRo.Utility.GetGameObject(buttons_obj, "Left_Btn")).onClick = OnClickFunction;
        EventListener.Get(ElneRo.Utility.GetGameObject(buttons_obj, "Right_Btn")).onClick = OnClickFunction;

        EventListener.Get(unitTab_btn).onClick = OnClickFunction;
        EventListener.Get(awakeTab_btn).onClick = OnClickFunction;
        EventListener.Get(friendTab_btn).onClick = OnClickFunction;
        EventListener.Get(soulWeaponTab_btn).onClick = OnClickFunction;
        EventListener.Get(soulTab_btn).onClick = OnClickFunction;
	}

	#region Overrid Func
	/// <summary>
	/// Views start at alpha 0 so FocusObject can fade them in. The "OnIn" user data travels through
	/// OnGachaList to LoadUnitResources, so base.In runs only after a successful list response.
	/// </summary>
	public override void In()
	{
        m_CharacterData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data, resetList);
        m_CharIntimacyData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Char_Intimacy_Data>>(ENUM.MasterData.char_intimacy_data, resetList);
        m_CharInfoData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Char_Info_Data>>(ENUM.MasterData.char_info_data, resetList);
        m_UIActiveData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, UI_Activate_Data>>(ENUM.MasterData.ui_activate_data);
        item_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(ENUM.MasterData.item_data, resetList);

        Utility.SetAlpha(unitView.transform, 0f);
        Utility.SetAlpha(itemView.transform, 0f);

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadBackground("gacha_bg", backghround_rawImage);
        MonoBehaviourSingleton<GameAPI>.Instance.Gacha_List(OnGachaList, true, "OnIn");
	}

	protected override void OnIn()
	{
        // CheckRedPoint below skips a tab whose machines were all dropped as closed.
        MonoBehaviourSingleton<GamePanelManager>.Instance.RemovePastPanel(ENUM.GamePanelType.GachaInfo); 
        CheckLockLv();
        CheckRedPoint();
        // Builds the icons for the tab and machine that OnGachaList chose.
        CreateCharIcons();
    }

    /// <summary>
    /// The first argument is the machine series id to open on; Utility.LoadString is given an
    /// empty-string default.
    /// </summary>
    public override void SetInfo(params object[] _data)
    {
        m_MachineID = Utility.LoadString(_data[0], string.Empty);

    }

	/// <summary>
	/// Returns the panel to its starting state for the next In. The Clear matters because
	/// OnGachaList appends to newGachaDataList without clearing it, so a second visit would
	/// otherwise hold every machine twice.
	/// </summary>
	protected override void OnOut()
    {
        m_MachineID = string.Empty;
        isHaveStop = false;
        isPlayAutoScrol = true;
        backghround_rawImage.texture = null;
        unitView.Reset();
        fourAnchorScrollSnap.Reset();
        gachaView[0].Reset();
        newGachaDataList.Clear();
        // A slide still running is dropped with the buttons lock it holds.
        if (slideSequence.IsPlaying())
        {
            slideSequence.Kill();
            MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
        }
        // Kill(true) ends the timer without its callback (a sequence's callbacks run only as it
        // plays), so no slide starts.
        autoSequence.Kill(true);
    }

    /// <summary>
    /// Releases the master tables gathered in resetList and hides the red dots before the base exit
    /// runs.
    /// </summary>
    public override void Out(UnityAction action)
    {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);

        for (int i = 0; i < redPoints_obj.Length; i++) 
        {
            redPoints_obj[i].SetActive(false);
        }
        base.Out(action);
    }
	#endregion

    #region Private Func

    /// <summary>
    /// Runs only on success; on failure nothing is built and base.In is never reached.
    /// </summary>
    private void OnGachaList(bool isSuccess, int errorCode, object userData)
    {
        if(isSuccess)
        {
            List<Gacha_List.Gacha_List_Data> openGachaList = new List<Gacha_List.Gacha_List_Data>();
            openGachaList = MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list.ToList();
            
            // This scan runs on the unfiltered list, so a requested machine that is closed is
            // still found and can set isHaveStop.
            for(int i = 0; i < MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list.Length; i++)
            {
                if(m_MachineID == MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list[i].gacha_series_id)
                {
                    // A machine counts as closed when its daily limit is used up or every one of
                    // its gachas is stopped.
                    if(MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list[i].daily_limit_last_count == 0 || !CheckGachaState(MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list[i]))
                    {
                        isHaveStop = true;
                    }
                    nowTabType = MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list[i].machine_type;
                }
            }

            // The i-- recheck is needed because RemoveAt shifts the next element into slot i;
            // without it, two closed machines in a row would leave the second one in place.
            for (int i = 0; i < openGachaList.Count; i++)
            {
                if(openGachaList[i].daily_limit_last_count == 0 || !CheckGachaState(openGachaList[i]))
                {
                    openGachaList.RemoveAt(i);
                    i--;
                }
            }
            // Later GetGacha_List calls, including the loop below, see only open machines.
            MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list = openGachaList.ToArray();
            
            // For example, machine types [1, 3, 1] for machines a, b, c give {1: [a, c], 3: [b]}.
            for(int i = 0; i < MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list.Length; i++)
            {
                int machine_type = MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list[i].machine_type;
                if(!newGachaDataList.ContainsKey(MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list[i].machine_type))
                {
                    newGachaDataList.Add(machine_type, new List<Gacha_List.Gacha_List_Data>());
                }
               newGachaDataList[machine_type].Add(MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list[i]);
            }

            if(isHaveStop || !MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_List().gacha_list.Any(data => data.gacha_series_id == m_MachineID))
            {
                // No preference, or an id that names no listed machine, also falls back. The unit
                // tab is the fallback, so it must hold at least one open machine or ChangeTab fails
                // on index 0.
                nowTabType = (int)GachaTabType.unit;
            }
            // ChangeTab must run before UpdateUI, since UpdateUI reads the nowTabType and
            // m_MachineID it sets.
            ChangeTab(nowTabType);
            UpdateUI();
            
            unitTab_btn.GetComponent<Text>("Tab_Text").text = Localization.GetString("033000016"); //유닛
            friendTab_btn.GetComponent<Text>("Tab_Text").text = Localization.GetString("023000047");
            awakeTab_btn.GetComponent<Text>("Tab_Text").text = Localization.GetString("036000080");
            soulWeaponTab_btn.GetComponent<Text>("Tab_Text").text = Localization.GetString("030000099"); // 영혼석 무기
            soulTab_btn.GetComponent<Text>("Tab_Text").text = Localization.GetString("030000098"); // 영혼석

            // The user data is "OnIn" when the request came from In, so this call finishes
            // entering the panel.
            LoadUnitResources(Utility.LoadString(userData, string.Empty));
        }
    }

    /// <summary>
    /// Counts the machine's gachas in the Stop state. For example, 3 of 3 stopped gives false and 2
    /// of 3 gives true. An empty gachas array gives 0 &gt;= 0, so the machine counts as closed.
    /// </summary>
    bool CheckGachaState(Gacha_List.Gacha_List_Data data)
    {
        int stopCnt = 0;
        for(int i = 0; i < data.gachas.Length; i++)
        {
            if(MonoBehaviourSingleton<DataManager>.Instance.GetGahaState(data.gachas[i].state) == ENUM.GACHA_STATE.Stop)
            {
                stopCnt++;
            }
        }

        return stopCnt >= data.gachas.Length ? false : true;
    }

    /// <summary>
    /// Shows each tab's Lock overlay while the player's level is below the act_lv of its
    /// ui_activate entry: "22" for the soul weapon tab, "20" for the soul tab.
    /// </summary>
    void CheckLockLv()
    {
        ElneRo.Utility.GetGameObject(soulWeaponTab_btn, "Lock").SetActive(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level < m_UIActiveData["22"].act_lv);
        ElneRo.Utility.GetGameObject(soulTab_btn, "Lock").SetActive(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level < m_UIActiveData["20"].act_lv);
    }

    /// <summary>
    /// Lights a tab's dot when any of its machines still has daily free pulls. The soul weapon and
    /// soul tabs are checked only once their level requirement is met.
    /// </summary>
    void CheckRedPoint()
    {
        bool isSoulWeapon = false;
        bool isSoul = false;

        isSoulWeapon = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= m_UIActiveData["22"].act_lv ? true : false;
        isSoul = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= m_UIActiveData["20"].act_lv ? true : false;

        // Covers tab types 1 to 3; a type with no key is skipped by the ContainsKey test in the
        // inner loop condition.
        for(int i = (int)GachaTabType.unit; i <= (int)GachaTabType.weaponAwake; i++)
        {
            for(int j = 0; newGachaDataList.ContainsKey(i) && j < newGachaDataList[i].Count; j++)
            {
                if(newGachaDataList[i][j].daily_free_last_count > 0) redPoints_obj[i - 1].SetActive(true);
            }
        }

        if(isSoulWeapon && newGachaDataList.ContainsKey((int)GachaTabType.soulWeapon))
        {
            for(int k = 0; k < newGachaDataList[(int)GachaTabType.soulWeapon].Count; k++)
            {
                if(newGachaDataList[(int)GachaTabType.soulWeapon][k].daily_free_last_count > 0) redPoints_obj[3].SetActive(true);
            }
        }

        if(isSoul && newGachaDataList.ContainsKey((int)GachaTabType.soul))
        {
            for(int m = 0; m < newGachaDataList[(int)GachaTabType.soul].Count; m++)
            {
                if(newGachaDataList[(int)GachaTabType.soul][m].daily_free_last_count > 0) redPoints_obj[4].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Steps viewIndex one place with wraparound and shows that machine. With 3 machines, index 0
    /// and dir 0 give 2, and index 2 and dir 1 give 0. Any dir other than 0 moves right.
    /// </summary>
    void CheckLastItem(int dir) // 0:left 1:right
    {
        if(dir == 0)
        {
            viewIndex =  (viewIndex - 1) < 0 ? newGachaDataList[nowTabType].Count - 1 : viewIndex - 1;
        }
        else
        {
            viewIndex = (viewIndex + 1) >= newGachaDataList[nowTabType].Count ? 0 : viewIndex + 1;
        }
        gachaView[0].SetInfo(newGachaDataList[nowTabType][viewIndex], viewIndex, nowTabType);
    }

	/// <summary>
	/// Populate receives FocusObject and UpdateObject as callbacks; the loop below then fills every
	/// returned icon once right away.
	/// </summary>
	void CreateCharIcons()
	{
        fourAnchorScrollSnap.Clear();

        m_Reward_List.Clear();
        for(int i = 0; i < newGachaDataList[nowTabType][viewIndex].reward_list.Length; i++)
        {
            if (newGachaDataList[nowTabType][viewIndex].reward_list[i].sequence > 0)
            {
                m_Reward_List.Add(newGachaDataList[nowTabType][viewIndex].reward_list[i]);
            }
        }
        GameObject[] icons = fourAnchorScrollSnap.Populate(icon_obj, m_Reward_List.Count, FocusObject, UpdateObject);
        

		for (int i = 0; i < icons.Length; i++)
            UpdateObject(icons[i], i);
		unit_root.SetActive(!isLerp);
	}

	/// <summary>
	/// Shows the unit view for unit rewards and the item view for all others. It fades the shown
	/// view from 0 to 1 over one second and clears the button lock when the fade ends.
	/// </summary>
	void FocusObject(GameObject go, int index)
	{
        if(MonoBehaviourSingleton<DataManager>.Instance.GetRewardType(m_Reward_List[index].type) == ENUM.GACHA_REWARD_TYPE.Unit)
        {
            itemView.gameObject.SetActive(false);
            unitView.gameObject.SetActive(true);
            unitView.transform.parent.gameObject.SetActive(true);
            unitView.SetInfo(GetRewardID(index));

            float alpha = 0;
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => alpha, x => alpha = x, 1, 1).OnUpdate(() => 
            {
                unitView.transform.SetAlpha(alpha);
            })).AppendCallback(() => 
            {
                MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
            });
            
            // The spine animation starts at once, alongside the fade rather than after it.
            unitView.PlaySpine(GetRewardID(index));
        }
        else
        {
            unitView.gameObject.SetActive(false);
            unitView.transform.parent.gameObject.SetActive(false);
            itemView.gameObject.SetActive(true);
            itemView.SetInfo(m_Reward_List[index]);
            
            float alpha = 0;
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => alpha, x => alpha = x, 1, 1).OnUpdate(() => 
            {
                itemView.transform.SetAlpha(alpha);
            })).AppendCallback(() => 
            {
                MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
            });
        }
	}

	/// <summary>
	/// index is a position in m_Reward_List, the same numbering the icons were created with.
	/// </summary>
	void UpdateObject(GameObject go, int index)
	{
		go.GetComponent<Gacha_OneSlot>().SetGachaOneSlotInfo(m_Reward_List[index]);
	}

	/// <summary>
	/// Moves viewIndex to the machine named by m_MachineID and shows it. ChangeTab makes
	/// m_MachineID name a machine of this tab, so it is normally found. If it is not, viewIndex
	/// keeps the 0 that ChangeTab set.
	/// </summary>
	void UpdateUI()
	{
		for(int i = 0; i < newGachaDataList[nowTabType].Count; i++)
		{
			if((m_MachineID != string.Empty) && newGachaDataList[nowTabType][i].gacha_series_id == m_MachineID)
			{
				viewIndex = i;
				gachaView[0].SetInfo(newGachaDataList[nowTabType][viewIndex], viewIndex, nowTabType);
			}
		}
        // Arrows are shown only when there is another machine to page to.
        buttons_obj.SetActive(newGachaDataList[nowTabType].Count > 1);
    }

    /// <summary>
    /// After autoCoolTime seconds the callback slides right, but only if the tab still has more
    /// than one machine. ChangeGachaAnimation calls this again at its end, which makes the cycle
    /// repeat.
    /// </summary>
    public void PlayAutoScrol()
    {
        autoSequence = DOTween.Sequence();
        autoSequence.AppendInterval(autoCoolTime)
                    .AppendCallback(() =>
                    {
                        if (newGachaDataList[nowTabType].Count > 1)
                        {
                            MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true);
                            ChangeGachaAnimation(1);
                        }
                    });
    }

    string GetRewardID(int index)
    {
        return m_Reward_List[index].id;
    }

    /// <summary>
    /// Collects distinct names from the shown machine's rewards: type 1 rewards use their id as is.
    /// Type 2 rewards whose item type is 3 drop "frag_" (for example "frag_abc" gives "abc"), and
    /// item type 4 drops "soul_". The state then chooses the follow-up: "Update" rebuilds the
    /// icons, "OnIn" starts the music and base.In, and any other string does neither.
    /// </summary>
    void LoadUnitResources(string state)
    {
        List<string> loadNames = new List<string>();
        foreach(var reward in newGachaDataList[nowTabType][viewIndex].reward_list)
        {
            if(reward.type == 1 && !loadNames.Contains(reward.id))
            {
                loadNames.Add(reward.id);
            }
            else if(reward.type == 2)
            {
                if(MonoBehaviourSingleton<DataManager>.Instance.GetItemData(reward.id).type == 3)
                {
                    string weaponId = Utility.LoadString(reward.id, string.Empty).Replace("frag_", string.Empty);
                    if(!loadNames.Contains(weaponId))
                    {
                        loadNames.Add(weaponId);
                    }
                }
                else if(MonoBehaviourSingleton<DataManager>.Instance.GetItemData(reward.id).type == 4)
                {
                    string charId = Utility.LoadString(reward.id, string.Empty).Replace("soul_", string.Empty);
                    if(!loadNames.Contains(charId))
                    {
                        loadNames.Add(charId);
                    }
                }
            }
        }

        if(state == "Update")
        {
            CreateCharIcons();
        }

        if(state == "OnIn")
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayBGMSmooth("gacha_bgm_Loop");
            base.In();
        }
    }
    #endregion

    #region btn Func
    /// <summary>
    /// Values start at 1 to match the machine_type keys of newGachaDataList; a tab's red dot sits
    /// at value minus one.
    /// </summary>
    private enum GachaTabType
    {
        unit = 1,
        frind,
        weaponAwake,
        soulWeapon,
        soul,
    }
    /// <summary>
    /// If the tab has no open machines this returns at once, so a click's following UpdateUI and
    /// icon rebuild redraw the tab already shown.
    /// </summary>
    void ChangeTab(int type)
    {
        // A tab whose machines were all dropped as closed has no entry and is not switched to.
        if (!newGachaDataList.ContainsKey(type)) return;
        nowTabType = type;
        // The requested machine stays when this tab holds it.
        if (!newGachaDataList[nowTabType].Exists(data => data.gacha_series_id == m_MachineID))
        {
            m_MachineID = newGachaDataList[nowTabType][0].gacha_series_id;
        }
        // Reset here; UpdateUI then moves it to the machine named by m_MachineID.
        viewIndex = 0;

        // The old timer is killed even when the new tab cannot auto-scroll; a new one starts only
        // if no event is playing and there are at least two machines.
        if(isPlayAutoScrol)
        {
            autoSequence.Kill(true);
            if(!MonoBehaviourSingleton<EventManager>.Instance.IsPlaying &&  newGachaDataList[nowTabType].Count > 1) //넘길수있는 뽑기가 2개이상일때
            {
                PlayAutoScrol();
            }
        }

        // All five tabs are repainted, so the previous tab turns back to its off look.
        SetTabSprite(unitTab_btn, (int)GachaTabType.unit);
        SetTabSprite(friendTab_btn, (int)GachaTabType.frind);
        SetTabSprite(awakeTab_btn, (int)GachaTabType.weaponAwake);
        SetTabSprite(soulWeaponTab_btn, (int)GachaTabType.soulWeapon);
        SetTabSprite(soulTab_btn, (int)GachaTabType.soul);
    }

    void SetTabSprite(GameObject tab_btn, int targetPage)
    {
        tab_btn.GetComponent<Image>("TabBack_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(nowTabType == targetPage ? CONST.TAB_H_ON_SPRITE_NAME : CONST.TAB_H_OFF_SPRITE_NAME);
        tab_btn.GetComponent<Text>("Tab_Text").color = Utility.HexToColor(nowTabType == targetPage ? CONST.TAB_ON_TEXT_COLOR : CONST.TAB_OFF_TEXT_COLOR);
    }

    /// <summary>
    /// Slides the view to x -256 in 0.25 s, swaps the content while the buttons are locked, waits
    /// 0.5 s, and slides to x 958 in 0.25 s. It then unlocks the buttons and, if auto mode is still
    /// on, starts the next timer.
    /// </summary>
    void ChangeGachaAnimation(int dir)
    {
        Sequence seq = DOTween.Sequence();
        slideSequence = seq;
        seq.Append(gachaView_obj.GetComponent<RectTransform>().DOAnchorPosX(-256, 0.25f))
            .AppendCallback(() => 
            {
                MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true);
                // Wraps to 0 once it reaches the tab's machine count.
                gridIndex = (gridIndex + 1) < newGachaDataList[nowTabType].Count ? (gridIndex + 1) : 0;
                CheckLastItem(dir);
                // The icons are rebuilt here, between the two moves, for the machine CheckLastItem
                // just chose.
                LoadUnitResources("Update");
            })
            .AppendInterval(0.5f)
            .Append(gachaView_obj.GetComponent<RectTransform>().DOAnchorPosX(958, 0.25f))
            .AppendCallback(()=>
            {
                MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
                if(isPlayAutoScrol) PlayAutoScrol();
            }); 
    } 

    /// <summary>
    /// isPlayAutoScrol is left unchanged, so SetAutoScrol can start the timer again later.
    /// </summary>
    public void PauseAutoScrol()
    {
        autoSequence.Kill(true);
    }

    /// <summary>
    /// Same restart rule as ChangeTab, except that it does not check EventManager.IsPlaying.
    /// </summary>
    public void SetAutoScrol()
    {
        if(isPlayAutoScrol)
        {
            autoSequence.Kill(true); 
            if(newGachaDataList[nowTabType].Count > 1)//넘길수있는 뽑기가 2개이상일때
            {
                PlayAutoScrol();
            }
        } 
    } 
    #endregion

    /// <summary>
    /// An arrow press turns auto scroll off for the rest of this visit. A tab press runs ChangeTab,
    /// then UpdateUI, then the icon rebuild, in that order, because the icons read the viewIndex
    /// that UpdateUI sets.
    /// </summary>
    void OnClickFunction(GameObject btn) 
	{
		if(btn == ElneRo.Utility.GetGameObject(buttons_obj, "Left_Btn") && !isLerp)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");  
			isPlayAutoScrol = false;
            PauseAutoScrol();
            ChangeGachaAnimation(0);
		}
        else if(btn == ElneRo.Utility.GetGameObject(buttons_obj, "Right_Btn") && !isLerp)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");  
            isPlayAutoScrol = false;
            PauseAutoScrol();
            ChangeGachaAnimation(1);
        }
        else if(btn == unitTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");  
            ChangeTab((int)GachaTabType.unit);
            UpdateUI();
            LoadUnitResources("Update");
        }
        else if(btn == awakeTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");  
            ChangeTab((int)GachaTabType.weaponAwake);
            UpdateUI();
            LoadUnitResources("Update"); 
        }
        else if(btn == friendTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");  
            ChangeTab((int)GachaTabType.frind);
            UpdateUI();
            LoadUnitResources("Update");
        }
        else if(btn == soulWeaponTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");  
            // Below the unlock level the tab does not change; a toast shows the required level
            // instead.
            if(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= m_UIActiveData["22"].act_lv)
            {
                ChangeTab((int)GachaTabType.soulWeapon);
                UpdateUI();
                LoadUnitResources("Update");
            }
            else
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("015000059", m_UIActiveData["22"].act_lv), 1.0f);
            }
        }
        else if(btn == soulTab_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
            if(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level >= m_UIActiveData["20"].act_lv) 
            {
                ChangeTab((int)GachaTabType.soul);
                UpdateUI();
                LoadUnitResources("Update");
            }
            else
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("015000059", m_UIActiveData["20"].act_lv), 1.0f);
            }
        }
	}
}
