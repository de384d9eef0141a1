/*
 * Drives a card's Animator through three triggers (preview, show and fuse) and reports when the
 * fuse animation has played out. PlayFuse fires the fuse trigger, registers
 * OnFuseAnimationComplete to run when the fuseState state finishes, and keeps the caller's action
 * in callback until then. OnHighlightPeek, grouped under Events, only forwards to the highlight
 * controller so it can update the card's level.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Mirage.Client.Cards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    public class CardAnimatorController : MonoBehaviour
    {
        [SerializeField]
        private Animator cardAnimator;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string showCardTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string showPreviewTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string fuseTrigger;

        [SerializeField]
        [AnimatorState]
        private string fuseState;

        [SerializeField]
        private HighlightAnimatorController highlightAnimatorController;

        /// <summary>
        /// Completion action for the fuse currently playing; a second PlayFuse before the state
        /// finishes replaces it.
        /// </summary>
        private Action callback;

        #region Main

        /// <summary>
        /// targetCard is not read here; this only fires the preview trigger.
        /// </summary>
        public void Setup (CollectionCard targetCard)
        {
            cardAnimator.SetTrigger (showPreviewTrigger);
        }

        public void ShowCard ()
        {
            cardAnimator.SetTrigger (showCardTrigger);
        }

        public void PlayFuse (Action onCompleteCallback)
        {
            cardAnimator.SetTrigger (fuseTrigger);

            cardAnimator.WaitForStateFinish (fuseState, OnFuseAnimationComplete);
            callback = onCompleteCallback;
        }

        private void OnFuseAnimationComplete ()
        {
            // Runs whatever action the latest PlayFuse call stored.
            callback.Dispatch ();
        }

        #endregion
        #region Events

        public void OnHighlightPeek ()
        {
            highlightAnimatorController.UpdateCardLevel ();
        }

        #endregion
    }
}
