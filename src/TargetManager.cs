using System.Collections.Generic;
using ElneRo;

/// <summary>
/// Picks the units that can be targeted.
/// </summary>
public class TargetManager : MonoBehaviourSingleton<TargetManager>
{
	/// <summary>
	/// The units of the list that are alive and on the field.
	/// </summary>
	public List<BasicAI> ActiveList(List<BasicAI> units)
	{
		List<BasicAI> list = new List<BasicAI>();
		foreach (BasicAI ai in units)
		{
			if (ai != null && !ai.IsDead && ai.gameObject.activeInHierarchy)
			{
				list.Add(ai);
			}
		}
		return list;
	}
}
