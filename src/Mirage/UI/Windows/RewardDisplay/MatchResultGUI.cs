/*
 * Plays the match result screen. Showing it pauses the music, starts two audio contexts and the
 * result animation, waits a fixed 0.7 s, then waits for user input. Hiding it plays the hide
 * animation and waits a fixed 0.5 s.
 */
using Pelsara.Framework.Audio;
using Pelsara.Mirage.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class MatchResultGUI : BaseRewardGUI
    {
        ServiceReference<IMusicService> musicService;

        [SerializeField] private EndScreenAnimatorControllerSubPrefab matchResultAnimation;
        [SerializeField] private AudioContext matchResultAudio = default;
        [SerializeField] private AudioContext matchResultTune = default;

        public override IEnumerator ShowEnumerator()
        {
            musicService.Reference.PauseMusic();
            matchResultAudio.Play();
            matchResultTune.Play();

            matchResultAnimation.Instance.Show();
            // The wait is fixed rather than read from the animation, so changing the animation's
            // length needs this value changed too.
            float duration = 0.7f;
            yield return new WaitForSeconds(duration);

            yield return WaitForUserInput();
        }

        public override IEnumerator HideEnumerator()
        {
            matchResultAnimation.Instance.Hide();
            float duration = 0.5f;
            yield return new WaitForSeconds(duration);
        }
    }
}
