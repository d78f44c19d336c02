using LanveRel.Repository.Common;
using Prism.Runtime.Common.Collections;


namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// An item (file or folder) held in a repository.
	/// </summary>
	public interface IFolderItem : Prism.Runtime.Common.Collections.IDictionaryElement
	{
		/// <summary>
		/// Name of the folder item
		/// </summary>
		string Name{get;}


		/// <summary>
		/// Caption (display name) of the folder item
		/// </summary>
		string Caption{get;}


		/// <summary>
		/// Allows access to repository to which this item belongs
		/// </summary>
		LanveRel.Repository.Interfaces.IRepository Repository{get;}


		/// <summary>
		/// Folder this item is contained within
		/// </summary>
		LanveRel.Repository.Interfaces.IFolder Folder{get;}


		/// <summary>
		/// Allows read-only access to properties for this object
		/// </summary>
		LanveRel.Repository.Interfaces.IPropertyDictionary Properties{get;}


		/// <summary>
		/// Removes this item from the repository
		/// </summary>
		/// <param name="keepOnPhysicalDrive">Removes the file physically from the hard drive, if provider supports it</param>
		void RemoveFromRepository(
			bool keepOnPhysicalDrive
			);


		/// <summary>
		/// Removes this item from the repository, and the hard drive.
		/// </summary>
		void RemoveFromRepository();
	}//end IFolderItem interface
}//end LanveRel.Repository.Interfaces namespace
