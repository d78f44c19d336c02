using System;
using System.Collections;
using System.IO;
using LanveRel.Repository.Exceptions;
using LanveRel.Repository.Hdd;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// 	<para>
	/// 		Wrapper class for instances of the <see cref="Folder"/> class.
	/// 	</para>
	/// 	<para>
	///  		Use this class when manipulating a collection of <see cref="Folder"/> instances.
	/// 	</para>
	/// </summary>
	public class FolderDictionary : Prism.Runtime.Common.Collections.DictionaryBase, IFolderDictionary {

		#region Private members: constructor.
		private Hdd.Repository repository; 
		private Folder folder; 
		
		/// <summary>
		/// <i>Class constructor</i>
		/// </summary>
		public FolderDictionary(Hdd.Repository repository, Folder folder) {
			this.repository = repository;
			this.folder = folder;
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
		}
		#endregion

		#region Internal methods

		internal void Add(Folder folder) {
			BAdd(folder);
		}

		internal void Remove(Folder folder) {
			BRemove(folder);
		}
		internal void RemoveAt(int index) {
			BRemoveAt(index);
		}
		internal void Clear() {
			BClear();
		}
		#endregion

		#region Public methods

		/// <summary>
		/// <i>Method AddNew:</i> Creates a new <see cref="Folder"/> with the
		/// given <paramref name="caption"/>, and adds it to this collection.
		/// </summary>
		/// <returns>A new instance of the <see cref="Folder"/> class.</returns>
		/// <exception cref="System.ArgumentException">Thrown if <b>caption</b> is null.</exception>
		/// <exception cref="RepositoryItemCreationException">Thrown if a <see cref="Folder"/> with the same generated name exists.</exception>
		public Folder AddNew(string caption) {
			if(caption == null) {
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("caption"));
			}
			//Generate the new foldername
			string foldername;
			if(folder != null) {
				foldername = folder.Name.EndsWith("\\") ? folder.Name+caption : folder.Name+"\\"+caption;
			}
			else {
				// Top-level folders are always ".\" plus the caption, whatever the repository
				// path.
				foldername = repository.Path.EndsWith("\\") ? ".\\"+caption : ".\\"+caption;
			}
			//Now validate if this file or folder already exists:
			if(Contains(foldername) || Directory.Exists(foldername)) {
				throw new RepositoryItemCreationException(ExceptionStrings.ItemAlreadyExists("Folder",foldername));
			}
			if(!Directory.Exists(foldername)) { 
				Directory.CreateDirectory(repository.Path.EndsWith("\\") ? repository.Path+foldername : repository.Path+"\\"+foldername);
			}
			Folder newFolder = new Folder(repository,folder,foldername,caption);
			// Every new folder records its relative path as a "Path" property.
			newFolder.Properties.Add(new Property("Path",foldername));
			
			Add(newFolder);
			repository.Fire_FolderAddedEvent(newFolder);
			return newFolder;
		}
		IFolder IFolderDictionary.AddNew(string caption) {
			return AddNew(caption);
		}

		/// <summary>
		/// <para>
		/// Method IndexOf: Returns the INdex for the given folder.
		/// It the folder is not in the collection, -1 is returned.
		/// </para>
		/// </summary>
		public int IndexOf(IFolder folder) {
			return BIndexOf(folder);
		}
		/// <summary>
		/// <para>
		/// Method IndexOf: Returns the INdex for the given folder.
		/// It the folder is not in the collection, -1 is returned.
		/// </para>
		/// <para>lookup is only by name: <b>folderName</b></para>
		/// </summary>
		public int IndexOf(string folderName) {
			return BIndexOfKey(folderName);
		}

		/// <summary>
		/// <para>Method Contains returns true, if the given instance exist in the collection.</para>
		/// </summary>
		public bool Contains(IFolder folder){
			return BContains(folder);
		}
		/// <summary>
		/// <para>Method Contains returns true, if the given instance exist in the collection.</para>
		/// <para>lookup is only by name: <b>folderName</b></para>
		/// </summary>
		public bool Contains(string folderName){
			return BContainsKey(folderName);
		}

		/// <summary>
		/// The read access property for the specified index.
		/// </summary>
		public Folder this[int index]{
			get {
				return BGetElementAt(index) as Folder;
			}
		}
		IFolder IFolderDictionary.this[int index] {	
			get {
				return this[index];
			}
		}
		/// <summary>
		/// The read access property for the InfoData specified by name.
		/// If the name doesn't exist null is returned.
		/// </summary>
		public Folder this[string folderName]{
			get {
				return BGetElementByKey(folderName) as Folder;
			}
		}
		IFolder IFolderDictionary.this[string folderName]{
			get {
				return this[folderName];
			}
		}
		int IFolderDictionary.Count {
			get { return base.Count; }
		}
		#endregion
	}
}
