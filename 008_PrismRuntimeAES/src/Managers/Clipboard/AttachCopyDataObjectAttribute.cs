/*
 * Attaches one copy data object type, given by name or Type, to a class; AllowMultiple=false
 * permits it only once.
 */
namespace Prism.Runtime.AES.Managers.Clipboard {
	using System;

	[AttributeUsage(AttributeTargets.Class,AllowMultiple = false)]
	public class AttachCopyDataObjectAttribute : AttachAttribute {
		public AttachCopyDataObjectAttribute(string type) : base(type) { }
		public AttachCopyDataObjectAttribute(Type type) : base(type) { }
	}

}
