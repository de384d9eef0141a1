/*
 * Manages the pawn objects that show one unit's strength. totalPawns is the logical strength,
 * while pawnList holds the pawns on screen, at most min(totalPawns, MAX_PAWNS) in formation.
 * Spawning, healing and resupply first move existing pawns into formation and then pool in the
 * missing ones, all as Routine coroutines. TakePawns and TakeClosestAttackPairs detach pawns and
 * lower totalPawns, so a later resupply rebuilds the formation. Many methods read the unitVisuals
 * stored by OnSpawn, so OnSpawn must run before them.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.EditorTools.Formations;
using Pelsara.Mirage.Graphics;
using Pelsara.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
	public class Squad : MonoBehaviour
	{
		/// <summary>
		/// Cap on pawns shown in formation; totalPawns may exceed it, e.g. strength 12 shows 9
		/// pawns.
		/// </summary>
		public static readonly int MAX_PAWNS = 9;

		protected ServiceReference<IGameService> gameService;

		/// <summary>
		/// Parent transform that every newly pooled pawn is attached to.
		/// </summary>
		[SerializeField]
		private Transform unitModel3dAnchor = null;
		/// <summary>
		/// Lower bound on a spawn pass; if pawns times timeBetweenSpawns is shorter,
		/// SpawnPawnsRoutine waits the rest, e.g. 3 pawns at 0.05 s wait another 0.15 s.
		/// </summary>
		[SerializeField]
		private float minimalWaitTimeForTotalSpawns = 0.3f;

		private UnitVisuals unitVisuals;
		private List<Pawn> pawnList = new List<Pawn>();

		public List<Pawn> PawnList { get { return this.pawnList; } }

		/// <summary>
		/// Logical strength, which can be larger than pawnList.Count.
		/// </summary>
		private int totalPawns;
		public int TotalPawns { get { return this.totalPawns; } }

		/// <summary>
		/// Reads unitVisuals, so it is only usable after OnSpawn.
		/// </summary>
		private PlayerType playerType { get { return this.unitVisuals.Item.Controller.GetPlayerType(); } }

		/// <summary>
		/// Stagger between starting each pawn's move in MovePawnsRoutine.
		/// </summary>
		private float delayBetweenMoves = 0.025f;

		/// <summary>
		/// Strength comes from the unit's Strength; onFinished fires when the reformation and
		/// spawning in RefillPawns complete.
		/// </summary>
		public void OnSpawn(UnitVisuals unitVisuals, Action onFinished)
		{
			this.unitVisuals = unitVisuals;
			this.totalPawns = unitVisuals.Item.Strength;

			var refillRoutine = Routine.Start(this.RefillPawns());
			refillRoutine.OnFinishedEvent += onFinished;
		}

		#region GENERAL_CONFIG
		/// <summary>
		/// Pause after the last pawn starts moving, before MovePawnsRoutine waits on the moves.
		/// </summary>
		private float delayBeforeNextTask = 0.2f;
		#endregion

		#region PAWN_HANDLING
		/// <summary>
		/// Returns every pawn to the pool and zeroes strength so the squad can be reused.
		/// </summary>
		public void OnReset()
		{
			for (int i = 0; i < this.pawnList.Count; i++)
			{
				Pelsara.Pooling.SimplePool.Despawn(this.pawnList[i].gameObject);
			}
			this.pawnList.Clear();
			this.totalPawns = 0;
		}

		/// <summary>
		/// Detaches up to amount pawns and lowers totalPawns by the number taken. With a non-zero
		/// direction, a sorted copy decides which pawns go first, while pawnList keeps its order.
		/// E.g. 5 pawns, amount 7, strength 12: 5 are taken and strength becomes 7. Taken pawns are
		/// unparented and belong to the caller.
		/// </summary>
		public Pawn[] TakePawns(int amount, Vector3 direction = new Vector3())
		{
			int actualCount = Mathf.Min(pawnList.Count, amount);
			this.totalPawns = Mathf.Max(0, this.totalPawns - actualCount);

			var copyList = new List<Pawn>(this.pawnList);
			if (direction != Vector3.zero)
			{
				FormationManager.SortObjects(copyList, direction);
			}

			var pawns = copyList.GetRange(0, actualCount).ToArray();

			for (int i = 0; i < pawns.Length; i++)
			{
				this.pawnList.Remove(pawns[i]);
				pawns[i].transform.parent = null;
			}

			return pawns;
		}

		/// <summary>
		/// Detaches one pawn and lowers strength by one, not below zero.
		/// </summary>
		private void RemovePawn(Pawn pawn)
		{
			pawn.transform.parent = null;
			this.pawnList.Remove(pawn);
			this.totalPawns = Mathf.Max(0, this.totalPawns - 1);
		}
		#endregion

		#region REFORMATION
		/// <summary>
		/// Moves existing pawns to their formation slots without spawning new ones.
		/// </summary>
		public Routine Reformate()
		{
			return Routine.Start(this.ReformatePawns());
		}
		#endregion

		#region RESUPPLY
		/// <summary>
		/// E.g. strength 12 with 7 pawns gives min(9, 12) - 7 = 2, so a resupply is needed.
		/// </summary>
		public bool IsResupplyNeeded()
		{
			var count = Mathf.Min(MAX_PAWNS, this.totalPawns) - this.pawnList.Count;

			return (count > 0);
		}

		/// <summary>
		/// Returns null when strength is zero or less, so callers must handle a null Routine.
		/// </summary>
		public Routine RequestResupply()
		{
			if (this.totalPawns <= 0)
			{
				return null;
			}

			return Routine.Start(this.ResupplySequence());
		}

		/// <summary>
		/// Spawns missing pawns facing direction without reforming existing pawns first.
		/// </summary>
		public Routine FullResupply(Vector3 direction = new Vector3(), float timeBetweenSpawns = 0.05f)
		{
			return Routine.Start(this.SpawnPawnsRoutine(direction, timeBetweenSpawns));
		}
		#endregion

		#region MOVEMENT
		public Routine MoveTo(Vector3 targetPosition, Action callback)
		{
			return Routine.Start(MovePawnsRoutine(targetPosition, callback));
		}
		#endregion

		#region HEALING
		/// <summary>
		/// A negative amount lowers strength, clamped at zero, before the refill.
		/// </summary>
		public void DoHeal(int amount, Action onFinished)
		{
			this.totalPawns = Mathf.Max(0, this.totalPawns + amount);
			var refillRoutine = Routine.Start(this.RefillPawns());
			refillRoutine.OnFinishedEvent += onFinished;
		}
		#endregion

		/// <summary>
		/// Reformats all pawns into formation and spawns any missing pawns.
		/// </summary>
		private IEnumerator RefillPawns()
		{
			// Existing pawns settle into slots 0 to n-1 before new pawns are placed in the slots
			// after them.
			yield return Routine.Start(this.ReformatePawns());
			yield return Routine.Start(this.SpawnPawnsRoutine());
		}

		/// <summary>
		/// Pawn i goes to slot i of a formation sized min(totalPawns, MAX_PAWNS) around
		/// WorldPosition. Pawns already within a squared distance of 0.001 are not moved, and the
		/// routine waits for all started moves.
		/// </summary>
		private IEnumerator ReformatePawns()
		{
			// Once existing pawns are moved into place, stall resupply until they've finished.
			var routineWaitList = new List<Routine>();
			for (int i = 0; i < this.pawnList.Count; i++)
			{
				var position = this.unitVisuals.WorldPosition + FormationManager.Instance.GetPositionFromFormation(Mathf.Min(this.totalPawns, MAX_PAWNS), i, this.playerType);
				if ((this.pawnList[i].transform.position - position).sqrMagnitude > 0.001f)
				{
					routineWaitList.Add(Routine.Start(this.pawnList[i].MovePawn(position)));
				}
			}

			yield return new WaitForRoutines(routineWaitList);
		}

		/// <summary>
		/// Appending sets the pawn's index, which SpawnPawnsRoutine uses as its formation slot.
		/// </summary>
		private Pawn PoolNewPawn()
		{
			var pawn = this.unitVisuals.SpawnNewPawn();

			pawn.transform.parent = this.unitModel3dAnchor;
			pawn.transform.rotation = this.unitVisuals.Rotation;

			this.pawnList.Add(pawn);

			return pawn;
		}

		/// <summary>
		/// Pools pawns into formation
		/// </summary>
		private IEnumerator SpawnPawnsRoutine(Vector3 direction = new Vector3(), float timeBetweenSpawns = 0.05f)
		{
			// Counted up by each pawn's spawn callback; the routine holds until it reaches
			// pawnsToSpawn.
			int taskCounter = 0;

			var formationSize = Mathf.Min(this.totalPawns, MAX_PAWNS);
			// Zero or negative when enough pawns are already shown, in which case the spawn loop
			// does not run.
			var pawnsToSpawn = formationSize - this.pawnList.Count;

			// Get a formation of the current size facing the given direction
			var formation = FormationManager.Instance.GetFormation(formationSize, this.playerType, direction);

			// Spawn units in formation one by one (target position taken from the formation)
			for (int i = 0; i < pawnsToSpawn; i++)
			{
				yield return new WaitForSeconds(timeBetweenSpawns);

				// Pool in missing pawns
				var pawn = this.PoolNewPawn();

				// The pawn was just appended, so Count - 1 is its slot, e.g. with 4 existing pawns
				// the fifth takes formation[4].
				var position = this.unitVisuals.WorldPosition + formation[this.pawnList.Count - 1];

				pawn.SpawnPawn(position, () =>
				{
					this.unitVisuals.UpdateStrengthIndicator();
					++taskCounter;
				});
			}

			// Also refreshes the indicator when no pawn was spawned.
			this.unitVisuals.UpdateStrengthIndicator();

			while (taskCounter < pawnsToSpawn)
			{
				yield return null;
			}

			// E.g. 2 pawns at 0.05 s waited 0.1 s, so 0.2 s more is waited to reach the 0.3 s
			// default minimum.
			float timeAlreadyWaited = timeBetweenSpawns * pawnsToSpawn;
			if (timeAlreadyWaited < this.minimalWaitTimeForTotalSpawns)
			{
				yield return new WaitForSeconds(this.minimalWaitTimeForTotalSpawns - timeAlreadyWaited);
			}
		}

		/// <summary>
		/// Sets the pawn directly to its place in the formation
		/// </summary>
		private void SetPositionInstant(int pawnIndex)
		{
			this.pawnList[pawnIndex].transform.position = this.unitVisuals.WorldPosition + FormationManager.Instance.GetPositionFromFormation(Mathf.Min(this.totalPawns, MAX_PAWNS), pawnIndex, playerType);
		}

		/// <summary>
		/// Moves the pawns one by one into formation at the target position, then invokes the callback
		/// </summary>
		private IEnumerator MovePawnsRoutine(Vector3 targetPosition, Action callback)
		{
			// Updated first so the collider and strength indicator move to the target before the
			// pawns arrive.
			this.unitVisuals.UpdateWorldPosition(targetPosition);

			// Once moved into place, tell the movement stall.
			var routineWaitList = new List<Routine>();
			for (int i = 0; i < this.pawnList.Count; i++)
			{
				var position = targetPosition + FormationManager.Instance.GetPositionFromFormation(Mathf.Min(this.totalPawns, MAX_PAWNS), i, this.playerType);
				// Starts are staggered, e.g. 9 pawns take 0.225 s until all have started.
				routineWaitList.Add(Routine.Start(this.pawnList[i].MovePawn(position, true)));

				yield return Routine.WaitForSeconds(this.delayBetweenMoves);
			}
			yield return Routine.WaitForSeconds(this.delayBeforeNextTask);

			yield return new WaitForRoutines(routineWaitList);
			// Runs only after every move routine has finished; a null callback throws here.
			callback.Invoke();
		}

		private IEnumerator ResupplySequence()
		{
			// Checked when the routine runs, so it ends at once if the formation is already full.
			if (!this.IsResupplyNeeded())
			{
				yield break;
			}

			yield return Routine.Start(this.RefillPawns());
		}

		/// <summary>
		/// An attacker and defender pawn with their squared distance, which is the sort key for
		/// pairing.
		/// </summary>
		public struct AttackPair
		{
			public Pawn attacker;
			public Pawn defender;
			public float sqrMagnitude;

			public AttackPair(Pawn attacker, Pawn defender, float sqrMagnitude)
			{
				this.attacker = attacker;
				this.defender = defender;
				this.sqrMagnitude = sqrMagnitude;
			}
		}

		/// <summary>
		/// Greedy closest-first matching. Every attacker-defender pair is built and sorted by
		/// squared distance, then each pair whose two pawns are both still in their squads is taken
		/// and both pawns are removed, lowering each squad's strength by one. E.g. 3 attackers and
		/// 5 defenders give 15 candidates and 3 pairs.
		/// </summary>
		public static AttackPair[] TakeClosestAttackPairs(Squad attackingSquad, Squad defendingSquad)
		{
			var min = Mathf.Min(attackingSquad.pawnList.Count, defendingSquad.pawnList.Count);

			var pairs = new List<AttackPair>();
			for (int attackerIndex = 0; attackerIndex < attackingSquad.pawnList.Count; attackerIndex++)
			{
				var attacker = attackingSquad.pawnList[attackerIndex];
				for (int defenderIndex = 0; defenderIndex < defendingSquad.pawnList.Count; defenderIndex++)
				{
					var defender = defendingSquad.pawnList[defenderIndex];
					var diff = attacker.transform.position - defender.transform.position;
					var sqrMagnitude = diff.sqrMagnitude;

					pairs.Add(new AttackPair(attacker, defender, sqrMagnitude));
				}
			}

			pairs.Sort((c1, c2) => c1.sqrMagnitude.CompareTo(c2.sqrMagnitude));

			var attackPairs = new AttackPair[min];
			int usedPairsCount = 0;
			for (int index = 0; index < pairs.Count; index++)
			{
				var pair = pairs[index];

				// The closest pair can never have a used pawn, so index 0 skips the Contains
				// checks.
				if (index == 0 || (attackingSquad.pawnList.Contains(pair.attacker) && defendingSquad.pawnList.Contains(pair.defender)))
				{
					attackPairs[usedPairsCount++] = pair;

					attackingSquad.RemovePawn(pair.attacker);
					defendingSquad.RemovePawn(pair.defender);

					if (usedPairsCount == min)
					{
						return attackPairs;
					}
				}
			}

			return attackPairs;
		}

		/// <summary>
		/// Recolors pawns to the current controller's player type after a change of controller.
		/// </summary>
		public void Convert()
		{
			for (int i = 0; i < this.pawnList.Count; i++)
			{
				this.pawnList[i].SetPlayerColor(this.playerType);
			}
		}

		/// <summary>
		/// Moves all pawns as one. They are reparented under a temporary object at the unit
		/// position, which DOTween moves to targetPosition over duration. Every pawn then gets back
		/// the first pawn's parent, and the temporary object is destroyed a frame later.
		/// </summary>
		public IEnumerator Push(Vector3 targetPosition, float duration)
		{
			var newParent = new GameObject();
			newParent.transform.position = this.unitVisuals.WorldPosition;
			var savedParent = newParent.transform;

			for (int pawnIndex = 0; pawnIndex < this.pawnList.Count; pawnIndex++)
			{
				if (pawnIndex == 0)
				{
					savedParent = this.pawnList[pawnIndex].transform.parent;
				}

				this.pawnList[pawnIndex].transform.parent = newParent.transform;
			}

			var tween = newParent.transform.DOMove(targetPosition, duration);
			yield return tween.WaitForCompletion();

			for (int pawnIndex = 0; pawnIndex < this.pawnList.Count; pawnIndex++)
			{
				this.pawnList[pawnIndex].transform.parent = savedParent;
			}

			// The pawns have already been reparented, so destroying the temporary object does not
			// take them with it.
			yield return null;

			GameObject.Destroy(newParent);
		}
	}
}
