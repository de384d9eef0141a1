/*
 * Asset type listing CursorPointerID entries, creatable from the ScriptableObject/CursorPointerIDs
 * asset menu.
 */
using UnityEngine;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Cursor
{
    [CreateAssetMenu(
        menuName = "ScriptableObject/CursorPointerIDs",
        fileName = "CursorPointerIDs")]
    public class CursorPointerIDs : Enum<CursorPointerID>
    {
    }
}
