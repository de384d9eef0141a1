/*
 * Drives one trophy slot's Animator through trigger parameters whose names are chosen in the
 * inspector. SetTrophy picks a resting state, either gained or reset. The other methods fire the
 * gain, bonus-gain and lose animations.
 */
using Pelsara.Framework.Animations;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    public class TrophyIndicator : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string resetTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string gainedTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string gainTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string gainBonusTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string loseTrigger;

        public void SetTrophy(bool gained)
        {
            // The trigger is set from the callback handed to the OnInitialisation extension rather
            // than directly, unlike the other methods, which set theirs at once.
            animator.OnInitialisation(() =>
            {
                if (gained)
                {
                    animator.SetTrigger(gainedTrigger);
                }
                else
                {
                    animator.SetTrigger(resetTrigger);
                }
            });
        }

        public void GainTrophy()
        {
            animator.SetTrigger(gainTrigger);
        }

        public void LoseTrophy()
        {
            animator.SetTrigger(loseTrigger);
        }

        public void GainBonusTrophy()
        {
            animator.SetTrigger(gainBonusTrigger);
        }
    }
}
