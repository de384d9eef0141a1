/*
 * Shows remote emotes on an EmoteDisplay while listening. It registers a callback with the
 * multiplayer service's ReceiveEmoteListener at each game start and removes it at game end.
 * EmoteController's mute toggle also calls StopListening and StartListening directly.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class EmoteListener : MonoBehaviour, IOnWindowInitialized
    {
        [SerializeField]
        private EmoteDisplay emoteDisplay;
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();

        /// <summary>
        /// Guards StartListening so this component adds its callback only once. StopListening
        /// removes the callback whether or not it was added.
        /// </summary>
        private bool listening;

        public void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            StartListening();
        }

        private void OnGameTerminated()
        {
            StopListening();
        }

        private void OnReceiveEmote(EmoteVisualsDataItem emote)
        {
            // No onFinished is passed, so remote emotes never affect the open button's lock.
            emoteDisplay.ShowEmote(emote);
        }

        public void StopListening()
        {
            listening = false;
            multiplayerService.Reference.GetListener<ReceiveEmoteListener>().RemoveCallback(OnReceiveEmote);
        }

        public void StartListening()
        {
            if (listening)
                return;

            listening = true;
            multiplayerService.Reference.GetListener<ReceiveEmoteListener>().AddCallback(OnReceiveEmote);
        }
    }
}
