/*
 * Coordinates the card animator and the highlight animator for one fuse sequence. Setup gives both
 * the same card. PlayFuseAnimation starts both fuse animations together: the highlight side gets
 * the "ready to be replaced" action, and the finish action is held until the card animator reports
 * completion, then dispatched and cleared. Restart only shows the card again.
 */
using System;
using Pelsara.Mirage.Client.Cards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    public class CardFuseAnimatorController : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private CardAnimatorController cardAnimatorController;

        [SerializeField]
        private HighlightAnimatorController highlightAnimatorController;

        #endregion
        #region Fields

        private Action callback;

        #endregion
        #region Main

        public void Setup (CollectionCard targetCard)
        {
            cardAnimatorController.Setup (targetCard);
            highlightAnimatorController.Setup (targetCard);
        }

        public void Restart ()
        {
            cardAnimatorController.ShowCard ();
        }

        public void PlayFuseAnimation (Action onCardReadyTobeReplaced, Action onFuseAnimationFinished)
        {
            // Stored before the card fuse starts, so OnCardFuseComplete finds it whenever
            // completion is reported.
            callback = onFuseAnimationFinished;
            cardAnimatorController.PlayFuse (OnCardFuseComplete);
            highlightAnimatorController.PlayFuse (onCardReadyTobeReplaced);
        }

        private void OnCardFuseComplete ()
        {
            callback.Dispatch ();
            // Releases the finish action once it has run, so a later sequence needs a new
            // PlayFuseAnimation call.
            callback = null;
        }

        #endregion
    }
}
