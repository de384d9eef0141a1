using Pelsara.Mirage.Configs.Decks;

namespace Pelsara.Mirage.Client.Cards
{
    /// <summary>
    /// Marks a card of the player's collection.
    /// </summary>
    public interface ICollectionCard
    {
    }
}

namespace Pelsara.Mirage.UI.Visualizers
{
    /// <summary>
    /// Something shown with a card's name; the name's text is found by the localization key.
    /// </summary>
    public interface ICardName
    {
        string CardName { get; }
        string LocalizationKey { get; }
    }

    /// <summary>
    /// Something that belongs to a kingdom.
    /// </summary>
    public interface ICardKingdom
    {
        Kingdom Kingdom { get; }
    }

    /// <summary>
    /// Something that can be marked as new.
    /// </summary>
    public interface IIsNew
    {
        bool IsNew { get; }
    }
}

namespace Pelsara.Mirage.UI.CardVisualization
{
    /// <summary>
    /// A card display that can mark how its card differs from another.
    /// </summary>
    public interface IShowCardDifferences
    {
        void ShowDifferencesBetween(Pelsara.Mirage.UI.Visualizers.IVisualizableAsCard other);
    }
}
