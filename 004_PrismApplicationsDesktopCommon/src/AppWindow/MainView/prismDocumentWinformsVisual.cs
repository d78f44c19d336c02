/*
 * Connects a PrismDocument to the MainView of its environment window. Activation hands the
 * document to the view, and deactivation clears it. After each command, it updates the view to
 * match: it moves, adds, removes or renames page tabs, applies read-only, margin, page-break and
 * print settings, or opens the publish window. It loads and saves no XML of its own, and its
 * view-dependent methods return early when no MainView was found.
 */
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Service.Migration;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Applications.Desktop.Common.Views.Publish;
using Prism.Applications.Desktop.Common.ViewModels.Publish;
using System.Windows;
using System.Linq;

namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
    /// <summary>
    /// Represents a viewhost-document.
    /// </summary>
    public class PrismDocumentWinformsVisual : IPrismDocumentVisual
    {
        /// <summary>
        /// Null when the environment window is neither an AppWindowBase whose View is a MainView
        /// nor a PrismDocumentControl.
        /// </summary>
        MainView _view;
        LanveRel.InformationSharing.Documents.PrismDocument _doc;

        // **** Constructors

        public PrismDocumentWinformsVisual(LanveRel.InformationSharing.Documents.PrismDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(doc, "doc");

            _doc = doc;

            if (_doc.GetEnvironment().GetEnvironmentWindow() is Prism.Applications.Desktop.Common.AppWindow.AppWindowBase)
                _view = ((_doc.GetEnvironment().GetEnvironmentWindow() as Prism.Applications.Desktop.Common.AppWindow.AppWindowBase).View as MainView);
            else if (_doc.GetEnvironment().GetEnvironmentWindow() is PrismDocumentControl)
                _view = (_doc.GetEnvironment().GetEnvironmentWindow() as PrismDocumentControl).View;

        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="root">Ignored.</param>
        public void LoadXml(System.Xml.Linq.XElement root)
        {
        }

        public System.Xml.Linq.XElement GetXml()
        {

            // Returns null, so this visual contributes no XML.
            return null;
        }

        // **** Properties

        public LanveRel.InformationSharing.Documents.PrismDocument Document
        {
            get
            {
                return _doc;
            }
        }

        // **** Public functions

        public void Dispose()
        {
        }

        public void Activate()
        {
            if (_view == null)
                return;
            _view.SetPrismDocument(_doc);
        }

        public void Deactivate()
        {
            if (_view == null)
                return;
            _view.SetPrismDocument(null);
        }

        public void UpdatePageTitle(string pdocID, string title)
        {
        }

        public void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
        {
        }

        public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
        {
            if (_view == null)
                return;

            // Nothing is updated while the view is frozen.
            if (_view.Freezed)
                return;

            if (command is MovePageCommand)
            {
                // The tab is moved first, then the document's context is set to the moved page's
                // DID.
                var mpc = command as MovePageCommand;
                _view.MovePage(mpc.NewIndex, mpc.Page);
                _doc.UpdateContext(mpc.Page.DID);
            }
            else if (command is ShowRenamePageBoxCommand)
            {
                // The rename box opens only when the canvas shows a page, and starts with that
                // page's title.
                if (_view.Canvas.PageDocument != null)
                    _view.ShowRenamePageBox(_view.Canvas.PageDocument.Title);
            }
            else if (command is SetReadOnlyCommand)
            {
                _view.UpdateReadOnly(_doc.ReadOnly);
                _view.Refresh();
            }
            else if (command is PageMarginsVisibilityState)
            {
                _view.Canvas.ShowPageMargins = _doc.Attributes.ShowPageMargins;
            }
            else if (command is PageBreaksStateCommand)
            {
                _view.Canvas.ShowPageBreaks = _doc.Attributes.ShowPageBreaks;
            }
            else if (command is AddQuestionCommand || command is AddSheetCommand)
            {

                // Both add commands are read through their AddDocumentCommand base for the new
                // page and its insertion index.
                _view.AddTab((command as AddDocumentCommand).NewDocument as PageDocument, (command as AddDocumentCommand).InsersionIndex);

            }
            else if (command is RemoveQuestionsCommand || command is RemoveSheetsCommand)
            {
                // Each removed page's tab is closed by id, in the order given.
                string[] ids = (command as RemoveDocumentsCommand).IdsToRemove;
                for (int i = 0; i < ids.Length; i++)
                {
                    _view.RemoveTab(ids[i]);
                }
            }
            else if (command is DocumentPrintPropertiesChangedCommand)
            {
                _view.UpdatePrintingSettings(_doc.PrintManager);
                // The canvas is invalidated so the new print settings are drawn.
                _view.Canvas.Invalidate();
            }
            else if (command is PublishCommand)
            {

                // The environment window handle decides which publish window belongs to this
                // document window.
                var handle = _doc.GetEnvironment().GetEnvironmentWindow().Handle;

                // Only the first open PublishWindow in the WPF application is examined; a null
                // result fails the owner check and leads to a new window.
                var wnd = System.Windows.Application.Current.Windows.OfType<PublishWindow>().FirstOrDefault();

                // If there is a window shown, avtivate it
                if (wnd?.OwnerHandle == handle)
                {
                    wnd.Activate();
                    return;
                }

                // Otherwise a new window is built for a publish request on this document; it is
                // owned by the environment window and centered on it.
                wnd = new PublishWindow
                {
                    DataContext = new PublishManagerVM(new PublishRequest(_doc)),
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };

                wnd.SetOwner(handle);

                // ShowDialog is modal and blocks this handler until the window closes.
                wnd.ShowDialog();
            }
        }
    }
}
