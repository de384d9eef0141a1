/*
 * Hides its own object at startup; when the button is later shown and clicked, the application
 * quits.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour
{

    private UnityEngine.UI.Button button;

    void Start()
    {
        button = GetComponent<UnityEngine.UI.Button>();
        button.onClick.AddListener(OnButtonClick);
        gameObject.SetActive(false);
    }

    void OnButtonClick()
    {
        Application.Quit();
    }

}
