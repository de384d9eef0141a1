/*
 * Shows hero visuals on the board when a game loads and when a hero spawns mid-game, and restores
 * frozen and poison looks on load. Loading registers a HeroSpawned listener on the game result
 * queue. It then walks every hero with a last tile, spawns its visuals and adds effects that match
 * its current status. Mid-game spawns from the queue go through the same SpawnHero, carrying the
 * queue's finish callback. Game termination releases all hero visuals through the visuals manager.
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

public class HeroVisualizationController : MonoBehaviour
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
        gameResultQueue.AddResultListener<HeroSpawned> (OnHeroSpawned);

        List<Hero> allHeros = Hero.GetAll ();

        for (int i = 0; i < allHeros.Count; i++)
        {
            // Heroes without a last tile have no position on the board, so they get neither
            // visuals nor status effects.
            if (allHeros [i].LastTile == null)
            	continue;

			// SpawnHero returns the visuals so that the frozen effect below is shown on the same
			// object. The null callback means no result waits on this spawn.
			HeroVisuals heroVisuals = SpawnHero (allHeros [i], allHeros [i].LastTile, null);

			// The frozen and poisoned checks are independent, so a hero carrying both effects gets
			// both displays.
			if (allHeros [i].HasStatusEffect (Pelsara.Mirage.Configs.StatusEffect.Frozen)) {
				FrozenEffectListener frozenEffectListener = heroVisuals.GetComponent<FrozenEffectListener> ();
				frozenEffectListener.DisplayFrozenEffect (null);
			}

			if (allHeros [i].HasStatusEffect (Pelsara.Mirage.Configs.StatusEffect.Poisoned)) {

				// The poison effect is a separate pooled object placed at the hero's tile
				// position, not a component of the hero visuals.
				Vector3 position = grid.Reference.CoordinatesToWorldPosition(allHeros[i].LastTile.Coordinates);
				PoolMember poolMember = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericPoisonStatusEffect, position, default(Quaternion), 0f);
				PlayStatusEffect playStatusEffect = poolMember.GetComponent<PlayStatusEffect>();

				playStatusEffect.TriggerStartEffectRoutine(allHeros[i].LastTile, 0);
			}
        }
    }

    private void OnGameTerminated ()
    {
        visualsManager.Reference.ReleaseAllHeroVisuals ();
    }

    public void OnHeroSpawned(HeroSpawned gameResult, Action onFinished)
    {
        SpawnHero(gameResult.Hero, gameResult.Tile, onFinished);
    }

    private HeroVisuals SpawnHero(Hero hero, Tile location, Action onFinished)
    {
        // Heroes whose controller is not the local player are turned 180 degrees about Y, so they
        // face the opposite way from the local player's heroes, which keep identity rotation.
        Quaternion rotation = hero.Controller != gameService.Reference.LocalPlayer? Quaternion.Euler(0,180,0) : Quaternion.identity;
        // The spawn position comes from the grid's conversion of the tile coordinates, so the
        // visuals land where the board logic places the hero.
        Vector3 spawnPosition = grid.Reference.CoordinatesToWorldPosition(location.Coordinates);
        HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals(hero);
        heroVisuals.gameObject.SetActive(true);
        heroVisuals.OnSpawn(spawnPosition, rotation, onFinished);
		return heroVisuals;
    }

    private bool IsTileObjectHero(IHeroResult gameResult)
    {
        return gameResult.Hero != null;
    }
}
