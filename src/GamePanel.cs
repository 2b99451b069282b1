using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ElneRo;
using ENUM;

/// <summary>
/// Base of every panel and popup. In shows the panel and calls OnIn when the in animation ends;
/// Out calls the given action and OnOut when the out animation ends and the panel is hidden.
/// There is no animation to play, so each lasts TRANSITION_TIME of unscaled time.
/// </summary>
public class GamePanel : MonoBehaviour
{
	/// <summary> Length of the in and out animations, in unscaled seconds </summary>
	public const float TRANSITION_TIME = 0.25f;

	/// <summary> The panel type this panel was last shown for </summary>
	public GamePanelType type;

	private Coroutine m_Transition;

	/// <summary> The in animation is playing </summary>
	public bool IsComingIn { get; private set; }

	/// <summary>
	/// Shows the panel and plays the in animation; a pending out animation is dropped.
	/// </summary>
	public virtual void In()
	{
		gameObject.SetActive(true);
		StartTransition(InRoutine());
		IsComingIn = true;
	}

	/// <summary>
	/// Plays the out animation, then hides the panel, runs action and calls OnOut.
	/// </summary>
	public virtual void Out(UnityAction action = null)
	{
		if (!gameObject.activeInHierarchy)
		{
			OutEnd(action);
			return;
		}
		StartTransition(OutRoutine(action));
	}

	/// <summary>
	/// Receives the data of PanelManager.SetPanelInfo / SetPopPanelInfo before the panel is shown.
	/// </summary>
	public virtual void SetInfo(params object[] data)
	{
	}

	/// <summary>
	/// Called when the panel is on top again after a popup above it has closed.
	/// </summary>
	public virtual void OnFocus()
	{
	}

	/// <summary>
	/// Called when the in animation ends.
	/// </summary>
	protected virtual void OnIn()
	{
	}

	/// <summary>
	/// Called when the out animation ends.
	/// </summary>
	protected virtual void OnOut()
	{
	}

	private void StartTransition(IEnumerator routine)
	{
		if (m_Transition != null)
		{
			StopCoroutine(m_Transition);
		}
		IsComingIn = false;
		MonoBehaviourSingleton<GamePanelManager>.Instance.SetTransition(this, true);
		m_Transition = StartCoroutine(routine);
	}

	private IEnumerator InRoutine()
	{
		yield return new WaitForSecondsRealtime(TRANSITION_TIME);
		m_Transition = null;
		IsComingIn = false;
		MonoBehaviourSingleton<GamePanelManager>.Instance.SetTransition(this, false);
		OnIn();
	}

	private IEnumerator OutRoutine(UnityAction action)
	{
		yield return new WaitForSecondsRealtime(TRANSITION_TIME);
		m_Transition = null;
		OutEnd(action);
	}

	private void OutEnd(UnityAction action)
	{
		MonoBehaviourSingleton<GamePanelManager>.Instance.SetTransition(this, false);
		gameObject.SetActive(false);
		if (action != null)
		{
			action();
		}
		OnOut();
	}
}
