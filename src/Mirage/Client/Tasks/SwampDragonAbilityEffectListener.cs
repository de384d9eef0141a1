/*
 * Fires a bolt from the spawn data's first source tile to every spawn tile once the hero animation
 * has played. All bolts start in the same frame. onFinished runs boltToSpawnDuration later, or at
 * once when no tiles are affected.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class SwampDragonAbilityEffectListener : GenericEffectListener
	{
		[SerializeField]
		private AudioGroup abilityAudio;

		[SerializeField]
		private VisualEffectsPoolDataItem boltEffect;

        [SerializeField]
        private float animationToEffectTime = 0.5f;

        [SerializeField]
        private float boltToSpawnDuration = 0.3f;

        [SerializeField]
        private float boltDuration = 0.5f;

		[SerializeField]
		private float targetVerticalOffset = 0.1f;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			if (gameResult.AffectedTiles.Length <= 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			IAbilityEffectData spawnEffectData = gameResult[AbilityEffectType.Spawn];

			TriggerHeroAbilityAnimation(gameResult.SourceTile);

			if(abilityAudio != null)
				abilityAudio.PlayRandom();

			yield return new WaitForSeconds(animationToEffectTime);


			// Both the start and target positions are world coordinates taken from the grid
			// service, not from tile visuals.
			Vector3 startPosition = Service<IGrid>.Instance.CoordinatesToWorldPosition(spawnEffectData.FirstSourceTile.Coordinates);
			for (int i = 0; i < spawnEffectData.AffectedTiles.Count; i++)
			{
				Vector3 targetPosition = Service<IGrid>.Instance.CoordinatesToWorldPosition(spawnEffectData.AffectedTiles[i].Coordinates);

				FireBolt( startPosition,
					targetPosition,
					boltEffect,
					0.5f,
					targetVerticalOffset: targetVerticalOffset,
					duration: boltDuration);
			}

			// This wait is not tied to the bolts' duration. With the defaults, onFinished runs at
			// 0.3 s while each bolt lasts 0.5 s.
			yield return new WaitForSeconds(boltToSpawnDuration);

			onFinished();
		}
	}
}
