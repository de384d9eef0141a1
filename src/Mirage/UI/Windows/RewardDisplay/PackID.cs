/*
 * Holds a pack identifier and pack type set in the inspector, exposed as read-only properties.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class PackID : MonoBehaviour
    {
        [SerializeField] private string packID = default;
        [SerializeField] private PackType packType = default;

        public string PackId
        {
            get
            {
                return packID;
            }
        }

        public PackType PackType
        {
            get
            {
                return packType;
            }
        }
    }
}
