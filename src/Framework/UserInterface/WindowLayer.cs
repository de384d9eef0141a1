/*
 * Describes one window layer as an enum item that exposes a history mode read from serialized data
 * and an order value, both read-only to code.
 */
using UnityEngine;

using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
	public class WindowLayer : EnumItem
	{
		// -------------------------------------------------------------------------
		// Constructors
		// -------------------------------------------------------------------------

		public WindowLayer()
		{

		}

		// -------------------------------------------------------------------------
		// Properties
		// -------------------------------------------------------------------------

		public LayerHistoryMode HistoryMode
		{
			get
			{
				// historyMode is assigned only through serialization, so its value comes from the
				// asset; if the asset does not set it, it holds the default value of
				// LayerHistoryMode.
				return this.historyMode;
			}
		}

		public int Order
		{
			get
			{
				return this.order;
			}
		}

		// -------------------------------------------------------------------------
		// Variables
		// -------------------------------------------------------------------------

		[SerializeField]
		private LayerHistoryMode historyMode;
	}
}
