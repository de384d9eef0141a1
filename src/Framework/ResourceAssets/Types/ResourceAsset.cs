using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    /// <summary>
    /// A reference to an asset under Resources, by registry GUID and path, loaded while someone
    /// uses it: Get loads it for a user, and it is unloaded once every user has let it go.
    /// </summary>
    [Serializable]
    public class ResourceAsset<T> where T : UnityEngine.Object
    {
        [SerializeField]
        private string guid;

        [SerializeField]
        private string path;

        private T asset;
        private readonly HashSet<object> users = new HashSet<object>();

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(path); }
        }

        public ResourceRegistryEntry GetRegistryEntry()
        {
            return new ResourceRegistryEntry(guid, path);
        }

        public T Get(object user)
        {
            users.Add(user);
            if (asset == null)
            {
                asset = Resources.Load<T>(path);
            }
            return asset;
        }

        public void Unload(object user)
        {
            if (users.Remove(user) && users.Count == 0 && asset != null)
            {
                if (!(asset is GameObject))
                {
                    Resources.UnloadAsset(asset);
                }
                asset = null;
            }
        }
    }

    /// <summary>
    /// Where a resource asset is registered: its GUID and its path under Resources.
    /// </summary>
    public struct ResourceRegistryEntry
    {
        public ResourceRegistryEntry(string guid, string path)
        {
            Guid = guid;
            Path = path;
        }

        public string Guid { get; private set; }

        public string Path { get; private set; }
    }

    [Serializable]
    public class ResourceSprite : ResourceAsset<Sprite>
    {
    }

    [Serializable]
    public class ResourceGameObject : ResourceAsset<GameObject>
    {
    }
}
