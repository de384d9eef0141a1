/*
 * Wraps a button, its TextMeshPro label and an optional image, and plays a random click sound on
 * every click. Most setters do nothing when their target is unassigned. SetText and SetImage also
 * hide the label or image when given empty text or no sprite. SetData attaches a callback and
 * label from ButtonData, and ResetData clears them.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.SubPrefab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class TextButton : MonoBehaviour
    {
        [SerializeField]
        private AudioGroup onClickAudio = default;

        public AudioGroup OnClickAudio
        {
            get => onClickAudio;
            set => onClickAudio = value;
        }

        private ServiceReference<ILocalizationService> localization		= new ServiceReference<ILocalizationService>();

        [SerializeField]
        private Button button;

        [SerializeField]
        private TextMeshProUGUI textField;

        [SerializeField]
        private Image image;

	    private void Awake()
        {
            // Reading Button here fills the button field from children when it was left
            // unassigned; SetBackground, SetData and ResetData rely on this because they use the
            // field directly.
            Button.onClick.AddListener(PlaySound);
        }

        private void PlaySound()
        {
            onClickAudio.PlayRandom();
        }

        public Button Button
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

	    public void SetText(string text)
	    {
            if (textField == null)
            {
                return;
            }

		    // Empty or null text hides the label rather than showing a blank one, and the previous
		    // text stays in the field.
		    textField.gameObject.SetActive(!string.IsNullOrEmpty(text));

		    if (string.IsNullOrEmpty(text))
		    {
			    return;
		    }

		    textField.text = text;
	   }

        public void SetBackground(Sprite sprite)
        {
            if (button == null)
            {
                return;
            }

            button.image.sprite = sprite;
        }

        public void SetLabelColor(Color color)
        {
            if (textField == null)
            {
                return;
            }

            textField.color = color;
        }

        public void SetImage(Sprite sprite)
        {
            if (image == null)
            {
                return;
            }

            image.gameObject.SetActive(sprite != null);

            if (sprite == null)
            {
                return;
            }

            image.sprite = sprite;
        }

        public void SetImageColor(Color color)
        {
            if (image == null)
            {
                return;
            }

            image.color = color;
        }

        /// <summary>
        /// Same effect as SetLabelColor.
        /// </summary>
        public void SetColor(Color color)
        {
            if (textField == null)
            {
                return;
            }

            textField.color = color;
        }

        public void SetData(ButtonData buttonData)
        {
            // Each call adds one more listener, so call ResetData before reusing the button.
            button.onClick.AddListener(() => { buttonData.Callback.Invoke(); });

            // When Localize is set, Label is a localization key rather than display text.
            if (buttonData.Localize)
            {
                textField.text = localization.Reference.GetString(buttonData.Label);
                return;
            }

            textField.text = buttonData.Label;
        }

        public void ResetData()
        {
            // Removes every listener added from code, including the click sound registered in
            // Awake.
            button.onClick.RemoveAllListeners();
            textField.text = string.Empty;
        }
    }
}
