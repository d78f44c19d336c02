using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaRo
{
    /// <summary>
    /// Represents the storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Uses SQL storage providers.
        /// </summary>
        Sql,

        /// <summary>
        /// Uses document storage provider
        /// </summary>
        Document
    }

    /// <summary>
    /// A stored document: its identifier plus a body held as an untyped object whose shape depends
    /// on the implementation.
    /// </summary>
    public interface IStorageDocument
    {
        /// <summary>
        /// Identifier used by lookups and deletes that take a document id.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Document body; callers cast it according to the storage implementation in use.
        /// </summary>
        object Json { get; set; }
    }
    
    /// <summary>
    /// Implemented by requests that can carry a named attachment stream with its MIME type.
    /// </summary>
    public interface ISaveAttachmentRequest
    {
        void SaveAttachment(System.IO.Stream s, string name, string mimeType);
    }

    /// <summary>
    /// Implemented by responses from which a named attachment stream can be read.
    /// </summary>
    public interface IGetAttachmentResponse
    {
        System.IO.Stream GetAttachment(string name);
    }

    /// <summary>
    /// Contract for a document-database client holding connection settings, buckets, documents and
    /// views; it is disposable, so callers own its lifetime.
    /// </summary>
    public interface IDocumentStorage:IDisposable
    {
        /// <summary>
        /// Test to see if storage client is connected to a storage server.
        /// </summary>
        bool IsConnected { get; }


        /// <summary>
        /// Connect to the storage server.
        /// </summary>
        void Connect();


        /// <summary>
        /// Disconnect from the storage server. However, make sure that storage client still have enough context for reconnect later.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Get or Set the host name
        /// </summary>
        string Host { set; get; }

        /// <summary>
        /// Get or set the bucket name
        /// </summary>
        string Bucket { set; get; }

        /// <summary>
        /// Get or set the port number
        /// </summary>
        int Port { set; get; }

        /// <summary>
        /// Credentials sent along with the host, port and bucket settings when connecting.
        /// </summary>
        string UserName { set; get; }

        /// <summary>
        /// Held as plain string in memory like the other settings.
        /// </summary>
        string Password { set; get; }

        /// <summary>
        /// Perform a heartbeat process to mediate with Node which stated itself as DataSync
        /// </summary>
        /// <returns>true means succeeded heartbeat process</returns>
        bool HeartBeat();


        /// <summary>
        /// Check whether or not a bucket name is already existed in the storage server. Return true means it's exist. False means not.
        /// </summary>
        bool BucketExist(string name);


        /// <summary>
        /// Create a bucket.
        /// </summary>
        /// <param name="name">The name of the bucket which will be create in the storage server.</param>
        void CreateBucket(string name);

        /// <summary>
        /// Retrieve a document as specific document format from the storage server
        /// </summary>
        IStorageDocument GetDocument(string docId);

        /// <summary>
        /// Returns the design documents in an implementation-defined form.
        /// </summary>
        object GetAllDesignDocuments();

        /// <summary>
        /// Remove the document as specific document format from the storage server
        /// </summary>
        void DeleteDocument(IStorageDocument doc);

        /// <summary>
        /// Deleting by id also takes a revision id, so a caller must know the current revision of
        /// the document.
        /// </summary>
        void DeleteDocument(string docId, string revId);

        /// <summary>
        /// Deletes each given document; an empty list has nothing to delete.
        /// </summary>
        void DeleteDocuments(IList<IStorageDocument> docs);

        /// <summary>
        /// The overloads call an update function named func in the given design document on docId,
        /// passing either one parameter, none, a raw body or a dictionary of parameters.
        /// </summary>
        void UpdateDocument(string func, string docId,string designDocName, string param, string value);
        void UpdateDocument(string func, string docId, string designDocName);
        void UpdateDocument(string func, string docId, string designDocName, string body);
        void UpdateDocument(string func, string docId, string designDocName, Dictionary<string,string> para);

        /// <summary>
        /// Create the document with denfined ID 
        /// </summary>
        /// <param name="doc">The object whatever the storage client can handle</param>
        /// <returns>The object whatever the storage client can handle</returns>
        IStorageDocument CreateDocument(IStorageDocument doc);

        /// <summary>
        /// Creates a document from a raw string instead of a prepared document object.
        /// </summary>
        IStorageDocument CreateDocument(string doc);


        /// <summary>
        /// create a design doc and view
        /// </summary>
        void CreateView(string designDocName, string viewName, string mapFunc);

        /// <summary>
        /// create a design doc and view
        /// </summary>
        void CreateView(string designDocName, string viewName, string mapFunc, string reduceFunc);

        /// <summary>
        /// delete a view
        /// </summary>
        /// <param name="designDocName">design doc name</param>
        /// <param name="revId">revision Id</param>
        void DeleteView(string designDocName, string revId);


        /// <summary>
        /// perform complex query
        /// </summary>
        /// <param name="q">depend on implementation</param>
        IList<IStorageDocument> ViewQuery(object q);

        /// <summary>
        /// perform complex query that return only one result
        /// </summary>
        IStorageDocument ViewQueryAsSingle(object q);

        /// <summary>
        /// perform complex query and return a Dynamic data (no mapping)
        /// </summary>
        object ViewQueryAsDynamic(object q);


        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="key">the key used for filtering</param>
        /// <param name="total">the max number of result wants to return</param>
        /// <param name="includeData">include document body or not</param>
        /// <returns>a list of IStorageDocument</returns>
        IList<IStorageDocument> ViewQuery(string designDocName, string viewName, string key, int total, bool includeData);

        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <returns>a list of IStorageDocument</returns>
        IList<IStorageDocument> ViewQuery(string designDocName, string viewName);

        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="key">the key used for filtering</param>
        /// <returns>a list of IStorageDocument</returns>
        IList<IStorageDocument> ViewQuery(string designDocName, string viewName, string key);

        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="key">the key used for filtering</param>
        /// <returns>a IStorageDocument</returns>
        IStorageDocument ViewQuerySingle(string designDocName, string viewName, string key);

        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="key">the key array used for filtering</param>
        /// <returns>a list of IStorageDocument</returns>
        IList<IStorageDocument> ViewQuery(string designDocName, string viewName, object[] key);

        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="key">the key used for filtering</param>
        /// <param name="total">the max number of result wants to return</param>
        /// <param name="offset">number of first result will have to skip</param>
        /// <returns>a list of IStorageDocument</returns>
        IList<IStorageDocument> ViewQuery(string designDocName, string viewName, string key, int total, int offset);

        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="key">key array used for filtering</param>
        /// <param name="total">the max number of result wants to return</param>
        /// <param name="offset">number of first result will have to skip</param>
        /// <returns>a list of IStorageDocument</returns>
        IList<IStorageDocument> ViewQuery(string designDocName, string viewName, object[] key, int total, int offset);

        /// <summary>
        /// perform a view query
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="startKey">Inclusive start key to load</param>
        /// <param name="endKey">Inclusive end key to load</param>
        /// <param name="limit">max number of documents to load</param>
        /// <returns>a list of IStorageDocument</returns>
        IList<IStorageDocument> ViewQuery(string designDocName, string viewName,string startKey,string endKey,int limit);

        /// <summary>
        /// perform a view query and return result as dynamic
        /// </summary>
        /// <param name="designDocName">design document name</param>
        /// <param name="viewName">view name</param>
        /// <param name="key">the key used for filtering</param>
        /// <param name="includeData">include document body or not</param>
        /// <returns>a dynamic data</returns>
        object ViewQueryAsDynamic(string designDocName,string viewName,string key,bool includeData);

        /// <summary>
        /// perform a HTTP POST query with Json body
        /// </summary>
        IList<object> ViewPostQuery(string designDocName, string viewName, string jsonBody);

        /// <summary>
        /// Same request as ViewPostQuery, but returns the raw JSON response without mapping it.
        /// </summary>
        string ViewPostQueryAsJson(string designDocName, string viewName, string jsonBody);

        /// <summary>
        /// Checks whether the design document contains the named view.
        /// </summary>
        bool HasView(string designDocName, string viewName);
    }
}
