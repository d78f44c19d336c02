using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base;

namespace LanveRel.Repository.Common
{
	#region DELEGATES

	/// <summary>
	/// Handles a custom event fired by a file of a repository.
	/// </summary>
	public delegate void FileCustomEventHandler(RepositoryFileCustomEventArgs e);

	/// <summary>
	/// Handles an event concerning a file of a repository.
	/// </summary>
	public delegate void FileEventHandler(RepositoryFileEventArgs e);

	/// <summary>
	/// Handles an event concerning a folder of a repository.
	/// </summary>
	public delegate void FolderEventHandler(RepositoryFolderEventArgs e);

	/// <summary>
	/// Handles an event concerning a repository.
	/// </summary>
	public delegate void RepositoryEventHandler(RepositoryEventArgs e);

	#endregion // DELEGATES
}// end LanveRel.Repository.Common namespace
