using System.Collections;
using UnityEngine;

public class DistortedController : MonoBehaviour
{
    [SerializeField]
    private DistortedGroup frontGroup;

    [SerializeField]
    private DistortedGroup backGroup;

    [SerializeField]
    private Color[] colors;

    [SerializeField]
    private float duration = 0.2f;

    private void Start()
    {
        frontGroup.Hide();
        backGroup.Hide();
    }

    private void Update()
    {
        // for debug
        if (Input.GetKeyDown(KeyCode.I))
        {
            StartCoroutine(FadeIn(colors[Random.Range(0, colors.Length)], colors[Random.Range(0, colors.Length)]));
        }

        if (Input.GetKeyDown(KeyCode.O))
        {          
            FadeOut();
        }
    }

    private IEnumerator FadeIn(Color frontColor, Color backColor)
    {
        bool fadeOut = frontGroup.IsShown;

        if (fadeOut)
        {
            backGroup.SetColors(frontGroup.FrontColor, frontGroup.BackColor);
            backGroup.Show();
        }

        frontGroup.SetColors(frontColor, backColor);
        frontGroup.FadeIn(duration);

        // Half the duration, e.g. 0.1 s at the default 0.2, passes before the back layer starts
        // fading out.
        yield return new WaitForSeconds(0.5f * duration);

        if (fadeOut)
        {
            backGroup.FadeOut(duration);
        }
    }

    private void FadeOut()
    {
        if (frontGroup.IsShown)
        {
            frontGroup.Hide();
            // Hide leaves the stored colors intact, so they can still be copied here after it.
            backGroup.SetColors(frontGroup.FrontColor, frontGroup.BackColor);
            backGroup.Show();
            backGroup.FadeOut(duration);
        }
    }
}
