/*
 * Shows the bound player's name when a game starts. For the remote player in a single-player game
 * it shows "CPU" instead.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public sealed class PlayerNameDisplayController : PlayerDisplayController
	{
		[ SerializeField ]
		private TextMeshProUGUI textLabel;

		private ServiceReference< IGameService > gameService = null;

		protected override void OnGameInitialized()
		{
			// The base call comes first so that player is set before Display reads its name.
			base.OnGameInitialized();
			Display();
		}

		private void Display()
		{
			textLabel.text = player.Name;

			if(gameService.Reference.RemotePlayer == player && gameService.Reference.IsSinglePlayer == true)
			{
				textLabel.text = "CPU";
			}
		}
	}
}
