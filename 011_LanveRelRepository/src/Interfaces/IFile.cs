using System.IO;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// A file held in a repository.
	/// </summary>
	public interface IFile : LanveRel.Repository.Interfaces.IFolderItem, IDictionaryElement
	{
		/// <summary>
		/// Indicates whether this file is empty - i.e. it does not
		/// have any content or its content can be deserialized
		/// to an object, using the default(internal) deserializer used by
		/// repository for Mandatory Properties objects.
		/// </summary>
		bool IsEmpty {get;}


		/// <summary>
		/// Sets the string content, representing serialized xml format,
		/// for this file.
		/// </summary>
		/// <param name="content">The content of the file, in xml serialized format.</param>
		void SetStringContent(string content);

		
		/// <summary>
		/// Begins a write operation on this file. Must be matched with EndWrite.
		/// </summary>
		/// <returns>A stream where we can start writing</returns>
		Stream BeginWrite ();


		/// <summary>
		/// Ends a write operation on this file. Must be matched with BeginWrite.
		/// </summary>
		/// <param name="stream">The stream pointing to the end of file content.</param>
		void EndWrite (Stream stream);


		/// <summary>
		/// Fires an event with the specified tag.
		/// </summary>
		/// <param name="tag">The tag that is passed to the event handler.</param>
		void FireCustomEvent(object tag);


		/// <summary>
		/// This method returns the serialized XML format string this file holds.
		/// </summary>
		/// <returns>The serialized string of this file.</returns>
		string GetStringContent();


		/// <summary>
		/// Begins a read operation and returns the stream on this file.
		/// Must be matched with EndRead, if file is not empty.
		/// </summary>
		/// <returns>A stream containing the XML for this file.</returns>
		Stream BeginRead ();


		/// <summary>
		/// Matches BeginRead. Used to indicate end of operations on this file's stream.
		/// </summary>
		/// <param name="stream">The stream pointing to the end of file content.</param>
		void EndRead (Stream stream);


		/// <summary>
		/// Gets the object content of this file.
		/// </summary>
		/// <param name="objectCreator">The implemented IFileObjectCreator interface.</param>
		/// <returns>The object held by this file.</returns>
		object GetObjectContent(IFileObjectCreator objectCreator);
	}//end IFile
}//end LanveRel.Repository.Interfaces namespace
