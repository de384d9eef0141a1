using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Collection.Carousel
{
	/// <summary>
	/// One level of a card in the card info carousel. Other levels can be faded out while the
	/// shown one is upgraded, and the card can be lifted out to another parent meanwhile.
	/// </summary>
	public class CardInfoCardVisualizer : AnimatedCollectionCardVisualizer
	{
		[SerializeField]
		private float fadeDuration = 0.3f;

		private bool isFadedOut;
		private Transform visualsHome;

		public bool IsFadedOut
		{
			get { return isFadedOut; }
		}

		public void FadeOut()
		{
			isFadedOut = true;
			cardVisuals.SetAlpha(0f, fadeDuration);
		}

		public void FadeIn()
		{
			isFadedOut = false;
			cardVisuals.transform.localPosition = Vector3.zero;
			cardVisuals.SetAlpha(1f, fadeDuration);
		}

		/// <summary>
		/// Moves the card visuals under parent, keeping where they are on screen.
		/// </summary>
		public void SetVisualsParent(Transform parent)
		{
			visualsHome = cardVisuals.transform.parent;
			cardVisuals.transform.SetParent(parent, true);
		}

		/// <summary>
		/// Puts the card visuals back at rest in this slot.
		/// </summary>
		public void ResetVisualsParent()
		{
			if (visualsHome == null) { return; }
			cardVisuals.transform.SetParent(visualsHome, false);
			cardVisuals.transform.localPosition = Vector3.zero;
			cardVisuals.transform.localRotation = Quaternion.identity;
			cardVisuals.transform.localScale = Vector3.one;
			visualsHome = null;
		}
	}
}
