/*
 * ScriptableObject list of season items, which SeasonService loads from Seasons/SeasonData.
 */
using UnityEngine;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Seasonal
{
    [CreateAssetMenu(menuName = "ScriptableObject/SeasonData", fileName = "SeasonData")]
    public class SeasonData : Enum<SeasonDataItem>
    {
    }
}
