using ElneRo;
using ENUM;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in the first scene and does what the logo and title scene scripts do: touching GameManager
/// signs in and loads the logo scene, the logo scene starts Firebase, the scene listener and the
/// title scene, and the title scene shows the Loading panel, which shows the Title panel.
/// </summary>
public class GameStart : MonoBehaviour
{
	private bool m_IsListening = false;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void Start()
	{
		// The first touch of GameManager signs in and loads the logo scene.
		GameManager manager = GameManager.Instance;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		switch (scene.name)
		{
			case "GalleTecLogo":
				GameManager.Instance.Init();
				// The logo scene comes back after a save is cleared; the listener is added once.
				if (!m_IsListening)
				{
					GameManager.Instance.RegisterSceneListener();
					m_IsListening = true;
				}
				SceneManager.LoadScene("Title");
				break;
			case "Title":
				PanelManager.Instance.ShowPanel(GamePanelType.Loading, 0f);
				break;
		}
	}
}
