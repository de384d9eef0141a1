using Pelsara.Framework.Core.ServiceLocator;
using System;
using UnityEngine;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
  /// <summary>
  /// Base for every tutorial: the window starts it, subclasses drive the steps and call EndTutorial
  /// when done.
  /// </summary>
  public abstract class TutorialBase : MonoBehaviour
  {
    /// <summary>
    /// The event to subscribe to when you need to be reactivated by the tutorial
    /// </summary>
    public event Action OnTutorialStartedEvent;

    /// <summary>
    /// The event to subscribe to when you want to perform actions after your tutorial has ended
    /// </summary>
    public event Action OnTutorialEndedEvent;

    protected abstract string TutorialId { get; }
    protected TutorialWindow tutorialWindow
    {
      get { return windowService.Reference.GetWindow<TutorialWindow>(); }
    }

    /// <summary>
    /// If this is false, then the tutorial will not run and it will be skipped.
    /// Useful for only showing the tutorial on the first time the BattlePass is opened, etc.
    /// </summary>
    public virtual bool IsAvailable { get { return true; } }

    protected ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();
    private ServiceReference<KongAnalyticsService> analyticsService = new ServiceReference<KongAnalyticsService>();

    /// <summary>
    /// This is called by the tutorial window to start this tutorial
    /// </summary>
    public void StartTutorial()
    {
      // Subclass setup runs before listeners hear the start, so they see the tutorial already
      // prepared.
      OnTutorialStarted();

      OnTutorialStartedEvent.Dispatch();
    }

    /// <summary>
    /// This should be called by the end of your tutorial (assuming there is an end) to prepare for the tutorial to end
    /// Using this method is great for tearing down your tutorials and cleaning up your state
    /// </summary>
    public void EndTutorial()
    {
      // Cleanup runs before OnTutorialEndedEvent, whose listeners may immediately load the next
      // tutorial.
      OnTutorialEnded();

      OnTutorialEndedEvent.Dispatch();
    }

    /// <summary>
    /// Call this at the end of every tutorial step to send the tutorial step progress to Kongregate
    /// </summary>
    /// <param name="description">The description of the tutorial step</param>
    /// <param name="step">The step we are on</param>
    /// <param name="isFinal">Whether or not it was the last step of the tutorial</param>
    protected void EndTutorialStep(string description, int step, bool isFinal = false)
    {
      // Step numbers are whatever the caller passes; WindowTutorial sends one-based numbers.
      this.analyticsService.Reference.TutorialStepEnds(this.TutorialId, description, step, isFinal);
    }

    /// <summary>
    /// The method called when the tutorial button is pressed. If this tutorial has a special menu to open use this
    /// </summary>
    protected abstract void OnTutorialStarted();

    /// <summary>
    /// The method called when the tutorial has completed to clean up
    /// </summary>
    protected abstract void OnTutorialEnded();
  }
}
