/*
 * Assigns a member selection to a document that implements IMemberSelector, with undo off. Callers
 * pass the selection through Execute or SilentExecute, which store it with SetValue before the
 * base run. ExecutionBody then writes it to CurrentSelection and leaves documents of any other
 * type unchanged.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class UpdateMemberSelectionCommand : DocCommand
    {
        #region Instance variables
        public const string Key = "UpdateMemberSelection";
        /// <summary>
        /// Null on a new command. A run that skips SetValue assigns whatever is stored here, which
        /// may be null, and a null value clears the selection.
        /// </summary>
        private AssignableDictionary _selection;
        #endregion 

        #region Construction
        public UpdateMemberSelectionCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public UpdateMemberSelectionCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }
        #endregion 

        #region Commad executors
        #region Setter method
        public void SetValue(AssignableDictionary m)
        {
            _selection = m;
        }
        #endregion 

        #region Base executors
        public void Execute(AssignableDictionary m)
        {
            SetValue(m);
            base.Execute();
        }

        public void SilentExecute(AssignableDictionary m)
        {
            SetValue(m);
            base.SilentExecute();
        }
        #endregion 
        #endregion 

        #region Command body
        #region ExecuteBody and UndoBody
        public override void ExecutionBody()
        {
            // Document types are not checked in the constructors, so an unsupported document is
            // skipped here without raising an error.
            if (!(Document is IMemberSelector))
            {
                return;
            }
            (Document as IMemberSelector).CurrentSelection = _selection;
        }
        #endregion

        /// <summary>
        /// Returns the value last passed to SetValue, whether or not the command has executed yet.
        /// </summary>
        public AssignableDictionary Selection
        {
            get { return _selection; }
        }

        #region Clone
        /// <summary>
        /// The clone does not copy _selection, so the selection must be passed again when the clone
        /// is run.
        /// </summary>
        public override object Clone()
        {
            return new UpdateMemberSelectionCommand(_document);
        }
        #endregion
        #endregion
    }
}
