/*
 * Connects a Unity WebGL build to the page's script through the imported Obbetro functions. Init
 * passes the WebSocket URL of the Pangaea client's current environment to the page and returns a
 * promise that ExternObbetroLoaded resolves later. Connect passes an access token, and Emit turns
 * a JSON message into a string and sends it. The page reports back through the public Extern
 * methods: lifecycle events go to callbacks keyed by event type, and emitter data goes to
 * callbacks stored under a string key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Pelsara.Obbetro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pangaea.Client;
using Promises;

namespace Obbetro
{
    
    /// <summary>
    /// Unity WebGL client that forwards the server link to the page's script through the imported
    /// Obbetro functions, and fans incoming events out to registered callbacks on the main thread.
    /// </summary>
    public class WebGLObbetroClient : MonoBehaviour
    {
         private const string AUTH_SERVICE = "kongregate";
         private Promise authenticationPromise;
         private string uid;
         private Promise initPromise;

         [DllImport("__Internal")] private static extern void ObbetroUrl(string url);
         [DllImport("__Internal")] private static extern void ObbetroUnityObject(string name);
         [DllImport("__Internal")] private static extern void ObbetroConnect(string token);
         [DllImport("__Internal")] private static extern int  ObbetroLatency();
         [DllImport("__Internal")] private static extern int  ObbetroConnected();
         [DllImport("__Internal")] private static extern int  ObbetroConnecting();
         [DllImport("__Internal")] private static extern int  ObbetroActive();
         [DllImport("__Internal")] private static extern void ObbetroSendMessage(string message);
         [DllImport("__Internal")] private static extern void ObbetroClose();

         /// <summary>
         /// Each state property asks the page again on every read, so it costs an interop call. The
         /// imported function must return exactly 1 for true, and any other value reads as false.
         /// </summary>
         public bool IsClientActive  { get { return ObbetroActive()     == 1; } }
         public bool IsConnecting    { get { return ObbetroConnecting() == 1; } }
         public bool IsConnected     { get { return ObbetroConnected()  == 1; } }
         public int Latency  {get { return ObbetroLatency(); }}

         /// <summary>
         /// Init sets reconnect back to true, so this flag stays cleared only until Init is called
         /// again.
         /// </summary>
         public virtual void Disconnect(){
            Debug.LogFormat ("Close");
            ObbetroClose();
            this.reconnect =  false;
         }
         private ObbetroEncoder encoder = new ObbetroEncoder();
         private ObbetroDecoder decoder = new ObbetroDecoder();
        public void ExternAuthSuccess() {
            authenticationPromise.Resolve();
        }

        public void ExternAuthFailure() {
            authenticationPromise.Reject(new Exception("External authentication failed!"));
        }

        /// <summary>
        /// The open, end and close callbacks pass an empty string, so their ObbetroEvent is built
        /// from an empty JSONObject.
        /// </summary>
        public void ExternObbetroOpen() {
            ExternObbetroEvent((int)ObbetroEventType.onOpen, string.Empty);
        }

        public void ExternObbetroEnd() {
            ExternObbetroEvent((int)ObbetroEventType.onEnd,  string.Empty);
        }

        public void ExternObbetroClose() {
            ExternObbetroEvent((int)ObbetroEventType.onClose, string.Empty);
        }

        public void ExternObbetroError(string error) {
            ExternObbetroEvent((int)ObbetroEventType.onError, error);
        }

        /// <summary>
        /// Resolves the promise that Init created and returned. initPromise is only assigned in
        /// Init, so Init has to run before the page calls this.
        /// </summary>
        public void ExternObbetroLoaded() {
            initPromise.Resolve();
        }

        public void ExternObbetroEmit(string json) {
            ExternEmitterData(json);
        }
        /// <summary>
        /// Lists are created when the first callback for a type is added, and OffObbetroEvent drops
        /// a list once it is empty, so a present key always has at least one callback.
        /// </summary>
        private Dictionary<ObbetroEventType, List<Action<ObbetroEvent>>> handlers = new Dictionary<ObbetroEventType, List<Action<ObbetroEvent>>>();
        /// <summary>
        /// ExternEmitterData reads only the "emitter-data" entry, so callbacks stored under any
        /// other key are never run.
        /// </summary>
        private Dictionary<string, List<Action<ObbetroEvent>>> emitHandlers = new Dictionary<string, List<Action<ObbetroEvent>>>();
        /// <summary>
        /// The int from the page is cast to the enum without a range check. A value with no
        /// registered list simply finds nothing, and no callback runs.
        /// </summary>
        public void ExternObbetroEvent(int type, string data) {
            
        Debug.Log ("ExternObbetroEvent: " + type);
         ObbetroEventType ptype = (ObbetroEventType)type;  // cast the int to an enum

         List<Action<ObbetroEvent>> handlers;
         ObbetroEvent socketEvent = new ObbetroEvent(new JSONObject(data));
         this.handlers.TryGetValue(ptype, out handlers);
         if (handlers != null) {
             Debug.Log ("handlers: "+ handlers.Count);
             // Callbacks run in the order they were registered, and they all receive the same
             // event object.
             for (int i = 0; i < handlers.Count; i++) {
                 handlers[i](socketEvent);
             }
         }

         // Sockets event handlers.
         List<Action<ObbetroEvent>> socketHandlers;
         // Looks up the same dictionary again; the list already run above is skipped so each
         // callback runs once per event.
         ObbetroEvent socketEvent2 = new ObbetroEvent(new JSONObject(data));
         this.handlers.TryGetValue((ObbetroEventType)type, out socketHandlers);
         if (socketHandlers != null && socketHandlers != handlers) {
             Debug.Log ("socketHandlers: "+ socketHandlers.Count);
             for (int i = 0; i < socketHandlers.Count; i++) {
                 socketHandlers[i](socketEvent2);
             }
         }
        }

        protected virtual string GetURL() {
            return string.Empty;
        }

         protected    virtual void Awake() {
            }

        // Use this for initialization
            public        virtual IPromise Init() {
            // On the first call this creates the promise and sends the URL. Later calls only set
            // reconnect and return the same promise, so if Init is called twice the page gets one
            // ObbetroUrl and both callers wait on one load.
            this.reconnect = true;
            if (initPromise == null) {

                initPromise = new Promises.Promise();

                // Reads the URL from the Pangaea client's current environment settings. The
                // service reference must resolve by the time Init runs.
                string url = pangaeaService.Reference.Settings.GetCurrentEnvironment().GetWebSocketURL();
                Debug.Log("INIT OBBETRO CLIENT - WEBGL URL: " + url);

                ObbetroUrl(url);
                initialized = true;
            }

            return initPromise;
            
        }


        protected bool initialized;
        protected bool reconnect;
        protected bool useEmitter;

        protected ObbetroConfig config;

        public        virtual void Connect(string accessToken) {
            ObbetroConnect(accessToken);
        }

         /// <summary>
         /// Sends the token through the same import as Connect, so it has the same effect.
         /// </summary>
         public void UpdateURL(string accessToken){
            ObbetroConnect(accessToken);
         }


    
         protected     ServiceReference<IPangaeaClient> pangaeaService = new       ServiceReference<IPangaeaClient>();

        /// <summary>
        /// Every Emit overload sends the message alone through EmitMessage.
        /// </summary>
        public  virtual void Emit(string channel, JSONObject message) {
            EmitMessage(message);
        }

        public  virtual void Emit(string channel, JSONObject message, DateTime expiresAt) {
            EmitMessage(message);
        }

        public  virtual void Emit(string channel, JSONObject message, Action<SocketEvent> callback) {
            EmitMessage(message); 
        }

        /// <summary>
        /// The JSONObject is turned into a string with ToString and passed to the page as one text
        /// message.
        /// </summary>
        private void EmitMessage(JSONObject message){
            string strMessage = message.ToString();
            Debug.Log("Sending JSON: " + strMessage);
            ObbetroSendMessage(strMessage);
        }

        /// <summary>
        /// Duplicates are not checked, so a callback added twice runs twice for each event.
        /// </summary>
        public   void OnObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback) {
            if (!handlers.ContainsKey(type)) {
                handlers[type] = new List<Action<ObbetroEvent>>();
            }
            handlers[type].Add(callback);
        }

        public   void OffObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback) {
            if (!handlers.ContainsKey(type)) {
                return;
            }

            List<Action<ObbetroEvent>> handlerList = handlers[type];
            if (!handlerList.Contains(callback)) {
                return;
            }

            // List.Remove removes only the first match, so a callback that was added twice must be
            // removed twice.
            handlerList.Remove(callback);
            if (handlerList.Count == 0) {
                handlers.Remove(type);
            }
        }

        /// <summary>
        /// Unlike OnObbetroEvent, this has no matching removal method, so callbacks added here stay
        /// registered.
        /// </summary>
        public   void OnEmit(string type, Action<ObbetroEvent> callback) {
            List<Action<ObbetroEvent>> handlerList;
            if (!emitHandlers.TryGetValue(type, out handlerList)) {
                handlerList = new List<Action<ObbetroEvent>>();
                emitHandlers[type] = handlerList;
            }
            handlerList.Add(callback);
        }

        public void ExternEmitterData(string data) {
           
            Debug.Log("OnEmit");

            // Every emit from the page goes to this one fixed key, whatever the payload holds.
            string type = "emitter-data";

          List<Action<ObbetroEvent>> handlers;
         ObbetroEvent socketEvent = new ObbetroEvent(new JSONObject(data));
         this.emitHandlers.TryGetValue(type, out handlers);
         if (handlers != null) {
             Debug.Log ("handlers: "+ handlers.Count);
             for (int i = 0; i < handlers.Count; i++) {
                 handlers[i](socketEvent);
             }
         }

        }

        public void LogState(string context = "State"){
            
        }
    }
}
