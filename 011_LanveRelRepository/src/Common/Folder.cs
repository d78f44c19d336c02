using System.IO;
using LanveRel.Repository.Exceptions;
using LanveRel.Repository.Interfaces;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// Represents a folder in the repository.
	/// </summary>
	public class Folder : FolderItemBase, IFolder {
		#region Private members and constructor

		private FolderDictionary subFolders;
		private FileDictionary files;

		/// <summary>
		/// <i>Class constructor</i>
		/// </summary>
		public Folder(LanveRel.Repository.Hdd.Repository repository, Folder folder, string name, string caption) { 
			this.repository = repository;
			this.folder = folder;
			this.name = name;
			this.caption = caption;
			// Each folder owns its own child collections, keyed by full relative name.
			this.subFolders = new FolderDictionary(this.repository, this);
			this.files = new FileDictionary(this.repository, this);
			this.properties = new PropertyDictionary(repository,this);
		}
		#endregion

		#region Public properties

		/// <summary>
		/// <i>Public property</i> Returns a reference to the <see cref="Folder"/> containing this
		/// instance of this <see cref="Folder"/> class. If null, this <see cref="Folder"/> is
		/// located "on the outermost level" in the <see cref="Repository"/>.
		/// </summary>
		public Folder Owner {
			get {  return folder; }
		}

		/// <summary>
		/// <i>Public property</i> Returns reference to a <see cref="FolderDictionary"/> instance, which
		/// holds all sub folders.
		/// </summary>
		public FolderDictionary SubFolders {
			get { return subFolders; } 
		}
		/// <summary>
		/// <i>Public property</i> Returns reference to a <see cref="FileDictionary"/> instance, which
		/// holds all sub files.
		/// </summary>
		public FileDictionary Files {
			get { return files; }
		}
		/// <summary>
		/// Reference to the <see cref="LanveRel.Repository.Hdd.Repository"/> instance to which this
		/// folder belongs.
		/// </summary>
		public LanveRel.Repository.Hdd.Repository Repository {
			get { return repository; }
		}
		/// <summary>
		/// Public Property.
		/// <i>Redirection of <see cref="Repository.Common.FolderItemBase.Properties"></see></i>
		/// </summary>
		public PropertyDictionary Properties {
			get { return properties; }
		}
		#endregion

		/// <summary>
		/// Returns the sub <see cref="FolderDictionary"/> of the current <see cref="Folder"/> instance.
		/// </summary>
		/// <exception cref="LanveRel.Repository.Exceptions.RepositoryInvalidOperation">Thrown if this <see cref="Folder"/> instance has
		/// been disposed.</exception>
		IFolderDictionary IFolder.SubFolders {
			get {
				if(isDisposed) {
					throw new RepositoryInvalidOperation(ExceptionStrings.CannotPerformOperationOnDisposedObject());
				}
				return SubFolders;
			}
		}
		/// <summary>
		/// Returns the <see cref="IFileDictionary"/> of the current <see cref="Folder"/> instance.
		/// </summary>
		/// <exception cref="LanveRel.Repository.Exceptions.RepositoryInvalidOperation">Thrown if this <see cref="Folder"/> instance has
		/// been disposed.</exception>
		IFileDictionary IFolder.Files {
			get {
				if(isDisposed) {
					throw new RepositoryInvalidOperation(ExceptionStrings.CannotPerformOperationOnDisposedObject());
				}
				return Files;
			}
		}

		IRepository IFolderItem.Repository {
			get {
				return this.Repository;
			}
		}

		/// <summary>
		/// <i>Use this method to remove this <see cref="Folder"/> instance from the <see cref="Repository"/></i>
		/// </summary>
		public override void RemoveFromRepository() {
			RemoveFromRepository(false);
		}
		/// <summary>
		/// <i>Use this method to remove this <see cref="Folder"/> instance from the <see cref="Repository"/></i>
		/// </summary>
		/// <param name="keepOnPhysicalDrive">Determines whether the underlying physical folder should be removed or not</param>
		public override void RemoveFromRepository(bool keepOnPhysicalDrive) {
			//Validate that this folder item has not been disposed already.
			if(isDisposed) {
				throw new RepositoryInvalidOperation(ExceptionStrings.CannotPerformOperationOnDisposedObject());
			}
			
			//Set dispoed flag
			isDisposed = true;

			if(this.folder != null) {
				folder.SubFolders.Remove(this);
			}
			else {
				repository.Folders.Remove(this);
			}

			if(!keepOnPhysicalDrive) {
				// The name is escaped before deletion; this must match the escaping used by
				// CreateDirectory in FolderDictionary.AddNew.
				DirectoryInfo dir = new DirectoryInfo(NameFixer.Fix(this.Name));
				// Deletes recursively, but files in this folder are not unindexed and raise no
				// events.
				dir.Delete(true);
			}
			
			//Fire event
			repository.Fire_FolderRemovedEvent(this);
		}

	}
}
