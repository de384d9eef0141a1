namespace Pelsara.Mirage.Account
{
	/// <summary>
	/// One account the player may pick when a sign-in service is linked to several.
	/// </summary>
	public interface IAccountData
	{
		string UserId { get; }
		int Level { get; }
		int Rank { get; }
		int Cards { get; }
		int Gold { get; }
		int Gems { get; }
		int FusionStones { get; }
	}
}
