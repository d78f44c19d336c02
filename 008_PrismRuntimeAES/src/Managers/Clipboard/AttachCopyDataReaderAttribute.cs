/*
 * Attaches one copy data reader type, given by name or Type, to a class; each constructor only
 * forwards to the base.
 */
namespace Prism.Runtime.AES.Managers.Clipboard {
	using System;


	[AttributeUsage(AttributeTargets.Class,AllowMultiple = false)]
	public class AttachCopyDataReaderAttribute : AttachReaderAttribute {
		public AttachCopyDataReaderAttribute(string type) : base(type) { }
		public AttachCopyDataReaderAttribute(Type type) : base(type) { }
	}
}
