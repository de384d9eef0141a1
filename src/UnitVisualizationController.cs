/*
 * Puts unit visuals on the board when a game loads and when a unit spawns mid-game, and restores
 * their frozen and poison looks on load. The load handler subscribes to UnitSpawned results on the
 * game result queue. It then spawns visuals for every unit with a last tile and adds status
 * effects where they apply. Queued spawns reach the same SpawnUnit with the queue's finish
 * callback. Game termination releases all unit visuals through the visuals manager.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitVisualizationController : MonoBehaviour
{
    [SerializeField]
    private Transform fieldAnchor;

    private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
    private ServiceReference<IGrid> grid = new ServiceReference<IGrid>();
    private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();

    private void Start()
    {
        gameService.Reference.OnGameLoadedEvent += OnGameLoaded;
        gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
    }
    void OnDestroy ()
    {
        gameService.Reference.OnGameLoadedEvent -= OnGameLoaded;
        gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
    }

    private void OnGameLoaded()
    {
        GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
        gameResultQueue.AddResultListener<UnitSpawned> (OnUnitSpawned);

        List<Unit> allUnits = Unit.GetAll ();

        for (int i = 0; i < allUnits.Count; i++)
        {
            // Units with no last tile are skipped, since there is no tile to convert into a
            // position.
            if (allUnits [i].LastTile == null)
            	continue;

			// The returned visuals are kept so that the frozen effect can be shown on them. No
			// result waits on load-time spawns, hence the null callback.
			UnitVisuals unitVisuals = SpawnUnit (allUnits [i], allUnits [i].LastTile, null);

			// The frozen and poisoned checks are independent, so a unit with both statuses gets
			// both effects.
			if (allUnits [i].HasStatusEffect (Pelsara.Mirage.Configs.StatusEffect.Frozen)) {
				FrozenEffectListener frozenEffectListener = unitVisuals.GetComponent<FrozenEffectListener> ();
				frozenEffectListener.DisplayFrozenEffect (null);
			}

			if (allUnits [i].HasStatusEffect (Pelsara.Mirage.Configs.StatusEffect.Poisoned)) {

				// The poison effect is a separate pooled object at the unit's tile position, not
				// part of the unit visuals.
				Vector3 position = grid.Reference.CoordinatesToWorldPosition(allUnits[i].LastTile.Coordinates);
				PoolMember poolMember = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericPoisonStatusEffect, position, default(Quaternion), 0f);
				PlayStatusEffect playStatusEffect = poolMember.GetComponent<PlayStatusEffect>();

				playStatusEffect.TriggerStartEffectRoutine(allUnits[i].LastTile, 0);
			}
        }
    }

    private void OnGameTerminated ()
    {
        visualsManager.Reference.ReleaseAllUnitVisuals ();
    }

    public void OnUnitSpawned(UnitSpawned gameResult, Action onFinished)
    {
        SpawnUnit(gameResult.Unit, gameResult.Tile, onFinished);
    }

    private UnitVisuals SpawnUnit(Unit unit, Tile location, Action onFinished)
    {
        // Units controlled by anyone other than the local player are turned 180 degrees about Y,
        // while local units keep identity rotation.
        Quaternion rotation = unit.Controller != gameService.Reference.LocalPlayer? Quaternion.Euler(0,180,0) : Quaternion.identity;
        Vector3 spawnPosition = grid.Reference.CoordinatesToWorldPosition(location.Coordinates);
        UnitVisuals unitVisuals = visualsManager.Reference.GetUnitVisuals(unit);
        // Activation comes before OnSpawn, so the spawn plays on an active object.
        unitVisuals.gameObject.SetActive(true);
        unitVisuals.OnSpawn(spawnPosition, rotation, onFinished);
		return unitVisuals;
    }
}
