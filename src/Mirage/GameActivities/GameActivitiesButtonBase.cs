/*
 * Wires the required Button's click to the abstract OnClick in Awake and unhooks it in OnDestroy,
 * so subclasses only supply the click action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.GameActivities
{
    [RequireComponent(typeof(Button))]
    public abstract class GameActivitiesButtonBase : MonoBehaviour
    {
        private Button button;
        protected abstract void OnClick();

        private void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            button.onClick.RemoveListener(OnClick);
        }
    }
}
