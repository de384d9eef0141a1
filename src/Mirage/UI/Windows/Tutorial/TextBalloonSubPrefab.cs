/*
 * Stores an inspector-set title, description, sprite and localization flag for a TextBalloon
 * sub-prefab and pushes them into the instance when it is created; developerExplanation is never
 * passed to the balloon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
  public class TextBalloonSubPrefab : SubPrefab<TextBalloon>
  {
    [SerializeField] private string title;
    [SerializeField] private string description;
    [SerializeField] private Sprite sprite;
    [SerializeField] private bool localized;
    [Space]
    [TextArea]
    [SerializeField]
    [Tooltip("This is a description for what the text balloon explains to make it easier to develop without having to look up what the localization text says. Not for end-users, only for developers")]
    private string developerExplanation;

    public override void OnInstantiate()
    {
      // Content is applied only in play mode, so creating the instance in the editor makes no
      // localization call.
      if (Application.isPlaying)
      {
        Instance.SetContent(title, sprite, description, localized);
      }
    }
  }
}
