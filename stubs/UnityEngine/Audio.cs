// Stand-in for the Unity engine's audio: sources keep a play position over silent placeholder clips.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100;
		public int samples { get { return (int)(length * frequency); } }
	}

	public class AudioSource : Behaviour, ITicker
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		[NonSerialized] public float time;
		[NonSerialized] bool mPlaying;
		/// <summary>How many one-shot plays were started (they mix over the clip and are not tracked).</summary>
		[NonSerialized] public int oneShots;

		public bool isPlaying { get { return mPlaying; } }
		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { time = clip == null ? 0 : (float)value / clip.frequency; }
		}
		public void Play() { mPlaying = true; }
		public void Pause() { mPlaying = false; }
		public void Stop() { mPlaying = false; time = 0; }
		public void PlayOneShot(AudioClip oneShot) { oneShots++; }

		void ITicker.Tick(float dt)
		{
			if (!mPlaying || clip == null) { return; }
			time += dt * pitch;
			if (time >= clip.length)
			{
				if (loop) { time -= clip.length; } else { Stop(); }
			}
		}
	}
}
