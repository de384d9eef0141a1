/*
 * Clickable arrow that moves a CardCollectionPanel one page forward or back, depending on
 * direction. It subscribes to the panel's page-changed event when the window initializes,
 * unsubscribes on destroy, and on every page change and window show recomputes whether a
 * neighbouring page exists. That flag gates clicks and sets the inherited updateCursor field, so
 * the hover cursor changes only when a move is possible. A click clamps the target to the valid
 * page range, jumps with animation and event, then sets the cursor to the standard pointer.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Cursor;
using Pelsara.Mirage.UI.Cursor;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class ChangePageOnClick : ChangeCursorOnHover, IPointerClickHandler, IOnWindowShow, IOnWindowInitialized
    {
        #region Serialized Fields

        private enum Direction
        {
            Next,
            Previous,
        }

        [SerializeField]
        private CardCollectionPanel collectionPanel;
        [SerializeField]
        private Direction direction;

        #endregion
        #region Fields

        /// <summary>
        /// False until the first UpdateInteraction, so clicks before a window show or page change
        /// do nothing.
        /// </summary>
        private bool interactable;

        #endregion
        #region Main

        void IOnWindowInitialized.OnWindowInitialized (Window window)
        {
            collectionPanel.OnPageChanged += OnPageChanged;
        }

        private void OnDestroy ()
        {
            collectionPanel.OnPageChanged -= OnPageChanged;
        }

        #endregion
        #region Events

        private void OnPageChanged ()
        {
            UpdateInteraction ();
        }

        void IPointerClickHandler.OnPointerClick (PointerEventData eventData)
        {
            if (!interactable) return;
            int targetPage = 0;

            if (direction == Direction.Next)
            {
                targetPage = collectionPanel.CurrentPage + 1;
            }
            else
            {
                targetPage = collectionPanel.CurrentPage - 1;
            }

            // Example: with 4 pages and current page 3, Next targets 4, which clamps back to 3.
            targetPage = Mathf.Clamp (targetPage, 0, collectionPanel.PagesCount - 1);

            collectionPanel.GoToPage (targetPage, true, true);
            // Recomputed right away rather than only when the panel's event arrives.
            UpdateInteraction ();
            Service<CursorService>.Instance.SetCursor (CursorPointerID.Pointer);
        }

        public void OnWindowShow ()
        {
            UpdateInteraction ();
        }

        private void UpdateInteraction ()
        {
            if (direction == Direction.Next)
            {
                // Next is enabled while current < last page. With 3 pages, page 1 gives 2 ≤ 2
                // (enabled) and page 2 gives 3 ≤ 2 (disabled).
                if (collectionPanel.CurrentPage + 1 <= collectionPanel.PagesCount - 1)
                {
                    interactable = true;
                    updateCursor = true;
                }
                else
                {
                    interactable = false;
                    updateCursor = false;
                }
            }
            else
            {
                // Previous is enabled on any page after the first.
                if (collectionPanel.CurrentPage - 1 >= 0)
                {
                    interactable = true;
                    updateCursor = true;
                }
                else
                {
                    interactable = false;
                    updateCursor = false;
                }
            }
        }

        #endregion
    }
}
