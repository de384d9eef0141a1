/*
 * Shows or hides a card's outline images and tints them. Initialization resets all images to
 * defaultColor and hides the object, and each display shows it only for a Card whose highlight is
 * active and that is playable. SetColor tweens every image toward a color over colorLerpDuration
 * seconds, and ResetColor tweens back to defaultColor.
 */
using DG.Tweening;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class OutlineDisplay : DataVisualizer<IVisualizableAsCard>
	{
		[SerializeField]
		private CardVisuals cardVisuals;
		[SerializeField]
		private Color defaultColor;
		[SerializeField]
		private Image[] outlineImages;
		[SerializeField]
		private float colorLerpDuration = 1f;

		protected override void OnInitialize (IVisualizableAsCard item)
		{
			for (int index = 0; index < outlineImages.Length; index++)
			{
				outlineImages [index].color = defaultColor;
			}

			gameObject.SetActive (false);
		}

		protected override void OnDisplay ()
		{
	        var card = Item as Card;
	        // Items that are not a Card, or have no Owner, leave the active state as it was.
	        if (card == null || card.Owner == null)
		        return;
	        EnableOutline(card.IsHighlightActive() && card.IsCardPlayable());
		}

		public void EnableOutline (bool enable)
		{
			gameObject.SetActive (enable);
		}

		public void SetColor (Color color)
		{
			for (int index = 0; index < outlineImages.Length; index++)
			{
				outlineImages [index].DOColor (color, colorLerpDuration);
			}
		}

		public void ResetColor ()
		{
			SetColor (defaultColor);
		}
	}
}
