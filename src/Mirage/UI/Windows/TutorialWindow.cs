/*
 * Hosts the running tutorial and the shared widgets tutorials draw on: two text balloons, a
 * continue button, a settings blocker and an interaction blocker. Tutorials come from three
 * collections. Stage tutorials are looked up by stage id when a campaign game initializes. Window
 * tutorials are matched by window id whenever a window is shown, and specific tutorials are tried
 * only for the main menu. One tutorial is held in selectedTutorial at a time: LoadTutorial ends
 * and destroys the previous one, then instantiates a copy under tutorialRoot, starts it, and opens
 * this window if it is inactive.
 */
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.UI.Widgets.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine.EventSystems;
using Pelsara.Mirage.UI.Windows.Tutorial;
using Pelsara.Framework.Localization;
using Pelsara.Framework;

namespace Pelsara.Mirage.UI.Windows
{
  public class TutorialWindow : Window, IOnWindowInitialized, IOnGameSceneStart
  {
    //all tutorials to show during the campaign
    [SerializeField]
    StageTutorials campaignStageTutorials;

    [SerializeField]
    WindowTutorials windowTutorials;

    [SerializeField]
    SpecificTutorials specificTutorials;
      
    [SerializeField]
    GameObject tutorialRoot;

    [SerializeField]
    Button continueButton;

    [SerializeField]
    UICollider interactionBlocker;

    [SerializeField]
    TextBalloonSubPrefab balloon;

    [SerializeField]
    TextBalloonSubPrefab continueBalloon;

    [SerializeField]
    CanvasGroup settingsBlocker;

    ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();
    ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
    ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
    ServiceReference<PlayerCardVisualsController> playerCardController = new ServiceReference<PlayerCardVisualsController>();

    Dictionary<string, StageTutorial> stageTutorialsById = new Dictionary<string, StageTutorial>();

    TutorialBase selectedTutorial;
    TextBalloonSubPrefab selectedBalloon;
    Sequence balloonTween;

    public TutorialBase SelectedTutorial { get { return selectedTutorial; } }

    /// <summary>
    /// Every widget starts hidden. Subscribing to the window service's show event means each window
    /// shown afterwards is checked for tutorials. Stage tutorials are indexed by StageID, and
    /// Dictionary.Add throws on a duplicate key, so each stage id may appear only once.
    /// </summary>
    public void OnWindowInitialized(Window window)
    {
        balloon.gameObject.SetActive(false);
        continueBalloon.gameObject.SetActive(false);
        continueButton.gameObject.SetActive(false);
        settingsBlocker.gameObject.SetActive(false);
        interactionBlocker.gameObject.SetActive(false);

        windowService.Reference.OnShowWindowEvent += this.OnWindowShown;

        //load all of the tutorials into a dictionary
        for (int i = 0; i < campaignStageTutorials.Length; i++)
        {
            if (campaignStageTutorials[i] == null)
            {
                continue;
            }
            stageTutorialsById.Add(campaignStageTutorials[i].StageID, campaignStageTutorials[i]);
        }
    }

    private void OnWindowShown(IWindow window)
    {
      ShowAvailableTutorials(window.ID);
    }

    void ShowAvailableTutorials(WindowID windowId)
    {
      TutorialBase nextTutorial = null;

      // Stops at the first window tutorial that matches the id and is still available, so array
      // order sets priority among several tutorials for one window.
      for (int i = 0; i < windowTutorials.Length && nextTutorial == null; i++)
      {
        if (windowTutorials[i] != null && windowId == windowTutorials[i].WindowID && windowTutorials[i].IsAvailable)
        {
          nextTutorial = windowTutorials[i];
        }
      }

      //main menu is different because it uses specific tutorial logic to see if they are loaded
      if (windowId == WindowID.MainMenuWindow)
      {
        // Tried only when no window tutorial matched; entries without a TutorialBase component are
        // skipped.
        for (int i = 0; i < specificTutorials.Length && nextTutorial == null; i++)
        {
          TutorialBase specificTutorial = specificTutorials[i] != null ? specificTutorials[i].GetComponent<TutorialBase>() : null;
          if (specificTutorial == null)
          {
            continue;
          }
          if (specificTutorial.IsAvailable)
          {
            nextTutorial = specificTutorial;
          }
        }
      }

      if (nextTutorial == null)
      {
        return;
      }

      // The handler is declared before it is assigned so that the lambda can refer to itself and
      // unsubscribe the first time it fires.
      Action onTutorialEnded = null; 
      onTutorialEnded = () =>
      {
        this.selectedTutorial.OnTutorialEndedEvent -= onTutorialEnded;

        //recursion in case they went to another new window
        this.ShowAvailableTutorials(windowId);
      };

      //this is essentially a recursion case to see if there is even more to do here.
      //stop digging a hole
      LoadTutorial(nextTutorial);
      // The handler is attached to the new instance. When that instance ends, the search runs
      // again for the same window id, so further available tutorials for that window follow one
      // after another until none is left.
      this.selectedTutorial.OnTutorialEndedEvent += onTutorialEnded;
    }

    public void OnGameSceneStart()
    {
      gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
      gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
    }
    
    void OnGameInitialized()
    {
      // Only campaign games load a stage tutorial; other game types start none here.
      if (gameDataService.Reference.GameType == GameType.Campaign)
      {
        LoadCampaignTutorial();
      }
    }

    void OnGameTerminated()
    {
      // A running tutorial is ended and destroyed, and this window is closed; with no tutorial,
      // nothing happens.
      if (selectedTutorial != null)
      {
        CloseTutorial(selectedTutorial);
        windowService.Reference.Close(this);
      }
    }

    void LoadWindowTutorial(WindowTutorial tutorial)
    {
      if (selectedTutorial != null)
      {
        CloseTutorial(selectedTutorial);
      }

      LoadTutorial(tutorial);
    }

    void LoadCampaignTutorial()
    {
      if (selectedTutorial != null)
      {
        CloseTutorial(selectedTutorial);
      }

      StageTutorial tutorial;
      // A stage with no entry, or with an unavailable tutorial, leaves nothing running, because
      // any earlier tutorial was already closed above.
      if (!stageTutorialsById.TryGetValue(campaignService.Reference.SelectedStage.Id, out tutorial))
      {
        return;
      }
      if (!tutorial.IsAvailable)
      {
        return;
      }

      LoadTutorial(tutorial);
    }

    void LoadTutorial(TutorialBase tutorial)
    {
      if (selectedTutorial != null)
      {
        CloseTutorial(selectedTutorial);
      }

      // The tutorial asset is copied, so CloseTutorial destroys only this instance. SetParent with
      // false keeps its local layout under tutorialRoot.
      this.selectedTutorial = Instantiate(tutorial);
      this.selectedTutorial.transform.SetParent(tutorialRoot.transform, false);

      this.selectedTutorial.StartTutorial();

      if (!gameObject.activeInHierarchy)
      {
        windowService.Reference.Open(this);
      }
    }

    public void CloseCurrentTutorial()
    {
      if (selectedTutorial != null)
      {
        CloseTutorial(selectedTutorial);
      }
    }

    /// <summary>
    /// EndTutorial raises the ended event, which can start a follow-up tutorial through
    /// ShowAvailableTutorials, before the balloon is hidden and the object destroyed.
    /// </summary>
    void CloseTutorial(TutorialBase tutorial)
    {
      tutorial.EndTutorial();
      HideBalloon();
      Destroy(tutorial.gameObject);
    }

    /// <summary>
    /// A callback selects continueBalloon, otherwise the plain balloon. The text is always
    /// localized, the picture is cleared, and the balloon is placed heightFromCenter units above
    /// centre, 338 by default. With hideWhenCardDragged, the balloon hides while a card is dragged.
    /// </summary>
    public void ShowBalloon(string title, string description, float heightFromCenter = 338f, Action tapToContinueCallback = null, bool hideWhenCardDragged = false)
    {
      if (tapToContinueCallback != null)
      {
        selectedBalloon = continueBalloon;
      }
      else
      {
        selectedBalloon = balloon;
      }

      selectedBalloon.gameObject.SetActive(true);
      selectedBalloon.Instance.SetContent(title, null, description, true);
      selectedBalloon.Instance.Show();
      selectedBalloon.transform.localPosition = Vector3.up * heightFromCenter;

      this.CloseConcedeAndOptions();

      settingsBlocker.gameObject.SetActive(true);
      TapToContinue(tapToContinueCallback);

      if (hideWhenCardDragged)
      {
        this.playerCardController.Reference.CardDragPointer.OnCardDragBegin += this.OnCardDragBegin;
        this.playerCardController.Reference.CardDragPointer.OnCardDragEnd += this.OnCardDragEnd;
      }
    }

    public void CloseConcedeAndOptions()
    {
      // The options window is always closed; the info popup only when it has a close button.
      Service<IWindowService>.Instance.GetWindow(WindowID.GameplayOptionsWindow).Close();

      var infoPopup = Service<IWindowService>.Instance.GetWindow(WindowID.InfoPopupWindow) as InfoPopupWindow;

      if (infoPopup.HasCloseButton)
      {
        infoPopup.Close();
      }
    }

    void OnCardDragBegin(CardVisuals visuals, PointerEventData pointerEventData)
    {
      this.HideBalloon();
    }

    /// <summary>
    /// A played card ends the hide-on-drag behaviour by removing both handlers; a drag that is not
    /// played shows the balloon again.
    /// </summary>
    void OnCardDragEnd(CardVisuals visuals, bool played)
    {
      if (played)
      {
        playerCardController.Reference.CardDragPointer.OnCardDragBegin -= this.OnCardDragBegin;
        playerCardController.Reference.CardDragPointer.OnCardDragEnd -= this.OnCardDragEnd;
      }
      else
      {
        this.selectedBalloon.Instance.Show();
      }
    }

    public void HideBalloon()
    {
      if (selectedBalloon != null)
      {
        selectedBalloon.Instance.Hide();
      }

      // The settings blocker is turned off even when no balloon was ever selected.
      settingsBlocker.gameObject.SetActive(false);
    }

    public void BlockSettings()
    {
      settingsBlocker.gameObject.SetActive(true);
    }

    public void UnblockSettings()
    {
      settingsBlocker.gameObject.SetActive(false);
    }

    public void DisableInteraction()
    {
      interactionBlocker.gameObject.SetActive(true);
    }

    public void EnableInteraction()
    {
      interactionBlocker.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null callback does nothing, which is how ShowBalloon works without a continue step. The
    /// listener fires once per registration: after running the callback, it hides the button and
    /// blocker and clears all listeners.
    /// </summary>
    public void TapToContinue(Action callback)
    {
      if (callback == null)
      {
        return;
      }

      this.CloseConcedeAndOptions();
      settingsBlocker.gameObject.SetActive(true);
      continueButton.gameObject.SetActive(true);

      continueButton.onClick.AddListener(() =>
      {
        callback();
        continueButton.gameObject.SetActive(false);
        settingsBlocker.gameObject.SetActive(false);

        continueButton.onClick.RemoveAllListeners();
      });
    }

    public void Continue()
    {
      // Only acts while the continue button is active, so with nothing pending it does nothing.
      if (continueButton.IsActive())
      {
        continueButton.onClick.Invoke();
      }
    }

    /// <summary>
    /// Concrete non-generic subclasses give the serialized fields above fixed generic types.
    /// </summary>
    [Serializable]
    public class StageTutorialsOrientations : OrientationTutorials<StageTutorial>
    {
    }

    [Serializable]
    public class StageTutorials : TutorialCollection<StageTutorial, StageTutorialsOrientations>
    {
    }

    [Serializable]
    public class WindowTutorialsOrientations : OrientationTutorials<WindowTutorial>
    {
    }

    [Serializable]
    public class WindowTutorials : TutorialCollection<WindowTutorial, WindowTutorialsOrientations>
    {
    }

    [Serializable]
    public class SpecificTutorialsOrientations : OrientationTutorials<TutorialBase>
    {
    }

    [Serializable]
    public class SpecificTutorials : TutorialCollection<TutorialBase, SpecificTutorialsOrientations>
    {
    }
  }
}
