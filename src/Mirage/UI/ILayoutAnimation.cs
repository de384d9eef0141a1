using UnityEngine;

namespace Pelsara.Mirage.UI
{
    /// <summary>
    /// Moves a layout child to the place AnimatedVerticalLayout computed for it, instead of the
    /// layout setting it at once.
    /// </summary>
    public interface ILayoutAnimation
    {
        void Animate(RectTransform trans, Vector2 pos, Vector2 size, int index);
    }
}
