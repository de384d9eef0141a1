/*
 * Plays card-to-board animations through a single scene instance reached by static methods. Awake
 * stores that instance, so the static calls need it to have awoken first. Each animation sends the
 * card visuals to cardRoot and fires an animator trigger. It also places focusTransform at the
 * tile's UI position, or at a fixed point when tile is null. The returned Routine keeps running
 * until the animator's target state finishes.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class AnimateCardOnGrid : MonoBehaviour
	{
		private static AnimateCardOnGrid instance;

		[SerializeField] private Transform cardRoot;
		[SerializeField] private Transform focusTransform;
		[SerializeField] private float startToEndAnimation;
		[SerializeField] private Animator animator;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string playCardTrigger;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string showCardTrigger;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string resetTrigger;
		[SerializeField, AnimatorState] private string playCardEndState;
		[SerializeField, AnimatorState] private string showCardState;

		private ServiceReference<VisualsManager> visualsManager;
		private ServiceReference<IGrid> grid;

		private void Awake()
		{
			instance = this;
		}

		public static Routine PlayCardOnGridUnit(CardVisuals visuals, Tile tile, float duration = 0.6f)
		{
			return Routine.Start(instance.CardPlayedAnimation(visuals, tile, duration));
		}

		public static Routine ShowCardFromGridUnit(CardVisuals visuals, Tile tile, float duration = 0.6f)
		{
			return Routine.Start(instance.CardShowAnimation(visuals, tile, duration));
		}

		/// <summary>
		/// Fires the reset trigger on the shared instance's animator.
		/// </summary>
		public static void Reset()
		{
			instance.animator.SetTrigger(instance.resetTrigger);
		}

		private System.Collections.IEnumerator CardShowAnimation(CardVisuals visuals, Tile tile, float duration = 0.6f)
		{
			// Without a tile, the fixed local point (2.5, 3) is used as the target.
			Vector3 targetUIPosition = tile != null ? grid.Reference.CoordinatesToUIPosition(tile.Coordinates) : new Vector3(2.5f, 3f);

			visuals.AnimateTo(duration, cardRoot);
			animator.SetTrigger(showCardTrigger);

			Routine playingState = animator.WaitForStateFinish(showCardState);

			// The focus jumps to the target once here, unlike the played animation, which moves it
			// every frame.
			focusTransform.localPosition = targetUIPosition;

			while (playingState.Running)
			{
				yield return null;
			}
		}

		private System.Collections.IEnumerator CardPlayedAnimation(CardVisuals visuals, Tile tile, float duration = 0.6f)
		{
			// Converts the card's world position into focusTransform's parent space, so assigning
			// localPosition puts the focus exactly over the card.
			Vector3 startPosition = focusTransform.parent.InverseTransformPoint(visuals.transform.position);
			focusTransform.localPosition = startPosition;

			visuals.AnimateTo(duration, cardRoot);
			animator.SetTrigger(playCardTrigger);

			Routine playingState = animator.WaitForStateFinish(playCardEndState);

			Vector3 targetUIPosition = tile != null ? grid.Reference.CoordinatesToUIPosition(tile.Coordinates) : new Vector3(2.5f, 3f);

			while (playingState.Running)
			{
				// startToEndAnimation is read every frame. At 0 the focus stays over the card's
				// start, at 1 it sits on the tile, and at 0.5 it is halfway.
				focusTransform.localPosition = Vector3.Lerp(startPosition, targetUIPosition, startToEndAnimation);
				yield return null;
			}
		}
	}
}
