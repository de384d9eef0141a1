/*
 * Copies the current user's ID from the user data service to the system clipboard when the
 * serialized button is clicked; the listener is attached in Awake.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.UI;

public class CopyUIDButton : MonoBehaviour
{
	[SerializeField]
	Button button;

	ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();

	void Awake()
	{
		button.onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		NativeMethods.CopyTextToClipboard(userDataService.Reference.UserData.UserID);
	}
}
