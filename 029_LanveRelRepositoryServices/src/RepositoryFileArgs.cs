using System;
using LanveRel.Repository.Interfaces;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Type of update that occured on a repository file document.
	/// </summary>
	public enum RepositoryFileUpdatedTypes : byte
	{
		/// <summary>
		/// No update; the default value of the enum.
		/// </summary>
		None = 0,
		FileAdded,
		FileRemoved,
		FileUpdated
	}

	/// <summary>
	/// Event arguments associated with a repository file document.
	/// </summary>
	public class RepositoryFileArgs : EventArgs
	{
		private RepositoryFileUpdatedTypes _updateType;
		private IRepository _repository;
		private IFile _file;

		/// <summary>
		/// Only code in this assembly raises these arguments; all three values are stored as given,
		/// with no null checks.
		/// </summary>
		internal RepositoryFileArgs(RepositoryFileUpdatedTypes type, IRepository rep, IFile f)
		{
			_file = f;
			_repository = rep;
			_updateType = type;
		}
		/// <summary>
		/// Repository in which the update occured.
		/// </summary>
		public IRepository Repository
		{
			get { return _repository; }
		}
		/// <summary>
		/// Repository update type.
		/// </summary>
		public RepositoryFileUpdatedTypes UpdateType
		{
			get { return _updateType; }
		}
		/// <summary>
		/// File associated with the event.
		/// </summary>
		public IFile File
		{
			get { return _file; }
		}
	}
}
