using System;
using Pelsara.Framework.Attributes;
using UnityEngine;

/// <summary>
/// This attaches to a unit prefab. It tells whether the anchor is visible
/// at a given unit strength.
/// </summary>
public class UnitAnchor : MonoBehaviour
{
    /// <summary>
    /// Members hold bit positions, not flag values: One is bit 0, Eight is bit 7.
    /// </summary>
    [FlagsAttribute]
    private enum UnitCounts
    {
        One   = 0,
        Two   = 1,
        Three = 2,
        Four  = 3,
        Five  = 4,
        Six   = 5,
        Seven = 6,
        Eight = 7,
    }

    [SerializeField, EnumMask(typeof(UnitCounts))]
    private UnitCounts visibleAtUnitCounts = default;

    public bool IsVisible(int unitHealth)
    {
        // Strength 0 clamps to 0 and then shifts by -1; C# masks an int shift count to 31, so that
        // reads bit 31, not a strength bit.
        unitHealth = Mathf.Clamp(unitHealth, 0, 8);
        // Strength n tests bit n-1, e.g. strength 3 reads bit 2.
        var result = ((((int)visibleAtUnitCounts >> ((int)unitHealth - 1)) & 1) != 0);

        return result;
    }
}
