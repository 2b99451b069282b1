using ElneRo;
using ENUM;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Sits in the first scene and does what the logo and title scene scripts do: touching GameManager
/// signs in and loads the logo scene, the logo scene starts Firebase, the scene listener and the
/// title scene, the title scene shows the Loading panel, which shows the Title panel, and the
/// battle scenes get their camera rig.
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
			case "Gameplay":
			case "GameplayPrologue":
				// The battle scenes hold the camera rig that GameplayManager finds by path.
				Transform camera = new GameObject("MainCamera").transform;
				Transform canvas = new GameObject("Gameplay_Canvas", typeof(RectTransform)).transform;
				canvas.SetParent(camera);
				foreach (string name in new string[] { "Player_Character", "Enemy_Character", "Mask" })
				{
					new GameObject(name, typeof(RectTransform)).transform.SetParent(canvas);
				}
				new GameObject("GameplayCamera", typeof(RectTransform), typeof(Camera)).transform.SetParent(canvas);
				new GameObject("Black", typeof(RectTransform), typeof(Image)).transform.SetParent(canvas);
				new GameObject("Background_Canvas", typeof(RectTransform)).transform.SetParent(camera);
				break;
		}
	}
}
