/*
 * Tints every child SpriteRenderer by one shared multiplier while keeping each sprite's own colour
 * as captured in Start, so tints and fades can be applied and reversed. SetColor and SetAlpha
 * change the multiplier and then reapply it.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Scene {
    public class SpriteColorGroup : MonoBehaviour {
        private SpriteColorData[] sprites;

        private struct SpriteColorData {
            public SpriteRenderer sprite;
            public Color originalColor;
        }

        [SerializeField]
        private Color multipliedColor = new Color(1, 1, 1, 1);

        public Color MultipliedColor {
            get { return multipliedColor; }
        }

        private void Start() {
            // Only renderers that are children when Start runs are captured.
            SpriteRenderer[] spritesRenderers = GetComponentsInChildren<SpriteRenderer>();

            sprites = new SpriteColorData[spritesRenderers.Length];
            for (int i = 0; i < spritesRenderers.Length; i++) {
                sprites[i].sprite = spritesRenderers[i];
                sprites[i].originalColor = sprites[i].sprite.color;
            }

            ApplyColor();
        }


        private void ApplyColor() {
            for (int i = 0; i < sprites.Length; i++) {
                // Multiplies component by component: a sprite of (1, 0.5, 0.5, 1) with multiplier
                // alpha 0.2 shows as (1, 0.5, 0.5, 0.2), and since the originals are kept, raising
                // the alpha again restores it.
                sprites[i].sprite.color = multipliedColor * sprites[i].originalColor;
            }
        }

        public void SetColor(Color color) {
            multipliedColor = color;
            ApplyColor();
        }

        public void SetAlpha(float alpha) {
            multipliedColor.a = alpha;
            ApplyColor();
        }
    }
}
