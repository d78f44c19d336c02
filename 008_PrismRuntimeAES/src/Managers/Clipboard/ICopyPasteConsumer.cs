/*
 * Extends a document with clipboard support: Copy returns an object, Paste takes one, and
 * AllowCopy and AllowPaste flags accompany them.
 */
using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES.Managers.Clipboard
{
	public interface ICopyPasteConsumer : IDocument 
	{
		bool AllowPaste { get; }
		bool AllowCopy  { get; }

		void CutCopyData();
		object Copy();
		void Paste(object o);
	}
}
