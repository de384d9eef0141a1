/*
 * In season, tells the background controller to switch to the configured background whenever the
 * assigned window shows.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using UnityEngine;
using UnityEngine.UI;

public class SetBackgroundColorOnSeason : SeasonalBehaviour
{
	[SerializeField]
	private Background background;

	private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();

	protected override void OnAssignedWindowShow()
	{
		backgroundController.Reference.SetBackground(background);
	}
}
