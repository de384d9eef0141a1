/*
 * Changes the screen resolution in a coroutine: ChangeResolutionTo rejects a zero dimension,
 * otherwise SlowResolutionChange waits for the end of the frame, applies the resolution, waits 0.2
 * seconds and then raises ResolutionChanged. Listeners therefore hear of the change a short time
 * later rather than in the same frame. SetFullScreen reuses the current window size.
 */
using System;
using Pelsara.Mirage.Client.Board;
using UnityEngine;
using System.Collections;

namespace Pelsara.Mirage.Graphics
{
    public class ResolutionService : MonoBehaviour
    {
        public void ChangeResolutionTo(int width, int height, bool fullScreen)
        {
            // If either dimension is zero, it only logs and returns, leaving the resolution as it
            // is; negative values are not caught here.
            if (width == 0 || height == 0)
            {
                Debug.LogErrorFormat("Chose invalid resolution {0}. Falling back to {1}.",
                    width + ":" + height, Screen.currentResolution);
                return;
            }

                Debug.Log("SetResolution first time to " + width + "x" + height + "    fullscreen  =" + fullScreen);
                StartCoroutine(SlowResolutionChange(width, height, fullScreen));
        }

        IEnumerator SlowResolutionChange(int width,int height,bool fullScreen) {

            yield return new WaitForEndOfFrame();
            Debug.Log("SetResolution actual to " + width + "x" + height + "    fullscreen  =" + fullScreen);
            Screen.SetResolution(width,height,fullScreen);
            // ResolutionChanged fires only after this delay, not in the frame where SetResolution
            // was called.
            yield return new WaitForSeconds(0.2f);
            Debug.Log("before ResolutionChanged");
            if (ResolutionChanged != null)
            {
                ResolutionChanged();
            }
            Debug.Log("after ResolutionChanged");

            yield return null;

        }

        public void SetFullScreen(bool fullScreen)
        {
            // The local names are crossed, but so is the argument order below, so
            // ChangeResolutionTo still receives (Screen.width, Screen.height).
            int height = Screen.width;
            int width = Screen.height;
            Debug.Log("Setting full screen to " + fullScreen);
            ChangeResolutionTo(height,width, fullScreen);
        }

        public event Action ResolutionChanged;
    }
}
