/*
 * Shows a mana-cost histogram for one deck; Show fills the window from the deck and then opens it.
 * Display counts the deck's cards per mana cost into a dictionary and turns the counts into bar
 * data scaled against the largest count. The layout group then builds one ManaBarVisualizer per
 * cost.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.UI.Windows
{
  public class DeckInfoWindow : Window, IOnWindowInitialized
  {
    [SerializeField] private LayoutGroup manaLayoutGroup = null;
    [SerializeField] private Text titleText = null;
    
    [SerializeField] private GameObject manaBarPrefab = null;

    /// <summary>
    /// Lowest divisor for bar scaling, so a deck with few cards per cost doesn't draw full-height
    /// bars.
    /// </summary>
    private const float MIN_GRAPH_SIZE = 3f;

    private readonly ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
    
    private Dictionary<int, int> manaCardAmountDictionary;
    private List<ManaBarVisualizer.Data> manaBarData;
    
    public static void Show(DeckTemplate deckTemplate) 
    {
      ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

      DeckInfoWindow window = windowService.Reference.GetWindow<DeckInfoWindow>();
      
      window.Display(deckTemplate);
      window.Open();
    }
    
    public void OnWindowInitialized(Window window)
    {
      manaCardAmountDictionary = new Dictionary<int, int>();
      manaBarData = new List<ManaBarVisualizer.Data>();
    }

    private void UpdateCardAmountDictionary(DeckTemplate deckTemplate)
    {
      manaCardAmountDictionary.Clear();

      // Costs 0 to 9 get a bar even when empty. A card costing more than 9 adds its own key.
      for (int i = 0; i < 10; i++)
      {
        manaCardAmountDictionary.Add(i, 0);
      }

      for (int i = 0; i < deckTemplate.CardIds.Count; i++)
      {
        Configs.Cards.CardTemplate card = cardConfigManager.Reference.GetCardTemplate(deckTemplate.CardIds[i], 1);
        int count;
        // TryGetValue leaves count at 0 for a cost above 9 that has no key yet, so the first such
        // card starts at 1.
        manaCardAmountDictionary.TryGetValue(card.ManaCost, out count);
        manaCardAmountDictionary[card.ManaCost] = count + 1;
      }
    }

    private void UpdateManaBarSizes()
    {
      manaBarData.Clear();
      // Each bar is its count divided by the largest count, floored at MIN_GRAPH_SIZE. A largest
      // count of 2 gives a divisor of 3 and a bar of about 0.67, while a largest count of 6 gives
      // that cost a full bar. The ten preset keys keep the dictionary from being empty here.
      float max = manaCardAmountDictionary.Aggregate((l, r) => l.Value > r.Value ? l : r).Value;
      max = Mathf.Max(max, MIN_GRAPH_SIZE);
      foreach (var cost in manaCardAmountDictionary)
      {
        manaBarData.Add(new ManaBarVisualizer.Data(cost.Key, cost.Value, cost.Value / max));
      }
    }

    public void Display(DeckTemplate deckTemplate)
    {
      // The title shows at most the first 8 characters of the deck name.
      titleText.text = deckTemplate.Name.Substring(0, Mathf.Min(8, deckTemplate.Name.Length));
      UpdateCardAmountDictionary(deckTemplate);
      UpdateManaBarSizes();
      manaLayoutGroup.Populate<ManaBarVisualizer.Data, ManaBarVisualizer>(manaBarData, manaBarPrefab, null, true);
    }
  }
}
