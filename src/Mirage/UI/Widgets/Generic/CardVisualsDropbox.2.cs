/*
 * Declares an empty subclass of Dropbox for CardVisuals, giving BinController a non-generic type
 * to hold as a serialized field.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class CardVisualsDropbox : Dropbox<CardVisuals>
	{
		
	}
}
