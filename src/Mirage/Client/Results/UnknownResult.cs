/*
 * An empty result type that holds no data of its own.
 */
namespace Pelsara.Mirage.Client.Results
{
    public class UnknownResult : GameResult
    {
        public UnknownResult()
        {
        }
    }
}
