/*
 * Declares the signatures of the document events. The three context delegates pass only the
 * context, while the template and document update delegates also pass the command involved.
 */
using System;
using Prism.Runtime.AES.Commands;

namespace Prism.Runtime.AES.Documents
{
	public delegate void DocumentChangedContext(IContext source, EventArgs e);
	public delegate void DocumentGainedContext(IContext source, EventArgs e);
	public delegate void DocumentLostContext(IContext source, EventArgs e);
	public delegate void DocumentTamplateUpdatedDelegate(IDocumentTemplate source, ICommand command, EventArgs e);
	public delegate void DocumentUpdatedDelegate(IDocument source, ICommand command, EventArgs e);
}
