using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// A card of the collection grid that pops up while the mouse is over it.
	/// </summary>
	public class CollectionCardVisualizer : AnimatedCollectionCardVisualizer
	{
		[SerializeField]
		private bool popOnMouseOver = true;

		[SerializeField]
		private float popScale = 1.1f;

		[SerializeField]
		private float popDuration = 0.1f;

		private bool mouseOverPop;

		/// <summary>
		/// Switching it off while the card is popped puts the card back to its normal size.
		/// </summary>
		public bool MouseOverPop
		{
			get { return mouseOverPop; }
			set
			{
				mouseOverPop = value;
				if (!value && cardVisuals != null) { Pop(false); }
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			mouseOverPop = popOnMouseOver;
			cardVisuals.OnPointerEnterEvent -= OnCardPointerEnter;
			cardVisuals.OnPointerEnterEvent += OnCardPointerEnter;
			cardVisuals.OnPointerExitEvent -= OnCardPointerExit;
			cardVisuals.OnPointerExitEvent += OnCardPointerExit;
		}

		protected override void OnReset()
		{
			MouseOverPop = popOnMouseOver;
		}

		private void OnCardPointerEnter(CardVisuals visuals, PointerEventData eventData)
		{
			if (mouseOverPop) { Pop(true); }
		}

		private void OnCardPointerExit(CardVisuals visuals, PointerEventData eventData)
		{
			Pop(false);
		}

		private void Pop(bool popped)
		{
			cardVisuals.transform.DOScale(popped ? popScale : 1f, popDuration);
		}
	}
}
