/*
 * While the matchmaking window is shown, cycles endlessly through card lore entries, showing each
 * card's large art, localized name and lore tip with fade and slide tweens. Entries are drawn at
 * random without repeats until the pool is empty, and then the pool is refilled. The coroutine
 * starts when the window is shown and is stopped on hide.
 */
using DG.Tweening;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Windows.Matchmaking
{
    public class MatchmakingCardLoreVisualizer : DataVisualizer<IVisualizableAsCard>, IOnWindowShown, IOnWindowHide
    {
        [SerializeField] private Image cardArtImage;
        [SerializeField] private TextMeshProUGUI cardTitle;
        [SerializeField] private TextMeshProUGUI cardLore;

        private List<CardLoreDataItem> cardLoreList = new List<CardLoreDataItem>();
        private ServiceReference<ICardConfigManager> cardConfigService = new ServiceReference<ICardConfigManager>();
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        private Routine showCardRoutine;

        private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();

        public void OnWindowHide()
        {
            if (showCardRoutine != null && showCardRoutine.Running)
            {
                showCardRoutine.Stop();
            }
        }

        public void OnWindowShown()
        {
            showCardRoutine = Routine.Start(ShowCardEnumerator(), this);
        }

        private void ResetDisplay()
        {
            // Hides the art and both texts and puts both texts back at x = -20, so the next entry
            // slides in from the left to x = 0.
            cardArtImage.color = new Color(1,1,1,0);
            cardTitle.text = string.Empty;
            cardLore.text = string.Empty;

            cardTitle.rectTransform.anchoredPosition = new Vector2(-20.0f, 384.0f);
            cardLore.rectTransform.anchoredPosition = new Vector2(-20.0f, 141.0f);

            cardTitle.alpha = 0;
            cardLore.alpha = 0;
        }

        private IEnumerator ShowCardEnumerator()
        {
            ResetDisplay();

            CardLoreDataItem randomCardLore = null;
            while (true)
            {
                // An empty pool is refilled with every CardLoreDataItem value, which starts a new
                // round.
                if (cardLoreList.Count == 0)
                {
                    cardLoreList.AddRange(Enum<CardLoreDataItem>.Values);
                }

                // After a refill the pool holds the entry just shown again; removing it keeps the
                // same lore from appearing twice in a row across rounds.
                if (randomCardLore != null && cardLoreList.Contains(randomCardLore))
                {
                    cardLoreList.Remove(randomCardLore);
                }

                randomCardLore = cardLoreList.Random();
                // Removing the pick means each entry is shown once per round.
                cardLoreList.Remove(randomCardLore);

                var cardTemplate = cardConfigService.Reference.GetCardTemplate(randomCardLore.CardID, 1);
                // Get(this) loads the big background sprite for this visualizer; the matching
                // Unload(this) runs at the end of the cycle.
                cardArtImage.sprite = cardTemplate.Visuals.CardBackgroundBig.Get(this);

                // The name is looked up under the card's localization key plus "-name", so a key
                // of "x" reads "x-name".
                cardTitle.text = 
                    localization.Reference.GetString(string.Format("{0}-name", cardTemplate.LocalizationKey));

                cardLore.text = localization.Reference.GetString(randomCardLore.Tip);

                // Timeline: the art fades in over 0.5 s. The title starts 0.25 s later and the
                // lore 0.25 s after that, each sliding for 0.5 s and fading in over 0.25 s. The
                // entry then stays up for its ScreenTime seconds.
                cardArtImage.DOFade(1.0f, 0.5f);
                yield return new WaitForSeconds(0.25f);

                cardTitle.rectTransform.DOAnchorPosX(0.0f, 0.50f);
                cardTitle.DOAlpha(1.0f, 0.25f);

                yield return new WaitForSeconds(0.25f);

                cardLore.rectTransform.DOAnchorPosX(0.0f, 0.50f);
                cardLore.DOAlpha(1.0f, 0.25f);

                yield return new WaitForSeconds(randomCardLore.ScreenTime);

                // The out-animation mirrors the in-animation but slides the texts on to x = 20.
                // The final 0.5 s wait lets the art fade finish before its sprite is unloaded.
                cardArtImage.DOFade(0.0f, 0.5f);

                cardTitle.rectTransform.DOAnchorPosX(20.0f, 0.50f);
                cardTitle.DOAlpha(0.0f, 0.25f);
                yield return new WaitForSeconds(0.25f);

                cardLore.rectTransform.DOAnchorPosX(20.0f, 0.50f);
                cardLore.DOAlpha(0.0f, 0.25f);

                yield return new WaitForSeconds(0.5f);

                cardTemplate.Visuals.CardBackgroundBig.Unload(this);

                ResetDisplay();

            }
        }
    }
}
