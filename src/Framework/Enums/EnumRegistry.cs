using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// Finds the enum registries by GUID among the loaded assets. Each concrete registry type
    /// ships as the data asset Resources/Enums/&lt;TypeName&gt;; all of them are loaded on first
    /// use, and a registry loaded from another path is found as well.
    /// </summary>
    public static class EnumRegistry
    {
        private const string ResourcesFolder = "Enums/";

        private static bool loaded;

        public static EnumAsset GetEnum(string guid)
        {
            return Enums.FirstOrDefault(asset => asset.Guid == guid);
        }

        /// <summary>
        /// The registry listing items of type T.
        /// </summary>
        public static Enum<T> GetEnum<T>() where T : EnumItem
        {
            return Enums.OfType<Enum<T>>().FirstOrDefault();
        }

        private static IEnumerable<EnumAsset> Enums
        {
            get
            {
                if (!loaded)
                {
                    loaded = true;
                    foreach (Type type in typeof(EnumAsset).Assembly.GetTypes())
                    {
                        if (typeof(EnumAsset).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                        {
                            Load(type);
                        }
                    }
                }
                return Resources.FindObjectsOfTypeAll<EnumAsset>();
            }
        }

        private static void Load(Type type)
        {
            try
            {
                Resources.Load(ResourcesFolder + type.Name, type);
            }
            catch (Exception exception)
            {
                // One registry that fails to load leaves the others usable.
                Debug.LogException(exception);
            }
        }
    }
}
