namespace MasterClass
{
	/// <summary>
	/// name is the title's text id, count the progress to reach, reward a cmn_reward_data key.
	/// movetype is a BUTTON_GOTO_TYPE number, -1 for none.
	/// </summary>
	public class Mission_Data
	{
		public string name;
		public int count;
		public string reward;
		public int movetype;
		public string movevalue;
	}
}
