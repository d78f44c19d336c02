/*
 * Defines data-editing commands for widgets. The base command targets any IWidget and carries an
 * optional DataEditorMediator, while the chart variant restricts the target to a ChartDocument and
 * turns on UI support. Both run an empty body, are marked as not changing the document and cannot
 * be undone.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(key, true, true)]
    public class EditWidgetDataCommand : DocCommand
    {
        /// <summary>
        /// The new modifier hides an inherited key of the same name, and the attribute above reads
        /// this value.
        /// </summary>
        public new const string key = "EditWidgetData";
        protected IWidget oDataEditorMediator;

        #region Constructor

        public EditWidgetDataCommand(IWidget document)
            : base(document)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }
        public EditWidgetDataCommand(IWidget document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        #endregion

        public override void ExecutionBody()
        {

        }

        public IWidget Document
        {
            get
            {
                return _document as IWidget;
            }
        }
        public IWidget DataEditorMediator
        {
            get
            {
                return oDataEditorMediator;
            }
            set
            {
                oDataEditorMediator = value;
            }
        }

        public override object Clone()
        {
            // The clone takes only the target widget; DataEditorMediator is not copied.
            return new EditWidgetDataCommand(Document);
        }
    }

    [CommandSettingsAttribute("EditChartWidgetData",true,true)]
    public class EditChartWidgetDataCommand : EditWidgetDataCommand
    {
        public EditChartWidgetDataCommand(ChartDocument document)
            : base(document)
        {
            SupportUndo = false;
            SupportUI = true;
        }
        public EditChartWidgetDataCommand(ChartDocument document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;

        }

        public override object Clone()
        {
            // Cloned as a chart command so that the copy keeps the chart subclass's settings.
            return new EditChartWidgetDataCommand(_document as ChartDocument);
        }
    }
}
