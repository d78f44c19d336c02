/*
 * Saves an element document to the local widget repository under a caption the user types.
 * BeforeExecution cancels the run for a widget whose DataSourceDID is null or empty. ExecutionBody
 * shows a modal rename dialog seeded with the document title. It writes a WidgetRepositoryWrap
 * with the entered caption only when the dialog returns OK.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class SaveWidgetToRepisitory : DocCommand
    {
        public const string Key = "Sheet_SaveWidgetToRepisitory";
        public SaveWidgetToRepisitory(ElementDocument document)
            : base(document)
        {
            SupportUndo = false;
        }

        public SaveWidgetToRepisitory(ElementDocument document, object[] args)
            :base(document, args)
        {
            SupportUndo = false;
        }

        /// <summary>
        /// Only IWidget documents are tested for a data source, so a plain element document always
        /// passes BeforeExecution.
        /// </summary>
        public bool IsWidget { get { return _document is IWidget; } }

        public ElementDocument Document { get { return _document as ElementDocument; } }
        public IWidget DocumentAsWidget { get { return _document as IWidget; } }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            if (IsWidget && string.IsNullOrEmpty(DocumentAsWidget.DataSourceDID))
            {
                continueExecution = false;
                return;
            }
        }

        public override void ExecutionBody()
        {
            WidgetsRepositoryWraps.GetSiblingsFromLocalRepsitory(this.Document);
            var eargs = new RenameViewArgs(Document.Title, "Enter a caption to identify the Widget", "Enter Caption", (sender, e) =>
            {
            });
            // Any dialog result other than OK ends the command without writing anything.
            var result = _env.FrameManager.ShowFloatingModal(typeof(RenameView), eargs);
            if (result.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            WidgetRepositoryWrap repWrp = new WidgetRepositoryWrap(Document);
            // The caption is read as the first entry of the dialog's return values, which are cast
            // to an object array.
            repWrp.Caption = (string)((object[])result.ReturnValues)[0];

            repWrp.WriteToLocalRepsitory();
        }
    }
}
