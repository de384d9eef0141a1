/*
 * Sets the cursor to the configured pointer each time its window raises the show callback.
 */
using UnityEngine;

using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Cursor;

namespace Pelsara.Mirage.UI.Cursor
{
    public class ChangeCursorOnShow : MonoBehaviour, IOnWindowShow
    {
        [SerializeField]
        CursorPointerID targetPointer;

        void IOnWindowShow.OnWindowShow()
        {
            Service<CursorService>.Instance.SetCursor(targetPointer);
        }
    }
}
