/*
 * Base for cards in a match, registered by id through ClientModel and holding template, owner and
 * level. CreateInstance is the factory: it resolves the owner from the registry and the template
 * from the config service, then switches on the template's CardType to build the matching
 * subclass. Play queries delegate to the game service's Options, and the highlight flag is plain
 * local state for display.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.Client.Cards
{
    public abstract class Card : ClientModel<Card>, ITriggerable, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        protected ServiceLocator.ServiceReference<ICardConfigManager> cardConfigManager;

        protected int level;
        protected Player owner;


        private CardTemplate cardTemplate;
        private ServiceLocator.ServiceReference<IGameService> gameService;
        private bool isHighlightActive = false;

        public Card(string id, CardTemplate cardTemplate, Player owner, int level) : base(id)
        {
            this.cardTemplate = cardTemplate;
            this.level = level;
            this.owner = owner;
        }

        public abstract CardType CardType { get; }

        public int Level => level;

        public Player Owner => owner;

        public string CardId => cardTemplate.Id;

        public string LocalizationKey => cardTemplate.LocalizationKey;

        public CardVisualsDataItem Visuals => cardTemplate.Visuals;

        public string TemplateID => cardTemplate.Id;
        public string CardName => cardTemplate.CardName;

        public int ManaCost => cardTemplate.GetManaCost(level);

        public Rarity Rarity => cardTemplate.Rarity;
        public Kingdom Kingdom => cardTemplate.Kingdom;

        public Ability Ability => cardTemplate.GetAbility(level);
        
        public static Card CreateInstance(string id, string templateId, string ownerId, int level)
        {
            // Owner is null when ownerId is empty or not registered.
            Player player = ClientModel<Player>.FromId(ownerId);
            // The templateId must resolve, or reading CardType on the null result throws.
            CardTemplate cardTemplateObj = ServiceLocator.Service<ICardConfigManager>.Instance.GetCardTemplate(templateId);
            switch (cardTemplateObj.CardType)
            {
                case CardType.Unit:
                    // The switch follows the template's own CardType, so each as cast targets the
                    // type the template reports.
                    return new UnitCard(id, cardTemplateObj as UnitCardTemplate, player, level);
                case CardType.Hero:
                    return new HeroCard(id, cardTemplateObj as HeroCardTemplate, player, level);
                case CardType.Spell:
                    return new SpellCard(id, cardTemplateObj as SpellCardTemplate, player, level);
                case CardType.Building:
                    return new BuildingCard(id, cardTemplateObj as BuildingCardTemplate, player, level);
            }

            // Any other card type produces no card.
            return null;

        }

        public bool NeedsTarget()
        {
            PlayOptions playOptions = gameService.Reference.Options.GetPlayOptions(this);
            // Missing play options count as needing a target; otherwise a target is needed only
            // when at least one target is listed.
            return playOptions == null || playOptions.Targets.Count > 0;
        }

        public bool CanBePlayedAt(Tile target)
        {
            // Unlike IsCardPlayable, this and NeedsTarget read Options without a null check, so
            // Options must already be set.
            return gameService.Reference.Options.CanPlayCardAt(this, target);
        }

        /// <summary>
        /// Reads the ability at any level, whereas the Ability property uses the card's own level.
        /// </summary>
        public Ability GetAbility(int level)
        {

            return cardTemplate.GetAbility(level);
        }

        public void SetHighlightActive(bool activate)
        {
            isHighlightActive = activate;
        }

        public bool IsHighlightActive()
        {
            return isHighlightActive;
        }

        public bool IsCardPlayable()
        {
            // Returns false while the game service has no Options yet.
            return gameService.Reference.Options != null && gameService.Reference.Options.CanPlayCard(this);
        }
    }
}
