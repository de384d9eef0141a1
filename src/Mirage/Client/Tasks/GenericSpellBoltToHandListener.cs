/*
 * Fires a single spell bolt from the ability's origin to the base of the player who controls the
 * object on the source tile. onFinished runs after that bolt routine ends. The origin follows the
 * same rule as the multi-target bolt: the acting player's base for OnPlay, the source tile
 * otherwise.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Spell Bolt To Hand'.
	/// </summary>
	public class GenericSpellBoltToHandListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// There is no early exit here. The bolt always fires, and AffectedTiles is never read.
			Routine.Start(FireBolt(gameResult, onFinished));
		}

		private IEnumerator FireBolt(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			Vector3 startPosition = Vector3.zero;

			// An OnPlay trigger starts from the acting player's base; every other trigger starts
			// from the source tile.
			switch (gameResult.AbilityTriggerType)
			{
				case AbilityTriggerType.OnPlay:
					startPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
					break;
				default:
					startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
					break;
			}

			// The destination follows the source tile object's controller, which can differ from
			// gameResult.Player.
			PlayerType playerType = gameResult.SourceTile.TileObject.Controller.GetPlayerType();
			Vector3 targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(playerType);

			// The bolt object spawns 0.5 units above the start point, while the routine receives
			// the unraised start.
			Vector3 boltStartPosition = startPosition + Vector3.up * 0.5f;

			PlayBoltEffect boltEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericSpellBolt, boltStartPosition, Quaternion.identity).GetComponent<PlayBoltEffect>();
			// Yielding the routine holds back the callback until the bolt's effect routine
			// finishes.
			yield return Routine.Start(boltEffect.TriggerStartEffectRoutine(startPosition, targetPosition, 0.3f, 0.5f, 2f));

			onFinished.Invoke();
		}
	}
}
