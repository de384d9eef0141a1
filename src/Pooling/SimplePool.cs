/*
 * Keeps one stack of despawned instances per prefab and hands them out again. Spawn pops a live
 * instance or makes one through Create, places and activates it and calls its IOnSpawn components.
 * Despawn calls IOnDespawn, deactivates the instance and pushes it onto the stack of the prefab
 * its PoolMember records. The member's spawned flag and spawnCount guard against double despawns
 * and stale lifetime timers.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using UnityEngine;

namespace Pelsara.Pooling
{
    /// <summary>
    /// Reuses instances of prefabs: Spawn takes a despawned instance of the prefab, or makes a new
    /// one, and Despawn puts it back inactive. Pool controllers registered under a key type let
    /// objects be spawned by their pool data or enum value.
    /// </summary>
    public static class SimplePool
    {
        /// <summary>
        /// Keyed by the type T used at registration; registering again under the same type replaces
        /// the controller.
        /// </summary>
        private static readonly Dictionary<Type, IPoolController> controllers = new Dictionary<Type, IPoolController>();
        private static readonly Dictionary<GameObject, Stack<PoolMember>> pools = new Dictionary<GameObject, Stack<PoolMember>>();

        public static void RegisterPoolController<T>(IPoolController controller)
        {
            controllers[typeof(T)] = controller;
        }

        public static void AddObjectsToPool(GameObject prefab, int amount)
        {
            // Each copy fires IOnPool when it is made and is deactivated before it is pushed; an
            // amount of 0 or less adds nothing.
            for (int i = 0; i < amount; i++)
            {
                PoolMember member = Create(prefab);
                member.gameObject.SetActive(false);
                Pool(prefab).Push(member);
            }
        }

        public static GameObject Spawn(GameObject prefab)
        {
            return Spawn(prefab, prefab.transform.position, prefab.transform.rotation).gameObject;
        }

        /// <summary>
        /// Spawns the prefab; with a lifetime above 0 it is despawned after that many seconds.
        /// </summary>
        public static PoolMember Spawn(GameObject prefab, Vector3 position, Quaternion rotation, float lifetime = 0f)
        {
            Stack<PoolMember> pool = Pool(prefab);
            PoolMember member = null;
            // Instances destroyed while pooled compare equal to null under Unity's equality, so
            // they are popped and skipped.
            while (member == null && pool.Count > 0)
            {
                member = pool.Pop();
            }
            if (member == null)
            {
                member = Create(prefab);
            }
            else
            {
                // Detaches a reused instance from any parent it was given, so it spawns at the
                // scene root like a new one.
                member.transform.SetParent(null);
            }
            member.transform.position = position;
            member.transform.rotation = rotation;
            member.spawned = true;
            // The lifetime timer below captures this count. Example: spawned with lifetime 5, the
            // count becomes 1; despawned at 2 s and spawned again, it becomes 2, so at 5 s the old
            // timer sees 2, not 1, and leaves the new spawn alone.
            int spawn = ++member.spawnCount;
            member.gameObject.SetActive(true);
            foreach (IOnSpawn listener in member.GetComponentsInChildren<IOnSpawn>(true))
            {
                listener.OnSpawn();
            }
            if (lifetime > 0f)
            {
                Routine.WaitForSeconds(lifetime, () =>
                {
                    if (member != null && member.spawnCount == spawn)
                    {
                        Despawn(member.gameObject);
                    }
                });
            }
            return member;
        }

        public static PoolMember SpawnType<T>(T type)
        {
            return SpawnType(type, Vector3.zero, Quaternion.identity);
        }

        public static PoolMember SpawnType<T>(T type, Vector3 position)
        {
            return SpawnType(type, position, Quaternion.identity);
        }

        /// <summary>
        /// Spawns the prefab that the controller registered under T gives for the value.
        /// </summary>
        public static PoolMember SpawnType<T>(T type, Vector3 position, Quaternion rotation, float lifetime = 0f)
        {
            // Throws KeyNotFoundException when no controller is registered under T, which is the
            // argument's compile-time type.
            return Spawn(controllers[typeof(T)].GetPrefab(type), position, rotation, lifetime);
        }

        public static void Despawn(Component component)
        {
            Despawn(component.gameObject);
        }

        /// <summary>
        /// Puts a pooled object back; an object the pool did not make is destroyed.
        /// </summary>
        public static void Despawn(GameObject instance)
        {
            PoolMember member = instance.GetComponent<PoolMember>();
            if (member == null)
            {
                UnityEngine.Object.Destroy(instance);
                return;
            }
            // A second Despawn would push the instance twice and let two spawns share it, so a
            // member that is already despawned is ignored.
            if (!member.spawned)
            {
                return;
            }
            member.spawned = false;
            foreach (IOnDespawn listener in member.GetComponentsInChildren<IOnDespawn>(true))
            {
                listener.OnDespawn();
            }
            member.gameObject.SetActive(false);
            Pool(member.prefab).Push(member);
        }

        private static PoolMember Create(GameObject prefab)
        {
            GameObject instance = UnityEngine.Object.Instantiate(prefab);
            PoolMember member = instance.GetComponent<PoolMember>() ?? instance.AddComponent<PoolMember>();
            member.prefab = prefab;
            foreach (IOnPool listener in instance.GetComponentsInChildren<IOnPool>(true))
            {
                listener.OnPool();
            }
            return member;
        }

        private static Stack<PoolMember> Pool(GameObject prefab)
        {
            Stack<PoolMember> pool;
            if (!pools.TryGetValue(prefab, out pool))
            {
                // Stacks are made on first use, whether by Spawn, Despawn or preloading.
                pools[prefab] = pool = new Stack<PoolMember>();
            }
            return pool;
        }
    }
}
