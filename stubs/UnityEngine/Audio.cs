// Engine stand-in: headless replacement for Unity's AudioSource and AudioClip (see README)
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Length defaults to one second and is settable; Unity's is read-only.
		/// </summary>
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		bool bPlaying;
		float fTime;

		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute;

		public bool isPlaying { get { return bPlaying; } }

		public void Play()
		{
			fTime = 0f;
			bPlaying = clip != null;
		}

		public void Stop()
		{
			bPlaying = false;
			fTime = 0f;
		}

		internal override void OnEngineFrame()
		{
			if (!bPlaying) return;
			fTime += Time.fFrame * Math.Abs(pitch);
			if (fTime < clip.length) return;
			if (loop && clip.length > 0f) fTime %= clip.length;
			else Stop();
		}
	}
}
