/*
 * Keeps string pairs in one JSON file. Every call reads the whole file into a dictionary, and Set
 * and Remove change that dictionary and write all of it back. The static lock spans each
 * read-modify-write, so concurrent Set and Remove calls in the process cannot overwrite each
 * other's changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    /// <summary>
    /// Key/value storage of the relational (Sqlite) mode. The relational model has no key/value
    /// table, so the pairs are kept in "storage.json" in the application's data folder; the rules
    /// are those of MongoStorageController (a missing key gives 404 on Get, Remove of a missing key
    /// is no error, Set replaces).
    /// </summary>
    public class ORMStorageController : IStorageController
    {
        /// <summary>
        /// Static, so every instance shares it, even instances built on different files. Read takes
        /// it again inside Remove and Set, which works because the lock is reentrant.
        /// </summary>
        static readonly object locker = new object();

        private readonly string _file;

        public ORMStorageController()
            : this(Path.Combine(Prism.Web.FileSystemProxy.DataFolder, "storage.json"))
        {
        }

        /// <summary>
        /// The path is used as given; the file need not exist before the first Set.
        /// </summary>
        public ORMStorageController(string file)
        {
            _file = file;
        }

        public string Get(string key)
        {
            VerifyKey(key);
            string data;
            if (!Read().TryGetValue(key, out data))
            {
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "item"));
            }
            return data;
        }

        public bool Contains(string key)
        {
            VerifyKey(key);
            return Read().ContainsKey(key);
        }

        public void Remove(string key)
        {
            VerifyKey(key);
            lock (locker)
            {
                var items = Read();
                // Only a key that was present causes a write, so removing a missing key leaves the
                // file untouched.
                if (items.Remove(key))
                {
                    Write(items);
                }
            }
        }

        public void Set(string key, string data)
        {
            VerifyKey(key);
            lock (locker)
            {
                var items = Read();
                items[key] = data;
                Write(items);
            }
        }

        private static void VerifyKey(string key)
        {
            // Null and empty keys answer 400 before any file access.
            if (string.IsNullOrEmpty(key))
            {
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "key"));
            }
        }

        private Dictionary<string, string> Read()
        {
            lock (locker)
            {
                if (!File.Exists(_file))
                {
                    return new Dictionary<string, string>();
                }
                // A missing file, or one holding JSON null, reads as an empty dictionary; other
                // malformed content throws from the deserializer.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_file)) ?? new Dictionary<string, string>();
            }
        }

        private void Write(Dictionary<string, string> items)
        {
            string folder = Path.GetDirectoryName(_file);
            // A bare file name has no folder part, so no directory is created for it.
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(_file, JsonConvert.SerializeObject(items));
        }
    }
}
