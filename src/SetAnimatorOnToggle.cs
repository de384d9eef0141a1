/*
 * Keeps an Animator bool parameter in step with a Toggle's state while this component is enabled.
 */
using Pelsara.Framework.Animations;
using UnityEngine;
using UnityEngine.UI;

public class SetAnimatorOnToggle : MonoBehaviour {

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Toggle toggle;

	/// <summary>
	/// The attribute marks this as the name of a Bool parameter on the animator.
	/// </summary>
	[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
	private string animatorBool;

	
	
	private void OnEnable()
	{
		toggle.onValueChanged.AddListener(OnToggled);
		// Applies the current toggle state right away, so the animator matches even if the toggle
		// changed while this was disabled.
		OnToggled(toggle.isOn);
	}

	private void OnDisable()
	{
		// Removing the listener here keeps repeated enables from stacking duplicate listeners.
		toggle.onValueChanged.RemoveListener(OnToggled);
	}

	private void OnToggled(bool toggled)
	{
		this.animator.SetBool(this.animatorBool, toggled);
	}
}
