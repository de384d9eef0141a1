/*
 * Plays a window tutorial as a fixed series of steps, each a CanvasGroup faded in over the window.
 * Every StartTutorial call reaches OnTutorialStarted, which fades out the current step, advances
 * currentIndex and fades in the next. Half a second later OnTutorialLoaded registers a
 * tap-to-continue on the TutorialWindow; its callback reports the step to analytics and calls
 * StartTutorial again. Passing the last step or reaching a null step ends the tutorial, which
 * writes a completion flag to PlayerPrefs so IsAvailable is false on later runs.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using UnityEngine.Scripting;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
  [System.Serializable]
  public class WindowTutorialBalloon
  {
    public string title;
    public string description;
  }

  [System.Serializable]
  public class TutorialStep
  {
    public CanvasGroup canvasGroup;
    public string description;

    [SerializeField]
    public TextBalloonSubPrefab textBalloon;
  }

  public class WindowTutorial : TutorialBase, IOnBackButtonPressed
  {
    [SerializeField]
    string tutorialId;

    [SerializeField]
    WindowID windowId;
    public WindowID WindowID
    {
      get { return windowId; }
    }
    ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();

    [SerializeField]
    CanvasGroup[] subTutorials;

    [SerializeField]
    TutorialStep[] tutorialSteps;

    int currentIndex;

    /// <summary>
    /// PlayerPrefs key built from a fixed prefix and the tutorial id; 0 or absent means not
    /// completed, 1 means completed.
    /// </summary>
    string playerprefsKey { get { return "MIRAGE_TUTORIAL_" + tutorialId; } }

    protected override string TutorialId { get { return tutorialId; } }
    
    protected TutorialWindow tutorialWidgets;

    void Awake()
    {
      // -1 means no step is shown yet, so the first OnTutorialStarted skips the fade-out and
      // advances to step 0.
      currentIndex = -1;
      tutorialWidgets = this.windowManager.Reference.GetWindow<TutorialWindow>();
    }

    public override bool IsAvailable
    {
      get { return PlayerPrefs.GetInt(playerprefsKey, 0) == 0; }
    }

    void OnTutorialLoaded()
    {
      tutorialWidgets.TapToContinue(() =>
      {
        // Steps are reported 1-based. For example, with 3 steps and currentIndex 2 it sends step 3
        // and isFinal true, because 2 + 1 >= 3.
        this.EndTutorialStep(this.tutorialSteps[currentIndex].description, currentIndex + 1, (currentIndex + 1 >= tutorialSteps.Length));
        StartTutorial();
      });
    }

    protected override void OnTutorialStarted()
    {
      // A tutorial already marked complete ends at once and shows no step.
      if (PlayerPrefs.GetInt(playerprefsKey, 0) == 1)
      {
        EndTutorial();
        return;
      }
      //hide the current 
      if (currentIndex >= 0)
      {
        this.tutorialSteps[currentIndex].canvasGroup.DOFade(0, 0.4f);
      }

      //show the next
      currentIndex++;

      //no more, end the tutorial
      if (tutorialSteps.Length == currentIndex || tutorialSteps[currentIndex] == null)
      {
        EndTutorial();
        return;
      }

      tutorialSteps[currentIndex].canvasGroup.gameObject.SetActive(true);
      tutorialSteps[currentIndex].canvasGroup.DOFade(1, 0.4f);

      Routine.WaitForSeconds(0.5f, OnTutorialLoaded);
    }

    protected override void OnTutorialEnded()
    {
      if (this.gameObject == null)
      {
        return;
      }
      
      PlayerPrefs.SetInt(this.playerprefsKey, 1);

      // Destroy is delayed by 0.6 seconds so that the 0.5-second routine below, which resets every
      // step, runs first.
      Destroy(this.gameObject, 0.6f);
      Routine.WaitForSeconds(0.5f, () =>
      {
        for (int i = 0; i < tutorialSteps.Length; i++)
        {
          if (tutorialSteps[i] == null || tutorialSteps[i].canvasGroup == null)
          {
            continue;
          }
          tutorialSteps[i].canvasGroup.alpha = 0.0f;
          tutorialSteps[i].canvasGroup.gameObject.SetActive(false);
        }
      });
    }

    public void OnBackButtonPressed()
    {

    }
  }
}
