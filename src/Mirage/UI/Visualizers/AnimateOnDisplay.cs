using Pelsara.Framework.Animations;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
    /// <summary>
    /// Plays an animator trigger each time its visualizer is displayed, and resets it with the
    /// visualizer.
    /// </summary>
    public class AnimateOnDisplay : MonoBehaviour, IDataVisualizer
    {
        [SerializeField]
        private Animator animator;

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string displayTrigger = "Display";

        public void Create()
        {
        }

        public void Display()
        {
            animator.SetTrigger(displayTrigger);
        }

        public void Reset()
        {
            animator.ResetTrigger(displayTrigger);
        }

        public void Release()
        {
        }
    }
}
