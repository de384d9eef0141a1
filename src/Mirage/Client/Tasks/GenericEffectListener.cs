/*
 * Base for listeners that play the client-side visuals of a generic ability effect result. Each
 * subclass implements ShowTrigger and OnResultActivated, and builds its sequence from the
 * protected helpers here. Those helpers spawn pooled effects, arcing bolts, chains, status
 * effects, number popups, push moves and camera shake. Most helpers return a Routine that the
 * caller can wait on, or null when there is nothing to animate. World positions come from tile
 * visuals, from player base positions in the ability effects service, or from a UI mana icon
 * projected into the game world. Every service is reached through the Reference property of its
 * ServiceReference field.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Mirage.Camera;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public abstract class GenericEffectListener : AbilityEffectResultTask
	{
		protected ServiceReference<IGameService> gameService;
		protected ServiceReference<VisualsManager> visualsManager;
		protected ServiceReference<IWindowService> windowService;
		protected ServiceReference<IAbilityEffectsService> abilityEffectsService;
		protected ServiceReference<CameraController> cameraController;
		protected ServiceReference<CameraEffects> cameraEffects;

		/// <summary>
		/// Both listeners shown here return true.
		/// </summary>
		public abstract bool ShowTrigger{ get; }

		/// <summary>
		/// Each subclass shown calls onFinished on every path: at once when there is nothing to
		/// show, otherwise at the end of its coroutine.
		/// </summary>
		public abstract void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished);

		/// <summary>
		/// Only OnCombat and OnDeath triggers get an animation. Every other trigger type, a missing
		/// source, or a source that is neither a Unit nor a Hero completes through onFinished right
		/// away.
		/// </summary>
		public void VisualizeTrigger(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			switch (gameResult.AbilityTriggerType)
			{
				case AbilityTriggerType.OnCombat:
				case AbilityTriggerType.OnDeath:
					break;

				default:
					onFinished();
					return;
			}

			// The source object and its tile are both needed; without either, the sequence
			// finishes at once so the caller is not left waiting.
			if (gameResult.SourceTile == null || gameResult.Source == null)
			{
				onFinished();
				return;
			}

			if (gameResult.Source != null)
			{
				var unitSource  = gameResult.Source as Unit;
				var heroSource = gameResult.Source as Hero;

				// The unit or hero visuals receive onFinished and become responsible for calling
				// it. That is why this branch returns without calling it here.
				if (unitSource != null)
				{
					UnitVisuals unitVisuals = visualsManager.Reference.GetUnitVisuals(unitSource);
					unitVisuals.TriggerAbilityTrigger(onFinished);

					return;
				}

				if (heroSource != null)
				{
					HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals(heroSource);
					heroVisuals.TriggerAbilityTrigger(onFinished);

					return;
				}
			}


			// The source is neither a Unit nor a Hero, so there is nothing to animate.
			onFinished();
		}

		/// <summary>
		/// Returns null when the tile holds no hero, so callers must check for null before waiting
		/// on the result.
		/// </summary>
		protected Routine TriggerHeroAbilityAnimation(Tile tile)
		{
			if (tile.Hero == null)
			{
				return null;
			}
			return TriggerHeroAbilityAnimation(tile.Hero);
		}

		protected Routine TriggerHeroAbilityAnimation(Hero hero)
		{
			HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals(hero);
			return heroVisuals.SpawnedPawn.TriggerAbilityAnimation();
		}

		/// <summary>
		/// Returns null when the tile has no building. Otherwise the building object's own ability
		/// animation is returned.
		/// </summary>
		protected Routine TriggerBuildingAbilityAnimation(Tile tile)
		{
			if (tile.Building == null)
			{
				return null;
			}
			BuildingVisuals buildingVisuals = visualsManager.Reference.GetBuildingVisuals(tile.Building);
			return buildingVisuals.BuildingObject.TriggerAbilityAnimation();
		}

		/// <summary>
		/// Starts the building's aim-part rotation toward target as a Routine. Returns null when
		/// the tile has no building.
		/// </summary>
		protected Routine RotateBuildingAimingPart(Tile tile, Vector3 target)
		{
			if (tile.Building == null)
			{
				return null;
			}
			BuildingVisuals buildingVisuals = visualsManager.Reference.GetBuildingVisuals(tile.Building);
			return Routine.Start(buildingVisuals.BuildingObject.RotateAimPart(target));
		}

		protected Routine ResetBuildingAimingPart(Tile tile)
		{
			if (tile.Building == null)
			{
				return null;
			}
			BuildingVisuals buildingVisuals = visualsManager.Reference.GetBuildingVisuals(tile.Building);
			return Routine.Start(buildingVisuals.BuildingObject.ResetAimPart());
		}

		/// <summary>
		/// An empty tile yields Vector3.zero. A tile with a base uses the point of its strength
		/// indicator, lifted by 0.1. Any other tile uses the base position of its controller's
		/// player type, lowered by 0.5.
		/// </summary>
		protected Vector3 GetPlayerPositionFromTile(Tile tile)
		{
			if (tile.TileObject == null)
			{
				return default(Vector3);
			}
			if (tile.Base != null)
			{
				BaseVisuals baseVisuals = visualsManager.Reference.GetBaseVisuals(tile.Base);
				return baseVisuals.GetComponent<BaseStrengthIndicator>().IndicatorPosition.position + Vector3.up * 0.1f;
			}
			PlayerType playerType = tile.TileObject.Controller.GetPlayerType();
			return abilityEffectsService.Reference.GetPlayerBasePosition(playerType) - Vector3.up * 0.5f;
		}

		/// <summary>
		/// Returns false when either tile is empty. Otherwise it compares the player types of the
		/// two controllers.
		/// </summary>
		protected bool IsPlayerTheSame(Tile a, Tile b)
		{
			if (a.TileObject == null || b.TileObject == null)
			{
				return false;
			}
			return a.TileObject.Controller.GetPlayerType() == b.TileObject.Controller.GetPlayerType();
		}

		/// <summary>
		/// a must not be null, because only b is checked.
		/// </summary>
		protected bool IsPlayerTheSame(TileObject a, Tile b)
		{
			if (b.TileObject == null)
			{
				return false;
			}
			return a.Controller.GetPlayerType() == b.TileObject.Controller.GetPlayerType();
		}

		protected bool IsTileObjectFromPlayer(Tile tile, PlayerType playerType)
		{
			if (tile.TileObject == null)
			{
				return false;
			}
			return tile.TileObject.Controller.GetPlayerType() == playerType;
		}

		/// <summary>
		/// Spawns at the tile visual's position; all timing and offset arguments are passed on
		/// unchanged.
		/// </summary>
		protected Routine SpawnEffectAtTile(Tile tile, VisualEffectsPoolDataItem effect, float verticalOffset = 0.1f, float delay = 0f, float duration = 1f)
		{
			var tilePosition = visualsManager.Reference.GetTileVisuals(tile).transform.position;
			return SpawnEffectAtPosition(tilePosition, effect, verticalOffset, delay, duration);
		}

		/// <summary>
		/// With a null effect nothing spawns. The returned routine still waits delay + duration
		/// (for example 0.2 + 1 = 1.2 s), so callers keep the same timing.
		/// </summary>
		protected Routine SpawnEffectAtPosition(Vector3 position, VisualEffectsPoolDataItem effect,  float verticalOffset = 0.1f, float delay = 0f, float duration = 1f, bool lookAt = false, Vector3 lookAtPosition = default(Vector3))
		{
			if (effect == null)
			{
				return Routine.WaitForSeconds(duration + delay);
			}
			var member = SimplePool.SpawnType(effect, position + Vector3.up * verticalOffset, Quaternion.identity);

			if (lookAt)
			{
				// The target's height is replaced by the member's own y, so the effect only turns
				// around the vertical axis.
				member.transform.LookAt(new Vector3(lookAtPosition.x, member.transform.position.y, lookAtPosition.z));
			}

			var routine = Routine.Start(member.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(delay, duration));
			return routine;
		}

		/// <summary>
		/// Same as the overload above but hands out the spawned PoolMember. It has no null check,
		/// so effect must be set.
		/// </summary>
		protected Routine SpawnEffectAtPosition(out PoolMember obj, Vector3 position, VisualEffectsPoolDataItem effect,  float verticalOffset = 0.1f, float delay = 0f, float duration = 1f, bool lookAt = false, Vector3 lookAtPosition = default(Vector3))
		{
			var member = SimplePool.SpawnType(effect, position + Vector3.up * verticalOffset, Quaternion.identity);

			if (lookAt)
			{
				member.transform.LookAt(new Vector3(lookAtPosition.x, member.transform.position.y, lookAtPosition.z));
			}

			var routine = Routine.Start(member.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(delay, duration));
			obj = member;
			return routine;
		}

		/// <summary>
		/// OnPlay effects start at the player's base position. Every other trigger type starts at
		/// the source tile's visual position, so SourceTile must be set for those.
		/// </summary>
		protected Vector3 GetStartPosition(GenericAbilityEffectResult gameResult)
		{
			var start = Vector3.zero;
			switch (gameResult.AbilityTriggerType)
			{

				case AbilityTriggerType.OnPlay:
					start = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
					break;
				default:
					start = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
					break;
			}
			return start;
		}

		/// <summary>
		/// Gives one position per affected tile, index-aligned with AffectedTiles, so subclasses
		/// can use the same index into AffectedTileData. Tiles that hold a base use the base
		/// indicator point instead of the tile centre.
		/// </summary>
		protected Vector3[] GetTargetPositions(GenericAbilityEffectResult gameResult)
		{
			var targets = new Vector3[gameResult.AffectedTiles.Length];
			for (int i = 0; i < targets.Length; i++)
			{
				targets[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
				if (gameResult.AffectedTiles[i].Base != null)
				{
					targets[i] = GetPlayerPositionFromTile(gameResult.AffectedTiles[i]);
				}
			}
			return targets;
		}

		/// <summary>
		/// With useSpeed, the duration becomes distance / speed, floored at minDuration. With
		/// useRelativeHeight, the arc height is multiplied by the distance: height 0.6 over 5 units
		/// gives 3. Both ends are raised by their own vertical offsets before the bolt effect gets
		/// them.
		/// </summary>
		protected Routine FireBolt(Vector3 startPosition, Vector3 targetPosition, VisualEffectsPoolDataItem effect, float startVerticalOffset = 0.5f, float targetVerticalOffset = 0.1f, float delay = 0f, float duration = 1f, float height = 2f, bool useRelativeHeight = false, bool lookAt = false, bool useSpeed = false, float speed = 1f, float minDuration = 0.5f)
		{

			Routine bolt = null;
			if (useSpeed)
			{
				duration = CalculateDuration(startPosition, targetPosition, speed, minDuration);
			}

			if (useRelativeHeight)
			{
				height *= Vector3.Distance(startPosition, targetPosition);
			}

			var member = SimplePool.SpawnType(effect, startPosition + Vector3.up * startVerticalOffset, Quaternion.identity);

			if (lookAt)
			{
				member.transform.LookAt(targetPosition + Vector3.up * targetVerticalOffset);
			}

			var bh = member.GetComponent<PlayBoltEffect>();
			bolt = Routine.Start(bh.TriggerStartEffectRoutine(startPosition + Vector3.up * startVerticalOffset, targetPosition + Vector3.up * targetVerticalOffset, delay, duration, height));

			return bolt;
		}

		/// <summary>
		/// With useSpeed, every bolt gets the average of the per-target durations, so all bolts
		/// land together. For example, distances 2 and 6 at speed 2 give 1 s and 3 s, and each bolt
		/// then takes 2 s. useSpeed is not passed on, so each FireBolt keeps that shared duration.
		/// With no targets, an empty array comes back.
		/// </summary>
		protected Routine[] FireBolts(Vector3 startPosition, Vector3[] targetPositions, VisualEffectsPoolDataItem effect, float startVerticalOffset = 0.5f, float targetVerticalOffset = 0.1f, float delay = 0f, float duration = 1f, float height = 2f, bool useRelativeHeight = false, bool lookAt = false, bool useSpeed = false, float speed = 1f, float minDuration = 0.5f)
		{
			var bolts = new Routine[targetPositions.Length];
			if (useSpeed)
			{
				var totalDur = 0f;
				for (int i = 0; i < targetPositions.Length; i++)
				{
					totalDur += CalculateDuration(startPosition, targetPositions[i], speed, minDuration);
				}
				duration = totalDur / targetPositions.Length;
			}
			for (int i = 0; i < targetPositions.Length; i++)
			{
				bolts[i] = FireBolt(startPosition, targetPositions[i], effect, startVerticalOffset, targetVerticalOffset, delay, duration, height, useRelativeHeight, lookAt);
			}

			return bolts;
		}

		/// <summary>
		/// Marks mana as pending before the bolt flies. IncreaseManaValue is attached to the bolt's
		/// finish event. The mana-gain burst is spawned once duration has elapsed. Nothing is
		/// returned, so callers cannot wait on this sequence.
		/// </summary>
		protected void FireManaBolt(Vector3 startPosition, PlayerType playerType, float duration = 0)
		{
			Vector3 targetPosition = GetWorldPositionFromUI(playerType);
			var uiMan = abilityEffectsService.Reference.GetManaDisplayControllerForPlayer(playerType);
			uiMan.AddPendingMana();
			FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.GenericGainManaBolt, 0.5f, 0.1f, duration: duration).OnFinishedEvent += uiMan.IncreaseManaValue;
			Routine.WaitForSeconds(duration, () => {
				SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericManaGain);
			});
		}

		/// <summary>
		/// Example: distance 3 at speed 1 gives 3 s, while distance 0.2 is raised to the 0.5 s
		/// minimum.
		/// </summary>
		private float CalculateDuration(Vector3 startPosition, Vector3 targetPosition, float speed, float minDuration)
		{
			var dist = Vector3.Distance(startPosition, targetPosition);
			return Mathf.Max(minDuration, dist / speed);
		}

		/// <summary>
		/// The ChainScaler gets both raised endpoints before the effect starts, so the chain spans
		/// the two points for the whole play time.
		/// </summary>
		protected Routine SpawnChains(Vector3 startPosition, Vector3 targetPosition, VisualEffectsPoolDataItem effect, float startVerticalOffset = 0.2f, float targetVerticalOffset = 0.2f, float delay = 0f, float duration = 1f)
		{
			var member = SimplePool.SpawnType(effect, startPosition + Vector3.up * startVerticalOffset, Quaternion.identity);
			member.GetComponent<ChainScaler>().SetStartAndEndPoint(startPosition + Vector3.up * startVerticalOffset, targetPosition + Vector3.up * targetVerticalOffset);
			var routine = Routine.Start(member.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(delay, duration));
			return routine;
		}

		/// <summary>
		/// The status effect receives the tile itself and has no duration argument here; its
		/// routine decides how long it runs.
		/// </summary>
		protected Routine SpawnStatusEffectAtTile(Tile tile, VisualEffectsPoolDataItem effect, float verticalOffset = 0.1f, float delay = 0)
		{
			var tilePosition = visualsManager.Reference.GetTileVisuals(tile).transform.position + Vector3.up * verticalOffset;
			var member = SimplePool.SpawnType(effect, tilePosition, Quaternion.identity);
			var porter = member.GetComponent<PlayStatusEffect>();
			var routine = Routine.Start(porter.TriggerStartEffectRoutine(tile, delay));

			return routine;
		}

		/// <summary>
		/// Returns null for a zero amount unless the icon is Destroy. The icon spawns 0.5 above
		/// position and stays inactive until delay has passed, so the returned icon is hidden until
		/// then. It despawns itself when the promise from ShowValue completes.
		/// </summary>
		protected EffectIcon ShowIconPopup(EffectIconPoolDataItem iconType, Vector3 position, int amount = 0, float delay = 0)
		{
			if (iconType != EffectIconPoolDataItem.Destroy && amount == 0)
			{
				return null;
			}

			var member = SimplePool.SpawnType(iconType, position + Vector3.up * 0.5f, Quaternion.identity);
			var icon = member.GetComponent<EffectIcon>();
			icon.gameObject.SetActive(false);
			Routine.WaitForSeconds(delay, () => {
				IPromise promise = null;
				icon.gameObject.SetActive(true);
				// Damage is shown as a negative value, so an amount of 3 displays as -3. Other
				// icon types keep their sign.
				if (iconType == EffectIconPoolDataItem.Damage && amount > 0)
				{
					amount *= -1;
				}
				promise = icon.ShowValue(amount);
				if (promise != null)
				{
					promise.Done(() => icon.Despawn());
				}
			});
			return icon;
		}

		/// <summary>
		/// Spawns the effect at the source tile facing the target, then moves the unit or hero
		/// there. If the tile holds both, both are pushed but only the hero's routine is returned.
		/// If it holds neither, the result is null.
		/// </summary>
		protected Routine PushEffect(Tile sourceTile, Tile targetTile, VisualEffectsPoolDataItem effect, float effectDuration = 1f, float pushDuration = 1f)
		{
			var tilePosition = visualsManager.Reference.GetTileVisuals(sourceTile).transform.position;
			var targetPosition = visualsManager.Reference.GetTileVisuals(targetTile).transform.position;
			SpawnEffectAtPosition(tilePosition, effect, duration: effectDuration, lookAt: true, lookAtPosition: targetPosition);
			Routine pushing = null;
			if (sourceTile.Unit != null)
			{
				pushing = visualsManager.Reference.GetUnitVisuals(sourceTile.Unit).OnTileObjectPushed(targetPosition, pushDuration);
			}
			if (sourceTile.Hero != null)
			{
				pushing = Routine.Start(visualsManager.Reference.GetHeroVisuals(sourceTile.Hero).Push(targetPosition, pushDuration));
			}
			return pushing;
		}

		/// <summary>
		/// The mana icon's world position is turned into screen space by the UI camera. A ray from
		/// the active game camera through that screen point then meets the plane described below.
		/// With distance -10, the plane lies at y = 10.
		/// </summary>
		protected Vector3 GetWorldPositionFromUI(PlayerType playerType)
		{
			RectTransform icon = abilityEffectsService.Reference.GetManaIconForPlayer(playerType);
			Vector3 iconCenter = windowService.Reference.UICamera.WorldToScreenPoint(icon.position);
			return GetPositionFromScreenPoint(cameraController.Reference.ActiveCamera, iconCenter, -10);
		}

		/// <summary>
		/// Builds an upward-facing Unity plane at distance, where points satisfy y = -distance. The
		/// returned point is the ray origin plus enter along the ray direction.
		/// </summary>
		protected Vector3 GetPositionFromScreenPoint(UnityEngine.Camera camera, Vector3 screenPoint, float distance)
		{
			float enter = 0.0f;
			Ray ray = camera.ScreenPointToRay(screenPoint);
			Plane plane = new Plane(Vector3.up, distance);
			plane.Raycast(ray, out enter);
			Vector3 worldPoint = ray.origin + ray.direction * enter;
			return worldPoint;
		}

		/// <summary>
		/// Same as GetPositionFromScreenPoint, but takes viewport coordinates (0 to 1) instead of
		/// pixels.
		/// </summary>
		protected Vector3 GetPositionFromViewportPoint(UnityEngine.Camera camera, Vector3 ViewportPoint, float distance)
		{
			float enter = 0.0f;
			Ray ray = camera.ViewportPointToRay(ViewportPoint);
			Plane plane = new Plane(Vector3.up, distance);
			plane.Raycast(ray, out enter);
			Vector3 worldPoint = ray.origin + ray.direction * enter;
			return worldPoint;
		}

		/// <summary>
		/// The same strength is used on all three axes, with a fixed vibrato of 15, randomness of
		/// 40, snapping, and no fade-out.
		/// </summary>
		protected void DoCameraShake(float strength, float duration)
		{
			cameraEffects.Reference.Shake(duration: duration, strength: Vector3.one * strength, vibrato: 15,randomness: 40, fadeOut: false, snapping: true);
		}
	}
}
