/*
 * Shows a notice whose child image and text fade in, hold and fade out, then starts the game
 * through the splash window. Awake schedules the fades and a delayed Continue, and a pointer press
 * calls Continue at once. The started flag makes StartGame run only once, whichever comes first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Framework.Routines;

public class Attention : MonoBehaviour, IPointerDownHandler
{
        [SerializeField] SplashWindow splash;
        [SerializeField] float timeVisible = 3.8f;
        [SerializeField] float timeTween = 0.8f;
        [SerializeField] float timeDisplayed = 5.4f;
        bool started;

        void Awake()
        {
                Image img = GetComponentInChildren<Image>();
                img.DOFade(0, 0f);
                img.DOFade(1, timeTween).OnComplete(delegate() 
                {
                        Routine.WaitForSeconds(timeVisible, () => img.DOFade(0, timeTween));
                });
                
                Text txt = GetComponentInChildren<Text>();
                txt.DOFade(0, 0f);
                txt.DOFade(1, timeTween).OnComplete(delegate() 
                {
                        Routine.WaitForSeconds(timeVisible, () => txt.DOFade(0, timeTween));
                });
                
                
                // With the defaults, the fade-out starts at 0.8 + 3.8 = 4.6 s and ends at 5.4 s,
                // which is when this call fires.
                Routine.WaitForSeconds(timeDisplayed, ()=> Continue());
        }

        void Continue()
        {
                if (started) return;
                started = true;
                splash.StartGame();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
                // Kills every DOTween tween in the app, not only these fades.
                DOTween.Clear(true);
                // The delayed Continue from Awake is not cancelled here; Continue starts the
                // game only once.
                Continue();
        }
}
