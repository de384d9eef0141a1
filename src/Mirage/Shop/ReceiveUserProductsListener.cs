/*
 * Handles the SHOP_USER_PRODUCTS socket message, handing the whole parse of daily offers, updated
 * timed products and purchased consumable ids to MessageDataUtility.ParseShopProducts.
 */
using System;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.IAP;

namespace Pelsara.Mirage.Shop
{
    public class ReceiveUserProductsListener : ServerMessageListener<MessageReceiveUserProducts, DailyOffer[], IProduct[], String[]>
    {
        #region ServerMessageListener inplementation

        protected override SocketReceiveMessageType socketMessageType {
			get {
				return SocketReceiveMessageType.SHOP_USER_PRODUCTS;
			}
		}

		/// <summary>
		/// A false from ParseShopProducts reports the message as not parsed; all three out values
		/// come from that call.
		/// </summary>
		protected override bool ParseMessage(MessageReceiveUserProducts message, out DailyOffer[] userProducts, out IProduct[] updatedTimedProducts, out String[] purchasedConsumableIds)
        {
            return MessageDataUtility.ParseShopProducts(message, out userProducts, out updatedTimedProducts, out purchasedConsumableIds);
		}

        #endregion

    }
}
