/*
 * Copies the local user's ID from UserDataService to the clipboard through NativeMethods. Both
 * pointer interfaces are implemented, but only a completed click triggers the copy; the
 * pointer-down handler does nothing.
 */
using Opencoding.Console;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Friends
{
    public class CopyFriendIdButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        private readonly ServiceReference<UserDataService> userdataService;

        public void OnPointerDown(PointerEventData eventData)
        {

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            CopyFriendId();
        }

        private void CopyFriendId()
        {
            string friendCode = userdataService.Reference.UserData.UserID;
            NativeMethods.CopyTextToClipboard(friendCode);
        }        
    }
}
