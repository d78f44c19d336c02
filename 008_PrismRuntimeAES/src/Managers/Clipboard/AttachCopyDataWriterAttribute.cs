/*
 * Attaches one copy data writer type, given by name or Type, to a class; each constructor only
 * forwards to the base.
 */
namespace Prism.Runtime.AES.Managers.Clipboard {
	using System;


	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class AttachCopyDataWriterAttribute : AttachWriterAttribute {
		public AttachCopyDataWriterAttribute(string type) : base(type) { }
		public AttachCopyDataWriterAttribute(Type type) : base(type) { }
	}
}
