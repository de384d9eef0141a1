namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// This class is used to dlibrately wait before calling the next result (for clarity, asethetics, etc).
    /// </summary>
    [GameResultTypeForSerializedType("WaitResult")]
    public class Wait : GameResult
    {
        private string context;

        /// <summary>
        /// The context string picks the wait length in the wait task; unknown contexts wait zero
        /// seconds.
        /// </summary>
        public Wait(string context)
        {
            this.context = context;
        }

        public string Context { get { return context;   } }
    }
}
