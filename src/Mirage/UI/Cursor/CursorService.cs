/*
 * Cursor service fetched through Service<CursorService>.Instance by the hover and window-show
 * components, which pass it CursorPointerID values.
 */
using UnityEngine;
using Pelsara.Mirage.Cursor;

namespace Pelsara.Mirage.UI.Cursor
{
    public class CursorService
    {
        CursorPointerID currentPointer;

        public CursorService()
        {
        }

        public void SetCursor(CursorPointerID targetPointer)
        {
        }
    }
}
