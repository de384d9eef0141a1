/*
 * Tints a SpriteRenderer by multiplying the color it had at construction by a settable tint. Each
 * change is computed from that starting color, so tints do not compound, and Reset restores the
 * starting color.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class RecolorableSprite
    {
        private SpriteRenderer sprite;
        
        private Color originalColor;

        private Color multipliedColor = Color.white;

        public RecolorableSprite(SpriteRenderer sprite)
        {
            this.sprite = sprite;
            this.originalColor = sprite.color;
        }

        public Color Color
        {
            get { return this.multipliedColor; }

            set
            {
                this.multipliedColor = value;
                // Example: an original color of (1, 0.5, 0.5, 0.8) times a tint of (0.5, 1, 1,
                // 0.5) gives (0.5, 0.5, 0.5, 0.4).
                this.sprite.color = this.originalColor * this.multipliedColor;
            }
        }

        /// <summary>
        /// Changes only the tint's alpha, so the final alpha is the original alpha times fraction.
        /// </summary>
        public void SetOpacity(float fraction)
        {
            Color color = this.Color;
            color.a = fraction;
            this.Color = color;
        }

        public void Reset()
        {
            this.sprite.color = this.originalColor;
            this.multipliedColor = Color.white;
        }
    }
}
