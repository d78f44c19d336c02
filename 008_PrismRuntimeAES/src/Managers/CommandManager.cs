/*
 * Keeps one command handler per name, files each new handler into a context, document or template
 * list by its type, and rebinds each handler's Command to whatever command the environment
 * currently offers. RefreshCommandHandlers first detaches the context handlers. It then walks the
 * active document's context tree through UpdateHandlersDownwards and, unless a restricted context
 * turns up, attaches document template commands and asks the environment and application to
 * refresh. BeginUpdate and EndUpdate bracket a batch during which refreshes and events are
 * dropped, and EndUpdate runs a single refresh. The refresh and notification methods return early
 * once the environment is null, closed or closing, which includes every call after Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using System.Windows.Threading;

namespace Prism.Runtime.AES.Managers
{
    /// <summary>
	/// Class to manage command handlers. All command handlers are owned by
    /// this class and attached to the proper documents as required using the 
    /// CommandHandler.Command
	/// </summary>
    public class
        CommandManager :
        IDisposable
    {
        #region Member variables
        const string RESOURCE_MAP = "RESOURCE_MAP";
        const string COMMAND_TOOL_TIP = "TOOLTIP";
        const string COMMAND_SUPPORT_UNDO = "SUPPORTUNDO";
        const string COMMAND_CAPTION = "CAPTION";
        const string COMMAND_HOSTTYPE = "HOSTTYPE";
        const string COMMAND_HOSTNAME = "HOSTNAME";
        const string COMMAND_TYPE = "TYPE";
        const string COMMAND_BITMAP = "BITMAP";

        /// <summary>
        /// Environment whose Closed and Closing flags gate each refresh and event; Dispose sets it
        /// to null, so those methods then return immediately.
        /// </summary>
        Prism.Runtime.AES.Host.Environment              _env;
        /// <summary>
        /// Every handler in creation order; these are the same objects stored as values in
        /// _availableHandlersTable.
        /// </summary>
        List<Prism.Runtime.AES.Commands.CommandHandler> _list;
        /// <summary>
        /// Handlers whose Command is reset to null at the start of each RefreshCommandHandlers, so
        /// a context command not found in the active tree stays unbound.
        /// </summary>
        ArrayList                                       _contextList;
        ArrayList                                       _documentList;
        ArrayList                                       _templateList;
        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate; while true, refreshes and events are
        /// skipped rather than queued.
        /// </summary>
        bool                                            _updating = false;
        bool                                            _allHandlersDisabled = false;
        bool                                            _undoRedoDisabled = false;
        /// <summary>
        /// Name-to-handler map; the Hashtable indexer returns null for an absent key, which the
        /// lookups below treat as "no handler".
        /// </summary>
        Hashtable                                       _availableHandlersTable;
        #endregion

        #region Events
        /// <summary>
        /// Occurs when [refresh all commands].
        /// </summary>
        public event EventHandler    RefreshAllCommands               = null;
        /// <summary>
        /// Occurs when [refresh command].
        /// </summary>
        public event CommandDelegate RefreshCommand                   = null;
        /// <summary>
        /// Occurs when [refresh undo redo].
        /// </summary>
        public event EventHandler    RefreshUndoRedo                  = null;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandManager"/> class.
        /// </summary>
        /// <param name="env">The env.</param>
        internal CommandManager(Prism.Runtime.AES.Host.Environment env)
        {
            _env                 = env;
            _list                = new List<Prism.Runtime.AES.Commands.CommandHandler>();
            _contextList         = new ArrayList();
            _documentList        = new ArrayList();
            _templateList        = new ArrayList();
            _availableHandlersTable = new Hashtable();
        }
	
        /// <summary>
        /// Gets or sets a value indicating whether [all handlers disabled].
        /// </summary>
        /// <value><c>true</c> if [all handlers disabled]; otherwise, <c>false</c>.</value>
        public bool AllHandlersDisabled
        {
            get { return _allHandlersDisabled; }
            set
            {
                // Raises RefreshAllCommands even when the value is unchanged, subject to the
                // update and environment guards in OnRefreshAllCommands.
                _allHandlersDisabled = value;
                OnRefreshAllCommands();
            }
        }
	
        /// <summary>
        /// Gets or sets a value indicating whether [undo redo disabled].
        /// </summary>
        /// <value><c>true</c> if [undo redo disabled]; otherwise, <c>false</c>.</value>
        public bool UndoRedoDisabled
        {
            get { return _undoRedoDisabled; }
            set
            {
                // Notifies only RefreshUndoRedo subscribers; if set during an update the
                // notification is lost, because EndUpdate does not raise this event.
                _undoRedoDisabled = value;
                OnRefreshUndoRedo();
            }
        }
	
        /// <summary>
        /// Gets a value indicating whether this <see cref="CommandManager"/> is updating.
        /// </summary>
        /// <value><c>true</c> if updating; otherwise, <c>false</c>.</value>
        public bool Updating
        {
            get { return _updating; }
        }

        /// <summary>
        /// Gets the command handlers.
        /// </summary>
        /// <value>The command handlers.</value>
		public List<Prism.Runtime.AES.Commands.CommandHandler> CommandHandlers
		{
			// Returns the internal list itself, so handlers added through it bypass the name table
			// and the type lists.
			get { return _list; }
		}
		
        /// <summary>
        /// Creates the command handler.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public CommandHandler CreateCommandHandler ( string name, 
                                                     CommandHandlerType type 
                                                   )
        {
            // The first call for a name decides the handler's list. For example, creating "Save"
            // as Document and later as Context returns the same handler, which stays only in the
            // document list.
            if ( _availableHandlersTable[ name ] == null )
            {
                // A handler made from a name alone has no command until a refresh binds one.
                Prism.Runtime.AES.Commands.CommandHandler handler = new Prism.Runtime.AES.Commands.CommandHandler( name );
                            
                _availableHandlersTable.Add ( name, handler );
                _list.Add                  ( handler );
            
                // A type outside these three is still registered by name and in _list, but joins
                // no type list.
                switch ( type )
                {
                    case CommandHandlerType.Context :
			            _contextList.Add ( handler );
                        break;
                    case CommandHandlerType.Document :
			            _documentList.Add ( handler );
                        break;
                    case CommandHandlerType.Template :
			            _templateList.Add ( handler );
                        break;
                    default:
                        break;
                }
                return handler;
            }
            return ( CommandHandler ) _availableHandlersTable[ name ] ;
        }

        /// <summary>
        /// Creates the command handler.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public CommandHandler CreateCommandHandler
        (
          Commands.ICommand        command,
          CommandHandlerType        type
        )
        {
            // Lookup is by command.Name; when a handler exists, it is returned unchanged and the
            // passed command is not attached to it.
            if ( _availableHandlersTable[ command.Name ] != null )
            {
                return ( CommandHandler ) _availableHandlersTable[ command.Name ] ;
            }

            // Unlike the name overload, this handler starts with the command already attached.
            CommandHandler handler = new CommandHandler ( command );
            
            _availableHandlersTable.Add ( command.Name, handler );
            _list.Add ( handler  );
            
            switch ( type )
            {
                case CommandHandlerType.Context :
			        _contextList.Add ( handler );
                    break;
                case CommandHandlerType.Document :
			        _documentList.Add ( handler );
                    break;
                case CommandHandlerType.Template :
			        _templateList.Add ( handler );
                    break;
            }

            return handler;
        }
	
        /// <summary>
        /// Disposes this instance.
        /// </summary>
		public void Dispose()
        {
            // After this the collections are null, so CreateCommandHandler, FindCommandHandler and
            // PrintOutCommandHandlers must not be called on a disposed manager.
            _list.Clear();
            _list = null;

            _contextList.Clear();
            _contextList = null;
        
            _documentList.Clear();
            _documentList = null;

            _templateList.Clear();
            _templateList = null;

            _availableHandlersTable.Clear();
            _availableHandlersTable = null;

            _env = null;
		}
	
        	
        /// <summary>
        /// Begins the update.
        /// </summary>
        public void BeginUpdate()
        {
            // No nesting count is kept. Begin, Begin, End leaves _updating false and refreshes at
            // once, so inner and outer batches share one flag.
            _updating = true;
        }
	

        /// <summary>
        /// Ends the update.
        /// </summary>
        public void EndUpdate()
        {
            // EndUpdate without a matching BeginUpdate does nothing, so no refresh is triggered.
            if ( _updating == false )
            {
                return;
            }

            _updating = false;

            // Because events raised during the batch were dropped, this one refresh brings all
            // handlers and subscribers up to date.
            RefreshCommandHandlers();
        }
	
        /// <summary>
        /// Updates the document template handlers.
        /// </summary>
        void UpdateDocumentTemplateHandlers()
        {
            // Binds template commands only to handlers that already exist; no handler is created
            // for an unknown name. Templates are visited in order, so for a name shared by two
            // templates the later one's command is the one left attached.
            if ( _env == null || _env.Closed || _env.Closing )
            {
                return;
            }

            for ( int i = 0; i < _env.RDT.DocTemplates.Count; i++ )
            {
                for ( int j = 0; j < _env.RDT.DocTemplates[ i ].Commands.Count; j++ )
                {
                    Commands.ICommand command = _env.RDT.DocTemplates[ i ].Commands[ j ];
                    CommandHandler handler    = _availableHandlersTable[ command.Name ] as CommandHandler;

                    if ( handler == null )
                    {
                        continue;
                    }
                    handler.Command = command;
                }
            }
        }

        /// <summary>
        /// Updates the downwards.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        internal bool UpdateHandlersDownwards ( IContext document )
        {
            // Returns true when this context or any descendant is restricted. It first detaches
            // this context's handlers, then recurses into child contexts, and reattaches its own
            // commands only if no child was restricted. Because the parent attaches after its
            // children, the parent's command wins for a name both define. This context's own
            // RestrictedContext does not stop it attaching; it only reaches the caller through the
            // return value.
            if ( _updating == true )
            {
                return false;
            }

            if ( document == null )
            {
                return false;
            }

            if ( _env == null || _env.Closed || _env.Closing )
            {
                return false;
            }

            bool restrictedContext = false;

            // Any exception is swallowed, which can leave some handlers detached. The result then
            // reflects only the children visited before the failure plus this context's flag.
            try
            {
                CommandHandler  handler = null;
                // The count is read once and used for both the detach loop and the attach loop.
                int commandCount        = document.ContextCommands.Count;
		
                for ( int k = 0; k < commandCount; k ++ )
                {
                    handler =  _availableHandlersTable 
                                [ document.ContextCommands[ k ].Name 
                                ] as CommandHandler;

                    if ( handler != null )
                    {
                        handler.Command = null;
                    }
                }

                for ( int j = 0; j < document.ContextDocuments.Count; j ++ )
                {
                    // The non-short-circuit |= still visits every child after one reports
                    // restriction. A restricted child keeps this context and all its ancestors
                    // from attaching their commands.
                    restrictedContext |= UpdateHandlersDownwards
                                            ( document.ContextDocuments[ j ]
                                            );
                }

                if ( restrictedContext == false )
                {
                    for ( int i = 0; i < commandCount; i ++ )
                    {
                        handler = _availableHandlersTable 
                                    [ document.ContextCommands[ i ].Name
                                    ] as CommandHandler;
                        if ( handler != null )
                        {
                            handler.Command = document.ContextCommands[ i ];
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }

            return ( restrictedContext | document.RestrictedContext );
        }
        
        /// <summary>
        /// Clears the downwards.
        /// </summary>
        /// <param name="document">The document.</param>
        internal void ClearHandlersDownwards ( IContext document )
        {
            // Detaches the handlers of this context and all its descendants. It does not check
            // document for null, so the context and every child must be non-null.
            if ( _updating == true )
            {
                return;
            }

            if ( _env == null || _env.Closed || _env.Closing )
            {
                return;
            }

            CommandHandler handler = null;
            
            for ( int j = 0; j < document.ContextCommands.Count; j ++ )
            {
                 handler =  _availableHandlersTable 
                                [ document.ContextCommands[ j ].Name ] 
                            as CommandHandler;

                if ( handler != null )
                {
                    handler.Command = null;
                }
            }

            for ( int i = 0; i < document.ContextDocuments.Count; i ++ )
            { 
                ClearHandlersDownwards ( document.ContextDocuments[ i ] );
            }

            // Runs once per visited context, so a parent with two children raises
            // RefreshAllCommands three times unless a guard suppresses it.
            OnRefreshAllCommands();
        }

        /// <summary>
        /// Refreshes the command handlers.
        /// </summary>
        public void RefreshCommandHandlers()
        {
             if ( _updating == true )
            {
                return;
            }

            if ( _env == null || _env.Closed || _env.Closing )
            {
                return;
            }

            // Clear all context handlers
		
            for ( int i = 0; i < _contextList.Count; i ++ )
            {
                ( ( CommandHandler ) _contextList[ i ] ).Command = null;
            }

            // If there is no active document, this returns false, so the template commands still
            // get attached.
            bool restrictedContext = UpdateHandlersDownwards
                                        ( _env.IntelliContext.ActiveEnvDocument );

            // Finally attach template document

            if ( restrictedContext == false )
            {
                // This runs after the context pass, so a template command replaces a context
                // binding that has the same name.
                UpdateDocumentTemplateHandlers();
            
                _env.RefreshCommandHandlers();
                ApplicationInstance.Instance.RefreshCommandHandlers ( _env );
            }

            // Raised even when a restricted context skipped the template and environment refresh,
            // so subscribers still see the detached state.
            OnRefreshAllCommands();
        }
	
        /// <summary>
        /// Commands the refreshed.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        public void CommandRefreshed ( Prism.Runtime.AES.Commands.ICommand cmd )
        {
            // Forwards a single command change to RefreshCommand subscribers; during an update it
            // is dropped, and EndUpdate's full refresh covers it instead.
            if ( _updating == true )
            {
                return;
            }

            if ( _env == null || _env.Closed || _env.Closing )
            {
                return;
            }
            
            if ( RefreshCommand != null )
            { 
                RefreshCommand ( cmd );
            }
        }
		
        /// <summary>
        /// Prints the out command handlers.
        /// </summary>
        public void PrintOutCommandHandlers()
        {
            
            // Writes one console line per handler in creation order. It is not gated by the update
            // flag or the environment state.
            for ( int i = 0; i < _list.Count; i ++ )
            {
                CommandHandler command      = _list[ i ];
                
                if ( command.Command == null )
                {
                    System.Console.WriteLine ( "Handler: " + 
                            command.Key + " contains no attached document" ); 
                }
                else
                {
                    // Only commands implementing IDocCommand carry a document, whose title is
                    // printed; any other bound command gets the "does not contain document" line.
                    if ( command.Command is IDocCommand )
                    {
                        IDocCommand cmd = ( IDocCommand ) command.Command;
                        System.Console.WriteLine ( "Handler: " + 
                            command.Key + " contains the doc: " + 
                            cmd.Document.Title );
                    }
                    else
                    {
                        System.Console.WriteLine ( "Handler: " + 
                                command.Key + " does not contain document" );
                    }
                }
            }
        }
		
        /// <summary>
        /// Finds the command handler.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public CommandHandler FindCommandHandler ( string key )
        {
            // Returns null both for an unknown key and for a stored value that is not a
            // CommandHandler.
            return _availableHandlersTable[ key ] as CommandHandler;
        }
				
        /// <summary>
        /// Called when [refresh all commands].
        /// </summary>
        void OnRefreshAllCommands()
        {
            // The event is dropped, not deferred, while updating; EndUpdate makes up for it
            // because RefreshCommandHandlers ends by calling this method.
            if ( _updating == true )
            {
                return;
            }

            if ( _env == null || _env.Closed || _env.Closing )
            {
                return;
            }
            
            if ( RefreshAllCommands != null )
            { 
                RefreshAllCommands ( this, EventArgs.Empty ); 
            }
        }
		
        /// <summary>
        /// Called when [refresh undo redo].
        /// </summary>
        internal void OnRefreshUndoRedo()
        {
            // Uses the same guards as OnRefreshAllCommands; unlike that event, nothing raises this
            // one again after an update ends.
            if ( _updating == true )
            {
                return;
            }
            
            if ( _env == null || _env.Closed || _env.Closing )
            {
                return;
            }
            
            if ( RefreshUndoRedo != null )
            { 
                RefreshUndoRedo ( this, EventArgs.Empty ); 
            }
        }
    }
}
