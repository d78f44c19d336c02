/*
 * Tracks temporary files by a key the caller chooses, pairing each key with a file path and, while
 * one is open, a stream on that file. Begin or BeginWrite opens a write or read-write stream, and
 * End or EndWrite closes it but keeps the path registered. BeginRead can then reopen the file and
 * EndRead close it again. RemoveTempFile and ClearTemporaryFiles close any open stream before
 * deleting the file and forgetting the key. The GetTempFileName overloads register paths under the
 * path itself, so the same cleanup deletes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Managers
{
    [ApplicationDocumentInitAttribute(TemporaryFilesDocument.Key, TemporaryFilesDocument.Key)]
    public class TemporaryFilesDocument : ApplicationDocument
    {
        public const string Key = "AES.TemporaryFiles";
        public const string _DefaultExtension = "tmp";

        /// <summary>
        /// Key to file path; entries stay after a stream ends and leave only through
        /// RemoveTempFile, ClearTemporaryFiles or a BeginRead that finds the file gone.
        /// </summary>
        private Dictionary<string, string> _files;
        /// <summary>
        /// Key to the currently open stream; a key holds at most one, because Dictionary.Add throws
        /// ArgumentException for a key already present.
        /// </summary>
        private Dictionary<string, Stream> _streams;
        static TemporaryFilesDocument _instance;

        internal TemporaryFilesDocument(ApplicationInstance app)
            : base(app)
        {
            _files = new Dictionary<string, string>();
            _streams = new Dictionary<string, Stream>();
            _instance = this;
        }

        public static string GetWindowsTemporaryFilename()
        {
            // Path.GetTempFileName creates an empty file in the user's temp folder and returns its
            // path.
            return Path.GetTempFileName();
        }

        public static TemporaryFilesDocument Instance
        {
            get
            {
                return ApplicationInstance.Instance.TemporaryFilesDocument;
            }
        }

        public bool Contains(string key)
        {
            if (key == null)
                return false;

            return _files.ContainsKey(key);
        }

        public Stream Begin(string key)
        {
            if (key == null)
                throw Exceptions.NullReference("key");

            string filename = GetWindowsTemporaryFilename();
            // FileMode.Create truncates the empty file just made; FileShare.None blocks other
            // opens until End.
            Stream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

            // Add throws ArgumentException if the key is already registered, so a key must be
            // removed before it is reused.
            _files.Add(key, filename);
            _streams.Add(key, stream);

            return stream;
        }

        public Stream BeginWrite(string key)
        {
            if (key == null)
                throw Exceptions.NullReference("key");

            string filename = GetWindowsTemporaryFilename();
            // Same as Begin but write-only.
            Stream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);

            _files.Add(key, filename);
            _streams.Add(key, stream);

            return stream;
        }

        public void End(string key)
        {
            if (key == null)
                throw Exceptions.NullReference("key");

            if (_streams.ContainsKey(key))
            {
                Stream stream = _streams[key];
                // Flush before Close pushes buffered bytes to disk; the path stays in _files so
                // BeginRead can reopen it.
                stream.Flush();
                stream.Close();
                stream.Dispose();
                _streams.Remove(key);
            }
        }

        public void EndWrite(string key)
        {
            if (key == null)
                throw Exceptions.NullReference("key");

            if (_streams.ContainsKey(key))
            {
                Stream stream = _streams[key];
                stream.Flush();
                stream.Close();
                stream.Dispose();
                _streams.Remove(key);
            }
        }

        public Stream BeginRead(string key)
        {
            if (key == null)
                throw Exceptions.NullReference("key");

            // Only keys registered through Begin, BeginWrite or the GetTempFileName overloads
            // resolve here.
            if (!_files.ContainsKey(key))
                throw Prism.Runtime.Base.Exceptions.KeyNotFoundException.Generate(key);

            if (!File.Exists(_files[key]))
            {
                string missingFile = _files[key];
                // The stale key is dropped before throwing, so later Contains calls report it as
                // absent.
                _files.Remove(key);
                throw new FileNotFoundException("Key was found but file doesnt exists in temporary folder", missingFile);
            }

            // A stream still open from Begin or BeginWrite must be ended first: its FileShare.None
            // blocks this open, and Add would also reject the duplicate key.
            Stream stream = new FileStream(_files[key], FileMode.Open, FileAccess.Read, FileShare.Read);
            _streams.Add(key, stream);
            return stream;
        }

        public void EndRead(string key)
        {
            if (key == null)
                throw Exceptions.NullReference("key");

            if (_streams.ContainsKey(key))
            {
                Stream stream = _streams[key];
                stream.Close();
                stream.Dispose();
                _streams.Remove(key);
            }
        }

        public string GetTempFileName(string baseName, string extension)
        {
            // A null or empty base name falls back to the parameterless overload, which also
            // creates the file.
            if (baseName == null || baseName.Equals(string.Empty))
                return GetTempFileName();

            if (extension == null || extension.Equals(string.Empty))
                extension = _DefaultExtension;

            System.Text.StringBuilder sb = null;
            string filename = null;
            Random r = new Random();
            // Builds tempPath\baseName_N.extension with N from 0 to 9999, e.g. "report" with a
            // null extension gives something like tempPath\report_4821.tmp; the loop only avoids
            // paths already registered here and neither checks nor creates the file on disk.
            do
            {
                sb = new System.Text.StringBuilder();
                sb.Append(Path.GetTempPath());
                // Adds a backslash only when the temp path does not already end in one.
                if (!sb[sb.Length - 1].Equals('\\'))
                {
                    sb.Append('\\');
                }
                sb.Append(baseName);
                sb.Append('_');
                sb.Append(r.Next(10000).ToString());
                sb.Append('.');
                sb.Append(extension);
                filename = sb.ToString();
            }
            while (_files.ContainsKey(filename));

            // The path is its own key, so RemoveTempFile(path) deletes it.
            _files.Add(filename, filename);
            return filename;
        }

        public string GetTempFileName()
        {
            string filename = Path.GetTempFileName();
            // Same path-as-key registration; this file already exists on disk.
            _files.Add(filename, filename);
            return filename;
        }

        public void RemoveTempFile(string key)
        {
            // Every exception is swallowed, including the ArgumentNullException a null key raises
            // from ContainsKey.
            try
            {
                // The stream is closed before deletion because a file held open with
                // FileShare.None cannot be deleted.
                if (_streams.ContainsKey(key))
                {
                    Stream stream = _streams[key];
                    stream.Close();
                    stream.Dispose();
                    _streams.Remove(key);
                }

                if (_files.ContainsKey(key))
                {
                    string filename = _files[key];
                    _files.Remove(key);
                    if (File.Exists(filename))
                        File.Delete(filename);
                }
            }
            catch (Exception)
            {
            }
        }

        public void ClearTemporaryFiles()
        {
            // Streams are closed first so their files can be deleted; any exception ends the
            // method silently at that point, leaving later streams and files registered.
            try
            {

                // Dictionary's enumerator also implements IDictionaryEnumerator, which exposes
                // Value as object, hence the casts.
                System.Collections.IDictionaryEnumerator enumerator = _streams.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Stream stream = enumerator.Value as Stream;
                    stream.Close();
                    stream.Dispose();
                }
                _streams.Clear();

                enumerator = _files.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string filename = (string)enumerator.Value;
                    if (File.Exists(filename))
                        File.Delete(filename);
                }

                _files.Clear();
            }
            catch (Exception)
            {
            }
        }

    }
}
