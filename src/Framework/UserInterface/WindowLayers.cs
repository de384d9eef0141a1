using UnityEngine;

using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
	/// <summary>
	/// Contains the available window layers.
	/// </summary>
	[CreateAssetMenu( menuName = "GUI/Layers", fileName = "WindowLayers" )]
	public class WindowLayers : Pelsara.Framework.Enums.Enum<WindowLayer>
	{
	}
}
