/*
 * Unit counterpart of the hero task. On initialize it casts the stored tile object to Unit and
 * fetches its UnitVisuals, and its IsResultForMe overload compares a unit result's Unit with that
 * unit.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;

namespace Pelsara.Mirage.Client.Tasks
{
	public class UnitResultTask : TileObjectResultTask
	{
		protected ServiceReference<VisualsManager> visualsManager;
		protected UnitVisuals unitVisuals;

		protected Unit unit
		{
			get
			{
				return (Unit)tileObject;
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			unitVisuals = visualsManager.Reference.GetUnitVisuals(unit);
		}

		protected bool IsResultForMe(IUnitResult gameResult)
		{
			return gameResult.Unit == unit;
		}
	}
}
