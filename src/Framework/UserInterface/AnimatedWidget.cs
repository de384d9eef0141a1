/*
 * Base for widgets animated through Show and Hide with a completion callback. Subclasses supply
 * the animation itself; this class adds overloads that pass a no-op callback. When
 * activateWithoutAnimationController is set, it also starts Show or an animated Hide itself in
 * response to the window's show and hide events.
 */
using UnityEngine;
using Pelsara.Framework.Attributes;
using Action = System.Action;

namespace Pelsara.Framework.UserInterface
{
    public abstract class AnimatedWidget : GUIWidget
    {
        /// <summary>
        /// When false, window events do nothing here, and only an explicit Show or Hide call, such
        /// as one from WidgetAnimationController, animates the widget.
        /// </summary>
        [SerializeField, Tooltip("Show this widget without being called by an animation controller")]
        [UnityEngine.Serialization.FormerlySerializedAs("activateWithoutSequenceController")]
        private bool activateWithoutAnimationController;

        /// <summary>
        /// Wait for this animation to complete.
        /// </summary>
        [SerializeField, Tooltip("Should the caller wait for this animation to complete"),
         Hide("activateWithoutAnimationController", true)]
        private bool waitForCompletion = true;

        public abstract void Show(Action onCompleteCallback);
        public abstract void Hide(bool instant, Action onCompleteCallback);

        protected AnimatedWidget()
        {
        }

        public bool ActivateWithoutAnimationController
        {
            get { return activateWithoutAnimationController; }
        }

        public bool WaitForCompletion
        {
            get { return waitForCompletion; }
        }

        public void Show()
        {
            Show(DummyCallback);
        }

        public void Hide(bool instant = false)
        {
            Hide(instant, DummyCallback);
        }

        protected override void OnShowEvent(IWindow window)
        {
            base.OnShowEvent(window);

            if (activateWithoutAnimationController)
                Show(DummyCallback);
        }

        protected override void OnHideEvent(IWindow window)
        {
            base.OnHideEvent(window);

            // Hides driven by the window always animate; an instant hide needs a direct Hide(true)
            // call.
            if (activateWithoutAnimationController)
                Hide(false, DummyCallback);
        }

        private static void DummyCallback()
        {
            // Do nothing
        }
    }
}
