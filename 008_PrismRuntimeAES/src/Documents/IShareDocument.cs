/*
 * Extends a document with a read-only shared flag and a settable shared identifier.
 */
namespace Prism.Runtime.AES.Documents
{
	public interface IShareDocument : IDocument
	{
		bool IsShared { get; }
		string SharedId { get; set; }
	}
}
