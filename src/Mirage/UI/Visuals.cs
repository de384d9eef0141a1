/*
 * Abstract base for UI visuals: subclasses implement Display, and Initialize marks the instance as
 * initialized.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI
{
    public abstract class Visuals : MonoBehaviour
    {
        protected bool initialized;

        public abstract void Display();

        public virtual void Initialize()
        {
            initialized = true;
        }
    }
}
