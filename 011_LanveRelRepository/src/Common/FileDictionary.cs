using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;

using LanveRel.Repository.Interfaces;

using LanveRel.Repository.Exceptions;
using LanveRel.Repository.Hdd;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// 	<para>
	/// 		Wrapper class for file items in a repository.
	/// 	</para>
	/// 	<para>
	///  		Use this class when manipulating a collection of <see cref="File"/> instances.
	/// 	</para>
	/// </summary>
	public class FileDictionary : Prism.Runtime.Common.Collections.DictionaryBase, IFileDictionary, IReadOnlyFileDictionary {
		private Hdd.Repository repository;
		private Folder folder;
		/// <summary>
		/// <i>Class constructor for the <see cref="FileDictionary"/> class</i>
		/// </summary>
		public FileDictionary(Hdd.Repository repository,Folder folder) {
			this.repository = repository;
			this.folder = folder;
			list = new ArrayList();
			hashtable = new Hashtable();
			// Names are compared case-insensitively, matching the file system.
			caseSensitive = false;
		}
		/// <summary>
		/// <i>Class constructor for the <see cref="FileDictionary"/> class</i>
		/// </summary>
		public FileDictionary(Hdd.Repository repository):this(repository,null) {
		}
		#region Internal methods

		internal void Add(IFile file) {
			BAdd(file);
		}
		internal void InsertRange(int index, FileDictionary files) {
			// Inserts the other dictionary's items directly; no events or indexing take place.
			BInsertRange(index,files.list);
		}
		internal void Remove(File file) {
			BRemove(file);
		}
		internal void RemoveAt(int index) {
			BRemoveAt(index);
		}
		internal void Remove(string key) {
			BRemoveKey(key);
		}
		internal void Clear() {
			BClear();
		}
		internal FileDictionary Clone() {
			FileDictionary nd = new FileDictionary(this.repository,this.folder);
			BClone(nd);
			return nd;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Use this method to add a new file to the underlying repository.
		/// </summary>
		/// <returns>Returns a new instance of <see cref="File"/></returns>
		/// <exception cref="System.ArgumentException">Thrown if <b>caption</b> is null.</exception>
		/// <exception cref="RepositoryItemCreationException">Thrown if a file with the same generated name exists.</exception>
		public File AddNew(string caption, string extension, string xmlContent) {
			return AddNew(caption,extension,xmlContent,true);
		}
		/// <summary>
		/// Use this method to add a new file to the underlying repository, optionally replacing
		/// an existing file with the same generated name.
		/// </summary>
		public File AddNew(string caption, string extension, string xmlContent, bool overwrite) {
			if(caption==null) {
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("caption"));
			}

			//Generate the new filename
			string filename;
			if(folder != null) {
				filename = folder.Name.EndsWith("\\") ? folder.Name+NameFixer.Fix(caption)+"."+extension : folder.Name+"\\"+NameFixer.Fix(caption)+"."+extension;
			}
			else {
				// Both branches give the same result: top-level names are always relative, ".\"
				// plus the escaped caption.
				filename = repository.Path.EndsWith("\\") ? ".\\"+NameFixer.Fix(caption)+"."+extension : ".\\"+NameFixer.Fix(caption)+"."+extension;
			}
			File newFolder;
			bool replacing = false;
			//Now validate if this file already exists:
			if(Contains(filename)) {
				if(!overwrite) {
					throw new RepositoryItemCreationException(ExceptionStrings.ItemAlreadyExists("File",filename));
				}
				// On replace, the existing File object is reused and its caption is kept, not
				// updated.
				newFolder = this[filename];
				// Unindex before clearing properties, so the old property values can still be
				// found in the index.
				repository.UnindexFile(newFolder);

				//Empty properties
				newFolder.Properties.Clear();

				//Flag that the file is being replaced.
				replacing = true;
			}
			else {
				newFolder = new File(repository,folder,filename,caption);
				Add(newFolder);
			}

			if(folder != null) {
				// Every new or replaced file gets a "Folder" property, added directly without
				// indexing; IndexFile below covers it.
				newFolder.Properties.Add(new Property("Folder",folder.Name));
			}
			else {
				newFolder.Properties.Add(new Property("Folder",repository.Path));
			}
			repository.IndexFile(newFolder);
			
			//Write the file to the disk
			string dir = repository.Path.EndsWith("\\") ? repository.Path+filename : repository.Path+"\\"+filename;
			if(dir.Length > 259){
				dir = dir.Substring(0,259);
			}
			XmlTextWriter xtw = new XmlTextWriter(dir,Encoding.Unicode);
			xtw.Formatting = Formatting.Indented;
			// WriteRaw copies the content as is; it is neither checked nor escaped, and a null
			// value writes nothing.
			xtw.WriteRaw(xmlContent);
			xtw.Flush();
			xtw.Close();

			// Replacement raises FileReplaced instead of FileAdded.
			if(!replacing) {
				repository.Fire_FileAddedEvent(newFolder);
			}
			else {
				repository.Fire_FileReplacedEvent(newFolder);
			}
			return newFolder;
		}

		IFile IFileDictionary.AddNew(string caption, string extension, string xmlContent) {
			return AddNew(caption,extension,xmlContent);
		}
		IFile IFileDictionary.AddNew(string caption, string extension, string xmlContent, bool overwrite) {
			return AddNew(caption,extension,xmlContent,overwrite);
		}

		/// <summary>
		/// <para>
		/// Method IndexOf: Returns the INdex for the given file.
		/// It the folder is not in the collection, -1 is returned.
		/// </para>
		/// </summary>
		public int IndexOf(IFile file) {
			return BIndexOf(file);
		}
		/// <summary>
		/// <para>
		/// Method IndexOf: Returns the INdex for the given File.
		/// It the folder is not in the collection, -1 is returned.
		/// </para>
		/// <para>lookup is only by name: <b>fileName</b></para>
		/// </summary>
		public int IndexOf(string fileName) {
			return BIndexOfKey(fileName);
		}

		/// <summary>
		/// <para>Method Contains returns true, if the given instance exist in the collection.</para>
		/// </summary>
		public bool Contains(IFile file){
			return BContains(file);
		}
		/// <summary>
		/// <para>Method Contains returns true, if the given instance exist in the collection.</para>
		/// <para>lookup is only by name: <b>fileName</b></para>
		/// </summary>
		public bool Contains(string fileName){
			return BContainsKey(fileName);
		}
		
		/// <summary>
		/// 	<para>
		/// 		Call this method to determine wehether a file exists with the supplied <b>caption</b>
		/// </para>
		/// </summary>
		/// <param name="caption">The caption to lookup.</param>
		/// <returns>true if a file with the supplied caption exists.</returns>
		public bool ContainsCaption(string caption) {
			foreach(IFile f in this) {
				// Captions are compared exactly with ordinal case, unlike the case-insensitive
				// name keys.
				if(f.Caption.Equals(caption)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the file with the supplied <b>caption</b>, or null if no such file exists.
		/// </summary>
		/// <param name="caption">The caption to lookup.</param>
		public IFile GetFileByCaption(string caption) {
			foreach(IFile f in this) {
				if(f.Caption.Equals(caption)) {
					return f;
				}
			}
			return null;
		}

		/// <summary>
		/// The read access property for the specified index.
		/// </summary>
		public File this[int index]{
			get {
				return BGetElementAt(index) as File;
			}
		}
		IFile IFileDictionary.this[int index] {
			get { return this[index]; }
		}
		IFile IReadOnlyFileDictionary.this[int index] {
			get { return this[index]; }
		}
		/// <summary>
		/// The read access property for the InfoData specified by name.
		/// If the name doesn't exist null is returned.
		/// </summary>
		public File this[string fileName]{
			get {
				return BGetElementByKey(fileName) as File;
			}
		}
		IFile IFileDictionary.this[string fileName] {
			get { return this[fileName]; }
		}
		IFile IReadOnlyFileDictionary.this[string fileName] {
			get { return this[fileName]; }
		}
		
		int IFileDictionary.Count {
			get { return base.Count; }
		}
		int IReadOnlyFileDictionary.Count {
			get { return base.Count; }
		}
		#endregion
	}
}
