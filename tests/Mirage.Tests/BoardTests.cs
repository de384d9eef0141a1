using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using TMPro;
using UnityEngine;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>The match on the board: the arena's content as the match loads it, and what is played onto it.</summary>
    public class BoardTests
    {
        [Fact]
        public void BoardShowsTilesBasesAndThePlayedUnit()
        {
            IGameService game = GameSession.NewMatch();
            // A tile shows on each square; each base shows its strength.
            Assert.Equal(game.GameBoard.Count, Object.FindObjectsOfType<TileVisuals>().Length);
            Base local = Enumerable.Range(0, game.GameBoard.Count).Select(i => game.GameBoard[i].TileObject).OfType<Base>().Single(b => b.Controller.GetPlayerType() == PlayerType.LocalPlayer);
            Assert.Equal(local.Strength.ToString(), GameSession.Find("Board/localBase/label")?.GetComponent<TMP_Text>().text);
            Assert.NotNull(GameSession.Find("Board/remoteBase/label"));

            Card card = GameSession.PlayableUnit(game, unit => true);
            Tile tile = game.Options.GetPlayOptions(card).Targets.First();
            Assert.True(GameSession.DragOnto(card, tile));

            // The unit stands on the tile it was played onto.
            Vector3 square = Service<IGrid>.Instance.CoordinatesToWorldPosition(tile.Coordinates);
            Assert.True(GameSession.RunUntil(() => Object.FindObjectsOfType<UnitVisuals>().Any(unit => unit.WorldPosition == square)));
        }

        [Fact]
        public void BoardGoesWhenItsMatchEnds()
        {
            GameSession.InMatch();
            Assert.NotNull(GameSession.Find("Board"));

            // The splash loaded a scene of the arena's build index too: the arena's own content still goes.
            GameSession.AtMenu();
            Assert.True(GameSession.RunUntil(() => GameSession.Find("Board") == null));
        }
    }
}
