using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using WebSocketSharp;
using System.Threading;

namespace Obbetro
{
	/// <summary>
	/// Socket callbacks and two background threads only fill queues, and Update drains them, so
	/// listeners always run on the main thread.
	/// </summary>
	public class ObbetroClient:MonoBehaviour {

		private int latency;

		public int Latency
		{
			get
			{
				return latency;
			}
		}

		private int currentAttempt;

		private float currentReconnectDelay;

		private string statusMessage =  string.Empty;

		private bool connected;

		public bool IsConnected
		{
			get
			{
				// Needs both Connect to have switched the client on and the socket to be open as
				// last seen by OnUpdate. IsConnecting is the first without the second.
				return connected && wsConnected;
			}
		}

		private bool wsConnected;

		public bool IsConnecting
		{
			get
			{
				return connected && !wsConnected;
			}
		}

		public bool IsClientActive
		{
			get
			{ 
				return connected;
			}
		}

		public string StatusMessage
		{
			get
			{
				return statusMessage;
			}
		}

		/// <summary>
		/// Event handlers must be called from main thread
		/// </summary>
		private object eventQueueLock;

		/// <summary>
		/// The socket thread puts received messages here. OnUpdate moves them into emitQueue, where
		/// every event waits to be dispatched.
		/// </summary>
		private Queue<ObbetroEvent> eventQueue;

		private object emitQueueLock;
		private Queue<ObbetroEvent> emitQueue;

		/// <summary>
		/// Packets have to be queued from other threads
		/// </summary>
		private object packetQueueLock = new object();
		private Queue<ObbetroPacket> packetQueue = new Queue<ObbetroPacket>();

		private WebSocket ws;

		protected ObbetroConfig config;

		/// <summary>
		/// Initialized flag to check if we ever already called init
		/// </summary>
		protected bool initialized;

		/// <summary>
		/// Reconnect flag, set to false when we want to disconnect permanently and stop reconnection attempts
		/// </summary>
		protected bool reconnect;
		protected bool useEmitter;

		private Thread socketThread;
		private Thread pingThread;

		private string id =  string.Empty;

		public string SocketID
		{
			get
			{
				return id;
			}
		}

		public WebSocket WebSocket
		{
			get
			{
				return ws;

			}
		}

		/// <summary>
		/// The last packet received
		/// </summary>
		private int lastRecievedPacketID;

		/// <summary>
		/// In emitter mode, this is the packet at the head of packetQueue that has been sent and
		/// awaits its ack. Only one is in flight at a time.
		/// </summary>
		private ObbetroPacket currentPacket;

		/// <summary>
		/// Holds the time we received either pong or data
		/// </summary>
		private DateTime pingReceived = DateTime.Now;

		private ObbetroDecoder decoder = new ObbetroDecoder();
		private ObbetroEncoder encoder = new ObbetroEncoder();
		private Dictionary<ObbetroEventType,List<Action<ObbetroEvent>>> handlers = new Dictionary<ObbetroEventType, List<Action<ObbetroEvent>>>();
		private Dictionary<string,List<Action<ObbetroEvent>>> emitHandlers = new Dictionary<string, List<Action<ObbetroEvent>>>();

		/// <summary>
		/// Must run before Connect and before Update sees connected, because both use the socket
		/// and the locks created here. Later calls only repoint the URL and re-enable reconnect;
		/// handlers are registered once.
		/// </summary>
		public virtual Promises.IPromise Init()
		{
			if (eventQueueLock == null) {
				eventQueueLock = new object ();
				eventQueue = new Queue<ObbetroEvent> ();
			}

			if (emitQueueLock == null) {
				emitQueueLock = new object ();
				emitQueue = new Queue<ObbetroEvent> ();
			}

			if (ws == null)
			{
				ws = new WebSocket(GetURL());
				ws.OnOpen += OnOpen;
				ws.OnClose += OnClose;
				ws.OnError += OnError;
				ws.OnHandShakeError += OnHandShakeError;
				ws.OnMessage += OnMessage;
			}
			else
			{
				ws.SetUrl(GetURL());
			}

			reconnect = true;

			if (initialized)
			{
				return Promises.Promise.Resolved();
			}


			// Emitter messages carry data as [name, payload]. The name picks the OnEmit handlers
			// and the payload becomes their event data; for example ["latency", 42] sets Latency
			// to 42.
			OnObbetroEvent(ObbetroEventType.EMIT, (ObbetroEvent action) => 
				{

					List<JSONObject> dataList = action.data.GetField("data").list;


					DispatchEmitterCallbacks(dataList[0].str, new ObbetroEvent(dataList[1]));

				});

			OnEmit("latency", (ObbetroEvent ev) =>
				{
					latency = (int)(ev.data.n);
				});

			initialized = true;

			return Promises.Promise.Resolved();
		}

		protected virtual string GetURL()
		{
			return config.GetCurrentEnvironment().GetFormattedURL(false);
		}

		protected virtual void Awake()
		{
			config = ObbetroConfig.ResourceLoadSettings();
		}

		protected virtual void Start()
		{
			if (config.AutoConnect)
			{
				Connect(string.Empty);
			}
		}

		protected virtual void Update()
		{
			if (connected)
			{
				OnUpdate();
			}
		}

		protected virtual void OnUpdate()
		{
			// The socket state changes on another thread. Comparing it with the last value seen
			// turns each change into exactly one CONNECT or DISCONNECT.
			if (wsConnected != ws.IsConnected)
			{
				wsConnected = ws.IsConnected;
				if (wsConnected)
				{
					EmitEvent(ObbetroEventType.CONNECT);
				}
				else
				{
					EmitEvent(ObbetroEventType.DISCONNECT);
				}
			}

			if (ws.IsConnected)
			{
				statusMessage = string.Format("connected");
			}
			else
			{
				statusMessage = string.Format("reconnect attempt {0} delay in {1}",currentAttempt,currentReconnectDelay);
			}

			// Received messages move into emitQueue before it is drained, so they reach listeners
			// in the same frame.
			lock (eventQueueLock)
			{
				while(eventQueue.Count > 0)
				{
					EmitPacket(eventQueue.Dequeue());
				}
			}

			lock (emitQueueLock)
			{
				while(emitQueue.Count > 0)
				{
					DispatchCallbacks(emitQueue.Dequeue());
				}
			}
			
			lock(packetQueueLock)
			{

				// The head packet is sent once and stays queued until an ack with its id clears
				// currentPacket. An expired head is dropped with PACKET_EXPIRED, and the next
				// packet waits for the next frame.
				if(useEmitter && currentPacket == null && packetQueue.Count > 0 && IsConnected)
				{
					
					currentPacket = packetQueue.Peek();

					if(currentPacket.IsExpired)
					{
						DispatchCallbacks(new ObbetroEvent(ObbetroEventType.PACKET_EXPIRED));
						packetQueue.Dequeue();
						currentPacket = null;
					}
					else
					{
						EmitPacket(currentPacket);
					}

				}

				// Without the emitter, everything queued is sent in one go while connected.
				// Anything left waits for the connection to return.
				if(!useEmitter)
				{

					while(packetQueue.Count > 0 && IsConnected)
					{

						EmitPacket(packetQueue.Dequeue());

					}

				}

			}
		}

		public virtual void Connect(string accessToken)
		{
			// Only start threads if not already started


			connected = true;

			ws.SetUrl(GetURL());
			ResetDelays();
			StartThreads();
		}

		/// <summary>
		/// The socket is dropped here, so Init must run again before Connect.
		/// </summary>
		public virtual void Disconnect()
		{
			Debug.LogFormat("Disconnect");

			if (ws!=null) {

				if (ws.IsConnected) {
					ws.Close ();
				}

				ws = null;
			}

			// Forgets the socket state last seen, so the next Connect raises CONNECT again.
			wsConnected = false;

			KillThreads ();


			reconnect = false;


		}

		public virtual void UpdateURL(string accessToken)
		{
			ws.SetUrl(GetURL());
		}

		/// <summary>
		/// Each thread gets the current socket as its argument and keeps using that instance. A
		/// thread is created only when none exists and started only when unstarted.
		/// </summary>
		public void StartThreads()
		{
			if (pingThread == null) {
				pingThread = new Thread (new ParameterizedThreadStart (RunPingThread));
			}

			if (socketThread == null) {
				socketThread = new Thread (new ParameterizedThreadStart (RunSocketThread));
			}

			if (pingThread.ThreadState == ThreadState.Unstarted)
			{
				pingThread.Start(ws);
				// Made a background thread, as it cannot be aborted: it ends by itself once connected is off.
				pingThread.IsBackground = true;
			}

			if (socketThread.ThreadState == ThreadState.Unstarted)
			{
				socketThread.Start(ws);
			}
		}

		/// <summary>
		/// Clearing connected first ends both thread loops and stops Update from draining the
		/// queues.
		/// </summary>
		public void KillThreads()
		{

			connected = false;

			if (socketThread != null)
			{
				// Threads cannot be aborted here; the socket thread ends within its one-second tick.
				socketThread.Join();
				socketThread = null;
			}
			
			if (pingThread != null)
			{
				pingThread = null;
			}

		}

		/// <summary>
		/// Adding the same callback twice makes it run twice. OffObbetroEvent removes one occurrence
		/// and drops the type once its list is empty.
		/// </summary>
		public void OnObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback)
		{
			if (!handlers.ContainsKey(type))
			{
				handlers[type] = new List<Action<ObbetroEvent>>();
			}

			handlers[type].Add(callback);

		}

		public void OffObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback)
		{
			if (!handlers.ContainsKey(type)) {
				return;
			}

			List<Action<ObbetroEvent>> list = handlers[type];

			if (!list.Contains(callback)) {
				return;

			}


			list.Remove (callback);

			if (list.Count == 0)
			{
				handlers.Remove(type);
			}
		}

		public void OnEmit(string type, Action<ObbetroEvent> callback)
		{

			List<Action<ObbetroEvent>> list;

			if (!emitHandlers.TryGetValue(type, out list)) {
				list = new List<Action<ObbetroEvent>> ();
				emitHandlers [type] = list;
			}

			list.Add (callback);


		}

		protected virtual void OnDestroy()
		{
			KillThreads();
		}

		private void EnqueueEvent(ObbetroEvent ev)
		{
			lock (emitQueueLock)
			{
				emitQueue.Enqueue(ev);
			}
		}

		private void EnqueuePacket(ObbetroPacket packet)
		{
			lock (packetQueueLock)
			{
				packetQueue.Enqueue (packet);
			}
		}

		/// <summary>
		/// Runs on the socket thread. It clears the duplicate check, restarts backoff and the ping
		/// timer, then asks the server for the socket id.
		/// </summary>
		private void OnOpen(object sender,System.EventArgs e)
		{
			lastRecievedPacketID = -1;
			ResetDelays();
			pingReceived = DateTime.Now;
			EmitID();

			EmitEvent(ObbetroEventType.OPEN);
		}

		/// <summary>
		/// The handshake error text may or may not be JSON; otherwise it is wrapped as a string.
		/// </summary>
		private void OnHandShakeError(object sender, WebSocketSharp.ErrorEventArgs e)
		{

			JSONObject errorObj;

			try
			{
				errorObj = new JSONObject(e.Message);
			}
			catch
			{
				errorObj  = JSONObject.CreateStringObject(e.Message);
			}
			EmitEvent(new ObbetroEvent(ObbetroEventType.HANDSHAKE_ERR, errorObj));

		}

		private void OnClose(object sender, CloseEventArgs e)
		{
			//if we are trying to close
			if (currentPacket != null)
			{
				currentPacket = null;
			}

			EmitEvent(ObbetroEventType.CLOSE);

		}

		private void OnError(object sender, ErrorEventArgs e)
		{
			EmitEvent(new ObbetroEvent(ObbetroEventType.ERROR, JSONObject.CreateStringObject(e.Message)));
		}

		/// <summary>
		/// PONG and CLOSE packets fall through and are ignored.
		/// </summary>
		private void OnMessage(object sender, MessageEventArgs e)
		{
			ObbetroPacket packet = decoder.Decode(e);

			switch (packet.ObbetroPacketType)
			{
				case ObbetroPacketType.PING:
					HandlePing(packet);
					break;
				case ObbetroPacketType.DATA:
					HandleMessage(packet);
					break;
				case ObbetroPacketType.ID:
					HandleSocketID(packet);
					break;
			}
		}

		public void OnApplicationQuit()
		{
			reconnect = false;
			Disconnect();
		}

		public void LogState(string context = "State")
		{
			
		}

		private void ResetDelays()
		{
			currentAttempt = 0;
			currentReconnectDelay = config.ReconnectMinDelay;
		}

		/// <summary>
		/// Timestamp for pinging and latency calculation, standard utc
		/// </summary>
		/// <returns>The timestamp.</returns>
		private long GetTimestamp()
		{
			return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
		}

		/// <summary>
		/// Emit queues the packet with an id and sends it from Update. Send writes at once with no
		/// id and no queue. The default expireAt never expires.
		/// </summary>
		public void Emit(string rawJson, DateTime expireAt = default(DateTime))
		{
			QueuePacket(new ObbetroPacket(rawJson, expireAt));
		}

		public void Emit(JSONObject json, DateTime expireAt = default(DateTime))
		{
			QueuePacket(new ObbetroPacket(json, expireAt));
		}

		public void Emit(string channel, JSONObject json, DateTime expireAt = default(DateTime))
		{
			QueuePacket(new ObbetroPacket(channel, json, expireAt));
		}

		public void Send(string rawJson)
		{
			EmitPacket(new ObbetroPacket(rawJson, default(DateTime)));
		}

		public void Send(JSONObject json)
		{
			EmitPacket(new ObbetroPacket(json, default(DateTime)));
		}

		private void EmitPacket(ObbetroEvent ev)
		{
			EmitEvent(ev);
		}

		private void EmitPacket(ObbetroPacket packet)
		{
			if (!IsConnected)
			{
				Debug.LogWarningFormat("The websocket is not connected [0]", encoder.Encode(packet));
			}
			string strJson;
			if (useEmitter)
			{
				strJson = encoder.EncodeEmit(packet);
			}
			else
			{
				strJson = encoder.Encode (packet);
			}

			try
            {

				ws.Send(strJson);

            }
            catch(Exception e)
            {
				Debug.LogErrorFormat("Unable to send message {0}", e.Message);
                currentPacket = null;
            }
		}

		/// <summary>
		/// Ids come from one static counter shared by every client. The PacketId setter also writes
		/// the id into the JSON data.
		/// </summary>
		private void QueuePacket(ObbetroPacket packet)
		{
			packet.PacketId = ++ObbetroPacket.PacketCounter;
			EnqueuePacket(packet);
		}

		private void EmitEvent(ObbetroEventType type)
		{
			EmitEvent(new ObbetroEvent(type));
		}

		/// <summary>
		/// Every event goes through emitQueue so that handlers run only on the main thread.
		/// </summary>
		private void EmitEvent(ObbetroEvent ev)
		{
			EnqueueEvent(ev);
		}

		private void DispatchCallbacks(ObbetroEvent ev)
		{
			List<Action<ObbetroEvent>> list;

			if (!handlers.TryGetValue(ev.type, out list)) {
				return;
			}

			foreach (Action<ObbetroEvent> action in list) {
				action.Invoke(ev);
			}

		}

		private void DispatchEmitterCallbacks(string type, ObbetroEvent ev)
		{
			List<Action<ObbetroEvent>> list;

			if (!emitHandlers.TryGetValue(type, out list)) {
				return;
			}

			foreach (Action<ObbetroEvent> action in list) {
				action.Invoke(ev);
			}

		}

		private void EmitID()
		{
			Send(string.Format("\"{0}\"", ObbetroPacketTypeParser.ID));
		}

		/// <summary>
		/// Resuming only re-enables reconnect; the socket thread reopens the connection on its next
		/// one-second tick.
		/// </summary>
		protected virtual void OnApplicationPause(bool paused)
		{
			//no point if we havent started the client yet
			if (!connected)
			{
				return;
			}

			if (paused)
			{
				//set reconnect to false so it doesnt try to reconnect
				reconnect = false;
				//close the connection
				ws.Close();
			}
			else
			{
				//set reconnect to true so it tries to reconnect
				reconnect = true;
			}
		}


		//_---------------------- Reconnects in separate thread ----------------------_//


		private void RunSocketThread(object obj)
		{
			UnityEngine.Debug.LogFormat("Socket Thread Starting... {0}",Thread.CurrentThread.ManagedThreadId);

			WebSocket web = (WebSocket)obj;

			while (connected)
			{
				//if we need to reconnect and the socket isnt connected
				if (!web.IsConnected && reconnect)
				{
					//Ensure delay doesnt go beyond the max if we have one
					
					if (config.ReconnectMaxDelay > 0)
					{
						currentReconnectDelay = Mathf.Min(config.ReconnectMaxDelay, currentReconnectDelay);
					}

					//only try and connect if we havent exceeded max attempts

					if (this.currentAttempt < config.ReconnectMaxAttempts)
					{
						web.Connect();
					}
					
					DateTime start =  DateTime.Now;
					// Floors to whole seconds: 3000 gives 3, 2500 gives 2, and anything under 1000
					// gives 0, which means no wait.
					int timeoutSeconds = Mathf.FloorToInt((float)config.ReconnectTimeout / 1000f);
					//sit and wait for it to connect
					while (connected && !web.IsConnected && DateTime.Now.Subtract(start).TotalSeconds < timeoutSeconds)
					{
						Thread.Sleep(200);
					}

					if (!web.IsConnected && (this.currentAttempt == config.ReconnectMaxAttempts))
					{
						EmitEvent(ObbetroEventType.RECONNECT_END);
					}

					//increase the delay for next time
					currentReconnectDelay *= config.DelayFactor;
					this.currentAttempt++;
				}

				//tick rate
				Thread.Sleep(1000);
			}

			//even if we need to reconnect, we have cancelled
			if (web.IsAlive)
			{
				web.Close();
			}

			UnityEngine.Debug.LogFormat("Socket Thread Aborting... {0}",Thread.CurrentThread.ManagedThreadId);
		}

		/// <summary>
		/// While the socket is alive, this waits until it drops or PingInterval + PingTimeout
		/// seconds (25 + 60 = 85 by default) pass since the last ping or open. It then closes the
		/// socket so that reconnection takes over.
		/// </summary>
		private void RunPingThread(object obj)
		{
			UnityEngine.Debug.LogFormat("Ping Thread Starting... {0}",Thread.CurrentThread.ManagedThreadId);
			WebSocket web = (WebSocket)obj;
			while (connected)
			{
				//lets only check this every keepalive + timeout, if we havent got a ping
				if (web.IsAlive)
				{
					//sit and wait for our ping to ping pong timeout, should be keepalive + pingtimeout
					while (web.IsConnected && (DateTime.Now.Subtract(pingReceived).TotalSeconds < config.PingInterval + config.PingTimeout))
					{

						Thread.Sleep(500);

					}

					//that must have disconnected the web socket connection, lets close it
					web.Close();
					Thread.Sleep(500);
				}
				else
				{
					// The delay is in milliseconds, 500 by default.
					Thread.Sleep((int)currentReconnectDelay);
				}

			}

			UnityEngine.Debug.LogFormat("Ping Thread Aborting... {0}", Thread.CurrentThread.ManagedThreadId);
		}

		/// <summary>
		/// Raw text is a quoted string starting with the ID prefix. The outer quotes come off
		/// first, then the prefix.
		/// </summary>
		private void HandleSocketID(ObbetroPacket packet)
		{
			string raw = packet.RawData;

			//trim quotes

			raw = raw.Substring(1, raw.Length - 2);

			id = raw.Substring(ObbetroPacketTypeParser.ID.Length);
		}

		/// <summary>
		/// Echoes the server's timestamp back as a pong and also raises it as a TIMESTAMP event.
		/// </summary>
		private void HandlePing(ObbetroPacket packet)
		{
			pingReceived = DateTime.Now;

			string raw = packet.RawData;

			//trim quotes

			raw = raw.Substring(1, raw.Length - 2);
			string timeStamp = raw.Substring(ObbetroPacketTypeParser.PING.Length);

			string pongData = ObbetroPacketTypeParser.PONG + timeStamp;

			Send(string.Format("\"{0}\"", pongData));

			//Emit our latency calc
			EmitEvent(new ObbetroEvent(ObbetroEventType.TIMESTAMP, JSONObject.CreateStringObject(timeStamp)));

		}

		#region message handling

		/// <summary>
		/// In emitter mode, emit messages that carry an id get an immediate response with the same
		/// id. Any other type counts as the ack of currentPacket and is not dispatched.
		/// </summary>
		private void HandleMessage(ObbetroPacket packet)
		{
			if (packet.JSONData == null){
				return;
			}

			ObbetroEvent ev;

			if (useEmitter)
			{
				if (((ObbetroEmitterType)packet.JSONData.GetField("type").n) == ObbetroEmitterType.emit)
				{
					//we want to respond with a reconfirmation, but swap the channel (data) with an ack PRIORITY
					if (packet.JSONData.HasField("id"))
					{
						Dictionary<string,JSONObject> obj = new Dictionary <string, JSONObject>();
						//same id is important
						obj.Add ("id", packet.JSONData.GetField ("id"));
						//type 1 is the response type
						obj.Add ("type", JSONObject.Create ((int)ObbetroEmitterType.response));
						//new channel ack data
						obj.Add ("data", new JSONObject (new JSONObject[]{ packet.JSONData.GetField ("data").list [0], JSONObject.Create (1) }));

						var jsonString = new JSONObject(obj);

						//no packet we have to send straight away
						Send(jsonString.ToString());


					}

					ev = new ObbetroEvent (ObbetroEventType.EMIT, packet.JSONData);


				}
				else
				{
					lock (packetQueueLock)
					{
					if (currentPacket != null)
					{

						//we got an acknowledgement of our event, lets dequeue it

						//make sure its our currnet packet
						if ((int)packet.JSONData.GetField("id").n == currentPacket.PacketId)
						{
							//dequeue
							packetQueue.Dequeue();
							currentPacket = null;
						}
						
					}

					}

					return;
				}

			}
			else
			{
				ev = new ObbetroEvent(packet.JSONData);

			}

			//Check id to see if its an exact dupe of the last one
			if (packet.JSONData.HasField("id"))
			{

				int packetId = (int)packet.JSONData.GetField("id").n;
				if (packetId == lastRecievedPacketID)
				{
					Debug.LogFormat("Packet {0} recieved a second time, skipping it.", packet.JSONData.GetField("id").n);
					return;
				}

				lastRecievedPacketID = packetId;
			}

			lock (eventQueueLock)
			{
				eventQueue.Enqueue(ev);
			}

		}
		#endregion 
	}
}
