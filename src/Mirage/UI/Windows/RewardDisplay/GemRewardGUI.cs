/*
 * Shows a gem reward as a stack of objects that drop in, followed by the count. When hidden, the
 * stack slides sideways. Setup stores the reward and clears the stack. ShowEnumerator puts the
 * stack back at the position captured on initialization, since HideEnumerator moves it along x,
 * and then waits for user input.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class GemRewardGUI : CountableRewardGUI<GemRewardGUI.GemAnimationParams>
    {
        [SerializeField] private RewardStackGUI gemStack;

        private Vector3 stackPosition;

        private ResourceReward resourceReward;

        [System.Serializable]
        public struct GemAnimationParams : AnimationParams
        {
            public float Duration;
            public float XOffset1;
            public float XOffset2;
        }

        public override void OnWindowInitialized(Window window)
        {
            base.OnWindowInitialized(window);

            stackPosition = gemStack.transform.localPosition;
        }

        public override void Setup(Reward currentReward)
        {
            resourceReward = (ResourceReward) currentReward;
            gemStack.DisableAllStackObjects();
        }

        public override IEnumerator ShowEnumerator()
        {
            gemStack.transform.localPosition = stackPosition;

            // Above 5 the number of objects grows slowly: 5 plus the truncated (Amount − 5)^0.44.
            // For 105 gems that is 5 + 7 = 12 objects. At 5 or below there is one object per gem.
            int amount = resourceReward.Amount > 5 ? (int)Mathf.Pow(resourceReward.Amount - 5, 0.44f) + 5 : resourceReward.Amount;

            gemStack.AddStackObjects(amount);

            PlayDropSound();

            // The wait is computed from the full reward amount, not from the reduced object count.
            float duration = gemStack.CalculateAnimationDuration(resourceReward.Amount);

            yield return new WaitForSeconds(duration);

            ShowAmount(resourceReward.Amount);

            yield return WaitForUserInput();
        }

        public override IEnumerator HideEnumerator()
        {
            HideAmount();

            // The objects inside the stack and the stack itself move over the same duration, and
            // the coroutine ends after that duration.
            float duration = AnimationParams.Duration;
            gemStack.MoveObjects(AnimationParams.XOffset1, duration);
            gemStack.transform.DOLocalMoveX(AnimationParams.XOffset2, duration)
                .SetEase(Ease.InQuad);

            PlayDisappearSound();

            yield return new WaitForSeconds(duration);
        }
    }
}
