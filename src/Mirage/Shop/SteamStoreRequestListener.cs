/*
 * Listens for the STORE_STEAM_REQUEST socket message; every such message parses as a success with
 * the result true, so the listener only signals that the request arrived.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.Shop
{
	/// <summary>
	/// Carries no fields; it serves only as the message type the listener is parameterized with.
	/// </summary>
	public class SteamStoreRequestData
	{	
		public SteamStoreRequestData ()
		{
		}
	}

    public class SteamStoreRequestListener : ServerMessageListener<SteamStoreRequestData, bool>
    {
        #region ServerMessageListener inplementation

        protected override SocketReceiveMessageType socketMessageType {
			get {
				return SocketReceiveMessageType.STORE_STEAM_REQUEST;
			}
		}

		protected override bool ParseMessage(SteamStoreRequestData message, out bool successfull)
        {
			successfull = true;

			return true;
		}

        #endregion

    }
}
