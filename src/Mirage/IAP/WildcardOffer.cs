/*
 * A daily offer of the Wildcard type. Its title is set to the localized wildcard name when the
 * offer initializes, and all other values are passed through to DailyOffer.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Resources;
using UnityEngine;

namespace Pelsara.Mirage.IAP
{
	public class WildcardOffer : DailyOffer
	{
		public override DailyOfferType OfferType
		{
			get
			{
				return DailyOfferType.Wildcard;
			}
		}

		public WildcardOffer(int offerIndex, string productId, int cost, string resource, bool maxReached) : base(offerIndex, productId, cost, resource, maxReached) { }

		protected override void OnInitialize()
		{
			Title = WildCard.LocalizationKey.Localize();
		}
	}
}
