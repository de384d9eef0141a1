/*
 * Plays emotes in a speech bubble as a DOTween sequence. It loads the emote's sprites and starts
 * its animator state, scales the bubble in, holds, then unloads the sprites and shrinks the
 * bubble. A call made while an earlier sequence is still running is delayed until that one ends,
 * so emotes queue rather than overlap.
 */
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class EmoteDisplay : MonoBehaviour, IOnWindowShow
    {
        [SerializeField]
        private Image bubble;
        [SerializeField]
        private Image[] images;
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Vector3 bubbleScale = Vector3.one;

        /// <summary>
        /// The last sequence built, used only to compute how long the next emote must wait.
        /// </summary>
        private Sequence previousSequence;

        public void OnWindowShow()
        {
            bubble.transform.localScale = Vector3.zero;
        }

        public void ShowEmote(EmoteVisualsDataItem emote, TweenCallback onFinished = null)
        {
            Sequence sequence = DOTween.Sequence();

            // The fixed steps take 0.1 + 0.35 + 2.8 + 0.2 = 3.45 s. For example, if a 3.45 s
            // sequence is 1 s in, the new one waits 3.45 − 1 + 0.1 = 2.55 s.
            float seqenceStart = 0.1f;
            if(previousSequence != null && !previousSequence.IsComplete())
            {
                seqenceStart = previousSequence.Duration() - previousSequence.Elapsed() + 0.1f;
            }
            Debug.Log("Startdelay: " + seqenceStart);
            sequence.AppendInterval(seqenceStart);
            sequence.AppendCallback(() =>
            {
                bubble.transform.localScale = Vector3.zero;
                for (int i = 0; i < images.Length; i++)
                {
                    Image image = images[i];
                    image.sprite = null;
                    image.transform.localScale = Vector3.zero;
                    // Images beyond the emote's asset count stay empty at zero scale. For the
                    // rest, the pivot becomes the sprite's own pivot as a fraction of its size: a
                    // pivot of (32, 16) in a 64×64 rect gives (0.5, 0.25).
                    if (i >= emote.AnimationAssets.Length)
                        continue;

                    ResourceSprite resourceSprite = emote.AnimationAssets[i];
                    image.sprite = resourceSprite.Get(image);
                    image.rectTransform.pivot = new Vector2(image.sprite.pivot.x/image.sprite.textureRect.width,image.sprite.pivot.y/image.sprite.textureRect.height);
                }
                animator.Play(emote.StateName);
            });
            sequence.AppendCallback(() =>
            {
                for (int i = 0; i < images.Length; i++)
                {
                    if (i >= emote.AnimationAssets.Length)
                        continue;

                    Image image = images[i];
                    image.transform.localScale = bubbleScale;
                }
            });
            sequence.Append(bubble.transform.DOScale(bubbleScale, 0.35f).SetEase(Ease.OutBack));
            // onFinished runs right after the bubble has scaled in, before the 2.8 s hold.
            sequence.AppendCallback(onFinished);
            sequence.AppendInterval(2.8f);
            sequence.AppendCallback(() =>
            {
                for (int i = 0; i < images.Length; i++)
                {
                    Image image = images[i];
                    image.sprite = null;
                    image.transform.localScale = Vector3.zero;
                    if (i >= emote.AnimationAssets.Length)
                        continue;

                    ResourceSprite resourceSprite = emote.AnimationAssets[i];
                    // After the hold, each shown image is cleared and its sprite is unloaded.
                    resourceSprite.Unload(image);
                }
            });
            sequence.Play();
            sequence.Append(bubble.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack));

            previousSequence = sequence;
        }
    }
}
