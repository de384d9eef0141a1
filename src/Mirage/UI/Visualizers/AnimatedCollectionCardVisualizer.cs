using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// A slot of a paged card grid: shows one collection card on its card visuals, reports clicks
	/// on it, and slides the card out and in when the page changes.
	/// </summary>
	public class AnimatedCollectionCardVisualizer : DataVisualizer<CollectionCard>
	{
		public event Action<CardVisuals, CollectionCard, PointerEventData> OnCardClickedEvent;

		[SerializeField]
		protected CardVisualsSubPrefab cardVisualsSubPrefab;

		[SerializeField]
		private float slideDistance = 300f;

		[SerializeField]
		private float slideDuration = 0.2f;

		[SerializeField]
		private Ease slideEase = Ease.OutQuad;

		protected CardVisuals cardVisuals;
		protected ServiceReference<VisualsManager> visualsManager;

		protected override void OnCreate()
		{
			// Taken before the base searches the children, so the card visuals are found there and
			// receive the item with every Initialize, Display and Reset.
			cardVisuals = cardVisualsSubPrefab.Instance;
			cardVisuals.OnPointerClickEvent -= OnCardVisualsClicked;
			cardVisuals.OnPointerClickEvent += OnCardVisualsClicked;
		}

		protected override void OnDisplay()
		{
			// Card visuals come out of Reset without a size, and their parts load no art until
			// they have one.
			cardVisuals.SetGraphicsSize(CardVisuals.Size.Small);
		}

		private void OnCardVisualsClicked(CardVisuals visuals, PointerEventData eventData)
		{
			OnCardClickedEvent?.Invoke(visuals, Item, eventData);
		}

		/// <summary>
		/// Puts the card at rest in its slot, fully visible.
		/// </summary>
		public void Show()
		{
			cardVisuals.transform.DOKill();
			cardVisuals.transform.localPosition = Vector3.zero;
			cardVisuals.SetAlpha(1f, 0f);
		}

		/// <summary>
		/// Slides the card out of its slot to one side while it fades; the routine ends with the
		/// slide.
		/// </summary>
		public Routine AnimateOut(bool toLeft)
		{
			Slide(0f, toLeft ? -slideDistance : slideDistance, 0f);
			return Routine.WaitForSeconds(slideDuration);
		}

		/// <summary>
		/// Slides the card into its slot from one side while it fades in.
		/// </summary>
		public void AnimateIn(bool fromLeft)
		{
			cardVisuals.SetAlpha(0f, 0f);
			Slide(fromLeft ? -slideDistance : slideDistance, 0f, 1f);
		}

		private void Slide(float fromX, float toX, float alpha)
		{
			Transform card = cardVisuals.transform;
			card.DOKill();
			card.localPosition = new Vector3(fromX, 0f, 0f);
			card.DOLocalMoveX(toX, slideDuration).SetEase(slideEase);
			cardVisuals.SetAlpha(alpha, slideDuration);
		}
	}
}
