/*
 * Fades in its GlowAnimation while the pointer is held down and fades it out on release or when
 * disabled. Presses and releases are ignored while the optional assigned button is not
 * interactable.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI
{

    [UnityEngine.RequireComponent(typeof(GlowAnimation))]
    public class GlowOnClick : UnityEngine.MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private GlowAnimation animation;
        /// <summary>
        /// Looked up on first use; RequireComponent keeps a GlowAnimation on the same object.
        /// </summary>
        private GlowAnimation Animation
        {
            get
            {
                if (animation == null)
                {
                    animation = GetComponent<GlowAnimation>();
                }
                return animation;
            }
        }

        [UnityEngine.SerializeField] private Button button;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (button != null)
            {
                if (!button.interactable)
                    return;
            }
            Animation.Glow();
        }

        public void OnPointerUp(PointerEventData eventData)
        {

            if (button != null)
            {
                if (!button.interactable)
                    return;
            }
            Animation.Reset();
        }

        /// <summary>
        /// Clears the glow if the object is disabled in the middle of a press.
        /// </summary>
        private void OnDisable()
        {
            Animation.Reset();
        }
    }
}
