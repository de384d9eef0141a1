/*
 * Exposes a Transform assigned in the inspector through a read-only property. Other code can read
 * that point but cannot reassign it.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Pelsara.Mirage.Camera;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class PositionGetter : MonoBehaviour
    {
        [SerializeField] 
        private Transform exposedPosition;

        public Transform ExposedPosition
        {
            get { return exposedPosition; }
        }
    }
}
