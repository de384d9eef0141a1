/*
 * Drives a free-reward button whose state comes from PlayerPrefs: a flag saying a reward was
 * taken, and the server-time ticks when it was taken. While the owning window is shown, a routine
 * ticks once a second. It either shows the countdown with the button disabled or shows the
 * free-reward label with the button enabled. A valid rewarded-video callback records the time,
 * sets the flag, sends a reward request and listens for the reply. That reply is shown as a
 * ProgressReward before the listener is removed.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    [RequireComponent(typeof(Button))]
    public class FreeRewardButton : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
    {
        [SerializeField] private Button button;
        [SerializeField] private TextMeshProUGUI timerText;
        [SerializeField] private TextMeshProUGUI freeRewardText;

        /// <summary>
        /// The cooldown is 8 hours, compared in GetRemainingTime as 8 × 3600 = 28800 seconds.
        /// </summary>
        private const int FREE_REWARD_EVERY_X_HOURS = 8;
        private const int SECONDS_IN_HOUR = 3600;
        private readonly ServiceReference<TimerService> timerService;
        private readonly ServiceReference<MultiplayerService> multiplayerService;
        private bool ready;

        private bool isRewardAvailable;
        private Routine rewardRoutine;

        public void OnWindowInitialized(Window window)
        {
            button.onClick.AddListener(OnClickButton);
        }

        void OnDestroy()
        {
            button.onClick.RemoveAllListeners();
        }

        void OnClickButton()
        {            
        }

        private void OnRewardReceived(UserDataUpdate obj)
        {
            ProgressReward reward = new ProgressReward(obj, false, false);
            reward.SetReturnToPreviousScreen(true);
            reward.Show();
            // The callback removes itself so one request yields one reward display.
            multiplayerService.Reference.GetListener<ReceiveRewardListener>().RemoveCallback(OnRewardReceived);
        }

        private void OnRewardedVideoCallback(bool valid, AdUnavailabilityReason feedback)
        {
            Debug.Log("FreeRewardButton :: OnRewardedVideoCallback :: " + valid + " -> " + feedback.ToString());
            if (valid)
            {
                multiplayerService.Reference.GetListener<ReceiveRewardListener>().AddCallback(OnRewardReceived);
                // The time is saved before the request is sent, so the countdown starts even while
                // the reward reply is pending.
                LastObtainedTime = timerService.Reference.CurrentServerTime.Ticks;
                gotTodayReward = true;
                isRewardAvailable = false;
                multiplayerService.Reference.SendGetReward("test-reward");
            }
        }
        private TimeSpan GetRemainingTime()
        {
            // Elapsed ticks since the saved time. With no saved time, LastObtainedTime returns the
            // current server time, which gives zero elapsed time and a full 8 hour wait. A reward
            // taken 2 hours ago gives 28800 - 7200 = 21600 seconds, shown as 06:00:00.
            long time = timerService.Reference.CurrentServerTime.Ticks - LastObtainedTime;
            TimeSpan rewardTimeSpan = new TimeSpan(time);
            if (rewardTimeSpan.TotalHours >= FREE_REWARD_EVERY_X_HOURS || ready)
            {
                return new TimeSpan(0);
            }
            else
            {
                return TimeSpan.FromSeconds((FREE_REWARD_EVERY_X_HOURS * SECONDS_IN_HOUR) - rewardTimeSpan.TotalSeconds);
            }
        }

        public void OnWindowShow()
        {
            if (gameObject.activeSelf)
            {
                rewardRoutine = Routine.Start(RewardCheckIEnumerator(), this);
            }
        }

        private IEnumerator RewardCheckIEnumerator()
        {
            while (true)
            {
                TimeSpan remainingTime = GetRemainingTime();
                if (gotTodayReward)
                {
                    button.interactable = false;
                    timerText.gameObject.SetActive(true);
                    timerText.text = string.Format("{0:00}:{1:00}:{2:00}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
                    freeRewardText.gameObject.SetActive(false);

                    // Once the countdown reaches zero the flag is cleared, and the next tick
                    // switches to the enabled state.
                    if (remainingTime.TotalSeconds <= 0)
                    {
                        gotTodayReward = false;
                    }
                }
                else
                {
                    freeRewardText.gameObject.SetActive(true);
                    button.interactable = true;
                    timerText.gameObject.SetActive(false);
                }
                yield return new WaitForSeconds(1);
            }
        }

        public void OnWindowHide()
        {
            // The routine starts only when the object is active on show, so it may be null here.
            if(rewardRoutine != null)
            {
                rewardRoutine.Stop();
            }
        }

        private long LastObtainedTime
        {
            get
            {
                string lastObtainedTime = PlayerPrefs.GetString("LAST_OBTAINED_TIME", string.Empty);

                if (string.IsNullOrEmpty(lastObtainedTime))
                {
                    return timerService.Reference.CurrentServerTime.Ticks;
                }

                // The ticks are stored as a string and parsed back through a double before the
                // cast to long.
                return (long)Convert.ToDouble(lastObtainedTime);
            }
            set
            {
                PlayerPrefs.SetString("LAST_OBTAINED_TIME", value.ToString());
            }
        }

        private bool gotTodayReward
        {
            get
            {
                return PlayerPrefs.GetInt("FAKE_REWARD", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("FAKE_REWARD", value ? 1 : 0);
            }
        }
    }
}
