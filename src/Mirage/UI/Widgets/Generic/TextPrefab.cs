/*
 * Holds a TextMeshProUGUI reference and sets its text on request; TextSubPrefab uses it to apply
 * serialized text.
 */
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class TextPrefab : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI text;

        public void SetText(string text)
        {
            this.text.text = text;
        }
    }
}
