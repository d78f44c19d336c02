/*
 * Declares the core document contract: a node in a parent, root and children tree with an
 * identifier, name, title, dirty and read-only flags, and its own command collection. Views
 * register and unregister with it. Hooks for before execution, processing, finish and exceptions
 * let it take part in command execution. It also raises OnDocumentUpdated, and property-change
 * events through INotifyPropertyChanged.
 */
using System;
using System.ComponentModel;

namespace Prism.Runtime.AES.Documents
{	
	public interface IDocument : Host.IHierarchy, Serialization.IDocumentSerialize, INotifyPropertyChanged
	{
        bool IsInitializing { get; }
        bool IsInRemoveProcess { get; set; }
		long LastModified { get; set; }
		bool Disposed { get; }
		bool IsDirty { get; set;}

        string DID { get; }
        string Name { get; set; }
        string Title { get; set;}
		bool ReadOnly { get; set;}
        
        Commands.CommandsCollection Commands { get; }
		
		IDocument			Parent			{ get; }
		IDocument			Root			{ get; }
		DocumentsCollection	Children		{ get; }
		                    
		void				Delete();
        bool                HandleCommandException(Commands.ICommand cmd, Exception e);
        void                SetParent(ContextDocument parent);

		Commands.ICommand CreateCommand(string key);

		void RegisterView(Views.IView view);
		void UnRegisterView(Views.IView view);
		void UnregisterAllViews();

		void OnProcessCommand(Commands.ICommand command, CommandEventArgs e);
		void OnCommandExecutionFinished(Commands.ICommand source, CommandEventArgs e);
		void OnCommandBeforeExecution(Commands.ICommand source, CommandBeforeExecutionArgs e);
		
		void Dispose();

		event DocumentUpdatedDelegate OnDocumentUpdated;
	}   
}
