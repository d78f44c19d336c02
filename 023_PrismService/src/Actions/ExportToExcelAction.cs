/*
 * Produces a client command request that exports one widget. It resolves the first value of the
 * widget parameter to a widget and returns a dynamic object carrying that widget's DID and the
 * command name "prism.ExportToExcelCommand". It returns an error result when the parameter has no
 * value or the value resolves to no widget.
 */
using System;
using System.Linq;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Host;

namespace Prism.Service.Actions
{
    [DeclareParameter(_ParameterName_Widgets, null, null, IntelliValueType.Widget, true, false)]
    public class ExportToExcelAction : ActionBase
    {
        /// <summary>
        /// The key contains spaces, and the attribute and the WidgetsParameter lookup must use this
        /// exact string.
        /// </summary>
        public const string _ParameterName_Widgets = "Widget to Export";

        public ExportToExcelAction(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
        }

        public IntelliParameter WidgetsParameter
        {
            get { return Parameters[_ParameterName_Widgets]; }
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            var wvalue = WidgetsParameter.Values.FirstOrDefault();
            if (wvalue == null) return ActionResult.CreateError(this, String.Format("value not found."));
            var widget = wvalue.ValueAsIWidget(Env, true);
            if (widget == null) return ActionResult.CreateError(this, String.Format("widget not found."));
            
            System.Dynamic.obj o = new System.Dynamic.obj();
            o["widgetdid"] = widget.DID;
            o["widgetCommand"] = "prism.ExportToExcelCommand";

            return new ActionResult(this, new IntelliValue(Env, IntelliValueType.Dynamic, o), true);
        }
    }

}
