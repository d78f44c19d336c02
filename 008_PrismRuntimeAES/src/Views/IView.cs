/*
 * Declares the view contract: a view with an identifier and a title that can be frozen, activated,
 * disposed and recolored. It receives document context, update, attach and detach notifications
 * and command completion. Its four handlers with delegate counterparts match those delegates, so
 * they can subscribe to the document events directly.
 */
using System;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.Views
{
	public delegate void ViewActivatedDelegate(IView source, EventArgs e);

	public interface IView : IHierarchy
    {
        string VID { get; }

		string Title { get; set; }
		bool Freezed { get;set; }
		void OnDocumentChangedContext(IContext source, EventArgs e);
		void OnDocumentGainedContext(IContext source, EventArgs e);
		void OnDocumentLostContext(IContext source, EventArgs e);
		void OnDocumentUpdated(IDocument source, ICommand command, EventArgs e);
		void OnDocumentAttached(IDocument source);
		void OnDocumentDetached(IDocument source);

		void OnCommandExecutionFinished(ICommand source, CommandEventArgs e);

		void Activate();		
		void Dispose();
        
        void RefreshColorScheme();
    }
}
