using System;
using Sa=System.IO.Packaging;

using System.Reflection;

namespace Prism.Runtime.Common.Serialization.Compound
{
	/// <summary>
	/// Base object 
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class CBase
	{
		private CFolder _folder = null;
		private CompoundStorage _cStorage = null;
		
		/// <summary>
		/// Only code in this assembly can create these. The folder is fixed at creation, while
		/// CStorage can be reassigned internally.
		/// </summary>
		internal CBase(CFolder parent, CompoundStorage root)
		{
			_folder = parent;
			_cStorage = root;
		}

		/// <summary>
		/// Gets folder from which object was created.
		/// </summary>
		public CFolder Folder
		{
			get {return _folder;}
		}
		/// <summary>
		/// Object's parent StorageRoot
		/// </summary>
		public CompoundStorage CStorage
		{
			get {return _cStorage;}
			internal set { _cStorage = value;}
		}
	}
}
