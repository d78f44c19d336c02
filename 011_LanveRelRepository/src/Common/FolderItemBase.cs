using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// 	<para>
	/// 			Base class for all Folder Items in the Repository.
	/// 	</para>
	/// 	<para>
	///  		Use this class when generalizing folders and files in the repository.
	///  		Always use the generic Implementation for folders and files 
	/// 	  		(Folder and File) as this class must be inherited before usage.
	/// 	</para>
	/// </summary>
	public abstract class FolderItemBase : IDictionaryElement {
		#region Protected members
		/// <summary>
		/// <i>Protected class member variable:</i> Reference to the <see cref="Repository"/>
		/// instance, which holds this <see cref="FolderItemBase"/> instance.
		/// </summary>
		protected LanveRel.Repository.Hdd.Repository repository;
		/// <summary>
		/// <i>Protected class member variable:</i> Stores the name of 
		/// this instance of a derived <see cref="FolderItemBase"/> instance.
		/// </summary>
		protected string name;
		/// <summary>
		/// <i>Protected class member variable:</i> Stores the caption of 
		/// this instance of a derived <see cref="FolderItemBase"/> instance.
		/// </summary>
		protected string caption;
		/// <summary>
		/// Reference to the <see cref="Folder"/> instance
		/// which contains this <see cref="FolderItemBase"/> instance.
		/// </summary>
		protected Folder folder;
		/// <summary>
		/// Reference to the <see cref="Property"/> instance which
		/// contains custom properties of this <see cref="FolderItemBase"/> instance.
		/// </summary>
		protected PropertyDictionary properties;
		/// <summary>
		/// <i>Protected class member variable:</i> Determines whether this instance has been removed.</summary>
		protected bool isDisposed;
		#endregion

		#region Class default contructor
		/// <summary>
		/// <i>Protected class constructor</i>
		/// </summary>
		protected FolderItemBase(){}
		#endregion

		/// <summary>
		/// Call this method to remove this instance and to optionally delete it's physical
		/// instance as well.
		/// </summary>
		/// <param name="keepOnPhysicalDrive">Setting this parameter to true can keep the physical physical
		/// instance of this class active</param>
		public abstract void RemoveFromRepository(bool keepOnPhysicalDrive);
		/// <summary>
		/// Call this method to remove this instance and it's physical
		/// instance.
		/// </summary>
		public abstract void RemoveFromRepository();

		#region Public properties

		/// <summary>
		/// Get: Name.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// <i>Public property:</i> Returns the caption of the current <see cref="Folder"/> instance.
		/// </summary>
		public string Caption {
			get { return caption; }
		}

		/// <summary>
		/// <i>Public property:</i> Determines whether this instance is disposed or not.
		/// </summary>
		public bool IsDisposed {
			get { return isDisposed; }
		}

		/// <summary>
		/// <i>LInk to <see cref="IFolderItem.Folder"/></i>
		/// </summary>
		public LanveRel.Repository.Interfaces.IFolder Folder {
			get {
				if(isDisposed) {
					// Only Folder checks for disposal here; Name, Caption and Properties still
					// answer after removal.
					throw new Exceptions.RepositoryInvalidOperation(Exceptions.ExceptionStrings.CannotPerformOperationOnDisposedObject());
				}
				return folder; 
			}
		}

		/// <summary>
		/// <i>Link to <see cref="IFolder.Properties"/></i>
		/// </summary>
		public LanveRel.Repository.Interfaces.IPropertyDictionary Properties {
			get { return properties; }
		}

		/// <summary>
		/// Dictionaries key items by Name, which holds the repository-relative path rather than the
		/// caption.
		/// </summary>
		object IDictionaryElement.Key {
			get { return Name; }
		}
		#endregion
	}

}
