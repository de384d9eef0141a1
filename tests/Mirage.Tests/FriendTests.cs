using System;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine.EventSystems;
using Promises;
using TMPro;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>Friend search, requests, unfriending and challenges, as the friends window makes them.</summary>
    public class FriendTests
    {
        private static FriendsService Friends => Service<FriendsService>.Instance;
        private static string Me => Service<UserDataService>.Instance.UserData.UserID;

        private const string Popup = GameSession.Windows + "InfoPopupWindow/infoPopup/prefab(Clone)/messageText";

        private static bool Listed(string uid, FriendListStatus status) => GameSession.RunUntil(() => Friends.Friends.Any(f => f.UserId == uid && f.ListStatus == status));

        /// <summary>A player online on another device who has become a friend through an accepted request (at the menu, where the friends service runs).</summary>
        private static (string Uid, ClientWebSocket Socket) NewFriend()
        {
            GameSession.MenuUsable();
            var other = GameSession.NewOnlineUser();
            GameSession.Send(other.Socket, 133, $"{{\"uid\":\"{Me}\"}}");
            Assert.True(Listed(other.Uid, FriendListStatus.Request));
            Friends.RespondToRequest(other.Uid, true);
            Assert.True(Listed(other.Uid, FriendListStatus.Accepted));
            return other;
        }

        /// <summary>Clicks the friend's challenge button in the open friends window and confirms the rules; gives the challenge as the server has sent it.</summary>
        private static IFriendChallengeData Challenge(string uid)
        {
            IFriendChallengeData challenge = null;
            Service<MultiplayerService>.Instance.ListenOnce<FriendChallengeListener, IFriendChallengeData>().Then(data => { challenge = data; });
            FriendVisualizer row = null;
            Assert.True(GameSession.RunUntil(() => (row = GameSession.Find(GameSession.Windows + "FriendsWindow").GetComponentsInChildren<FriendVisualizer>().FirstOrDefault(v => v.Item.UserId == uid)) != null));
            Assert.True(GameSession.Click(PlayerInput.PathOf(row.transform) + "/challengeButton"));
            Assert.True(GameSession.ConfirmPopup());
            Assert.True(GameSession.RunUntil(() => challenge != null));
            return challenge;
        }

        /// <summary>Reads the other device's messages until one holds the text; null if none does within 20 seconds.</summary>
        private static string Received(ClientWebSocket socket, string text)
        {
            var buffer = new byte[1 << 16];
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(20));
            string message = "";
            try
            {
                while (true)
                {
                    WebSocketReceiveResult result = socket.ReceiveAsync(buffer, timeout.Token).Result;
                    message += Encoding.UTF8.GetString(buffer, 0, result.Count);
                    if (result.EndOfMessage && message.Contains(text)) return message;
                    if (result.EndOfMessage) message = "";
                }
            }
            catch (AggregateException)
            {
                return null;
            }
        }

        [Fact]
        public void SearchFindsAnotherPlayerByUid()
        {
            GameSession.Ready();
            string uid = GameSession.NewUser();

            IFriendData found = GameSession.Reply<FriendFoundListener, IFriendData>(service => service.SendFriendFind(uid));

            Assert.Equal(uid, found?.UserId);
            Assert.False(string.IsNullOrEmpty(found.Name));
        }

        [Fact]
        public void SearchForAnUnknownUidFails()
        {
            GameSession.Ready();
            IPromise<IFriendData> search = Service<MultiplayerService>.Instance.ListenOnce<FriendFoundListener, IFriendData>();

            Service<MultiplayerService>.Instance.SendFriendFind("nobody-here");

            Assert.Equal(PromiseState.Rejected, GameSession.Settle(search));
        }

        [Fact]
        public void FriendLinkSendsAFriendRequestOnceThePlayersGameInfoHasCome()
        {
            GameSession.MenuUsable();
            string uid = GameSession.NewUser();

            // The system hands the running game a friend link, as following one does; the deep link
            // service keeps it until the player's game info comes, which the menu asks for once the
            // tutorial is done. A link to a part the game has no name for is passed over.
            foreach (UnityDeeplinks links in UnityEngine.Object.FindObjectsOfType<UnityDeeplinks>())
            {
                links.Launch("mirage://shop/1");
                links.Launch("mirage://friends/" + uid);
            }
            Service<MultiplayerService>.Instance.SendPlayerGameInfoRequest();
            Assert.True(Listed(uid, FriendListStatus.Pending));
        }

        [Fact]
        public void RequestedFriendIsListedAsPendingUntilCancelled()
        {
            GameSession.MenuUsable();
            var (uid, socket) = GameSession.NewOnlineUser();

            // The friends window's add pane: its search field finds the player, its add button sends the request.
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "MainMenuWindow/challengeButton")));
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "FriendsWindow/addFriendButton")));
            Assert.True(GameSession.RunUntil(() => GameSession.Type(GameSession.Windows + "FriendsWindow/addContent/inputField/prefab(Clone)/inputField", uid) && GameSession.Click(GameSession.Windows + "FriendsWindow/addContent/searchButton")));
            Assert.True(GameSession.RunUntil(() => GameSession.Find(GameSession.Windows + "FriendsWindow/addContent/friendVisualizer") != null));
            Assert.True(GameSession.Click(GameSession.Windows + "FriendsWindow/addContent/addButton"));
            Assert.True(Listed(uid, FriendListStatus.Pending));

            // Once the server has dropped the request (the next search is answered after it), the other player may ask in turn.
            Friends.CancelFriendRequest(uid);
            GameSession.Reply<FriendFoundListener, IFriendData>(service => service.SendFriendFind(uid));
            GameSession.Send(socket, 133, $"{{\"uid\":\"{Me}\"}}");
            Assert.True(Listed(uid, FriendListStatus.Request));
        }

        [Fact]
        public void AcceptedRequestMakesAFriendUntilUnfriended()
        {
            var (uid, socket) = NewFriend();

            GameSession.Send(socket, 137, $"{{\"uid\":\"{Me}\"}}");

            Assert.True(GameSession.RunUntil(() => Friends.Friends.All(f => f.UserId != uid)));
        }

        [Fact]
        public void DeclinedChallengeComesBackCancelled()
        {
            var (uid, socket) = NewFriend();
            IFriendChallengeData challenge = null;
            // The friends window's list is updated a few times: two more players ask to be friends.
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "MainMenuWindow/challengeButton")));
            for (int i = 0; i < 2; i++)
            {
                var asker = GameSession.NewOnlineUser();
                GameSession.Send(asker.Socket, 133, $"{{\"uid\":\"{Me}\"}}");
                Assert.True(Listed(asker.Uid, FriendListStatus.Request));
            }

            // One click on the friend's challenge button asks for the rules; the friend's device declines.
            IChallengeResponseData response = GameSession.Reply<ChallengeResponseListener, IChallengeResponseData>(s =>
            {
                challenge = Challenge(uid);
                GameSession.Send(socket, 141, $"{{\"token\":\"{challenge.Token}\",\"accept\":false}}");
            });

            Assert.Equal(Me, challenge.FriendUid);
            Assert.True(response?.Cancelled);
            Assert.Equal(uid, response.FriendUid);
            // The friend going offline afterwards calls off no challenge: the rules were asked for once.
            socket.Abort();
            Assert.True(GameSession.RunUntil(() => Friends.Friends.Single(f => f.UserId == uid).AvailabilityStatus != FriendAvaiabilityStatus.Available));
            Assert.False(GameSession.RunUntil(() => GameSession.Find(Popup)?.GetComponent<TMP_Text>().text == "The challenge was called off.", 2f));
        }

        [Fact]
        public void AcceptedChallengeIsPlayedToItsEndAfterTheFriendRecycles()
        {
            var (uid, socket) = NewFriend();
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "MainMenuWindow/challengeButton")));
            GameSession.Send(socket, 141, $"{{\"token\":\"{Challenge(uid).Token}\",\"accept\":true}}");

            // The challenger ends the first turn; on the friend's turn, the friend recycles a card, which only the friend's device knows, and ends the turn.
            IGameService game = GameSession.LocalTurn();
            Assert.True(GameSession.Click(GameSession.Windows + "GameplayWindow/doneButton"));
            Assert.True(GameSession.RunUntil(() => game.ActivePlayer != game.LocalPlayer && !game.GameResultQueue.IsPlaying));
            string match = $"\"matchId\":\"{game.CurrentMatchId}\"";
            GameSession.Send(socket, 84, $"{{{match},\"cardIndex\":0}}");
            GameSession.Send(socket, 81, $"{{{match}}}");
            Assert.True(GameSession.RunUntil(GameSession.DoneUsable));

            // The friend concedes: both players get the match's end.
            GameSession.Send(socket, 82, $"{{{match}}}");
            Assert.True(GameSession.RunUntil(() => Service<GameStateMachine>.Instance.CurrentState is MenuGameState || GameSession.TapToContinue("RewardDisplayWindow")));
            Assert.NotNull(Received(socket, "\"matchResults\":{"));
        }
    }
}
