using System;

using LanveRel.Repository.Interfaces;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// Base class for <see cref="Repository"/> EventArgs.
	/// </summary>
	public class RepositoryEventArgs {
		private IRepository repository;
	    
		/// <summary>
		/// Only code in this assembly can create the base arguments directly.
		/// </summary>
		internal RepositoryEventArgs(IRepository repository) {
			this.repository = repository;
		}

		/// <summary>
		/// Returns the repository, which raised the event.
		/// </summary>
		
		public IRepository Repository{
			get { return repository; }
		}
	}
	
	/// <summary>
	/// Arguments for File events.
	/// </summary>
	public class RepositoryFileEventArgs : RepositoryEventArgs {
		private IFile file;
	    
		/// <summary>
		/// <i>Constructor</i> for <see cref="RepositoryFileEventArgs"/>
		/// </summary>
		
		public RepositoryFileEventArgs(IRepository repository,IFile file) : base(repository) {
			this.file = file;
		}

		/// <summary>
		/// Returns the file, which the event concerns.
		/// </summary>
		
		public IFile File{
			get { return file; }
		}
	}
	
	/// <summary>
	/// Arguments for <see cref="Repository"/> events.
	/// </summary>
	public class RepositoryFileCustomEventArgs : RepositoryFileEventArgs {
		private object tag;
	    
		/// <summary>
		/// <i>Constructor</i> for <see cref="RepositoryFileCustomEventArgs"/>
		/// </summary>
		
		public RepositoryFileCustomEventArgs(IRepository repository,IFile file,object tag) : base(repository,file) {
			// The tag is handed on to handlers as given.
			this.tag = tag;
		}

		/// <summary>
		/// Returns the custom tag object handed over when the event was fired.
		/// </summary>
		
		public object Tag{
			get { return tag; }
		}
	}
	
	/// <summary>
	/// Arguments for Folder events.
	/// </summary>
	public class RepositoryFolderEventArgs : RepositoryEventArgs {
		private IFolder folder;
	    
		/// <summary>
		/// <i>Constructor</i> for <see cref="RepositoryFolderEventArgs"/>
		/// </summary>
		
		public RepositoryFolderEventArgs(IRepository repository,IFolder folder) : base(repository) {
			this.folder = folder;
		}

		/// <summary>
		/// Returns the folder, which the event concerns.
		/// </summary>
		
		public IFolder Folder{
			get { return folder; }
		}
	}
}
