/*
 * Colors a model by player: every listed renderer gets the remote material for
 * PlayerType.RemotePlayer and the local material for any other type.
 */
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    public class PlayerColorVisualizer : MonoBehaviour
    {

        [SerializeField]
        private Material localPlayerMaterial;
        [SerializeField]
        private Material remotePlayerMaterial;

        [SerializeField]
        private Renderer[] renderers;

        public void SetPlayerColor(PlayerType playerType)
        {
            Material material = localPlayerMaterial;

            if (playerType == PlayerType.RemotePlayer)
            {
                material = remotePlayerMaterial;
            }

            // Every renderer in the array receives the same material.
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material = material;
            }
        }
    }
}
