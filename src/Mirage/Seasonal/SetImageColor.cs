/*
 * In season, sets a chosen Image to a chosen color each time its assigned window shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Seasonal
{
	public class SetImageColor : SeasonalBehaviour
	{
		[SerializeField]
		private Image image;
		[SerializeField]
		private Color color;

		protected override void OnAssignedWindowShow()
		{
			image.color = color;
		}
	}
}
