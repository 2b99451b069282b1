using System;

namespace CLASS
{
	/// <summary>
	/// The time left until an end time, as GameManager.CheckTimeLeft fills it.
	/// </summary>
	public class TimeLeftInfo
	{
		public DateTime dateTime;
		public TimeSpan timeSpan;
		public string displayString;
		public string displayStringColorStr;
		public bool timeOut;
	}
}
