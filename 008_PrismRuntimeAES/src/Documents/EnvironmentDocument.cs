using System;
using System.IO;

using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.History;

namespace Prism.Runtime.AES.Documents
{
	/// <summary>
	/// This class represents document which is dependent of the environment database, it is not contained in the
	/// environment collection of Active/Inactive. The document is 'read-only'.
	/// </summary>
	public abstract class EnvironmentDocument : HistoryDocument
	{
		/// <summary>
		/// Indicating if this document is saving.
		/// </summary>
		private bool _saving;

		/// <summary>
		/// Indicating if this document is loading.
		/// </summary>
		private bool _loading;

		/// <summary>
		/// Indicator.
		/// </summary>
		private bool _isLoadedWithErrors;

		/// <summary>
		/// Is this document closing?
		/// </summary>
		internal bool _isClosing = false;

		/// <summary>
		/// Is document active.
		/// </summary>
		private bool _isActive = false;

		/// <summary>
		/// Version of the client application which was used to create/"upgrade" this document.
		/// </summary>
		private string _version;

		/// <summary>
		/// Name of the file (name with extension)
		/// </summary>
		private string _filename;


		/// <summary>
		/// Flag indicationg if this document was loaded from read-only file
		/// </summary>
		private bool _originatedFromReadonlyFile;

		/// <summary>
		/// The version of the client install this document was created with
		/// </summary>
		public abstract Version CreationVersion { get; }

		/// <summary>
		/// Indication if document was loaded from read-only file
		/// </summary>
		public bool OriginatedFromReadonlyFile
		{
			get { return _originatedFromReadonlyFile; }
			set { _originatedFromReadonlyFile = value; }
		}

		/// <summary>
		/// If document was loaded with errors.
		/// </summary>
		public virtual bool IsLoadedWithErrors
		{
			get { return _isLoadedWithErrors; }
			set { _isLoadedWithErrors = value; }
		}

		/// <summary>
		/// Is the document saving.
		/// </summary>
		public virtual bool Saving
		{
			get { return _saving; }
			set { _saving = value; }
		}

		/// <summary>
		/// Is the document loading.
		/// </summary>
		public virtual bool Loading
		{
			get { return _loading; }
			set { _loading = value; }
		}

		private bool _canBeRemoved = true;

		public EnvironmentDocument(Host.Environment env, string did)
			: base(env, did)
		{
			// On a closing environment the document keeps neither a self parent nor a history
			// index.
			if (env.Closing || env.Closed)
				return;

			// A root document is its own parent.
			_parent = this;

			if (env.HistoryManager != null)
			{
				env.HistoryManager.CreateHistoryIndex(this);
			}
		}

		public EnvironmentDocument(Host.Environment env)
			:
			base (env)
		{
			if (env.Closing || env.Closed)
				return;

			_parent = this;

			if (env.HistoryManager != null)
			{
				env.HistoryManager.CreateHistoryIndex(this);
			}
		}

		/// <summary>
		/// FullPath of the document
		/// </summary>
		public string FullPath
		{
			get
			{
				// _filepath ends with a backslash, as set by SetFileName, so this is a plain
				// concatenation.
				return _filepath + _filename;
			}
		}

		/// <summary>
		/// Path where the document is saved, can be relative.
		/// </summary>
		private string _filepath = string.Empty;

		/// <summary>
		/// Name of the file to which this document should be saved.
		/// </summary>
		public string FileName
		{
			get { return _filename; }
			protected set { _filename = value; }
		}

		/// <summary>
		/// Is document read-only?
		/// </summary>
		public override bool ReadOnly
		{
			set
			{
				base.ReadOnly = value;
			}
		}

		/// <summary>
		/// Version document was created for/in
		/// </summary>
		public string Version
		{
			get { return _version; }
			set { _version = value; }
		}

		/// <summary>
		/// Is this document closing?
		/// </summary>
		public bool IsClosing
		{
			get { return _isClosing; }
		}

		/// <summary>
		/// Is the document active.
		/// </summary>
		public bool IsActive
		{
			get { return _isActive; }
		}

		/// <summary>
		/// Will this document be added to MRU on Query Shutdown?
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// IsEmpty reads and writes the same flag that the field name calls removable. It
				// starts true.
				return _canBeRemoved;
			}

			set
			{
				_canBeRemoved = value;
			}
		}

		/// <summary>
		/// Sets the filename a very specialized function, note that file cannot be converted to read-only upon set for...
		/// Also you cannot set a file to read-only through the normal ReadOnly property.
		/// </summary>
		/// <param name="fileName">Name of the filename, need to include the full path</param>
		/// <param name="originatedFromReadonlyFile">This file originated</param>
		public void SetFileName(string fileName, bool originatedFromReadonlyFile)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(fileName, "fileName");

			// "." anywhere in the name counts as an extension, including a dot in a folder name.
			if (fileName.IndexOf(".") < 0)
				throw new ArgumentException("Filename must have extension defined!");

			// A name without a backslash is placed in the user's Personal folder, for example
			// "a.prj" becomes that folder plus @"\a.prj".
			if (fileName.IndexOf(@"\") < 0)
				fileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\" + fileName;

			_originatedFromReadonlyFile = originatedFromReadonlyFile;

			// The path keeps its trailing backslash, so FullPath can simply append the name.
			_filepath = fileName.Substring(0, fileName.LastIndexOf("\\") + 1);
			_filename = Path.GetFileName(fileName);
			Title = Path.GetFileNameWithoutExtension(fileName);
		}

		/// <summary>
		/// Mark the file active
		/// </summary>
		public virtual void Activate()
		{
			_isActive = true;
			_hasContext = true;

			// The flag is set only for the duration of ActivateContext and is not reset if that
			// call throws.
			_isUpdatingContext = true;
			this.ActivateContext();
			_isUpdatingContext = false;
		}

		/// <summary>
		/// Mark file inactive.
		/// </summary>
		public virtual void Deactivate()
		{
			// Deactivating an inactive document does nothing; Activate has no such guard and
			// always runs ActivateContext again.
			if (_isActive == false)
				return;

			_isActive = false;

			this.DeactivateContext();
		}

		/// <summary>
		/// Dispose this instance
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
