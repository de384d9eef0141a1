using System.Collections.Generic;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// Shows a list of card rewards side by side, each with the card visuals its reward supplies.
	/// </summary>
	public class CardListVisualizer : MonoBehaviour, IDataVisualizer<List<CardReward>>
	{
		[SerializeField]
		private Transform cardsParent;

		private List<CardReward> cards = new List<CardReward>();

		public void Create()
		{
		}

		public void Initialize(List<CardReward> cards)
		{
			this.cards = cards ?? new List<CardReward>();
		}

		public void Display()
		{
			for (int i = 0; i < cards.Count; i++)
			{
				GameObject visuals = cards[i].GetVisuals();
				if (visuals == null) { continue; }
				visuals.transform.SetParent(cardsParent, false);
				visuals.transform.localPosition = Vector3.zero;
			}

			gameObject.SetActive(cards.Count > 0);
		}

		public void Reset()
		{
			Release();
		}

		/// <summary>
		/// Hands the card visuals back to their rewards.
		/// </summary>
		public void Release()
		{
			for (int i = 0; i < cards.Count; i++)
			{
				cards[i].ReleaseVisuals();
			}
		}
	}
}
