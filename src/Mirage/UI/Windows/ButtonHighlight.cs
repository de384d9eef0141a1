/*
 * Starts or stops a pulse animation by setting a bool Animator parameter whose name is picked in
 * the inspector.
 */
using Pelsara.Framework.Animations;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class ButtonHighlight : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		/// <summary>
		/// Must name a Bool parameter on the animator's controller.
		/// </summary>
		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string pulseBool;

		public void TogglePulse(bool isOn)
		{
			animator.SetBool(pulseBool, isOn);
		}
	}
}
