/*
 * Shows the native query text built for the widget currently loaded in the data view's widget data
 * editor, in a modal dialog. ExecutionBody stops silently at each missing piece: no task pane, no
 * widget or data source in the editor, or no query created for the widget. Otherwise it
 * preprocesses the query and passes its native string to QueryForm.
 */
using System.Windows;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Dialogs;
using LanveRel.IntelliAppServices.Query;
 
using LanveRel.InformationSharing.Views.MetaDataView;
using LanveRel.InformationSharing.Views.WidgetDataEditor;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(key, true, true)]
    public class ShowWidgetQueryCommand:DocCommand
    {
        public const string key = "ShowWidgetQuery";
        public ShowWidgetQueryCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Displaying the query does not change the document and records no undo step.
            _isChangingDocument = false;
            SupportUndo = false;
            SupportUI = false;
        }
        public ShowWidgetQueryCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
            SupportUndo = false;
            SupportUI = false;
        }

        public override void ExecutionBody()
        {
            if (_env.GetEnvironmentWindow().Taskpane == null)
                return;

            DataView dv = _env.GetEnvironmentWindow().Taskpane.GetView(typeof(DataView)) as DataView;

            WidgetDataEditorControl ober = dv.DLE;
            if (ober.Widget == null || ober.Datasource == null)
            {
                return;
            }
 
            LanveRel.IntelliAppServices.Query.IIntelliQuery newQuery = LanveRel.IntelliAppServices.Query.IntelliQuery.Create(ober.Widget);
            if (newQuery == null)
            {
                return;
            }
            // The query is preprocessed before its native string is read, so the dialog shows the
            // processed form.
            newQuery.PreProcessQuery(newQuery.Query);
            QueryForm.ShowModal(newQuery.Query.GetNativeQueryString());
        }
        public override object Clone()
        {
            return new ShowWidgetQueryCommand(Document);
        }
    }
}
