/*
 * Shows an emote's preview sprite on an image and passes pointer down and up events on to
 * subscribers. OnDisplay gets the sprite from the item's preview loader with this component as the
 * requester, and OnReset releases it under that same requester.
 */
using System;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class EmoteVisualizer : 
		DataVisualizer<EmoteVisualsDataItem>,
		IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private Image image;
		[SerializeField]
		private Button button;

		public event Action<PointerEventData> OnPointerDownEvent;

		public event Action<PointerEventData> OnPointerUpEvent;

		public Button Button
		{
			get { return button; }
		}

		protected override void OnDisplay()
		{
			image.sprite = Item.PreviewSprite.Get(this);
		}

		protected override void OnReset()
		{
			// The image is cleared before unloading so it no longer refers to the sprite once it
			// is released.
			image.sprite = null;
			Item.PreviewSprite.Unload(this);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			OnPointerDownEvent.Dispatch(eventData);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			OnPointerUpEvent.Dispatch(eventData);
		}
	}
}
