using UnityEngine;

namespace Pelsara.Framework.SubPrefab
{
    /// <summary>
    /// Places an instance of another prefab under this object: made on Awake, or on first use
    /// of Instance, and set up by OnInstantiate.
    /// </summary>
    public class SubPrefab<T> : MonoBehaviour where T : Component
    {
        [SerializeField]
        private T prefab;

        private T instance;

        public T Instance
        {
            get { return instance != null ? instance : Instantiate(); }
        }

        /// <summary>
        /// Makes the instance if there is none yet, and returns it.
        /// </summary>
        public T Instantiate()
        {
            if (instance == null)
            {
                instance = Instantiate(prefab, transform, false);
                OnInstantiate();
            }
            return instance;
        }

        public virtual void OnInstantiate()
        {
        }

        protected virtual void Awake()
        {
            Instantiate();
        }
    }
}
