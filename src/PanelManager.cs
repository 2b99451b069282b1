using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using ElneRo;
using ENUM;

/// <summary>
/// Shows the screens. A panel type (CONST.PanelInfoDict) is made of parts (Main, Top, Bottom), each a
/// prefab loaded from PANEL_PATH; a popup is the prefab "Popup_" + its PopPanelType under POPUP_PATH.
/// Loaded parts are kept by prefab name, so a part that two panel types share (Equip_Top) is one
/// object. They live under a canvas of the current scene and are dropped with it (Clear).
/// The panel stack itself (current panel, open popups, back history) is kept in GamePanelManager.
/// </summary>
public class PanelManager : MonoBehaviourSingleton<PanelManager>
{
	#region Constants

	private const string PANEL_PATH = "Panel/";
	private const string POPUP_PATH = "Popup/";
	private const string POPUP_PREFIX = "Popup_";
	private const string CANVAS_NAME = "Canvas";
	private const string PANEL_LAYER = "Panels";
	private const string POPUP_LAYER = "Popups";

	/// <summary> The first scene; loading it starts the game over </summary>
	private const string FIRST_SCENE = "GalleTecLogo";
	private const string MENU_SCENE = "Menu";

	/// <summary> Store page opened by MessageType.Update </summary>
	private static readonly string STORE_URL = "https://play.google.com/store/apps/details?id=" + CONST.GAME_BID;

	/// <summary> Panel types that back navigation never returns to </summary>
	private static readonly List<GamePanelType> NO_HISTORY_PANELS = new List<GamePanelType> { GamePanelType.Loading, GamePanelType.Title, GamePanelType.Gameplay };

	#endregion

	#region Private Variables

	private GameObject m_Canvas;

	/// <summary> Loaded panel parts by prefab name </summary>
	private Dictionary<string, GamePanel> m_Panels = new Dictionary<string, GamePanel>();

	/// <summary> Loaded popups, PanelManager's own messages included </summary>
	private Dictionary<PopPanelType, GamePanel> m_PopPanels = new Dictionary<PopPanelType, GamePanel>();

	private GamePanelType? m_CurrentType;

	private ToastMessage_Panel m_Toast;

	private bool m_IsExitPop;

	private int m_PreloadCount;
	private int m_PreloadTotal;

	#endregion

	/// <summary>
	/// The open message is the exit-game prompt.
	/// </summary>
	public bool IsExitPop { get { return m_IsExitPop; } }

	protected override void OnAwake()
	{
		DontDestroyOnLoad(gameObject);
	}

	#region Panels

	/// <summary>
	/// Switches to the panel type: the parts of the current panel that the new one lacks play out,
	/// every part of the new one plays in. The panel left goes onto the back history.
	/// </summary>
	public void ShowPanel(GamePanelType type, float delay = 0f)
	{
		if (delay > 0f)
		{
			StartCoroutine(DelayShowPanel(type, delay));
			return;
		}

		GamePanelManager gamePanelManager = MonoBehaviourSingleton<GamePanelManager>.Instance;
		if (m_CurrentType.HasValue && m_CurrentType.Value != type && !NO_HISTORY_PANELS.Contains(m_CurrentType.Value))
		{
			gamePanelManager.AddPastPanel(m_CurrentType.Value);
		}
		gamePanelManager.CutPastPanel(type);
		Show(type);
	}

	/// <summary>
	/// Goes back to the latest panel of the back history; nothing happens when it is empty.
	/// </summary>
	public void ShowPreviousPanel()
	{
		GamePanelType type;
		if (MonoBehaviourSingleton<GamePanelManager>.Instance.PopPastPanel(out type))
		{
			Show(type);
		}
	}

	public void AddPastPanel(GamePanelType type)
	{
		MonoBehaviourSingleton<GamePanelManager>.Instance.AddPastPanel(type);
	}

	/// <summary>
	/// Hands data to that part's SetInfo; the part is loaded when it is not yet.
	/// </summary>
	public void SetPanelInfo(GamePanelType type, PanelType part, params object[] data)
	{
		GamePanel panel = LoadPart(type, part);
		if (panel != null)
		{
			panel.SetInfo(data);
		}
	}

	/// <summary>
	/// The component of that part (loaded when it is not yet); null when the type has no such part.
	/// </summary>
	public T GetPanelScript<T>(GamePanelType type, PanelType part = PanelType.Main) where T : GamePanel
	{
		GamePanel panel = LoadPart(type, part);
		if (panel == null)
		{
			return null;
		}
		T script = panel as T;
		return script != null ? script : panel.gameObject.GetComponent<T>();
	}

	/// <summary>
	/// The panel type is the one shown now.
	/// </summary>
	public bool HasPanel(GamePanelType type)
	{
		return m_CurrentType.HasValue && m_CurrentType.Value == type;
	}

	/// <summary>
	/// Unloads the parts of type (called from a panel's OnOut); parts that the panel shown now
	/// uses stay.
	/// </summary>
	public void RemovePanel(GamePanelType type)
	{
		string[] names;
		if (HasPanel(type) || !CONST.PanelInfoDict.TryGetValue(type, out names))
		{
			return;
		}

		List<string> current = m_CurrentType.HasValue ? new List<string>(CONST.PanelInfoDict[m_CurrentType.Value]) : new List<string>();
		foreach (string name in names)
		{
			GamePanel panel;
			if (!current.Contains(name) && m_Panels.TryGetValue(name, out panel))
			{
				m_Panels.Remove(name);
				if (panel != null)
				{
					Destroy(panel.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Loads every part of the panel types, one a frame; PreloadProgress tells how far it is.
	/// </summary>
	public IEnumerator PreloadPanel(GamePanelType[] types)
	{
		List<string> names = new List<string>();
		foreach (GamePanelType type in types)
		{
			string[] parts;
			if (CONST.PanelInfoDict.TryGetValue(type, out parts))
			{
				foreach (string name in parts)
				{
					if (!names.Contains(name))
					{
						names.Add(name);
					}
				}
			}
		}

		m_PreloadTotal = names.Count;
		m_PreloadCount = 0;
		foreach (string name in names)
		{
			LoadPanel(name);
			m_PreloadCount++;
			yield return null;
		}
	}

	/// <summary>
	/// 0..1 of the last PreloadPanel; 1 when nothing is being preloaded.
	/// </summary>
	public float PreloadProgress()
	{
		return m_PreloadTotal == 0 ? 1f : (float)m_PreloadCount / m_PreloadTotal;
	}

	/// <summary>
	/// Drops every panel and popup with the canvas and resets the panel stack (on scene change).
	/// </summary>
	public void Clear()
	{
		StopAllCoroutines();
		if (m_Canvas != null)
		{
			Destroy(m_Canvas);
		}
		m_Canvas = null;
		m_Panels.Clear();
		m_PopPanels.Clear();
		m_CurrentType = null;
		m_Toast = null;
		m_IsExitPop = false;
		m_PreloadCount = 0;
		m_PreloadTotal = 0;
		MonoBehaviourSingleton<GamePanelManager>.Instance.Clear();
	}

	private IEnumerator DelayShowPanel(GamePanelType type, float delay)
	{
		yield return new WaitForSecondsRealtime(delay);
		ShowPanel(type);
	}

	private void Show(GamePanelType type)
	{
		string[] names;
		if (!CONST.PanelInfoDict.TryGetValue(type, out names))
		{
			Debug.LogWarning("PanelManager: no panel " + type);
			return;
		}

		List<GamePanel> parts = new List<GamePanel>();
		foreach (string name in names)
		{
			parts.Add(LoadPanel(name));
		}

		if (m_CurrentType.HasValue)
		{
			foreach (string name in CONST.PanelInfoDict[m_CurrentType.Value])
			{
				GamePanel old;
				if (m_Panels.TryGetValue(name, out old) && old != null && !parts.Contains(old) && old.gameObject.activeSelf)
				{
					old.Out();
				}
			}
		}

		// Showing the current panel again while it is still coming in (its SetInfo has started it) does not start it twice.
		bool again = m_CurrentType == type;
		m_CurrentType = type;
		MonoBehaviourSingleton<GamePanelManager>.Instance.SetCurrentPanel(parts[MainIndex(names)]);
		foreach (GamePanel part in parts)
		{
			part.type = type;
			if (again && part.IsComingIn)
			{
				continue;
			}
			part.gameObject.SetActive(true);
			part.In();
		}
	}

	private GamePanel LoadPart(GamePanelType type, PanelType part)
	{
		string[] names;
		if (!CONST.PanelInfoDict.TryGetValue(type, out names))
		{
			return null;
		}
		foreach (string name in names)
		{
			if (PartOf(name) == part)
			{
				return LoadPanel(name);
			}
		}
		return null;
	}

	private GamePanel LoadPanel(string name)
	{
		GamePanel panel;
		if (!m_Panels.TryGetValue(name, out panel) || panel == null)
		{
			panel = Create(PANEL_PATH + name, name, GetLayer(PANEL_LAYER));
			m_Panels[name] = panel;
		}
		return panel;
	}

	/// <summary>
	/// The part a prefab is, by its name: "_Top", "_Bottom" or "_Bot", else Main.
	/// </summary>
	private static PanelType PartOf(string name)
	{
		if (name.EndsWith("_Top"))
		{
			return PanelType.Top;
		}
		if (name.EndsWith("_Bottom") || name.EndsWith("_Bot"))
		{
			return PanelType.Bottom;
		}
		return PanelType.Main;
	}

	private static int MainIndex(string[] names)
	{
		for (int i = 0; i < names.Length; i++)
		{
			if (PartOf(names[i]) == PanelType.Main)
			{
				return i;
			}
		}
		return 0;
	}

	#endregion

	#region Popups

	public void ShowPopPanel(PopPanelType type)
	{
		OpenPopPanel(type, LoadPopPanel(type));
	}

	/// <summary>
	/// Hands data to the popup's SetInfo before it is shown; the popup is loaded when it is not yet.
	/// </summary>
	public GamePanel SetPopPanelInfo(PopPanelType type, params object[] data)
	{
		GamePanel panel = LoadPopPanel(type);
		panel.SetInfo(data);
		return panel;
	}

	public T GetPopPanelScript<T>(PopPanelType type) where T : GamePanel
	{
		GamePanel panel = LoadPopPanel(type);
		T script = panel as T;
		return script != null ? script : panel.gameObject.GetComponent<T>();
	}

	/// <summary>
	/// Closes the popup when it is open; the one below it (or the panel) gets OnFocus once it is out.
	/// </summary>
	public void ClosePopPanel(PopPanelType type)
	{
		GamePanelManager gamePanelManager = MonoBehaviourSingleton<GamePanelManager>.Instance;
		if (!gamePanelManager.IsPopPanelOpen(type))
		{
			return;
		}

		gamePanelManager.RemovePopPanel(type);
		if (type == PopPanelType.CommonMessage)
		{
			m_IsExitPop = false;
		}

		GamePanel panel;
		if (m_PopPanels.TryGetValue(type, out panel) && panel != null)
		{
			panel.Out(FocusTop);
		}
	}

	public void SetIsExitPop(bool value)
	{
		m_IsExitPop = value;
	}

	private void OpenPopPanel(PopPanelType type, GamePanel panel)
	{
		MonoBehaviourSingleton<GamePanelManager>.Instance.PushPopPanel(type);
		panel.transform.SetAsLastSibling();
		panel.gameObject.SetActive(true);
		panel.In();
	}

	private GamePanel LoadPopPanel(PopPanelType type)
	{
		GamePanel panel;
		if (!m_PopPanels.TryGetValue(type, out panel) || panel == null)
		{
			string name = POPUP_PREFIX + type;
			panel = Create(POPUP_PATH + name, name, GetLayer(POPUP_LAYER));
			m_PopPanels[type] = panel;
		}
		return panel;
	}

	private void CloseAllPopPanel()
	{
		foreach (PopPanelType type in MonoBehaviourSingleton<GamePanelManager>.Instance.GetPopPanels())
		{
			ClosePopPanel(type);
		}
	}

	private void FocusTop()
	{
		PopPanelType top = MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPopPanelType;
		GamePanel panel;
		if (top != PopPanelType.None && m_PopPanels.TryGetValue(top, out panel) && panel != null)
		{
			panel.OnFocus();
			return;
		}

		if (m_CurrentType.HasValue)
		{
			foreach (string name in CONST.PanelInfoDict[m_CurrentType.Value])
			{
				if (m_Panels.TryGetValue(name, out panel) && panel != null && panel.gameObject.activeSelf)
				{
					panel.OnFocus();
				}
			}
		}
	}

	#endregion

	#region Messages

	/// <summary>
	/// A message whose OK button acts by type (ExitGame quits, RestartGame starts over, ...). The
	/// choices (ExitGame, GotoBuyQuartz, GotoBuyGold, ExitGameplay) also have a Cancel button.
	/// </summary>
	public void ShowCommonMessage(string title, string message, MessageType type)
	{
		if (type != MessageType.ExitGame)
		{
			m_IsExitPop = false;
		}
		bool hasCancel = type == MessageType.ExitGame || type == MessageType.GotoBuyQuartz || type == MessageType.GotoBuyGold || type == MessageType.ExitGameplay;
		OpenMessage(PopPanelType.CommonMessage, "CommonMessage_Panel", title, message, () => { RunMessageAction(type); }, null, hasCancel);
	}

	/// <summary>
	/// A message whose OK button runs actions[0]; with a second entry (null allowed) it also has a
	/// Cancel button, which runs actions[1].
	/// </summary>
	public void ShowCommonMessage(string title, string message, params UnityAction[] actions)
	{
		m_IsExitPop = false;
		UnityAction onConfirm = actions != null && actions.Length > 0 ? actions[0] : null;
		UnityAction onCancel = actions != null && actions.Length > 1 ? actions[1] : null;
		OpenMessage(PopPanelType.CommonMessage, "CommonMessage_Panel", title, message, onConfirm, onCancel, actions != null && actions.Length > 1);
	}

	/// <summary>
	/// The download prompt: OK runs onConfirm, Cancel runs onCancel.
	/// </summary>
	public void ShowAssetMessage(string title, string message, UnityAction onConfirm, UnityAction onCancel)
	{
		OpenMessage(PopPanelType.Message, "AssetMessage_Panel", title, message, onConfirm, onCancel, true);
	}

	/// <summary>
	/// A line of text that hides itself after duration seconds; an id of the translation table is
	/// shown as its text.
	/// </summary>
	public void ShowToastMessage(string message, float duration = 1f)
	{
		if (m_Toast == null)
		{
			m_Toast = ToastMessage_Panel.Create("ToastMessage_Panel", GetLayer(POPUP_LAYER));
		}
		m_Toast.transform.SetAsLastSibling();
		m_Toast.Show(Localization.GetString(message), duration);
	}

	private void OpenMessage(PopPanelType type, string name, string title, string message, UnityAction onConfirm, UnityAction onCancel, bool hasCancel)
	{
		GamePanel loaded;
		CommonMessage_Panel panel = m_PopPanels.TryGetValue(type, out loaded) ? loaded as CommonMessage_Panel : null;
		if (panel == null)
		{
			panel = CommonMessage_Panel.Create(name, GetLayer(POPUP_LAYER), type);
			m_PopPanels[type] = panel;
		}
		panel.SetMessage(title, message, onConfirm, onCancel, hasCancel);
		OpenPopPanel(type, panel);
	}

	/// <summary>
	/// What the OK button of a typed message does.
	/// </summary>
	private void RunMessageAction(MessageType type)
	{
		switch (type)
		{
			case MessageType.ExitGame:
				Application.Quit();
				break;
			case MessageType.RetryApi:
				MonoBehaviourSingleton<GameAPI>.Instance.RetryApi();
				break;
			case MessageType.RestartGame:
			case MessageType.AssetUpdate:
				// As clearing the save does: the game starts over from the first scene, which
				// downloads what has changed.
				MonoBehaviourSingleton<GameAPI>.Instance.Clear();
				SceneManager.LoadSceneAsync(FIRST_SCENE);
				break;
			case MessageType.GotoBuyQuartz:
				CloseAllPopPanel();
				ShowPanel(GamePanelType.IAP);
				break;
			case MessageType.GotoBuyGold:
				ShowPopPanel(PopPanelType.BuyGold);
				break;
			case MessageType.ExitGameplay:
			case MessageType.GotoGameLobby:
				GotoGameLobby();
				break;
			case MessageType.BackPanel:
				ShowPreviousPanel();
				break;
			case MessageType.Update:
				Application.OpenURL(STORE_URL);
				break;
			case MessageType.GotoGuild:
				CloseAllPopPanel();
				ShowPanel(GamePanelType.GuildIsland);
				break;
		}
	}

	/// <summary>
	/// In the Menu scene the lobby is shown; from another scene the Menu scene is loaded with the
	/// lobby as the panel to open.
	/// </summary>
	private void GotoGameLobby()
	{
		CloseAllPopPanel();
		if (SceneManager.GetActiveScene().name == MENU_SCENE)
		{
			ShowPanel(GamePanelType.GameLobby);
		}
		else
		{
			MonoBehaviourSingleton<GameManager>.Instance.SetTargetPanelType(GamePanelType.GameLobby);
			MonoBehaviourSingleton<GameManager>.Instance.LoadScenes(MENU_SCENE);
		}
	}

	#endregion

	#region Objects

	/// <summary>
	/// A prefab instance under parent, hidden, named like the prefab; a prefab without a panel
	/// class gets a plain GamePanel. The copy is made inactive so that its prefab contents
	/// (PanelLayout) are in place before its Awake, as they are in a prefab file.
	/// </summary>
	private GamePanel Create(string path, string name, Transform parent)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		bool prefabActive = prefab.activeSelf;
		prefab.SetActive(false);
		GameObject go = Instantiate(prefab, parent);
		prefab.SetActive(prefabActive);
		go.name = name;
		PanelLayout.Build(go);
		go.SetActive(true);
		go.SetActive(false);
		return go.GetComponent<GamePanel>();
	}

	/// <summary>
	/// The panel or popup layer of the canvas, made in the current scene when there is none.
	/// </summary>
	private Transform GetLayer(string layer)
	{
		if (m_Canvas == null)
		{
			m_Canvas = new GameObject(CANVAS_NAME);
			m_Canvas.AddComponent<Canvas>();
			new GameObject(PANEL_LAYER).transform.SetParent(m_Canvas.transform, false);
			new GameObject(POPUP_LAYER).transform.SetParent(m_Canvas.transform, false);
		}
		return m_Canvas.transform.Find(layer);
	}

	#endregion
}
