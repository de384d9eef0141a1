/*
 * Drives the on-board visuals of one building as a data visualizer of a Building. On initialize it
 * stores the building and reads its controller's player type. It then instantiates the prefab
 * named by the card template as a child and registers strength-changed and destroyed listeners
 * filtered to this building. Reset removes those listeners and destroys the prefab. OnSpawn places
 * the object, shows the current strength and plays the prefab's spawn animation. Destruction plays
 * the destroy animation, releases this visual when it ends, and finishes the result after a fixed
 * delay. Pressing the building opens a detailed card popup.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.Graphics
{
	public class BuildingVisuals : DataVisualizer<Building>, IPointerDownHandler
	{
		/// <summary>
		/// Seconds between starting the destroy animation and reporting the destroyed result as
		/// finished. This wait runs apart from the animation, so the result can finish before the
		/// animation does.
		/// </summary>
		[SerializeField]
		private float deathToFinishTime = 0.5f;
		[SerializeField]
		private StrengthIndicatorSubPrefab strengthIndicator;
		protected ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
		private ServiceReference<ICardCollectionManager> cardCollectionManager = new ServiceReference<ICardCollectionManager>();
		private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
		private ServiceReference<IGrid> grid = new ServiceReference<IGrid>();
		private Building building;
		private BuildingVisualsInstance buildingObject;
		private PlayerType playerType;
		private AudioGroup spawnAudio;
		private Routine destroyRoutine;
		public BuildingVisualsInstance BuildingObject => buildingObject;
		protected override void OnCreate()
		{
			// The minimum shown strength is set once at creation rather than on each initialize.
			strengthIndicator.Instance.SetMinStrengthValue(1);
		}

		protected override void OnInitialize(Building target)
		{
			building = target;
			// The player type is read before instantiation because InstanatiateBuildingVisuals
			// colors the prefab with it.
			playerType = base.Item.Controller.GetPlayerType();
			InstanatiateBuildingVisuals();
			GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
			// Both listeners are filtered by IsResultForMe, so each visual reacts only to results
			// about its own building.
			gameResultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
			gameResultQueue.AddResultListener<TileObjectDestroyed>(OnBuildingDestroyed, IsResultForMe);
			strengthIndicator.Instance.SetPlayerSide(playerType);
		}

		protected override void OnReset()
		{
			GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
			gameResultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
			gameResultQueue.RemoveResultListener<TileObjectDestroyed>(OnBuildingDestroyed, IsResultForMe);
			ReleaseBuildingVisuals();
		}

		private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
		{
			strengthIndicator.Instance.SetStrengthValue(gameResult.Strength);
		}

		public void OnSpawn(Vector3 position, Quaternion rotation, Action onFinished)
		{
			base.transform.position = position;
			base.transform.rotation = rotation;
			strengthIndicator.Instance.SetStrengthValue(building.Strength);
			Routine routine = buildingObject.Spawn();
			// The callback runs when the spawn animation state finishes, which completes a queued
			// BuildingSpawned result. Adding a null callback from load-time spawns adds nothing to
			// the event.
			routine.OnEndedEvent += onFinished;
		}

		private void InstanatiateBuildingVisuals()
		{
			// Any earlier prefab is destroyed first, so reinitializing does not leave two building
			// models under this object.
			if (buildingObject != null)
			{
				ReleaseBuildingVisuals();
			}
			TileObjectPoolDataItem pool = building.CardTemplate.Visuals.TileObjectPoolType;
			buildingObject = UnityEngine.Object.Instantiate(pool.Prefab).GetComponent<BuildingVisualsInstance>();
			// Parenting without keeping world position, plus a zero local position, puts the model
			// exactly at this object's origin.
			buildingObject.transform.SetParent(base.transform, false);
			buildingObject.transform.localPosition = Vector3.zero;
			PlayerColorVisualizer component = buildingObject.GetComponent<PlayerColorVisualizer>();
			if (component != null)
			{
				component.SetPlayerColor(playerType);
			}
		}

		public void OnBuildingDestroyed(IBuildingResult gameResult, Action onFinished)
		{
			(destroyRoutine ?? DestroyBuilding()).OnEndedEvent += delegate
			{
				onFinished();
				destroyRoutine = null;
			};
		}

		public Routine DestroyBuilding(string destroyAnimationTriggerOverride = null)
		{
			// The prefab's destroy routine releases this visual to the manager when the animation
			// ends. The routine returned and stored is only the deathToFinishTime wait.
			Routine routine = buildingObject.Destroy(destroyAnimationTriggerOverride);
			routine.OnEndedEvent += delegate
			{
				visualsManager.Reference.ReleaseBuildingBisuals(building);
			};
			return destroyRoutine = Routine.WaitForSeconds(deathToFinishTime);
		}

		private void ReleaseBuildingVisuals()
		{
			UnityEngine.Object.Destroy(buildingObject.gameObject);
			buildingObject = null;
		}

		private bool IsResultForMe(IBuildingResult gameResult)
		{
			// A result matches when its Building equals this visual's Item.
			return gameResult.Building == base.Item;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Pressing looks up the collection card for this building's template and a big card
			// visual outlined in the controller's color. Both are then shown in the popup with the
			// building's last tile.
			CollectionCard card = cardCollectionManager.Reference.GetCard(base.Item.CardTemplate.Id);
			CardVisuals component = visualsManager.Reference.GetCardVisuals(base.Item, CardVisuals.Size.Big);
			component.Outline.SetColor(base.Item.Controller.Color);
			component.Outline.EnableOutline(enable: true);
			DetailedCardPopupWindow.Show(component, base.Item.LastTile, card);
		}
	}
}
