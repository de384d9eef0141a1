/*
 * Shows one account's id, level, rank, cards, gold, gems and fusion stones in text labels, and
 * raises OnSelectClicked with that account when its button is pressed. It plugs into the
 * DataVisualizer base through three overrides. Initialize adds the button listener, display fills
 * the labels, and reset removes the listener and every event subscriber, so a later initialize
 * starts without old handlers.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pelsara.Mirage.Account;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class AccountVisualizer : DataVisualizer<IAccountData> {

        public event Action<IAccountData> OnSelectClicked;

        #region Links

        [SerializeField] private TMP_Text uidLabel;
        [SerializeField] private TMP_Text levelLabel;
        [SerializeField] private TMP_Text rankLabel;
        [SerializeField] private TMP_Text cardsLabel;
        [SerializeField] private TMP_Text goldLabel;
        [SerializeField] private TMP_Text gemsLabel;
        [SerializeField] private TMP_Text fusionStonesLabel;
        [SerializeField] private Button selectButton;

        #endregion

        #region Overrides

        protected override void OnInitialize(IAccountData item) {
            selectButton.onClick.AddListener(OnSelectClick);
        }
        
        protected override void OnReset() {
            // Assigning null drops every subscriber at once, not only the ones added by the latest
            // user.
            OnSelectClicked = null;

            selectButton.onClick.RemoveListener(OnSelectClick);
        }

        protected override void OnDisplay() {
            uidLabel.text = Item.UserId;
            levelLabel.text = Item.Level.ToString();
            rankLabel.text = Item.Rank.ToString();
            cardsLabel.text = Item.Cards.ToString();
            goldLabel.text = Item.Gold.ToString();
            gemsLabel.text = Item.Gems.ToString();
            fusionStonesLabel.text = Item.FusionStones.ToString();
        }

        #endregion

        private void OnSelectClick() {
            // Passes the current Item to the subscribers through Dispatch.
            OnSelectClicked.Dispatch(Item);
        }
    }
}
