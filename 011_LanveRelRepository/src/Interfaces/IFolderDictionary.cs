using LanveRel.Repository.Interfaces;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// An indexer-based collection of Folders.
	/// </summary>
	public interface IFolderDictionary
	{

		/// <summary>
		/// Returns the index of the the input folder.
		/// </summary>
		/// <param name="folder">the folder to search for.</param>
		/// <returns>The index of the input folder, or -1 if not found.</returns>
		int IndexOf(IFolder folder);


		/// <summary>
		/// Returns the index of the folder with the input name.
		/// </summary>
		/// <param name="folderName">the folder name to search for.</param>
		/// <returns>The index of the folder with the input name, or -1 if not found.</returns>
		int IndexOf(string folderName);
		
		
		/// <summary>
		/// Indicates whether this dictionary contains the specified folder.
		/// </summary>
		/// <param name="folder">The folder to search this dictionary for.</param>
		/// <returns>True if this dictionary contains the
		/// input folder, false otherwise.</returns>
		bool Contains(IFolder folder);
		

		/// <summary>
		/// Indicates whether this dictionary contains the specified folder name.
		/// </summary>
		/// <param name="folderName">The folder name to search this dictionary for.</param>
		/// <returns>True if this dictionary contains a folder with the
		/// input name, false otherwise.</returns>
		bool Contains(string folderName);
		
		
		/// <summary>
		/// The number of folders in this dictionary
		/// </summary>
		int Count {get;}


		/// <summary>
		/// Allows access to folders in this dictionary by Index
		/// </summary>
		IFolder this[int index] {get;}


		/// <summary>
		/// Allows access to folders in this dictionary by folder name
		/// </summary>
		IFolder this[string folderName] {get;}

		/// <summary>
		/// Adds a new folder to this dictionary, with the specified caption.
		/// </summary>
		/// <param name="caption">The caption for the new folder</param>
		/// <returns>The newly created folder.</returns>
		IFolder AddNew(string caption);
	}//end IFolderDictionary interface
}//end LanveRel.Repository.Interfaces namespace
