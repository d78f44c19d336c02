using System;

namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.IntelliAppServices;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Parameters;
    using LanveRel.IntelliAppServices.Tools;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSourceManager.Documents;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Time;

    /// <summary>
    /// Summary description for SwitchToDatetimeCommand
    /// </summary>
    /// 
    [CommandSettings(SwitchToDatetimeCommand.Key, useAES = false, Recordable = true)]
    public class SwitchToDatetimeCommand : DocCommand
    {
        public const string Key = "Combo_SwitchToDatetime";
        
        private string _newDocId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">The document associated with the command</param>
        public SwitchToDatetimeCommand(IContext document) : base(document)
        {
            // Only member combo boxes can be switched, so any other document type fails at
            // construction.
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.Enabled = false;
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        public SwitchToDatetimeCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.Enabled = false;
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        /// <summary>
        /// Executes the command and performs the requested action
        /// </summary>
        public override void ExecutionBody()
        {
            // Needed to avoid blocking the command chain that invoked this command.
            // (See Z1273)
            _executedSilentrly = true;

        	IIntelliApp ia = (IIntelliApp)(_document).Root;
            var app = ia.IntelliApp;

            PageDocument page = base.Document.Parent as PageDocument;
            MembersComboBoxDocument combo = base.Document as MembersComboBoxDocument;
            // The selection is kept before the chain runs, because the chain removes the combo.
            Libraries.QuestionComposition.Data.Parameterization.AssignableDictionary source = combo.CurrentSelection;

            // Create a new date combo box with current settings, hooked up to the data source
            ChainsCommand answer = page.CreateContextCommand("ChainsC") as ChainsCommand;
            // The new combo is built on the day level of the combo's time dimension, so the
            // combo's dimensionality must be an ITimeDimension.
            IDimension set = DataSourceDocument.GetDayDimension((combo.Set.Dimensionality as ITimeDimension)); // Z1273 -- Create a day-level combo
            AddElementCommand add = (combo.Parent as PageDocument).CreateContextCommand("AddElement") as AddElementCommand;
            add.SupportUndo = false;
            add.InitElementData = SetTools.CreateAllMembersSet(set);
            // The new control takes the old combo's position and size, so the page layout stays
            // the same.
            add.InitLocation = combo.Location; // Z1536 -- New datetime controls appear in same place as previous
            add.InitSize = combo.Size;         // Z1536 -- New datetime controls have same size as previous
            add.AppearanceType = (int)ApplicationTypeClass.Controls;
            answer.AddCommand(add, typeof(DateComboDocument));

            RemoveElementsCommand remove = (combo.Parent as PageDocument).CreateContextCommand("RemoveElements") as RemoveElementsCommand;
            remove.SupportUndo = false;
            remove.CheckWithIntelliapp = false;
            // Remove is chained after add, so the old combo is only deleted once the replacement
            // exists.
            answer.AddCommand(remove, combo.DID);

            // The chain as a whole is undoable, while its two parts are not, so a single undo
            // reverts the swap.
            answer.SupportUndo = true;
            answer.Execute();
            if (answer.ExecutionAborted || answer.ExecutionException)
            {
                // On failure the command is marked aborted and not executed; the code below, which
                // reads add.NewDocument, is skipped.
                _executionAborted = _executionException = true;
                _alreadyExecuted = false;
                return;
            }
            else
            {
                _newDocId = add.NewDocument.DID;
            }

            DateComboDocument ndcd = (DateComboDocument)add.NewDocument;
            // The previous selection carries over only when one existed; an empty selection leaves
            // the new combo's default.
            if (combo.CurrentSelection != null && combo.CurrentSelection.Count > 0)
                ndcd.SetSelection(SelectionChangedSources.None, new IntelliValue(ndcd, source), true, true, true);
        }

        /// <summary>
        /// Gets the new DateComboDocument that this command created
        /// </summary>
        public DateComboDocument NewDocument
        {
            get
            {
                DateComboDocument document = null;
                // Null when the chain did not set an id or the document can no longer be found.
                if (_newDocId != null && !_newDocId.Equals(string.Empty)) document = _env.RDT.FindDocument(_newDocId) as DateComboDocument;
                return document;
            }
        }

        public override object Clone()
        {
            return new SwitchToDatetimeCommand(this._document);
        }
    }
}
