/*
 * Drives the card pack animator through hidden, shown, opened and closed-and-hidden phases. Each
 * coroutine sets animator bools and then waits for a named state to finish before updating the
 * matching flag. Because of that, IsShown and IsOpened only turn true once their animations are
 * done. The animator is fetched in OnWindowInitialized, which must run before any other method.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
[RequireComponent(typeof(Animator))]
public class CardPackAnimatorController : MonoBehaviour, IOnWindowInitialized
{
    Animator animator;

    public Animator Animator => animator;

    [SerializeField]
    [AnimatorParameter(AnimatorControllerParameterType.Bool)]
    string openParameter;

    [SerializeField]
    [AnimatorParameter(AnimatorControllerParameterType.Bool)]
    string hiddenParameter;

    [SerializeField]
    [AnimatorState]
    string displayedAndWaitToBeOpenState;

    [SerializeField]
    [AnimatorState]
    string openState;

    [SerializeField]
    [AnimatorState]
    string exitState;

    [SerializeField]
    [AnimatorState]
    string initState;

    bool isOpened;

    bool isShown;

    [SerializeField]
    AudioGroup openSound;

    public bool IsOpened => isOpened;

    public bool IsShown => isShown;

    /// <summary>
    /// True only after Restart (or before any show), while both flags are false.
    /// </summary>
    public bool IsClosedAndHidden => !IsOpened && !isShown;

    ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();

    public void OnWindowInitialized(Window window)
    {
        animator = GetComponent<Animator>();
    }

    public void Restart()
    {
        // Resets the animator to hidden and unopened and clears both flags. CloseAndHideEnumerator
        // ends by calling it.
        animator.SetBool(hiddenParameter, true);
        animator.SetBool(openParameter, false);

        isOpened = false;
        isShown = false;
    }

    public IEnumerator ShowEnumerator()
    {
        animator.SetBool(hiddenParameter, false);

        // The animator's Orientation float is 0 for portrait and 1 for any other orientation.
        if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait)
        {
            animator.SetFloat("Orientation", 0f);
        }
        else
        {
            animator.SetFloat("Orientation", 1f);
        }

        yield return animator.WaitForStateFinish(displayedAndWaitToBeOpenState);

        // Set only after the display state finishes, so callers can tell that the pack is ready to
        // open.
        isShown = true;
    }

    public IEnumerator OpenEnumerator()
    {
        // The sound starts at once, before the open animation finishes.
        PlayOpenSound();
        animator.SetBool(openParameter, true);
        yield return animator.WaitForStateFinish(openState);

        isOpened = true;
    }

    public IEnumerator CloseAndHideEnumerator()
    {
        animator.SetBool(openParameter, false);
        animator.SetBool(hiddenParameter, true);

        yield return animator.WaitForStateFinish(exitState);
        
        Restart();
    }

    public void PlayOpenSound()
    {
        openSound.PlayRandom();
    }
}
}
