/*
 * Drives one tutorial speech balloon. SetContent fills the title, the description and an optional
 * picture, and looks both strings up through the localization service when asked to. Show and Hide
 * play short DOTween sequences on the transform scale and the CanvasGroup alpha. Both store their
 * sequence in one shared field and kill the previous sequence first, so starting one animation
 * while the other runs never leaves two tweens driving the same scale and alpha.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
  public class TextBalloon : MonoBehaviour
  {
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private Image image;

    private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

    private Sequence balloonTween;

    public void SetContent(string title, Sprite sprite, string description, bool localized = false)
    {
      if (localized)
      {
        title = localization.Reference.GetString(title);
        description = localization.Reference.GetString(description);
      }
      // The image is optional. When it is set, its object is hidden whenever the sprite is null,
      // so a missing picture leaves no empty box.
      if (image != null)
      {
        image.sprite = sprite;
        image.gameObject.SetActive(image.sprite != null);
      }

      titleText.text = title;
      descriptionText.text = description;
    }

    public void SetDescription(string description)
    {
      descriptionText.text = description;
    }

    public void Show()
    {
      if (balloonTween != null)
      {
        balloonTween.Kill();
      }
      gameObject.SetActive(true);

      canvasGroup.alpha = 0;

      balloonTween = DOTween.Sequence();

      // The balloon starts at 80% scale and zero alpha. It grows to full size with an OutBack
      // overshoot while fading in over the same 0.2 seconds, because Join runs the fade in
      // parallel with the appended scale.
      transform.localScale = 0.8f * Vector3.one;

      balloonTween.Append(transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack));
      balloonTween.Join(canvasGroup.DOFade(1.0f, 0.2f));

      // SetUpdate(true) runs the sequence on unscaled time, so the balloon still animates when the
      // time scale is zero.
      balloonTween.SetUpdate(true);
      balloonTween.Play();
    }

    public void Hide()
    {
      if (balloonTween != null)
      {
        balloonTween.Kill();
      }

      balloonTween = DOTween.Sequence();

      transform.localScale = 0.8f * Vector3.one;
      balloonTween.Append(transform.DOScale(Vector3.one * 0.8f, 0.2f));
      balloonTween.Join(canvasGroup.DOFade(0, 0.2f));
      // Deactivation is a callback appended after the parallel tweens, so the object stays active
      // until the 0.2-second fade has finished.
      balloonTween.AppendCallback(() => gameObject.SetActive(false));

      balloonTween.Play();
    }
  }
}
