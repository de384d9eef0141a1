/*
 * Visualizer for one Tile with an empty OnDisplay, so Display draws nothing itself;
 * TileVisualsController places and activates it.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.EditorTools.Formations;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
	public class TileVisuals : DataVisualizer<Tile>
	{
		protected override void OnDisplay()
		{
		}
	}
}
