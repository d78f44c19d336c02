using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using Prism.Runtime.Base;
using LanveRel.Repository.Interfaces;
using LanveRel.Repository.Common;
using LanveRel.Repository.Common.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Online;
using LanveRel.Repository.Exceptions;
using File = LanveRel.Repository.Common.File;

namespace LanveRel.Repository.Hdd
{
	#region REPOSITORY

	/// <summary>
	/// FileRepository - a hard drive based repository. Maintains the path and the state of the repository.
	/// </summary>
	public class Repository : IRepository
	{
		#region STATIC MEMBERS

		/// <summary>
		/// The local repository provider manifest file
		/// </summary>
		private const string MANIFEST_FILE = "manifest.xml";
		/// <summary>
		/// Repository name
		/// </summary>
		private const string REPOSITORY_NAME = "LocalRepository";
		/// <summary>
		/// The string representing an empty manifest
		/// </summary>
		private const string DEFAULT_MANIFEST_XML = "<RepositoryManifest>" +
														"<ManifestData>" +
															"<Folders FolderCount=\"0\"/>" +
															"<Files FileCount=\"0\"/>" +
														"</ManifestData>" +
													"</RepositoryManifest>";
		/// <summary>
		/// Connection string properties
		/// </summary>
		private const string PATH_PROPERTY = "path";
		
		/// <summary>
		/// Used when creating keys in the index hashtable for properties.
		/// Key for index table is propertyName + PROPERTY_NAME_VALUE_SEPARATOR + propertyValue.
		/// For example, if IndexProperty.Name = "Region" and IndexProperty.Value = "South", 
		/// then key = "Region,%,South"
		/// </summary>
		private const string PROPERTY_NAME_VALUE_SEPARATOR = ",%,";

		#endregion // STATIC MEMBERS

		#region PRIVATE MEMBERS

		/// <summary>
		/// Dictionary of all files (not in folders) currently loaded
		/// </summary>
		private FileDictionary files;
		/// <summary>
		/// Dictionary of all folders (including user defined subfolders) currently loaded
		/// </summary>
		private FolderDictionary folders;
		/// <summary>
		/// The local repository provider path
		/// </summary>
		private string path;
		/// <summary>
		/// Indicates whether we are connected to a local repository provider path
		/// </summary>
		private bool isConnected;

		/// <summary>
		/// Contains all the available files in this repository indexed by Property values.
		/// This index is maintained manually.
		/// Key = propname1,%,propvalue1
		/// Value = FileDictionary
		/// </summary>
		private Hashtable filesIndexedByPropertyValues;

		#endregion // PRIVATE MEMBERS

		#region MEMBER INITIALIZATION

		/// <summary>
		/// Constructor
		/// </summary>
		public Repository()
		{
			this.folders = new FolderDictionary(this, null);
			this.files = new FileDictionary(this, (Folder)null);
			this.path = null;
			this.isConnected = false;

			this.filesIndexedByPropertyValues = new Hashtable();
		}

		#endregion // MEMBER INITIALIZATION

		#region MANIFEST FILE METHODS

		/// <summary>
		/// Loads the local repository manifest file.
		/// </summary>
		private void LoadManifest()
		{
			// This search matches only the exact name "manifest.xml". When it is absent, a default
			// empty manifest is written in UTF-16 so the load below always has a file to read.
			string[] files = Directory.GetFiles(this.Path, MANIFEST_FILE);
			string manifestFile = null;

			if (files.Length == 0)
			{
				//
				//manifest file doesn't exist, create one
				//

				if (this.Path.EndsWith("\\"))
					manifestFile = this.Path + MANIFEST_FILE;
				else
					manifestFile = this.Path + "\\" + MANIFEST_FILE;

				StreamWriter sw = new StreamWriter(manifestFile, false, Encoding.Unicode);
				sw.WriteLine(DEFAULT_MANIFEST_XML);
				sw.Flush();
				sw.Close();
			}
			else manifestFile = files[0];

			//empty caches, the configuration will be reread from the manifest
			//clear the files and folders caches
			this.files.Clear();
			this.folders.Clear();
			//clear indexes for property values containing file lists
			filesIndexedByPropertyValues.Clear();

			// The caches were cleared above. If this load fails, a backup is restored and loaded;
			// if that also fails, the repository is disconnected and the error is rethrown.
			try
			{
				LoadManifest_Internal(manifestFile);
			}
			catch (Exception ex2)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(ex2, true, "Repository.LoadManifest"));
				//The repository could not be loaded from file
				//try to replace with backup file
				string backupFile = GetBackupFile(manifestFile);
				if (System.IO.File.Exists(backupFile))
				{
					try
					{
						// The manifest is deleted before the move because File.Move fails when the
						// target already exists. The restored backup is then loaded into the caches.
						if (System.IO.File.Exists(manifestFile)) System.IO.File.Delete(manifestFile);
						System.IO.File.Move(backupFile, manifestFile);
						ErrorReporting.Assert(false, "Repository", "LoadManifest", "Repository was Replaced with Backup");
						this.files.Clear();
						this.folders.Clear();
						filesIndexedByPropertyValues.Clear();
						LoadManifest_Internal(manifestFile);
						return;
					}
					catch (Exception ex3)
					{
						ErrorReporting.ReportException(new PrismExceptionWrap(ex3, true, "Repository.LoadManifest.Backup"));
					}//end catch
				}//end if
				Disconnect();
				filesIndexedByPropertyValues.Clear();
				throw;
			}//end catch
		}//end LoadManifest


		/// <summary>
		/// loads the manifest file.
		/// </summary>
		/// <param name="fileName">The manifest file to load.</param>
		private void LoadManifest_Internal(string fileName)
		{
			XmlTextReader xtr = new XmlTextReader(fileName);
			xtr.WhitespaceHandling = WhitespaceHandling.None;

			RepositoryReader repositoryReader = new RepositoryReader();

			try
			{
				xtr.MoveToContent();
				// The second delegate reopens the reader from the start of the file, so a retry
				// under another culture reads the whole manifest again rather than from where the
				// first attempt stopped. The last argument is passed as true here and as false in
				// SaveToFile.
				AppTools.RunCultureSafe((NullHandler)delegate {repositoryReader.Read(xtr, this);},
					(NullHandler)delegate {	xtr.Close(); xtr = new XmlTextReader(fileName);	xtr.WhitespaceHandling = WhitespaceHandling.None; xtr.MoveToContent(); }, true);
			}
			finally
			{
				// This closes whichever reader is current, including one that the retry delegate
				// has replaced.
				xtr.Close();
			}
		}//end LoadManifest_Internal

		#endregion // MANIFEST FILE METHODS

		#region INDEX METHODS

		/// <summary>
		/// Makes the Property value in the specified key.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="propertyValue">The value of the property.</param>
		internal static string CreateKeyFromPropertyNameAndValue(string propertyName, string propertyValue)
		{
			// The separator is not escaped, so different name and value pairs can build the same
			// key. For example "A,%,B" with "C" and "A" with "B,%,C" both give "A,%,B,%,C".
			return propertyName + PROPERTY_NAME_VALUE_SEPARATOR + propertyValue;
		}


		/// <summary>
		/// Makes the Property value in the specified key.
		/// </summary>
		/// <param name="prop">The property holding both name and value.</param>
		internal static string CreateKeyFromPropertyNameAndValue(IProperty prop)
		{
			return CreateKeyFromPropertyNameAndValue(prop.Name, prop.Value);
		}


		/// <summary>
		/// Gets the Property name from the specified key.
		/// </summary>
		/// <param name="key">The key to evaluate.</param>
		/// <returns>The property name, or null if key is not valid.</returns>
		internal static string GetPropertyNameFromKey(string key)
		{
			if (key == null) return null;
			// A name that itself contains ",%," splits early. For example the key "A,%,B,%,C"
			// yields the name "A" even if it was built from name "A,%,B" and value "C".
			string[] parts = key.Split(new string[]{PROPERTY_NAME_VALUE_SEPARATOR}, StringSplitOptions.None);
			if (parts.Length > 0) return parts[0];
			return null;
		}


		/// <summary>
		/// Indexes the input file under the input property only.
		/// </summary>
		/// <param name="file">The file to index.</param>
		/// <param name="property">The property under wich to index to file.</param>
		internal void IndexFileForSpecificProperty(File file, Property property)
		{
			string key = CreateKeyFromPropertyNameAndValue(property);
			FileDictionary fileList = null;
			if (filesIndexedByPropertyValues.ContainsKey(key))
			{
				fileList = filesIndexedByPropertyValues[key] as FileDictionary;
			}
			else
			{
				fileList = new FileDictionary(this);
				filesIndexedByPropertyValues.Add(key, fileList);
			}
			// The check is by name, so a second file with the same name is not added to a list
			// that already holds one.
			if (!fileList.Contains(file.Name)) fileList.Add(file);
		}


		/// <summary>
		/// Indexes the input file under each of its defined properties.
		/// </summary>
		/// <param name="file">The file to index.</param>
		internal void IndexFile(File file)
		{
			foreach (IProperty prop in file.Properties)
			{
				//this will either retrieve or create a fileList for this property
				string key = CreateKeyFromPropertyNameAndValue(prop);
				FileDictionary fileList = null;
				if (filesIndexedByPropertyValues.ContainsKey(key))
				{
					fileList = filesIndexedByPropertyValues[key] as FileDictionary;
				}
				else
				{
					fileList = new FileDictionary(this);
					filesIndexedByPropertyValues.Add(key, fileList);
				}
				// The check is by name, so a duplicate name is indexed only once per property
				// value.
				if (!fileList.Contains(file.Name)) fileList.Add(file);
			}
		}//end IndexFile


		/// <summary>
		/// Removes all index references to input file.
		/// </summary>
		/// <param name="file">The file to unindex.</param>
		internal void UnindexFile (File file)
		{
			foreach (IProperty prop in file.Properties)
			{
				//retrieve the fileList for this property
				string key = CreateKeyFromPropertyNameAndValue(prop);

				//the file list here exists, since the file was indexed under this property
				FileDictionary fileList = filesIndexedByPropertyValues[key] as FileDictionary;
				// The list is assumed to exist for every property. If a property changed after
				// indexing without a matching unindex, the lookup returns null and this line
				// throws.
				fileList.Remove(file);
				// Empty lists are dropped so that GetFilesByPropertyName never finds keys with no
				// files.
				if (fileList.Count == 0) filesIndexedByPropertyValues.Remove(key);
			}
		}//end UnindexFile


		/// <summary>
		/// Removes a file reference from a speciffic index table.
		/// </summary>
		/// <param name="file">The file to be unindexed.</param>
		/// <param name="property">the Property under wich to unindex the file.</param>
		internal void UnindexFileForSpecificProperty(File file, Property property)
		{
			//retrieve the key of the fileList for this property
			string key = CreateKeyFromPropertyNameAndValue(property);

			//if the index key is not present, we have nothing to
			//remove the file from, so return
			if (!filesIndexedByPropertyValues.ContainsKey(key)) return;

			FileDictionary fileList = filesIndexedByPropertyValues[key] as FileDictionary;
			fileList.Remove(file);
			// This drops the key once its list is empty, keeping the same rule as UnindexFile.
			if (fileList.Count == 0) filesIndexedByPropertyValues.Remove(key);
		}//end UnindexFileForSpecificProperty

		#endregion // INDEX METHODS

		#region FIRE EVENT METHODS

		/// <summary>
		/// OnFileAddedEvent method
		/// </summary>
		/// <param name="file">File that is subject to the event</param>
		internal void Fire_FileAddedEvent(File file)
		{
			if (this.OnFileAdded != null)
				this.OnFileAdded(new RepositoryFileEventArgs(this, file));
		}//end Fire_FileAddedEvent


		/// <summary>
		/// OnFileReplacedEvent method
		/// </summary>
		/// <param name="file">File that is subject to the event</param>
		internal void Fire_FileReplacedEvent(File file)
		{
			if (this.OnFileReplaced != null)
				this.OnFileReplaced(new RepositoryFileEventArgs(this, file));
		}//end Fire_FileReplacedEvent


		/// <summary>
		/// OnFileRemovedEvent method
		/// </summary>
		/// <param name="file">File that is subject to the event</param>
		internal void Fire_FileRemovedEvent(File file)
		{
			if (this.OnFileRemoved != null)
				this.OnFileRemoved(new RepositoryFileEventArgs(this, file));
		}//end Fire_FileRemovedEvent


		/// <summary>
		/// OnFileContentChanged method
		/// </summary>
		/// <param name="file">File that is subject to the event</param>
		internal void Fire_FileContentChangedEvent(File file)
		{
			if (this.OnFileContentChanged != null)
				this.OnFileContentChanged(new RepositoryFileEventArgs(this, file));
		}//end Fire_FileContentChangedEvent


		/// <summary>
		/// OnFolderAddedEvent method
		/// </summary>
		/// <param name="folder">Folder that is subject to the event</param>
		internal void Fire_FolderAddedEvent(Folder folder)
		{
			if (this.OnFolderAdded != null)
				this.OnFolderAdded(new RepositoryFolderEventArgs(this, folder));
		}//end Fire_FolderAddedEvent


		/// <summary>
		/// OnFolderRemovedEvent method
		/// </summary>
		/// <param name="folder">Folder that is subject to the event</param>
		internal void Fire_FolderRemovedEvent(Folder folder)
		{
			if (this.OnFolderRemoved != null)
				this.OnFolderRemoved(new RepositoryFolderEventArgs(this, folder));
		}//end Fire_FolderRemovedEvent


		/// <summary>
		/// OnFileCustomEvent method
		/// </summary>
		/// <param name="file">File that is subject to the event</param>
		/// <param name="tag">The tag as defined by the firing method</param>
		internal void Fire_FileCustomEvent(File file, object tag)
		{
			if (this.OnFileCustomEvent != null)
				this.OnFileCustomEvent(new RepositoryFileCustomEventArgs(this, file, tag));
		}//end Fire_FileCustomEvent

		#endregion // FIRE EVENT METHODS

		#region IRepository INTERFACE METHODS

		/// <summary>
		/// Connect method - here connection info is the path to local repository
		/// </summary>
		/// <param name="connectionString"></param>
		public void Connect(string connectionString)
		{
			ConnectionStringPropertyDictionary connectionStringProperties =
				new ConnectionStringPropertyDictionary(connectionString);
			string path = null;

			for (int i = 0; i < connectionStringProperties.Count; i++)
			{
				switch(connectionStringProperties[i].Name.ToLower())
				{
					case PATH_PROPERTY:
						path = connectionStringProperties[i].Value;
						break;
				}
			}

			if (path == null)
				throw new RepositoryConnectionException(ExceptionStrings.MissingRequiredConnectionStringProperty(PATH_PROPERTY));
			if(!Directory.Exists(path))
				throw new RepositoryConnectionException(ExceptionStrings.ManifestLocationNotFound(path));

			this.path = path;
			// The path is set before loading because LoadManifest reads it. The flag is set
			// afterwards, so it stays false if the load throws.
			LoadManifest();
			this.isConnected = true;
		}//end Connect


		/// <summary>
		/// Disconnect method
		/// </summary>
		public void Disconnect()
		{
			// The property index is not cleared here. It is cleared only when the manifest is
			// loaded again.
			this.files.Clear();
			this.folders.Clear();
			this.isConnected = false;
		}//end Disconnect


		/// <summary>
		/// Reloads the configuration and repository
		/// </summary>
		public void Reload()
		{
			//throw exception if disconnected
			if (!this.IsConnected)
				throw new InvalidOperationException(ExceptionStrings.OperationRequiresConnection());
			//load the manifest file - this will empty and load the configuration and repository
			LoadManifest();
		}//end Reload

		
		#region QUERY METHODS

		/// <summary>
		/// Queries all files in this repository for properties whose names and values
		/// are specified by the two input arrays.
		/// </summary>
		/// <param name="propertyNames">Property names to search file properties.</param>
		/// <param name="propertyValues">Property values to search file properties.</param>
		/// <returns>A dictionary containing all the files that match the search criteria.</returns>
		IReadOnlyFileDictionary IRepository.GetFilesByPropertyValues (string[] propertyNames, string[] propertyValues)
		{
			return GetFilesByPropertyValues(propertyNames, propertyValues);
		}


		/// <summary>
		/// Queries all files in this repository for properties whose names and values
		/// are specified by the two input arrays.
		/// </summary>
		/// <param name="propertyName">Property name to search file properties.</param>
		/// <param name="propertyValue">Property value to search file properties.</param>
		/// <returns>A dictionary containing all the files that match the search criteria.</returns>
		IReadOnlyFileDictionary IRepository.GetFilesByPropertyValue (string propertyName, string propertyValue)
		{
			return GetFilesByPropertyValue(propertyName, propertyValue);
		}
		

		/// <summary>
		/// Retrieves all files holding a specific named property.
		/// </summary>
		/// <param name="propertyName">Property name to search for.</param>
		/// <returns>A dictionary containing all the files that match the search criteria.</returns>
		IReadOnlyFileDictionary IRepository.GetFilesByPropertyName (string propertyName)
		{
			return GetFilesByPropertyName(propertyName);
		}


		/// <summary>
		/// Attempts to retrieve a named folder from the repository.
		/// </summary>
		/// <param name="folderName">The name of the folder to search for.</param>
		/// <returns>The input folder, or null if not found.</returns>
		IFolder IRepository.GetFolderByName (string folderName)
		{
			return GetFolderByName(folderName);
		}


		/// <summary>
		/// Attempts to retrieve a named file from the repository.
		/// </summary>
		/// <param name="fileName">The name of the file to search for.</param>
		/// <returns>The input file, or null if not found.</returns>
		IFile IRepository.GetFileByName (string fileName)
		{
			return GetFileByName(fileName);
		}
		#endregion // QUERY METHODS

		#endregion // IRepository INTERFACE METHODS

		#region IRepository PROPERTIES

		/// <summary>
		/// Folders in this repository. If this repository is not connected, count will return 0.
		/// </summary>
		IFolderDictionary IRepository.Folders
		{
			get {return Folders;}
		}//end Folders

		
		/// <summary>
		/// Files in this repository that are not within folders. If this repository is not connected,
		/// count will return 0.
		/// </summary>
		IFileDictionary IRepository.Files
		{
			get {return Files;}
		}//end Files

		#endregion // IRepository PROPERTIES

		#region PROPERTIES

		/// <summary>
		/// Name of the repository provider
		/// </summary>
		public string Name
		{
			get {return REPOSITORY_NAME;}
		}//end Name

		/// <summary>
		/// Indicates whether we are connected to an repository provider path
		/// </summary>
		public bool IsConnected
		{
			get { return this.isConnected; }
		}//end IsConnected

		#endregion // PROPERTIES

		#region EVENT HANDLERS

		/// <summary>
		/// Fires when a file is added to this repository.
		/// </summary>
		public event FileEventHandler OnFileAdded;

		/// <summary>
		/// Fires when a file in this repository is replaced with another file with the same name.
		/// </summary>
		public event FileEventHandler OnFileReplaced;

		/// <summary>
		/// Fires when a file is removed from this repository.
		/// </summary>
		public event FileEventHandler OnFileRemoved;

		/// <summary>
		/// Fires when a file in this repository has its properties changed.
		/// </summary>
		public event FileEventHandler OnFileContentChanged;

		/// <summary>
		/// Fires when a folder is added to this repository.
		/// </summary>
		public event FolderEventHandler OnFolderAdded;

		/// <summary>
		/// Fires when a folder is removed from this repository.
		/// </summary>
		public event FolderEventHandler OnFolderRemoved;

		/// <summary>
		/// Fires when a file in this repository calls the FireCustomEvent method
		/// and passes in a tag object.
		/// </summary>
		public event FileCustomEventHandler OnFileCustomEvent;

		#endregion // EVENT HANDLERS

		#region MANIFEST FILE SAVE

		/// <summary>
		/// Saves the content of this repository to an XML formatted manifest file.
		/// </summary>
		/// <param name="fileName">The name of the file to save to.</param>
		public void SaveToFile(string fileName)
		{
			// The old manifest becomes the single backup, replacing any earlier one. If the rename
			// fails, the write below still overwrites the manifest.
			if (System.IO.File.Exists(fileName))
			{
				try 
				{
					string backupFile = GetBackupFile(fileName);
					if (System.IO.File.Exists(backupFile)) System.IO.File.Delete(backupFile);
					System.IO.File.Move(fileName, backupFile);
				}
				catch (Exception ex2)
				{
					ErrorReporting.ReportException(new PrismExceptionWrap(ex2, true, "Repository.SaveToFile.Backup"));
				}
			}

			// UTF-16 is used here, the same encoding LoadManifest uses when it writes a default
			// manifest.
			XmlTextWriter xtw = new XmlTextWriter(fileName, System.Text.Encoding.Unicode);
			xtw.Formatting = Formatting.Indented;

			try
			{
				AppTools.RunCultureSafe((NullHandler)delegate
				{
					RepositoryWriter writer = new RepositoryWriter();
					writer.Write(this, xtw);
					xtw.Flush();
				}, false);
			}
			finally
			{
				xtw.Close();
			}
		}//end SaveToFile
		#endregion // MANIFEST FILE SAVE
		
		#region QUERY METHODS

		/// <summary>
		/// Queries all files in this repository for properties whose names and values
		/// are specified by the two input arrays.
		/// </summary>
		/// <param name="propertyNames">Property names to search file properties.</param>
		/// <param name="propertyValues">Property values to search file properties.</param>
		/// <returns>A dictionary containing all the files that match the search criteria.</returns>
		public LanveRel.Repository.Common.FileDictionary GetFilesByPropertyValues(string[] propertyNames, string[] propertyValues)
		{
			if (propertyNames == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("propertyNames"));
			if (propertyValues == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("propertyValues"));
			if (propertyNames.Length != propertyValues.Length)
				throw new ArgumentException("Arguments 'propertyNames' and 'propertyValues' must be arrays of equal length.");
			
			//if on of the arrays passed in have no values, don't bother testing the other one,
			//just return an empty fileDictionary, there are no files with these properties.
			if(propertyNames.Length == 0) return new FileDictionary(this);

			//the names and values of properties should not contain null values
			if(propertyNames[0] == null)
				throw new ArgumentException("Argument 'propertyNames' must not contain null values.");
			if(propertyValues[0] == null)
				throw new ArgumentException("Argument 'propertyValues' must not contain null values.");

			// This result is a clone, so removing items from it during the intersection leaves the
			// index unchanged.
			FileDictionary results = GetFilesByPropertyValue(propertyNames[0], propertyValues[0]);
			if (propertyNames.Length > 1)
			{
				for (int i = 1; i < propertyNames.Length; i++)
				{
					//the names and values of properties should not contain null values
					if(propertyNames[i] == null)
						throw new ArgumentException("Argument 'propertyNames' must not contain null values.");
					if(propertyValues[i] == null)
						throw new ArgumentException("Argument 'propertyValues' must not contain null values.");

					FileDictionary tmp = GetFilesByPropertyValue(propertyNames[i], propertyValues[i]);
					//if any property returned no files, we don't bother
					//testing others, no file will have these properties
					if (tmp.Count == 0)
					{
						// One criterion with no matches makes the whole AND query empty.
						results.Clear();
						break;
					}
					// This removes in place: after RemoveAt the index and the bound both step
					// back, so the next item, which has shifted down, is still checked. For
					// example, with files [a,b,c] where b is missing from tmp, the result is
					// [a,c].
					for(int k = results.Count, j = 0; j < k; j++)
					{
						if (!tmp.Contains(results[j]))
						{
							results.RemoveAt(j);
							k--;
							j--;
						}
					}
				}//end for
			}//end if

			return results;
		}//end GetFilesByPropertyValues


		/// <summary>
		/// Queries all files in this repository for properties whose names and values
		/// are specified by the two input arrays.
		/// </summary>
		/// <param name="propertyName">Property name to search file properties.</param>
		/// <param name="propertyValue">Property value to search file properties.</param>
		/// <returns>A dictionary containing all the files that match the search criteria.</returns>
		public FileDictionary GetFilesByPropertyValue(string propertyName, string propertyValue)
		{
			if (propertyName == null || propertyValue == null) return new FileDictionary(this, (Folder)null);
			string key = CreateKeyFromPropertyNameAndValue(propertyName, propertyValue);
			if (!filesIndexedByPropertyValues.ContainsKey(key)) return new FileDictionary(this, (Folder)null);
			//we always return a clone so that the real file list here doesn't get modified inadvertently
			return (filesIndexedByPropertyValues[key] as FileDictionary).Clone();
		}//end GetFilesByPropertyValue
		

		/// <summary>
		/// Retrieves all files holding a specific named property.
		/// </summary>
		/// <param name="propertyName">Property name to search for.</param>
		/// <returns>A dictionary containing all the files that match the search criteria.</returns>
		public FileDictionary GetFilesByPropertyName(string propertyName)
		{
			if (propertyName == null) return new FileDictionary(this, (Folder)null);

			FileDictionary results = new FileDictionary(this, (Folder)null);

			// This is a linear scan over all keys, because the index is keyed by name and value
			// together and not by name alone.
			foreach (DictionaryEntry entry in filesIndexedByPropertyValues)
			{
				//ensure the stored value is a filelist
				if (!(entry.Value is IFileDictionary)) continue;
				//try to parse the key into the property name
				string name = GetPropertyNameFromKey(entry.Key.ToString());
				//keep moving if we didn't succeed
				if (name == null) continue;
				//if this file list is for a property with a name we're looking for, add it to results
				if (propertyName == name)
				{
					IFileDictionary files = entry.Value as IFileDictionary;
					// A file with the same name under several values is added once per value. No
					// duplicate check is done here.
					for (int i = 0; i < files.Count; i++) results.Add(files[i]);
				}
			}//end foreach

			return results;
		}//end GetFilesByPropertyName
		

		/// <summary>
		/// Attempts to retrieve a named folder from the repository.
		/// </summary>
		/// <param name="folderName">The name of the folder to search for.</param>
		/// <returns>The input folder, or null if not found.</returns>
		public Folder GetFolderByName(string folderName)
		{
			if (folderName == null) return null;
			return GetFolderByName(folderName, this.Folders);
		}


		/// <summary>
		/// Retrieves a folder from the input folder dictionary
		/// </summary>
		/// <param name="name">The name of the folder to retrieve.</param>
		/// <param name="folderDictionary">The dictionary to get the folder from.</param>
		/// <returns>The specified folder, or null if not found.</returns>
		private Folder GetFolderByName(string name, FolderDictionary folderDictionary)
		{
			//check the current dictionary for the folders
			if (folderDictionary.Contains(name))
				return folderDictionary[name];
			//look for the folder inside the folder, recursively
			for (int i = 0; i < folderDictionary.Count; i++)
			{
				Folder retFolder = GetFolderByName(name, folderDictionary[i].SubFolders);
				if (retFolder != null) return retFolder;
			}//end for
			return null;
		}//end GetFolderByName


		/// <summary>
		/// Attempts to retrieve a named file from the repository.
		/// </summary>
		/// <param name="fileName">The name of the file to search for.</param>
		/// <returns>The input file, or null if not found.</returns>
		public File GetFileByName(string fileName)
		{
			if (fileName == null) return null;

			// Top-level files are checked before folders. Matching is by name, so the first hit
			// wins if a name repeats.
			if (this.Files.Contains(fileName))
				return this.Files[fileName];
			for (int i = 0; i < this.Folders.Count; i++)
			{
				File retFile = GetFileByName(fileName, this.Folders[i]);
				if (retFile != null) return retFile;
			}//end for
			return null;
		}


		/// <summary>
		/// Retrieves a file from the input folder
		/// </summary>
		/// <param name="name">The name of the file to retrieve.</param>
		/// <param name="folder">The Folder to get the file from.</param>
		/// <returns>The specified file, or null if not found.</returns>
		private File GetFileByName(string name, Folder folder)
		{
			//look for file in subfiles first, then recurse over subfolders
			if (folder.Files.Contains(name))
				return folder.Files[name];
			for (int i = 0; i < folder.SubFolders.Count; i++)
			{
				File retFile = GetFileByName(name, folder.SubFolders[i]);
				if (retFile != null) return retFile;
			}//end for
			return null;
		}//end GetFileByName

		#endregion // QUERY METHODS

		#region SAVE METHOD

		/// <summary>
		/// Method wraps up the responsibility for saving
		/// the local repository. This method must be called
		/// when done with the local repository. The local
		/// provider will be notified on a save operation.
		/// </summary>
		public void Save()
		{
			//check if the repository is open first, throw exception if not
			if (!IsConnected) throw new RepositoryInvalidOperation(ExceptionStrings.OperationRequiresConnection());
			//write new manifest file - client manager will call Open again before next query
			SaveToFile(this.ManifestFile);
		}//end Save

		#endregion // SAVE METHOD

		#region PUBLIC PROPERTIES

		/// <summary>
		/// Allows access to the files stored in this repository.
		/// Because there is no underlying companion object in this
		/// provider, use this property reference to files in repository.
		/// </summary>
		public FileDictionary Files
		{
			get { return this.files; }
		}//end Files


		/// <summary>
		/// Allows access to the folders stored in this repository.
		/// Because there is no underlying companion object in this
		/// provider, use this property reference to folders in repository.
		/// </summary>
		public FolderDictionary Folders
		{
			get { return this.folders; }
		}//end Folders


		/// <summary>
		/// Returns the definition path for the repository
		/// </summary>
		public string Path
		{
			get { return this.path; }
		}

		/// <summary>
		/// Gets the backup file.
		/// </summary>
		/// <param name="fileName">The name of the file to get the backup for.</param>
		/// <returns>The name of the backup file belonging to this manifest file.</returns>
		private string GetBackupFile(string fileName)
		{
			// A null or empty name falls back to ManifestFile, which is null when disconnected.
			// The result is then just ".bak".
			if (string.IsNullOrEmpty(fileName)) fileName = this.ManifestFile;
			return fileName + ".bak";
		}


		/// <summary>
		/// The name of the manifest file of this repository.
		/// </summary>
		public string ManifestFile
		{
			get 
			{
				// This returns null when disconnected, which makes Save and GetBackupFile depend
				// on the connection state.
				if (!IsConnected) return null;

				// A single backslash is added when the path lacks one. For example "C:\\repo"
				// gives "C:\\repo\\manifest.xml".
				if (this.Path.EndsWith("\\"))
				{
					return this.Path + MANIFEST_FILE;
				}
				else return this.Path + "\\" + MANIFEST_FILE;
			}
		}//end ManifestFile

		#endregion // PUBLIC PROPERTIES
	}//end Repository class

	#endregion // REPOSITORY
}//end LanveRel.Repository.Hdd namespace
