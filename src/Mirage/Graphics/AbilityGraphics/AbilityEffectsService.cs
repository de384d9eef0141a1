/*
 * Scene component that plays ability-effect visuals and gives other code player positions and mana
 * UI. In Start it registers itself as IAbilityEffectsService and subscribes to game start and end.
 * On game start it builds a listener per AbilityEffectResultTask value, keyed by name, and begins
 * handling GenericAbilityEffectResult. Each result goes to the listener named by its effect type,
 * which optionally shows the trigger and then runs the effect, in sequence. The result finishes
 * only after both steps. On game end the listeners are reset and the handler is removed.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Windows.Gameplay;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics {
    public class AbilityEffectsService : MonoBehaviour, IAbilityEffectsService
    {
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        /// <summary>
        /// Used only to read the current screen orientation.
        /// </summary>
        protected ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();

        /// <summary>
        /// Scene references assigned in the inspector; the position lookups read them directly.
        /// </summary>
        [SerializeField]
        private Transform localPlayerPosition = null;
        [SerializeField]
        private Transform remotePlayerPosition = null;

        /// <summary>
        /// Portrait and landscape each have their own mana icons and displays, and the properties
        /// below pick between them.
        /// </summary>
        [SerializeField][Header("Portrait")]
        private RectTransform localManaPortraitIcon = null;
        [SerializeField]
        private RectTransform remoteManaPortraitIcon = null;
        [SerializeField]
        private ManaDisplayController localManaPortraitDisplayController = null;
        [SerializeField]
        private ManaDisplayController remoteManaPortraitDisplayController = null;

        [SerializeField][Header("Landscape")]
        private RectTransform localManaLandscapeIcon = null;
        [SerializeField]
        private RectTransform remoteManaLandscapeIcon = null;
        [SerializeField]
        private ManaDisplayController localManaLandscapeDisplayController = null;
        [SerializeField]
        private ManaDisplayController remoteManaLandscapeDisplayController = null;

        /// <summary>
        /// Keyed by enum value name. It is filled in Initialize and emptied in Reset.
        /// </summary>
        private Dictionary<string, GenericEffectListener> effectListenerPerEffectType = new Dictionary<string, GenericEffectListener>();
        
        /// <summary>
        /// Any orientation other than Portrait uses the landscape set. The choice is made on each
        /// read, so a reference a caller keeps doesn't follow later rotations.
        /// </summary>
        public RectTransform LocalManaIcon { get { if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait) { return localManaPortraitIcon; } return localManaLandscapeIcon; } }
        public RectTransform RemoteManaIcon { get { if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait) { return remoteManaPortraitIcon; } return remoteManaLandscapeIcon; } }
        public ManaDisplayController LocalManaDisplayController { get { if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait) { return localManaPortraitDisplayController; } return localManaLandscapeDisplayController; } }
        public ManaDisplayController RemoteManaDisplayController { get { if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait) { return remoteManaPortraitDisplayController; } return remoteManaLandscapeDisplayController; } }

        private void Start()
        {
            Service<IAbilityEffectsService>.Register(this, true);

            // The game service must exist when Start runs.
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }
        private void OnGameInitialized()
        {
            Initialize();

            GameResultQueue queue = gameService.Reference.GameResultQueue;
            queue.AddResultListener<GenericAbilityEffectResult>(OnTriggerActivated);
        }

        private void OnGameTerminated()
        {
            // Resetting clears the dictionary, so the next Initialize starts from an empty map.
            Reset(); // Reset effect listeners.

            GameResultQueue queue = gameService.Reference.GameResultQueue;
            queue.RemoveResultListener<GenericAbilityEffectResult>(OnTriggerActivated);
        }

        private void OnTriggerActivated(GenericAbilityEffectResult gameResult, Action finishResult)
        {
            // A result with no type or no matching listener finishes at once, so the queue isn't
            // held up.
            if(string.IsNullOrEmpty(gameResult.AbilityEffectType)) {
                finishResult();
                return;
            }
            GenericEffectListener effectListener;
            if(!effectListenerPerEffectType.TryGetValue(gameResult.AbilityEffectType, out effectListener)) {

                finishResult();
                return;
            }

            // Holds functions rather than promises, so each step is created only when the sequence
            // reaches it.
            List<Func<Promises.IPromise>> promiseFunctions = new List<Func<Promises.IPromise>>();
            // display trigger
            if (effectListener.ShowTrigger)
            {
                promiseFunctions.Add(() => {
                    var promise = new Promises.Promise();
                    effectListener.VisualizeTrigger(gameResult, promise.Resolve);
                    return promise;
                });
            }

            // The effect step is always added. When the trigger is shown, it runs after the
            // trigger resolves.
            promiseFunctions.Add(() => {
                var promise = new Promises.Promise();
                effectListener.OnResultActivated(gameResult, promise.Resolve);
                return promise;
            });

            // finishResult runs once every step resolves; a listener that never resolves leaves
            // the result unfinished.
            Promises.Promise.Sequence(promiseFunctions).Done(finishResult);
        }

        public void Initialize()
        {
            // Unparented first, because Unity's DontDestroyOnLoad keeps only root objects across
            // scene loads.
            gameObject.transform.SetParent(null);
            DontDestroyOnLoad(gameObject);

            // Create listeners
            Enum<AbilityEffectResultTask> effectvalEnum = Enum<AbilityEffectResultTask>.Values;
            // A later value with the same name would overwrite an earlier entry. The cast requires
            // every value to be a GenericEffectListener.
            for(int i = 0; i < effectvalEnum.Count; ++i) {
                effectListenerPerEffectType[effectvalEnum[i].name] = (GenericEffectListener)effectvalEnum[i];
                // Runs on each game initialization, paired with Reset at termination.
                effectvalEnum[i].Initialize();
            }
        }
        public void Reset()
        {
            // Every listener is reset before the map is cleared.
            foreach(KeyValuePair<string, GenericEffectListener> entry in effectListenerPerEffectType) {
                entry.Value.Reset();
            }
            effectListenerPerEffectType.Clear();
        }

        #region IAbilityEffectsService
        /// <summary>
        /// Any other player type, such as None, yields Vector3.zero.
        /// </summary>
        public Vector3 GetPlayerBasePosition(PlayerType playerType)
        {
            Vector3 playerBasePos = Vector3.zero;
            switch(playerType)
            {
                case PlayerType.LocalPlayer:
                {
                    playerBasePos = localPlayerPosition.position;
                }break;

                case PlayerType.RemotePlayer:
                {
                    playerBasePos = remotePlayerPosition.position;
                }break;
            }

            return playerBasePos;
        }

        /// <summary>
        /// Mirrors GetPlayerBasePosition: the local player's enemy base is the remote position, and
        /// the reverse.
        /// </summary>
        public Vector3 GetEnemyBasePosition(PlayerType playerType)
        {
            Vector3 playerBasePos = Vector3.zero;
            switch(playerType)
            {
                case PlayerType.LocalPlayer:
                {
                    playerBasePos = remotePlayerPosition.position;
                }break;

                case PlayerType.RemotePlayer:
                {
                    playerBasePos = localPlayerPosition.position;
                }break;
            }

            return playerBasePos;
        }

        /// <summary>
        /// Returns null for any other player type.
        /// </summary>
        public RectTransform GetManaIconForPlayer(PlayerType playerType)
        {
            RectTransform playerMana = null;
            switch (playerType)
            {
                case PlayerType.LocalPlayer: {
                    playerMana = LocalManaIcon;
                } break;

                case PlayerType.RemotePlayer: {
                    playerMana = RemoteManaIcon;
                } break;
            }

            return playerMana;
        }
        /// <summary>
        /// Same selection as GetManaIconForPlayer, returning null for any other player type.
        /// </summary>
        public ManaDisplayController GetManaDisplayControllerForPlayer(PlayerType playerType)
        {
            ManaDisplayController playerMana = null;
            switch (playerType)
            {
                case PlayerType.LocalPlayer: {
                    playerMana = LocalManaDisplayController;
                } break;

                case PlayerType.RemotePlayer: {
                    playerMana = RemoteManaDisplayController;
                } break;
            }

            return playerMana;
        }
        #endregion
    }
}
