/*
 * Draws the name of the EventSystem's selected object as white text along the top of the screen on
 * every GUI pass.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Utilities {
    public class EventSystemDebugging : MonoBehaviour {
        private void OnGUI() {
            int w = Screen.width;
            int h = Screen.height;

            GUIStyle style = new GUIStyle();

            // The label strip and font size are both 2% of screen height in integer maths: 1080 px
            // gives 21 px.
            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = new Color(1f, 1f, 1f, 1f);

            string text;
            try {
                // When nothing is selected this throws, and the exception text plus the current
                // EventSystem is shown instead.
                text = EventSystem.current.currentSelectedGameObject.name;
            } catch (System.Exception e) { text = e.ToString() + " -- " + EventSystem.current; }

            GUI.Label(rect, text, style);
        }
    }
}
