using System;
using UnityEngine;

namespace Pelsara.Framework.Core.ServiceLocator
{
    /// <summary>
    /// Holds the one registered instance of a service type. A concrete service class asked for
    /// before anything registered it is made on first use: a MonoBehaviour on its own
    /// GameObject kept across scene loads, a plain class through its constructor. An interface or
    /// abstract type with nothing registered gives null.
    /// </summary>
    public static class Service<T> where T : class
    {
        private static T instance;
        private static Action<T> waiting;

        /// <summary>
        /// The registered instance, made on first use where the type can be made.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null && !typeof(T).IsAbstract && !typeof(T).IsInterface)
                {
                    Create();
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers the instance. An instance already registered is only replaced when
        /// overwrite is set. IOnRegister.OnRegister runs once the instance is registered, then
        /// the callbacks that waited for it.
        /// </summary>
        public static void Register(T service, bool overwrite = false)
        {
            if (instance != null && !overwrite && !ReferenceEquals(instance, service))
            {
                Debug.LogWarningFormat("Service {0} is already registered", typeof(T).Name);
                return;
            }
            instance = service;
            (service as IOnRegister)?.OnRegister();
            Action<T> callbacks = waiting;
            waiting = null;
            callbacks?.Invoke(service);
        }

        public static void Unregister()
        {
            instance = null;
        }

        /// <summary>
        /// Calls back with the instance at once when there is one (or it can be made), else once
        /// it is registered.
        /// </summary>
        public static void WaitForInstance(Action<T> callback)
        {
            T service = Instance;
            if (service != null)
            {
                callback(service);
            }
            else
            {
                waiting += callback;
            }
        }

        private static void Create()
        {
            T created;
            if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
            {
                GameObject owner = new GameObject(typeof(T).Name);
                UnityEngine.Object.DontDestroyOnLoad(owner);
                // Awake may register the component itself.
                created = owner.AddComponent(typeof(T)) as T;
            }
            else
            {
                created = (T)Activator.CreateInstance(typeof(T), true);
            }
            if (instance == null)
            {
                Register(created);
            }
        }
    }
}
