/*
 * Plays the animations, sounds and aiming of one building model through its Animator. Animation
 * triggers and the states to wait for are serialized strings, so each prefab can name its own.
 * Spawn, Destroy and TriggerAbilityAnimation each set a trigger and return a routine that ends
 * when the matching state finishes, so callers can chain work on it. The attack methods switch
 * between the hit and idle triggers. RotateAimPart and ResetAimPart are coroutines that turn an
 * optional aim part toward a target and back. They share the rotation saved by the first.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Pelsara.Mirage.Client.Board;
using System.Collections.Generic;

namespace Pelsara.Mirage.Graphics
{
	public class BuildingVisualsInstance : MonoBehaviour
	{
		[SerializeField]
		[AnimatorParameter(new AnimatorControllerParameterType[] { AnimatorControllerParameterType.Trigger })]
		private string spawnAnimationTrigger = "Spawn";
		[SerializeField]
		[AnimatorState]
		private string spawnWaitState = "Building_Spawn";
		[SerializeField]
		[AnimatorParameter(new AnimatorControllerParameterType[] { AnimatorControllerParameterType.Trigger })]
		private string idleAnimationTrigger = "Idle";
		[SerializeField]
		[AnimatorParameter(new AnimatorControllerParameterType[] { AnimatorControllerParameterType.Trigger })]
		private string hitAnimationTrigger = "Hit";
		[SerializeField]
		[AnimatorParameter(new AnimatorControllerParameterType[] { AnimatorControllerParameterType.Trigger })]
		private string abilityAnimationTrigger = "Ability";
		[SerializeField]
		[AnimatorState]
		private string abilityWaitState = "Ability";
		[SerializeField]
		[AnimatorParameter(new AnimatorControllerParameterType[] { AnimatorControllerParameterType.Trigger })]
		private string destroyAnimationTrigger = "Destroy";
		/// <summary>
		/// Destroy waits on this state unless an override is given; in that case the override
		/// string serves as both the trigger and the state name.
		/// </summary>
		[SerializeField]
		[AnimatorState]
		private string destroyWaitState = "Building_Destoy";
		[SerializeField]
		private AudioContext spawnAudio;
		[SerializeField]
		private AudioContext damageAudio;
		[SerializeField]
		private AudioContext destroyAudio;
		[SerializeField]
		private Transform aimPart;
		/// <summary>
		/// Chooses whether RotateAimPart points the aim part along the target direction or turns it
		/// 90 degrees to whichever side is nearer its current rotation.
		/// </summary>
		[SerializeField]
		private AimDirection aimDirection;

		private Animator animator;

		private enum AimDirection
		{
			forward,
			leftAndRight
		};

		private Quaternion defaultRotation;

		public string AbilityAnimationTrigger => abilityAnimationTrigger;

		public void Awake()
		{
			// The Animator is cached here, and every animation method relies on it.
			animator = GetComponent<Animator>();
		}

		public Routine Spawn()
		{
			// The spawn effect and trigger wait on the animator's initialisation, while the audio
			// plays and the state wait is returned right away.
			animator.OnInitialisation(delegate
			{
				SpawnEffect(VisualEffectsPoolDataItem.GenericBuildingSpawn);
				animator.SetTrigger(spawnAnimationTrigger);
			});
			if (spawnAudio != null)
			{
				spawnAudio.Play();
			}
			return animator.WaitForStateFinish(spawnWaitState);
		}

		public void AttackForDuration(float time)
		{
			AttackStart();
			// For example, AttackForDuration(1.5f) sets the hit trigger now and the idle trigger
			// 1.5 seconds later.
			Routine.WaitForSeconds(time, AttackStop);
		}

		public void AttackStart()
		{
			if (damageAudio != null)
			{
				damageAudio.Play();
			}
			animator.SetTrigger(hitAnimationTrigger);
		}

		public void AttackStop()
		{
			animator.SetTrigger(idleAnimationTrigger);
		}

		public Routine Destroy(string destroyAnimationTriggerOverride = null)
		{
			// With an override, the same string is used as the trigger here and as the state
			// waited on below. A prefab using an override therefore needs a state of that name.
			animator.SetTrigger(destroyAnimationTriggerOverride ?? destroyAnimationTrigger);
			if (destroyAudio != null)
			{
				destroyAudio.Play();
			}
			return animator.WaitForStateFinish(destroyAnimationTriggerOverride ?? destroyWaitState, delegate
			{
				// The model returns to the pool only after the destroy state has finished playing.
				Despawn();
			});
		}

		private void Despawn()
		{
			SimplePool.Despawn(base.gameObject);
		}

		public Routine TriggerAbilityAnimation()
		{
			animator.SetTrigger(abilityAnimationTrigger);
			return animator.WaitForStateFinish(abilityWaitState);
		}

		public IEnumerator RotateAimPart(Vector3 target)
		{
			if (aimPart == null)
			{
				yield break;
			}
			// The target is flattened to the aim part's height, so the look rotation turns only
			// about the vertical axis.
			target = new Vector3(target.x, aimPart.position.y, target.z);
			// The forward direction runs from the target to the aim part, so the part's forward
			// axis points away from the target.
			Quaternion lookRotation = Quaternion.LookRotation(aimPart.position - target, Vector3.up);
			Quaternion currentRotation = aimPart.rotation;
			// Each call overwrites the saved rotation, so ResetAimPart returns to the rotation
			// from before the latest aim.
			defaultRotation = currentRotation;

			switch (aimDirection)
			{
				case AimDirection.leftAndRight:
					{
						// Both sideways candidates are compared with the current rotation. For
						// example, if left is 30 degrees away and right is 150, the left one is
						// used.
						Quaternion leftLookRotation = Quaternion.AngleAxis(-90f, Vector3.up) * lookRotation;
						Quaternion rightLookRotation = Quaternion.AngleAxis(90f, Vector3.up) * lookRotation;

						float leftAngle = Quaternion.Angle (leftLookRotation, currentRotation);
						float rightAngle = Quaternion.Angle (rightLookRotation, currentRotation);

						if (leftAngle < rightAngle) {
							lookRotation = leftLookRotation;
						} else {
							lookRotation = rightLookRotation;
						}

						break;
					}
			}

			float orgAngle = Quaternion.Angle (aimPart.rotation, lookRotation);
			// An aim part already at the target rotation needs no tween, so the coroutine ends at
			// once.
			if( orgAngle == 0f || orgAngle == 360f )
				yield break;

			float t = 0f;

			// t is tweened from 0 to 1 over 0.5 seconds with InOutSine easing, and each step
			// slerps from the start to the target. Any turn therefore takes half a second,
			// whatever its angle.
			Tween tween = DOTween.To(() => t, x => { 
				t = x; 
				aimPart.rotation = Quaternion.Slerp(currentRotation, lookRotation, t);
			}, 1f, 0.5f).SetEase(Ease.InOutSine);

			yield return tween.WaitForCompletion ();
		}

		public IEnumerator ResetAimPart()
		{
			if (aimPart == null)
			{
				yield break;
			}
			Quaternion currentRotation = aimPart.rotation;

			// The reset target is the rotation saved by the latest RotateAimPart call.
			float angle = Quaternion.Angle (aimPart.rotation, defaultRotation);
			if( angle == 0f || angle == 360f )
				yield break;

			float t = 0f;

			Tween tween = DOTween.To(() => t, x => { 
				t = x; 
				aimPart.rotation = Quaternion.Slerp(currentRotation, defaultRotation, t);
			}, 1f, 0.5f).SetEase(Ease.InOutSine);

			yield return tween.WaitForCompletion ();
		}

		protected void SpawnEffect(VisualEffectsPoolDataItem effect)
		{
			// The effect spawns at the building's position with identity rotation, and its start
			// routine is run through Routine.Start.
			PoolMember poolMember = SimplePool.SpawnType(effect, base.transform.position, Quaternion.identity, 0f);
			Routine.Start(poolMember.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0f, 1f));
		}
	}
}
