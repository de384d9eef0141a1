using UnityEngine;

using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
	/// <summary>
	/// Contains the available IDs for windows.
	/// </summary>
	[CreateAssetMenu( menuName = "GUI/WindowIDs", fileName = "WindowIDs" )]
	public class WindowIDs : Pelsara.Framework.Enums.Enum<WindowID>
	{
		// -------------------------------------------------------------------------
		// Static Properties
		// -------------------------------------------------------------------------

		/// <summary>
		/// True if enum IDs should be generated and stored in manifest.
		/// </summary>
		/// <value><c>true</c> if auto generate I ds; otherwise, <c>false</c>.</value>
		public static bool AutoGenerateIDs
		{
			get
			{
				// The value comes from the shared registry instance. The "as" cast yields null
				// when that instance is not a WindowIDs asset.
				WindowIDs instance = WindowIDs.Values as WindowIDs;
				// With no registry loaded, ID generation is reported as off, so callers never
				// touch a missing asset.
				if( instance == null )
				{
					return false;
				}
				// This reads the serialized flag from the asset, which defaults to true for newly
				// created assets.
				return instance.autoGenerateIDs;
			}
		}

		// -------------------------------------------------------------------------
		// Variables
		// -------------------------------------------------------------------------

		[SerializeField]
		private bool autoGenerateIDs = true;
	}
}
