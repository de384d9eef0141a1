using System.Linq;
using System.Collections.Generic;
using Pelsara.Framework.Enums;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Pooling
{
    ///<summary>
    /// This class is used as a base class to map types to their pooled prefab.
    ///</summary>
    ///<typeparam name="TData">The data type that inherits from BaseStormboundPoolData</typeparam>
    public abstract class BaseStormboundPoolController<TData> : Enum<TData>, IPoolController
        where TData : BaseStormboundPoolData
    {
        ///<summary>
        /// Register all pools with the SimplePool class so we can access them by any object.
        /// Also populate the pool by the number of preloads items are supposed to have.
        ///</summary>
        public void Register() {
            SimplePool.RegisterPoolController<TData>(this);

            // Every item in the list has to derive from BaseStormboundPoolData; otherwise the cast
            // produces null and reading Prefab throws.
            for(int i = 0; i < items.Count; ++i) {
                BaseStormboundPoolData item = items[i] as BaseStormboundPoolData;
                SimplePool.AddObjectsToPool(item.Prefab, item.PreloadAmount);
            }
        }

        ///<summary>
        /// This function returns a prefab given an index.
        ///</summary>
        ///<param name="index">The index of the table we wish to have the prefab for</param>
        public virtual GameObject GetPrefab(int index) {
            // Looks up by position in Values, so the index has to fall within the item count.
            TData typeData = Values[index];
            return typeData.Prefab;
        }

        ///<summary>
        /// This function returns a prefab given an object.
        ///</summary>
        ///<param name="type">The type argument the prefab belongs to</param>
        public virtual GameObject GetPrefab<T>(T type) {
            // Only an instance of TData will match. Anything else, including an enum value, makes
            // this return null.
            var typedData = (object)type as TData;
            if(typedData == null)
                return null;
            
            return typedData.Prefab;
        }
    }

    ///<summary>
    /// This class is used as a base class to map enum to their pooled prefab.
    ///</summary>
    ///<typeparam name="TData">The data type that inherits from BaseStormboundPoolData</typeparam>
    public abstract class BaseStormboundPoolController<TData, TEnum> : Enum<TData>, IPoolController
        where TData : BaseStormboundPoolData<TEnum>
        where TEnum : struct, System.IConvertible
    {
        private Dictionary<TEnum, TData> dataDictionary = new Dictionary<TEnum, TData>();
        ///<summary>
        /// Register all pools with the SimplePool class so we can access them by any object.
        /// Also populate the pool by the number of preloads items are supposed to have.
        ///</summary>
        public void Register() {
            // The controller is registered under TEnum instead of TData, which lets callers look
            // it up by the enum type.
            SimplePool.RegisterPoolController<TEnum>(this);

            for(int i = 0; i < items.Count; ++i) {
                var item = items[i] as TData;
                SimplePool.AddObjectsToPool(item.Prefab, item.PreloadAmount);
                // Dictionary.Add throws on a duplicate key, so two items that share the same Type
                // stop registration partway through, with earlier items already preloaded. Lookups
                // return nothing until Register has run.
                dataDictionary.Add(item.Type, item);
            }
        }

        ///<summary>
        /// This function returns a prefab given an object.
        ///</summary>
        ///<param name="type">The type argument the prefab belongs to</param>
        public GameObject GetPrefab<T>(T type) {
            TData data;
            // T has to be TEnum itself, or the unboxing cast throws; a type that is not registered
            // returns null.
            if(dataDictionary.TryGetValue((TEnum)(object)type, out data)) {
                return data.Prefab;
            }

            return null;
        }

        public GameObject GetPrefab(int index) {
            // Goes by dictionary enumeration order rather than position in the list, and it walks
            // the entries on every call.
            var dataItem = dataDictionary.ElementAt(index);
            TData item = dataItem.Value;
            return item.Prefab;
        }
    }
}
