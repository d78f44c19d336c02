/*
 * Keeps a store of named files in one folder, where a key is the file name without extension, and
 * reads or writes them as text, XML documents, XML-serialized objects or raw streams, optionally
 * through ZipProvider streams and an RC2 cipher. Static initialization fills a set of known keys
 * from the folder, and each write or removal keeps that set current. Three more dictionaries track
 * the stream, XML reader and XML writer open for each key, and BeginRead and BeginWrite refuse a
 * key that already has an open stream. Callers pair a Begin call with EndStream or EndXml, while
 * the whole-document read and write methods open, process and close under one lock, reporting
 * failures through ErrorReporting instead of throwing. When IsEnabled is false the public methods
 * do nothing and return null or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

using System.Globalization;
using System.Threading;
using Prism.Runtime.Base.Tools;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{
    /// <summary>
    /// represoure service, uses a folder as a simple resource dictionary
    /// </summary>
    public static class ResourcesService
    {
        #region Fields

        /// <summary>
        /// Known keys: file names found at startup plus every key written since. The value is
        /// always true, so only presence matters, and no folder or extension is recorded with the
        /// key.
        /// </summary>
        private static Dictionary<string, bool> _resources;
        /// <summary>
        /// Stream currently open for each key, added by BeginRead or BeginWrite and removed by
        /// EndStream; an entry here makes a second Begin for the same key throw.
        /// </summary>
        private static Dictionary<string, Stream> _openResources;
        /// <summary>
        /// XML readers made by BeginReadXml or BeginReadCompressedXml over a key's open stream;
        /// EndXml closes and removes them.
        /// </summary>
        private static Dictionary<string, XmlTextReader> _openXmlReaders;
        /// <summary>
        /// XML writers made by BeginWriteXml or BeginWriteCompressedXml over a key's open stream;
        /// EndXml flushes, closes and removes them.
        /// </summary>
        private static Dictionary<string, XmlTextWriter> _openXmlWriters;

        /// <summary>
        /// Backing field for EncryptionAlgorithm, null until that getter first runs.
        /// </summary>
        private static SymmetricAlgorithm _encryptionAlgorithm;

        /// <summary>
        /// Taken by Remove, WriteText and the whole-document and serializable methods; the Begin
        /// and End methods and Close do not take it themselves.
        /// </summary>
        private static readonly object _syncRoot = new object();

        #endregion

        #region Startup etc

        /// <summary>
        /// static construction
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		static ResourcesService()
        {
            // Runs Init once, before any static member is used, so the dictionaries exist before
            // Contains or any Begin call reads them.
            Init();
        }

        /// <summary>
        /// service init, called as soon as we need it for something
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static void Init()
        {
            // IsEnabled is set before the folder check, so the service stays enabled with an empty
            // key set even when the folder helper below returns false.
            IsEnabled = true;

            _resources = new Dictionary<string, bool>();
            _openResources = new Dictionary<string, Stream>();
            _openXmlReaders = new Dictionary<string, XmlTextReader>();
            _openXmlWriters = new Dictionary<string, XmlTextWriter>();

            // When the helper reports false, Init stops with empty dictionaries that are already
            // created, so later lookups find nothing instead of hitting null.
            if (!CommonConstants.MakeSureAppResourcesFolderExists())
            {
                return;
            }

            // Directory.GetFiles lists only the top level of the folder. Each name loses its
            // extension, so "a.res" and "a.xml" both register the single key "a".
            foreach (string fileName in Directory.GetFiles(AppStatics.ResourcesFolder))
            {
                _resources[Path.GetFileNameWithoutExtension(fileName)] = true;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets IsEnabled.
        /// </summary>
		public static bool IsEnabled
        {
            // Plain auto-property; every public entry point checks it first.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Created on first use and then reused, so each encryptor and decryptor comes from one
        /// instance with the same key and IV, which lets ReadDocumentDecrypted undo
        /// WriteDocumentEncrypted.
        /// </summary>
        private static SymmetricAlgorithm EncryptionAlgorithm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
            {
                if (_encryptionAlgorithm == null)
                {
                    // RC2 takes an 8-byte block, so the IV below is one block long; the key is
                    // assigned after the IV from a fixed byte array of the same length.
                    _encryptionAlgorithm = RC2.Create();
                    _encryptionAlgorithm.IV = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
                    _encryptionAlgorithm.Key = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
                }
                return _encryptionAlgorithm;
            }
        }

        /// <summary>
        /// compose the name for the resource file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetFilename(string key, string folder, string extension)
        {
            // Throws InvalidOperationException for a null or empty key, or when LastIndexOfAny
            // returns a position greater than zero for a character from Path.GetInvalidPathChars.
            if (string.IsNullOrEmpty(key) || key.LastIndexOfAny(Path.GetInvalidPathChars()) > 0)
            {
                throw new InvalidOperationException(key + " is invalid key");
            }

            // Only null selects the default folder; an empty string is kept, which leaves the path
            // starting with a backslash.
            if (folder == null)
            {
                folder = AppStatics.ResourcesFolder;
            }

            // Only null selects ".res"; an empty string gives a file whose name is the bare key.
            if (extension == null)
            {
                extension = ".res";
            }

            // Joined with a backslash and no other checks. Example: key "settings" with null
            // folder and extension gives ResourcesFolder + "\settings.res", and a folder that
            // already ends in a backslash gets a doubled separator.
            return folder + '\\' + key + extension;
        }

        /// <summary>
        /// returns true if the key exists in the store
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static bool Contains(string key)
        {
            // ReadText, the Read methods and ReadSerializable all gate on this, so a disabled
            // service reports no keys.
            if (!IsEnabled)
            {
                return false;
            }

            // Checks only the in-memory key set, not the file on disk, the folder or the
            // extension. A null key makes Dictionary.ContainsKey throw ArgumentNullException.
            return _resources.ContainsKey(key);
        }

        #endregion

        #region Operations

        #region Remove

        /// <summary>
        /// remove this resource
        /// </summary>
        /// <param name="key">The access key.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void Remove(string key)
        {
            if(!IsEnabled)
            {
                return;
            }

            // Holding the lock keeps a whole-document read or write on this key from running while
            // it is removed.
            lock (_syncRoot)
            {
                try
                {
                    // An XML wrapper is closed through EndXml, which also ends the underlying
                    // stream, so the file handle is released before File.Delete runs; a bare
                    // stream only needs EndStream.
                    if (_openXmlWriters.ContainsKey(key) || _openXmlReaders.ContainsKey(key))
                    {
                        EndXml(key);
                    }
                    else if (_openResources.ContainsKey(key))
                    {
                        EndStream(key);
                    }

                    // The key leaves the set before the file is deleted. Any exception in this
                    // block, including a GetFilename rejection or a failed delete, is discarded by
                    // the empty catch, so the key stays removed even if the file remains.
                    _resources.Remove(key);
                    // Deletes only the default-folder ".res" path, whatever folder or extension
                    // the key was written with.
                    File.Delete(GetFilename(key, null, null));
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region Close

        /// <summary>
        /// closes the resource service
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void Close()
        {
            // Ends only the raw streams; the XML reader and writer dictionaries keep their
            // entries.
            if(!IsEnabled)
            {
                return;
            }

            if (_openResources != null)
            {
                // ToArray takes a copy of the keys because EndStream removes entries, and removing
                // from a dictionary while enumerating its live Keys throws
                // InvalidOperationException.
                foreach (string key in _openResources.Keys.ToArray())
                {
                    EndStream(key);
                }
            }
        }

        #endregion

        #region WriteText

        /// <summary>
        /// writes a string resource
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="content">The content.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteText(string key, string content)
        {
            // Writes to the default folder with the ".res" extension.
            WriteText(key, null, null, content);
        }

        /// <summary>
        /// writes a string resource
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="content">The content.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteText(string key, string folder, string extension, string content)
        {
            if(!IsEnabled)
            {
                return;
            }

            // A null or empty key returns quietly here rather than reaching the throw in
            // GetFilename.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            lock (_syncRoot)
            {
                // Null content is stored as an empty file, so a later ReadText returns "" rather
                // than null.
                if (content == null)
                {
                    content = string.Empty;
                }

                try
                {
                    // Encoding.Unicode writes UTF-16 with a byte-order mark; ReadText reads with
                    // the same encoding.
                    File.WriteAllText(GetFilename(key, folder, extension), content, Encoding.Unicode);
                    // The key is registered only after the file is written, so a failed write does
                    // not add it.
                    _resources[key] = true;
                }
                catch (Exception ex)
                {
                    // Errors are reported instead of thrown, so callers get no signal that the
                    // write failed.
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "WriteText." + key));
                }
            }
        }

        #endregion

        #region Write xDocument

        /// <summary>
        /// Writes the document encrypted.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="doc">The doc.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteDocumentEncrypted(string key, XDocument doc)
        {
            // Encrypts to the default folder with the ".res" extension.
            WriteDocumentEncrypted(key, null, null, doc);
        }

        /// <summary>
        /// Writes the document encrypted.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="doc">The doc.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteDocumentEncrypted(string key, string folder, string extension, XDocument doc)
        {
            if(!IsEnabled)
            {
                return;
            }

            // A missing key or document returns without touching the file.
            if (string.IsNullOrEmpty(key) || doc == null)
            {
                return;
            }

            // The thread culture is switched so that culture-sensitive formatting during Save
            // follows the serialization culture; the finally block restores the caller's culture.
            // The switch happens before the lock, so a thread waiting for the lock already runs
            // under the changed culture.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;

            lock (_syncRoot)
            {
                try
                {
                    // BeginWrite creates or truncates the file and registers the key before any
                    // content is written, and throws if the key already has an open stream; the
                    // catch below reports that throw.
                    stream = BeginWrite(key, folder, extension);

                    // Layers run XML writer, then ZipProvider stream, then CryptoStream, then
                    // file, so the document is compressed before it is encrypted;
                    // ReadDocumentDecrypted unwinds them in reverse.
                    using (ICryptoTransform transform = EncryptionAlgorithm.CreateEncryptor())
                    {
                        using (CryptoStream crypto = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                        {
                            using (var compressed = ZipProvider.GenerateStreamForWrite(crypto))
                            {
                                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                                xmlSettings.Encoding = Encoding.Unicode;
                                xmlSettings.Indent = true;
                                xmlSettings.IndentChars = "\t";
                                xmlSettings.NewLineHandling = NewLineHandling.None;
                                xmlSettings.NewLineOnAttributes = false;
                                // CloseOutput false keeps disposal of the XmlWriter from closing
                                // the compressed stream, which is instead closed explicitly below
                                // in a set order.
                                xmlSettings.CloseOutput = false;

                                using (var Writer = XmlWriter.Create(compressed, xmlSettings))
                                {
                                    doc.Save(Writer);
                                    Writer.Flush();
                                    // This flushes only the file stream; the cipher's last block
                                    // reaches it only when the CryptoStream is disposed further
                                    // down.
                                    stream.Flush();
                                }

                                // The compressed stream is closed before the CryptoStream so that
                                // its remaining output passes through the cipher before the final
                                // padded block is written.
                                compressed.Close();
                                compressed.Dispose();

                                // Disposing the CryptoStream writes the final block; the enclosing
                                // using statements dispose the same objects again when they exit.
                                crypto.Dispose();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Write." + key));
                }
                finally
                {
                    // Runs on success and failure alike, closing the file and clearing the open
                    // entry so the key can be opened again.
                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }
            }
        }

        /// <summary>
        /// Writes the document compressed.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="doc">The doc.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteDocumentCompressed(string key, XDocument doc)
        {
            // Compresses to the default folder with the ".res" extension.
            WriteDocumentCompressed(key, null, null, doc);
        }

        /// <summary>
        /// Writes the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="doc">The doc.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteDocumentCompressed(string key, string folder, string extension, XDocument doc)
        {
            if(!IsEnabled)
            {
                return;
            }

            // A missing key or document returns without touching the file.
            if (string.IsNullOrEmpty(key) || doc == null)
            {
                return;
            }

            // Culture is switched for Save and restored in the finally block, as in
            // WriteDocumentEncrypted.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;
            Stream gzipStream = null;
            XmlWriter writer = null;

            lock (_syncRoot)
            {
                try
                {
                    // Creates or truncates the file and registers the key; a key that already has
                    // an open stream throws here and the catch reports it.
                    stream = BeginWrite(key, folder, extension);

                    // No Encoding is set, so XmlWriter.Create uses its UTF-8 default, unlike the
                    // UTF-16 used by WriteDocumentEncrypted; XmlReader detects either encoding on
                    // read.
                    XmlWriterSettings xmlSettings = new XmlWriterSettings();
                    xmlSettings.Indent = true;
                    xmlSettings.NewLineHandling = NewLineHandling.None;
                    xmlSettings.NewLineOnAttributes = false;

                    // The ZipProvider stream wraps the file directly, with no encryption layer.
                    gzipStream = ZipProvider.GenerateStreamForWrite(stream);
                    writer = XmlWriter.Create(gzipStream, xmlSettings);

                    doc.Save(writer);
                    writer.Flush();
                    gzipStream.Flush();
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Write." + key));
                }
                finally
                {
                    // Closing order matters: the writer first, so its buffered output reaches the
                    // compressed stream, then the compressed stream, so its final data reaches the
                    // file, then the file via EndStream. CloseOutput keeps its default of false,
                    // so closing the writer leaves the compressed stream open.
                    if (writer != null)
                    {
                        writer.Close();
                    }

                    if (gzipStream != null)
                    {
                        gzipStream.Close();
                        gzipStream.Dispose();
                    }

                    // Clears the open entry even when BeginWrite or Save failed.
                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }
            }
        }

        #endregion

        #region WriteSerializable

        /// <summary>
        /// Writes the serializable.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="o">The o.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteSerializable(string key, object o)
        {
            // Always uses the default folder and ".res"; there is no overload with a folder or
            // extension.
            if(!IsEnabled)
            {
                return;
            }

            // A null object returns without writing, so a stored value can't be cleared this way;
            // use Remove for that.
            if (string.IsNullOrEmpty(key) || o == null)
            {
                return;
            }

            // Culture is switched for serialization and restored in the finally block.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;
            XmlWriter writer = null;

            lock (_syncRoot)
            {
                try
                {
                    stream = BeginWrite(key);

                    XmlWriterSettings xmlSettings = new XmlWriterSettings();
                    xmlSettings.Indent = true;
                    // Each attribute goes on its own indented line, and newlines in content are
                    // replaced with the writer's newline form.
                    xmlSettings.NewLineHandling = NewLineHandling.Replace;
                    xmlSettings.NewLineOnAttributes = true;

                    writer = XmlWriter.Create(stream, xmlSettings);

                    // A new factory and serializer are built on each call for the runtime type of
                    // the object, so ReadSerializable must be given that same type to read the
                    // data back.
                    XmlSerializerFactory factory = new XmlSerializerFactory();
                    XmlSerializer x = factory.CreateSerializer(o.GetType());
                    x.Serialize(writer, o);

                    writer.Flush();
                }
                catch (Exception ex)
                {
                    // On failure the file may be truncated or partial, but the key stays
                    // registered because BeginWrite already added it.
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Write." + key));
                }
                finally
                {
                    if (writer != null)
                    {
                        writer.Close();
                    }

                    // Closes the file and clears the open entry whether or not serialization
                    // succeeded.
                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }
            }
        }

        #endregion

        #region WriteXDocument

        /// <summary>
        /// Writes the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="doc">The doc.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteDocument(string key, XDocument doc)
        {
            // Writes plain XML to the default folder with the ".res" extension.
            WriteDocument(key, null, null, doc);
        }

        /// <summary>
        /// Writes the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="doc">The doc.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteDocument(string key, string folder, string extension, XDocument doc)
        {
            if(!IsEnabled)
            {
                return;
            }

            // A missing key or document returns without touching the file.
            if (string.IsNullOrEmpty(key) || doc == null)
            {
                return;
            }

            // Culture is switched for Save and restored in the finally block.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;
            XmlWriter writer = null;

            lock (_syncRoot)
            {
                try
                {
                    // Creates or truncates the file, so even a failed Save leaves the previous
                    // content gone.
                    stream = BeginWrite(key, folder, extension);

                    XmlWriterSettings xmlSettings = new XmlWriterSettings();
                    xmlSettings.Indent = true;
                    xmlSettings.NewLineHandling = NewLineHandling.Replace;
                    xmlSettings.NewLineOnAttributes = true;

                    // Plain XML straight to the file stream, with no compression and the writer's
                    // default encoding.
                    writer = XmlWriter.Create(stream, xmlSettings);

                    doc.Save(writer);
                    writer.Flush();
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Write." + key));
                }
                finally
                {
                    // The writer is closed before EndStream so its buffered output reaches the
                    // file before the file stream is closed.
                    if (writer != null)
                    {
                        writer.Close();
                    }

                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }
            }
        }

        #endregion

        #region ReadText

        /// <summary>
        /// reads a string resource
        /// </summary>
        /// <param name="key">The access key.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReadText(string key)
        {
            // Reads from the default folder with the ".res" extension.
            return ReadText(key, null, null);
        }

        /// <summary>
        /// reads a string resource
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReadText(string key, string folder, string extension)
        {
            // Through Contains this returns null both for unknown keys and for a disabled service.
            if (!Contains(key))
            {
                return null;
            }

            // Takes neither the lock nor an open-stream entry, and has no catch, so a missing or
            // locked file throws straight to the caller.
            return File.ReadAllText(GetFilename(key, folder, extension), Encoding.Unicode);
        }

        #endregion

        #region ReadXDocument

        /// <summary>
        /// Reads the document compressed.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XDocument ReadDocumentCompressed(string key)
        {
            // Reads from the default folder with the ".res" extension.
            return ReadDocumentCompressed(key, null, null);
        }

        /// <summary>
        /// Reads the document compressed.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XDocument ReadDocumentCompressed(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Unknown keys return null before the culture is changed or the lock is taken.
            if (!Contains(key))
            {
                return null;
            }

            // Culture is switched for parsing and restored in the finally block.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;
            Stream ZipStream = null;
            XmlReader reader = null;
            XDocument doc = null;

            lock (_syncRoot)
            {
                try
                {
                    // Opens the file and registers it as open; a key that is already open throws
                    // here, and the catch reports it.
                    stream = BeginRead(key, folder, extension);
                    ZipStream = ZipProvider.GenerateStreamForRead(stream);

                    // XmlReader.Create detects the encoding from the decompressed bytes, so UTF-8
                    // output from WriteDocumentCompressed and UTF-16 from the XML writer methods
                    // both load.
                    reader = XmlReader.Create(ZipStream);
                    doc = XDocument.Load(reader);
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Read." + key));
                }
                finally
                {
                    // Closed in reverse order of opening: reader, then decompressing stream, then
                    // the file via EndStream.
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (ZipStream != null)
                    {
                        ZipStream.Close();
                        ZipStream.Dispose();
                    }

                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }

                // Stays null when any step failed, so callers can't tell a read error from a
                // missing key.
                return doc;
            }
        }

        /// <summary>
        /// Reads the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XDocument ReadDocumentDecrypted(string key)
        {
            // Reads and decrypts from the default folder with the ".res" extension.
            return ReadDocumentDecrypted(key, null, null);
        }

        /// <summary>
        /// Reads the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XDocument ReadDocumentDecrypted(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Unknown keys return null before any stream is opened.
            if (!Contains(key))
            {
                return null;
            }

            // Culture is switched for parsing and restored in the finally block.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;
            XDocument doc = null;

            lock (_syncRoot)
            {
                try
                {
                    // Opens and registers the file; the same key open elsewhere throws here and is
                    // reported.
                    stream = BeginRead(key, folder, extension);

                    // Unwinds WriteDocumentEncrypted: file, then decryption with the shared
                    // algorithm, then decompression, then XML.
                    using (ICryptoTransform transform = EncryptionAlgorithm.CreateDecryptor())
                    {
                        using (CryptoStream crypto = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                        {
                            using (var uncompressed = ZipProvider.GenerateStreamForRead(crypto))
                            {
                                using (var Reader = XmlReader.Create(uncompressed))
                                {
                                    // Moves the reader to its first node before loading, the same
                                    // step BeginReadXml takes.
                                    Reader.Read();
                                    doc = XDocument.Load(Reader);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Read." + key));
                }
                finally
                {
                    // The using blocks have already disposed the layered streams; this clears the
                    // open entry and closes the file stream if it is still open.
                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }

                // Null when decryption, decompression or parsing failed.
                return doc;
            }
        }

        /// <summary>
        /// Reads the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XDocument ReadDocument(string key)
        {
            // Reads plain XML from the default folder with the ".res" extension.
            return ReadDocument(key, null, null);
        }

        /// <summary>
        /// Reads the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XDocument ReadDocument(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Unknown keys return null before any stream is opened.
            if (!Contains(key))
            {
                return null;
            }

            // Culture is switched for parsing and restored in the finally block.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;
            XmlReader reader = null;
            XDocument doc = null;

            lock (_syncRoot)
            {
                try
                {
                    stream = BeginRead(key, folder, extension);

                    // Reads the file directly, so a file written compressed or encrypted fails to
                    // parse here, and the catch reports it.
                    reader = XmlReader.Create(stream);
                    doc = XDocument.Load(reader);
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Read." + key));
                }
                finally
                {
                    // The reader is closed before EndStream closes and unregisters the file.
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }

                // Null when parsing failed.
                return doc;
            }
        }

        #endregion

        #region ReadSerializable

        /// <summary>
        /// Reads the serializable.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static object ReadSerializable(string key, Type type)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // A null type returns null without looking at the key.
            if (type == null)
            {
                return null;
            }

            // An unknown key also returns null, so null means no data for any of these reasons.
            if (!Contains(key))
            {
                return null;
            }

            // Culture is switched for deserialization and restored in the finally block.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            Stream stream = null;
            XmlReader reader = null;
            object o = null;

            lock (_syncRoot)
            {
                try
                {
                    // Always the default folder and ".res", matching WriteSerializable.
                    stream = BeginRead(key);

                    reader = XmlReader.Create(stream);

                    // Builds a serializer for the given type; it must match the runtime type used
                    // when writing, or Deserialize throws and the catch reports it.
                    XmlSerializerFactory factory = new XmlSerializerFactory();
                    XmlSerializer x = factory.CreateSerializer(type);
                    o = x.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Read." + key));
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    // Closes the file and clears the open entry even when deserialization failed.
                    EndStream(key);

                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }
            }

            // Null on any failure; otherwise an object of the requested type that the caller must
            // cast.
            return o;
        }

        #endregion

        #region Begin & Write
        #region Read

        /// <summary>
        /// resources will be read via this stream, you must close the stream (service will close all open streams at Close())
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream BeginRead(string key)
        {
            // Opens from the default folder with the ".res" extension.
            return BeginRead(key, null, null);
        }

        /// <summary>
        /// resources will be read via this stream, you must close the stream (service will close all open streams at Close())
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream BeginRead(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Any open stream on the key, read or write, blocks a new one, so a key can't be read
            // while it is being written through this service. A null key makes ContainsKey throw
            // ArgumentNullException.
            if (_openResources.ContainsKey(key))
            {
                throw new InvalidOperationException(key + " already opened");
            }

            // An unknown key returns null instead of throwing, so callers must check for null.
            if (!_resources.ContainsKey(key))
            {
                return null;
            }

            // FileShare.Read lets other handles read the file at the same time, but within this
            // service the open-entry check above still allows only one stream per key.
            Stream stream = new FileStream(
                GetFilename(key, folder, extension),
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read);
            // Registered so that EndStream, EndXml and Close can find and close it.
            _openResources.Add(key, stream);

            return stream;
        }

        /// <summary>
        /// resources can be written compressed via this stream
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextWriter BeginWriteCompressedXml(string key)
        {
            // Writes to the default folder with the ".res" extension.
            return BeginWriteCompressedXml(key, null, null);
        }

        /// <summary>
        /// resources can be written compressed via this stream
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextWriter BeginWriteCompressedXml(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Creates or truncates the file and registers the key; this throws if the key already
            // has an open stream.
            Stream stream = BeginWrite(key, folder, extension);

            // Only the file stream and the XML writer are tracked; this ZipProvider stream is
            // reached only through the writer.
            Stream ZipStream = ZipProvider.GenerateStreamForWrite(stream);
            // UTF-16 output, indented, on top of the compressing stream.
            XmlTextWriter xml = new XmlTextWriter(ZipStream, Encoding.Unicode);
            xml.Formatting = Formatting.Indented;

            // EndXml later flushes and closes this writer and then ends the file stream.
            _openXmlWriters[key] = xml;

            return xml;
        }

        /// <summary>
        /// resources can be read (un)compressed via this stream
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlTextReader BeginReadCompressedXml(string key)
        {
            // Reads from the default folder with the ".res" extension.
            return BeginReadCompressedXml(key, null, null);
        }

        /// <summary>
        /// resources can be read (un)compressed via this stream
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlTextReader BeginReadCompressedXml(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Returns null for an unknown key and throws for a key that is already open.
            Stream stream = BeginRead(key, folder, extension);

            Stream ZipStream = ZipProvider.GenerateStreamForRead(stream);
            XmlTextReader xml = new XmlTextReader(ZipStream);
            // A null resolver keeps the reader from fetching external DTDs or entities.
            xml.XmlResolver = null;
            // Only whitespace that carries meaning is reported, so indentation added by the
            // writers is skipped.
            xml.WhitespaceHandling = WhitespaceHandling.Significant;
            // The reader is advanced once, so the caller gets it already positioned on the first
            // node.
            xml.Read();

            _openXmlReaders[key] = xml;

            return xml;
        }

        /// <summary>
        /// resources can be written to a xmltextwrite via this method
        /// closing is via EndXml(key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlTextWriter BeginWriteXml(string key)
        {
            // Writes to the default folder with the ".res" extension.
            return BeginWriteXml(key, null, null);
        }

        /// <summary>
        /// resources can be written to a xmltextwrite via this method
        /// closing is via EndXml(key)
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlTextWriter BeginWriteXml(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Creates or truncates the file and registers the key; this throws if the key already
            // has an open stream.
            Stream stream = BeginWrite(key, folder, extension);

            // UTF-16 output, indented, straight to the file with no compression.
            XmlTextWriter xml = new XmlTextWriter(stream, Encoding.Unicode);
            xml.Formatting = Formatting.Indented;

            // Tracked so that EndXml, and Remove, can flush and close the writer before the file
            // stream is ended.
            _openXmlWriters[key] = xml;

            return xml;
        }

        /// <summary>
        /// resources can be read via a xmltextreader via this method
        /// closing is via EndXml(key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextReader BeginReadXml(string key)
        {
            // Reads from the default folder with the ".res" extension.
            return BeginReadXml(key, null, null);
        }

        /// <summary>
        /// resources can be read via a xmltextreader via this method
        /// closing is via EndXml(key)
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextReader BeginReadXml(string key, string folder, string extension)
        {
            if(!IsEnabled)
            {
                return null;
            }

            // Returns null for an unknown key and throws for a key that is already open.
            Stream stream = BeginRead(key, folder, extension);

            XmlTextReader xml = new XmlTextReader(stream);
            // External resources are not resolved, and only significant whitespace is reported, as
            // in BeginReadCompressedXml.
            xml.XmlResolver = null;
            xml.WhitespaceHandling = WhitespaceHandling.Significant;
            // Advanced to the first node before the reader is returned to the caller.
            xml.Read();

            // Tracked so that EndXml, and Remove, can close it before the file stream is ended.
            _openXmlReaders[key] = xml;

            return xml;
        }


        /// <summary>
        /// end xml read/write
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void EndXml(string key)
        {
            if(!IsEnabled)
            {
                return;
            }

            XmlTextWriter xmlWriter;
            // The writer is flushed before it is closed so that buffered output reaches the
            // underlying stream.
            if (_openXmlWriters.TryGetValue(key, out xmlWriter))
            {
                xmlWriter.Flush();
                xmlWriter.Close();
                _openXmlWriters.Remove(key);
            }

            XmlTextReader xmlReader;
            // Readers and writers are both checked, so a single EndXml call ends whichever kind
            // the key has; a key with neither just falls through.
            if (_openXmlReaders.TryGetValue(key, out xmlReader))
            {
                xmlReader.Close();
                _openXmlReaders.Remove(key);
            }

            // Closes the file stream and clears its open entry, which lets the key be opened
            // again.
            EndStream(key);
        }

        #endregion

        #region Write

        /// <summary>
        /// resources will be written via this stream, you must close the stream (service will close all open streams at Close())
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream BeginWrite(string key, string folder, string extension)
        {
            // Does not check the key itself; GetFilename below throws for null or empty keys, and
            // a null key first fails in ContainsKey.
            if(!IsEnabled)
            {
                return null;
            }

            // Refuses a key that already has an open read or write stream.
            if (_openResources.ContainsKey(key))
            {
                throw new InvalidOperationException(key + " already opened");
            }

            // FileMode.Create creates the file or truncates an existing one, and FileShare.None
            // blocks every other open of the file until the stream is closed.
            var stream = new FileStream(
                GetFilename(key, folder, extension),
                FileMode.Create,
                FileAccess.Write,
                FileShare.None);
            // The key is registered before any content is written, so after a failed write it
            // still counts as present, with a truncated or partial file.
            _resources[key] = true;
            // Registered so that EndStream, or Close, can release it later.
            _openResources.Add(key, stream);
            
            return stream;
        }

        /// <summary>
        /// resources will be written via this stream, you must close the stream (service will close all open streams at Close())
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream BeginWrite(string key)
        {
            // Writes to the default folder with the ".res" extension.
            return BeginWrite(key, null, null);
        }

        /// <summary>
        /// stream is no longer needed
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void EndStream(string key)
        {
            if(!IsEnabled)
            {
                return;
            }

            Stream stream;
            // An unknown or already-ended key is a no-op, so the finally blocks can call this even
            // when BeginRead or BeginWrite threw before registering anything.
            if (!_openResources.TryGetValue(key, out stream))
            {
                return;
            }

            // The entry is removed before closing, so it is gone even if Close throws, and a later
            // Begin for the key is not blocked.
            _openResources.Remove(key);
            stream.Close();
            stream.Dispose();
        }
        #endregion
        #endregion
        #endregion
    }
}
