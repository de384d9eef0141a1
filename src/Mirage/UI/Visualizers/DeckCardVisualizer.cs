/*
 * Shows one collection card in a deck list as its localized name in capitals, a background tinted
 * by its kingdom and card type, and outline glows that light up when the card can be fused.
 * OnInitialize stores the card. OnDisplay fills the text, colour and highlight from it, while
 * OnReset puts the alpha back to fully visible for reuse from the pool. The highlight compares the
 * wildcard amount from the resource service against the experience still missing, scaled by the
 * rarity's fuse ratio. Fade and SetAlpha drive the same CanvasGroup, and one fade tween is kept at
 * a time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Configs;
using Pelsara.Framework.Localization;
using System;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Pooling;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class DeckCardVisualizer : DataVisualizer<IVisualizableAsCard>, IOnPool
    {
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<ILocalizationService> localization;
        private ServiceReference<IResourceService> resourceService;

        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private TextMeshProUGUI nameText;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private Image[] outlineImages;

        [SerializeField]
        private Color upgradeGlow;

        [SerializeField]
        private Color fusionSoneGlow;

        private CollectionCard collectionCard;
        private Tweener fadeTween;

        /// <summary>
        /// The cast throws an InvalidCastException for any IVisualizableAsCard that is not a
        /// CollectionCard, so only collection cards may be passed in.
        /// </summary>
        protected override void OnInitialize(IVisualizableAsCard collectionCard)
        {
            this.collectionCard = (CollectionCard)collectionCard;
        }

        /// <summary>
        /// Pooled instances run the same Create step that the data visualizer uses, so they start
        /// from the created state before their first Initialize.
        /// </summary>
        public void OnPool()
        {
            Create();
        }

        protected override void OnDisplay()
        {
            // The lookup key is the template's localization key with "-name" appended, and the
            // result is upper-cased for the label.
            nameText.text = localization.Reference.GetString(collectionCard.CardTemplate.LocalizationKey + "-name").ToUpper();
            SetBackgroundColor();
            SetHighlight();
        }
        protected override void OnReset()
        {
            // Restoring alpha to 1 undoes any earlier Fade or SetAlpha, so a reused card is not
            // left invisible.
            base.OnReset();

            canvasGroup.alpha = 1f;
        }
        private void SetBackgroundColor()
        {
            backgroundImage.color = collectionCard.Kingdom.GetVisuals().GetCardColors(collectionCard.CardType).lightColor;
        }

        private void SetHighlight()
        {
            // The colour is picked by needStones and the visibility by the return value, so both
            // outputs of IsUpgradable are used.
            bool needStones = false;
            bool upgradable = IsUpgradable(out needStones);

            for (int i = 0; i < outlineImages.Length; i++)
            {
                outlineImages[i].color = needStones ? fusionSoneGlow : upgradeGlow;
                outlineImages[i].gameObject.SetActive(upgradable);
            }
        }

        private bool IsUpgradable(out bool needsStones)
        {
            // Example: target 10, current 7, ratio 2 gives 3 × 2 = 6 needed, so needsStones is
            // true and the card is upgradable with 6 or more wildcards. If current already reaches
            // the target, the amount needed is 0, needsStones stays false, and the result is true
            // for any wildcard amount of 0 or more. Level 5 returns false before any of this.
            needsStones = false;

            if (Item.Level == 5)
                return false;

            var wildCardAmount = resourceService.Reference.GetAmount<WildCard>();
            var ratio = GeneralConfig.GetFuseRatio(Item.Rarity);

            int fusionNeeded = Mathf.Max(0, collectionCard.TargetExperience - collectionCard.CurrentExperience) * ratio;
            needsStones = fusionNeeded != 0;

            return wildCardAmount >= fusionNeeded;
        }

        public void SetAlpha(float alpha)
        {
            canvasGroup.alpha = alpha;
        }

        public void Fade(float duration, float alpha, float delay = 0f)
        {
            // Kill(true) completes the running fade before killing it, so its end alpha is applied
            // before the new fade starts from there.
            if (fadeTween != null)
                fadeTween.Kill(true);

            fadeTween = canvasGroup.DOFade(alpha, duration).SetDelay(delay);
        }
    }
}
