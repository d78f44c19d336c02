/*
 * Keeps a compound storage file whose parts can be written and read as plain XML, compressed XML,
 * or compressed-then-encrypted XML, and manages the content key behind the encrypted parts.
 * Connect activates the base storage. It then loads the 48-byte content key from aes.dat, or
 * creates one for a new storage, and builds the RC2 key and IV from it. Only after that can it
 * read the document header from aes.rut. Every encrypted stream needs that state, so Connect must
 * come first. Encrypted streams are tracked by part name until CloseStream or Disconnect finishes
 * them, and Disconnect can rewrite the header before clearing the key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Reflection;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Tools.ProgressReporting;

namespace Prism.Runtime.AES.Serialization
{
    /// <summary>
    /// Compound storage with a content key and a document header; the protected members let
    /// subclasses attach a deserialized document and report progress.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class AESStorage : CompoundStorage
    {
        #region Constants

        public const string ReportNodeType_Error = "ERROR";
        public const string ReportNodeType_Caching = "CACHE";
        public const string ReportNodeType_Downloading = "DL";
        public const string ReportNodeType_EOF = "EOF";

        /// <summary>
        /// Part holding the RC2-wrapped content key; its presence is what IsValidSourceFile checks
        /// for.
        /// </summary>
        const string FILE_AES_Base = "aes.dat";
        /// <summary>
        /// Part holding a single XML element whose attributes carry the title, the ids, the
        /// last-modified ticks and the serializing version.
        /// </summary>
        private const string FILE_AES_ROOT = "aes.rut";

        #endregion

        #region Member data

        IShareDocument _document;
        /// <summary>
        /// The 48-byte content key; null until Connect and again after Disconnect. LoadCKEY picks
        /// the RC2 key and IV of _enc out of it.
        /// </summary>
        byte[] _ckey;
        /// <summary>
        /// RC2 instance from which every StreamWrap creates its encryptor or decryptor, so it must
        /// be set before any encrypted stream opens.
        /// </summary>
        SymmetricAlgorithm _enc;

        /// <summary>
        /// Encrypted streams currently open, keyed by part name; opening the same name again before
        /// CloseStream makes Dictionary.Add throw.
        /// </summary>
        Dictionary<string, StreamWrap> _openedStreams;
        /// <summary>
        /// These header values come from aes.rut, or from defaults when it is missing, and are
        /// exposed through the Dead_ properties; they are not refreshed from Document.
        /// </summary>
        long _lastModified;
        string _title;
        string _sid;
        string _did;
        string _serializingVersion;

        /// <summary>
        /// A new GUID string per instance, exposed as SSID.
        /// </summary>
        string _ssid;
        bool _connected;

        #endregion

        #region Life-time

        public AESStorage(string fileName) : this(null, fileName) { }
        public AESStorage(IShareDocument document, string fileName)
            : base(fileName)
        {
            _ssid = Guid.NewGuid().ToString();
            _document = document;
            _openedStreams = new Dictionary<string, StreamWrap>();
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Concatenates three new GUIDs of 16 bytes each at offsets 0, 16 and 32, filling all 48
        /// bytes; LoadCKEY reads indices up to 44, so the key must stay at least 45 bytes long.
        /// </summary>
        byte[] GenerateNewKey()
        {
            byte[] res = new Byte[48];
            byte[] part;
            Guid g;

            g = Guid.NewGuid(); part = g.ToByteArray();
            part.CopyTo(res, 0);
            g = Guid.NewGuid(); part = g.ToByteArray();
            part.CopyTo(res, 16);
            g = Guid.NewGuid(); part = g.ToByteArray();
            part.CopyTo(res, 32);

            return res;
        }

        /// <summary>
        /// Reverses WriteKey. It reads aes.dat raw, picks the wrapping key and IV bytes out of
        /// their scattered positions, and uses the byte at offset 4 as the length of the ciphertext
        /// that follows, which it then RC2-decrypts. Returns null when the part is absent or when
        /// any step throws, such as on a short buffer or a decryption error.
        /// </summary>
        byte[] TryReadKey()
        {
            if (!CFiles.Contains(FILE_AES_Base))
                return null;

            byte[] res = null;
            try
            {

                byte[] buff = null;

                CFile f = CFiles[FILE_AES_Base];
                Stream s = f.OpenReadNoZip();
                buff = new Byte[s.Length];
                s.Read(buff, 0, buff.Length);
                f.Close();

                int i = 0;
                int keyLen = 0;

                byte[] iv = new Byte[8];
                byte[] key = new Byte[8];

                byte[] inKeyBuffer = null;

                // The byte order here must mirror WriteKey exactly; changing either side alone
                // makes existing aes.dat parts unreadable.
                key[0] = buff[i]; i++;
                key[1] = buff[i]; i++;

                iv[7] = buff[i]; i++;
                iv[6] = buff[i]; i++;

                keyLen = (int)buff[i]; i++;

                iv[5] = buff[i]; i++;
                iv[4] = buff[i]; i++;
                iv[3] = buff[i]; i++;
                iv[2] = buff[i]; i++;

                key[2] = buff[i]; i++;
                key[3] = buff[i]; i++;
                key[4] = buff[i]; i++;
                key[5] = buff[i]; i++;

                inKeyBuffer = new Byte[keyLen];     // build buffer with right size
                for (int each = 0; each < keyLen; each++)
                {
                    inKeyBuffer[each] = buff[i]; i++;
                }

                key[6] = buff[i]; i++;
                key[7] = buff[i]; i++;

                iv[1] = buff[i]; i++;
                iv[0] = buff[i];

                // RC2.Create defaults to CBC with PKCS7 padding, the same as the encryptor in
                // WriteKey, so TransformFinalBlock strips the padding and yields the original 48
                // bytes.
                RC2 tmp = RC2.Create();
                using (ICryptoTransform ct = tmp.CreateDecryptor(key, iv))
                {
                    res = ct.TransformFinalBlock(inKeyBuffer, 0, keyLen);
                }
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// Wraps the content key with RC2 under an 8-byte IV and an 8-byte key taken from the
        /// content key itself. The IV comes from indices 0, 5, …, 35 and the key from indices 0, 6,
        /// …, 42. Those 16 bytes are stored around the ciphertext in aes.dat.
        /// </summary>
        void WriteKey(byte[] ckey)
        {
            byte[] iv = new Byte[8];
            byte[] key = new Byte[8];
            byte[] tmp = new Byte[0];

            for (int j = 0; j < 8; j++)
            {
                iv[j] = ckey[j * 5];
                key[j] = ckey[j * 6];
            }

            RC2 tmp2 = RC2.Create();
            using (ICryptoTransform ct = tmp2.CreateEncryptor(key, iv))
            {
                tmp = ct.TransformFinalBlock(ckey, 0, ckey.Length);
            }

            CFile f = GetFile(FILE_AES_Base, true);
            Stream s = f.OpenWriteNoZip();

            // Layout by offset: key0, key1, iv7, iv6, ciphertext length, iv5 to iv2, key2 to key5,
            // the ciphertext, key6, key7, iv1, iv0. A 48-byte key pads to 56 bytes, so the part is
            // 17 + 56 = 73 bytes.
            s.WriteByte(key[0]);
            s.WriteByte(key[1]);

            s.WriteByte(iv[7]);
            s.WriteByte(iv[6]);
            // The length is a single byte, which holds the 56 bytes produced for a 48-byte key.
            s.WriteByte((Byte)tmp.Length);
            s.WriteByte(iv[5]);
            s.WriteByte(iv[4]);
            s.WriteByte(iv[3]);
            s.WriteByte(iv[2]);

            s.WriteByte(key[2]);
            s.WriteByte(key[3]);
            s.WriteByte(key[4]);
            s.WriteByte(key[5]);

            s.Write(tmp, 0, tmp.Length);

            s.WriteByte(key[6]);
            s.WriteByte(key[7]);

            s.WriteByte(iv[1]);
            s.WriteByte(iv[0]);

            s.Flush();
            f.Close();
        }

        /// <summary>
        /// Keeps the content key and builds the RC2 instance used by every encrypted stream. The IV
        /// loop adds x to the running index, taking bytes 0, 1, 3, 6, 10, 15, 21 and 28.
        /// </summary>
        void LoadCKEY(byte[] ckey)
        {
            _ckey = ckey;
            _enc = RC2.Create();

            int i = 0;
            int rr = 0;

            byte[] ivb = new byte[8];
            for (int x = 0; x < 8; x++)
            {
                rr = x + i;
                i = rr;
                ivb[x] = ckey[rr];
            }
            _enc.IV = ivb;


            i = 0;
            rr = 0;

            // The key loop runs x from 15 down to 1 with index 3x-1-i/2, where i is the previous
            // index. For example, x=15 gives 44, x=14 gives 42-1-22=19 and x=13 gives 39-1-9=29,
            // and x=1 ends at 1. All indices stay below 48, and 16 bytes give RC2 a 128-bit key.
            byte[] keyb = new Byte[16];
            for (int x = 15; x > 0; x--)
            {
                rr = x * 3 - 1 - i / 2;
                i = rr;
                keyb[x] = ckey[rr];
            }
            _enc.Key = keyb;
        }

        /// <summary>
        /// Writes aes.rut as one element holding the document's title, DID, SharedId (empty when
        /// null), LastModified ticks and CommonConstants.Version. It goes through the encrypted
        /// stream, so the storage must be connected. Nothing is written when no document is
        /// attached.
        /// </summary>
        void SaveSharedDocumentAtts()
        {
            if (Document == null)
                return;

            CFile f = GetFile(FILE_AES_ROOT, true);

            try
            {
                using (XmlTextWriter xtw = CreateXmlWriter(WrapWithStreamForWrite(f)))
                {
                    xtw.WriteStartElement(FILE_AES_ROOT);

                    xtw.WriteAttributeString("title", Document.Title);
                    xtw.WriteAttributeString("did", Document.DID);
                    xtw.WriteAttributeString("sid", (Document.SharedId != null ? Document.SharedId : String.Empty));
                    xtw.WriteAttributeString("lm", Document.LastModified.ToString());
                    xtw.WriteAttributeString("version", CommonConstants.Version);

                    xtw.WriteEndElement();
                    xtw.BaseStream.Flush();
                }
            }
            finally
            {
                // CloseStream disposes the StreamWrap, finishing the compressed and encrypted
                // layers and closing the part even when writing threw.
                CloseStream(f);
            }
        }

        /// <summary>
        /// Reads the aes.rut attributes back through the encrypted stream. When the part is
        /// missing, it asserts and falls back to defaults: the title from the file name, a new DID,
        /// an empty SID, the current time in ticks and the current version.
        /// </summary>
        void LoadSharedDocumentAtts()
        {
            if (!CFiles.Contains(FILE_AES_ROOT))
            {
                ErrorReporting.Assert(false, "AESStorage", "LoadSharedDocumentAtts", "aes.rut not found!");

                _title = System.IO.Path.GetFileNameWithoutExtension(FileName);
                _did = Guid.NewGuid().ToString();
                _sid = string.Empty;
                _lastModified = DateTime.Now.Ticks;
                _serializingVersion = CommonConstants.Version;
                return;
            }

            CFile f = CFiles[FILE_AES_ROOT];

            try
            {

                using (XmlTextReader xtr = CreateXmlReader(WrapWithStreamForRead(f)))
                {
                    DeserializationException.VerifyNode(xtr, FILE_AES_ROOT);
                    _title = xtr.GetAttribute("title");
                    _did = xtr.GetAttribute("did");
                    _sid = xtr.GetAttribute("sid");
                    // long.Parse throws when lm is missing or not numeric; the finally still
                    // closes the stream.
                    _lastModified = long.Parse(xtr.GetAttribute("lm"));
                    _serializingVersion = xtr.GetAttribute("version");
                }
            }
            finally
            {
                CloseStream(f);
            }
        }

        /// <summary>
        /// Attaches the document produced by deserialization; Disconnect clears it again.
        /// </summary>
        protected void InvokeDeserializationCompleted(IShareDocument doc)
        {
            _document = doc;
        }

        #endregion

        #region Interface

        /// <summary>
        /// A second Connect is a no-op. A storage without a document must already be a valid
        /// source; otherwise the exception message reports whether the file and aes.dat exist.
        /// </summary>
        public virtual void Connect(bool isReadOnly)
        {
            if (_connected)
                return;

            base.Activate(isReadOnly);
            if (_document == null && !IsValidSourceFile())
            {
                throw new InvalidCompoundStorageException("Document is invalid (" + GetType().Name + ") - " + (System.IO.File.Exists(FileName) ? "Found - " : "FNF - ") + (CFiles.Contains(FILE_AES_Base) ? "BASE exists" : @"no BASE"));
            }

            // Set before loading, because LoadSharedDocumentAtts opens an encrypted stream and
            // such streams refuse to work on an unconnected storage.
            _connected = true;

            // LoadCKEY must run before LoadSharedDocumentAtts, because aes.rut is decrypted with
            // the key it sets.
            if (IsValidSourceFile())
            {
                LoadCKEY(TryReadKey());

                LoadSharedDocumentAtts();
            }
            // Reached for a new storage that is not yet a valid source: a fresh key is generated,
            // loaded and written to aes.dat, so the next Connect finds it there.
            if (null == _ckey)
            {
                LoadCKEY(GenerateNewKey());
                WriteKey(_ckey);
            }
        }
        /// <summary>
        /// Reverses Connect. The header is saved first, while the storage is still connected and
        /// the key still loaded. All tracked streams are disposed before the base closes, and
        /// clearing the key and document lets a later Connect start over.
        /// </summary>
        public void Disconnect(bool optimized, bool updateSharedInfo)
        {
            if (!_connected)
                return;

            if (updateSharedInfo)
            {
                SaveSharedDocumentAtts();
            }

            foreach (KeyValuePair<string, StreamWrap> kvp in _openedStreams)
            {
                kvp.Value.Dispose();
            }
            _openedStreams = new Dictionary<string, StreamWrap>();

            if (optimized)
                CloseForceOptimize();
            else
                CloseForceNoOptimize();

            _enc = null;
            _connected = false;
            _document = null;
            _ckey = null;
        }

        /// <summary>
        /// Filled from the progress tree by ProgressTreeMoveNext.
        /// </summary>
        public bool CancelRequested { get; set; }

        #endregion

        #region Properties

        public bool Connected { get { return _connected; } }

        public string SSID { get { return _ssid; } }

        public long Dead_LastModified { get { return _lastModified; } }
        public string Dead_Title { get { return _title; } }
        public string Dead_DID { get { return _did; } }
        public string Dead_SID { get { return _sid; } }

        public string SerializingVersion { get { return _serializingVersion; } }

        public IShareDocument Document { get { return _document; } }

        #endregion

        #region Public stream methods

        /// <summary>
        /// Plain variant: the part is written with neither compression nor encryption. The
        /// compressed variants use the part's OpenWrite and OpenRead, and the encrypted ones go
        /// through StreamWrap. A part must be read with the same variant it was written with.
        /// </summary>
        public void SetXml(CFile file, XElement data)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");
            PrismNullArgumentException.VerifyNotNull(data, "data");

            Stream s = null;
            XmlTextWriter xtw = null;

            try
            {
                s = file.OpenWriteNoZip();
                xtw = CreateXmlWriter(s);
                data.Save(xtw);
                xtw.Flush();
            }
            finally
            {
                if (xtw != null)
                    xtw.Close();
                file.Close();
            }
        }
        public void SetCompressed(CFile file, XElement data)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");
            PrismNullArgumentException.VerifyNotNull(data, "data");

            Stream s = null;
            XmlTextWriter xtw = null;

            try
            {
                s = file.OpenWrite();
                xtw = CreateXmlWriter(s);
                data.Save(xtw);
                xtw.Flush();
            }
            finally
            {
                if (xtw != null)
                    xtw.Close();
                file.Close();
            }
        }
        /// <summary>
        /// Closing the writer first flushes the XML into the zip and crypto chain, and CloseStream
        /// then finalizes that chain; the storage must be connected.
        /// </summary>
        public void SetEncrypted(CFile file, XElement data)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");
            PrismNullArgumentException.VerifyNotNull(data, "data");

            Stream s = null;
            XmlTextWriter xtw = null;

            try
            {
                s = WrapWithStreamForWrite(file);
                xtw = CreateXmlWriter(s);
                data.Save(xtw);
                xtw.Flush();
            }
            finally
            {
                if (xtw != null)
                    xtw.Close();
                CloseStream(file);
            }
        }
        /// <summary>
        /// Reads the whole part as one element; CreateXmlReader has already skipped a matching
        /// UTF-16 declaration.
        /// </summary>
        public XElement GetXml(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            Stream s = null;
            XmlTextReader xtr = null;
            XElement res = null;

            try
            {
                s = file.OpenReadNoZip();
                xtr = CreateXmlReader(s);
                res = XElement.Load(xtr);
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
                file.Close();
            }

            return res;
        }
        public XElement GetCompressed(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            Stream s = null;
            XmlTextReader xtr = null;
            XElement res = null;

            try
            {
                s = file.OpenRead();
                xtr = CreateXmlReader(s);
                res = XElement.Load(xtr);
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
                file.Close();
            }

            return res;
        }
        public XElement GetEncrypted(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            Stream s = null;
            XmlTextReader xtr = null;
            XElement res = null;

            try
            {
                s = WrapWithStreamForRead(file);
                xtr = CreateXmlReader(s);
                res = XElement.Load(xtr);
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
                CloseStream(file);
            }

            return res;
        }

        #endregion

        #region Compliance stream methods
        /// <summary>
        /// Like SetXml, but wraps data in a Data root element. The matching Read*Data methods
        /// return that Data element, so the original element is its child.
        /// </summary>
        public void WriteXmlData(CFile file, XElement data)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");
            PrismNullArgumentException.VerifyNotNull(data, "data");

            Stream s = null;
            XmlTextWriter xtw = null;

            try
            {
                s = file.OpenWriteNoZip();
                xtw = CreateXmlWriter(s);
                XDocument doc = new XDocument();
                doc.Add(new XElement("Data", data));
                doc.Save(xtw);
                xtw.Flush();
            }
            finally
            {
                if (xtw != null)
                    xtw.Close();
                file.Close();
            }
        }
        public void WriteCompressedData(CFile file, XElement data)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");
            PrismNullArgumentException.VerifyNotNull(data, "data");

            Stream s = null;
            XmlTextWriter xtw = null;

            try
            {
                s = file.OpenWrite();
                xtw = CreateXmlWriter(s);
                XDocument doc = new XDocument();
                doc.Add(new XElement("Data", data));
                doc.Save(xtw);
                xtw.Flush();
            }
            finally
            {
                if (xtw != null)
                    xtw.Close();
                file.Close();
            }
        }
        public void WriteEncryptedData(CFile file, XElement data)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");
            PrismNullArgumentException.VerifyNotNull(data, "data");

            Stream s = null;
            XmlTextWriter xtw = null;

            try
            {
                s = WrapWithStreamForWrite(file);
                xtw = CreateXmlWriter(s);
                XDocument doc = new XDocument();
                doc.Add(new XElement("Data", data));
                doc.Save(xtw);
                xtw.Flush();
            }
            finally
            {
                if (xtw != null)
                    xtw.Close();
                CloseStream(file);
            }
        }
        public XElement ReadXmlData(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            Stream s = null;
            XmlTextReader xtr = null;
            XElement res = null;

            try
            {
                s = file.OpenReadNoZip();
                xtr = CreateXmlReader(s);
                // Element returns null when the root is not named Data, for example for a part
                // written by SetXml.
                res = XDocument.Load(xtr).Element("Data");
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
                file.Close();
            }

            return res;
        }
        public XElement ReadCompressedData(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            Stream s = null;
            XmlTextReader xtr = null;
            XElement res = null;

            try
            {
                s = file.OpenRead();
                xtr = CreateXmlReader(s);
                res = XDocument.Load(xtr).Element("Data");
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
                file.Close();
            }

            return res;
        }
        public XElement ReadEncryptedData(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            Stream s = null;
            XmlTextReader xtr = null;
            XElement res = null;

            try
            {
                s = WrapWithStreamForRead(file);
                xtr = CreateXmlReader(s);
                res = XDocument.Load(xtr).Element("Data");
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
                CloseStream(file);
            }

            return res;
        }

        #endregion

        #region stream internal support ***********************************************

        /// <summary>
        /// All XML here is written as UTF-16 and indented; CreateXmlReader recognises the
        /// declaration by that encoding.
        /// </summary>
        public XmlTextWriter CreateXmlWriter(Stream stream)
        {
            PrismNullArgumentException.VerifyNotNull(stream, "stream");

            if (!stream.CanWrite)
                throw new IOException("Cannot create XML Writer from given stream (Cannot Write to Stream)");

            return new XmlTextWriter(stream, Encoding.Unicode) { Formatting = Formatting.Indented };
        }
        public XmlTextReader CreateXmlReader(Stream stream)
        {
            PrismNullArgumentException.VerifyNotNull(stream, "stream");

            if (!stream.CanRead)
                throw new IOException("Cannot create XML Reader from given stream (Cannot Read from Stream)");

            // External resources are not resolved, and only significant whitespace is reported.
            // When the first node read is a declaration with exactly this utf-16 text, it is
            // skipped so callers start on the root element; otherwise the first node stays
            // current.
            XmlTextReader res = new XmlTextReader(stream);
            res.XmlResolver = null;
            res.WhitespaceHandling = WhitespaceHandling.Significant;
            res.Read();
            if (res.Name.Equals("xml") && res.Value.Equals("version=\"1.0\" encoding=\"utf-16\""))
                // skip this top-level node
                res.Read();
            return res;
        }

        /// <summary>
        /// Opens the decrypt-then-decompress chain for a part and records it by name, so
        /// CloseStream or Disconnect can finish it; it needs Connect because the decryptor comes
        /// from _enc.
        /// </summary>
        public Stream WrapWithStreamForRead(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            if (!_connected)
                throw new InvalidOperationException("Cannot work with closed storage");

            StreamWrap stream = new StreamWrap(this, file);
            // Throws if this part name is already tracked.
            _openedStreams.Add(file.Name, stream);
            return stream.OpenRead();
        }

        public Stream WrapWithStreamForWrite(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            if (!_connected)
                throw new InvalidOperationException("Cannot work with closed storage");

            StreamWrap stream = new StreamWrap(this, file);
            _openedStreams.Add(file.Name, stream);
            return stream.OpenWrite();
        }

        /// <summary>
        /// Disposes and forgets the wrap for this part. A part that was never wrapped is ignored,
        /// but a disconnected storage throws.
        /// </summary>
        public void CloseStream(CFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            if (!_connected)
                throw new InvalidOperationException("Cannot work with closed storage");

            StreamWrap stream = null;
            if (_openedStreams.TryGetValue(file.Name, out stream))
            {
                stream.Dispose();
                _openedStreams.Remove(file.Name);
            }
        }
        #endregion

        /// <summary>
        /// Valid only when the file exists on disk and contains aes.dat; aes.rut is not checked.
        /// </summary>
        public virtual bool IsValidSourceFile()
        {
            if (!File.Exists(FileName))
                return false;

            if (!CFiles.Contains(FILE_AES_Base))
                return false;

            return true;
        }

        /// <summary>
        /// Layers one part: the raw part stream, an RC2 CryptoStream over it, and a zip stream on
        /// top. Writing compresses and then encrypts; reading decrypts and then decompresses.
        /// Opening a second time on the same wrap throws.
        /// </summary>
        private class StreamWrap
        {
            CFile _file;
            AESStorage _host;
            ICryptoTransform _crypto;
            Stream _baseStream;
            Stream _encStream;
            Stream _zipStream;


            internal StreamWrap(AESStorage host, CFile file)
            {
                _file = file;
                _host = host;
            }

            internal Stream OpenRead()
            {
                if (_baseStream != null)
                    throw new AccessViolationException(_file.Name + " Already opened");

                _baseStream = _file.OpenReadNoZip();
                _crypto = _host._enc.CreateDecryptor();
                _encStream = new CryptoStream(_baseStream, _crypto, CryptoStreamMode.Read);
                _zipStream = ZipProvider.GenerateStreamForRead(_encStream);
                return _zipStream;
            }

            internal Stream OpenWrite()
            {
                if (_baseStream != null)
                    throw new AccessViolationException(_file.Name + " Already opened");

                _baseStream = _file.OpenWriteNoZip();
                _crypto = _host._enc.CreateEncryptor();
                _encStream = new CryptoStream(_baseStream, _crypto, CryptoStreamMode.Write);
                _zipStream = ZipProvider.GenerateStreamForWrite(_encStream);
                return _zipStream;
            }

            /// <summary>
            /// Closes the outermost layer first, so the zip layer flushes into the crypto layer and
            /// the crypto layer writes its final padded block before the part closes. All errors
            /// are swallowed, and the references are dropped at the end.
            /// </summary>
            internal void Dispose()
            {
                try
                {
                    if (_zipStream != null)
                    {
                        _zipStream.Close();
                        _zipStream.Dispose();
                        _zipStream = null;
                    }

                    if (_encStream != null)
                    {
                        try
                        {
                            _encStream.Dispose();
                        }
                        catch
                        {
                            // swallow error coming from padding
                            // this is not a problem
                        }
                        _encStream = null;
                    }

                    _file.Close();

                    if (_crypto != null)
                    {
                        _crypto.Dispose();
                        _crypto = null;
                    }

                }
                catch (Exception)
                {
                }
                _file = null;
                _host = null;
                _baseStream = null;
            }
        }

        #region Global Document Table
        /// <summary>
        /// Maps document ids, shortened by GenerateFilename, to backslash-separated part paths
        /// relative to the storage root, and persists the table in aes.ddt.
        /// </summary>
        public class DDT
        {
            #region Constants

            const string _DDTFile = "aes.ddt";

            #endregion

            #region Member Data

            AESStorage _host;
            Dictionary<string, string> _table;

            #endregion

            #region Life-Time

            internal DDT(AESStorage host)
            {
                _host = host;
                _table = new Dictionary<string, string>();
            }

            #endregion

            #region Interface

            public bool Contains(string did)
            {
                PrismNullArgumentException.VerifyNotNullOrEmpty(did, "did");
                return _table.ContainsKey(GenerateFilename(did));
            }

            public string GetPath(string did)
            {
                string res = null;
                // Throws when the id is not registered; a null id throws inside GenerateFilename.
                if (!_table.TryGetValue(GenerateFilename(did), out res))
                    throw Prism.Runtime.Base.Exceptions.KeyNotFoundException.Generate(did);
                return res;
            }

            /// <summary>
            /// Walks the stored path from the storage root, checking that each folder and then the
            /// file exist. For sub\docs\a.xml it descends into sub, then docs, and returns a.xml.
            /// </summary>
            public CFile GetFile(string did)
            {
                string path = GetPath(did);

                string[] partpath = path.Split('\\');
                CFolder temp = _host;
                for (int i = 0; i < partpath.Length - 1; i++)
                {
                    CFolderNotFoundException.Verify(temp, partpath[i]);
                    temp = temp.CFolders[partpath[i]];
                }
                CFileNotFoundException.Verify(temp, partpath[partpath.Length - 1]);
                return temp.CFiles[partpath[partpath.Length - 1]];
            }

            public void Clear()
            {
                _table.Clear();
            }

            public void Add(IDocument doc, CFile file)
            {
                PrismNullArgumentException.VerifyNotNull(doc, "doc");
                Add(doc.DID, file);
            }

            /// <summary>
            /// Builds the path by walking parent folders up to the enclosing compound storage,
            /// prepending each name and a backslash. A file a.xml in docs inside sub gives
            /// sub\docs\a.xml, and a file directly in the root gives a.xml. An existing entry for
            /// the same key is overwritten.
            /// </summary>
            public void Add(string did, CFile file)
            {
                PrismNullArgumentException.VerifyNotNull(file, "file");
                PrismNullArgumentException.VerifyNotNullOrEmpty(did, "did");

                // generating internal representation
                StringBuilder sb = new StringBuilder();
                for (CFolder refo = file.Folder; refo != null; refo = refo.Folder)
                {
                    if (refo is CompoundStorage)
                        break;

                    sb.Insert(0, '\\');
                    sb.Insert(0, refo.Name);
                }
                sb.Append(file.Name);

                _table[GenerateFilename(did)] = sb.ToString();
            }

            public void Remove(string did)
            {
                PrismNullArgumentException.VerifyNotNullOrEmpty(did, "did");
                _table.Remove(GenerateFilename(did));
            }

            #endregion

            #region Internals

            /// <summary>
            /// Serializes the table with GenericDictionary under the aes.ddt name through the
            /// part's OpenWrite; the file is closed even if serialization throws.
            /// </summary>
            internal void Save()
            {
                CFile file = _host.GetFile(_DDTFile, true);
                Stream s = file.OpenWrite();

                try
                {
                    using (XmlTextWriter xtw = _host.CreateXmlWriter(s))
                    {
                        // writing data
                        GenericDictionary.Serialize(_table, _DDTFile, xtw);

                        xtw.Flush();
                    }
                }
                finally
                {
                    // closing file
                    file.Close();
                }
            }

            /// <summary>
            /// Returns quietly when aes.ddt is absent; otherwise deserializes the part into the
            /// current table.
            /// </summary>
            internal void Load()
            {
                if (!_host.CFiles.Contains(_DDTFile))
                    return;

                CFile file = _host.GetFile(_DDTFile, false);
                Stream s = file.OpenRead();
                try
                {
                    using (XmlTextReader xtr = _host.CreateXmlReader(s))
                    {
                        GenericDictionary.Deserialize(_table, _DDTFile, xtr);
                    }
                }
                finally
                {
                    // closing file
                    file.Close();
                }
            }

            #endregion
        }
        #endregion

        #region Support methods

        public static string GenerateFilename(IDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(doc, "doc");

            return GenerateFilename(doc.DID);
        }

        /// <summary>
        /// Ids shorter than 32 characters are kept as they are, and longer ones keep their first 31
        /// characters. A 36-character GUID string therefore becomes 31 characters, and two ids that
        /// share those 31 map to the same name.
        /// </summary>
        public static string GenerateFilename(string did)
        {
            PrismNullArgumentException.VerifyNotNull(did, "did");

            if (did.Length < 32)
                return did;
            return did.Substring(0, 31);
        }

        /// <summary>
        /// Decimal text of the value StringTools.GetHashCode returns for the id.
        /// </summary>
        public static string GenerateHashedFilename(string did)
        {
            PrismNullArgumentException.VerifyNotNull(did, "did");

            return StringTools.GetHashCode(did).ToString();
        }

        #endregion

        /// <summary>
        /// Adds a child under the tree's current node; does nothing without a tree or a current
        /// node.
        /// </summary>
        protected void ProgressTree_CreateNode(String caption, String modelName, String type)
        {
            if (_progressTree == null) return;

            ProgNode node = _progressTree.Current;
            if (node == null) return;

            node.CreateChild(caption, modelName, type);
        }

        protected void ProgressTree_CreateNodes(IEnumerable<String> modelNames, String type)
        {
            ProgressTree_CreateNodes(modelNames, null, type, null);
        }
        protected void ProgressTree_CreateNodes(IEnumerable<String> modelNames, String type, Object tag)
        {
            ProgressTree_CreateNodes(modelNames, null, type, tag);
        }
        /// <summary>
        /// Adds one child per model name, all sharing the caption, type and tag; without a tree or
        /// a current node, nothing is added.
        /// </summary>
        protected void ProgressTree_CreateNodes(IEnumerable<String> modelNames, String caption, String type, Object tag)
        {
            if (_progressTree == null) return;

            ProgNode node = _progressTree.Current;
            if (node == null) return;

            foreach (var modelName in modelNames)
                node.CreateChild(caption, modelName, type, tag);
        }

        //pass report to the GUI proxy through the ProgTree (or if ProgTree is null than do nothing)
        //should be invoked each time when we need report tree neigbour item (sibling or child).
        protected Boolean ProgressTreeMoveNext()
        {
            // Without a tree the work always continues. Otherwise the tree advances, its cancel
            // flag is copied into CancelRequested, and false tells the caller to stop.
            if (_progressTree == null) return true;

            _progressTree.MoveNext();
            CancelRequested = _progressTree.CancelRequested;

            return !CancelRequested;
        }

        protected Boolean ProgressTree_Exists { get { return (!(_progressTree == null)); } }

        protected ProgTree _progressTree;
    }
}
