using System;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// An indexer-based collection of files.
	/// </summary>
	public interface IFileDictionary
	{
		/// <summary>
		/// Adds a new file to this dictionary, based
		/// on the input caption, extension and xml
		/// content.
		/// </summary>
		/// <param name="caption">The caption for the file</param>
		/// <param name="extension">The extension for the file</param>
		/// <param name="xmlContent">The content of the file</param>
		/// <returns>A new IFile object</returns>
		IFile AddNew(string caption, string extension, string xmlContent);


		/// <summary>
		/// Adds a new file to this dictionary, based
		/// on the input caption, extension and xml
		/// content.
		/// </summary>
		/// <param name="caption">The caption for the file</param>
		/// <param name="extension">The extension for the file</param>
		/// <param name="xmlContent">The content of the file</param>
		/// <param name="overwrite">Indicates whether to overwrite an existing file</param>
		/// <returns>The added file or the existing file within this dictionary</returns>
		IFile AddNew(string caption, string extension, string xmlContent, bool overwrite);


		/// <summary>
		/// Returns the index of the the input file.
		/// </summary>
		/// <param name="folder">the file to search for.</param>
		/// <returns>The index of the input file, or -1 if not found.</returns>
		int IndexOf(IFile folder);


		/// <summary>
		/// Returns the index of the file with the input name.
		/// </summary>
		/// <param name="fileName">the file name to search for.</param>
		/// <returns>The index of the file with the input name, or -1 if not found.</returns>
		int IndexOf(string fileName);
		
		
		/// <summary>
		/// Indicates whether this dictionary contains the specified file.
		/// </summary>
		/// <param name="file">The file to search this dictionary for.</param>
		/// <returns>True if this dictionary contains the
		/// input file, false otherwise.</returns>
		bool Contains(IFile file);


		/// <summary>
		/// Indicates whether this dictionary contains the specified file name.
		/// </summary>
		/// <param name="fileName">The file name to search this dictionary for.</param>
		/// <returns>True if this dictionary contains a file with the
		/// input name, false otherwise.</returns>
		bool Contains(string fileName);


		/// <summary>
		/// Retrieves a file by its caption
		/// </summary>
		/// <param name="caption">The caption of the file to retrieve.</param>
		/// <returns>The file corresponding to the input caption, or
		/// null if no file in this dictionary has that caption.</returns>
		IFile GetFileByCaption(string caption);
		
		/// <summary>
		/// Indicates whether this dictionary contains a file with the specified caption.
		/// </summary>
		/// <param name="caption">The caption to search this dictionary for.</param>
		/// <returns>True if this dictionary contains a file with the
		/// input caption, false otherwise.</returns>
		bool ContainsCaption(string caption);
		
		/// <summary>
		/// The number of files in this dictionary
		/// </summary>
		int Count {get;}


		/// <summary>
		/// Allows access to files in this dictionary by Index
		/// </summary>
		IFile this[int index] {get;}


		/// <summary>
		/// Allows access to files in this dictionary by file name
		/// </summary>
		IFile this[string fileName] {get;}

	}//end IFileDictionary interface
}//end LanveRel.Repository.Interfaces namespace
