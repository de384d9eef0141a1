/*
 * Specializes the generic SubPrefab for ButtonHighlight, adding no members.
 */
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Windows
{
	public class ButtonHighlightSubPrefab : SubPrefab<ButtonHighlight>
	{
	}
}
