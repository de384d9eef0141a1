/*
 * One group's visuals, which CampaignStageWindow picks by matching databaseId against the selected
 * group's Id.
 */
using System;
using Pelsara.Mirage.Camera;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	[Serializable]
	public class CampaignVisualsForId
	{
		public string databaseId;

		public string nameKey;

		public Background bg;

		public Sprite icon;

		public Sprite bgVisuals;

		public string descriptionKey;
	}
}
