// Stand-in for UnityEngine.AudioSource: no sound device; it records the names of the clips it plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		// Non-Unity: how long a non-looping clip plays, in unscaled seconds (blank clips have no length).
		public const float ClipSeconds = 1f;

		// Non-Unity: the name of every clip played (Play and PlayOneShot), oldest first; cleared by EngineLoop.Reset.
		public static readonly List<string> PlayedClips = new List<string>();

		static AudioSource()
		{
			EngineLoop.OnReset += () => PlayedClips.Clear();
		}

		bool playing, paused;
		float endsAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		// A looping clip plays until stopped; another one for ClipSeconds.
		public bool isPlaying => playing && !paused && (loop || Time.unscaledTime < endsAt);

		// As in Unity, a source that is not active and enabled, or has no clip, plays nothing.
		public void Play()
		{
			if (!isActiveAndEnabled || clip == null) return;
			playing = true;
			paused = false;
			endsAt = Time.unscaledTime + ClipSeconds;
			PlayedClips.Add(clip.name);
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!isActiveAndEnabled || clip == null) return;
			PlayedClips.Add(clip.name);
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		// A paused clip keeps the time it had left.
		public void Pause()
		{
			if (!isPlaying) return;
			paused = true;
			endsAt -= Time.unscaledTime;
		}

		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			endsAt += Time.unscaledTime;
		}
	}
}
