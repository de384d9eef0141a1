using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using Obbetro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Pangaea.Client;
using Promises;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mirage.Tests
{
    /// <summary>
    /// The game as the player runs it: the server stand-in on a free loopback port, the client's
    /// settings pointed at it, the bootstrap, and frames until a condition holds.
    /// </summary>
    public static class GameSession
    {
        /// <summary>The path of the window manager, under which each window has its own.</summary>
        public const string Windows = "Bootstrap/MirageWindowsManager/";
        private static bool started;
        private static int port;
        private static Login login;
        private static bool matchLoaded;

        /// <summary>What each step of the first guest login reached.</summary>
        public sealed class Login
        {
            public bool SignedIn, GuestChosen, Confirmed, MaintenanceAnnounced, InMatch, SplashClosed;
            public bool Succeeded => SignedIn && GuestChosen && Confirmed && MaintenanceAnnounced && InMatch && SplashClosed;
        }

        /// <summary>Logs a new guest in once (it ends in the tutorial match); later calls return the same record.</summary>
        public static Login LoggedIn()
        {
            if (login != null)
            {
                return login;
            }
            Start();
            IGameService game = Service<IGameService>.Instance;
            // A load that lands after its match was left (a forfeit right at the start) does not count.
            game.OnGameInitializedEvent += () => matchLoaded = false;
            game.OnGameTerminatedEvent += () => matchLoaded = false;
            game.OnGameLoadedEvent += () => matchLoaded = Service<GameStateMachine>.Instance.CurrentState is GameplayState;
            login = new Login();
            // The sign-in panel waits for a choice once the backend has signed the device in.
            login.SignedIn = RunUntil(() => Service<IPangaeaClient>.Instance.User != null);
            login.GuestChosen = login.SignedIn && RunUntil(() => Click(Windows + "SplashWindow/kongServiceLogin/guestbutton"));
            login.Confirmed = login.GuestChosen && ConfirmPopup();
            // The seed's planned maintenance window is announced before the game starts; the player continues.
            login.MaintenanceAnnounced = login.Confirmed && RunUntil(() => Find(PopupTitle)?.GetComponent<Text>().text == "MAINTENANCE WINDOW") && ConfirmPopup();
            login.InMatch = login.MaintenanceAnnounced && RunUntil(() => Find(Windows + "GameplayWindow") != null);
            login.SplashClosed = Find(Windows + "SplashWindow") == null;
            if (login.Succeeded)
            {
                // The player wins the tutorial's match, as one who goes on to the menu's matches has, and takes the menu's gifts.
                Service<MultiplayerService>.Instance.SendCheatMessage(new MessageSendWinGame(LocalTurn().CurrentMatchId));
                RunUntil(() => !(Service<GameStateMachine>.Instance.CurrentState is GameplayState));
                MenuUsable();
            }
            return login;
        }

        public static void Start([CallerFilePath] string source = "")
        {
            if (started)
            {
                return;
            }
            started = true;
            Environment.SetEnvironmentVariable("MIRAGE_DATA_DIR", Path.Combine(Path.GetTempPath(), "mirage-tests-" + Guid.NewGuid().ToString("N")));
            EnginePlayer.ResourcesFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../Resources"));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Assembly.Load("Server").GetType("MirageServer.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new[] { "--port", port.ToString() } });

            PangaeaEnvironment backend = PangaeaSettings.ResourceLoadSettings().GetCurrentEnvironment();
            backend.Url = $"http://127.0.0.1:{port}/";
            backend.SocketUrl = $"ws://127.0.0.1:{port}/obbetro/";
            foreach (ObbetroEnvironment environment in ObbetroConfig.ResourceLoadSettings().Environments)
            {
                environment.Port = port.ToString();
            }

            EnginePlayer.RunInitializeOnLoadMethods(typeof(GameBootstrap).Assembly);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Bootstrap").AddComponent<GameBootstrap>();
        }

        /// <summary>Runs frames (30 to a game second) until the condition holds; false once the time-out has passed both in game time and on the clock.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 20f)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            for (int frame = 0; DateTime.Now < end || frame < seconds * 30; frame++)
            {
                EnginePlayer.RunFrame(1f / 30f);
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(5);
            }
            return false;
        }

        /// <summary>The logged-in client; throws when the first login did not get through.</summary>
        public static void Ready()
        {
            if (!LoggedIn().Succeeded)
            {
                throw new InvalidOperationException("The guest login did not get through.");
            }
        }

        /// <summary>Runs frames until the promise settles and gives its state.</summary>
        public static PromiseState Settle(IPromise promise) => Settle(() => promise.CurState);

        public static PromiseState Settle<T>(IPromise<T> promise) => Settle(() => promise.CurState);

        private static PromiseState Settle(Func<PromiseState> state)
        {
            RunUntil(() => state() != PromiseState.Pending);
            return state();
        }

        /// <summary>Sends through the client and gives what the client's listener made of the server's reply (default on an error or time-out).</summary>
        public static T Reply<TListener, T>(Action<MultiplayerService> send) where TListener : ServerMessageListener<T>
        {
            MultiplayerService service = Service<MultiplayerService>.Instance;
            T reply = default;
            IPromise<T> promise = service.ListenOnce<TListener, T>().Then(data => { reply = data; });
            send(service);
            Settle(promise);
            return reply;
        }

        /// <summary>The match the client is playing (else a new one), once it is the local player's turn.</summary>
        public static IGameService InMatch()
        {
            Ready();
            return Service<GameStateMachine>.Instance.CurrentState is GameplayState ? LocalTurn() : NewMatch();
        }

        /// <summary>Leaves any match (forfeits it, taps through what its end shows) and waits for the menu.</summary>
        public static void AtMenu()
        {
            RewardsSeen();
            var machine = Service<GameStateMachine>.Instance;
            if (machine.CurrentState is GameplayState)
            {
                Service<IGameService>.Instance.ForfeitGame();
            }
            // The reward display waits for a tap after each reward of the match's end.
            if (!RunUntil(() => machine.CurrentState is MenuGameState || TapToContinue("RewardDisplayWindow")))
            {
                throw new InvalidOperationException("The client did not get back to the menu after a match: " + machine.CurrentState.GetType().Name);
            }
        }

        /// <summary>Back at the main menu once its gifts are accepted and their rewards tapped through, as the player does, so that its match buttons work.</summary>
        public static void MenuUsable()
        {
            AtMenu();
            Service<IWindowService>.Instance.Open(WindowID.MainMenuWindow);
            if (!RunUntil(() => { Click(PopupConfirm); TapToContinue("RewardDisplayWindow"); return Find(Windows + "MainMenuWindow/rankedButton")?.GetComponent<Button>().IsInteractable() == true; }))
            {
                throw new InvalidOperationException("The main menu's buttons stayed disabled.");
            }
        }

        /// <summary>Starts a ranked match from the menu through matchmaking, as the matchmaking window does.</summary>
        public static IGameService NewMatch()
        {
            AtMenu();
            Service<GameDataService>.Instance.GameType = GameType.Ranked;
            MultiplayerService service = Service<MultiplayerService>.Instance;
            service.ListenOnce<MatchStartListener, MatchStartData>(Service<IGameService>.Instance.StartGame);
            service.SendStartMatchmaking();
            return LocalTurn();
        }

        /// <summary>The hand's unit card that fits and can be played: until one comes, the player recycles a card that does not fit, else ends the turn.</summary>
        public static UnitCard PlayableUnit(IGameService game, Func<UnitCard, bool> fits)
        {
            UnitCard unit;
            while ((unit = game.LocalPlayer.Hand.OfType<UnitCard>().FirstOrDefault(c => fits(c) && game.Options.CanPlayCard(c))) == null)
            {
                Card other = game.LocalPlayer.Hand.FirstOrDefault(c => !(c is UnitCard u && fits(u)) && game.Options.CanRecycleCard(c));
                if (other == null)
                {
                    EndTurn();
                    continue;
                }
                Settle(game.RecycleCard(other));
                RunUntil(() => !game.LocalPlayer.Hand.Contains(other) && !game.GameResultQueue.IsPlaying);
            }
            return unit;
        }

        /// <summary>The gameplay window's done button shows and can be pressed.</summary>
        public static bool DoneUsable() => Find(Windows + "GameplayWindow/doneButton")?.GetComponent<Button>().interactable == true;

        /// <summary>Ends the turn with the gameplay window's done button and waits until the player's next turn can be ended too.</summary>
        public static void EndTurn()
        {
            if (!RunUntil(DoneUsable) || !Click(Windows + "GameplayWindow/doneButton") || !RunUntil(DoneUsable))
            {
                throw new InvalidOperationException("The turn did not come back to the player: " + Service<GameStateMachine>.Instance.CurrentState.GetType().Name);
            }
        }

        /// <summary>Waits until the match is loaded, its results have played and it is the local player's turn.</summary>
        public static IGameService LocalTurn()
        {
            Ready();
            IGameService game = Service<IGameService>.Instance;
            if (!RunUntil(() => matchLoaded && !game.GameResultQueue.IsPlaying && game.Options != null && game.LocalPlayer != null && game.ActivePlayer == game.LocalPlayer))
            {
                throw new InvalidOperationException("No match came to the local player's turn.");
            }
            return game;
        }

        /// <summary>Taps through the reward display, as the player does, until it closes.</summary>
        public static void RewardsSeen()
        {
            Ready();
            if (!RunUntil(() => Find(Windows + "RewardDisplayWindow") == null || TapToContinue("RewardDisplayWindow")))
            {
                throw new InvalidOperationException("The reward display did not close.");
            }
        }

        /// <summary>Taps the window's tap-to-continue areas; always false, so RunUntil keeps going.</summary>
        public static bool TapToContinue(string window)
        {
            foreach (ContinueInput input in Find(Windows + window)?.GetComponentsInChildren<ContinueInput>() ?? new ContinueInput[0])
            {
                PlayerInput.Click(input.gameObject, PointerEventData.InputButton.Left, Frame);
            }
            return false;
        }

        /// <summary>Clicks the first (confirm) button of the info popup once it shows.</summary>
        public static bool ConfirmPopup() => RunUntil(() => Click(PopupConfirm));

        private const string PopupConfirm = Windows + "InfoPopupWindow/infoPopup/prefab(Clone)/button1/prefab(Clone)/button";
        private const string PopupTitle = Windows + "InfoPopupWindow/infoPopup/prefab(Clone)/popupWindow/prefab(Clone)/textField";

        /// <summary>Signs a second new user in at the backend, as another device would; gives its uid.</summary>
        public static string NewUser() => SignIn().GetProperty("uid").GetString();

        /// <summary>A second new user signed in with its socket open, as another device runs it.</summary>
        public static (string Uid, ClientWebSocket Socket) NewOnlineUser()
        {
            JsonElement user = SignIn();
            var socket = new ClientWebSocket();
            socket.ConnectAsync(new Uri($"ws://127.0.0.1:{port}/obbetro/?token={user.GetProperty("token").GetString()}"), CancellationToken.None).Wait();
            return (user.GetProperty("uid").GetString(), socket);
        }

        /// <summary>Sends a message from another user's socket, as its client would.</summary>
        public static void Send(ClientWebSocket socket, int type, string data) =>
            socket.SendAsync(Encoding.UTF8.GetBytes($"{{\"type\":{type},\"data\":{data}}}"), WebSocketMessageType.Text, true, CancellationToken.None).Wait();

        /// <summary>A new user, as another device signs in with the sign-in service's user and links that user to itself; gives its uid.</summary>
        public static string NewLinkedUser(string serviceId, string serviceUserId)
        {
            JsonElement user = SignIn();
            string token = user.GetProperty("token").GetString();
            JsonElement service = Post("auth/service", $"{{\"token\":\"{token}\",\"service\":{{\"serviceId\":\"{serviceId}\",\"serviceUserId\":\"{serviceUserId}\",\"ServiceAccessToken\":\"\"}}}}");
            Post("auth/link", $"{{\"token\":\"{token}\",\"serviceToken\":\"{service.GetProperty("serviceToken").GetString()}\",\"index\":0}}");
            return user.GetProperty("uid").GetString();
        }

        private static JsonElement Post(string path, string body)
        {
            using var http = new HttpClient();
            HttpResponseMessage response = http.PostAsync($"http://127.0.0.1:{port}/{path}", new StringContent(body, Encoding.UTF8, "application/json")).Result;
            return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        }

        private static JsonElement SignIn()
        {
            using var http = new HttpClient();
            string body = "{\"userId\":\"\",\"password\":\"\",\"service\":{\"serviceId\":\"guest\",\"serviceUserId\":\"\",\"ServiceAccessToken\":\"\"}}";
            HttpResponseMessage response = http.PostAsync($"http://127.0.0.1:{port}/auth/login", new StringContent(body, Encoding.UTF8, "application/json")).Result;
            return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        }

        /// <summary>The active object at the path (siblings of one name as name#index, as the host's look prints them).</summary>
        public static GameObject Find(string path) => PlayerInput.Find(path);

        /// <summary>Points at the button or toggle and clicks it, as the player does, if it shows; true when it could be clicked.</summary>
        public static bool Click(string path, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            GameObject target = Find(path);
            Selectable control = target?.GetComponent<Selectable>();
            bool clickable = control != null && control.IsInteractable();
            if (target != null)
            {
                PlayerInput.Click(target, button, Frame);
            }
            return clickable;
        }

        /// <summary>Drags the object onto the other with the pointer, as the player does (the target is looked up once the drag shows it); false when the first does not show.</summary>
        public static bool Drag(GameObject from, string to)
        {
            if (from == null || !from.activeInHierarchy)
            {
                return false;
            }
            PlayerInput.Drag(from, () => Find(to), Frame);
            return true;
        }

        /// <summary>Drags the object through points of the screen with the pointer, as the player does; false when it does not show.</summary>
        public static bool Drag(GameObject from, params Vector2[] points)
        {
            if (from == null || !from.activeInHierarchy)
            {
                return false;
            }
            PlayerInput.Drag(from, () => null, Frame, points);
            return true;
        }

        /// <summary>The hand's card visuals that show the card.</summary>
        public static GameObject InHand(Card card) => Find(Windows + "GameplayWindow/playerCards/handVisualsController/handAnchor")?.transform.Cast<Transform>()
            .FirstOrDefault(t => t.GetComponent<CardVisuals>()?.Item == card)?.gameObject;

        /// <summary>Plays the card as the player does: drags it from the hand onto the tile where the board shows it; false when either does not show.</summary>
        public static bool DragOnto(Card card, Tile tile)
        {
            TileVisuals onBoard = UnityEngine.Object.FindObjectsOfType<TileVisuals>().FirstOrDefault(visuals => visuals.Item == tile);
            return onBoard != null && Drag(InHand(card), PlayerInput.PathOf(onBoard.transform));
        }

        /// <summary>Presses the key and lets it go, as the player does.</summary>
        public static void Press(KeyCode key) => PlayerInput.Press(key, Frame);

        private static void Frame() => EnginePlayer.RunFrame(1f / 30f);

        /// <summary>Types the text into the input field and ends the edit, as the player does; true when the field shows.</summary>
        public static bool Type(string path, string text)
        {
            TMP_InputField field = Find(path)?.GetComponent<TMP_InputField>();
            if (field != null)
            {
                field.text = text;
                field.onEndEdit.Invoke(text);
            }
            return field != null;
        }
    }
}
