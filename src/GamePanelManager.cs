using System.Collections.Generic;
using UnityEngine;
using ElneRo;
using ENUM;

/// <summary>
/// The panel state that PanelManager keeps: the current main panel, the stack of open popups, the
/// back history of panel types and the panels in the middle of an in or out animation.
/// </summary>
public class GamePanelManager : MonoBehaviourSingleton<GamePanelManager>
{
	private GamePanel m_CurrentPanel;

	/// <summary> Open popups, the top one last </summary>
	private List<PopPanelType> m_PopPanels = new List<PopPanelType>();

	/// <summary> Panel types to go back to, the latest last </summary>
	private List<GamePanelType> m_PastPanels = new List<GamePanelType>();

	private HashSet<GamePanel> m_Transitions = new HashSet<GamePanel>();

	/// <summary>
	/// The main part of the current panel; null before any panel is shown.
	/// </summary>
	public GamePanel CurrentPanel { get { return m_CurrentPanel; } }

	/// <summary>
	/// The popup on top, or None when no popup is open.
	/// </summary>
	public PopPanelType CurrentPopPanelType { get { return m_PopPanels.Count > 0 ? m_PopPanels[m_PopPanels.Count - 1] : PopPanelType.None; } }

	/// <summary>
	/// True while any panel plays its in or out animation.
	/// </summary>
	public bool InTransition
	{
		get
		{
			m_Transitions.RemoveWhere(panel => panel == null);
			return m_Transitions.Count > 0;
		}
	}

	protected override void OnAwake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void ClosePopup(PopPanelType type)
	{
		MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(type);
	}

	public void RemovePastPanel(GamePanelType type)
	{
		m_PastPanels.RemoveAll(past => past == type);
	}

	public void SetCurrentPanel(GamePanel panel)
	{
		m_CurrentPanel = panel;
	}

	public void SetTransition(GamePanel panel, bool inTransition)
	{
		if (inTransition)
		{
			m_Transitions.Add(panel);
		}
		else
		{
			m_Transitions.Remove(panel);
		}
	}

	public bool IsPopPanelOpen(PopPanelType type)
	{
		return m_PopPanels.Contains(type);
	}

	/// <summary>
	/// Puts type on top of the open popups (moving it there when it is already open).
	/// </summary>
	public void PushPopPanel(PopPanelType type)
	{
		m_PopPanels.Remove(type);
		m_PopPanels.Add(type);
	}

	public void RemovePopPanel(PopPanelType type)
	{
		m_PopPanels.Remove(type);
	}

	public List<PopPanelType> GetPopPanels()
	{
		return new List<PopPanelType>(m_PopPanels);
	}

	/// <summary>
	/// Adds type to the back history; showing a type already in it cuts the history back to there.
	/// </summary>
	public void AddPastPanel(GamePanelType type)
	{
		CutPastPanel(type);
		m_PastPanels.Add(type);
	}

	/// <summary>
	/// Cuts the back history at type (type and everything after it), when type is in it.
	/// </summary>
	public void CutPastPanel(GamePanelType type)
	{
		int index = m_PastPanels.IndexOf(type);
		if (index >= 0)
		{
			m_PastPanels.RemoveRange(index, m_PastPanels.Count - index);
		}
	}

	/// <summary>
	/// Takes the latest type off the back history; false when it is empty.
	/// </summary>
	public bool PopPastPanel(out GamePanelType type)
	{
		type = default(GamePanelType);
		if (m_PastPanels.Count == 0)
		{
			return false;
		}
		type = m_PastPanels[m_PastPanels.Count - 1];
		m_PastPanels.RemoveAt(m_PastPanels.Count - 1);
		return true;
	}

	public void Clear()
	{
		m_CurrentPanel = null;
		m_PopPanels.Clear();
		m_PastPanels.Clear();
		m_Transitions.Clear();
	}
}
