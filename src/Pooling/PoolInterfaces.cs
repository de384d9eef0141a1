using UnityEngine;

namespace Pelsara.Pooling
{
    /// <summary>
    /// A table of pooled prefabs that registers itself with SimplePool and finds a prefab by
    /// index or by the key it is registered under.
    /// </summary>
    public interface IPoolController
    {
        void Register();

        GameObject GetPrefab(int index);

        GameObject GetPrefab<T>(T type);
    }

    /// <summary>
    /// A pooled prefab and how many copies are made up front.
    /// </summary>
    public interface IPoolData
    {
        GameObject Prefab { get; }

        int PreloadAmount { get; }
    }

    /// <summary>
    /// Pool data keyed by an enum value.
    /// </summary>
    public interface IPoolData<T> : IPoolData
    {
        T Type { get; }
    }

    /// <summary>
    /// Called once on a component when its object is made for the pool.
    /// </summary>
    public interface IOnPool
    {
        void OnPool();
    }

    /// <summary>
    /// Called on a component each time its object is taken from the pool.
    /// </summary>
    public interface IOnSpawn
    {
        void OnSpawn();
    }

    /// <summary>
    /// Called on a component each time its object goes back to the pool.
    /// </summary>
    public interface IOnDespawn
    {
        void OnDespawn();
    }
}
