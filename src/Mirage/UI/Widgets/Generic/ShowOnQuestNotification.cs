/*
 * Mirrors the quest service's HasNotification onto objectToShow each time the window shows;
 * changes while the window is open are not picked up.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Quest;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnQuestNotification : MonoBehaviour, IOnWindowShow
    {
        private ServiceReference<QuestService> questService;

        [SerializeField]
        private GameObject objectToShow;
        
        public void OnWindowShow()
        {
            objectToShow.SetActive(questService.Reference.HasNotification);
        }
    }
}
