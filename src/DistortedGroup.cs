/*
 * Holds a front and a back UI Image and animates them between transparent and two stored colors.
 * SetColors must run before Show, FadeIn or FadeOut, since all of them read the stored colors.
 * Each fade runs in two halves. Fading in first brings the front image up to the back color, then
 * moves the front to the front color while the back image appears. Fading out reverses this and
 * hides the group at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DistortedGroup : MonoBehaviour
{
    [SerializeField]
    private Image frontImage;

    [SerializeField]
    private Image backImage;

    private bool isShown;

    private Color backColor, frontColor;

    public bool IsShown
    {
        get
        {
            return isShown;
        }
    }

    public Color BackColor
    {
        get
        {
            return backColor;
        }
    }

    public Color FrontColor
    {
        get
        {
            return frontColor;
        }
    }

    public void SetColors(Color frontColor, Color backColor)
    {
        this.frontColor = frontColor;
        this.backColor = backColor;
    }

    public void FadeIn(float duration)
    {       
        StartCoroutine(FadeInRoutine(duration));
    }

    public void FadeOut(float duration)
    {
        Debug.Log("fade out");
        StartCoroutine(FadeOutRoutine(duration));
    }

    private IEnumerator FadeInRoutine(float duration)
    {
        Show();

        Color fadedColor = backColor;
        // A transparent copy of the back color, so only alpha moves toward zero and the hue does
        // not shift.
        fadedColor.a = 0;

        // Both images start fully transparent, overriding the colors Show just applied.
        frontImage.color = fadedColor;
        backImage.color = fadedColor;

        StartCoroutine(FadeImage(frontImage, fadedColor, backColor, duration / 2));

        yield return new WaitForSeconds(duration / 2);

        StartCoroutine(FadeImage(frontImage, backColor, frontColor, duration / 2));
        StartCoroutine(FadeImage(backImage, fadedColor, backColor, duration / 2));
    }

    private IEnumerator FadeOutRoutine(float duration)
    {
        Color fadedColor = backColor;
        fadedColor.a = 0;

        StartCoroutine(FadeImage(frontImage, frontColor, backColor, duration / 2));
        StartCoroutine(FadeImage(backImage, backColor, fadedColor, duration / 2));

        yield return new WaitForSeconds(duration / 2);

        StartCoroutine(FadeImage(frontImage, backColor, fadedColor, duration / 2));
        yield return new WaitForSeconds(duration / 2);

        Hide();
    }
    
    private IEnumerator FadeImage(Image image, Color fromColor, Color toColor, float duration)
    {
        float time = 0;
        // Time.deltaTime accumulates once per frame, and the loop exits before t reaches 1, so the
        // assignment after it snaps to toColor. With a zero duration the loop is skipped and the
        // color is set at once.
        while (time < duration)
        {
            image.color = Color.Lerp(fromColor, toColor, time / duration);
            time += Time.deltaTime;
            yield return null;
        }
        image.color = toColor;
    }

    public void Show()
    {
        isShown = true;
        frontImage.gameObject.SetActive(true);
        frontImage.color = frontColor;
        backImage.gameObject.SetActive(true);
        backImage.color = backColor;
    }

    public void Hide()
    {
        isShown = false;
        frontImage.gameObject.SetActive(false);
        backImage.gameObject.SetActive(false);
    }
}
