/*
 * Extends a document into a context that can be activated and updated from any number of string
 * values. It keeps its own context commands, context documents and children, reports whether it is
 * active or updating, and raises changed, lost and gained events whose handlers follow the
 * matching document delegates.
 */
using System;

namespace Prism.Runtime.AES.Documents
{	
	public interface IContext : IDocument
	{		
		bool RestrictedContext { get; }
		bool IsUpdatingContext { get; }
		String[] NextContextedChildren { get; }
		bool SuspendContextNotifications { get; set; }
		Commands.CommandsCollection ContextCommands { get; }
		ContextCollection ContextDocuments { get; }

		bool IsActiveContext { get; }
		bool HasChildrenInContext { get; }

		Commands.ICommand CreateContextCommand(string key);

		void ActivateContext();

		void UpdateContext(params string[] values);
        void RemoveDocumentChildrenInContext();

		event DocumentChangedContext	OnContextChanged;
		event DocumentLostContext		OnContextLost;
		event DocumentGainedContext		OnContextGained;

	}
}
