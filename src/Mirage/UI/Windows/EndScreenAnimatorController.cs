/*
 * Fires the end screen's show and hide Animator triggers. The trigger names are set in the
 * Inspector and tagged as Trigger-type animator parameters.
 */
using UnityEngine;
using Pelsara.Framework.Animations;

namespace Pelsara.Mirage.UI.Windows
{
	public class EndScreenAnimatorController : MonoBehaviour
	{
		[ SerializeField ]
		private Animator animator;
		[ SerializeField ]
		[ AnimatorParameter( AnimatorControllerParameterType.Trigger ) ]
		private string playParameter;
		[ SerializeField ]
		[ AnimatorParameter( AnimatorControllerParameterType.Trigger ) ]
		private string hideParameter;

		public void Show()
		{
			animator.SetTrigger( playParameter );
		}

		public void Hide()
		{
			animator.SetTrigger( hideParameter );
		}
	}
}
