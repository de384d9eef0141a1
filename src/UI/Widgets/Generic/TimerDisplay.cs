/*
 * Counts down to a DateTime and shows the remaining time as a localized day, hour or minute
 * string, hiding its GameObject once the countdown passes zero. OnInitialize turns the target into
 * a TimeSpan measured from the current time and builds the three localization keys. Update then
 * subtracts each frame's time and rewrites the text.
 */
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;
using Pelsara.Framework.Localization.UI;

namespace Pelsara.UI.Widgets.Generic
{
    public class TimerDisplay : DataVisualizer<System.DateTime> {
        [SerializeField]
        private TextMeshProUGUI timerText;

        [SerializeField]
        private string timerSubkey = "reset";

        private const string TIMER_LOCALIZATION = "timer-{0}";

        private string TimerKey
        {
            // With the default subkey this is "timer-reset", which gives the keys
            // "timer-reset-day", "timer-reset-hour" and "timer-reset-minute".
            get { return string.Format(TIMER_LOCALIZATION, timerSubkey); }
        }
        
        private LocalizationKey dayKey;

        private LocalizationKey hourkey;

        private LocalizationKey minuteKey;

        private System.TimeSpan timeSpan;

        protected override void OnDisplay()
        {
            // Seconds is only the seconds component of the span, so it turns negative once the
            // span is a whole second or more below zero: -1.2 s gives -1, while -0.4 s gives 0.
            if (timeSpan.Seconds < 0)
            {
                gameObject.SetActive(false);
                return;
            }
            
        }

        private void Update()
        {
            // Rounds frame time to whole milliseconds, so a 0.0166 s frame removes 17 ms.
            timeSpan -= new System.TimeSpan(0, 0, 0, 0, Mathf.RoundToInt(Time.deltaTime * 1000));

            timerText.text = GetRemainingTimeString(timeSpan);

            if (timeSpan.Seconds < 0)
            {
                gameObject.SetActive(false);
            }
        }

        protected override void OnInitialize(System.DateTime item)
        {
            timeSpan = item - System.DateTime.Now;

            this.dayKey = new LocalizationKey(this.TimerKey + "-day");
            this.hourkey = new LocalizationKey(this.TimerKey+"-hour");
            this.minuteKey = new LocalizationKey(this.TimerKey + "-minute");
        }

        /// <summary>
        /// Uses the largest nonzero unit and shows it plus one: 2 days 5 hours shows 3 with the day
        /// string, 3 hours 10 minutes shows 4 with the hour string, and under a minute returns an
        /// empty string.
        /// </summary>
        private string GetRemainingTimeString(System.TimeSpan remainingTime)
        {
            if (remainingTime.Days > 0)
            {
                return string.Format(this.dayKey.Localize(), remainingTime.Days + 1);
            }
            else if (remainingTime.Hours > 0)
            {
                return string.Format(this.hourkey.Localize(), remainingTime.Hours + 1);
            }
            else if (remainingTime.Minutes > 0)
            {
                return string.Format(this.minuteKey.Localize(), remainingTime.Minutes + 1);
            }

            return string.Empty;
        }

    }
}
