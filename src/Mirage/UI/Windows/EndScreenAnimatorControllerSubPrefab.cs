/*
 * Binds the generic SubPrefab wrapper to EndScreenAnimatorController, adding no members.
 */
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Windows
{
	public class EndScreenAnimatorControllerSubPrefab : SubPrefab< EndScreenAnimatorController >
	{
	}
}
