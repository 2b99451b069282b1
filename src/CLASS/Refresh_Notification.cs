using System.Collections.Generic;

namespace CLASS
{
	/// <summary>
	/// The "refresh_notification" part of a server reply. currency is keyed by the Currency number,
	/// ap_info by the name of the User_Data field it sets.
	/// </summary>
	public class Refresh_Notification
	{
		public Notification refresh_notification;

		public class Notification
		{
			public Dictionary<string, int> currency;
			public Dictionary<string, int> ap_info;
			public int player_level;
			public int player_exp;
			public Dictionary<string, int> quartz;
		}
	}
}
