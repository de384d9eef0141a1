using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI
{
    /// <summary>
    /// This is used to display the time left on a timed shop offer, once the time has expired the display hides itself.
    /// </summary>
    public class TimedShopDisplay : DataVisualizer<ShopOffer>
    {
        TimeSpan timeSpan;
        [SerializeField] Text timerText = null;

        protected override void OnDisplay()
        {
            if (timeSpan.TotalSeconds < 0)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        private void Update()
        {
            // The remaining time is counted down from frame deltas rather than re-read from the
            // clock, e.g. a 16.4 ms frame subtracts 16 ms.
            timeSpan -= new TimeSpan(0, 0, 0, 0, Mathf.RoundToInt(Time.deltaTime * 1000));

            // Days are not shown, so 1 day 2 hours left displays as "02:00:00".
            timerText.text = timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");

            if (timeSpan.TotalSeconds < 0)
            {
                gameObject.SetActive(false);
            }                
        }

        protected override void OnInitialize(ShopOffer item)
        {
            // Measured against local time once at initialization; a timestamp already in the past
            // gives a negative span and OnDisplay hides the display.
            timeSpan = item.timeStamp - DateTime.Now;
        }
    }
}
