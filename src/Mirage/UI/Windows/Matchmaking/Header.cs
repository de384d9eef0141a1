/*
 * Animates a localized header text with trailing dots that grow from none to three and then start
 * over, one step every half second, while the window is shown. The key is built once at
 * initialization, the text is localized fresh on every show, and the loop is stopped on hide.
 */
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Routines;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Matchmaking
{
    public class Header : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
    {
        [SerializeField] private TextMeshProUGUI labelText;
        [SerializeField] private string messageKey;

        private string message = string.Empty;
        private LocalizationKey key;
        private Routine animationRoutine;
        private int currentIndex;
      
        public void OnWindowInitialized(Window window)
        {
            key = new LocalizationKey(messageKey);
        }

        public void OnWindowShow()
        {
            message = key.Localize();
            currentIndex = 0;
            animationRoutine = Routine.Start(AnimationEnumerator(), this);
        }

        public void OnWindowHide()
        {
            animationRoutine.Stop();
        }

        private IEnumerator AnimationEnumerator()
        {
            while(true)
            {
                string messageToDisplay = message;

                for (int i = 0; i < currentIndex; i++)
                {
                    messageToDisplay = messageToDisplay + ".";
                }

                labelText.text = messageToDisplay;

                // Pre-increment and then modulo cycles through 0, 1, 2, 3. At 3 it becomes 4 % 4 =
                // 0, so the next step shows the bare message.
                currentIndex = ++ currentIndex % 4;
                yield return new WaitForSeconds(.5f);
            }
        }
    }
}
