/*
 * Shows one shop category as a tab. It forwards its button click through OnClick and shows a badge
 * when the page has new items. On each display it tweens the icon color, the icon height and the
 * label alpha toward the active or inactive look. The label is made transparent when the window
 * shows, so the active tab's label fades in from nothing.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Visualizers;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ShopCategoryPageTab : DataVisualizer<ShopCategoryPage>, IOnWindowShow
    {		
		[SerializeField] private TMPro.TextMeshProUGUI text = null;
        [SerializeField] private Image iconImage = null;
        [SerializeField] private Button button = null;
        [SerializeField] private GameObject notification = null;
        [SerializeField] private Color activeTabColor = Color.white;
        [SerializeField] private Color inactiveTabColor = Color.white;
        [SerializeField] private float activeY = 0f;
        [SerializeField] private float inactiveY = -8f;

		private ServiceReference<ILocalizationService> localization = null;
        private Sequence sequence = null;

        public event Action OnClick;

        private void Awake()
        {
            // The button listener is added once in Awake and only raises OnClick, so the handlers
            // attached per tab can change without touching the button.
            button.onClick.AddListener(() => {
                OnClick?.Invoke();
            });
        }

        public void OnWindowShow()
        {
            var tempColor = text.color;
            tempColor.a = 0f;
            text.color = tempColor;
        }

        protected override void OnDisplay()
        {
            // The running sequence is killed without completing it, so a quick re-display does not
            // stack tweens on the same icon and label.
            if (sequence != null) sequence.Kill(false);

            notification.gameObject.SetActive(Item.HasNewItems());
            // The key is built from the lowercased page title, so a title "Gold" gives
            // "shop-page-gold".
            text.text = localization.Reference.GetString("shop-page-" + Item.Title.ToLower());
            iconImage.sprite = Item.BarIcon;
            iconImage.SetNativeSize();
            iconImage.color = Item.Active ? activeTabColor : inactiveTabColor;
            
            sequence = DOTween.Sequence();
            sequence.Append(iconImage.DOColor(Item.Active ? activeTabColor : inactiveTabColor, 0.2f));
            sequence.Join(iconImage.transform.DOLocalMoveY(Item.Active ? activeY : inactiveY, 0.2f));
            sequence.Join(text.DOFade(Item.Active ? 1 : 0, 0.2f));
        }

        protected override void OnReset()
        {
            // Clears the handlers attached per tab, so a reused tab does not keep going to an old
            // page.
            OnClick = null;
        }
    }
}
