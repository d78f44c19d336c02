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
	public class ReadWrappedSystemObjectMessage : Message
	{
		/// <summary> Message Key </summary>
		public const string Key = "Repository.ReadWrappedSystemObject";
		object[]	_args;
		string		_key;
		/// <summary>
		/// Default constructor
		/// </summary>
		public ReadWrappedSystemObjectMessage()
			: base(null)
		{}
		/// <summary>
		/// Hidden constructor
		/// </summary>
		ReadWrappedSystemObjectMessage(Messenger doc)
			: base(doc)
		{}
		/// <summary>
		/// Key associated with the object being read
		/// </summary>
		public string ObjectKey
		{
			get{return _key;}
		}
		/// <summary>
		/// Serialization arguments
		/// </summary>
		public object[] Args
		{
			get{return _args;}
		}
		/// <inheritdoc />
		protected override void SetData(params object[] args)
		{
			// Expects exactly two items: the object key string and an object[] of arguments, which
			// may be null.
			if(args.Length != 2)
				throw new ArgumentException("Illegal arguments");
			if(args[0] == null || (args[0] is string) == false)
				throw new ArgumentException("Invalid Key");
			_key = (string)args[0];
			// A null second item leaves _args null; a non-null value that is not object[] throws
			// InvalidCastException.
			if(args[1] != null)
				_args = (object[])args[1];
		}
		/// <inheritdoc />
		public override void ExecutionBody()
		{
			object o = null;
			// TryGetInstance can return null, so without a repository the message completes with
			// no Result instead of failing.
			RepositoryDocument doc = RepositoryDocument.TryGetInstance();
			if(doc != null)
				o = doc.ReadWrappedSystemFileContent(_key, _args);
			// Result stays unset when nothing was read, so callers must handle a missing result.
			if(o != null)
				this.Result = new object[]{o};
		}
		/// <inheritdoc />
		public override object Clone()
		{
			// The clone carries only the document; key and args are not copied and must be set
			// again.
			return new ReadWrappedSystemObjectMessage(Document); 	
		}
	}
}
