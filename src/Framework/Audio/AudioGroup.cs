/*
 * Holds a list of audio contexts and plays one of them at random. It remembers the last pick, so
 * the next play or a stop ends that pick first. Only one context per group is tracked as playing
 * at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.Audio
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "New AudioGroup", menuName = "ScriptableObject/Audio/Audio Group")]
	public class AudioGroup : ScriptableObject
	{
		[SerializeField] List<AudioContext> contexts;

		AudioContext lastPlayed = null;

		public void AddNewContext()
		{
			if (contexts == null)
			{
				contexts = new List<AudioContext>();
			}

			contexts.Add(new AudioContext());
		}

		public void PlayRandom(double delay = 0f)
		{
			PlayRandom(null, delay);
		}

		public void PlayRandom(GameObject source, double delay = 0f)
		{
			// Ends the previous pick with hardStop false before choosing again, so only the newest
			// pick is tracked.
			if (lastPlayed != null)
				lastPlayed.Stop(false);

			lastPlayed = GetRandomContext();

			if (lastPlayed != null)
				lastPlayed.Play(source, delay);
		}

		public void Stop(bool hardStop = false)
		{
			if (lastPlayed != null)
				lastPlayed.Stop(hardStop);

			lastPlayed = null;
		}

		AudioContext GetRandomContext()
		{
			if (contexts.Count == 0)
				return null;

			if (contexts.Count == 1)
				return contexts[0];

			// Random.Range with int arguments excludes the upper bound, so with 3 contexts the
			// index is 0, 1 or 2.
			return contexts[Random.Range(0, contexts.Count)];
		}
	}
}
