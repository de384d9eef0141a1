/*
 * Opens the forums page through the Kongregate mobile API when this object is clicked, using the
 * page key in FORUMS_KEY; the pointer-down handler is present but empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Options
{
	public class OpenForumButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
	{
		public const string FORUM_URL = "https://www.kongregate.com/forums/941638-stormbound-kingdom-wars";
		public const string FORUMS_KEY = "forums";
		
		/// <summary>
		/// Fetched once, when the component is constructed, and reused for every click.
		/// </summary>
		private readonly KongregateAPI kongregate = KongregateAPI.GetAPI();
		
		public void OnPointerDown(PointerEventData eventData)
		{
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OpenForumLink();
		}

		private void OpenForumLink()
		{
			kongregate.Mobile.OpenKongregateWindow(FORUMS_KEY);
		}
	}
}
