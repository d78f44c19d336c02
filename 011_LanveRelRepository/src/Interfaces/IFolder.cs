using Prism.Runtime.Common.Collections;


namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// A folder held in a repository.
	/// </summary>
	public interface IFolder :LanveRel.Repository.Interfaces.IFolderItem,Prism.Runtime.Common.Collections.IDictionaryElement
	{
		/// <summary>
		/// Allows access to sub folders of this folder
		/// </summary>
		LanveRel.Repository.Interfaces.IFolderDictionary SubFolders{get;}


		/// <summary>
		/// Allows access to files directly under this folder
		/// </summary>
		LanveRel.Repository.Interfaces.IFileDictionary Files{get;}
	}//end IFolder interface
}//end LanveRel.Repository.Interfaces namespace
