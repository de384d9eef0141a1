using UnityEngine;

namespace Pelsara.Pooling
{
    /// <summary>
    /// Marks an object made by SimplePool and remembers the prefab it belongs to.
    /// </summary>
    public class PoolMember : MonoBehaviour
    {
        internal GameObject prefab;
        internal bool spawned;
        internal int spawnCount;

        public void Despawn()
        {
            SimplePool.Despawn(this);
        }
    }
}
