/*
 * Declares a listener that registers documents and names its document types. Four of its handlers
 * match the context and update delegate signatures, and all six also appear with the same
 * signatures on IView.
 */
using System;
using Prism.Runtime.AES.Commands;

namespace Prism.Runtime.AES.Documents
{
	public interface IDocumentListener
	{
		void RegisterDocument(IDocument document);
		String[] DocumentType { get;}

		void OnDocumentChangedContext(IContext source, EventArgs e);
		void OnDocumentGainedContext(IContext source, EventArgs e);
		void OnDocumentLostContext(IContext source, EventArgs e);
		void OnDocumentUpdated(IDocument source, ICommand command, EventArgs e);
		void OnDocumentAttached(IDocument source);
		void OnDocumentDetached(IDocument source);
     }
}
