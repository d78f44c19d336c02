using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// This message class used for reading the prism system objects. Prism system 
	/// object is any instance of the class which extends "BaseSerializationUnitText"
	/// </summary>
	[CommandSettings(Key)]
	public class ReadSystemObjectMessage : Message
	{
		/// <summary> Message Key </summary>
		public const string Key = "Repository.ReadSystemObject";
		string	_key;
		/// <summary>
		/// Default constructor
		/// </summary>
		public ReadSystemObjectMessage()
			: base(null)
		{}
		/// <summary>
		/// Hidden constructor
		/// </summary>
		ReadSystemObjectMessage(Messenger doc)
			: base(doc)
		{}
		/// <summary>
		/// Key associated with the object being read
		/// </summary>
		public string ObjectKey
		{
			get{return _key;}
		}
		/// <inheritdoc />
		protected override void SetData(params object[] args)
		{
			// Takes exactly one argument, the system object's key, which must be a non-null
			// string.
			if(args.Length != 1)
				throw new ArgumentException("Illegal Arguments");
			if(args[0] == null || (args[0] is string) == false)
				throw new ArgumentException("Invalid Key");
			_key = (string)args[0];
		}
		/// <inheritdoc />
		public override void ExecutionBody()
		{
			// Result always holds one element even if the repository returns null for an unknown
			// key.
			this.Result = new object[]{RepositoryDocument.GetInstance().GetPrismSystemFileContent(_key)};
		}
		/// <inheritdoc />
		public override object Clone()
		{
			// Only the document is copied; the key is reset and must be supplied again through
			// SetData.
			return new ReadSystemObjectMessage(Document); 	
		}
	}
}
