/*
 * Shows the bound player's rank through a localized format template and refreshes it whenever the
 * language changes while a game is running. The language subscription is added on game start and
 * removed on game end.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public sealed class RankDisplayController : PlayerDisplayController
	{
		[ SerializeField ]
		private TextMeshProUGUI textLabel;
		[ SerializeField ]
		private string templateKey = "gameplay_rank";

		private LocalizationKey localizedTemplate = null;

		protected override void OnGameInitialized()
		{
			base.OnGameInitialized();
			// The key is built fresh from the Inspector's templateKey each time a game starts.
			localizedTemplate = new LocalizationKey( templateKey );
			Display();
			// Subscribed after the first Display, and removed again in OnGameTerminated.
			Service< ILocalizationService >.Instance.OnLanguageChangeEvent += OnLocalizationChanged;
		}

		protected override void OnGameTerminated()
		{
			base.OnGameTerminated();
			Service< ILocalizationService >.Instance.OnLanguageChangeEvent -= OnLocalizationChanged;
		}

		private void OnLocalizationChanged( ILocalizationService service )
		{
			Display();
		}

		private void Display()
		{
			// A rank of zero or below shows nothing. Otherwise string.Format fills the localized
			// template, so rank 12 goes into its first placeholder.
			textLabel.text = player.Rank <= 0 ? string.Empty : string.Format( localizedTemplate.Localize(), player.Rank );
		}
	}
}
