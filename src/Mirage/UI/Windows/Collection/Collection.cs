/*
 * Dropdown option types for the collection screen. A base option adds a key string to TextMeshPro
 * dropdown option data. A serializable filter option carries a Kingdom, and a serializable sorting
 * option carries the CardElement to sort by, so each dropdown entry holds its own criterion.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class CollectionOption : TMP_Dropdown.OptionData
    {
        public string key;
    }

    [System.Serializable]
    public class FilterOption : CollectionOption
    {
        public Kingdom filter;
    }

    [System.Serializable]
    public class SortingOption : CollectionOption
    {
        public CardElement sortBy;
    }
}
