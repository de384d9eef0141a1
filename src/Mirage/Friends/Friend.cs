/*
 * Mutable friend record implementing IFriendData, created and updated in place by FriendsService.
 */
namespace Pelsara.Mirage.Friends {
	public class Friend : IFriendData {
		public string UserId { get; set; }
		public string Name { get; set; }
		public int Level { get; set; }
		public FriendAvaiabilityStatus AvailabilityStatus { get; set; }
		public FriendListStatus ListStatus { get; set; }
	}
}
