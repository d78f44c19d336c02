/*
 * Backs the welcome screen's open-documents area. It lists recent documents from the recent-items
 * service. It also exposes a load command that closes any active document, gets a file name from
 * the argument or a file dialog, then shows the owned LoadDocumentViewModel and runs its open
 * command. The load view model is created once, with the same environment and parent, so one
 * instance serves every load from this screen.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Permissions;
    using System.Windows.Input;
    using System.Windows.Forms;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Branding;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Common.Resources.Branding;
    using Prism.Dravovex.ViewModels;
    using LanveRel.InformationSharing.Commands;
	using Prism.Runtime.AES.Commands;

    public class OpenDocumentsViewModel : ViewModelBase<Prism.Runtime.AES.Host.Environment>
    {
        private LoadDocumentViewModel _loadDocumentViewModel;
        private GenericCommand _loadDocumentCommand;

        #region ctor

        public OpenDocumentsViewModel(Prism.Runtime.AES.Host.Environment env, WelcomeViewModel parent)
            : base(env)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            this.Parent = parent;
            this._loadDocumentViewModel = new LoadDocumentViewModel(env, parent);
        }

        #endregion

        #region Properties

        public LoadDocumentViewModel LoadDocumentViewModel
        {
            get
            {
                return this._loadDocumentViewModel;
            }
        }

        public WelcomeViewModel Parent
        {
            get;
            private set;
        }

        #endregion

        #region Public interface

        public bool HasRecentDocuments
        {
            get
            {
                // Queries the recent-items service again on every read.
                return this.RecentDocuments.Count() > 0;
            }
        }

        /// <summary>
        /// Gets an enumeration of recent documents.
        /// </summary>
        public IEnumerable<RecentService.Recent> RecentDocuments
        {
            get
            {
                // Read on each access rather than cached, so the list reflects the service's
                // current items.
                return RecentService.GetItems("psms");
            }
        }

        #endregion

        #region Load Document command

        public System.Windows.Input.ICommand LoadDocumentCommand
        {
            get
            {
                if(this._loadDocumentCommand == null)
                {
                    this._loadDocumentCommand = new GenericCommand(
                        delegate(object o)
                        {
                            // An active document is closed first. If the close is aborted, for
                            // example because the user cancels, nothing is loaded.
                            if(this.Environment.IntelliContext.ActiveEnvDocument != null)
                            {
                                ClosePrismDocumentCommand closeCmd = (ClosePrismDocumentCommand)((Prism.Runtime.AES.Documents.ContextDocument)this.Environment.IntelliContext.ActiveEnvDocument).CreateContextCommand("ClosePrismDocument");
                                closeCmd.Execute();
                                if(closeCmd.ExecutionAborted)
                                {
                                    return null;
                                }
                            }

                            // A string argument is used directly as the file name. Any other
                            // argument, including null, opens the file dialog instead.
                            string fileName = o as string;
                            if(fileName == null)
                            {
                                fileName = this.RequestFileName();
                            }

                            // A canceled dialog yields an empty name, which ends the command
                            // without showing the load panel.
                            if(string.IsNullOrEmpty(fileName))
                            {
                                return null;
                            }

                            // Made visible before the open starts, so progress appears from the
                            // first report.
                            this.LoadDocumentViewModel.IsVisible = true;
                            this.LoadDocumentViewModel.OpenDocumentCommand.Execute(fileName);

                            return null;
                        }
                    );
                }
                return this._loadDocumentCommand;
            }
        }

        /// <summary>
        /// Shows a single-file open dialog restricted to existing files with the branded document
        /// extension, owned by the environment's window.
        /// </summary>
        private string RequestFileName()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = BrandStringFormatter.Convert("{0} Documents (*.{1})|*.{1}", Brand.Brand_bistudio, "psm");
            ofd.CheckPathExists = true;
            ofd.CheckFileExists = true;
            ofd.AddExtension = true;
            ofd.RestoreDirectory = true;
            ofd.Multiselect = false;

            // The dialog result is not checked. A cancel leaves FileName empty, which the caller
            // treats as no file.
            ofd.ShowDialog((IWin32Window)this.Environment.GetEnvironmentWindow());
            ofd.Dispose();
            return ofd.FileName;
        }

        #endregion
    }
}
