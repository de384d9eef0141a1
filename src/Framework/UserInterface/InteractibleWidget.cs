/*
 * Tracks whether its window is shown and focused, and answers IsInteractable according to the mode
 * chosen in interactibleWhen.
 */
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    public class InteractibleWidget : GUIWidget 
    {
        [SerializeField] private InteractibleWhen interactibleWhen = InteractibleWhen.Shown;

        /// <summary>
        /// shown becomes true only once showing has finished but false as soon as hiding begins, so
        /// in Shown mode the widget is not interactable during either transition.
        /// </summary>
        private bool shown, focussed;

        protected override void OnShownEvent(IWindow window)
        {
            base.OnShownEvent(window);
            shown = true;
        }

        protected override void OnHideEvent(IWindow window)
        {
            shown = false;
            base.OnHideEvent(window);
        }

        protected override void OnFocusEvent(IWindow window)
        {
            base.OnFocusEvent(window);
            focussed = true;
        }

        protected override void OnUnfocusEvent(IWindow window)
        {
            focussed = false;
            base.OnUnfocusEvent(window);
        }

        protected virtual bool IsInteractable()
        {
            switch (interactibleWhen)
            {
                case InteractibleWhen.Focussed:
                    return focussed;
                case InteractibleWhen.Shown:
                    return shown;
                // Any other InteractibleWhen value makes the widget always interactable.
                default:
                    return true;
            }
        }
    }
}
