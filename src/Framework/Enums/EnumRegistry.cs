using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// Finds the enum registries by GUID. Each concrete registry type ships as the data asset
    /// Resources/Enums/&lt;TypeName&gt;; all of them are loaded on first use.
    /// </summary>
    public static class EnumRegistry
    {
        private const string ResourcesFolder = "Enums/";

        private static List<EnumAsset> enums;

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

        private static List<EnumAsset> Enums
        {
            get
            {
                if (enums == null)
                {
                    enums = typeof(EnumAsset).Assembly.GetTypes()
                        .Where(type => typeof(EnumAsset).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                        .Select(Load)
                        .Where(asset => asset != null)
                        .ToList();
                }
                return enums;
            }
        }

        private static EnumAsset Load(Type type)
        {
            try
            {
                return Resources.Load(ResourcesFolder + type.Name, type) as EnumAsset;
            }
            catch (Exception exception)
            {
                // One registry that fails to load leaves the others usable.
                Debug.LogException(exception);
                return null;
            }
        }
    }
}
