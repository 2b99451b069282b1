using System;
using System.Collections.Generic;
using APIClass;
using DG.Tweening;
using ElneRo;
using MasterClass;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One owned unit in the list of Popup_SelectUnit: name, level and power, and marks for the leader,
/// the unit's place in the party being edited and a unit away exploring. A tap hands the unit id to
/// the popup, which decides what it means; the marks are read back from the popup.
/// </summary>
public class Unit_OneSlot : MonoBehaviour
{
	public Text name_text;
	public Text level_text;
	public Text power_text;
	/// <summary> Shown on the leader in Leader mode </summary>
	public GameObject leader_obj;
	/// <summary> Shown with the unit's place (1 to 5) when it is in the party being edited </summary>
	public GameObject party_obj;
	/// <summary> Shown on a unit that is away exploring (Explore mode) </summary>
	public GameObject explore_obj;

	private int m_UnitId;
	private ENUM.SelectType m_SelectType;
	private Action<int> m_OnClick;

	private void Start()
	{
		EventListener.Get(gameObject).onClick = OnClickFunction;
	}

	public void SetInfo(int unitId, int partyIndex, ENUM.SelectType selectType, Action<int> onClick)
	{
		m_UnitId = unitId;
		m_SelectType = selectType;
		m_OnClick = onClick;
		string id = unitId.ToString();

		Dictionary<string, Character_Data> characterData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data);
		name_text.text = characterData.ContainsKey(id) ? Localization.GetString(characterData[id].name) : id;
		Player_Unit.Unit_Data unitData = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[id];
		level_text.text = "Lv." + unitData.lv;
		power_text.text = unitData.power.ToString();

		leader_obj.SetActive(false);
		explore_obj.SetActive(false);
		if (selectType == ENUM.SelectType.Leader)
		{
			party_obj.SetActive(false);
			SetLeader(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.leader_unit);
		}
		else if (selectType == ENUM.SelectType.Explore)
		{
			SetExploreUnit(id);
		}
		else
		{
			SetPartyUnit();
		}
	}

	/// <summary>
	/// Shows the unit's place in the party that the popup is editing, or nothing when it is not in it.
	/// </summary>
	public void SetPartyUnit()
	{
		int index = GetSelectUnit().CheckParty(m_UnitId);
		party_obj.SetActive(index > -1);
		if (index > -1)
		{
			Utility.GetComponent<Text>(party_obj, "Party_Text").text = (index + 1).ToString();
		}
	}

	/// <summary>
	/// unitId is the leader now; the mark is shown when it is this unit.
	/// </summary>
	public void SetLeader(string unitId)
	{
		leader_obj.SetActive(unitId == m_UnitId.ToString());
		if (leader_obj.activeSelf)
		{
			Utility.GetComponent<Text>(leader_obj, "Leader_Text").text = Localization.GetString("unit_oneslot_leader");
		}
	}

	/// <summary>
	/// Refreshes the marks after unitId was tapped in Explore mode: the place in the exploration team,
	/// or the exploring mark for a unit that is already out.
	/// </summary>
	public void SetExploreUnit(string unitId)
	{
		if (unitId != m_UnitId.ToString())
		{
			return;
		}
		// Without an exploration list nobody is out exploring.
		bool isExploring = MonoBehaviourSingleton<GameAPI>.Instance.GetExplore_Get_Explore_List() != null && GetSelectUnit().CheckIsExploring(m_UnitId);
		explore_obj.SetActive(isExploring);
		if (isExploring)
		{
			Utility.GetComponent<Text>(explore_obj, "Explore_Text").text = Localization.GetString("unit_oneslot_exploring");
			party_obj.SetActive(false);
		}
		else
		{
			SetPartyUnit();
		}
	}

	/// <summary>
	/// A short bounce when the unit joins (partyValue is its id) or leaves (0) the party.
	/// </summary>
	public void UseAnimation(int partyValue)
	{
		transform.localScale = partyValue == 0 ? new Vector3(0.9f, 0.9f, 1f) : new Vector3(1.1f, 1.1f, 1f);
		transform.DOScale(Vector3.one, 0.15f);
	}

	private Popup_SelectUnit GetSelectUnit()
	{
		return MonoBehaviourSingleton<PanelManager>.Instance.GetPopPanelScript<Popup_SelectUnit>(ENUM.PopPanelType.SelectUnit);
	}

	private void OnClickFunction(GameObject go)
	{
		if (m_OnClick != null)
		{
			m_OnClick(m_UnitId);
		}
	}
}
