/*
 * Shows a toggleable mana cost filter button: the label is the cost, and a toggle image marks
 * whether that cost is enabled. Each click flips the state, redraws and reports the cost with its
 * new state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class ManaFilterButtonVisualizer : DataVisualizer<int>
    {
        public event Action<int, bool> OnClickEvent;

        [SerializeField]
        private Button button;

        [SerializeField]
        private Text buttonText;

        [SerializeField]
        private Image toggle;

        /// <summary>
        /// Starts as enabled and is kept across Display calls; only clicks change it.
        /// </summary>
        private bool costEnabled = true;

        protected override void OnCreate()
        {
            // Added once at creation, so a click raises the event only once however often the
            // button is displayed.
            button.onClick.AddListener(DispatchOnClickEvent);
        }

        protected override void OnDisplay()
        {
            buttonText.text = Item.ToString();
            toggle.gameObject.SetActive(costEnabled);
        }

        private void DispatchOnClickEvent()
        {
            // The state flips before the event is raised, so listeners receive the new value:
            // starting enabled, the first click sends the cost with false.
            costEnabled = !costEnabled;
            Display();

            if (OnClickEvent != null)
                OnClickEvent(Item, costEnabled);
        }
    }
}
