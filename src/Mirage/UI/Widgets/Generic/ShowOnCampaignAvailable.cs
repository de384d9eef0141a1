/*
 * On each window show, activates objectToShow when any campaign group other than the one with Id
 * "testing" is not completed. It deactivates the object when all of those groups are completed or
 * there are none.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnCampaignAvailable : MonoBehaviour, IOnWindowShow
    {
        private ServiceReference<CampaignService> campaignService;

        [SerializeField]
        private GameObject objectToShow;

        public void OnWindowShow()
        {
            bool showNotification = true;
            
            for (int i = 0; i < campaignService.Reference.Groups.Count; i++)
            {
                // Skipping this group keeps its progress out of the result.
                if (campaignService.Reference.Groups[i].Id == "testing") continue;
                if (campaignService.Reference.Groups[i].Progress != Progress.Completed)
                {
                    showNotification = false;
                    break;
                }
            }
            
            ShowObject(!showNotification);
        }

        private void ShowObject(bool show)
        {
            // Skips SetActive when the object's active state in the hierarchy already matches.
            if (objectToShow.activeInHierarchy == show)
            {
                return;
            }

            objectToShow.SetActive(show);
        }
    }
}
