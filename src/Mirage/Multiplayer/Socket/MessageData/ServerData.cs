/*
 * Plain classes that FullSerializer fills from server messages, plus a converter for lists of game
 * results. GameResultListConverter maps each entry's type string to a GameResult subclass found by
 * reflection. It reads the entry's values into the arguments of the first constructor that accepts
 * them and stores that constructor with its arguments; GameResultData.CreateInstance later invokes
 * it. Composite entries nest another list through the same converter. The Old-prefixed classes
 * keep a tile-based, two-player layout alongside the newer board and player-list layout.
 */
using FullSerializer;
using Pelsara.Framework.Utilities;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 0649 // Field never assigned warning
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class OldBoardData
    {
        public int width;
        public int height;
        public List<TileState> tiles;
    }

    /// <summary>
    /// Tiles are a list of strings and pieces are listed separately, unlike OldBoardData's
    /// TileState list.
    /// </summary>
    public class BoardData
    {
        public int width;
        public int height;
        public List<string> tiles;
        public List<PieceData> pieces;
    }

    public class CardData
    {
        public string id;
        public string tId;
        public int lvl;
        public int mc;
        public int str;
    }

    public class CardState
    {
        public string cardId;
        public string templateId;
    }
    
    public class EmoteData
    {
        public string emote;
    }

    public class GameResultData
    {
        public ConstructorInfo constructor;
        public object[] parameterValues;

        /// <summary>
        /// A missing value-type argument is stored as null, which reflection passes as a
        /// zero-initialized value.
        /// </summary>
        public GameResult CreateInstance()
        {
            return (GameResult)this.constructor.Invoke(this.parameterValues);
        }
    }

    /// <summary>
    /// The attribute routes both top-level lists and nested CompositeResult values through
    /// GameResultListConverter.
    /// </summary>
    [fsObject(Converter = typeof(GameResultListConverter))]
    public class GameResultListData : GameResultData
    {
        public List<GameResultData> gameResults = new List<GameResultData>();
    }

    public class GameResultListConverter : fsDirectConverter<GameResultListData>
    {
        /// <summary>
        /// Shared by all converter instances and built once by the first constructor call. When two
        /// classes declare the same string, the one found later replaces the earlier.
        /// </summary>
        private static Dictionary<string, Type> gameResultsPerType;

        public GameResultListConverter() : base()
        {
            if (GameResultListConverter.gameResultsPerType != null)
                return;

            GameResultListConverter.gameResultsPerType = new Dictionary<string, Type>();

            var gameResultAttributeType = typeof(GameResultTypeForSerializedTypeAttribute);
            var gameResultType = typeof(GameResult);

            // Scans every type in the runtime assembly. Only GameResult types that carry
            // GameResultTypeForSerializedTypeAttribute are registered, keyed by its ResultType.
            var types = ReflectionUtility.GetTypesInAssembly(ReflectionUtility.GetRuntimeAssembly());
            for (int i = 0; i < types.Length; i++)
            {
                if (!gameResultType.IsAssignableFrom(types[i]))
                    continue;

                var attribute = Attribute.GetCustomAttribute(types[i], gameResultAttributeType) as GameResultTypeForSerializedTypeAttribute;
                if (attribute == null)
                    continue;

                GameResultListConverter.gameResultsPerType[attribute.ResultType] = types[i];
            }
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns an empty list that DoDeserialize fills through its ref parameter.
            return new GameResultListData();
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GameResultListData gameResultList)
        {
            var result = fsResult.Success;
            // Expects a data array whose entries each hold a type string and a values object. Any
            // missing key stops the whole read, and entries already added stay in the list.
            result += CheckKey(data, "data", out var gameResults);
            if (result.Failed)
                return result;

            var iterator = gameResults.AsList;
            for (var i = 0; i < iterator.Count; i++)
            {
                result += CheckKey(iterator[i], "type", out var type);
                if (result.Failed)
                    return result;

                // Unregistered type strings fall back to UnknownResult, whose constructors are
                // then tried like any other.
                if (!GameResultListConverter.gameResultsPerType.TryGetValue(type.AsString, out var gameResultType))
                    gameResultType = typeof(UnknownResult);

                result += CheckKey(iterator[i], "values", out var values);
                if (result.Failed)
                    return result;

                var valuesAsDictionary = values.AsDictionary;

                // CompositeResult values carry their own gameResults list, which is read
                // recursively and added as one nested GameResultListData entry.
                if (type.AsString == "CompositeResult")
                {
                    GameResultListData returnResult = null;
                    result += DeserializeMember(valuesAsDictionary, "gameResults", out returnResult);
                    if (result.Failed)
                        return result;
                    gameResultList.gameResults.Add(returnResult);
                }
                else
                {
                    var constructors = gameResultType.GetConstructors();
                    // Constructors are tried in the order reflection returns them, and the first
                    // that parses wins. If none parses, the entry is dropped without an error.
                    for (int j = 0; j < constructors.Length; j++)
                    {
                        if (!TryParseToConstructorArguments(constructors[j], valuesAsDictionary, out var gameResultData))
                            continue;

                        gameResultList.gameResults.Add(gameResultData);
                        break;
                    }
                }
            }
            return result;
        }
        
        private bool TryParseToConstructorArguments(ConstructorInfo constructor, Dictionary<string, fsData> values, out GameResultData gameResultData)
        {
            gameResultData = null;

            var parameters = constructor.GetParameters().ToList();
            var returnResults = new Dictionary<string, object>();

            // Only keys that exactly match a parameter name are read, and extra keys are ignored.
            // A failed read rejects the constructor, but a constructor that matches no key is
            // still accepted, with every argument null.
            foreach (var valueKey in values.Keys)
            {
                var parameter = parameters.Find(p => p.Name == valueKey);
                if (parameter == null)
                    continue;

                object instance = null;
                // Value-type parameters start from a default instance, so the deserializer has a
                // non-null target.
                if (parameter.ParameterType.IsValueType)
                    instance = Activator.CreateInstance(parameter.ParameterType);

                var result = Serializer.TryDeserialize(values[valueKey], parameter.ParameterType, ref instance);
                try
                {
                    // Throws when the read failed or produced warnings; catching it turns either
                    // case into a rejection of this constructor.
                    result.AssertSuccessWithoutWarnings();
                }
                catch(Exception)
                {
                    return false;
                }

                returnResults[valueKey] = instance;
            }

            gameResultData = new GameResultData();
            gameResultData.constructor = constructor;
            gameResultData.parameterValues = new object[parameters.Count];

            // Arguments follow parameter order, and a parameter with no matching key gets null.
            // For (int amount, string id) with values {"amount":3}, parameterValues is [3, null].
            for(int i = 0; i < gameResultData.parameterValues.Length; i++)
            {
                var name = parameters[i].Name;
                returnResults.TryGetValue(name, out gameResultData.parameterValues[i]);
            }

            return true;
        }

        /// <summary>
        /// Only reading is implemented: nothing is added to serialized, and success is reported.
        /// </summary>
        protected override fsResult DoSerialize(GameResultListData model, Dictionary<string, fsData> serialized)
        {
            return fsResult.Success;
        }
    }
    
    public class MatchResultsData
    {
        public bool winner;
        public ReasonType reason;
        public ReceivedRewardsData rewards;
        public Dictionary<string, OldPlayerData> players;
        public int[] quests;
    }

    public class RewardData
    {
        public int spent;
        public int received;
        public int current;
        public bool hasAdUpgrade;
    }

    public class ChestRewardData
    {
        public Dictionary<string, int>[] contents;
        /// <summary>
        /// Starts as an empty array, so it is not null when a message has no visualIds.
        /// </summary>
        public string[] visualIds = new string[0];
        public bool[] hasAdUpgrades;
    }

    public class ReceivedRewardsData
    {
        /// <summary>
        /// Both maps start empty, so they can be enumerated even when a message omits them.
        /// </summary>
        public Dictionary<string, RewardData> resources = new Dictionary<string, RewardData>();
        public Dictionary<string, RewardData> cards = new Dictionary<string, RewardData>();
        public int rankReward;
        public bool hasBonusStar;
        public bool hasFirstWin;
        public int[] level;
        public ChestRewardData chests;
        public TrophyRewardData trophies;
    }
    
    public class OldMatchStateData {
        public string matchId;
        public string boardConfigId;
        public OldBoardData board;
        public PlayerState bottomPlayer;
        public PlayerState topPlayer;
        public string activePlayerUserid;
    }

    /// <summary>
    /// Holds a list of players, unlike OldMatchStateData's fixed bottom and top PlayerState plus an
    /// active player id.
    /// </summary>
    public class MatchStateData {
        public string matchId;
        public string boardConfigId;
        public BoardData board;
        public List<PlayerData> players;
    }
    
    public class OptionsData
    {
        public List<PlayOption> playOptions = new List<PlayOption>();
        public List<string> recycleOptions = new List<string>();
    }
    
    public class PieceData
    {
        public string id;
        public string tId;
        public string cId;
        public string pId;
        public int lvl;
        public int str;
        public string[] sts;
    }
    
    public class OldPlayerData
    {
        public Dictionary<string, int> deck;
        public int kingdom;
        public int rank;
        public int trophies;
    }

    public class PlayerData
    {
        public string uid;
        public string displayName;
        public int rank;
        public int trophies;
        public int maxMana;
        public int currentMana;
        public bool isCpu;
        public bool isActive;
        public bool isStarting;
        public List<CardData> cards;
    }

    public class PlayerState
    {
        public string uid;
        public string displayName;
        public List<CardState> cards;
        public int currentMana;
        public int maxMana;
        public int rank;
        public int trophies;
    }

    public class PlayOption
    {
        public string cardId;
        public List<TargetOption> tiles;
    }

    public class ShopItemData
    {
        public Dictionary<string, RewardData> resources = new Dictionary<string, RewardData>();
        public Dictionary<string, RewardData> cards = new Dictionary<string, RewardData>();
        public int[] level;
    }

    public class StoreItemData
    {
        public string[] products;
        public ReceivedRewardsData rewards;
    }

    public class TargetOption
    {
        public string tileId;
    }

    public class TileObjectState
    {
        public int tileObjectType;
        public string tileObjectId;
        public string templateId;
        public string controllerId;
        public int level;
        public int strength;
    }

    public class TileState
    {
        public int x;
        public int y;
        public string tileId;
        public TileObjectState tileObject;
    }

    public class TrophyRewardData
    {
        public int previous;
        public int dif;
        public int current;
    }

    public class UserLevelData
    {
        public int level;
        public int experience;
        public int baseHP;
        /// <summary>
        /// Reads a fixed layout of level, experience and baseHP, so a non-null array needs at least
        /// three elements. For example, [5, 120, 30] gives level 5, experience 120 and baseHP 30. A
        /// null array leaves all three at 0.
        /// </summary>
        public UserLevelData(int[] data)
        {
            if (data == null)
                return;

            this.level = data[0];
            this.experience = data[1];
            this.baseHP = data[2];
        }
    }
}
