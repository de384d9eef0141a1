/*
 * Holds the settings for one popup button: label, colours, icon, background, click callback, and
 * flags for localizing the label and closing the window. Every field except the callback is
 * Unity-serialized, so a callback exists only on instances built in code. Copy returns a shallow
 * duplicate.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Pelsara.Framework;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Windows.Collection;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    [Serializable]
    public class ButtonData
    {
        [SerializeField]
        private string label;
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        [SerializeField]
        private Color labelColor;
        public Color? LabelColor
        {
            get
            {
                // A colour left at default(Color), transparent black (0,0,0,0), reads back as
                // null, meaning unset, so that exact colour cannot be expressed. Setting null
                // throws, because the setter reads Value.
                return labelColor == default(Color) ? null : (Color?)labelColor;
            }
            set { labelColor = value.Value; }
        }
        [SerializeField]
        private Sprite image;
        public Sprite Image
        {
            get { return image; }
            set { image = value; }
        }
        [SerializeField]
        private Color imageColor;
        public Color? ImageColor
        {
            get
            {
                return imageColor == default(Color) ? null : (Color?)imageColor;
            }
            set { imageColor = value.Value; }
        }
        [SerializeField]
        private Sprite background;
        public Sprite Background
        {
            get { return background; }
            set { background = value; }
        }

        /// <summary>
        /// Excluded from serialization, so instances loaded from serialized data start with no
        /// callback.
        /// </summary>
        [NonSerialized]
        private Action callback;
        public Action Callback
        {
            get { return callback; }
            set { callback = value; }
        }

        [SerializeField]
        private bool localize;
        public bool Localize
        {
            get { return localize; }
            set { localize = value; }
        }

        [SerializeField]
        private bool closeWindow = true;
        public bool CloseWindow
        {
            get { return closeWindow; }
            set { closeWindow = value; }
        }

        public ButtonData(string label, Sprite image = null, Action callback = null, bool closeWindow = true, bool localize = true)
        {
            this.label = label;
            this.image = image;
            this.callback = callback;
            this.closeWindow = closeWindow;
            this.localize = localize;
        }

        public ButtonData Copy()
        {
            // Sprites and the callback are shared by reference with the original. The background
            // and raw colours are copied afterwards because the constructor does not take them.
            ButtonData copy = new ButtonData(this.label, this.image, this.callback, this.closeWindow, this.localize);
            copy.background = this.background;
            copy.labelColor = this.labelColor;
            copy.imageColor = this.imageColor;
            return copy;
        }
    }
}
