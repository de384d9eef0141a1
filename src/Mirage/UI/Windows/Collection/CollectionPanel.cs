/*
 * Base contract for paged card panels. CardCollectionPanel declares the current page, the page
 * count and page navigation that implementations supply, plus empty virtual SoftDisplay and Reset
 * hooks. Its page-changed event is raised only through the protected DispatchOnPageChanged,
 * because a C# event can be invoked only inside its declaring class. CollectionPanel is the
 * generic CardCollectionPanel closed over CollectionCardVisualizer and adds no members.
 */
using System;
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
    public class CollectionPanel : CardCollectionPanel<CollectionCardVisualizer>
    {
    }

    public abstract class CardCollectionPanel : MonoBehaviour
    {
        /// <summary>
        /// Listeners such as ChangePageOnClick use this to recheck which directions are possible.
        /// </summary>
        public event System.Action OnPageChanged;
        public abstract int CurrentPage { get; }
        public abstract int PagesCount { get; }

        public virtual void SoftDisplay ()
        {
        }

        /// <summary>
        /// With animated and emitEvent at their defaults, a page change animates without emitting.
        /// </summary>
        public abstract void GoToPage (int index, bool animated = true, bool emitEvent = false);

        public virtual void Reset ()
        {

        }

        protected void DispatchOnPageChanged ()
        {
            OnPageChanged.Dispatch ();
        }

    }
}
