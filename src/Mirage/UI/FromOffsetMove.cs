/*
 * Acts as a layout animator that applies the target size at once. For children whose index lies in
 * minIndex..maxIndex, it then jumps them to an offset and tweens them to the target position;
 * outside that range only the size is applied.
 */
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
    public class FromOffsetMove : MonoBehaviour, ILayoutAnimation
    {
        [SerializeField] Vector2 offset;
        [SerializeField] uint minIndex;
        [SerializeField] uint maxIndex = uint.MaxValue;
        [SerializeField] bool isRelative = true;
        [SerializeField] Ease easeType;
        [SerializeField] float duration = 0.5f;
        [SerializeField] float stagger = 0.1f;
        [SerializeField] float delay = 0.1f;

        public void Animate(RectTransform trans, Vector2 pos, Vector2 size, int index)
        {
            trans.sizeDelta = size;
            if (index < minIndex || index > maxIndex)
            {
                return;
            }

            trans.anchoredPosition = isRelative ? pos + offset : offset;
            // Each child starts later by stagger; for example, index 3 with delay 0.1 and stagger
            // 0.1 starts after 0.4 s.
            trans.DOAnchorPos(pos, duration).SetDelay(delay + stagger * index).SetEase(easeType);
        }
    }
}
