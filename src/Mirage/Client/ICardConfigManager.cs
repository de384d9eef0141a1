using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// The card templates the server sent at startup.
    /// </summary>
    public interface ICardConfigManager
    {
        void Initialize(ServerStartupData startupData);
        void AddCardTemplate(CardTemplate cardTemplate);
        CardTemplate GetCardTemplate(string templateId, int level = 1);
        List<CardTemplate> GetAllCardTemplates();
    }
}
