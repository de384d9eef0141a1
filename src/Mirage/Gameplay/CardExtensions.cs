/*
 * Sorts and filters card lists in place and returns the same list, so calls can be chained. Both
 * Sort overloads use CompareCardTemplates, which walks the requested keys in order and returns the
 * first non-zero comparison. Filter applies each filter in turn and removes the cards it matches.
 * Sorting by name looks up the localization service on each comparison.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Collection;

namespace Pelsara.Mirage.Gameplay
{
    public static class CardExtensions 
    {
        public static List<CardTemplate> Sort(this List<CardTemplate> list, params CardElement[] sortedOn) {                        
            list.Sort((CardTemplate c1, CardTemplate c2) => CompareCardTemplates(sortedOn, c1, c2));            
            return list;
        }

        public static List<CollectionCard> Sort(this List<CollectionCard> list, params CardElement[] sortedOn) {            
            list.Sort((CollectionCard c1, CollectionCard c2) => CompareCardTemplates(sortedOn, c1, c2));            
            return list;
        }

        public static List<CardTemplate> Filter(this List<CardTemplate> list, params Filter[] filters)
        {
            // A null filter array leaves the list untouched, and an empty one removes nothing.
            if (filters == null) return list;
            for(int i = 0; i < filters.Length; ++i) 
            {
                // RemoveAll runs at once, so the lambda reads i before the loop advances; a card
                // is dropped when that filter's Remove returns true for it.
                list.RemoveAll(c => filters[i].Remove(c));
            }

            return list;
        }

        /// <summary>
        /// With no keys the loop never runs, so every pair compares equal and the method returns 0.
        /// </summary>
        private static int CompareCardTemplates(CardElement[] sortedOn, IVisualizableAsCard c1, IVisualizableAsCard c2) {
            ILocalizationService localizationService = ServiceLocator.Service<ILocalizationService>.Instance;
            for(int i = 0; i < sortedOn.Length; ++i) {
                int result = 0;
                                
                switch(sortedOn[i]) {
                    case CardElement.Type:
                        // Groups cards alphabetically by their runtime class name.
                        result = c1.GetType().Name.CompareTo(c2.GetType().Name);
                    break;                    
                    case CardElement.Name:
                            // Both names come from the upper-cased key "<LocalizationKey>-name",
                            // so the order follows the localized text.
                            string cardTemplate1LocName = localizationService.GetString(string.Format("{0}-name", c1.LocalizationKey).ToUpper());
                            string cardTemplate2LocName = localizationService.GetString(string.Format("{0}-name", c2.LocalizationKey).ToUpper());
                            result = cardTemplate1LocName.CompareTo(cardTemplate2LocName);
                        break;                    
                    case CardElement.Cost:
                        result = c1.ManaCost.CompareTo(c2.ManaCost);
                        break;

                    // Speed sorts descending, and cards that are not units count as -1, after
                    // units with Movement 0 or more. For example, a unit with Movement 2 against a
                    // non-unit gives -1.CompareTo(2) = -1, so the unit comes first.
                    case CardElement.Speed:
                        IVisualizableAsUnitCard unit1 = (c1 as IVisualizableAsUnitCard);
                        IVisualizableAsUnitCard unit2 = (c2 as IVisualizableAsUnitCard);
                        int value1 = unit1 == null ? -1 : unit1.Movement;
                        int value2 = unit2 == null ? -1 : unit2.Movement;
                        result = value2.CompareTo(value1);
                            break;                    
                    // Power uses building Strength, also descending, and counts non-buildings as
                    // -1.
                    case CardElement.Power:
                        IVisualizableAsBuildingCard building1 = (c1 as IVisualizableAsBuildingCard);
                        IVisualizableAsBuildingCard building2 = (c2 as IVisualizableAsBuildingCard);
                        int powerValue1 = building1 == null ? -1 : building1.Strength;
                        int powerValue2 = building2 == null ? -1 : building2.Strength;
                        result = powerValue2.CompareTo(powerValue1);
                        break;

                    case CardElement.Level:
                        result = c1.Level.CompareTo(c2.Level);
                        break;
                }             

                if (result == 0 && i == sortedOn.Length - 1) {
                    // Ties on every key fall back to the card name, so equal keys still give a fixed order.
                    result = c1.CardName.CompareTo(c2.CardName);
                }

                if (result != 0) {
                    return result;
                }
            }
            return 0;
        }
    }
}
