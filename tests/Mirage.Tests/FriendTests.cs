using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Promises;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>The friend search and request, as the friends window makes them.</summary>
    public class FriendTests
    {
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
        public void RequestedFriendIsListedAsPending()
        {
            GameSession.Ready();
            string uid = GameSession.NewUser();
            IFriendData found = GameSession.Reply<FriendFoundListener, IFriendData>(service => service.SendFriendFind(uid));
            FriendsService friends = Service<FriendsService>.Instance;

            // The add button sends the request and lists the player at once; the reply sets the status.
            Service<MultiplayerService>.Instance.SendFriendRequest(found.UserId);
            friends.AddFriend(found);

            Assert.True(GameSession.RunUntil(() => friends.Friends.Any(f => f.UserId == uid && f.ListStatus == FriendListStatus.Pending)));
        }
    }
}
