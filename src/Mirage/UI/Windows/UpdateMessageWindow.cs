/*
 * Shows a message image loaded from a URL, at most a set number of times per message id, counting
 * the showings in PlayerPrefs. Display downloads the image, opens the window and returns a promise
 * that settles when the player dismisses it. Depending on the message's click type, dismissal is
 * through the continue button or anywhere on the background; the window closes when that promise
 * resolves or fails. The static Show gets the window from the window service and forwards to
 * Display.
 */
using MessagePack;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Pangaea.Client;
using Promises;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
  public class UpdateMessageWindow : Window
  {
    const string MESSAGE_KEY = "MIRAGE_MESSAGE_{0}";

    [SerializeField]
    Image image;

    [SerializeField]
    Button backgroundButton;

    [SerializeField]
    Button continueButton;


    public static IPromise Show(MessageData messageData)
    {
      var windowService = Service<IWindowService>.Instance;
      var updateMessageWindow = windowService.GetWindow<UpdateMessageWindow>();
      return updateMessageWindow.Display(messageData);
    }

    IEnumerator LoadImage(string url)
    {
      using (WWW www = new WWW(url))
      {
        yield return www;

        var tex = www.texture;
        // On a failed download only errors are logged and the previous sprite stays; the coroutine
        // still ends normally.
        if (www.texture == null)
        {
          Debug.LogError("url = " + url + "  error = " + www.error);
          Debug.LogError("image possibly too big in dimensions or filesize");
        }
        else
        {
          var spite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(tex.width * .5f, tex.height * .5f));
          image.sprite = spite;
          // The native size is scaled to 80%; for example, a 1000×500 texture gives an 800×400
          // image.
          image.SetNativeSize();
          image.rectTransform.sizeDelta *= 0.8f;
        }
      }
    }

    public IPromise Display(MessageData messageData)
    {
      // Check to see if this message has already been shown
      int timesShown = PlayerPrefs.GetInt(string.Format(MESSAGE_KEY, messageData.messageId), 0);
      // For example, with count 1 the first call reads 0, stores 1 and shows the message; a second
      // call reads 1 >= 1 and resolves at once.
      if(timesShown >= messageData.count)
      {
        return Promise.Resolved();
      }

      // It hasn't been show so hold onto this increment and show the message
      PlayerPrefs.SetInt(string.Format(MESSAGE_KEY, messageData.messageId), timesShown + 1);
      return Promise.Routine(LoadImage(messageData.img)).Then(() =>
      {
        var promise = new Promise();

        // With Button, only the continue button is shown; with Anywhere, the background is
        // clickable. Listeners are cleared first so repeated calls don't stack handlers, and both
        // buttons resolve the same promise.
        continueButton.gameObject.SetActive(messageData.clickType == MessageClickType.Button);
        continueButton.onClick.RemoveAllListeners();
        continueButton.onClick.AddListener(() => promise.Resolve());

        backgroundButton.interactable = messageData.clickType == MessageClickType.Anywhere;
        backgroundButton.onClick.RemoveAllListeners();
        backgroundButton.onClick.AddListener(() => promise.Resolve());

        Open();

        // The window is closed on resolve and also on error.
        return promise.Then(() =>
          {
            Close();
          })
          .Catch((Exception _) =>
          {
            Close();
          });
      });
    }
  }
}
