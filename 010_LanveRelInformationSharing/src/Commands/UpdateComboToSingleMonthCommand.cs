/*
 * A state command with undo off that switches a date combo to the SingleMonth combo type through
 * SetComboType. The State value is never read.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager,CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class UpdateComboToSingleMonthCommand : StateCommand
    {
        public const string Key = "UpdateComboToSingleMonth";
        public UpdateComboToSingleMonthCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public UpdateComboToSingleMonthCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }

        /// <summary>
        /// The constructors do no type check, so this cast is the only place where a
        /// DateComboDocument is required.
        /// </summary>
        public override void ExecutionBody()
        {

            (Document as DateComboDocument).SetComboType(DateComboType.SingleMonth);

        }

        public override object Clone()
        {
            return new UpdateComboToSingleMonthCommand(_document);
        }
    }
}
