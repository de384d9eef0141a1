/*
 * Shows building visuals on the board, both for buildings already placed when a game loads and for
 * buildings spawned during play. Start subscribes to the game service's load and terminate events.
 * On load, a BuildingSpawned listener is registered on the result queue and every building with a
 * last tile gets visuals at once. Both paths end in SpawnBuilding. Termination hands every
 * building visual back to the visuals manager.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingVisualizationController : MonoBehaviour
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
        gameResultQueue.AddResultListener<BuildingSpawned> (OnBuildingSpawned);

        List<Building> allBuildings = Building.GetAll ();

        for (int i = 0; i < allBuildings.Count; i++)
        {
            // A building with no last tile has no board coordinates to convert, so it gets no
            // visuals here.
            if (allBuildings [i].LastTile == null)
            	continue;

            // No queued result waits on these load-time spawns, so the finish callback is null.
            SpawnBuilding (allBuildings [i], allBuildings [i].LastTile, null);
        }
    }

    private void OnGameTerminated ()
    {
        visualsManager.Reference.ReleaseAllBuildingVisuals ();
    }

    public void OnBuildingSpawned(BuildingSpawned gameResult, Action onFinished)
    {
        SpawnBuilding(gameResult.Building, gameResult.Tile, onFinished);
    }

    private void SpawnBuilding(Building building, Tile location, Action onFinished)
    {
        Vector3 spawnPosition = grid.Reference.CoordinatesToWorldPosition(location.Coordinates);
        BuildingVisuals buildingVisuals = visualsManager.Reference.GetBuildingVisuals(building);
        // The visuals are activated before OnSpawn so that the spawn animation runs on an active
        // object.
        buildingVisuals.gameObject.SetActive(true);
        buildingVisuals.OnSpawn(spawnPosition, Quaternion.identity, onFinished);
       
    }

    private bool IsTileObjectBuilding(IBuildingResult gameResult)
    {
        return gameResult.Building != null;
    }
}
