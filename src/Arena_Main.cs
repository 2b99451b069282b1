using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The arena screen. Its screen is not among these files: it keeps whether the PvP defence team has
/// been set, which the unit picker marks in the prefs when it opens in PvPDef mode.
/// </summary>
public class Arena_Main : GamePanel
{
	private bool m_IsSetDefenseTeam = false;

	public void CheckIsSetDefenseTeam()
	{
		m_IsSetDefenseTeam = ObscuredPrefs.GetBool(CONST.Player_Perfs_Keys_Is_PvP_Defense_Team_Setted + CONST.Player_Uid, false);
	}
}
