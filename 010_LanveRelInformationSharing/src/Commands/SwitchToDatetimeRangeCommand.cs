using System;

namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.IntelliAppServices;
    using LanveRel.IntelliAppServices.Tools;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Tools;
    using LanveRel.InformationSourceManager.Documents;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Parameters;
    using Prism.Libraries.QuestionComposition.Data;

    /// <summary>
    /// Summary description for SwitchToDatetimeRangeCommand
    /// </summary>
    [CommandSettings(SwitchToDatetimeRangeCommand.Key, useAES = false, Recordable = true)]
    public class SwitchToDatetimeRangeCommand : DocCommand
    {
        public const string Key = "Combo_SwitchToDatetimeRange";

        private string _newDocId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">The document associated with the command</param>
        public SwitchToDatetimeRangeCommand(IContext document) : base(document)
        {
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.Enabled = false;
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        public SwitchToDatetimeRangeCommand(IContext document, object[] args)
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

            // The combo must sit directly on a PageDocument, since the chain is created from its
            // parent page.
            PageDocument page = base.Document.Parent as PageDocument;
            MembersComboBoxDocument combo = base.Document as MembersComboBoxDocument;
            Libraries.QuestionComposition.Data.Parameterization.AssignableDictionary source = combo.CurrentSelection;

            // Create a new date combo box with current settings, hooked up to the data source
            ChainsCommand answer = page.CreateContextCommand("ChainsC") as ChainsCommand;
            // The new combo is built on the day level of the combo's time dimension.
            IDimension set = DataSourceDocument.GetDayDimension((combo.Set.Dimensionality as ITimeDimension)); // Z1273 -- Create a day-level combo
            AddElementCommand add = (combo.Parent as PageDocument).CreateContextCommand("AddElement") as AddElementCommand;
            add.SupportUndo = false;
            add.InitLocation = combo.Location; // Z1536 -- New datetime controls appear in same place as previous
            add.InitSize = combo.Size;         // Z1536 -- New datetime controls have same size as previous
            add.AppearanceType = (int)ApplicationTypeClass.Controls;
            add.InitElementData = LanveRel.IntelliAppServices.Tools.SetTools.CreateAllMembersSet(set);
            // This overrides the Controls value set above; Graphs is the one that reaches the add
            // command.
            add.AppearanceType = (int)ApplicationTypeClass.Graphs;    // HACK -- So that controls will hook up to the parent

            answer.AddCommand(add, typeof(DateComboDocument));

            RemoveElementsCommand remove = (combo.Parent as PageDocument).CreateContextCommand("RemoveElements") as RemoveElementsCommand;
            remove.SupportUndo = false;
            remove.CheckWithIntelliapp = false;
            // Remove runs after add in the chain, so the old combo is deleted only after its
            // replacement.
            answer.AddCommand(remove, combo.DID);

            answer.SupportUndo = true;
            answer.Execute();
            // On failure the command is marked aborted and not executed, and the new document is
            // not read.
            if (answer.ExecutionAborted || answer.ExecutionException)
            {
                _executionAborted = _executionException = true;
                _alreadyExecuted = false;
                return;
            }
            _newDocId = add.NewDocument.DID;

            DateComboDocument ndcd = (DateComboDocument)add.NewDocument;

            // The previous selection carries over only when it had members.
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
                if (_newDocId != null && !_newDocId.Equals(string.Empty)) document = _env.RDT.FindDocument(_newDocId) as DateComboDocument;
                return document;
            }
        }

        public override object Clone()
        {
            return new SwitchToDatetimeRangeCommand(this._document);
        }
    }
}
