/*
 * On click, fetches the RewardPopupWindow registered under the serialized targetWindowId from the
 * window service and asks it to show the next reward.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Windows;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RewardConfirmButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private WindowID targetWindowId;

    private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        windowService.Reference.GetWindow<RewardPopupWindow>(targetWindowId).ShowNextReward();
    }
}
