/*
 * Reward bundle of chests by id, resource amounts by name and card strings.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;
    using UnityEngine;

    public class RewardConfigData
    {
        public Dictionary<string, ChestConfigData> chests;
        public Dictionary<string, int> resources;
        public string[] cards;

        /// <summary>
        /// A new instance starts with empty collections rather than null.
        /// </summary>
        public RewardConfigData()
        {
            chests = new Dictionary<string, ChestConfigData>();
            resources = new Dictionary<string, int>();
            cards = new string[0];
        }
    }
}
