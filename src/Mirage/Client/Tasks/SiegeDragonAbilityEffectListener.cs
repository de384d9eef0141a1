/*
 * Plays a dragon ability that may move the hero, then pushes board objects along the owning
 * player's direction and shows damage on the hit tiles. Push targets are found by simulating the
 * pushes against a list of empty tiles. The wait before damage grows with the longest push.
 * onFinished runs after the popup waits, or at once when no tiles are affected.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class SiegeDragonAbilityEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float pushToEffectTime;

		[SerializeField]
		private AudioGroup abilityAudio;

		[SerializeField]
		private VisualEffectsPoolDataItem flyEffect;

		[SerializeField]
		private VisualEffectsPoolDataItem damageEffect;

		[SerializeField]
		private VisualEffectsPoolDataItem pushEffect;

		[SerializeField]
		private float animationToEffectTime = 0.5f;

		[SerializeField]
		private float effectToPopupTime = 0.3f;

		[SerializeField]
		private float popupToFinishTime = 0.5f;

        [SerializeField]
		private float pushEffectDuration = 1f;

		[Header("Camera Shake")]
		[SerializeField]
		private float shakeAmount = 0.5f;

		[SerializeField]
		private float shakeDuration = 1f;

		[SerializeField]
		private float perUnitDelay = 0.1f;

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
			IAbilityEffectData damageEffectData = gameResult[AbilityEffectType.Damage];
			IAbilityEffectData moveEffectData = gameResult[AbilityEffectType.Move];
			IAbilityEffectData pushEffectData = gameResult[AbilityEffectType.Push];

			HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero);

			// A move needs at least two tiles; index 1 is the tile the hero moves onto.
			if (moveEffectData != null && moveEffectData.AffectedTiles.Count > 1)
			{
				yield return new WaitForSeconds(0.2f);

				var moveFinished = false;

				// The callback sets moveFinished, and the loop below checks it each frame. Nothing
				// else plays until the hero arrives.
				heroVisuals.MoveUnit(moveEffectData.AffectedTiles[1], () =>
				{
					moveFinished = true;
				});

				while (!moveFinished) yield return null;
			}

			heroVisuals.SpawnedPawn.TriggerAbilityAnimation();

			if(abilityAudio != null)
				abilityAudio.PlayRandom();

			yield return new WaitForSeconds(animationToEffectTime);

			DoCameraShake(shakeAmount, shakeDuration);

			var originTilesToTargetTiles = new Dictionary<Tile, Tile>();
			// Empty tiles are tracked so each push sees the board as the earlier pushes left it.
			// Because of this, the order of pushEffectData.AffectedTiles affects the result.
			List<Tile> emptyTiles = ClientModel<Tile>.GetAll().Where(t => t.TileObject == null).ToList();

			for (int i = 0; i < pushEffectData.AffectedTiles.Count; i++)
			{
				Tile origin = pushEffectData.AffectedTiles[i];
				IntVector2 delta = gameResult.Player.Direction;
				Tile last = origin;
				Tile target;
				// The loop steps one tile at a time while the next tile is empty, freeing the tile
				// just left and taking the new one. Example: from origin (2,3) with direction
				// (0,1), if (2,4) and (2,5) are empty and (2,6) is occupied, last ends at (2,5).
				do
				{
					IntVector2 position = last.Coordinates + delta;
					target = emptyTiles.FirstOrDefault(t => t.Coordinates == position);
					if (target != null)
					{
						emptyTiles.Add(last);
						emptyTiles.Remove(target);
						last = target;
					}
				}
				while (target != null);

				// Objects that could not move a single tile get no push animation.
				if(last != origin)
				{
					originTilesToTargetTiles[origin] = last;
				}
			}

			int maxDistance = 0;

			var routineList = new List<Routine>();

			foreach (var pair in originTilesToTargetTiles)
			{
				var origin = pair.Key;
				var target = originTilesToTargetTiles[pair.Key];
				// Only the y difference is counted. In the example above the distance is 2, so
				// that push lasts 2 × pushEffectDuration.
				int distance = Math.Abs( target.Coordinates.y - origin.Coordinates.y );

				maxDistance = maxDistance >= distance ? maxDistance : distance;

				routineList.Add(PushEffect(origin, target, VisualEffectsPoolDataItem.PushGraphics, pushEffectDuration * distance, pushEffectDuration * distance));
			}
			
			// This waits for the longest push less one step. With maxDistance 2 and
			// pushEffectDuration 1, the wait is pushToEffectTime + 1.
			yield return new WaitForSeconds(pushToEffectTime + (pushEffectDuration * (maxDistance - 1)));

			for (int i = 0; i < damageEffectData.AffectedTiles.Count; i++)
			{
				var obj = damageEffectData.AffectedTiles[i].TileObject;

				// Objects that are neither a unit nor a hero keep the zero vector as their
				// position.
				Vector3 worldPosition = default(Vector3);
				if (obj is Unit)
					worldPosition = visualsManager.Reference.GetUnitVisuals(obj as Unit).WorldPosition;
				else if (obj is Hero)
					worldPosition = visualsManager.Reference.GetHeroVisuals(obj as Hero).WorldPosition;

				SpawnEffectAtPosition(worldPosition, VisualEffectsPoolDataItem.PushDamageHit);
				// GetAmount(i) uses the same index as the tile, so each amount matches its entry
				// in AffectedTiles.
				ShowIconPopup(EffectIconPoolDataItem.Damage, worldPosition, damageEffectData.GetAmount(i));
			}

			yield return new WaitForSeconds(effectToPopupTime);
			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}
	}
}
