/*
 * Maps a mana value, clamped to 0–20, onto a slider and a scale. Mana 1 puts the slider at
 * scaleToValue and mana 20 puts it at 1, while mana below 1 shrinks the transform toward zero.
 * OnValidate reapplies it when the field changes in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class ManaBarSlider : MonoBehaviour
	{
		[SerializeField]
		private RectTransform scaleTransform;

		[SerializeField]
		private float scaleToValue;

		[SerializeField]
		private Slider slider;

		[SerializeField]
		private float mana;

		private void OnValidate()
		{
			SetMana(mana);
		}

		public void SetMana(float value)
		{
			mana = Mathf.Clamp(value, 0, 20);

			// For example, with scaleToValue 0.2 and mana 10, t = 9/19*0.8 + 0.2 ≈ 0.58; mana 0
			// gives t below scaleToValue, so Max raises it back.
			var t = (mana - 1) / 19f * (1 - scaleToValue) + scaleToValue;
			slider.value = Mathf.Max(scaleToValue, t);

			var scaleTo = Mathf.Min(1f, mana);
			scaleTransform.localScale = Vector3.one * scaleTo;
		}

		public float GetMana()
		{
			return mana;
		}
	}
}
