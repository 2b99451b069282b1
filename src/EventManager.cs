using APIClass;
using MasterClass;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ElneRo;
using System.Collections.Generic;

/// <summary>
/// Story and tutorial progress. The check points the player has passed come from the server
/// (story/list) each time LoadCheckPoint runs; the prologue is one of them.
/// </summary>
public class EventManager : MonoBehaviourSingleton<EventManager>
{
	public enum StoryType
	{
		Prologue,
		Gameplay,
	}

	/// <summary>
	/// Check point the server records when the prologue battle is over.
	/// </summary>
	public const string PROLOGUE_CHECK_POINT = "prologue";

	/// <summary>
	/// Seconds each line of a drama is shown.
	/// </summary>
	private const float LINE_TIME = 2f;

	#region Normal Variable

	/// <summary>
	/// Set after the player's first nickname choice.
	/// </summary>
	public bool isFirstSetName = false;

	private bool m_IsPlaying = false;
	/// <summary>
	/// A story event is playing: input stays open for it while panels change.
	/// </summary>
	public bool IsPlaying { get { return m_IsPlaying; } }

	private HashSet<string> m_FinishedCheckPoints = new HashSet<string>();

	/// <summary>
	/// The camera story events are drawn with; taken again after each scene change.
	/// </summary>
	private Camera m_Camera = null;

	#endregion

	protected override void OnAwake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Asks the server for the passed check points and calls onLoaded once they are in. A failed
	/// request is left to GameAPI's error handling and does not call onLoaded.
	/// </summary>
	public void LoadCheckPoint(UnityAction onLoaded)
	{
		GameAPI.Instance.Story_List(delegate (bool isSuccess, int errorCode, object userData)
		{
			if (!isSuccess)
			{
				return;
			}

			m_FinishedCheckPoints.Clear();
			Story_List storyList = GameAPI.Instance.GetStory_List();
			if (storyList != null && storyList.check_point != null)
			{
				for (int i = 0; i < storyList.check_point.Length; i++)
				{
					m_FinishedCheckPoints.Add(storyList.check_point[i]);
				}
			}

			if (onLoaded != null)
			{
				onLoaded();
			}
		});
	}

	public bool IsEventFinished(string checkPointKey)
	{
		return m_FinishedCheckPoints.Contains(checkPointKey);
	}

	public bool HasFinishedPrologue()
	{
		return IsEventFinished(PROLOGUE_CHECK_POINT);
	}

	/// <summary>
	/// Plays a stage's drama from story_data, then calls onEnd; IsPlaying is true meanwhile. A
	/// drama the story table does not have is skipped. With no story screen to show them, each
	/// line stays for LINE_TIME seconds of unscaled time.
	/// </summary>
	public void CheckEvent(StoryType type, string dramaKey, UnityAction onEnd)
	{
		Dictionary<string, Story_Data> storyData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Story_Data>>(ENUM.MasterData.story_data);
		if (storyData == null || !storyData.ContainsKey(dramaKey) || storyData[dramaKey].script == null)
		{
			if (onEnd != null)
			{
				onEnd();
			}
			return;
		}
		StartCoroutine(PlayDrama(storyData[dramaKey].script, onEnd));
	}

	private IEnumerator PlayDrama(string[] script, UnityAction onEnd)
	{
		m_IsPlaying = true;
		for (int i = 0; i < script.Length; i++)
		{
			Debug.Log("[Story] " + Localization.GetString(script[i]));
			yield return new WaitForSecondsRealtime(LINE_TIME);
		}
		m_IsPlaying = false;
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// Records a check point on the server (story/check_point), then calls onDone; after a failure
	/// it is called when GameAPI's error handling runs the callback.
	/// </summary>
	public void FinishCheckPoint(string checkPointKey, UnityAction onDone)
	{
		GameAPI.Instance.Story_Check_Point(checkPointKey, delegate (bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				m_FinishedCheckPoints.Add(checkPointKey);
			}
			if (onDone != null)
			{
				onDone();
			}
		});
	}

	public void RefreshCamera()
	{
		m_Camera = Camera.main;
	}
}
