/*
 * Refreshes a whole sheet by running the sheet's IntelliApp_RefreshElement command as it is
 * created, without setting any refresh targets. The selected-widgets command, by contrast, fills
 * Refreshables first.
 */
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions; 
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(RefreshSheetCommand.Key, true, true)]
    public class RefreshSheetCommand : DocCommand
    {
        public const string Key ="Sheet_Refresh";
        public RefreshSheetCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {            
            // Both constructors accept only a SheetDocument context.
            TypeErrorException.CheckType<SheetDocument>(document);          
            this.SupportUI = false;
            this.SupportUndo = false;
        }
        public RefreshSheetCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
         
            TypeErrorException.CheckType<SheetDocument>(document);
            this.SupportUI = false;
            this.SupportUndo = false;
        }
        public override void ExecutionBody()
        {
            // No Refreshables are assigned here, so the refresh command runs with whatever targets
            // it was created with.
            this.Document.CreateContextCommand("IntelliApp_RefreshElement").Execute();
        }
        public override object Clone()
        {
            return new RefreshSheetCommand(_document);
        }
    }
}
