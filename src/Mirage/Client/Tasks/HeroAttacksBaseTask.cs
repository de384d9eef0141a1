/*
 * Animates a hero attacking an enemy base. OnInitialize registers an AttackResultGroup for base
 * targets with OnAttack as its handler, and OnReset removes its listeners. OnAttack runs
 * AttackRoutine and attaches onFinished to the routine's end. The routine marks the base as under
 * attack, moves the hero pawn forward into it, removes the hero from the board, shakes the camera
 * twice half a second apart, then clears the base's attack state.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class HeroAttacksBaseTask : HeroResultTask {
        private ServiceReference<CameraEffects> cameraEffects;

        [SerializeField] private float shakeAmount = 0.4f;
        [SerializeField] private float shakeDuration = 0.8f;

        private AttackResultGroup attackResult;

        protected override void OnInitialize() {
            base.OnInitialize();
            attackResult = new AttackResultGroup(OnAttack, hero, TileObjectType.Base);
        }

        public override void OnReset() {
            // This needs OnInitialize to have run, because attackResult is created there and set
            // to null here.
            attackResult.RemoveListeners();
            attackResult = null;
        }

        private void OnAttack(AttackResultGroup result, Action onFinished) {
            // The routine is started with this as owner; onFinished is attached to its finish
            // event rather than called inside AttackRoutine.
            var routine = Routine.Start(AttackRoutine(result), this);
            routine.OnFinishedEvent += onFinished;
        }

        public IEnumerator AttackRoutine(AttackResultGroup result) {
            var attackedBase = (Base) result.attackResult.Defender;

            var baseVisuals = visualsManager.Reference.GetBaseVisuals(attackedBase);
            // The index passed is the hero's rounded world x minus one, so x 2.6 rounds to 3 and
            // gives 2.
            baseVisuals.ActivateAttack(Mathf.RoundToInt(heroVisuals.WorldPosition.x) - 1);

            var isLocalPlayer = hero.Controller.GetPlayerType() == Configs.Players.PlayerType.LocalPlayer;
            // Local heroes move along +z and remote heroes along -z, 0.9 units in all.
            var attackDirection = new Vector3(0, 0, isLocalPlayer ? 1 : -1);
            var attackPosition = heroVisuals.WorldPosition + attackDirection * 0.9f;

            yield return heroVisuals.SpawnedPawn.MovePawn(attackPosition, Ease.Linear);
            // Once the pawn reaches the base, the hero leaves the board: the pawn is despawned,
            // the tile is cleared, strength is shown as 0 and the visuals are released.
            heroVisuals.SpawnedPawn.Despawn();
            heroVisuals.Item.LastTile.RemoveTileObject();
            heroVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            heroVisuals.Release();

            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount, 15, 40f, false, true);
            yield return new WaitForSeconds(0.5f);
            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount, 15, 40f, false, true);
            yield return new WaitForSeconds(0.5f);
            
            // The attack state is cleared only after both shakes, about 1s after the hero is
            // removed.
            baseVisuals.DeactivateAttack();
        }
    }
}
