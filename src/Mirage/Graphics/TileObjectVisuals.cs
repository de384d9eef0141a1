/*
 * Visualizer for a tile object that receives Unity pointer-down events and forwards them to
 * HandlePointerDown, which subclasses override and which does nothing by default.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.Graphics
{
	public class TileObjectVisuals<T> : DataVisualizer<T>, IPointerDownHandler where T : TileObject<T>
	{
		public void OnPointerDown(PointerEventData eventData)
		{
			this.HandlePointerDown(eventData);
		}

		protected virtual void HandlePointerDown(PointerEventData eventData)
		{
		}
	}
}
