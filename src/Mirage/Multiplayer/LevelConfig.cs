/*
 * Builds a level table from server entries, where each level's ceiling is the experience threshold
 * of the next entry. Level then measures progress between its threshold and that ceiling.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
	public class Level
	{
		private int levelIndex;
		private int expRequired;
		private int nextLevelRequired;
		private int globalExpRequired;
		private int baseHp;

		public Level(int levelIndex, int expRequired, int nextLevelRequired, int baseHp)
		{
			this.levelIndex = levelIndex;
			this.expRequired = expRequired;
			this.nextLevelRequired = nextLevelRequired;
			this.baseHp = baseHp;
		}

		public int LevelIndex { get { return levelIndex; } }
		public int ExpRequired { get { return expRequired; } }
		public int NextLevelRequired { get { return nextLevelRequired; } }
		public int GlobalExpRequired { get { return globalExpRequired; } }
		public int BaseHp { get { return baseHp; } }

		public override string ToString()
		{
			return levelIndex.ToString();
		}

		/// <summary>
		/// The result is not clamped. For example, with expRequired 100, nextLevelRequired 300 and
		/// exp 200, it returns (200-100)/(300-100) = 0.5; exp below 100 gives a negative value.
		/// </summary>
		public float GetExperienceProgress(int exp)
		{
			return (float)(exp - expRequired) / (float)(nextLevelRequired - expRequired);
		}
	}

	public class LevelConfig
	{
		private Dictionary<int, Level> levels = new Dictionary<int, Level>();

		public LevelConfig(LevelConfigData[] levels)
		{
			for (int i = 0; i < levels.Length; i++)
			{
				if(levels[i] == null)
                {
					continue;
                }

				// The ceiling stays 1 for the last entry or when the next entry is null. Keys are
				// array positions, so null entries leave gaps.
				int nextLevelExpRequired = 1;
				if (levels.Length > i + 1 && levels[i+1] != null)
					nextLevelExpRequired = levels[i+1].expRequired;

				this.levels.Add(i, new Level(i, levels[i].expRequired, nextLevelExpRequired, levels[i].baseHp));
			}

			// This fallback exists because GetLevel returns level 0 for any unknown index.
			if (!this.levels.ContainsKey(0))
				this.levels.Add(0, new Level(0, 1, 1, 10));
		}

		public int MaxLevel
		{
			get
			{
				// Counts stored entries, fallback included, not the highest index: keys 0 and 2
				// give 2.
				return levels.Count;
			}
		}

		public Level GetLevel(int level)
		{
			if (!levels.ContainsKey(level))
				return levels[0];

			return levels[level];
		}
	}
}
