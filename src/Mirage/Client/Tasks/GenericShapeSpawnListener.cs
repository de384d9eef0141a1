using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Generic Shape Spawn'.
	/// </summary>
	public class GenericShapeSpawnListener : GenericEffectListener
	{
		[SerializeField]
		private float animationToEffectTime = 0.1f;

		[SerializeField]
		private float effectToFinishTime = 1f;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// No tiles to spawn on, so finish without waiting.
			if (gameResult.AffectedTiles.Length <= 0)
			{
				onFinished.Invoke();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// Started first so the building animation leads the particles by
			// animationToEffectTime.
			TriggerBuildingAbilityAnimation(gameResult.SourceTile);

			// Wait until the animation is finished
			yield return new WaitForSeconds(animationToEffectTime);

			// Spawn particles on all affected tiles
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				SpawnEffectAtTile(gameResult.AffectedTiles[i],
					VisualEffectsPoolDataItem.GenericSpawnShape, 0.05f, 0f);
			}

			// Wait until effect finishes
			yield return new WaitForSeconds(effectToFinishTime);

			onFinished.Invoke();
		}
	}
}
