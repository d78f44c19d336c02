/*
 * Exports chosen widgets to Excel as a configurable action. ExecutionBody gathers every resolved
 * widget value into a WidgetCollection and, if any were found, runs the ExportWidgetsToExcel
 * context command created from the first widget.
 */
using System;
using System.Linq;
using LanveRel.InformationSharing.Commands;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common;


namespace LanveRel.InformationSharing.Actions.Widgets
{
    [Caption("Export to Excel")]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.export_to_excel.png")]
    [DeclareParameter(_ParameterName_Widgets, "Widget to Export ", "Select the widget you wish to Export", IntelliValueType.WidgetSelection, true, false)]
    public class ExportToExcelAction : ActionBase
    {
        
        public const string _ParameterName_Widgets = "Widget to Export";
        public ExportToExcelAction(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {

        }

        public IntelliParameter WidgetsParameter
        {
            get { return Parameters[_ParameterName_Widgets]; }
        }

        #region Overriden Methods

        /// <summary>
        /// Every parameter is cleared after the base paste handling, so a pasted action carries no
        /// widget selection.
        /// </summary>
        public override void ClearAfterPaste()
        {
            base.ClearAfterPaste();

            foreach (IntelliParameter p in Parameters)
            {
                p.Clear(true);
            }
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            var widgets = new WidgetCollection();

            // Values that are not IWidget are skipped, and each widget is added with
            // PanelType.All.
            foreach (IWidget widget in WidgetsParameter.ResolvedValues.OfType<IWidget>())
            {
                widgets.Add(widget, PanelType.All);
            }

            // With no widgets the action does nothing but still reports success. The command comes
            // from the first widget only, and EnumValue is set before Execute.
            if (!widgets.IsEmpty)
            {
                var export = widgets[0].CreateContextCommand("ExportWidgetsToExcel") as ExportWidgetsToExcelCommand;
                export.EnumValue = 24;
                export.Execute();
            }

            return new ActionResult(this, true);
        }
        #endregion
    }
}
