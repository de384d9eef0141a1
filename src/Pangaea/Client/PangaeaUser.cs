namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// The signed-in backend user and the access token its requests and socket login carry.
    /// </summary>
    public class PangaeaUser
    {
        public string uid;
        public string token;
    }
}
