/*
 * Declares how the player's owned cards are filled from the server's startup data, then looked up
 * by card id, listed whole or counted per kingdom.
 */
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// The cards the player owns.
    /// </summary>
    public interface ICardCollectionManager
    {
        void Initialize(ServerStartupData startupData);
        bool Contains(string cardId);
        CollectionCard GetCard(string cardId);
        CollectionCard[] GetAllCards();
        int CardsInKingdom(Kingdom kingdom);
    }
}
