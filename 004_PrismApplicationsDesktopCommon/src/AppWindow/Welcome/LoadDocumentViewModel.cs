/*
 * Drives the welcome screen's document-loading panel and acts as the UI handler of the
 * open-document command. It turns progress reports into an ordered list of step items, plus an
 * overall progress value and message. Update maps each report's node type to a step and closes
 * earlier steps as later ones begin; EOF or ERROR appends a final completed item. Begin and End
 * bracket a load, toggling IsLoading and the environment's waiting state. The public open command
 * hides the welcome view and runs the open command directly. A separate validation routine works
 * out the environment type on a worker thread, runs the command with this object as handler, and
 * restores the welcome view state when the command ends or is canceled.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    using System;
    using System.IO;
    using System.Windows.Input;
    using LanveRel.InformationSharing.Commands;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Base.Online;
    using Prism.Runtime.Base.Tools;
    using Prism.Runtime.Common.Tools.ProgressReporting;
    using Prism.Dravovex.ViewModels;

    /// <summary>
    /// Inherits Environment, Filename and Command from the handler base. The open command calls
    /// Begin, Update and End on it while a document loads.
    /// </summary>
    public class LoadDocumentViewModel : OpenPrismDocumentCommand.UIHandlerBase
    {
        private string _documentOwner;
        /// <summary>
        /// Read through IsRestricted as well. Its setter raises change notifications for both
        /// properties, so bindings on either stay in step.
        /// </summary>
        private DocumentRight _documentRight;
        private int _progress;
        private bool _isVisible;
        private bool _isLoading;
        private bool _isValidating;
        private string _message;
        /// <summary>
        /// One field per load step. Each stays null until its Create method first adds it to Items,
        /// so a step that is never reported never appears in the list.
        /// </summary>
        private LoadItemViewModel _validationItem;
        private LoadItemViewModel _attributesItem;
        private LoadItemViewModel _metadataItem;
        private LoadItemViewModel _pagesItem;
        private LoadItemViewModel _cachingItem;
        private LoadItemViewModel _completedItem;
        /// <summary>
        /// Items are appended in the order their steps are first reported, which gives the visual
        /// order of the list.
        /// </summary>
        private BindableCollection<LoadItemViewModel> _items;
        private GenericCommand _openDocumentCommand;

        #region ctor

        public LoadDocumentViewModel(Prism.Runtime.AES.Host.Environment env, WelcomeViewModel parent)
            : base(env)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            this.ParentViewModel = parent;
        }

        #endregion

        #region Load items management

        /// <summary>
        /// Resets the step fields and swaps in a new collection so the next load starts with an
        /// empty list. Replacing the collection, rather than clearing it, notifies bindings through
        /// the Items setter.
        /// </summary>
        private void InitLoadItems()
        {
            this._validationItem = null;
            this._metadataItem = null;
            this._pagesItem = null;
            this._cachingItem = null;
            this._completedItem = null;
            this._attributesItem = null;

            this.Items = new BindableCollection<LoadItemViewModel>();
        }

        /// <summary>
        /// Idempotent: a null step (never reported) or an already completed step is left alone.
        /// This lets callers close every earlier step on each report without tracking which ones
        /// exist.
        /// </summary>
        private void UpdateItemOnCompletion(ref LoadItemViewModel item, bool isError)
        {
            if(item == null || item.IsCompleted)
            {
                return;
            }

            item.UpdateCompletedState(isError);
        }

        /// <summary>
        /// Unlike the other Create methods, this one marks the item completed right away, with its
        /// error flag taken from the first call. A second EOF or ERROR returns the existing item
        /// unchanged, so its error state cannot flip later.
        /// </summary>
        private LoadItemViewModel CreateCompletedItem(bool isError)
        {
            if(this._completedItem != null)
            {
                return this._completedItem;
            }

            this._completedItem = new LoadItemViewModel(this.ParentViewModel.Environment, this, WelcomeResources.OpenDocument_LoadingItem_Completed);
            this._completedItem.UpdateCompletedState(isError);
            this.Items.Add(this._completedItem);
            return this._completedItem;
        }

        /// <summary>
        /// Lazily creates the step once and appends it to Items. Repeated reports of the same type
        /// reuse it. The metadata, pages, caching and validation creators below follow the same
        /// pattern.
        /// </summary>
        private LoadItemViewModel CreateAttributesItem()
        {
            if(this._attributesItem != null)
            {
                return this._attributesItem;
            }

            this._attributesItem = new LoadItemViewModel(this.ParentViewModel.Environment, this,  WelcomeResources.OpenDocument_LoadingItem_Attributes);
            this.Items.Add(this._attributesItem);
            return this._attributesItem;
        }

        private LoadItemViewModel CreateCachingItem()
        {
            if(this._cachingItem != null)
            {
                return this._cachingItem;
            }

            this._cachingItem = new LoadItemViewModel(this.ParentViewModel.Environment, this, WelcomeResources.OpenDocument_LoadingItem_Caching);
            this.Items.Add(this._cachingItem);
            return this._cachingItem;
        }

        private LoadItemViewModel CreatePagesItem()
        {
            if(this._pagesItem != null)
            {
                return this._pagesItem;
            }

            this._pagesItem = new LoadItemViewModel(this.ParentViewModel.Environment, this, WelcomeResources.OpenDocument_LoadingItem_Pages);
            this.Items.Add(this._pagesItem);
            return this._pagesItem;
        }

        private LoadItemViewModel CreateMetadataItem()
        {
            if(this._metadataItem != null)
            {
                return this._metadataItem;
            }

            this._metadataItem = new LoadItemViewModel(this.ParentViewModel.Environment, this, WelcomeResources.OpenDocument_LoadingItem_Metadata);
            this.Items.Add(this._metadataItem);
            return this._metadataItem;
        }

        private LoadItemViewModel CreateValidationItem()
        {
            if(this._validationItem != null)
            {
                return this._validationItem;
            }

            this._validationItem = new LoadItemViewModel(this.ParentViewModel.Environment, this, WelcomeResources.OpenDocument_LoadingItem_Validating);
            this.Items.Add(this._validationItem);
            return this._validationItem;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Private setter; only InitLoadItems replaces the collection.
        /// </summary>
        public BindableCollection<LoadItemViewModel> Items
        {
            get
            {
                return this._items;
            }
            private set
            {
                if(ReferenceEquals(this._items, value))
                {
                    return;
                }

                this._items = value;
                this.RaisePropertyChanged("Items");
            }
        }

        /// <summary>
        /// Gets the owner of the opened document.
        /// This property is available only during document download.
        /// </summary>
        public string DocumentOwner
        {
            get
            {
                return this._documentOwner;
            }
            internal set
            {
                if(value == this._documentOwner)
                {
                    return;
                }

                this._documentOwner = value;
                this.RaisePropertyChangedSafe("DocumentOwner");
            }
        }

        /// <summary>
        /// Gets a boolean value, indicating if this view represents a restricted document.
        /// This property is available only during document download.
        /// </summary>
        public bool IsRestricted
        {
            get
            {
                // Restricted when the rights value shares any bit with the mask 0xFFE0. For
                // example, 0x0020 gives true and 0x001F gives false.
                return ((int)this._documentRight & 0xFFE0) != 0;
            }
        }
        /// <summary>
        /// Gets the rights on the opened document.
        /// This property is available only during document download.
        /// </summary>
        public DocumentRight DocumentRight
        {
            get
            {
                return this._documentRight;
            }
            internal set
            {
                if(value == this._documentRight)
                {
                    return;
                }

                this._documentRight = value;
                this.RaisePropertyChangedSafe("IsRestricted");
                this.RaisePropertyChangedSafe("DocumentRight");
            }
        }

        /// <summary>
        /// Gets a boolean value, indicating that a document is loading.
        /// This property changes only on Begin and End.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this._isLoading;
            }
            private set
            {
                if(this._isLoading == value)
                {
                    return;
                }
                this._isLoading = value;
                this.RaisePropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Gets a boolean value, indicating that a document is validating.
        /// </summary>
        public bool IsValidating
        {
            get
            {
                return this._isValidating;
            }
            private set
            {
                if(this._isValidating == value)
                {
                    return;
                }
                this._isValidating = value;
                this.RaisePropertyChanged("IsValidating");
            }
        }

        /// <summary>
        /// Gets or sets a boolean value, indicating that this view should be visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                if(this._isVisible == value)
                {
                    return;
                }
                this._isVisible = value;
                this.RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Gets a value indicating the overall loading progress.
        /// This property is valid only when IsLoading is true.
        /// </summary>
        public int Progress
        {
            get
            {
                return this._progress;
            }
            private set
            {
                if(this._progress == value)
                {
                    return;
                }
                this._progress = value;
                this.RaisePropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Gets the progress reporting message regarding the document loading or downloading.
        /// </summary>
        public string Message
        {
            get
            {
                return this._message;
            }
            private set
            {
                if(this._message == value)
                {
                    return;
                }
                this._message = value;
                this.RaisePropertyChanged("Message");
            }
        }

        public WelcomeViewModel ParentViewModel
        {
            get;
            private set;
        }

        #endregion

        #region UIHandler impl.

        /// <summary>
        /// Node types form a pipeline: ATTRIBUTES, DATASOURCE, PAGE, CACHE, then EOF or ERROR. Each
        /// branch closes every step before its own and then creates or reuses its own step. For
        /// example, a PAGE report after a DATASOURCE report marks the attributes and metadata items
        /// completed and adds the pages item.
        /// </summary>
        public override void Update(ProgressReport report)
        {
            // After the environment is closed, reports are ignored and the loading flag is
            // dropped.
            if(this.Environment == null || this.Environment.Closed)
            {
                this.IsLoading = false;
                return;
            }

            if(report.ProgressNode.Type == "ATTRIBUTES")
            {
                this.CreateAttributesItem().Message = string.Empty;
            }
            else if(report.ProgressNode.Type == "DATASOURCE")
            {
                this.UpdateItemOnCompletion(ref this._attributesItem, false);
                // The metadata step shows the model name of the data source currently being
                // processed.
                this.CreateMetadataItem().Message = report.ProgressNode.ModelName;
            }
            else if(report.ProgressNode.Type == "PAGE")
            {
                this.UpdateItemOnCompletion(ref this._attributesItem, false);
                this.UpdateItemOnCompletion(ref this._metadataItem, false);
                this.CreatePagesItem().Message = string.Empty;
            }
            else if(report.ProgressNode.Type == "WIDGET")
            {
                // Widget reports do not close any step. They only reuse the pages item to show the
                // name of the widget's parent node.
                this.CreatePagesItem().Message = report.ProgressNode.Parent.ModelName;
            }
            else if(report.ProgressNode.Type == "CACHE")
            {
                this.UpdateItemOnCompletion(ref this._attributesItem, false);
                this.UpdateItemOnCompletion(ref this._metadataItem, false);
                this.UpdateItemOnCompletion(ref this._pagesItem, false);
                this.CreateCachingItem().Message = string.Empty;
            }
            else if(report.ProgressNode.Type == "EOF")
            {
                this.UpdateItemOnCompletion(ref this._attributesItem, false);
                this.UpdateItemOnCompletion(ref this._metadataItem, false);
                this.UpdateItemOnCompletion(ref this._pagesItem, false);
                this.UpdateItemOnCompletion(ref this._cachingItem, false);
                this.CreateCompletedItem(false);
            }
            else if(report.ProgressNode.Type == "ERROR")
            {
                // On error, earlier steps are still closed as not failed; only the final completed
                // item carries the error flag.
                this.UpdateItemOnCompletion(ref this._attributesItem, false);
                this.UpdateItemOnCompletion(ref this._metadataItem, false);
                this.UpdateItemOnCompletion(ref this._pagesItem, false);
                this.UpdateItemOnCompletion(ref this._cachingItem, false);
                this.CreateCompletedItem(true);
            }

            // Applied for every report, including node types that match no branch, so progress and
            // message always reflect the latest report.
            this.Progress = report.Progress;
            this.Message = report.MSG;
        }

        /// <summary>
        /// Called when the open command starts using this handler.
        /// </summary>
        public override void Begin()
        {
			// do nothing if environment was disposed:
			if(this.Environment == null || this.Environment.Closed)
			{
				this.IsLoading = false;
				return;
			}

            // The command targets an environment other than the welcome screen's own. That
            // environment's welcome view is hidden, and the load is handed to a fresh instance of
            // the default handler's type. The new handler is bound to the same environment, file
            // name and command before its Begin runs, and this view is then hidden.
            if(this.Environment != this.ParentViewModel.Environment)
            {
                ((AppWindowBase)this.Environment.GetEnvironmentWindow()).IsWelcomeViewVisible = false;

                this.Command.UIHandler = (OpenPrismDocumentCommand.UIHandlerBase)Activator.CreateInstance(OpenPrismDocumentCommand.DefaultUIHandler.GetType());
                this.Command.UIHandler.AttachEnvironment(this.Environment, true);
                this.Command.UIHandler.Filename = this.Filename;
                this.Command.UIHandler.Command = this.Command;
                this.Command.UIHandler.Begin();

                this.IsVisible = false;
            }
            else
            {
				// Enters the waiting state only if no waiting handler is already installed.
				if(!this.Environment.WaitingHandler.Installed)
				{
					this.Environment.WaitingHandler.SetWaiting(true, true, false);
				}

                // IsLoading is set only on this branch. End therefore does nothing for loads that
                // were handed off or that found a closed environment.
                this.IsLoading = true;
            }
        }

        /// <summary>
        /// Called when loading finishes. A non-empty goodbye message is replayed through Update as
        /// an EOF report at progress 100, which closes the open steps and appends the completed
        /// item.
        /// </summary>
        public override void End(string goodbyeMessage)
        {
            // Guards against an End with no matching Begin, or after a handed-off load.
            if(!this.IsLoading)
            {
                return;
            }

            // do nothing if environment was disposed:
            if(this.Environment == null || this.Environment.Closed)
            {
                return;
            }

            if(!string.IsNullOrEmpty(goodbyeMessage))
            {
                this.Update(new ProgressReport(new ProgNode(string.Empty, string.Empty, "EOF", 0), goodbyeMessage, 100));
            }

			// Ends the waiting state that Begin set up for this environment.
			this.Environment.WaitingHandler.ReleaseWaiting();

            this.IsLoading = false;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region Public commands

        /// <summary>
        /// A command used to open a document from the welcome screen interface
        /// </summary>
        public System.Windows.Input.ICommand OpenDocumentCommand
        {
            get
            {
                if(this._openDocumentCommand == null)
                {
                    // Created lazily and cached. The can-execute predicate accepts only string
                    // arguments, which the body treats as the file name or URI to open.
                    this._openDocumentCommand = new GenericCommand(
                        (GenericArgReturnCallback<object, object>)this.OpenDocumentCommandBody,
                        delegate(object o)
                        {
                            return o is string;
                        }
                    );
                }
                return this._openDocumentCommand;
            }
        }

        private object OpenDocumentCommandBody_SELFCONSUMING(object args)
        {
            // Asserts that the hosting environment has no active document. If it does, the
            // environment must be emptied first; if that fails, the open is abandoned.
            if(!ErrorReporting.Assert(this.ParentViewModel.Environment.IntelliContext.ActiveEnvDocument == null, "LoadDocumentViewModel", "OpenDocumentCommandBody", "Hosting environment cannot have active environment document"))
            {
                if(!this.ParentViewModel.TryEmptyEnvironment())
                {
                    return null;
                }
            }

            // Resets the owner, rights and step list so that nothing from a previous document
            // shows during validation.
            this.DocumentOwner = string.Empty;
            this.DocumentRight = DocumentRight.FULL;
            this.InitLoadItems();
            this.Filename = args as string;

            PrismEnvironmentType targetEnvironmentType = this.ParentViewModel.Environment.Type;
            Uri documentUri = OpenPrismDocumentCommand.TryGetUri(this.Filename);
            // Non-file URIs skip local validation. They go straight to the open step with the
            // environment type of the welcome screen's environment.
            if(!documentUri.IsFile)
            {
                this.HandleDocumentValidated(targetEnvironmentType);
                return null;
            }

            // Local files show a validation step while the environment type, owner and rights are
            // read from the file.
            this.CreateValidationItem();
            this.IsValidating = true;
            this.Message = string.Format(WelcomeResources.Validating, Path.GetFileNameWithoutExtension(this.Filename));

            ThreadTools.Run(
                "LoadDocument.Validate",
                new Action(delegate
                {
                    string owner;
                    DocumentRight right;
                    // Runs on a worker thread through ThreadTools. The result overwrites the
                    // captured targetEnvironmentType, which the second delegate then reads.
                    targetEnvironmentType = ApplicationInstance.Instance.DetermineEnvType(this.Filename, false, out right, out owner);
                    this.DocumentOwner = owner;
                    this.DocumentRight = right;
                }),
                new Action(delegate
                {
                    // Runs after the worker delegate and passes on the environment type it
                    // determined.
                    this.HandleDocumentValidated(targetEnvironmentType);
                })
            );

            return null;
        }

        private object OpenDocumentCommandBody(object args)
        {
            // Same precondition as the validating routine: an active document must be cleared from
            // the hosting environment first, or the open stops.
            if(!ErrorReporting.Assert(this.ParentViewModel.Environment.IntelliContext.ActiveEnvDocument == null, "LoadDocumentViewModel", "OpenDocumentCommandBody", "Hosting environment cannot have active environment document"))
            {
                if(!this.ParentViewModel.TryEmptyEnvironment())
                {
                    return null;
                }
            }
            // Hides the welcome screen before opening. Here the open command runs without this
            // object as its UI handler and without local validation.
            this.ParentViewModel.HideCommand.Execute();

            this.Filename = args as string;

            OpenPrismDocumentCommand openCommand = OpenPrismDocumentCommand.GetCommand(this.Environment);
            openCommand.Uri = OpenPrismDocumentCommand.TryGetUri(this.Filename);
            openCommand.RequestedEnvironmentType = this.Environment.Type;
            // The environment type is fixed to this handler's environment type, and the command is
            // told not to work it out again.
            openCommand.IsDetermineEnvironmentType = false;
            openCommand.Execute();

            return null;
        }

        /// <summary>
        /// Closes the validation step and starts the actual open. An Unknown type marks the
        /// validation step as failed, but the open still runs with that type. A standalone welcome
        /// environment always forces the Standalone type, whatever the file reported.
        /// </summary>
        private void HandleDocumentValidated(PrismEnvironmentType targetEnvironmentType)
        {
            this.IsValidating = false;

            if(targetEnvironmentType == PrismEnvironmentType.Unknown)
            {
                this.UpdateItemOnCompletion(ref this._validationItem, true);
            }
            else
            {
                if(this.ParentViewModel.Environment.Type == PrismEnvironmentType.Standalone)
                {
                    targetEnvironmentType = PrismEnvironmentType.Standalone;
                }
                this.UpdateItemOnCompletion(ref this._validationItem, false);
            }

            // Locks the welcome view while the command runs.
            // HandleOpenPrismDocumentCommandExecutionEnded unlocks it on both the finished and the
            // canceled paths.
            this.ParentViewModel.EnvironmentWindow.IsWelcomeViewLocked = true;

            OpenPrismDocumentCommand openCommand = OpenPrismDocumentCommand.GetCommand(this.ParentViewModel.Environment);
            openCommand.Uri = OpenPrismDocumentCommand.TryGetUri(this.Filename);
            openCommand.RequestedEnvironmentType = targetEnvironmentType;
            openCommand.IsDetermineEnvironmentType = false;
            // Registers this object as the command's UI handler, so Begin, Update and End drive
            // this panel.
            openCommand.UIHandler = this;
            openCommand.ExecutionCanceled += this.HandleOpenPrismDocumentCommandExecutionEnded;
            openCommand.OnExecutionFinished += this.HandleOpenPrismDocumentCommandExecutionEnded;
            openCommand.Execute();
        }

        /// <summary>
        /// Shared handler for completion and cancellation. It first unsubscribes from both events
        /// so that a later run of the same command instance does not fire it again.
        /// </summary>
        private void HandleOpenPrismDocumentCommandExecutionEnded(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            OpenPrismDocumentCommand openCommand = (OpenPrismDocumentCommand)source;
            openCommand.ExecutionCanceled -= this.HandleOpenPrismDocumentCommandExecutionEnded;
            openCommand.OnExecutionFinished -= this.HandleOpenPrismDocumentCommandExecutionEnded;

            bool keepVisible = false;
            bool hideWelcome = true;

            this.ParentViewModel.EnvironmentWindow.IsWelcomeViewLocked = false;

            // No document opened. The panel stays visible when the document is restricted or the
            // download failed, so that state remains on screen; otherwise it is hidden. The
            // welcome screen stays up either way.
            if(openCommand.OpenedDocument == null)
            {
                keepVisible = this.IsRestricted || this.DownloadFailure;
                hideWelcome = false;
            }
            else if(ReferenceEquals(((Hierarchy)openCommand.OpenedDocument).GetEnvironment(), this.ParentViewModel.Environment))
            {
                // The document opened into the welcome screen's own environment, so the whole
                // welcome screen is hidden.
                hideWelcome = true;
                keepVisible = true;
            }
            else
            {
                // The document opened in another environment. The welcome screen stays, and only
                // this panel is hidden.
                hideWelcome = false;
                keepVisible = false;
            }

            if(hideWelcome)
            {
                this.ParentViewModel.HideCommand.Execute(null);
                return;
            }

            if(!keepVisible)
            {
                this.IsVisible = false;
            }
        }

        #endregion
    }
}
