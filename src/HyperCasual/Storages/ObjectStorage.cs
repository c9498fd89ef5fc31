/*
 * The default repository of KeyValueStores: one store per name, cached after the first lookup and
 * persisted as "<name>.json" in the ObjectStorage folder under Application.persistentDataPath.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace HyperCasual.Storages
{
    public class ObjectStorage : IKeyValueStoreRepository
    {
        public static readonly ObjectStorage Default = new ObjectStorage();

        private readonly Dictionary<string, KeyValueStore> stores = new Dictionary<string, KeyValueStore>();

        private static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "ObjectStorage"); }
        }

        public KeyValueStore Get(string key)
        {
            KeyValueStore store;
            if (!stores.TryGetValue(key, out store))
            {
                store = new KeyValueStore(Path.Combine(Folder, key + ".json"));
                stores[key] = store;
            }
            return store;
        }

        /// <summary>
        /// Empties every cached store and deletes all store files.
        /// </summary>
        public void RemoveAll()
        {
            foreach (var store in stores.Values)
            {
                store.Clear();
            }
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
