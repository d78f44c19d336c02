/*
 * Declares a file-backed document with a settable file name, opening from a path, saving and a
 * dirty check.
 */
namespace Prism.Runtime.AES.Documents
{
	public interface IDocumentAsFile 
	{
		string FileName { get; set; }
		void Save();
		void Open(string fileName);
		bool IsDirty();
	}
}
