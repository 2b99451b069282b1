using UnityEngine;

/// <summary>
/// Result of a daily-dungeon sweep: its reward rows (SweepReward_OneSlot) play one after another.
/// </summary>
public class Popup_SPStageSweepResult : GamePanel
{
	private int m_ShownRows;

	/// <summary>
	/// Plays the next row that has not played yet; a row calls this again when its items are shown.
	/// </summary>
	public void ShowNext()
	{
		SweepReward_OneSlot[] rows = GetComponentsInChildren<SweepReward_OneSlot>();
		if (m_ShownRows < rows.Length)
		{
			rows[m_ShownRows++].ShowItemAnimation();
		}
	}
}
