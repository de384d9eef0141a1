using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Ranking;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	/// <summary>
	/// Displays a player's rank update, gaining trophies, gaining a star, etc.
	/// </summary>
	public class RankRewardGUI : BaseRewardGUI
	{
		// Reference the TrophyBar prefab, this displays ranking in a pretty way for the player
		[SerializeField] private TrophyBar trophyBar = null;
		[SerializeField] private TextMeshProUGUI rankText = null;

		// A series of audio groups that will be played when gaining stars, losing stars, etc.
		[SerializeField] private AudioGroup gainStarSound = null;
		[SerializeField] private AudioGroup loseStarSound = null;
		[SerializeField] private AudioGroup gainRankSound = null;
		[SerializeField] private AudioGroup loseRankSound = null;

		[SerializeField] private Animator rankingAnimator = null;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string gainTrigger = string.Empty;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string loseTrigger = string.Empty;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string noChangeTrigger = string.Empty;

		private enum RankAnimationStep
		{
			GainTrophy,
			LoseTrophy,
			GainRank,
			LoseRank,
			NoChange,
			GainBonusTrophy
		}

		private ServiceReference<IRankingService> rankingService;
		private ServiceReference<IWindowService> windowService;
		private ServiceReference<MultiplayerService> multiplayerService;
		private List<RankAnimationStep> rankSequence = null;
		private int currentTrophyCount = 0;

		/// <summary>
		/// Builds the complete step list up front. ShowEnumerator then only plays it back, and the
		/// animation events redraw the bar from currentTrophyCount.
		/// </summary>
		public override void Setup(Reward currentReward)
		{
			RankReward rankReward = currentReward as RankReward;
			rankSequence = new List<RankAnimationStep>();

			bool gaining = rankReward.OldTrophyCount < rankReward.NewTrophyCount;
			bool losing = rankReward.OldTrophyCount > rankReward.NewTrophyCount;
			// Used only when trophies changed. With no change the loop body never runs.
			int mod = gaining ? 1 : -1;
			int trophyCount = Mathf.Abs(rankReward.NewTrophyCount - rankReward.OldTrophyCount);

			// Set the initial starting point
			currentTrophyCount = rankReward.OldTrophyCount;

			// You might not have trophies but your ranking changes because of stay-in/relegation
			if (trophyCount == 0 && rankingService.Reference.GetRankForTrophyCount(rankReward.NewTrophyCount) != 1)
			{
				rankSequence.Add(RankAnimationStep.NoChange);
			}

			// Work out what animation we're going to return
			for (int i = 0; i < trophyCount; i++)
			{
				// Walks one trophy at a time from the old count. Losing 3 from 20 checks 20→19,
				// 19→18 and 18→17.
				int oldTrophyCount = currentTrophyCount + (i * mod);
				int newTrophyCount = oldTrophyCount + mod;

				int oldRank = rankingService.Reference.GetRankForTrophyCount(oldTrophyCount);
				int newRank = rankingService.Reference.GetRankForTrophyCount(newTrophyCount);
				// Every gained trophy after the first is shown as a bonus trophy. Lost trophies
				// are always shown as losses.
				bool bonusTrophy = i > 0 && gaining;

				// When losing, the rank drop plays before the trophy step. When gaining, the rank
				// rise plays after it, below.
				if (oldRank != newRank && !gaining)
				{
					rankSequence.Add(RankAnimationStep.LoseRank);
				}

				if (bonusTrophy)
				{
					rankSequence.Add(RankAnimationStep.GainBonusTrophy);
				}
				else if(gaining)
				{
					rankSequence.Add(RankAnimationStep.GainTrophy);
				}
				else if(losing)
				{
					rankSequence.Add(RankAnimationStep.LoseTrophy);
				}

				if (oldRank != newRank)
				{
					if (gaining)
					{
						rankSequence.Add(RankAnimationStep.GainRank);
					}
				}
			}

			// Set up the initial rank display
			SetRank(currentTrophyCount, true);
		}

		// Gaining is inclusive, i.e. say we have 3 stars out of 10, it'll show you have rank 10 (number 10 on the tower, 7 from the next level)
		// Losing shows that player is still at Rank 10, and 3 until they lose (i.e. rank 11)
		private void SetRank(int trophyAmount, bool gaining)
		{
			int rank = rankingService.Reference.GetRankForTrophyCount(trophyAmount);
			int nextRank = gaining ? rank - 1 : rank + 1;
			int minTrophies = rankingService.Reference.GetMinTrophiesForRank(rank);
			int minNextTrophies = rankingService.Reference.GetMinTrophiesForRank(nextRank);
			int moduloTrophies;

			if (nextRank >= rankingService.Reference.LowestRank)
			{
				// You're in the final bucket, you only have this much to go till you can't get any more trophies
				nextRank = rankingService.Reference.LowestRank;
				// At or past the lowest rank the bar is fixed at two slots.
				moduloTrophies = 2;
			}
			else if (nextRank >= 1)
			{
				moduloTrophies = Mathf.Abs(minNextTrophies - minTrophies);
			}
			else
			{
				// Rank should never be below position 1, it means you've lost so hide this bit
				moduloTrophies = 0;
				// Clearing here also discards any steps Setup has already queued, so nothing
				// plays.
				rankSequence.Clear();
			}

			rankText.text = gaining ? rank.ToString() : nextRank.ToString();
			// Counts from the current rank's minimum when gaining and from the next rank's minimum
			// when losing.
			int currentTrophies = trophyAmount - (gaining ? minTrophies : minNextTrophies);
			trophyBar.SetTrophies(currentTrophies, moduloTrophies);
		}

		private void GainRank()
		{
			rankingAnimator.SetTrigger(gainTrigger);
		}

		/// <summary>
		/// Called from the animator. It reads currentTrophyCount, which the trophy steps have
		/// already updated before the rank trigger fires.
		/// </summary>
		private void GainRankAnimationEvent()
		{
			SetRank(currentTrophyCount, true);
		}

		private void LoseRank()
		{
			rankingAnimator.SetTrigger(loseTrigger);
		}

		private void LoseRankAnimationEvent()
		{
			SetRank(currentTrophyCount, false);
		}

		private void ShowNoChange()
		{
			rankingAnimator.SetTrigger(noChangeTrigger);
		}

		public override IEnumerator ShowEnumerator()
		{
			if (rankSequence == null)
			{
				Debug.LogError("Something went wrong while displaying the Rank");
				yield break;
			}
			// Wait for the start animation to finish. This bit of the animation is the same no matter what
			yield return new WaitForSeconds(1.1f);

			// Start playing the rest of the animation
			for (int i = 0; i < rankSequence.Count; i++)
			{
				switch (rankSequence[i])
				{
					case RankAnimationStep.GainTrophy:
						trophyBar.GainTrophy();
						// Must change before a later GainRank/LoseRank step so the animation
						// events redraw the bar from the right count.
						currentTrophyCount++;
						PlayGainStarSound();
						yield return new WaitForSeconds(0.5f);
						break;
					case RankAnimationStep.GainBonusTrophy:
						trophyBar.GainBonusTrophy();
						currentTrophyCount++;
						PlayGainStarSound();
						yield return new WaitForSeconds(1.2f);
						break;
					case RankAnimationStep.LoseTrophy:
						trophyBar.LoseTrophy();
						currentTrophyCount--;
						PlayLoseStarSound();
						yield return new WaitForSeconds(0.6f);
						break;
					case RankAnimationStep.GainRank:
						GainRank();
						PlayGainRankSound();
						yield return new WaitForSeconds(1.2f);
						break;
					case RankAnimationStep.LoseRank:
						LoseRank();
						PlayLoseRankSound();
						yield return new WaitForSeconds(1.2f);
						break;
					case RankAnimationStep.NoChange:
						ShowNoChange();
						yield return new WaitForSeconds(0.6f);
						break;
				}
			}

			yield return Routine.WaitForSeconds(1f);
			yield return WaitForUserInput();
		}

		public override IEnumerator HideEnumerator()
		{
			yield break;
		}

		// Nice extra callbacks on the audio, better control
		private void PlayGainStarSound()
		{
			gainStarSound.PlayRandom();
		}

		private void PlayLoseStarSound()
		{
			loseStarSound.PlayRandom();
		}

		private void PlayGainRankSound()
		{
			gainRankSound.PlayRandom();
		}

		private void PlayLoseRankSound()
		{
			loseRankSound.PlayRandom();
		}
	}
}
