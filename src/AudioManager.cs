using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ElneRo;

/// <summary>
/// Plays the background music, sound effects and voices on three AudioSources of its own. Clips
/// are loaded by key from BGM_PATH, SOUND_PATH and VOICE_PATH.
/// </summary>
public class AudioManager : MonoBehaviourSingleton<AudioManager>
{
	private const string BGM_PATH = "BGM/";
	private const string SOUND_PATH = "Sound/";
	private const string VOICE_PATH = "Voice/";

	/// <summary> Length of a BGM fade, in unscaled seconds </summary>
	private const float FADE_TIME = 1f;

	private AudioSource m_BGMSource;
	private AudioSource m_EffectSource;
	private AudioSource m_VoiceSource;

	private Coroutine m_Fade;
	private Coroutine m_Voice;

	protected override void OnAwake()
	{
		DontDestroyOnLoad(gameObject);
		m_BGMSource = gameObject.AddComponent<AudioSource>();
		m_BGMSource.loop = true;
		m_EffectSource = gameObject.AddComponent<AudioSource>();
		m_VoiceSource = gameObject.AddComponent<AudioSource>();
	}

	public void PlayEffect(string seKey)
	{
		if (!m_EffectSource.mute)
		{
			m_EffectSource.PlayOneShot(Resources.Load<AudioClip>(SOUND_PATH + seKey));
		}
	}

	/// <summary>
	/// Plays a voice line (stopping the one playing); onEnd runs when it has finished.
	/// </summary>
	public void PlayVoice(string voiceKey, UnityAction onEnd = null)
	{
		if (m_Voice != null)
		{
			StopCoroutine(m_Voice);
			m_Voice = null;
		}
		m_VoiceSource.clip = Resources.Load<AudioClip>(VOICE_PATH + voiceKey);
		m_VoiceSource.Play();
		if (onEnd != null)
		{
			m_Voice = StartCoroutine(WaitVoice(onEnd));
		}
	}

	/// <summary>
	/// Fades the music playing out and the music of bgmKey in; nothing changes when it already plays.
	/// </summary>
	public void PlayBGMSmooth(string bgmKey)
	{
		AudioClip clip = Resources.Load<AudioClip>(BGM_PATH + bgmKey);
		if (m_BGMSource.isPlaying && m_BGMSource.clip == clip)
		{
			return;
		}
		StartFade(FadeTo(clip, true, m_BGMSource.isPlaying));
	}

	/// <summary>
	/// Starts clip at once and fades it in.
	/// </summary>
	public void PlayBGMFadeIn(AudioClip clip, bool loop)
	{
		StartFade(FadeTo(clip, loop, false));
	}

	public void FadeOutBGM()
	{
		StartFade(FadeTo(null, true, m_BGMSource.isPlaying));
	}

	public void PauseBGM(bool pause)
	{
		if (pause)
		{
			m_BGMSource.Pause();
		}
		else
		{
			m_BGMSource.UnPause();
		}
	}

	public void EnableBGM(bool on)
	{
		m_BGMSource.mute = !on;
	}

	public void EnableEffect(bool on)
	{
		m_EffectSource.mute = !on;
	}

	private void StartFade(IEnumerator fade)
	{
		if (m_Fade != null)
		{
			StopCoroutine(m_Fade);
		}
		m_Fade = StartCoroutine(fade);
	}

	/// <summary>
	/// Fades the current music out (when fadeOut), then starts next (when given) and fades it in.
	/// </summary>
	private IEnumerator FadeTo(AudioClip next, bool loop, bool fadeOut)
	{
		if (fadeOut)
		{
			float start = m_BGMSource.volume;
			for (float t = 0f; t < FADE_TIME; t += Time.unscaledDeltaTime)
			{
				m_BGMSource.volume = start * (1f - t / FADE_TIME);
				yield return null;
			}
		}
		m_BGMSource.Stop();

		if (next != null)
		{
			m_BGMSource.clip = next;
			m_BGMSource.loop = loop;
			m_BGMSource.volume = 0f;
			m_BGMSource.Play();
			for (float t = 0f; t < FADE_TIME; t += Time.unscaledDeltaTime)
			{
				m_BGMSource.volume = t / FADE_TIME;
				yield return null;
			}
			m_BGMSource.volume = 1f;
		}
		m_Fade = null;
	}

	private IEnumerator WaitVoice(UnityAction onEnd)
	{
		yield return new WaitWhile(() => m_VoiceSource.isPlaying);
		m_Voice = null;
		onEnd();
	}
}
