/*
 * Lets the user edit a Prism document's automatic refresh schedule in a floating modal schedule
 * picker. Before execution it stops when the command's document is not a PrismDocument. If no
 * RefreshPrismDocumentAction exists yet, it attaches one with a default schedule, so the picker
 * always has a ScheduleInfo to start from. The body shows the picker and writes the chosen
 * schedule back only on OK.
 */
using System.Windows;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Tools.ScheduledActions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers.Timelines;
using System;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(EditPrismDocumentScheduledCommand.Key, true, true)]
    internal class EditPrismDocumentScheduledCommand : DocCommand
    {
        public const string Key = "PDOC_EditPrismDocumentScheduledCommand";
        private const string Title = "Schedule Document Refresh";
        private const string Subtitle = "Automatic refresh settings for Widgets & Sheets";
        public EditPrismDocumentScheduledCommand(PrismDocument document)
            : base(document)
        {
            _isChangingDocument = false;
            ShowHourGlass = false;
            SupportUndo = false;
        }

        public PrismDocument Document
        {
            get
            {
                return base.Document as PrismDocument;
            }
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);
            if (Document == null)
            {
                continueExecution = false;
                return;
            }

            // Created only when missing, so an existing schedule is kept and shown as the picker's
            // starting value.
            if (Document.ScheduleRefresh == null)
                Document.ScheduleRefresh = new RefreshPrismDocumentAction(_env, GetDefaultScheduleInfo(), Document);
        }
        
        /// <summary>
        /// Builds a ScheduleHourOfDay from the current clock time; for example, running at 14:05:30
        /// yields hour 14, minute 5, second 30.
        /// </summary>
        ScheduleInfoBase GetDefaultScheduleInfo()
        {
            DateTime now = DateTime.Now;
            return new ScheduleHourOfDay(now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        }
        void UpdateScheduleInfo()
        {
             SchedulePickerViewArgs args = new SchedulePickerViewArgs(
                Document.ScheduleRefresh.ScheduleInfo, Title, Subtitle);
             // The args object is passed to the view and read back afterwards, so
             // args.ScheduleInfo holds the user's choice once the modal closes.
             var res = _env.FrameManager.ShowFloatingModal(typeof(SchedulePickerView), new object[] { args });

            // On any result other than OK the schedule and dirty flag stay as they were, although
            // a default action attached in BeforeExecution remains on the document.
            if (res.DialogResult != DialogResult.OK)
                return;
            Document.ScheduleRefresh.ScheduleInfo = args.ScheduleInfo;
            // Marking the document dirty flags the new schedule as an unsaved change.
            Document.IsDirty = true;
        }
        public override void ExecutionBody()
        {
            UpdateScheduleInfo();
        }

        public override object Clone()
        {
            return new EditPrismDocumentScheduledCommand(Document);
        }
    }
}
