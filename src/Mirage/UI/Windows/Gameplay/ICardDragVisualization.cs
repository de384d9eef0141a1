using Pelsara.Mirage.UI.Visualizers;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	/// <summary>
	/// How a dragged hand card looks and is played, chosen by CardDragPointer for each drag.
	/// </summary>
	public interface ICardDragVisualization
	{
		void OnBeginDrag(Vector3 dragPosition, CardVisuals cardVisuals);
		void OnDrag(Vector3 dragPosition, CardVisuals cardVisuals);
		void OnFieldEnter(CardVisuals cardVisuals);
		void OnFieldExit(CardDragPointer pointer, CardVisuals cardVisuals);
		IPromise PlayCard(CardVisuals cardVisuals);
		void Cancel();
	}
}
