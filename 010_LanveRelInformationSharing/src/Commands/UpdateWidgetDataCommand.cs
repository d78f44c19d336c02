/*
 * Carries a widget editor data item, and optionally the item it replaces, through a command
 * execution without changing the document itself. The Execute overloads store the items and run
 * the base execution. ExecutionBody is empty, so the command's effect is the values returned by
 * DataItem, ExistDataItem and IsFirstOnPanel.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Views.WidgetDataEditor;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("UpdateWidgetData", true, true)]
    public class UpdateWidgetDataCommand : DocCommand
    {
        protected WidgetEditorDataItem oEditorItem;
        protected WidgetEditorDataItem oExistItem;
        public UpdateWidgetDataCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }
        public UpdateWidgetDataCommand(IContext document, object[] args) : base(document, args)
        {
            SupportUndo = false;
        }
        public override void ExecutionBody()
        { 
        }       
        public void Execute(WidgetEditorDataItem item,WidgetEditorDataItem existItem)
        {
            this.oEditorItem = item;
            oExistItem = existItem;
            base.Execute();
        }
        /// <summary>
        /// This overload leaves oExistItem as it was, which is null on a new command, so
        /// IsFirstOnPanel is then true.
        /// </summary>
        public void Execute(WidgetEditorDataItem item)
        {
            this.oEditorItem = item;
        
            base.Execute();
        }
        public WidgetEditorDataItem DataItem
        {
            get { return oEditorItem; }
        }
        public WidgetEditorDataItem ExistDataItem
        {
            get { return oExistItem; }
        }
        /// <summary>
        /// True when no existing item was supplied, for example after Execute(item) on a fresh
        /// command.
        /// </summary>
        public bool IsFirstOnPanel
        {
            get { return oExistItem == null; }
        }
        /// <summary>
        /// A clone carries neither item.
        /// </summary>
        public override object Clone()
        {
            return new UpdateWidgetDataCommand(_document);
        }
    }
}
