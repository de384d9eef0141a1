/*
 * Persists a dictionary of values under one PlayerPrefs key as JSON, with static state per TKey
 * type. A subclass must call Initialize before any get or set. Every SetData rewrites the whole
 * dictionary to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Framework.External;
using System.Linq;

namespace Pelsara.Mirage.Data
{
    public class DataStorage<TKey>
    {
        /// <summary>
        /// Static fields exist once per closed type, so two subclasses with the same TKey share one
        /// dictionary, and whichever Initialize ran last sets the key.
        /// </summary>
        static Dictionary<TKey, object> storage;
        static string key;


        protected static void Initialize(string dataStorageKey)
        {
            DataStorage<TKey>.key = dataStorageKey;
            var json = PlayerPrefs.GetString(DataStorage<TKey>.key, string.Empty);

            JsonWrapper.FromJson(json, ref DataStorage<TKey>.storage);
            // When nothing is loaded, an empty dictionary is created and saved at once, so the key
            // exists in PlayerPrefs afterwards.
            if (DataStorage<TKey>.storage == null)
            {
                DataStorage<TKey>.storage = new Dictionary<TKey, object>();

                SaveData();
            }
        }

        static void SaveData()
        {
            var json = JsonWrapper.ToJson(DataStorage<TKey>.storage, false);
            PlayerPrefs.SetString(DataStorage<TKey>.key, json);
        }

        public static void SetData<TData>(TKey key, TData value)
        {
            DataStorage<TKey>.storage[key] = value;

            SaveData();
        }

        public static TData GetData<TData>(TKey key, TData defaultValue = default(TData))
        {
            object rawValue;
            if (!DataStorage<TKey>.storage.TryGetValue(key, out rawValue))
            {
                return defaultValue;
            }

            // A missing key returns defaultValue. A stored value of another type returns
            // default(TData) instead, since OfType filters it out.
            TData data = new List<object> { rawValue }.OfType<TData>().FirstOrDefault();
            return data;
        }
    }
}
