/*
 * Plays a hero ability on a board result. The hero pawn starts an ability loop, and after
 * animationToEffectTime an effect spawns on every affected tile. A scheduled callback ends the
 * loop later. The caller is told it is done through onFinished, either at once when no tiles are
 * affected or after the coroutine's final wait.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Windows.Gameplay;

namespace Pelsara.Mirage.Client.Tasks
{
	public class RodentHeroAbilityEffectListener : GenericEffectListener
	{
		[SerializeField]
		private AudioContext abilityAudio;

		[SerializeField]
		private float animationToEffectTime = 0.3f;

		[SerializeField]
		private float effectDuration = 1f;

		[SerializeField]
		private float effectToFinishTime = 0.8f;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// With nothing to show, the caller is released at once instead of waiting on a
			// coroutine that would do nothing.
			if (gameResult.AffectedTiles.Length <= 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowAbility(gameResult, onFinished));
		}

		private IEnumerator ShowAbility(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			HeroPawn heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;

			heroPawn.StartAbilityLoop(new int[] { 3, 4 });

			yield return new WaitForSeconds(animationToEffectTime);

			abilityAudio.Play();

			var affectedTilesEffects = new Routine[gameResult.AffectedTiles.Length];
			// One effect is spawned per affected tile, and each one lasts effectDuration.
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
				affectedTilesEffects[i] = SpawnEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.RodentHeroAffected, 0.1f, 0f, effectDuration);

			// This is not yielded on, so the coroutine keeps going. With the defaults the loop
			// ends 1.3 s after the effects spawn, which is after onFinished has fired at 0.8 s.
			Routine.WaitForSeconds(effectDuration + animationToEffectTime, () =>
			{
				heroPawn.EndAbilityLoop(new int[] { 3, 4 });
			});

			yield return new WaitForSeconds(effectToFinishTime);

			onFinished();
		}
	}
}
