/*
 * Binds the StrengthIndicator component to the generic SubPrefab base and adds no members.
 */
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.Graphics
{
    public class StrengthIndicatorSubPrefab : SubPrefab<StrengthIndicator>
    {
    }
}
