/*
 * Base for hero result tasks. After the base Initialize stores the tile object, it casts that
 * object to Hero and fetches the matching HeroVisuals from the visuals manager, so subclasses can
 * use both.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class HeroResultTask : TileObjectResultTask
	{
		protected ServiceReference<VisualsManager> visualsManager;
		protected HeroVisuals heroVisuals;

		public HeroResultTask()
		{
		}

		/// <summary>
		/// The cast throws if the stored tile object is not a Hero.
		/// </summary>
		protected Hero hero
		{
			get
			{
				return (Hero)tileObject;
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			this.heroVisuals = this.visualsManager.Reference.GetHeroVisuals(this.hero);
		}
	}
}
