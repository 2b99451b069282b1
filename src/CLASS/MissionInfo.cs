using System.Collections.Generic;
using ElneRo;
using ENUM;
using MasterClass;

namespace CLASS
{
	/// <summary>
	/// One row of the mission list. Status and progress come from the player's Mission_List, the
	/// title, goal and rewards from mission_data and cmn_reward_data. tabType is "1" daily or "2"
	/// achievement.
	/// </summary>
	public class MissionInfo
	{
		public string id;
		public string title;
		public int nowprogress;
		public int maxprogress;
		public int status;
		public ItemInfo[] itemarray;

		public MissionInfo(string missionId, string tabType)
		{
			var playerMission = MonoBehaviourSingleton<GameAPI>.Instance.GetMission_List().refresh_type[tabType].mission_data[missionId];
			Mission_Data missionData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Mission_Data>>(MasterData.mission_data)[missionId];
			Reward_Data.Reward_List_Data[] rewardList = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Cmn_Reward_Data>>(MasterData.cmn_reward_data)[missionData.reward].reward_list;

			id = missionId;
			title = Localization.GetString(missionData.name);
			nowprogress = playerMission.progress;
			maxprogress = missionData.count;
			status = playerMission.status;
			itemarray = new ItemInfo[rewardList.Length];
			for (int i = 0; i < rewardList.Length; i++)
			{
				itemarray[i] = new ItemInfo(rewardList[i].item_id, (ItemOneSlotType)rewardList[i].type, rewardList[i].count, rewardList[i].lv);
			}
		}
	}
}
