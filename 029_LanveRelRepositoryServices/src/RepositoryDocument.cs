using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;
using System.Collections;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Common.Interfaces;
using System.Globalization;
using System.Threading;
using System.Reflection;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.Repository.Common;
using Prism.Runtime.Base;
using LanveRel.Repository.Hdd;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Resources;
using System.Linq;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// The repository document is used to store all persisted 
	/// data (i.e. anything and everything that is not presented globally as a 
	/// local assembly!).
	/// </summary>
	[ApplicationDocumentInit("RepositoryServices", RepositoryDocument.cDocumentId)]
	public class RepositoryDocument : ApplicationDocument
	{
		#region Constants
		private const string cExtension = "xml";
		internal const string cDocumentId = "RepositoryServices.RepositoryDocument";
		internal const string cObjectElementTag = "Object";
		private static string cLocalRepositoryPath = AppStatics.RepositoryFolder;
		#endregion

		#region Protected members
		private IRepository oLocalRepository;
		#endregion

		#region Private members
		private RepositoryReaders _readers;
		private RepositoryWriters _writers;
		private Dictionary<string, Type> _supportedTypes;
		private bool _suspendEvents = false;
		private bool _updating = false;
		private bool _isEnabled = false;
		#endregion

		#region Constructors
		/// <summary>
		/// The repository document constructor
		/// </summary>
		/// <param name="app">The application instance to which this document belongs</param>
		public RepositoryDocument(ApplicationInstance app)
			: base(app)
		{
			// The application type's RepositoryTypeAttribute picks the mode. With no attribute, or
			// with the attribute set to enabled, the folder is created and connected and the
			// document is enabled. With the attribute set to disabled, an unconnected repository is
			// kept so that members that reach it do not hit null, and almost every public method
			// then returns early.
			RepositoryTypeAttribute type = (from a in app.GetType().GetCustomAttributes(typeof(RepositoryTypeAttribute), false).OfType<RepositoryTypeAttribute>()
											select a).FirstOrDefault();
			if (type == null || type.IsEnabled)
			{
				if (!Directory.Exists(cLocalRepositoryPath))
				{
					Directory.CreateDirectory(cLocalRepositoryPath);
				}
				oLocalRepository = new global::LanveRel.Repository.Hdd.Repository();
				oLocalRepository.OnFileRemoved += new FileEventHandler(LocalRepository_FileRemoved);
				oLocalRepository.OnFileCustomEvent += new FileCustomEventHandler(LocalRepository_OnFileCustomEvent);
				oLocalRepository.OnFileContentChanged += new FileEventHandler(LocalRepository_FileUpdated);
				oLocalRepository.Connect("Path=" + cLocalRepositoryPath);
				_isEnabled = true;
			}
			else
			{
				oLocalRepository = new global::LanveRel.Repository.Hdd.Repository();
				_isEnabled = false;
			}
			// The repository is disconnected when the application closes, so the handler is
			// attached whichever mode was chosen.
			app.ApplicationClosed += new EventHandler<EventArgs>(ApplicationClosed);
			// Read XML file and populate psupportedtypes and parsers
			ReadConfigurationFile();
		}

		/// <summary>
		/// Reads the internal configuration file and populates the reader and writer lists
		/// accordingly
		/// </summary>
		private void ReadConfigurationFile()
		{
			_supportedTypes = new Dictionary<string, Type>();
			_readers = new RepositoryReaders();
			_writers = new RepositoryWriters();
			// The type, reader and writer map comes from a resource embedded in this assembly.
			// Each Object element names a type with its assembly, plus a reader and a writer, each
			// with its own assembly.
			Stream s = Assembly.GetAssembly(this.GetType()).GetManifestResourceStream("LanveRel.RepositoryServices.RepositoryObjects.xml");
			XmlTextReader r = new XmlTextReader(s);
			string s_type;
			Assembly writeAsm;
			Type assemblyType;
			IRepositoryReader reader;
			Assembly readerAsm;
			IRepositoryWriter writer;
			while (r.Read())
			{
				// Only the element name is checked, so an end tag named Object matches as well.
				// Each attribute is selected by name before its value is read.
				if (r.Name.Equals(cObjectElementTag) == true)
				{
					r.MoveToAttribute("type");
					s_type = r.Value;
					r.MoveToAttribute("assembly");
					writeAsm = Assemblies.Get(r.Value);
					assemblyType = writeAsm.GetType(s_type);
					// The indexer overwrites a type listed twice, while reader and writer
					// registration go through Add.
					this._supportedTypes[s_type] = assemblyType;
					r.MoveToAttribute("readerassembly");
					readerAsm = Assemblies.Get(r.Value);
					r.MoveToAttribute("reader");
					reader = (IRepositoryReader)readerAsm.CreateInstance(r.Value);
					this._readers.Add(s_type, reader);
					r.MoveToAttribute("writerassembly");
					readerAsm = Assemblies.Get(r.Value);
					r.MoveToAttribute("writer");
					writer = (IRepositoryWriter)readerAsm.CreateInstance(r.Value);
					this._writers.Add(s_type, writer);
				}
			}
			s.Close();
		}
		#endregion

		#region Methods - Interface - Public
		/// <summary>
		/// Imports an object to the repository from a serialized string
		/// </summary>
		/// <param name="props">The properties of the object to create</param>
		/// <param name="content">The serialized (encoded) object content</param>
		internal void ImportToLocalRepository(Dictionary<string, string> props, XmlTextReader content)
		{
			if (!_isEnabled)
			{
				return;
			}
			PrismNullArgumentException.VerifyNotNull(props, "props");
			PrismNullArgumentException.VerifyNotNull(content, "content");
			DeserializationException.VerifyNode(content, "CONTENT");
			IFileDictionary fd = LocalRepository.Files;
			// The file is created from the ObjectKey entry, so props must contain that key or the
			// dictionary lookup throws.
			IFile newFile = fd.AddNew(props["ObjectKey"], RepositoryDocument.cExtension, string.Empty, true);
			foreach (KeyValuePair<string, string> prop in props)
			{
				newFile.Properties.AddNew(prop.Key, prop.Value);
			}
			int val = 0;
			byte[] buff = new byte[4096];
			Stream data = newFile.BeginWrite();
			long totalRead;
			try
			{
				totalRead = 0;
				// Content arrives BinHex-encoded inside the CONTENT node and is decoded 4096 bytes
				// at a time until ReadBinHex returns 0.
				while ((val = content.ReadBinHex(buff, 0, 4096)) > 0)
				{
					totalRead += val;
					data.Write(buff, 0, val);
				}
			}
			finally
			{
				// EndWrite runs even when decoding fails, so the write stream is always handed
				// back to the file.
				newFile.EndWrite(data);
			}
			newFile.FireCustomEvent(1);
		}

		/// <summary>
		/// Returns the content of the requested system file by key
		/// </summary>
		/// <param name="key">The object key to search for</param>
		/// <returns>The specified repository system file</returns>
		public string GetPrismSystemFileContent(string key)
		{
			if (!_isEnabled)
			{
				return null;
			}
			IFile file = GetObject(key);
			if (file == null)
			{
				return null;
			}
			return file.GetStringContent();
		}

		/// <summary>
		/// Returns the requested system file by key
		/// </summary>
		/// <param name="key">The object key to search for</param>
		/// <param name="createNew">A flag if no system file with the requested key exists, create one and return it</param>
		/// <returns>The specified repository system file</returns>
		public IFile GetPrismSystemFile(string key, bool createNew)
		{
			if (!_isEnabled)
			{
				return null;
			}
			PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
			IFile file = GetObject(key);
			// An existing file is always returned. A new one is created only when none exists and
			// createNew is set.
			if (file != null || (file == null && !createNew))
			{
				return file;
			}
			file = LocalRepository.Files.AddNew(key, RepositoryDocument.cExtension, string.Empty, true);
			// This marker value in ObjectType is what IsSystemFile tests for, and GetObjects
			// leaves such files out of its results.
			file.Properties.AddNew("ObjectType", "#!#!#PrismSystemObject#!#!#");
			file.Properties.AddNew("ObjectKey", key);
			// While a BeginUpdate batch is open the save is left to EndUpdate, so a series of
			// changes costs one save instead of one per change.
			lock (this)
			{
				if (!_updating)
				{
					this[RepositoryTypes.Local].Save();
				}
			}
			return file;
		}

		/// <summary>
		/// Writes the specified content to the specified key in the repository folder
		/// </summary>
		/// <param name="content">The content to save</param>
		/// <param name="key">The object key to search for</param>
		/// <returns>The specified repository system file</returns>
		public IFile WritePrismSystemFile(string content, string key)
		{
			if (!_isEnabled)
			{
				return null;
			}
			if (key == null)
			{
				throw new NullReferenceException("Non null key");
			}
			else if (content == null)
			{
				throw new NullReferenceException("Non null content");
			}
			this._suspendEvents = true;
			IFile file = LocalRepository.Files.AddNew(key, RepositoryDocument.cExtension, content, true);
			file.Properties.AddNew("ObjectType", "#!#!#PrismSystemObject#!#!#");
			file.Properties.AddNew("ObjectKey", key);
			this._suspendEvents = false;
			lock (this)
			{
				if (!_updating)
				{
					this[RepositoryTypes.Local].Save();
				}
			}
			return file;
		}

		/// <summary>
		/// Reads a system file from the repository, reads the object from the system file
		/// and returns the object. (wrapped)
		/// </summary>
		/// <param name="key">The key of the system file from which to read the object</param>
		/// <param name="parameters">The parameters passed when creating the object</param>
		/// <returns>The object read from the file content</returns>
		internal object ReadWrappedSystemFileContent(string key, params object[] parameters)
		{
			if (!_isEnabled)
			{
				return null;
			}
			IFile file = GetObject(key);
			if (!VerifyFileValidity(file))
			{
				return null;
			}
			// Wrapped system files choose their reader through WrappedObjectType, not ObjectType,
			// since ObjectType holds the system marker.
			String t = file.Properties["WrappedObjectType"].Value;
			if (this._readers.Contains(t) == false)
			{
				throw new ReaderNotFoundException(t);
			}

			// Readers and writers parse and format numbers and dates, so the thread culture is
			// switched to the serialization culture for the call. The finally block restores the
			// caller's culture even when the reader throws.
			CultureInfo c = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
			object result = null;
			try
			{
				result = this._readers[t].CreateObject(file, parameters);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = c;
			}
			return result;
		}

		/// <summary>
		/// Does this repository service support the given type ?
		/// </summary>
		/// <param name="type">The required type</param>
		/// <returns>True/False</returns>
		public bool SupportType(string type)
		{
			if (type == null)
			{
				throw new NullReferenceException();
			}
			return this._supportedTypes.ContainsKey(type);
		}
		#endregion

		#region Methods - Interface - Public - Extentions
		/// <summary>
		/// Returns the reader registered for the given object type
		/// </summary>
		/// <param name="type">The object type name the reader was registered under</param>
		/// <returns>The registered reader</returns>
		public IRepositoryReader GetObjectReader(string type)
		{
			return this._readers[type];
		}

		/// <summary>
		/// Registers a new type with this service
		/// </summary>
		/// <param name="type">The type to register</param>
		/// <param name="reader">The readers implementation to use for this type</param>
		/// <param name="writer">The writer implementation to use for this type</param>
		public void RegisterType(Type type, IRepositoryReader reader, IRepositoryWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(type, "type");
			PrismNullArgumentException.VerifyNotNull(reader, "reader");
			PrismNullArgumentException.VerifyNotNull(writer, "writer");
			// Keys are Type.ToString(), the full type name. WriteToRepository looks writers up by
			// the object's runtime type name, so a value of a subclass needs its own registration.
			_supportedTypes[type.ToString()] = type;
			this._readers.Add(type.ToString(), reader);
			this._writers.Add(type.ToString(), writer);
		}

		/// <summary>
		/// Registers a new type with this service
		/// </summary>
		/// <param name="type">The type to register</param>
		/// <param name="reader">The reader Class name to use for this type</param>
		/// <param name="writer">The writer Class name to use for this type</param>
		public void RegisterType(Type type, string reader, string writer)
		{
			if (type == null)
			{
				throw new NullReferenceException();
			}
			else if (reader == null)
			{
				throw new NullReferenceException();
			}
			else if (writer == null)
			{
				throw new NullReferenceException();
			}
			string t = type.ToString();
			// Only this overload rejects a type that is already registered.
			if (this._supportedTypes.ContainsKey(t))
			{
				throw new ArgumentException("Type already registered with RepositoryServices (" + t + ")");
			}

			// Reader and writer class names are resolved in the registered type's own assembly,
			// and any failure there is reported as ErrorCreatingReader.
			Assembly asm = Assembly.GetAssembly(type);
			IRepositoryReader readerInst;
			IRepositoryWriter writerInst;
			try
			{
				readerInst = (IRepositoryReader)asm.CreateInstance(reader);
				writerInst = (IRepositoryWriter)asm.CreateInstance(writer);
			}
			catch (Exception)
			{
				// An error occured, inform the user that the reader could not be created
				throw new ErrorCreatingReader(t);
			}
			RegisterType(type, readerInst, writerInst);
		}

        private bool VerifyFileValidity(IFile file)
        {
            if (file == null)
            {
                return false;
            }
			if (file.IsEmpty)
			{
				// An empty file is treated as invalid. It is deleted on the spot, with events
				// suspended so the deletion stays silent, and callers see it as not found.
				_suspendEvents = true;
				file.RemoveFromRepository();
				_suspendEvents = false;
				return false;
			}
			return true;
        }

		/// <summary>
		/// Reads a file from the repository and returns it as an object
		/// </summary>
		/// <param name="file">The file to read as an object</param>
		/// <param name="parameters">The parameters passed when creating the object</param>
		/// <returns>The object read from the file content</returns>
		public object ReadFileContent(IFile file, params object[] parameters)
		{
			if (!_isEnabled)
			{
				return null;
			}
			if(VerifyFileValidity(file) == false)
			{
				return null;
			}
			String t = file.Properties["ObjectType"].Value;
			if (this._readers.Contains(t) == false)
			{
				throw new ReaderNotFoundException(t);
			}

			CultureInfo c = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
			object result = null;
			try
			{
				result = this._readers[t].CreateObject(file, parameters);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = c;
			}
			return result;
		}

		/// <summary>
		/// Is informed that the user is about to start a series of changes. These changes are usually
		/// automatically saved to the XML repository, this method suspends this save and turns it into 
		/// manual save which occurs with end update.
		/// </summary>
		public void BeginUpdate()
		{
			if (!_isEnabled)
			{
				return;
			}
			Messenger.Instance.ExecuteMessage("DataView.BeginUpdate");
			// Nothing counts nested calls. The first EndUpdate ends the batch, even when
			// BeginUpdate was called more than once.
			_updating = true;
		}

		/// <summary>
		/// Is informed that the user is ended a series of changes. This causes the repository to save itself
		/// to persist all changes made during the BeginUpdate-EndUpdate range.
		/// </summary>
		public void EndUpdate()
		{
			if (!_isEnabled)
			{
				return;
			}
			// The flag is cleared before saving, so any call that reaches the lock after this
			// point saves by itself instead of waiting for a batch.
			this._updating = false;
			lock (this)
			{
				this[RepositoryTypes.Local].Save();
			}
			Messenger.Instance.ExecuteMessage("DataView.EndUpdate");
		}

		/// <summary>
		/// Serializes an object to a file in this document's root folder
		/// </summary>
		/// <param name="type">The type of repository to store the object into</param>
		/// <param name="folderKey">The key of the folder to write to</param>
		/// <param name="im">The Imodifiable object which we will read data from</param>
		public bool WriteToRepository(RepositoryTypes type, string folderKey, IModifiable im)
		{
			if (!_isEnabled)
			{
				return true;
			}
			if (im == null)
			{
				throw Exceptions.NullReference("im");
			}
			return WriteToRepository(type, folderKey, im.ObjectKey, im.Caption, im);
		}

		/// <summary>
		/// Serializes an object to a file in this document's root folder
		/// </summary>
		/// <param name="type">The type of repository to store the object into</param>
		/// <param name="key">The file key to store this object with</param>
		/// <param name="caption">The caption to save the file with</param>
		/// <param name="folderKey">The key of the folder to write to</param>
		/// <param name="o">The non-null object to serialize</param>
		/// <returns>True if the object was added to the document, false otherwise</returns>
		public bool WriteToRepository(RepositoryTypes type, string folderKey, string key, string caption, object o)
		{
			if (!_isEnabled)
			{
				return true;
			}
			// A null key is accepted only for IModifiable objects. The key is still stored as
			// given.
			if (key == null && !(o is IModifiable))
			{
				throw new NullReferenceException("Non null key");
			}
			else if (caption == null)
			{
				throw new NullReferenceException("Non null caption");
			}
			else if (o == null)
			{
				throw new NullReferenceException("Non null object to write");
			}
			IFileDictionary items = null;
			if (folderKey == null)
			{
				items = this[type].Files;
			}
			else
			{
				// GetFolderByName is dereferenced directly, so an unknown folder key fails here
				// before the null check below.
				items = this[type].GetFolderByName(folderKey).Files;
			}
			if(items == null)
			{
				throw new InvalidOperationException("Could not locate parent folder - "+folderKey);
			}
			string objType = o.GetType().ToString();
			if (this._writers.Contains(objType) == false)
			{
				throw new WriterNotFoundException(objType);
			}
			IRepositoryWriter writer = this._writers[objType];

			// The same culture switch as on the read path, so files written on any machine locale
			// can be read back on any other.
			CultureInfo c = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
			IFile file = null;
			Stream fs = null;
			try
			{
				file = items.AddNew(key, RepositoryDocument.cExtension, string.Empty, true);
				file.Properties.AddNew("ObjectType", objType);
				// Stored as UTC ticks in invariant text. GetObjectModificationTime parses it back
				// with Int64.Parse.
				file.Properties.AddNew("LastModified", DateTime.Now.ToUniversalTime().Ticks.ToString());
				file.Properties.AddNew("ObjectCaption", caption);
				file.Properties.AddNew("ObjectKey", key);
				// The writer may add its own properties after the standard four and before the
				// content is written.
				writer.CreateObjectProperties(o, file.Properties);
				fs = file.BeginWrite();
				using (XmlTextWriter r = new XmlTextWriter(fs, System.Text.Encoding.Unicode))
				{
					r.Formatting = System.Xml.Formatting.Indented;
					writer.Write(o, r);
					r.Flush();
				}
				// This write saves at once, whether or not a BeginUpdate batch is open; the
				// system-file and removal methods skip the save while one is open.
				lock (this)
				{
					this[RepositoryTypes.Local].Save();
				}
				// Tag 1 is the value the custom-event handler casts to RepositoryFileUpdatedTypes
				// to choose which public event to raise.
				file.FireCustomEvent(1);
			}
			catch (Exception ex)
			{
				// Failures are reported rather than rethrown, and the method returns true either
				// way. Callers cannot tell from the return value whether the write succeeded.
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "RepositoryDocument.WriteToRepository"));
			}
			finally
			{
				// EndWrite runs only when BeginWrite was reached. The XmlTextWriter above has
				// already been disposed by then, so EndWrite gets the stream after the writer is
				// done with it.
				if ((file != null) && (fs != null))
				{
					file.EndWrite(fs);
				}
				Thread.CurrentThread.CurrentCulture = c;
			}
			return true;
		}

		/// <summary>
		/// Removes the specified element from the repository.
		/// </summary>
		/// <param name="file">The file to remove</param>
		/// <param name="silent">Do not show a prompt to the user for removal, just remove it</param>
		public void Remove(IFile file, bool silent)
		{
			if (!_isEnabled)
			{
				return;
			}
			if (file == null)
			{
				throw new NullReferenceException("Non null parameters");
			}
			bool delete = true;
			if (!silent)
			{
				// When the user declines, nothing is removed and nothing is saved.
				delete = RepositoryUI.ConfirmRemoval(ApplicationInstance.Instance.ActiveEnvironment, file);
			}
			if (delete)
			{
				file.RemoveFromRepository(false);
				lock (this)
				{
					if (!_updating)
					{
						this[RepositoryTypes.Local].Save();
					}
				}
			}
		}

		/// <summary>
		/// Removes the specified element from the repository without asking for the removal prompt
		/// </summary>
		/// <param name="file">The file to remove</param>
		public void RemoveWithoutPrompt(IFile file)
		{
			if (!_isEnabled)
			{
				return;
			}
			if (file == null)
			{
				throw new NullReferenceException("Non null parameters");
			}
			file.RemoveFromRepository(false);
			lock (this)
			{
				if (!_updating)
				{
					this[RepositoryTypes.Local].Save();
				}
			}
		}

		/// <summary>
		/// Removes the specified element from the repository without asking for the removal prompt
		/// </summary>
		/// <param name="files">The files to remove</param>
		public void RemoveWithoutPrompt(IEnumerable<IFile> files)
		{
			if (!_isEnabled)
			{
				return;
			}
			if (files == null)
			{
				return;
			}
			// The list is not checked for null entries; a null one throws here.
			foreach (IFile file in files)
			{
				file.RemoveFromRepository(false);
			}
			lock (this)
			{
				if (!_updating)
				{
					this[RepositoryTypes.Local].Save();
				}
			}
		}

		/// <summary>
		/// Removes the specified element from the repository without asking for the removal prompt
		/// </summary>
		/// <param name="files">The files to remove</param>
		public void RemoveWithoutPrompt(IReadOnlyFileDictionary files)
		{
			if (!_isEnabled)
			{
				return;
			}
			// Null entries in the dictionary are skipped.
			if (files.Count == 0)
			{
				return;
			}
			for (int i = 0; i < files.Count; i++)
			{
				if (files[i] != null)
				{
					files[i].RemoveFromRepository(false);
				}
			}
			lock (this)
			{
				if (!_updating)
				{
					this[RepositoryTypes.Local].Save();
				}
			}
		}

		/// <summary>
		/// Removes the specified elements from the repository
		/// </summary>
		/// <param name="files">The collection of files to remove</param>
		/// <param name="silent">No dialog if true</param>
		public void Remove(List<IFile> files, bool silent)
		{
			if (!_isEnabled)
			{
				return;
			}
			if (files == null || files.Count == 0)
			{
				return;
			}
			// The array overload opens and closes its own batch as well. Because the flag is not
			// counted, its inner EndUpdate already saves and clears it, and the EndUpdate here
			// saves a second time.
			BeginUpdate();
			Remove(files.ToArray(), silent);
			EndUpdate();
		}

		/// <summary>
		/// Removes the specified elements from the repository
		/// </summary>
		/// <param name="files">The collection of files to remove</param>
		/// <param name="silent">No dialog if true</param>
		public void Remove(IFile[] files, bool silent)
		{
			if (!_isEnabled)
			{
				return;
			}
			BeginUpdate();
			if (files == null)
			{
				throw new NullReferenceException("Non null parameters");
			}
			else if (files.Length == 1)
			{
				Remove(files[0], silent);
				EndUpdate();
				return;
			}
			bool delete = true;
			if (!silent)
			{
				delete = RepositoryUI.ConfirmRemoval(ApplicationInstance.Instance.ActiveEnvironment, files);
			}
			if (delete)
			{
				// One confirmation covers the whole array. Null entries are skipped.
				for (int i = 0; i < files.Length; i++)
				{
					if (files[i] != null)
					{
						files[i].RemoveFromRepository(false);
					}
				}
				lock (this)
				{
					if (!_updating)
					{
						this[RepositoryTypes.Local].Save();
					}
				}
			}
			EndUpdate();
		}

		/// <summary>
		/// Returns a collection of objects from the specified type of repository by their object type
		/// </summary>
		/// <param name="type">The repository type to search under</param>
		/// <param name="objectType">The object types to search for</param>
		/// <returns>The collection of the requested objects</returns>
		public IReadOnlyFileDictionary GetObjectsByType(RepositoryTypes type, string objectType)
		{
			if (!_isEnabled)
			{
				return null;
			}
			IRepository source = this[type];
			return source.GetFilesByPropertyValues(new string[] { "ObjectType" }, new string[] { objectType });
		}

		/// <summary>
		/// Returns a collection of objects from the specified type of repository by their properties
		/// </summary>
		/// <param name="type">The repository type to search under</param>
		/// <param name="names">The properties to search for</param>
		/// <param name="values">The corresponding property values, all properties must match, not just one</param>
		/// <returns>The collection of the requested objects</returns>
		public List<IFile> GetObjects(RepositoryTypes type, string[] names, string[] values)
		{
			if (!_isEnabled)
			{
				return new List<IFile>(0);
			}
			PrismNullArgumentException.VerifyNotNull(names, "names");
			PrismNullArgumentException.VerifyNotNull(values, "values");
			IReadOnlyFileDictionary files = this[type].GetFilesByPropertyValues(names, values);
			List<IFile> result = new List<IFile>(files.Count);
			for (int i = 0; i < files.Count; i++)
			{
				// System files and empty files are left out. An empty file found here is also
				// deleted as a side effect.
				if (IsSystemFile(files[i]) == false && VerifyFileValidity(files[i]))
				{
					result.Add(files[i]);
				}
			}
			return result;
		}

        /// <summary>
        /// Determines if the specified files exist in this repository
        /// </summary>
        /// <param name="type">The type of repository</param>
        /// <param name="names">The names of the property</param>
        /// <param name="values">The values of the property</param>
        /// <returns>True if any file exist that has these specified properties</returns>
        public bool HasObjects(RepositoryTypes type, string[] names, string[] values)
        {
			if (!_isEnabled)
			{
				return false;
			}
            // This runs the full query with its side effects, including the deletion of empty
            // files.
            return GetObjects(type, names, values).Count > 0;
        }

		/// <summary>
		/// Returns an object from the repository
		/// </summary>
		/// <param name="key">The unique identifier of the object</param>
		/// <returns>The object with the specified unique identifier and repository type</returns>
		public IFile GetObject(string key)
		{
			if (!_isEnabled)
			{
				return null;
			}
			IReadOnlyFileDictionary result = null;
			// ObjectKey must be unique in the repository. A duplicate throws instead of picking
			// one, and an empty match is deleted and reported as not found.
			result = LocalRepository.GetFilesByPropertyValues(new string[] { "ObjectKey" }, new string[] { key });
			if (result == null)
			{
				return null;
			}
			if (result.Count == 0)
			{
				return null;
			}
			if (result.Count > 1)
			{
				throw new ApplicationException("Error, more than one object in the repository is using the same key!");
			}
			if (!VerifyFileValidity(result[0]))
			{
				return null;
			}
			return result[0];
		}
		#endregion

		#region Methods - Helpers - Private
		/// <summary>
		/// Checks if a file directionary contains an object with the specified caption and returns true if so
		/// </summary>
		/// <param name="type">The type of repository to check under</param>
		/// <param name="caption">The non-empty caption to test</param>
		/// <returns>True if such an object exists for this repository, false otherwise</returns>
		private bool Contains(RepositoryTypes type, string folderKey, string caption)
		{
			if (!_isEnabled)
			{
				return false;
			}
			if (caption == null)
			{
				throw new NullReferenceException("Non null key");
			}
			IFileDictionary items = null;
			if (folderKey == null)
			{
				// Only the local repository can be searched. Any other type counts as not
				// containing the caption.
				items = (type == RepositoryTypes.Local) ? LocalRepository.Files : null;
			}
			else
			{
				items = (type == RepositoryTypes.Local) ? LocalRepository.GetFolderByName(folderKey).Files : null;
			}
			if (items == null)
			{
				return false;
			}
			return (VerifyFileValidity(items.GetFileByCaption(caption)));
		}

		/// <summary>
		/// Checks if this document contains an object with the specified key
		/// </summary>
		/// <param name="key">The key to test</param>
		/// <returns>True if such an object exists in this repository, false otherwise</returns>
		public bool Contains(string key)
		{
			return (GetObject(key) != null);
		}
		#endregion

		#region Methods - Static
		/// <summary>
		/// Sorts a list of files, sorting it by caption
		/// </summary>
		/// <param name="files">The number of files to sort by caption</param>
		public static void SortFilesByCaption(List<IFile> files)
		{
			PrismNullArgumentException.VerifyNotNull(files, "files");
			files.Sort(delegate(IFile x, IFile y)
			{
				// The comparison is culture-sensitive. A null caption on the left-hand file
				// throws.
				return GetObjectCaption(x).CompareTo(GetObjectCaption(y));
			});
		}

		/// <summary>
		/// Gets all the captions for the collection of files
		/// </summary>
		/// <param name="files">The files to get the captions for</param>
		/// <returns>Returns the captions for these files</returns>
		public static List<string> GetCaptions(List<IFile> files)
		{
			PrismNullArgumentException.VerifyNotNull(files, "files");
			List<string> result = new List<string>(files.Count);
			for (int i = 0; i < files.Count; i++)
			{
				result.Add(GetObjectCaption(files[i]));
			}
			return result;
		}

		/// <summary>
		/// Is the specified file a system file
		/// </summary>
		/// <param name="file">The file to test</param>
		/// <returns>True if the file is a system file, false otherwise</returns>
		public static bool IsSystemFile(IFile file)
		{
			if (file == null)
			{
				return false;
			}
			// Throws if the file has no ObjectType property.
			return (file.Properties["ObjectType"].Value.Equals("#!#!#PrismSystemObject#!#!#"));
		}

		/// <summary>
		/// Returns the last modification time (in ticks) of the requested file
		/// </summary>
		/// <param name="file">The file to search for</param>
		/// <returns>The requested file modification time, or zero if none</returns>
		public static long GetObjectModificationTime(IFile file)
		{
			// Metadata files carry their own timestamp, so the property is read only for plain
			// files, and 0 when it is missing.
			if (file is IMetadataFile)
			{
				return ((IMetadataFile)file).LastModified.Ticks;
			}
			long lastTicks = 0;
			if (file.Properties.Contains("LastModified"))
			{
				// Throws if the stored value is not a whole number.
				lastTicks = Int64.Parse(file.Properties["LastModified"].Value);
			}
			return lastTicks;
		}

		/// <summary>
		/// Returns the caption of the requested file
		/// </summary>
		/// <param name="file">The file to search for</param>
		/// <returns>The requested file caption, if any</returns>
		public static string GetObjectCaption(IFile file)
		{
			if (file == null)
			{
				throw new NullReferenceException("Non null file");
			}
			// A caption given as a property wins over the file's own caption.
			if (file is IMetadataFile)
			{
				return ((IMetadataFile)file).ObjectCaption;
			}
			string result = null;
			if (file.Properties.Contains("ObjectCaption"))
			{
				result = file.Properties["ObjectCaption"].Value;
			}
			else
			{
				result = file.Caption;
			}
			return result;
		}

		/// <summary>
		/// Returns the object key of the requested file
		/// </summary>
		/// <param name="file">The file to search for</param>
		/// <returns>The requested file object key, if any</returns>
		public static string GetObjectKey(IFile file)
		{
			if (file == null)
			{
				throw new NullReferenceException("Non null file");
			}
			// The property must be present even for metadata files, whose key is then taken from
			// the metadata rather than from the property.
			if (!file.Properties.Contains("ObjectKey"))
			{
				throw new InvalidOperationException("File does not contain key value!");
			}
			if (file is IMetadataFile)
			{
				return ((IMetadataFile)file).ObjectKey;
			}
			return file.Properties["ObjectKey"].Value;
		}

		/// <summary>
		/// Returns the object type of the requested file
		/// </summary>
		/// <param name="file">The file to search for</param>
		/// <returns>The requested file object type, if any</returns>
		public static string GetObjectType(IFile file)
		{
			if (file == null)
			{
				throw new NullReferenceException("Non null file");
			}
			if (!file.Properties.Contains("ObjectType"))
			{
				throw new InvalidOperationException("File does not contain object type value!");
			}
			// As with the key, the property must exist even though metadata files answer from
			// their metadata.
			if (file is IMetadataFile)
			{
				return ((IMetadataFile)file).ObjectType;
			}
			return file.Properties["ObjectType"].Value;
		}
		#endregion

		#region Methods - Static - Instance
		/// <summary>
		/// Returns the current instance of this document
		/// </summary>
		/// <returns>The current instance</returns>
		public static RepositoryDocument GetInstance()
		{
			return ApplicationInstance.Instance.GetAppDoc(RepositoryDocument.cDocumentId) as RepositoryDocument;
		}

		/// <summary>
		/// Returns the current instance of this document iff it has been loaded already, otherwise
		/// it returns null
		/// </summary>
		/// <returns>The current instance</returns>
		public static RepositoryDocument TryGetInstance()
		{
			// Returns null instead of loading the document when it is not loaded yet.
			if (!ApplicationInstance.Instance.ContainsAppDoc(RepositoryDocument.cDocumentId))
			{
				return null;
			}

			return ApplicationInstance.Instance.GetAppDoc(RepositoryDocument.cDocumentId) as RepositoryDocument;
		}
		#endregion

		#region Properties - Public
		/// <summary>
		/// Is the repository service enabled
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
		}

		/// <summary>
		/// Returns the local repository
		/// </summary>
		public IRepository this[RepositoryTypes type]
		{
			get
			{
				// Objects, Query and Dravovex are kinds of object kept in the local repository.
				if (type != RepositoryTypes.Server)
				{
					return oLocalRepository;
				}
				// Only the local repository exists. The server type throws.
				throw new NotImplementedException(type + " not supported yet!");
			}
		}

		/// <summary>
		/// Returns the local repository
		/// </summary>
		public IRepository LocalRepository
		{
			get
			{
				// Reconnects lazily when enabled; a disabled document never connects. The indexer
				// above returns the repository without reconnecting.
				if (oLocalRepository.IsConnected == false && _isEnabled)
				{
					oLocalRepository.Connect("Path=" + cLocalRepositoryPath);
				}
				return oLocalRepository;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Invoked when an object is removed from the repository
		/// </summary>
		public event RepositoryFileHandler ObjectRemoved;
		/// <summary>
		/// Raises the OnObjectRemoved event
		/// </summary>
		/// <param name="e">The event arguments</param>
		private void OnObjectRemoved(RepositoryFileArgs e)
		{
			if (ObjectRemoved != null)
			{
				ObjectRemoved(this, e);
			}
		}

		/// <summary>
		/// Invoked when an object is added to the repository
		/// </summary>
		public event RepositoryFileHandler ObjectAdded;
		/// <summary>
		/// Raises the OnObjectAdded event
		/// </summary>
		/// <param name="e">The event arguments</param>
		private void OnObjectAdded(RepositoryFileArgs e)
		{
			if (ObjectAdded != null)
			{
				ObjectAdded(this, e);
			}
		}

		/// <summary>
		/// Invoked when an object is updated in the repository
		/// </summary>
		public event RepositoryFileHandler ObjectUpdated;
		/// <summary>
		/// Raises the OnObjectUpdated event
		/// </summary>
		/// <param name="e">The event arguments</param>
		private void OnObjectUpdated(RepositoryFileArgs e)
		{
			if (ObjectUpdated != null)
			{
				ObjectUpdated(this, e);
			}
		}

		/// <summary>
		/// Invoked when this application instance closes
		/// </summary>
		/// <param name="sender">The sender of the application closing event</param>
		/// <param name="e">The event arguments</param>
		void ApplicationClosed(object sender, EventArgs e)
		{
			oLocalRepository.Disconnect();
		}

		/// <summary>
		/// Invoked when a custom event action is fired
		/// </summary>
		/// <param name="e">The event arguments</param>
		void LocalRepository_OnFileCustomEvent(RepositoryFileCustomEventArgs e)
		{
			// Writes of system files and removal of empty files set this flag so that their
			// internal changes raise no added or updated notifications.
			if (_suspendEvents)
			{
				return;
			}
			// Handlers of the public events may touch Windows Forms controls, so a notification
			// raised on another thread is re-sent synchronously to the document's context and
			// handled there, and this call returns without raising anything itself.
			if (!CheckThreadAccess())
			{
				SynchronizationContext s = SynchronizationContext;
				s.Send(delegate(object o)
				{
					LocalRepository_OnFileCustomEvent((RepositoryFileCustomEventArgs)o);
				}, e);
				return;
			}
			// The tag passed to FireCustomEvent is an int, so it is unboxed as int first and then
			// narrowed to byte before the enum cast; unboxing straight to the enum or to byte
			// would throw an InvalidCastException. Tag 1 is what this class fires after a write;
			// tags that match none of the cases below are ignored.
			RepositoryFileArgs args = new RepositoryFileArgs((RepositoryFileUpdatedTypes)(byte)(int)e.Tag, e.Repository, e.File);
			switch (args.UpdateType)
			{
				case RepositoryFileUpdatedTypes.FileAdded:
					OnObjectAdded(args);
					break;
				case RepositoryFileUpdatedTypes.FileRemoved:
					OnObjectRemoved(args);
					break;
				case RepositoryFileUpdatedTypes.FileUpdated:
					OnObjectUpdated(args);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Invoked when the file is updated
		/// </summary>
		/// <param name="e">The event arguments</param>
		void LocalRepository_FileUpdated(RepositoryFileEventArgs e)
		{
			if (_suspendEvents)
			{
				return;
			}
			OnObjectUpdated(new RepositoryFileArgs(RepositoryFileUpdatedTypes.FileUpdated, e.Repository, e.File));
		}

		/// <summary>
		/// Invoked when the file is removed
		/// </summary>
		/// <param name="e">The event arguments</param>
		void LocalRepository_FileRemoved(RepositoryFileEventArgs e)
		{
			// Removal notifications ignore the suspend flag.
			OnObjectRemoved(new RepositoryFileArgs(RepositoryFileUpdatedTypes.FileRemoved, e.Repository, e.File));
		}
		#endregion
	}
}
