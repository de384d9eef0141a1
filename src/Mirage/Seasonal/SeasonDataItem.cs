/*
 * Season entry; SeasonService.IsSeason compares these items directly.
 */
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Seasonal
{
	public class SeasonDataItem : EnumItem
	{

	}
}
