/*
 * Holds one tile object for result handling. Create runs the OnCreate hook, Initialize stores the
 * object before calling OnInitialize so overrides can read it, and Reset runs OnReset.
 * IsResultForMe matches a result to the stored object by reference.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class TileObjectResultTask : MonoBehaviour
	{
		private ServiceReference<IGameService> gameService;

		protected TileObject tileObject { get; private set; }

		protected virtual void OnCreate()
		{
		}

		public void Create()
		{
			this.OnCreate();
		}

		protected virtual void OnInitialize()
		{
		}

		public void Initialize(TileObject tileObject)
		{
			this.tileObject = tileObject;

			this.OnInitialize();
		}

		public virtual void OnReset()
		{
		}

		public void Reset()
		{
			this.OnReset();
		}

		protected bool IsResultForMe(ITileObjectResult gameResult)
		{
			return gameResult.TileObject == this.tileObject;
		}
	}
}
