using UnityEngine;

/// <summary>
/// Development settings, kept as an asset (Resources/GameSettings). A new asset has every switch off.
/// </summary>
public class GameSettings : ScriptableObject
{
	private const string ASSET_PATH = "GameSettings";

	private static GameSettings s_Instance;

	/// <summary> Skips the prologue battle and the tutorial dramas </summary>
	[SerializeField]
	private bool m_DisableTutorial = false;

	public static GameSettings Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = Resources.Load<GameSettings>(ASSET_PATH);
			}
			return s_Instance;
		}
	}

	public bool DisableTutorial { get { return m_DisableTutorial; } }
}
