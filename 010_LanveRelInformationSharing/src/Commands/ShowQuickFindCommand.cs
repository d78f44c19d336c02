/*
 * A UI-related command for members combo boxes, registered under Combo_ShowQuickFind. Its
 * constructors reject any other document type and turn undo off, and its execution body is empty,
 * so running it changes no document state. The typed Document property gives callers the combo
 * document without a cast.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager,CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class ShowQuickFindCommand : DocCommand
    {
        public const string Key = "Combo_ShowQuickFind";

        public ShowQuickFindCommand(IContext document):base(document)
        {
            TypeErrorException.CheckType<MembersComboBoxDocument>(document);
            this.SupportUndo = false;
            SupportUI = true;//very important flag. marks the function as ui-related. this means that undo/redo will skip this one
        }

        public ShowQuickFindCommand(IContext document, object[] args):base(document, args)
        {
            TypeErrorException.CheckType<MembersComboBoxDocument>(document);
            this.SupportUndo = false;
            SupportUI = true;//very important flag. marks the function as ui-related. this means that undo/redo will skip this one
        }

        /// <summary>
        /// The body is empty, so executing the command leaves the combo document unchanged.
        /// </summary>
        public override void ExecutionBody()
        {
        }
        
        public MembersComboBoxDocument Document
        {
            get { return base.Document as MembersComboBoxDocument; }
        }

        public override object Clone()
        {   
            // The clone holds only the document; the constructor sets the same undo and UI flags
            // again.
            return new ShowQuickFindCommand(_document);
        }

    }
}
