/*
 * Plays a random clip from the assigned audio group when a Button on this object or its children
 * is clicked, or when a Toggle on this object changes value. Listeners are added in Awake through
 * component lookups that are cached after the first successful find. PlaySound stays silent when
 * this object's own active flag is off or no group is set.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Audio
{
    public class PlayAudioOnClick : MonoBehaviour
    {
        [SerializeField]
        private AudioGroup onClickAudioGroup;

        private Button button;
        private Toggle toggle;

        /// <summary>
        /// Searches children as well as this object, while the Toggle lookup only checks this
        /// object. A result is cached once found, so later gets skip the search.
        /// </summary>
        private Button Button
        {
            get
            {
                if (button == null)
                {
                    button = GetComponentInChildren<Button>();                  
                }

                return button;
            }
        }

        private Toggle Toggle
        {
            get
            {
                if (toggle == null)
                {
                    toggle = GetComponent<Toggle>();
                }

                return toggle;
            }
        }

        public AudioGroup OnClickAudioGroup
        {
            get
            {
                return onClickAudioGroup;
            }
            set
            {
                onClickAudioGroup = value;
            }
        }

        private void Awake()
        {
            if (Button != null)
            {
                Button.onClick.AddListener(PlaySound);
            }

            if (Toggle != null)
            {
                // The toggle's new value is discarded, so switching the toggle on and switching it
                // off both play the sound.
                Toggle.onValueChanged.AddListener((_) => { PlaySound(); });
            }
        }

		private void OnDestroy()
        {
            if (Button != null)
            {
                Button.onClick.RemoveListener(PlaySound);
            }

            if (Toggle != null)
            {
                Toggle.onValueChanged.RemoveListener((_) => { PlaySound(); });
            }
        }

        private void PlaySound()
        {
            // activeSelf reads only this object's own flag and not whether a parent is inactive.
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (onClickAudioGroup != null)
            {
                onClickAudioGroup.PlayRandom();
            }
        }
    }
}
