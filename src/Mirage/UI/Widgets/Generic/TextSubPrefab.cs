/*
 * Spawns a TextPrefab through SubPrefab and writes the serialized text into it as soon as the
 * instance exists.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class TextSubPrefab : SubPrefab<TextPrefab>
    {
        [SerializeField]
        private string text;

        public override void OnInstantiate()
        {
            Instance.SetText(text);
        }
    }
}
