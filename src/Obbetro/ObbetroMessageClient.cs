using System;
using System.Collections.Generic;
using Obbetro;
using Pelsara.Framework.External;
using Pelsara.Obbetro.Messages;
using Pelsara.Pangaea.Client;
using Promises;
using UnityEngine;

namespace Pelsara.Obbetro
{
	/// <summary>
	/// The game's socket client. Login puts the user's access token on the socket URL
	/// (?token=...). Each message goes as {"type": id, "data": {...}} and each received one is read
	/// the same way: one with an "error" object {"code", "message"} goes to
	/// ObbetroClientEventManager.ErrorEvent, any other has its data read into the type registered by
	/// On for its id and handed to those callbacks.
	/// </summary>
	public class ObbetroMessageClient : ObbetroClient, IObbetroClient
	{
		private readonly Dictionary<int, List<Action<JSONObject>>> messageHandlers = new Dictionary<int, List<Action<JSONObject>>>();

		private string accessToken = string.Empty;

		/// <summary>
		/// Pending from Login until the socket opens or the attempt fails.
		/// </summary>
		private Promise loginPromise;

		protected override void Awake()
		{
			base.Awake();
			OnObbetroEvent(ObbetroEventType.MESSAGE, OnMessageEvent);
			OnObbetroEvent(ObbetroEventType.CONNECT, ev => OnConnectResult(true, string.Empty));
			OnObbetroEvent(ObbetroEventType.RECONNECT_END, ev => OnConnectResult(false, "Could not connect to the game server"));
			OnObbetroEvent(ObbetroEventType.HANDSHAKE_ERR, ev =>
			{
				if (loginPromise != null)
				{
					OnConnectResult(false, ev.data == null ? "Handshake failed" : ev.data.str ?? ev.data.ToString());
				}
			});
		}

		/// <summary>
		/// A client still active from an earlier login is disconnected first.
		/// </summary>
		public IPromise Login(PangaeaUser user)
		{
			if (IsClientActive)
			{
				Disconnect();
			}

			accessToken = user.token;
			loginPromise = new Promise();
			Init();
			Connect(accessToken);
			return loginPromise;
		}

		public void Logout()
		{
			loginPromise = null;
			Disconnect();
		}

		public void Emit(BaseSocketMessage message, DateTime expiresAt = default(DateTime))
		{
			Emit(message.ToJSON(), expiresAt);
		}

		public void On<TMessage>(int messageType, Action<TMessage> callback)
		{
			List<Action<JSONObject>> handlers;
			if (!messageHandlers.TryGetValue(messageType, out handlers))
			{
				handlers = new List<Action<JSONObject>>();
				messageHandlers[messageType] = handlers;
			}

			handlers.Add(data =>
			{
				TMessage message = default(TMessage);
				if (JsonWrapper.FromJson(data == null ? "{}" : data.ToString(), ref message))
				{
					callback(message);
				}
			});
		}

		protected override string GetURL()
		{
			return base.GetURL() + "?token=" + Uri.EscapeDataString(accessToken);
		}

		/// <summary>
		/// Settles a pending login; a failure with no login pending means the connection was lost for
		/// good, while every success is announced.
		/// </summary>
		private void OnConnectResult(bool success, string message)
		{
			Promise promise = loginPromise;
			loginPromise = null;

			if (success || promise == null)
			{
				ObbetroClientEventManager.DispatchConnected(success, message);
			}

			if (promise == null)
			{
				return;
			}

			if (success)
			{
				promise.Resolve();
			}
			else
			{
				// Stops the retries; the next Login starts afresh.
				Disconnect();
				promise.Reject(new Exception(message));
			}
		}

		private void OnMessageEvent(ObbetroEvent ev)
		{
			JSONObject json = ev.data;
			if (json == null || !json.HasField("type"))
			{
				return;
			}

			if (json.HasField("error"))
			{
				JSONObject error = json.GetField("error");
				ObbetroClientEventManager.DispatchError((int)error.GetField("code").n, error.GetField("message").str);
				return;
			}

			int type = (int)json.GetField("type").n;
			List<Action<JSONObject>> handlers;
			if (!messageHandlers.TryGetValue(type, out handlers))
			{
				Debug.LogWarningFormat("No listener for message type {0}", type);
				return;
			}

			JSONObject data = json.GetField("data");
			for (int i = 0; i < handlers.Count; i++)
			{
				handlers[i](data);
			}
		}
	}
}
