using System;
using System.Collections.Generic;

namespace ValvaRo.Storage
{
    /// <summary>
    /// Storage interface for accessing locally or remotely stored objects.
    /// </summary>
    public interface IStorage
    {
        /// <summary>
        /// Gets the object associated with key if the key is in the cache.
        /// </summary>
        /// <typeparam name="T">A serializable type.</typeparam>
        /// <param name="key">The key of the object in the storage.</param>
        /// <returns>The object if exists, the default value otherwise.</returns>
        T Get<T>(string key);

        /// <summary>
        /// Sets the object and associates it with the key.
        /// </summary>
        /// <typeparam name="T">The type of object that will be saved to cache.</typeparam>
        /// <param name="key">The key to associate with the object.</param>
        /// <param name="data">The object that will be associated with the key.</param>
        void Set<T>(string key, T data);

        /// <summary>
        /// Sets the object and associates it with the key.
        /// </summary>
        /// <typeparam name="T">The type of object that will be saved to cache.</typeparam>
        /// <param name="key">The key to associate with the object.</param>
        /// <param name="data">The object that will be associated with the key.</param>
        /// <param name="ttl">The duration in seconds the object will not expire if not accessed.</param>
        /// <remarks>If the duration is 0 or negative, the object will never expire.</remarks>
        void Set<T>(string key, T data, int ttl);

        /// <summary>
        /// Removes the object associated with the specified name.
        /// </summary>
        /// <param name="key">The key associated with an object.</param>
        /// <returns>True if the operation was successful, false otherwise.</returns>
        bool Remove(string key);

        /// <summary>
        /// Removes all objects.
        /// </summary>
        void Clear();

        /// <summary>
        /// Tests whether the key is stored in currently store objects.
        /// </summary>
        /// <param name="key">The key to test.</param>
        /// <returns>True if the key is stored, false otherwise.</returns>
        bool Contains(string key);
    }

    /// <summary>
    /// Storage whose settings are loaded through an explicit call instead of in the constructor.
    /// </summary>
    public interface IConfigurableStorage : IStorage
    {
        /// <summary>
        /// Expected to be called before the storage is used.
        /// </summary>
        void LoadConfiguration();
    }

    /// <summary>
    /// Remote storage backed by an external process with a path and an execute step.
    /// </summary>
    public interface IExternalProcessStorage : IRemoteStorage
    {
        /// <summary>
        /// Path of the process to run.
        /// </summary>
        string GetPath();
        /// <summary>
        /// Starts the process found at GetPath.
        /// </summary>
        void ExceuteProcess();
    }

    /// <summary>
    /// Byte-level storage contract that RedisStorage fulfils through StorageBase; keys and values
    /// are raw byte arrays.
    /// </summary>
    public interface INativeStorage : IDisposable
    {
        byte[] Get(byte[] key);
        IEnumerable<byte[]> Get(IEnumerable<byte[]> keys);

        void Set(byte[] key, byte[] data);
        /// <summary>
        /// ttl is in seconds, matching ttlsec in RedisStorage.
        /// </summary>
        void Set(byte[] key, byte[] data, int ttl);

        /// <summary>
        /// Writes several pairs in one call.
        /// </summary>
        void Set(IEnumerable<KeyValuePair<byte[], byte[]>> objects);

        bool Remove(byte[] key);
        /// <summary>
        /// Returns how many of the given keys were removed.
        /// </summary>
        int Remove(IEnumerable<byte[]> keys);

        void Clear();
        bool Contains(byte[] key);
    }

    /// <summary>
    /// Storage on another host, with an explicit reachability check.
    /// </summary>
    public interface IRemoteStorage : IStorage
    {
        /// <summary>
        /// Checks that the remote store answers.
        /// </summary>
        void Ping();
    }
}
