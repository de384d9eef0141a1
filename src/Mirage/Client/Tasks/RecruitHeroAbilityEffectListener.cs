/*
 * Shows a hero recruiting a new card. The result carries a JSON description of a card template,
 * which is built from an existing template plus numbers from the JSON. The template is registered
 * with the card config manager and displayed as a card that rises above the source tile. The card
 * then flies to the local player's bin, or off toward a fixed UI point for the other player.
 * OnResultActivated parses and registers synchronously before ShowEffect runs as a routine. Each
 * exit routine releases the card visuals, and onFinished runs only after that.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Obbetro;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class RecruitHeroAbilityEffectListener : GenericEffectListener
    {
        /// <summary>
        /// Service lookups: card templates for lookup and registration, the grid for tile-to-UI
        /// conversion, and the player's card bin controller.
        /// </summary>
        private ServiceReference<ICardConfigManager> cardConfigManager;
        private ServiceReference<IGrid> grid;
        private ServiceReference<PlayerCardVisualsController> playerCardVisuals;

        [SerializeField]
        private float animationToShowTime = 0.5f;
        /// <summary>
        /// How long the raised card stays on screen before its exit animation begins. This wait
        /// also covers the 0.4s rise.
        /// </summary>
        [SerializeField]        
        private float showCardDuration = 1f;
        [SerializeField]
        private float ownCardToDeckTime = 1f;
        [SerializeField]
        private float enemyCardToDeckTime = 0.5f;
        [SerializeField]
        private float deckToFinishTime = 0.2f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // An empty or null GenericValue means there is nothing to recruit, so the method
            // finishes without parsing.
            if (string.IsNullOrEmpty(gameResult.GenericValue))
            {
                onFinished();
                return;
            }

            JSONObject cardTemplateData = JSONObject.Create(gameResult.GenericValue);
            // The JSON number field is truncated to int and cast to CardType.
            CardType type = (CardType)((int)cardTemplateData["cardType"].n);
            CardTemplate template;
            switch (type)
            {
                // The default label shares the Unit branch, so every type other than Hero gets a
                // unit template.
                case CardType.Unit:
                default:
                    template = GenerateUnitCardTemplate(cardTemplateData);
                    break;
                case CardType.Hero:
                    template = GenerateHeroCardTemplate(cardTemplateData);
                    break;
            }

            // The template is registered before its visuals are requested and before the animation
            // starts.
            cardConfigManager.Reference.AddCardTemplate(template);

            CardVisuals visuals = visualsManager.Reference.GetCardVisuals(template, CardVisuals.Size.Small);

            Routine.Start(ShowEffect(gameResult, visuals, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, CardVisuals visuals, Action onFinished)
        {
            // UI position of the source tile. It is used both as the card's appear point and as
            // the base of its rise.
            Vector3 uiPosition = grid.Reference.CoordinatesToUIPosition(gameResult.SourceTile.Coordinates);

            TriggerHeroAbilityAnimation(gameResult.SourceTile);

            yield return new WaitForSeconds(animationToShowTime);

            visuals.ShowAt(
                windowService.Reference.RectTransform,
                uiPosition);

            // Not awaited. The card rises 200 UI units and grows to the Big size at 0.8 scale with
            // an OutBack ease, while the wait below runs.
            visuals
                .AnimateTo(
                    .4f,
                    null,
                    uiPosition + Vector3.up * 200,
                    Vector3.one * .8f,
                    true,
                    CardVisuals.Size.Big,
                    1f,
                    Ease.OutBack,
                    false);

            yield return new WaitForSeconds(showCardDuration);

            // Only the local player's card goes to the bin; any other player type uses the remote
            // exit.
            if (gameResult.Player.GetPlayerType() == Configs.Players.PlayerType.Local)
            {
                yield return LocalPlayerCardExit(visuals);
            }
            else
            {
                yield return RemotePlayerCardExit(visuals);
            }
            
            onFinished();
        }

        private IEnumerator LocalPlayerCardExit(CardVisuals visuals)
        {
            // The bin is told to take a card before the card flies to its anchor. A 0.01s wait
            // follows before the flight starts.
            playerCardVisuals.Reference.BinController.InsertCard();

            yield return new WaitForSeconds(.01f);

            // Flies to the bin's CardAnchor at 0.7 scale. The routine waits for completion, then
            // deckToFinishTime, before releasing the visuals.
            yield return visuals
                .AnimateTo(
                    ownCardToDeckTime,
                    playerCardVisuals.Reference.BinController.CardAnchor,
                    null,
                    Vector3.one * .7f,
                    false,
                    CardVisuals.Size.None,
                    -1f,
                    Ease.OutExpo,
                    false)
                .WaitForCompletion();

            yield return new WaitForSeconds(deckToFinishTime);
            visualsManager.Reference.ReleaseCardVisuals(visuals);
        }

        private IEnumerator RemotePlayerCardExit(CardVisuals visuals)
        {
            // The opponent's card flies to the fixed UI point (-600, 1300) and shrinks to 0.4
            // scale with an InQuad ease, then is released.
            yield return visuals
                .AnimateTo(
                    enemyCardToDeckTime,
                    null,
                    new Vector3(-600f, 1300f),
                    Vector3.one * .4f,
                    true,
                    CardVisuals.Size.None,
                    -1f,
                    Ease.InQuad,
                    false)
                .WaitForCompletion();

            visualsManager.Reference.ReleaseCardVisuals(visuals);
        }

        /// <summary>
        /// Builds a non-playable unit template. Name, rarity, kingdom, unit types and visuals are
        /// copied from the template named by originalTemplateId at level 1. The id, mana cost,
        /// movement and strength come from the JSON. If the lookup is not a UnitCardTemplate, the
        /// as cast gives null and the first property read throws.
        /// </summary>
        private UnitCardTemplate GenerateUnitCardTemplate(JSONObject cardTemplateData)
        {
            UnitCardTemplate originalTemplate = cardConfigManager.Reference.GetCardTemplate(cardTemplateData["originalTemplateId"].str, 1) as UnitCardTemplate;
            
            string id = cardTemplateData["templateId"].str;
            bool playable = false;
            string cardName = originalTemplate.CardName;
            Rarity rarity = originalTemplate.Rarity;
            Kingdom kingdom = originalTemplate.Kingdom;
            System.Collections.Generic.List<UnitType> unitTypes = originalTemplate.UnitTypes;
            int manaCost = (int)cardTemplateData["manaCost"].n;
            int movement = (int)cardTemplateData["movement"].n;
            UnitCardTemplate template;
            System.Collections.Generic.List<CardLevel> levels = new System.Collections.Generic.List<CardLevel>();
            // The single level gets an ability only when the JSON has an "ability" field. That
            // ability uses the original template's Id, the JSON level, the truncated trigger type
            // and the raw config object.
            levels.Add(new UnitLevel(
                    cardTemplateData.HasField("ability") ? new Ability(originalTemplate.Id, (int)cardTemplateData["level"].n, (Configs.AbilityTriggers.AbilityTriggerType)((int)cardTemplateData["ability"]["type"].n), cardTemplateData["ability"]["config"]) : null
                    , (int)cardTemplateData["strength"].n
                ));
            // originalTemplateId is passed again as the final argument, alongside the copied
            // visuals.
            template = new UnitCardTemplate(id, playable, cardName, rarity, kingdom, unitTypes, manaCost, movement, levels, originalTemplate.Visuals, cardTemplateData["originalTemplateId"].str);
            return template;
        }

        /// <summary>
        /// Mirrors GenerateUnitCardTemplate field for field, but builds a HeroCardTemplate with a
        /// HeroLevel and casts the original to HeroCardTemplate.
        /// </summary>
        private HeroCardTemplate GenerateHeroCardTemplate(JSONObject cardTemplateData)
        {
            HeroCardTemplate originalTemplate = cardConfigManager.Reference.GetCardTemplate(cardTemplateData["originalTemplateId"].str, 1) as HeroCardTemplate;
            
            string id = cardTemplateData["templateId"].str;
            bool playable = false;
            string cardName = originalTemplate.CardName;
            Rarity rarity = originalTemplate.Rarity;
            Kingdom kingdom = originalTemplate.Kingdom;
            System.Collections.Generic.List<UnitType> unitTypes = originalTemplate.UnitTypes;
            int manaCost = (int)cardTemplateData["manaCost"].n;
            int movement = (int)cardTemplateData["movement"].n;
            HeroCardTemplate template;
            System.Collections.Generic.List<CardLevel> levels = new System.Collections.Generic.List<CardLevel>();
            levels.Add(new HeroLevel(
                    cardTemplateData.HasField("ability") ? new Ability(originalTemplate.Id, (int)cardTemplateData["level"].n, (Configs.AbilityTriggers.AbilityTriggerType)((int)cardTemplateData["ability"]["type"].n), cardTemplateData["ability"]["config"]) : null
                    , (int)cardTemplateData["strength"].n
                ));
            template = new HeroCardTemplate(id, playable, cardName, rarity, kingdom, unitTypes, manaCost, movement, levels, originalTemplate.Visuals, cardTemplateData["originalTemplateId"].str);
            return template;
        }
    }

}
