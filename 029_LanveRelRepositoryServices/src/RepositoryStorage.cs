/*
 * Persists repository files in a REPOSITORY folder under a given parent, using two files.
 * repository.dat holds each file's properties and BinHex content, and repository.map holds one
 * key, caption and modification-time record per object. The constructor loads the map into
 * _dataMap when both files exist. WriteIfOutdated compares incoming files with that map and calls
 * WriteFiles, which rewrites the data file, rebuilds the map and saves it. LoadRepositoryObjects
 * works the other way: it compares the map with the live RepositoryDocument and imports only
 * objects that are newer there or missing from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LanveRel.Repository.Interfaces;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Common.Serialization.Compound;

namespace LanveRel.RepositoryServices
{
	public class RepositoryStorage : IDisposable
	{
		#region RepositoryStorage.LoadArgs Class

		public class RepositoryLoadArgs
		{
			public RepositoryLoadArgs()
			{
			}

			/// <summary>
			/// Returns true when at least one stored object is newer than, or absent from, the
			/// document. When it returns false, LoadRepositoryObjects stops before opening the data
			/// file.
			/// </summary>
			internal bool PromptForImport(
				List<IModifiable> newerObjs, 
				List<IModifiable> missingObjs, 
				Dictionary<string, IModifiable> objectsToIgnore)
			{
				return newerObjs.Count > 0 || missingObjs.Count > 0;
			}
		}

		#endregion

		#region RepositoryStorage.Modifiable Class

		public class Modifiable : IModifiable
		{
			/// <summary>
			/// Attribute names for one record in repository.map, written in this order, for example
			/// &lt;IM ID="k" C="Sales" LM="42"/&gt;.
			/// </summary>
			private const string		XML_Id				= "ID";
			private const string		XML_LastModified	= "LM";
			private const string		XML_Caption				= "C";
			internal const string		XML_Object			= "IM";

			private long		 _lastModified;
			private string		 _key;
			private string		 _caption;

			/// <summary>
			/// Parameter constructor using cracked parts of a file.
			/// </summary>
			/// <param name="key">Type of reader the stored object must be loaded with.</param>
			/// <param name="caption"></param>
			/// <param name="lastModified"></param>
			public Modifiable(string key, string caption, long lastModified)
			{
				// Key and caption must be non-empty here; the IFile and XmlTextReader constructors
				// do not apply this check.
				PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
				PrismNullArgumentException.VerifyNotNullOrEmpty(caption, "caption");
				_key = key;
				_caption = caption;
				_lastModified = lastModified;
			}
			/// <summary>
			/// Constructor by argument sorton a Repository File.
			/// </summary>
			/// <param name="file"></param>
			public Modifiable(IFile file)
			{
				PrismNullArgumentException.VerifyNotNull(file, "file");
				// Reads the ObjectKey, ObjectCaption and LastModified file properties.
				// LastModified must hold a decimal integer, or long.Parse throws.
				_key = file.Properties["ObjectKey"].Value;
				_caption = file.Properties["ObjectCaption"].Value;
				_lastModified = long.Parse(file.Properties["LastModified"].Value);
			}
			/// <summary>
			/// Constructor used for reading from XmlTextReader.
			/// </summary>
			/// <param name="reader"></param>
			public Modifiable(XmlTextReader reader)
			{
				Read(reader);
			}

			/// <summary>
			/// Write this object to a given XmlTextWriter.
			/// </summary>
			/// <param name="writer"></param>
			/// <exception cref="SerializationException">When unable to write to given stream.</exception>
			public void Write(XmlTextWriter writer)
			{
				PrismNullArgumentException.VerifyNotNull(writer, "writer");
				writer.WriteStartElement(XML_Object);
				writer.WriteAttributeString(XML_Id, _key);
				writer.WriteAttributeString(XML_Caption, _caption);
				writer.WriteAttributeString(XML_LastModified, _lastModified.ToString());
				writer.WriteEndElement();
			}

			/// <summary>
			/// Read this object from a given XmlTextReader.
			/// </summary>
			/// <param name="reader"></param>
			/// <exception cref="SerializationException">When unable to read from given stream.</exception>
			public void Read(XmlTextReader reader)
			{
				PrismNullArgumentException.VerifyNotNull(reader, "reader");
				// The reader must be on an IM element. The final Read moves one node past it,
				// which lets the loop in LoadRepositoryMap read the records one after another.
				DeserializationException.VerifyNode(reader, XML_Object);
				_key = reader.GetAttribute(XML_Id);
				_caption = reader.GetAttribute(XML_Caption);
				_lastModified = long.Parse(reader.GetAttribute(XML_LastModified));
				reader.Read();
			}

			/// <summary>
			/// Gets or sets the RepositoryStorage.Modifiable last modification time.
			/// </summary>
			public long LastModified
			{
				get { return _lastModified; }
				set { _lastModified = value; }
			}

			public string ObjectKey
			{
				get { return _key; }
			}

			public string Caption
			{
				get { return _caption; }
			}
		}
		#endregion

		/// <summary>
		/// The two file names also serve as the root element names of the XML written into those
		/// files.
		/// </summary>
		public const string FOLDER_RepositoryRoot = "REPOSITORY";
		public const string FILENAME_RepositoryMap = "repository.map";
		public const string FILENAME_RepositoryData = "repository.dat";

		/// <summary>
		/// Layout of repository.dat: &lt;repository.dat count="n"&gt; followed by n FILE elements.
		/// Each FILE holds a PROPS element (with a count attribute and PROP children carrying N and
		/// V), followed by a CONTENT element holding the bytes as BinHex.
		/// </summary>
		public const string XML_Data = "DATA";
		public const string XML_File = "FILE";
		public const string XML_FileContent = "CONTENT";
		public const string XML_FileProperty = "PROP";
		public const string XML_FileProperties = "PROPS";
		public const string XML_FilePropertyName = "N";
		public const string XML_FilePropertyValue = "V";

		CFolder _parent;
		AESStorage _host;
		/// <summary>
		/// Mirrors repository.map and is keyed by ObjectKey; it is set to null by Dispose.
		/// </summary>
		Dictionary<string, Modifiable> _dataMap;

		public RepositoryStorage(AESStorage host, CFolder parent)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			PrismNullArgumentException.VerifyNotNull(parent, "parent");

			_host = host;
			_parent = parent;
			_dataMap = new Dictionary<string, Modifiable>();
			// The map is loaded eagerly, so when both files already exist, the recorded objects
			// are known before any write or load call.
			LoadRepositoryMap();
		}

		#region Private Properties/Methods

		private CFolder RepositoryRoot
		{
			// Passes true to GetFolder, unlike IsValidRepositoryStorage, which only checks whether
			// the folder is present.
			get { return _parent.GetFolder(FOLDER_RepositoryRoot, true); }
		}
		private CFile GetRepositoryMapFile(bool createNew)
		{
			return RepositoryRoot.GetFile(FILENAME_RepositoryMap, createNew);
		}
		private CFile GetRepositoryDataFile(bool createNew)
		{
			return RepositoryRoot.GetFile(FILENAME_RepositoryData, createNew);
		}

		private void MapModifiable(Modifiable modi)
		{
			// Indexer assignment, so a repeated key replaces the earlier record instead of
			// throwing as the Add in LoadRepositoryMap does.
			_dataMap[modi.ObjectKey] = modi;
		}
		private void ClearMappedModifiables()
		{
			_dataMap.Clear();
		}

		private void WriteFile(IFile file, XmlTextWriter writer)
		{
			writer.WriteStartElement(RepositoryStorage.XML_File);
			writer.WriteStartElement(XML_FileProperties);
			// The count attribute tells ReadFile how many PROP elements to consume.
			writer.WriteAttributeString("count", file.Properties.Count.ToString());

			foreach(IProperty prop in file.Properties)
			{
				writer.WriteStartElement(XML_FileProperty);
				writer.WriteAttributeString(XML_FilePropertyName, prop.Name);
				writer.WriteAttributeString(XML_FilePropertyValue, prop.Value);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			writer.WriteStartElement(XML_FileContent);
			{
				// Content is streamed in 4096-byte chunks, and each chunk becomes twice as many
				// hex characters. For example, a 10000-byte file is written as chunks of 4096,
				// 4096 and 1808 bytes.
				const int BUFFER_SIZE = 4096;

				int bytesRead;
				byte[] buffer = new byte[BUFFER_SIZE];
				{
					Stream stream = file.BeginRead();
					while ((bytesRead = stream.Read(buffer, 0, BUFFER_SIZE)) > 0)
						writer.WriteBinHex(buffer, 0, bytesRead);
					file.EndRead(stream);

					// These two calls close CONTENT and FILE; PROPS was already closed above.
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}
		}

		private void ReadFile(XmlTextReader reader, RepositoryDocument repdoc, Dictionary<string, IModifiable> objectsToIgnore)
		{
			// Consumes one FILE element, stepping through FILE, PROPS, count PROP nodes, the PROPS
			// end tag and then CONTENT. Any change to the layout in WriteFile needs matching Read
			// calls here.
			DeserializationException.VerifyNode(reader, XML_File);

			reader.Read();
			Dictionary<string, string> props = new Dictionary<string, string>();
			int propCount = int.Parse(reader.GetAttribute("count"));
			// With a count of 0, WriteFile produces a self-closed <PROPS count="0" /> with no end
			// tag. In that case the PROP loop and the end-tag Read are skipped.
			if (reader.IsEmptyElement == false)
			{
				for (int ii = 0; ii < propCount; ++ii)
				{
					reader.Read();
					// A duplicate property name makes Dictionary.Add throw.
					props.Add(reader.GetAttribute(XML_FilePropertyName), reader.GetAttribute(XML_FilePropertyValue));
				}
				reader.Read();
			}
			reader.Read();

			// props must contain ObjectKey, or the indexer throws KeyNotFoundException. Ignored
			// objects are stepped over (hex text, then the CONTENT and FILE end tags) instead of
			// being imported.
			if (objectsToIgnore.ContainsKey(props["ObjectKey"]) == true)
			{
				reader.Read(); // eat binary hex
				reader.Read(); // eat CONTENT
				reader.Read(); // eat FILE
				reader.Read(); // eat first part of whitespace
				return;
			}

			// Objects not on the ignore list go to the document together with their properties,
			// with the reader positioned on CONTENT.
			repdoc.ImportToLocalRepository(props, reader);
			reader.Read(); // end of all this...
		}

		private void LoadRepositoryMap()
		{
			// Unless both REPOSITORY files exist, the map stays empty, so LoadRepositoryObjects
			// finds nothing to compare.
			if (IsValidRepositoryStorage() == false)
				return;
			ExceptionHandler start = new ExceptionHandler("Load.Repository.Map", true, true);
			start.RunSafe(new NullHandler(delegate()
             {
				CFile file = GetRepositoryMapFile(false);
				Stream stream = file.OpenRead();
				try
				{
					using (XmlTextReader reader = _host.CreateXmlReader(stream))
					{
						// No Read comes before this check, so the reader returned by
						// CreateXmlReader is expected to be on the root element already.
						// LoadRepositoryObjects makes the same assumption when it reads its count
						// attribute.
						DeserializationException.VerifyNode(reader, FILENAME_RepositoryMap);
						Modifiable modi;
						int count = int.Parse(reader.GetAttribute("count"));
						reader.Read();
						for (int ii = 0; ii < count; ++ii)
						{
							modi = new Modifiable(reader);
							// Add throws on a repeated ObjectKey.
							_dataMap.Add(modi.ObjectKey, modi);
						}
					}
				}
				finally
				{
					file.Close();
				}
			}));
		}
		private void SaveRepositoryMap()
		{
			CFile file = GetRepositoryMapFile(true);
			// The map is written with plain OpenWrite, matching the OpenRead in LoadRepositoryMap.
			// repository.dat instead goes through the host's WrapWithStreamForWrite and
			// WrapWithStreamForRead, so neither file may be moved to the other file's path.
			Stream stream = file.OpenWrite();
			try
			{
				using (XmlTextWriter writer = _host.CreateXmlWriter(stream))
				{
					writer.WriteStartElement(FILENAME_RepositoryMap);
					// The count is written before the records so the loader knows how many IM
					// elements follow.
					writer.WriteAttributeString("count", _dataMap.Count.ToString());
					foreach (KeyValuePair<string, Modifiable> pair in _dataMap)
						pair.Value.Write(writer);
					writer.WriteEndElement();
				}
			}
			finally
			{
				file.Close();
			}
		}
		#endregion

		#region Public Methods

		public bool IsValidRepositoryStorage()
		{
			// Only checks, using Contains and the indexer; unlike RepositoryRoot it passes no
			// create flag.
			if (_parent.CFolders.Contains(FOLDER_RepositoryRoot) == false)
				return false;
			CFolder folder = _parent.CFolders[FOLDER_RepositoryRoot];
			if (folder.CFiles.Contains(FILENAME_RepositoryMap) == false || folder.CFiles.Contains(FILENAME_RepositoryData) == false)
				return false;
			return true;
		}

		public void WriteIfOutdated(IFile[] files)
		{
			PrismNullArgumentException.VerifyNotNull(files, "files");
			if (_host == null)
				throw new System.ObjectDisposedException("RepositoryStorage was already dispoaed (@WriteFiles");

			// Rewrites when the counts differ, or when any file's key is missing from the map or
			// its modification time is later than the recorded one. Example: with equal counts,
			// the map records A at 150 and the file holds A at 200, and 150 < 200 sets writeFile.
			// Equal times do not trigger a write.
			bool writeFile = (files.Length != _dataMap.Count);

			if(!writeFile)
				{ Modifiable modi;
			for (int ii = 0; ii < files.Length; ++ii)
			{
				// if the repository does not contain the modifiable, break out and write the file.
				if (_dataMap.TryGetValue(RepositoryDocument.GetObjectKey(files[ii]), out modi) == false)
				{
					writeFile = true;
					break;
				}
				else
				{
					// if the repository contains the file, but an element in the collection has
					// been modified more recently, break out and write the re-written file..
					if (modi.LastModified < RepositoryDocument.GetObjectModificationTime(files[ii]))
					{
						writeFile = true;
						break;
					}
				}
			}
				}

			if (!writeFile)
				return;

			WriteFiles(files);
		}

		public void WriteFiles(IFile[] files)
		{
			PrismNullArgumentException.VerifyNotNull(files, "files");
			if (_host == null)
				throw new System.ObjectDisposedException("RepositoryStorage was already dispoaed (@WriteFiles");
			// The map is cleared first and rebuilt as each file is written, so it ends up
			// describing this data file exactly. If writing throws, SaveRepositoryMap is not
			// reached and the in-memory map holds only the files written so far.
			ClearMappedModifiables();
			CFile file = GetRepositoryDataFile(true);
			Stream stream = _host.WrapWithStreamForWrite(file);
			try
			{
				using (XmlTextWriter writer = _host.CreateXmlWriter(stream))
				{
					writer.WriteStartElement(FILENAME_RepositoryData);
					// The count equals files.Length, which LoadRepositoryObjects uses as its loop
					// bound.
					writer.WriteAttributeString("count", files.Length.ToString());
					for (int ii = 0; ii < files.Length; ++ii)
					{
						WriteFile(files[ii], writer);
						MapModifiable(new Modifiable(files[ii]));
					}
					writer.WriteEndElement();
					writer.Flush();
				}
			}
			finally
			{
				_host.CloseStream(file);
			}

			// The map is saved only after the data file has been closed.
			SaveRepositoryMap();
		}

		public void LoadRepositoryObjects(RepositoryLoadArgs args)
		{
			PrismNullArgumentException.VerifyNotNull(args, "args");

			// Does nothing when no document instance exists or the document is disabled.
			RepositoryDocument repdoc = RepositoryDocument.TryGetInstance();
			if (repdoc == null || repdoc.IsEnabled == false)
				return;
			
			IFile file;
			List<IModifiable> newerModis = new List<IModifiable>();
			List<IModifiable> missingModis = new List<IModifiable>();
			Dictionary<string, IModifiable> modisToIgnore = new Dictionary<string, IModifiable>();
			// Sorts each mapped object into one of three groups. An object absent from the
			// document is missing, one whose document copy is older than the record is newer, and
			// any other is ignored. Example: stored A at 20 with document A at 10 is newer; stored
			// B with no document copy is missing; stored C at 30 with document C at 30 is ignored.
			foreach (KeyValuePair<string, Modifiable> pair in _dataMap)
			{
				file = repdoc.GetObject(pair.Key);
				if (file == null)
				{
					missingModis.Add(pair.Value);
					continue;
				}
				else 
				{
					if (RepositoryDocument.GetObjectModificationTime(file) < pair.Value.LastModified)
					{
						newerModis.Add(pair.Value);
						continue;
					}
					else
						modisToIgnore.Add(pair.Key, pair.Value);
				}
			}

			if (!args.PromptForImport(newerModis, missingModis, modisToIgnore))
				return;

			CFile sourceFile = GetRepositoryDataFile(true);

			// All imports happen between BeginUpdate and EndUpdate on the document.
			repdoc.BeginUpdate();

			Stream stream = null;
			XmlTextReader reader = null;

			try
			{
				stream = _host.WrapWithStreamForRead(sourceFile);
				reader = _host.CreateXmlReader(stream);
				int fileCount = int.Parse(reader.GetAttribute("count"));
				reader.Read();
				// The loop bound comes from the count on the repository.dat root. ReadFile skips
				// every FILE whose key is in modisToIgnore, so only the remaining objects reach
				// the document.
				for (int ii = 0; ii < fileCount; ++ii)
					ReadFile(reader, repdoc, modisToIgnore);
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
				_host.CloseStream(sourceFile);
			}

			repdoc.EndUpdate();
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// After Dispose, WriteFiles and WriteIfOutdated throw ObjectDisposedException because
			// _host is null.
			_parent = null;
			_host = null;
			_dataMap = null;
		}

		#endregion
	}
}
