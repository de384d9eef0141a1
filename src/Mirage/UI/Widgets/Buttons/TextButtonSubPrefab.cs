/*
 * Keeps a label and sprite set in the inspector and applies them to the instantiated TextButton,
 * which hides its label or image when they are empty.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class TextButtonSubPrefab : SubPrefab<TextButton>
    {
        [SerializeField]
        protected string text = default;

        [SerializeField]
        protected Sprite sprite = default;

        public override void OnInstantiate()
        {
            Instance.SetText(text);
            Instance.SetImage(sprite);
        }
    }
}
