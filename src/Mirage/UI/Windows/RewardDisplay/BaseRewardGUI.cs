/*
 * Base class for reward screens. Subclasses override Setup, ShowEnumerator and HideEnumerator; the
 * default coroutines only yield one frame. WaitForUserInput lets a subclass coroutine pause until
 * the continue input is pressed, with an optional minimum and maximum wait.
 */
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.UI.Widgets.Buttons;


namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
public class BaseRewardGUI : MonoBehaviour, IOnWindowInitialized
{
    [SerializeField]
    protected ContinueInput continueButton;

    [SerializeField]
    protected TextButtonSubPrefab skipButton;

    protected ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();

    protected ServiceReference<IRewardedVideoManager> videoManager = new ServiceReference<IRewardedVideoManager>();

    private bool waitingForUserInput;

    public virtual void Setup(Mirage.Rewards.Reward currentReward)
    {
    }

    public virtual IEnumerator ShowEnumerator()
    {
        yield return null;
    }

    public virtual IEnumerator HideEnumerator()
    {
        yield return null;
    }

    /// <summary>
    /// Subscribes before the minimum wait, so a press during that time ends the wait as soon as the
    /// minimum is over. Example: min 1, max 3 finishes between about 1 and 3 seconds. The maximum
    /// is measured from the start, including the minimum.
    /// </summary>
    protected IEnumerator WaitForUserInput(float minimumSeconds = 0f, float? maximumSeconds = null)
    {
        waitingForUserInput = true;
        continueButton.onPointerDown += OnContinueClick;

        DateTime startingTime = DateTime.Now;
        yield return new WaitForSeconds(minimumSeconds);

        do
        {
            if (maximumSeconds != null && (DateTime.Now - startingTime).TotalSeconds > maximumSeconds)
            {
                break;
            }

            yield return null;
        } while (waitingForUserInput);

        // Needed when the maximum time ends the wait, since no click handler has removed the
        // subscription in that case.
        continueButton.onPointerDown -= OnContinueClick;
    }

    void OnContinueClick()
    {
        // Unsubscribes at once, so repeated pointer-downs before the coroutine notices do nothing
        // more.
        waitingForUserInput = false;
        continueButton.onPointerDown -= OnContinueClick;
    }

    public virtual void OnWindowInitialized(Window window)
    {
    }

}
}
