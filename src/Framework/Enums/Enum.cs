using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// A data-driven enum: the asset listing the items of type T in order. Values is the one
    /// registry of T that EnumRegistry loads.
    /// </summary>
    public class Enum<T> : EnumAsset, IEnumerable<T> where T : EnumItem
    {
        [SerializeField]
        protected List<T> items = new List<T>();

        private static Enum<T> values;

        public static Enum<T> Values
        {
            get { return values ?? (values = EnumRegistry.GetEnum<T>()); }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T GetEnumItem(string guid)
        {
            return items.Find(item => item != null && item.Guid == guid);
        }

        public static T GetEnumItemByName(string name)
        {
            return Values == null ? null : Values.items.Find(item => item != null && item.name == name);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
