using System.Collections.Generic;
using UnityEngine;
using ElneRo;
using MasterClass;

/// <summary>
/// The stage screen holds the chests of the player's area. A new-unit reveal shown over this screen
/// holds its story events back until it ends.
/// </summary>
public class Stage_Main : GamePanel
{
	private const string AREA_BOX_OBJ_TAG = "Stage_AREA_BOX_OBJ_TAG";

	/// <summary> Template of the chest slots (AreaBox_OneSlot), hidden </summary>
	public GameObject areaBoxObj;

	bool m_IsGetNewUnit = false;
	private List<GameObject> m_AreaBoxObjList = new List<GameObject>();

	public override void In()
	{
		base.In();
		SetAreaBoxes();
	}

	/// <summary>
	/// True while a new-unit reveal is showing over this screen.
	/// </summary>
	public void SetGetNewUnitEnd(bool value)
	{
		m_IsGetNewUnit = value;
	}

	/// <summary>
	/// Once no reveal is showing, plays the story event of the stage the player is on.
	/// </summary>
	public void CheckEvent()
	{
		if (!m_IsGetNewUnit && !MonoBehaviourSingleton<EventManager>.Instance.IsPlaying)
		{
			MonoBehaviourSingleton<EventManager>.Instance.CheckEvent(EventManager.StoryType.Gameplay, MonoBehaviourSingleton<DataManager>.Instance.CurrentStageID, null);
		}
	}

	/// <summary>
	/// One chest slot for each area_box_data box of the player's area: the area of the stage the
	/// player is on, or when that is no main or elite stage, of the furthest main stage open.
	/// </summary>
	private void SetAreaBoxes()
	{
		PoolManager.Instance.DespawnList(AREA_BOX_OBJ_TAG, m_AreaBoxObjList);
		Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<Area_Data>(ENUM.MasterData.area_data);
		string stageId = DataManager.Instance.CurrentStageID;
		if (!areaData.area_of_stage.ContainsKey(stageId) || GameManager.Instance.IsEventStage(stageId))
		{
			stageId = GameAPI.Instance.GetPlayer_Stage().deep_id;
		}
		foreach (KeyValuePair<string, Area_Box_Data> box in MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Area_Box_Data>>(ENUM.MasterData.area_box_data))
		{
			if (box.Value.conditions == areaData.area_of_stage[stageId])
			{
				GameObject slot = PoolManager.Instance.SpawnInList(AREA_BOX_OBJ_TAG, areaBoxObj, m_AreaBoxObjList);
				slot.SetActive(true);
				slot.GetComponent<AreaBox_OneSlot>().SetInfo(DataManager.Instance.GetStageAreaType(stageId), box.Key);
			}
		}
	}
}
