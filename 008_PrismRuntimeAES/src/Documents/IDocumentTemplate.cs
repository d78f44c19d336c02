/*
 * Declares a factory that creates documents and creates commands by key, generates titles, and
 * lists the document, view and command types it exposes.
 */
using System;
using Prism.Runtime.AES.Commands;

namespace Prism.Runtime.AES.Documents
{
	public interface IDocumentTemplate
	{		
		Commands.ICommand CreateCommand( string key );
		IDocument CreateDocument();
		String GenerateTitle();

        Type[] DocumentTypes { get; }
        Type[] ViewTypes { get; }
        Type[] CommandTypes { get; }

		CommandsCollection Commands { get; }
	}
}
