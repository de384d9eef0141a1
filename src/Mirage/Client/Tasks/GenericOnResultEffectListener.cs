/*
 * Keeps one pooled visual effect attached to a unit or hero while a matching result applies to it.
 * OnInitialize spawns the effect only when the object has visuals and the subclass reports a
 * related effect, then subscribes to the visuals' position, controller and ability-trigger events,
 * which move, re-orient or fire the effect. Firing plays the trigger animation, reports completion
 * after resultDuration, and after visualDuration either replays the spawn trigger or resets. Reset
 * plays the end animation and, once that state finishes, unsubscribes, despawns and clears all
 * state; isEffectActive and isReset stop a reset from cutting into a running trigger or starting
 * twice.
 */
using System;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Time;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public abstract class GenericOnResultEffectListener<T> : TileObjectResultTask where T : GameResult, ITileObjectResult {

		const string SPAWN_EFFECT_TRIGGER = "Spawn";
		const string START_EFFECT_TRIGGER = "Trigger";
		const string END_EFFECT_TRIGGER = "Reset";

		[SerializeField] float startDelay = .5f;
		[SerializeField] float visualDuration = .5f;
		[SerializeField] float resultDuration = .5f;
		[SerializeField] AudioContext onSpawnAudio;
		[SerializeField] AudioContext onTriggerAudio;

		protected abstract bool IsLooping { get; }
		protected abstract VisualEffectsPoolDataItem EffectType { get; }

		ServiceLocator.ServiceReference<IGameService> gameService;
		protected UnitVisuals unitVisuals;
		protected HeroVisuals heroVisuals;
		PoolMember effect;
		Animator effectAnimator;
		Tween currentTween;
		bool isEffectActive;
		bool isReset;

		protected abstract bool HasRelatedEffect();

		protected GenericOnResultEffectListener() {}

		bool HasVisuals() {
			return unitVisuals != null || heroVisuals != null;
		}

		protected override void OnInitialize() {
			unitVisuals = GetComponent<UnitVisuals>();
			heroVisuals = GetComponent<HeroVisuals>();
			base.OnInitialize();
			if (!HasVisuals() || !HasRelatedEffect()) {
				return;
			}
			StartEffect();
		}

		public override void OnReset() {
			if (!HasVisuals() || !HasRelatedEffect()) {
				return;
			}
			ResetEffect();
		}

		void StartEffect() {
			float spawnRotation = 0;
			if (unitVisuals != null) {
				// Turned 180 degrees around Y when another player controls the object; if both
				// visuals are present, the hero check below overrides this value.
				spawnRotation = unitVisuals.Item.Controller != gameService.Reference.LocalPlayer ? 180 : 0;
			}
			if (heroVisuals != null) {
				spawnRotation = heroVisuals.Item.Controller != gameService.Reference.LocalPlayer ? 180 : 0;
			}
			// Spawned at the origin; the first position event then snaps it into place instead of
			// tweening.
			effect = SimplePool.SpawnType(EffectType, Vector3.zero, Quaternion.Euler(0, spawnRotation, 0));
			effectAnimator = effect.GetComponent<Animator>();
			effectAnimator.SetTrigger(SPAWN_EFFECT_TRIGGER);
			onSpawnAudio.Play(0);
			if (unitVisuals != null) {
				unitVisuals.OnWorldPositionChanged += OnUnitPositionChanged;
				unitVisuals.OnControllerChanged += OnControllerChanged;
				unitVisuals.OnAbilityTriggerActivated += TriggerEffect;
			}
			if (heroVisuals != null) {
				heroVisuals.OnWorldPositionChanged += OnHeroPositionChanged;
				heroVisuals.OnControllerChanged += OnControllerChanged;
				heroVisuals.OnAbilityTriggerActivated += TriggerEffect;
			}
		}

		void LoopEffect() {
			effectAnimator.SetTrigger(SPAWN_EFFECT_TRIGGER);
		}

		void OnHeroPositionChanged(HeroVisuals visuals) {
			// Vector3.zero marks a freshly spawned effect that has not been placed yet, so it
			// jumps straight to the target rather than sliding in from the origin.
			if (effect.transform.position == Vector3.zero) {
				effect.transform.position = visuals.WorldPosition;
				return;
			}
			TweenPosition(visuals.WorldPosition, visuals.SpawnedPawn.MoveSpeed);
		}

		void OnUnitPositionChanged(UnitVisuals visuals) {
			if (effect.transform.position == Vector3.zero) {
				effect.transform.position = visuals.WorldPosition;
				return;
			}
			// Units use a fixed speed of 1.7 units per second, whereas heroes use their pawn's
			// move speed.
			TweenPosition(visuals.WorldPosition, 1.7f);
		}

		void OnControllerChanged() {
			effectAnimator.SetTrigger(END_EFFECT_TRIGGER);
			// The 0.3 second delay lets the reset animation play before the effect is turned to
			// the new controller's rotation and spawned again.
			Timer.StartTimer(0.3f, () => {
				if (unitVisuals != null) {
					effect.gameObject.transform.rotation = unitVisuals.Rotation;
				}
				if (heroVisuals != null) {
					effect.gameObject.transform.rotation = heroVisuals.Rotation;
				}
				effectAnimator.SetTrigger(SPAWN_EFFECT_TRIGGER);
			});
		}

		/// <summary>
		/// Duration is distance over speed, e.g. 3.4 units at 1.7 gives a 2 second tween; any
		/// running tween is killed first so only one drives the position.
		/// </summary>
		void TweenPosition(Vector3 targetPosition, float moveSpeed) {
			if (currentTween != null) {
				currentTween.Kill();
			}
			Vector3 startPosition = effect.gameObject.transform.position;
			float distance = Vector3.Distance(startPosition, targetPosition);
			float time = distance / moveSpeed;
			currentTween = DOTween.To(fraction => {
				effect.gameObject.transform.position = Vector3.Lerp(startPosition, targetPosition, fraction);
			}, 0, 1, time).SetEase(Ease.InOutSine);
		}

		bool IsResultMatch(T other) {
			return IsResultForMe(other);
		}

		void TriggerEffect(Action onFinished) {
			isEffectActive = true;
			// Completion is reported after startDelay plus resultDuration, separately from the
			// visual, which ends after startDelay plus visualDuration; with the defaults both land
			// at 1 second. If the effect was reset during the delay, effectAnimator is null and
			// onFinished is called at once so the caller is not left waiting.
			Routine.WaitForSeconds(startDelay, () => {
				if (effectAnimator == null) {
					onFinished?.Invoke();
					return;
				}
				effectAnimator.SetTrigger(START_EFFECT_TRIGGER);
				onTriggerAudio.Play(0);
				Routine.WaitForSeconds(resultDuration, () => {
					onFinished?.Invoke();
				});
				Routine.WaitForSeconds(visualDuration, () => {
					// Cleared before ResetEffect runs so its guard does not skip the reset.
					isEffectActive = false;
					if (IsLooping) {
						LoopEffect();
					} else {
						ResetEffect();
					}
				});
			});
		}

		void ResetEffect() {
			// A reset requested while a trigger plays is ignored; a non-looping effect resets
			// itself when its visual ends. isReset stops a second end trigger while the end
			// animation is still playing.
			if (effect == null || isEffectActive || isReset) {
				return;
			}
			isReset = true;
			effectAnimator.SetTrigger(END_EFFECT_TRIGGER);
			// Unsubscribing and despawning wait for the end animation's state to finish, so the
			// effect keeps reacting to events until then.
			effectAnimator.WaitForStateFinish(END_EFFECT_TRIGGER, () => {
				if (unitVisuals != null) {
					unitVisuals.OnWorldPositionChanged -= OnUnitPositionChanged;
					unitVisuals.OnControllerChanged -= OnControllerChanged;
					unitVisuals.OnAbilityTriggerActivated -= TriggerEffect;
				}
				if (heroVisuals != null) {
					heroVisuals.OnWorldPositionChanged -= OnHeroPositionChanged;
					heroVisuals.OnControllerChanged -= OnControllerChanged;
					heroVisuals.OnAbilityTriggerActivated -= TriggerEffect;
				}
				SimplePool.Despawn(effect);
				currentTween?.Kill();
				effect = null;
				effectAnimator = null;
				currentTween = null;
				// Cleared last so a newly spawned effect can be reset again.
				isReset = false;
			});
		}
	}
}
