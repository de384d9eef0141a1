/*
 * Visual side of a board unit: it owns a Squad of pawns, a strength indicator and child result
 * tasks, and keeps the unit's world position and facing. OnCreate gathers and creates the child
 * tasks and finds the Squad. OnInitialize hands the unit to those tasks, sets up the indicator and
 * listens for conversion results. OnReset undoes these steps. OnSpawn then places the unit and
 * spawns its pawns, and events tell other components about position, controller, ability trigger
 * and death changes.
 */
using DG.Tweening;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.EditorTools.Formations;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Pooling;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.Graphics
{
	public class UnitVisuals : TileObjectVisuals<Unit>
	{
		/// <summary>
		/// Kept at the unit's world position by UpdateWorldPosition.
		/// </summary>
		[Header("Unit Spawn Settings")]
		[SerializeField]
		private Transform colliderObject = null;
		[SerializeField]
		private StrengthIndicatorSubPrefab strengthIndicator = null;

		private ServiceReference<ICardCollectionManager> cardCollectionManager;
		protected ServiceReference<IGameService> gameService;
		private ServiceReference<VisualsManager> visualsManager;
		private ServiceReference<IGrid> grid;

		public StrengthIndicatorSubPrefab StrengthIndicator { get { return this.strengthIndicator; } }

		private Unit unit;

		/// <summary>
		/// Logical unit position; the squad arranges its pawns around it.
		/// </summary>
		private Vector3 worldPosition;
		public Vector3 WorldPosition { get { return this.worldPosition; } }

		public event Action<UnitVisuals> OnWorldPositionChanged;

		public event Action OnControllerChanged;
		public event Action<Action> OnAbilityTriggerActivated;
		public event Action OnDeath;


		/// <summary>
		/// Facing given to newly pooled pawns; set on spawn and on conversion.
		/// </summary>
		private Quaternion rotation;
		public Quaternion Rotation { get { return this.rotation; } }

		private Squad squad;
		private TileObjectResultTask[] resultTasks;

		private PlayerType playerType { get { return this.Item.Controller.GetPlayerType(); } }
		public Squad Squad { get { return this.squad; } }

		private UnitType unitType;
		[HideInInspector]
		public UnitType UnitType { get { return this.unitType; } }
		/// <summary>
		/// Indexed by the UnitType value; missing or null entries play no sound.
		/// </summary>
		[SerializeField, EnumAsIndex(typeof(UnitType))]
		private AudioGroup[] spawnAudio = null;


		protected override void OnCreate()
		{
			this.resultTasks = GetComponentsInChildren<TileObjectResultTask>();
			for (int i = 0; i < this.resultTasks.Length; i++)
			{
				this.resultTasks[i].Create();
			}

			this.squad = GetComponent<Squad>();
		}

		protected override void OnInitialize(Unit target)
		{
			this.unit = target;

			for (int i = 0; i < this.resultTasks.Length; i++)
			{
				this.resultTasks[i].Initialize(target);
			}

			if (this.strengthIndicator != null)
			{
				this.strengthIndicator.Instance.SetPlayerSide(this.playerType);
				this.strengthIndicator.Instance.SetMinStrengthValue(9);
			}

			var graphicsResultQueue = this.gameService.Reference.GameResultQueue;
			// IsUnitMe filters the queue so only this unit's conversions arrive; OnReset removes
			// the same handler and filter pair.
			graphicsResultQueue.AddResultListener<TileObjectConverted>(this.OnTileObjectConverted, this.IsUnitMe);
		}

		protected override void OnReset()
		{
			for (int i = 0; i < this.resultTasks.Length; i++)
			{
				this.resultTasks[i].Reset();
			}

			this.Squad.OnReset();

			var graphicsResultQueue = this.gameService.Reference.GameResultQueue;
			graphicsResultQueue.RemoveResultListener<TileObjectConverted>(this.OnTileObjectConverted, this.IsUnitMe);
		}

		/// <summary>
		/// Called when the unit spawns. Places the unit, spawns its squad
		/// and plays the spawn sound for its unit type.
		/// </summary>
		public void OnSpawn(Vector3 position, Quaternion rotation, Action onFinished)
		{
			// Position and rotation are set before the squad spawns, because its pawns are placed
			// around WorldPosition and turned to Rotation.
			this.UpdateWorldPosition(position);

			this.rotation = rotation;

			this.Squad.OnSpawn(this, onFinished);

			// Only the first listed unit type picks the spawn sound and the pool used by
			// SpawnNewPawn.
			this.unitType = Item.UnitTypes[0];
			if (this.spawnAudio.Length > (int)this.unitType)
			{
				AudioGroup spawnSound = this.spawnAudio[(int)this.unitType];
				if (spawnSound != null)
				{
					spawnSound.PlayRandom();
				}
			}
		}

		protected override void HandlePointerDown(PointerEventData eventData)
		{
			// Opens a big card for this unit, outlined in its controller's color, in the detailed
			// popup with the unit's last tile.
			var card = this.visualsManager.Reference.GetCardVisuals(this.Item, CardVisuals.Size.Big);
			
			card.Outline.SetColor(this.unit.Controller.Color);
			card.Outline.EnableOutline(true);
			DetailedCardPopupWindow.Show(card, this.unit.LastTile, null);
		}

		public void ReleaseVisuals()
		{
			// OnDeath fires before release, while the visuals are still registered.
			this.DispatchOnDeath();
			this.visualsManager.Reference.ReleaseUnitVisuals(this.unit);
		}

		public void UpdateWorldPosition(Vector3 newPosition)
		{
			this.worldPosition = newPosition;
			if (this.colliderObject != null)
			{
				this.colliderObject.position = newPosition;
			}

			if (this.strengthIndicator != null)
			{
				// The indicator is repositioned from the new world position before listeners hear
				// of the change.
				this.strengthIndicator.Instance.UpdatePosition(worldPosition, 1.7f);
			}

			this.DispatchOnPositionChanged();
		}

		public void UpdateStrengthIndicator()
		{
			if (this.strengthIndicator != null)
			{
				// Shows the squad's logical strength, not the pawn count, e.g. 12 even while only
				// 9 pawns are shown.
				this.strengthIndicator.Instance.SetStrengthValue(this.squad.TotalPawns);
			}
		}

		private void DispatchOnDeath()
		{
			if (this.OnDeath != null)
			{
				this.OnDeath();
			}
		}

		private void DispatchOnPositionChanged()
		{
			if (this.OnWorldPositionChanged != null)
			{
				this.OnWorldPositionChanged(this);
			}
		}

		private void DispatchOnControllerChanged()
		{
			if (this.OnControllerChanged != null)
			{
				this.OnControllerChanged();
			}
		}

		public Pawn SpawnNewPawn(Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
		{
			// Takes a pawn from the pool for this unit type and colors it for the controller.
			PoolMember newObject = SimplePool.SpawnType(this.unitType, pos, rot, 0);

			var pawn = newObject.GetComponent<Pawn>();
			pawn.SetPlayerColor(this.playerType);

			return pawn;
		}

		public void OnTileObjectConverted(TileObjectConverted gameResult)
		{
			// Units of the local player face 0 degrees and all others 180; then the indicator side
			// and pawn colors follow the controller.
			var yAngle = gameResult.NewController != this.gameService.Reference.LocalPlayer ? 180f : 0f;
			this.rotation = Quaternion.Euler(0, yAngle, 0);

			if (this.strengthIndicator != null)
			{
				this.strengthIndicator.Instance.SetPlayerSide(this.playerType);
			}

			this.squad.Convert();


			this.DispatchOnControllerChanged();
		}

		public Routine OnTileObjectPushed(Vector3 targetPosition, float duration)
		{
			var moveRoutine = Routine.Start(this.squad.Push(targetPosition, duration));
			// The position updates at once, so the collider and indicator jump to the target while
			// the pawns are still moving there.
			UpdateWorldPosition(targetPosition);

			return moveRoutine;
		}

		/// <summary>
		/// Called when a relevant hero's ability trigger fires. Notifies the listeners.
		/// </summary>
		public void TriggerAbilityTrigger(Action onFinished = null)
		{
			// With no listeners, onFinished is never called.
			if (this.OnAbilityTriggerActivated != null)
			{
				this.OnAbilityTriggerActivated(onFinished);
			}
		}

		/// <summary>
		/// Matches results by reference to the displayed unit.
		/// </summary>
		private bool IsUnitMe(IUnitResult gameResult)
		{
			return gameResult.Unit == this.Item;
		}
	}
}
