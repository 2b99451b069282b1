namespace CLASS
{
	/// <summary>
	/// The player's level and exp before the last push changed them, for the level-up animation.
	/// </summary>
	public class PlayerExpLvData
	{
		public int oldLv;
		public int oldExp;
		public bool needShowLvUpAnimation;
	}
}
