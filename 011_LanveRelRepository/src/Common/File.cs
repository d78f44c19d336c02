using System;
using System.IO;
using Prism.Runtime.Base.Exceptions;

using LanveRel.Repository.Exceptions;
using LanveRel.Repository.Interfaces;
using LanveRel.Repository.Hdd;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// 	<para>
	/// 	Represents a file in the repository.
	/// 	</para>
	/// 	<para>
	///  	Use this class when adding, accessing, or removing new files to / from repositories.
	/// 	</para>
	/// </summary>
	public class File : FolderItemBase, IFile {

		#region Internal declarations
		private class FileStringCreator : IFileObjectCreator {
			public object CreateObject(Stream objectStream) {
				// Closing the reader also closes the stream it was given.
				StreamReader sr = new StreamReader(objectStream);
				string txt = sr.ReadToEnd();
				sr.Close();
				return txt;
			}
		}
		#endregion

		#region Protected members and constructor
		private double lastModified;
		/// <summary>
		/// Used to store the Full Path of this File
		/// </summary>
		private string fullPath = null;
		/// <summary>
		/// Constructs the File class
		/// </summary>
		public File(LanveRel.Repository.Hdd.Repository repository,Folder folder,string name, string caption) {
			this.repository = repository;
			this.folder = folder;
			this.name =name;
			this.caption = caption;
			this.properties = new PropertyDictionary(repository,this);
		}
		#endregion

		#region Public properties, methods loading / saving / delete, and indexing.

		/// <summary>
		/// Returns the FullPath of this File
		/// </summary>
		public string FullPath {
			get {
				if(fullPath == null) {
					// Computed once and cached; later changes to the repository path are not
					// picked up.
					fullPath = repository.Path.EndsWith("\\") ? repository.Path + this.name : repository.Path + "\\" + this.name;
					// The path is cut to 259 characters, the classic Windows path limit, so two
					// long names can end up on the same file.
					if(fullPath.Length > 259) {
						fullPath = fullPath.Substring(0,259);
					}
				}
				return fullPath;
			}
		}

		/// <summary>
		/// <i>Public property:</i> Returns true if this <see cref="File"/> instance's contend is empty.
		/// </summary>
		public bool IsEmpty {
			get {
				// A file missing from disk counts as empty instead of raising an error.
				if(!System.IO.File.Exists(FullPath)) {
					return true;
				}
				FileInfo infos = new FileInfo(FullPath);
				if(infos.Length == 0) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Property: Modified time
		/// </summary>
		public double LastModified {
			set { lastModified = value; }
			get { return lastModified; }
		}

		/// <summary>
		/// <i>Redirection of <see cref="Repository.Common.FolderItemBase.Properties"/></i>
		/// </summary>
		public PropertyDictionary Properties {
			get {
				return properties;
			}
		}

		/// <summary>
		/// Returns a reference to the <see cref="Repository"/> class, which holds this
		/// <see cref="File"/> instance.
		/// </summary>
		public LanveRel.Repository.Hdd.Repository Repository {
			get { return repository; }
		}

		/// <summary>
		/// Use this method to write the content of this <see cref="File"/> instance as a string.
		/// </summary>
		/// <param name="content">The content to write for this <see cref="File"/> instance.</param>
		/// <exception cref="System.ArgumentException">Thrown whenever the supplied <b>content</b> is null.</exception>
		public void SetStringContent(string content) {
			if(content == null) {
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("content"));
			}
			// CreateText overwrites any existing content, writing UTF-8.
			StreamWriter sw = System.IO.File.CreateText(FullPath);
			sw.Write(content);
			sw.Close();
			// The event fires only after the writer is closed, so handlers see the new content on
			// disk.
			repository.Fire_FileContentChangedEvent(this);
		}

		/// <summary>
		/// <para>
		/// Use this method to obtain the contents of this <see cref="File"/> instance as <see cref="System.String"/>.
		/// </para>
		/// </summary>
		/// <exception cref="LanveRel.Repository.Exceptions.RepositoryItemAccessException">Thrown if this 
		/// <see cref="File"/> instance doesn't exist on the disk.</exception>
		public string GetStringContent() {
			if(isDisposed) {
				throw new RepositoryInvalidOperation(ExceptionStrings.CannotPerformOperationOnDisposedObject());
			}
			return (string)GetObjectContent(new FileStringCreator());
		}

		/// <summary>
		/// <para>Use this method when beginning to write the content of this <see cref="File"/> instance. 
		/// Call the EndWrite method after the content has been written.</para>
		/// </summary>
		/// <returns>A <see cref="System.IO.Stream"/> instance, which can be used to write the content of this
		/// <see cref="File"/> instance.</returns>
		public Stream BeginWrite() {
			// FileShare.None locks the file until EndWrite closes the stream; the content event
			// fires only from EndWrite.
			return new FileStream(FullPath,FileMode.Create,FileAccess.Write,FileShare.None);
		}
		/// <summary>
		/// Use this method when the content of this <see cref="File"/> instance has been
		/// written.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.Stream"/> instance, which was received, when calling
		/// the BeginWrite method.</param>
		/// <exception cref="System.ArgumentNullException">Thrown whenever stream is null.</exception>
		public void EndWrite(Stream stream) {
			//Validate the stream:
			if(stream == null) {
				throw new ArgumentNullException("stream");
			}
			if(stream.CanWrite) {
				// Flushing is skipped for streams that are no longer writable, such as ones
				// already closed.
				stream.Flush();
			}
			stream.Close();
			repository.Fire_FileContentChangedEvent(this);
		}
		/// <summary>
		/// Begins reading the content of this <see cref="File"/> instance. Use the EndRead method
		/// to end reading the content of this <see cref="File"/> instance.
		/// </summary>
		/// <returns>Returns a <see cref="System.IO.Stream"/> instance which can be used to read
		/// the content of this <see cref="File"/> instance</returns>
		public Stream BeginRead() {
			return new FileStream(FullPath,FileMode.Open,FileAccess.Read,FileShare.Read);
		}
		/// <summary>
		/// Use this method when the content of this <see cref="File"/> instance has been read.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.Stream"/> instance, which was received, when calling
		/// the BeginRead method.</param>
		/// <exception cref="System.ArgumentNullException">Thrown whenever stream is null.</exception>
		public void EndRead(Stream stream) {
			//Validate the stream:
			if(stream == null) {
				throw new ArgumentNullException("stream");
			}
			stream.Close();
		}

		/// <summary>
		/// 	<para>
		/// 	Call this method to fire a file custom event through the underlying Repository, which
		/// 	this File instance belongs to.
		/// 	</para>
		/// </summary>
		/// <param name="tag">The custom tag object, which will be handed over to all handlers of the underlying<see cref="Repository"/>'s FileCustomEvent.</param>
		public void FireCustomEvent(object tag) {
			repository.Fire_FileCustomEvent(this,tag);
		}
		/// <summary>
		/// Parses the contend of this <see cref="File"/> instance using the
		/// supplied <see cref="IFileObjectCreator"/> instance.
		/// </summary>
		/// <param name="objectCreator">An instance of a <see cref="IFileObjectCreator"/> implementation.</param>
		/// <returns>A <see cref="System.Object"/> which is an instance of the parameter <paramref name="objectCreator"/>.</returns>
		/// <see cref="IFileObjectCreator"/>
		/// <seealso cref="IFileObjectCreator"/>
		public object GetObjectContent(IFileObjectCreator objectCreator) {
			if(isDisposed) {
				throw new RepositoryInvalidOperation(ExceptionStrings.CannotPerformOperationOnDisposedObject());
			}
			//Validate
			if(objectCreator == null) {
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("objectCreator"));
			}

			//Validate if file exists
			if(!System.IO.File.Exists(FullPath)) {
				throw new RepositoryItemAccessException(ExceptionStrings.ItemCouldNotBeFound("File",name));
			}
			

			// The stream is not closed if CreateObject throws.
			FileStream sr = new FileStream(FullPath,FileMode.Open,FileAccess.Read,FileShare.Read);
			object obj = objectCreator.CreateObject(sr);
			sr.Close();
			return obj;
		}

		/// <summary>
		/// 	<para>
		/// 	Use this method to remove this file, including the file on the physical drive.
		/// 	</para>
		/// </summary>
		public override void RemoveFromRepository() {
			RemoveFromRepository(false);
		}

		/// <summary>
		/// 	<para>
		/// 		Use this method to remove this file.
		/// 	</para>
		/// 	<para>
		/// 		You can keep this file on the physical disk if you like.
		/// 	</para>
		/// </summary>
		public override void RemoveFromRepository(bool keepOnPhysicalDrive) {
			//Validate that this folder item has not been disposed already.
			if(isDisposed) {
				throw new RepositoryInvalidOperation(ExceptionStrings.CannotPerformOperationOnDisposedObject());
			}
			
			//Set dispoed flag
			isDisposed = true;

			// A file with no folder lives directly in the repository's file list.
			if(this.folder != null) {
				folder.Files.Remove(this);
			}
			else {
				repository.Files.Remove(this);
			}

			if(!keepOnPhysicalDrive) {
				System.IO.File.Delete(FullPath);
			}

			// Unindexing comes after removal from the dictionary and disk; the removed event fires
			// last.
			repository.UnindexFile(this);
			
			//Fire event
			repository.Fire_FileRemovedEvent(this);
		}
		#endregion

		IRepository IFolderItem.Repository {
			get {
				return this.Repository;
			}
		}
	}
}
