/*
 * Shows a played card in a large view with animation, then returns the card visuals to
 * VisualsManager. The animation starts for CardPlayed results, filtered with IsPlayerMe, which
 * pass a finish callback. It can also start through the static PlayCardAnimation, which uses the
 * instance recorded in Awake. The routine parents big card visuals under cardRoot and triggers the
 * show animation. It schedules the hide trigger after a delay that grows with the ability text,
 * and while the show state runs it keeps the focus transform between the center and the target
 * tile's UI position.
 */
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class OpponentCardDisplayController : PlayerDisplayController
	{
		/// <summary>
		/// Set in Awake, so PlayCardAnimation works only after an instance has woken up; a later
		/// Awake replaces the earlier instance.
		/// </summary>
		private static OpponentCardDisplayController instance;
		
		[SerializeField]
		private Transform cardRoot;
		[SerializeField]
		private float cardScale;
		
		[SerializeField]
		private Transform focusTransform;
		[SerializeField]
		private float minShowCardDuration = 1.0f;
		[SerializeField]
		private float maxShowCardDuration = 3.0f;
		[SerializeField]
		private float centerToTargetAnimation;
		
		[SerializeField]
		private Animator cardAnimator;
		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string showCardTrigger;
		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string hideCardTrigger;
		[SerializeField]
		[AnimatorState]
		private string showCardState;
		
		private Vector3 focusCenterPosition;
		
		private ServiceReference<VisualsManager> visualsManager = ServiceLocator.GetReference<VisualsManager>();
		private ServiceReference<IWindowService> windowService = ServiceLocator.GetReference<IWindowService>();
		private ServiceReference<IGrid> grid = ServiceLocator.GetReference<IGrid>();
		
		private void Awake()
		{
			// Captures the starting local position as the center end of the focus interpolation.
			focusCenterPosition = focusTransform.localPosition;
			instance = this;
		}
		
		protected override void OnGameInitialized()
		{
			base.OnGameInitialized();
			resultQueue.AddResultListener<CardPlayed>(OnCardPlayed, IsPlayerMe);
		}
		
		private void OnCardPlayed(CardPlayed result, System.Action finishTask)
		{
			Routine routine = Routine.Start(CardPlayedAnimation(result.Tile, result.Card), this);
			// finishTask runs when the routine ends, tying completion of the result to the end of
			// the animation.
			routine.OnEndedEvent += finishTask;
		}
		
		public static Routine PlayCardAnimation(Tile target, IVisualizableAsCard card)
		{
			return Routine.Start(instance.CardPlayedAnimation(target, card), instance);
		}
		
		private IEnumerator CardPlayedAnimation(Tile target, IVisualizableAsCard card)
		{
			CardVisuals visuals = visualsManager.Reference.GetCardVisuals(card, CardVisuals.Size.Big);
			visuals.transform.SetParent(cardRoot, false);
			visuals.transform.localScale = Vector3.one * cardScale;
			
			cardAnimator.SetTrigger(showCardTrigger);
			Routine playingState = cardAnimator.WaitForStateFinish(showCardState);
			
			// Duration example with the default limits: a 75-character description gives
			// InverseLerp 0.5 and a wait of 2 seconds; 50 characters or fewer, or no ability,
			// gives 1 second; 100 or more gives 3 seconds.
			float lerp = 0;
			if(card.Ability != null)
			{
				lerp = Mathf.InverseLerp(50, 100, (float)card.Ability.Description.Length);
			}
			lerp = Mathf.Clamp(lerp, 0, 1);
			
			float waitTime = Mathf.Lerp(minShowCardDuration, maxShowCardDuration, lerp);
			// The hide trigger fires from a separate timer and is not awaited; the loop below ends
			// when the show state finishes.
			Routine.WaitForSeconds(waitTime, () =>
			{
				cardAnimator.SetTrigger(hideCardTrigger);
			});
			
			// A null target falls back to the fixed UI point (2.5, 3, 0).
			Vector3 targetUIPosition = target != null ? grid.Reference.CoordinatesToUIPosition(target.Coordinates) : new Vector3(2.5f, 3.0f);
			
			while(playingState.Running)
			{
				// The fraction is fixed, so each frame re-applies the same point: 0 keeps the
				// focus at the center, and 1 places it on the target.
				focusTransform.localPosition = Vector3.Lerp(focusCenterPosition, targetUIPosition, centerToTargetAnimation);
				yield return null;
			}
			
			// Returns the visuals to the manager once the show state has finished.
			visualsManager.Reference.ReleaseCardVisuals(visuals);
		}
	}
}
