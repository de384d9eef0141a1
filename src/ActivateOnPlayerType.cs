/*
 * Activates this GameObject only when the player type passed to Initialize equals the one set in
 * the inspector, and deactivates it otherwise.
 */
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

public class ActivateOnPlayerType : MonoBehaviour
{
    [SerializeField]
    private PlayerType playerType;

    public void Initialize(PlayerType type)
    {
        gameObject.SetActive(playerType == type);
    }
}
