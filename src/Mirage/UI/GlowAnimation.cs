/*
 * Makes a UI element and its children glow by giving all their Graphic components one shared copy
 * of a glow material and animating its _GlowMultiply value in coroutines. Meanwhile, TextMeshPro
 * texts are tinted toward the glow colour. Start must run first, because it creates the material
 * copy and caches the graphics, the texts and their original colours. Glow fades in and Reset
 * fades back out, and every Play call stops running coroutines before starting its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Pelsara.Mirage.UI
{
    public class GlowAnimation : MonoBehaviour
    {
        [SerializeField] Color color = Color.white;
        [SerializeField] float duration = 0.33f;
        [SerializeField] float glowMultiply = 0.8f;
        [SerializeField] Material materialToUse;
        private Material tempMaterial;
        private List<Graphic> graphics = new List<Graphic>();
        private TextMeshProUGUI[] texts;
        private Color[] originalTextColors;

        private void Start()
        {

            // A copy, so changing glow values here leaves materialToUse itself unchanged.
            tempMaterial = new Material(materialToUse);
            graphics.AddRange(GetComponentsInChildren<Graphic>(true));
            graphics.AddRange(GetComponents<Graphic>());

            texts = GetComponentsInChildren<TextMeshProUGUI>(true);
            originalTextColors = new Color[texts.Length];

            for (int i = 0; i < originalTextColors.Length; i++)
            {
                originalTextColors[i] = texts[i].color;
            }
        }


        public void Play()
        {
            StopAllCoroutines();
            tempMaterial.SetColor("_GlowColor", color);
            tempMaterial.SetFloat("_GlowMultiply", 0f);

            for (int i = 0; i < graphics.Count; i++)
            {
                graphics[i].material = tempMaterial;
            }
            StartCoroutine(GlowOnce());
        }

        public void Play(float start, float target)
        {
            // texts stays null until Start has run, so earlier calls do nothing.
            if (texts == null)
                return;

            StopAllCoroutines();
            tempMaterial.SetColor("_GlowColor", color);
            tempMaterial.SetFloat("_GlowMultiply", start);

            for (int i = 0; i < graphics.Count; i++)
            {
                graphics[i].material = tempMaterial;
            }

            StartCoroutine(AnimateTo(target));
        }

        public void Glow()
        {
            Play(0, glowMultiply);
        }

        /// <summary>
        /// A coroutine cannot be started on an inactive object, so in that case colours and glow
        /// are reset immediately instead of faded.
        /// </summary>
        public void Reset()
        {
            if (!gameObject.activeInHierarchy)
            {
                if (texts != null)
                {
                    for (int i = 0; i < texts.Length; i++)
                    {
                        texts[i].color = originalTextColors[i];
                    }
                    tempMaterial.SetFloat("_GlowMultiply", 0f);
                }
            }
            else
            {
                Play(glowMultiply, 0);
            }

        }

        System.Collections.IEnumerator AnimateTo(float to)
        {
            // progress falls from 1 to 0 or below, and Lerp clamps it, so the last frame lands
            // exactly on the target value. When fading in (target not 0), texts move from their
            // original colour to the glow colour; when fading out, they move back.
            float time = duration;
            float start = tempMaterial.GetFloat("_GlowMultiply");


            while (time > 0)
            {
                time -= Time.deltaTime;
                float progress = time / duration;
                tempMaterial.SetFloat("_GlowMultiply", Mathf.Lerp(to, start, progress));

                for (int i = 0; i < graphics.Count; i++)
                {
                    graphics[i].enabled = false;
                    graphics[i].enabled = true;
                }

                for (int i = 0; i < texts.Length; i++)
                {
                    if (to != 0f)
                    {
                        texts[i].color = Color.Lerp(color, originalTextColors[i], progress);
                    }
                    else
                    {
                        texts[i].color = Color.Lerp(originalTextColors[i], color, progress);
                    }
                }

                yield return null;
            }
        }

        System.Collections.IEnumerator GlowOnce()
        {
            float time = duration;
            while (time > 0)
            {
                time -= Time.deltaTime;
                // Half a sine wave: 0 at the start, 1 halfway (0.165 s of 0.33 s), and 0 again at
                // the end; negative values past the end clamp to 0 in Lerp.
                float progress = Mathf.Sin((time / duration) * Mathf.PI);
                tempMaterial.SetFloat("_GlowMultiply", Mathf.Lerp(0, glowMultiply, progress));
                yield return null;
            }

        }


    }
}
