using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Promises;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>Matchmaking and matches against the server's bot, through the client's game service.</summary>
    public class MatchTests
    {
        private static MultiplayerService Multiplayer => Service<MultiplayerService>.Instance;
        private const string Hud = GameSession.Windows + "GameplayWindow/";

        /// <summary>Sends through the client and gives the match's end as the client reads it, once the client is back at the menu.</summary>
        private static MatchEndData End(Action send)
        {
            MatchEndData result = null;
            IPromise<MatchEndData> end = Multiplayer.ListenOnce<MatchRewardListener, MatchEndData>().Then(data => { result = data; });
            send();
            Assert.Equal(PromiseState.Resolved, GameSession.Settle(end));
            Assert.True(GameSession.RunUntil(() => Service<GameStateMachine>.Instance.CurrentState is GameOverGameState));
            GameSession.AtMenu();
            return result;
        }

        [Fact]
        public void CancelledMatchmakingStartsNoMatch()
        {
            GameSession.MenuUsable();
            Service<GameDataService>.Instance.GameType = GameType.Ranked;
            Action stopWaiting;
            IPromise<MatchStartData> start = Multiplayer.ListenOnce<MatchStartListener, MatchStartData>(out stopWaiting);

            Assert.True(GameSession.Reply<ReceiveMatchmakingStartedListener, bool>(service => service.SendStartMatchmaking()));
            Assert.True(GameSession.Reply<ReceiveMatchmakingCancelledListener, bool>(service => service.SendCancelMatchmaking()));

            // The server's search takes a second; nothing may start after the cancel.
            GameSession.RunUntil(() => start.CurState != PromiseState.Pending, 2f);
            stopWaiting();
            Assert.Equal(PromiseState.Pending, start.CurState);
        }

        [Fact]
        public void PlayedUnitLeavesTheHandStandsOnItsTileTheTurnComesBackAndForfeitLoses()
        {
            IGameService game = GameSession.NewMatch();
            Player player = game.LocalPlayer;
            // The arena shows a tile on each square; each base shows its strength.
            Assert.Equal(game.GameBoard.Count, UnityEngine.Object.FindObjectsOfType<TileVisuals>().Length);
            Base local = Enumerable.Range(0, game.GameBoard.Count).Select(i => game.GameBoard[i].TileObject).OfType<Base>().Single(b => b.Controller == player);
            Assert.Equal(local.Strength.ToString(), GameSession.Find("Board/localBase/label")?.GetComponent<TMP_Text>().text);
            Assert.NotNull(GameSession.Find("Board/remoteBase/label"));

            Card card = GameSession.PlayableUnit(game, unit => true);
            Tile tile = game.Options.GetPlayOptions(card).Targets.First();
            int mana = player.CurrentMana;

            // The player drags the card from the hand onto a tile it may be played on.
            Assert.True(GameSession.DragOnto(card, tile));
            // The results of the play go through the game's result queue, frame by frame.
            Assert.True(GameSession.RunUntil(() => !player.Hand.Contains(card)));
            Assert.Equal(mana - card.ManaCost, player.CurrentMana);
            // The unit stands on the tile it was played onto.
            Vector3 square = Service<IGrid>.Instance.CoordinatesToWorldPosition(tile.Coordinates);
            Assert.True(GameSession.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UnitVisuals>().Any(unit => unit.WorldPosition == square)));

            var turns = new List<Player>();
            game.GameResultQueue.AddResultListener<TurnStarted>(result => turns.Add(result.Player));
            // The gameplay window's done button ends the turn once the play's results have shown.
            Assert.True(GameSession.RunUntil(GameSession.DoneUsable));
            Assert.True(GameSession.Click(Hud + "doneButton"));
            Assert.True(GameSession.RunUntil(() => turns.Count == 2));
            Assert.Equal(new[] { game.RemotePlayer, player }, turns);

            Assert.False(End(() => game.ForfeitGame()).DidWin);
        }

        /// <summary>Plays the local turns as the player does until the match ends: each card it can play (a spell at the bot's base, else on the front row), then the done button.</summary>
        private static void PlayToTheEnd(IGameService game)
        {
            Func<bool> ended = () => !(Service<GameStateMachine>.Instance.CurrentState is GameplayState);
            Func<string> remoteBase = () => GameSession.Find("Board/remoteBase/label").GetComponent<TMP_Text>().text;
            while (GameSession.RunUntil(() => ended() || GameSession.DoneUsable(), 60f) && !ended())
            {
                Card card = game.LocalPlayer.Hand.FirstOrDefault(c => game.Options.CanPlayCard(c));
                if (card == null)
                {
                    GameSession.Click(Hud + "doneButton");
                    continue;
                }
                List<Tile> targets = game.Options.GetPlayOptions(card).Targets;
                Tile tile = targets.FirstOrDefault(t => t.Base != null) ?? targets.OrderBy(t => t.Coordinates.y).Last();
                string strength = remoteBase();
                // Dragged from the hand onto the tile, as the player plays it.
                Assert.True(GameSession.DragOnto(card, tile));
                Assert.True(GameSession.RunUntil(() => ended() || !game.LocalPlayer.Hand.Contains(card)));
                // A spell's damage shows on the base's label at once (every spell of the seed deals some).
                Assert.True(!(card is SpellCard) || tile.Base == null || GameSession.RunUntil(() => ended() || remoteBase() != strength, 2f));
            }
        }

        [Fact]
        public void RankedWinByPlayBringsTrophies()
        {
            IGameService game = GameSession.NewMatch();
            UserData user = Service<UserDataService>.Instance.UserData;
            // From no trophies (the client's cheat), so that the win reaches no new rank and its rank rewards.
            GameSession.Reply<ReceiveResourcesListener, UserDataUpdate>(service => service.SendCheatMessage(new MessageSendResetTrophies()));
            int trophies = user.TrophyCount, gold = Service<IResourceService>.Instance.GetAmount("soft");

            MatchEndData end = End(() => PlayToTheEnd(game));
            Assert.True(end.DidWin);
            Assert.True(user.TrophyCount > trophies);
            // The ranked win's gold shows as the ranked-win reward, not as a gold reward of its own.
            Assert.Equal(Service<IResourceService>.Instance.GetAmount("soft") - gold, end.UserDataUpdate.Rewards.OfType<RankedWinReward>().Single().Amount);
            Assert.DoesNotContain(end.UserDataUpdate.Rewards, r => r.GetType() == typeof(ResourceReward));
        }

        [Fact]
        public void WinPastARanksTrophiesShowsTheNewRank()
        {
            IGameService game = GameSession.NewMatch();
            // 40 trophies: rank 5 of the seed; the win's 20 reach rank 4's 50.
            GameSession.Reply<ReceiveResourcesListener, UserDataUpdate>(service => service.SendCheatMessage(new MessageSendResetTrophies()));
            GameSession.Reply<ReceiveResourcesListener, UserDataUpdate>(service => service.SendCheatMessage(new MessageSendGetTrophies(40)));
            Multiplayer.SendCheatMessage(new MessageSendWinGame(game.CurrentMatchId));
            string rank = GameSession.Windows + "RewardDisplayWindow/RankRewardGUI/rankText";
            Assert.True(GameSession.RunUntil(() => GameSession.Find(rank) != null || GameSession.TapToContinue("RewardDisplayWindow")));

            // The rank screen's gain animation tells it when to show the new rank.
            Assert.True(GameSession.RunUntil(() => GameSession.Find(rank).GetComponent<TMP_Text>().text == "4"));
            GameSession.AtMenu();
            // The menu's rank display follows.
            Assert.True(GameSession.RunUntil(() => GameSession.Find(GameSession.Windows + "MainMenuWindow/smallRankDisplay/rankDisplay")?.GetComponent<TMP_Text>().text == "4"));
        }

        [Fact]
        public void WatchedAdDoublesTheRankedWinsGold()
        {
            IGameService game = GameSession.NewMatch();
            MatchEndData end = null;
            Multiplayer.ListenOnce<MatchRewardListener, MatchEndData>().Then(data => { end = data; });
            Multiplayer.SendCheatMessage(new MessageSendWinGame(game.CurrentMatchId));
            const string Rewards = GameSession.Windows + "RewardDisplayWindow/";
            Assert.True(GameSession.RunUntil(() => GameSession.Find(Rewards + "RankedWinRewardGUI") != null || GameSession.TapToContinue("RewardDisplayWindow")));

            // Once the ranked win's coins have dropped, its ad button offers the coin boost; the popup's button plays the video.
            Assert.True(GameSession.RunUntil(() => GameSession.Click(Rewards + "upgradeButton/prefab(Clone)/button")));
            int gold = Service<IResourceService>.Instance.GetAmount("soft");
            Assert.True(GameSession.ConfirmPopup());

            // The server grants the boost once the watch is reported.
            Assert.True(GameSession.RunUntil(() => Service<IResourceService>.Instance.GetAmount("soft") > gold));
            Assert.Equal(gold + end.UserDataUpdate.Rewards.OfType<RankedWinReward>().Single().Amount, Service<IResourceService>.Instance.GetAmount("soft"));
            GameSession.AtMenu();
        }

        [Fact]
        public void RankedMatchFromTheMenuEndsBackAtTheMenu()
        {
            GameSession.MenuUsable();
            // The menu's ranked button searches through the matchmaking window.
            Assert.True(GameSession.Click(GameSession.Windows + "MainMenuWindow/rankedButton"));
            IGameService game = GameSession.LocalTurn();

            End(() => Multiplayer.SendCheatMessage(new MessageSendWinGame(game.CurrentMatchId)));

            // Back at the menu, no search starts again by itself.
            GameSession.RunUntil(() => false, 3f);
            Assert.IsType<MenuGameState>(Service<GameStateMachine>.Instance.CurrentState);
        }

        [Fact]
        public void PlayedUnitAdvancesAtTheStartOfItsSidesNextTurn()
        {
            IGameService game = GameSession.NewMatch();
            Card card = GameSession.PlayableUnit(game, unit => unit.Movement == 1);
            // A unit that moves one tile, on the back row where nothing stands two tiles ahead (the bot's unit there could step into its way).
            Func<Tile, int, bool> clear = (t, ahead) => game.GameBoard.GetTile(new IntVector2(t.Coordinates.x, t.Coordinates.y + ahead))?.TileObject == null;
            Tile back = game.Options.GetPlayOptions(card).Targets.First(t => t.Coordinates.y == 0 && clear(t, 1) && clear(t, 2));
            Assert.Equal(PromiseState.Resolved, GameSession.Settle(game.PlayCard(card, back)));
            Assert.True(GameSession.RunUntil(() => back.Unit != null));
            Unit unit = back.Unit;

            GameSession.EndTurn();

            Assert.Null(back.TileObject);
            Assert.Equal(back.Coordinates.y + 1, unit.LastTile.Coordinates.y);
            Assert.Same(unit, unit.LastTile.Unit);
        }

        [Fact]
        public void WonCampaignStageIsCompleted()
        {
            GameSession.AtMenu();
            CampaignService campaign = Service<CampaignService>.Instance;
            CampaignStage stage = campaign.GetStageByID("chapter-1-1");

            campaign.PlayStage(stage);
            IGameService game = GameSession.LocalTurn();

            Assert.True(game.IsSinglePlayer);
            Assert.True(End(() => Multiplayer.SendCheatMessage(new MessageSendWinGame(game.CurrentMatchId))).DidWin);
            Assert.Equal(Progress.Completed, stage.Progress);
        }

        [Fact]
        public void RecycledCardIsReplacedByADrawnOne()
        {
            IGameService game = GameSession.InMatch();
            // One recycle a turn: a turn that has had it offers none.
            game = game.Options.HasRecycleOptions ? game : GameSession.NewMatch();
            Card card = game.LocalPlayer.Hand.First(c => game.Options.CanRecycleCard(c));
            int handSize = game.LocalPlayer.Hand.Count;
            var results = new List<GameResult>();
            game.GameResultQueue.AddResultListener<CardRecycled>(results.Add);
            game.GameResultQueue.AddResultListener<CardDrawn>(results.Add);
            var played = new List<bool>();
            Action<CardVisuals, bool> dragEnded = (visuals, onField) => played.Add(onField);
            CardDragPointer pointer = Service<PlayerCardVisualsController>.Instance.CardDragPointer;
            pointer.OnCardDragEnd += dragEnded;

            // The player drags the card from the hand onto the bin, which shows once the card is picked up;
            // the bin shows the recycle through the result queue, as the hand shows the draw.
            Assert.True(GameSession.Drag(GameSession.InHand(card), Hud + "playerCards/binController/dropbox"));
            Assert.True(GameSession.RunUntil(() => results.Count == 2));
            // The drag ends as not played: the card went to the bin, not onto the field.
            pointer.OnCardDragEnd -= dragEnded;
            Assert.Equal(new[] { false }, played);
            Assert.Same(card, Assert.IsType<CardRecycled>(results[0]).Card);
            Assert.Same(game.LocalPlayer, Assert.IsType<CardDrawn>(results[1]).Card.Owner);
            Assert.DoesNotContain(card, game.LocalPlayer.Hand);
            Assert.Equal(handSize, game.LocalPlayer.Hand.Count);
        }

        [Fact]
        public void CardCostingMoreThanTheManaLeftIsRefusedOnTheField()
        {
            IGameService game = GameSession.InMatch();
            Player player = game.LocalPlayer;
            Card card;
            // Affordable cards spend the turn's mana (through the game service) until one in hand costs more than is left.
            while ((card = player.Hand.FirstOrDefault(c => c.ManaCost > player.CurrentMana)) == null)
            {
                Card spent = player.Hand.First(c => game.Options.CanPlayCard(c));
                GameSession.Settle(game.PlayCard(spent, game.Options.GetPlayOptions(spent).Targets.FirstOrDefault()));
                Assert.True(GameSession.RunUntil(() => !player.Hand.Contains(spent) && !game.GameResultQueue.IsPlaying));
            }
            int mana = player.CurrentMana;

            Assert.True(GameSession.Drag(GameSession.InHand(card), Hud + "playerCards/cardDragPointer/fieldDropBox"));

            // The field's own check tells of the mana and puts the card back in the hand.
            Assert.True(GameSession.RunUntil(() => GameSession.Find(Hud + "messages/text")?.GetComponent<Text>().text.Length > 0));
            Assert.True(GameSession.RunUntil(() => GameSession.InHand(card) != null));
            Assert.Contains(card, player.Hand);
            Assert.Equal(mana, player.CurrentMana);
        }

        [Fact]
        public void UnitDroppedOnATileItMayNotStandOnStaysInTheHand()
        {
            IGameService game = GameSession.InMatch();
            Player player = game.LocalPlayer;
            Card card = GameSession.PlayableUnit(game, unit => true);
            // An empty square on the bot's side: the field takes the drop, and the play is refused there.
            Tile tile = Enumerable.Range(0, game.GameBoard.Count).Select(i => game.GameBoard[i]).First(t => t.TileObject == null && !game.Options.GetPlayOptions(card).Targets.Contains(t));
            int mana = player.CurrentMana;

            Assert.True(GameSession.DragOnto(card, tile));

            // The field tells why; the card goes back to the hand and stays there, in the hand's visuals too.
            string refused = Service<ILocalizationService>.Instance.GetString("invalid-placement-territory").ToUpper();
            Assert.True(GameSession.RunUntil(() => GameSession.Find(Hud + "messages/text")?.GetComponent<Text>().text == refused));
            GameSession.RunUntil(() => false, 1f);
            Assert.Contains(card, player.Hand);
            Assert.Equal(mana, player.CurrentMana);
            Assert.NotNull(GameSession.InHand(card));
        }

        [Fact]
        public void ResumeAnswersWithTheMatchState()
        {
            IGameService game = GameSession.InMatch();

            MatchStartData resumed = GameSession.Reply<MatchResumeListener, MatchStartData>(service => service.SendResume(game.CurrentMatchId));

            Assert.Equal(game.CurrentMatchId, resumed?.MatchState.MatchID);
            Assert.Equal(game.LocalPlayer.Id, resumed.MatchState.LocalPlayer.Id);
            Assert.Equal(game.RemotePlayer.Id, resumed.MatchState.RemotePlayer.Id);
        }

        [Fact]
        public void EmoteIsAnsweredWithTheSameEmote()
        {
            IGameService game = GameSession.InMatch();
            // The emote bar sends the item's name; the server's bot answers with the same emote.
            EmoteVisualsDataItem emote = Enum<EmoteVisualsDataItem>.Values.First();

            Assert.Same(emote, GameSession.Reply<ReceiveEmoteListener, EmoteVisualsDataItem>(service => service.SendEmote(game.CurrentMatchId, emote.name)));
        }
    }
}
