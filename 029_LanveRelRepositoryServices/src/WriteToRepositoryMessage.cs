using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers.EnvSettings;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// This message class is used for writing objects into the repository
	/// </summary>
	[CommandSettings(Key)]
	public class WriteToRepositoryMessage : Message
	{
		/// <summary> Message Key </summary>
		public const string Key = "Repository.WriteToRepository";

		/// <summary>
		/// Folder may remain null; caption, object and key are always set by SetData.
		/// </summary>
		string	_folder, _caption, _key;
		object	_object;
		RepositoryTypes _repositoryType;
		/// <summary>
		/// Default constructor
		/// </summary>
		public WriteToRepositoryMessage()
			: base(null)
		{}
		/// <summary>
		/// Hidden constructor
		/// </summary>
		WriteToRepositoryMessage(Messenger doc)
			: base(doc)
		{}
		/// <summary>
		/// Type of repository object to write.
		/// </summary>
		public RepositoryTypes RepositoryType
		{
			get{return _repositoryType;}
		}
		/// <summary>
		/// Caption of the file being written. File name stored in 
		/// the repository is private of the "Caption"
		/// </summary>
		public string Caption
		{
			get{return _caption;}
		}
		/// <summary>
		/// Object being written
		/// </summary>
		public object Object
		{
			get{return _object;}
		}
		/// <summary>
		/// File folder
		/// </summary>
		public string Folder
		{
			get{return _folder;}
		}
		/// <summary>
		/// Key associated with the object being written
		/// </summary>
		public string ObjectKey
		{
			get{return _key;}
		}
		/// <inheritdoc />
		protected override void SetData(params object[] args)
		{
			// Order is folder, caption, object, key, then optional repository type; a fifth item
			// is converted to int.
			if(args.Length < 4)
				throw new ArgumentException("Illegal agruments!");
			// Caption must be a non-empty string since it names the stored file.
			if(args[1] == null || (args[1] is string) == false || ((string)args[1]).Equals(string.Empty))
				throw new ArgumentException("Invalid file caption");
			if(args[2] == null)
				throw new NullReferenceException("Non null object to write");
			if(args[3] == null || (args[3] is string) == false)
				throw new ArgumentException("Invalid Key");
			// A non-null folder that is not a string throws InvalidCastException on this cast.
			if(args[0] != null)
				_folder = (string)args[0];
			_caption		= (string)args[1];
			_object			= args[2];
			_key			= (string)args[3];
			// With four arguments _repositoryType keeps its default value from field
			// initialization.
			if(args.Length > 4)
				_repositoryType	= (RepositoryTypes)Convert.ToInt32(args[4]);
		}
		/// <inheritdoc />
		public override void ExecutionBody()
		{
			// GetInstance is used, unlike the read-wrapped message, so writing requires a live
			// repository.
			RepositoryDocument doc = RepositoryDocument.GetInstance();
			doc.WriteToRepository(_repositoryType, _folder, _key, _caption, _object);
		}
		/// <inheritdoc />
		public override object Clone()
		{
			// The clone starts empty; all fields come from a later SetData call.
			return new WriteToRepositoryMessage(Document); 	
		}
	}
}
