/*
 * Wraps one pooled feedforward object and its sprite renderers, so opacity can be set on all of
 * them and the object returned to the pool.
 */
using DG.Tweening;
using Pelsara.Mirage.UI.Widgets.Generic;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.UI.Scene.Feedforward
{
    public class FeedforwardVisual
    {
        PoolMember poolMember;
        RecolorableSprite[] sprites;

        public FeedforwardVisual(PoolMember poolMember)
        {
            this.poolMember = poolMember;
            // Renderers are collected once here, so children added later are not recolored.
            var spriteRenderers = poolMember.GetComponentsInChildren<SpriteRenderer>();
            sprites = new RecolorableSprite[spriteRenderers.Length];
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                sprites[i] = new RecolorableSprite(spriteRenderers[i]);
            }
        }

        public void SetOpacity(float fraction)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].SetOpacity(fraction);
            }
        }

        public void Despawn()
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                // Each sprite is reset while still spawned, before the member goes back to the
                // pool.
                sprites[i].Reset();
            }

            poolMember.Despawn();
        }
    }
}
