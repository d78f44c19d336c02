/*
 * Replaces the contents of one named axis on each selected widget with a tuple, then refreshes
 * those widgets' state. ExecutionBody builds the tuple from the Tuple parameter with an intersect
 * join and takes the first text value of the Axis parameter as the axis name. It hands both to
 * ApplyOnWidget for each widget. ApplyOnWidget sends a chart's update to its linked grid and then
 * picks a path: IWidgetV2 widgets get the named panel set directly, while others have the axis
 * parsed into a PanelType, cleared and refilled. RefreshCommand runs once, after every widget has
 * been updated.
 */
using System;
using System.Linq;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;

using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Widgets;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// Action for applying a tuple to widget axis.<para />
    /// 
    /// Parameters are tuple, widget list, and axis enumeration. The action will unify the list as a single signature and apply it on the selected axis of the widets.
    /// 
    /// </summary>
    [DeclareParameter(Parameter_Widgets,
                      "Widgets",
                      "Widgets to apply on.",
                      IntelliValueType.Widget,
                      true, true)]
    [DeclareResult(IntelliValueType.No_Value)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]
    [DeclareParameter(Parameter_Axis,
                      "Axis",
                      "Widget's Axis to be applied.",
                      IntelliValueType.Text,
                      true, true)]
    [DeclareParameter(Parameter_Tuple,
                      "Tuple",
                      "Tuple to be applied.",
                      IntelliValueType.Tuple,
                      true, true)]
    public class ApplyTupleOnWidgets : DataboundActionBase
    {
        /// <summary>
        /// These keys must match the DeclareParameter attribute names, since the parameter
        /// properties look them up by these constants.
        /// </summary>
        public const string Parameter_Axis = "Axis";
        public const string Parameter_Widgets = "Widgets";
        public const string Parameter_Tuple = "Tuple";

        public ApplyTupleOnWidgets(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            Caption = ActionsResources.ApplyTupleOnWidgetCaption;
            Tooltip = ActionsResources.ApplyTupleOnWidgetTooltip;
        }

        private void ApplyOnWidget(IWidget w, IntelliValue tuple, string axis)
        {
            // A chart itself is not changed; the tuple goes to the grid document linked to it.
            if (w is ChartDocument)
                w = (w as ChartDocument).LinkedGridDocument;

            // The V2 check runs after the chart redirect, so for a chart it tests the linked
            // grid's type.
            if (w is IWidgetV2)
            {
                ApplyOnWidgetV2((IWidgetV2)w, tuple, axis);
            } else
            {
                ApplyOnWidgetV1(w, tuple, axis);
            }
            
        }

        private void ApplyOnWidgetV1(IWidget w, IntelliValue tuple, string axis)
        {            
            // Parsing ignores case, so an axis text that differs from a PanelType member name only
            // in letter case still matches; text matching no member makes Enum.Parse throw.
            var panel = (PanelType) Enum.Parse(typeof (PanelType), axis, true);
            // The panel's current dimensions are removed before UpdateInput adds the tuple.
            w.RemoveInputs(w.GetDimensions(panel), panel);
            w.UpdateInput(tuple, panel);         
        }

        private void ApplyOnWidgetV2(IWidgetV2 w, IntelliValue tuple, string axis)
        {            
            // This path uses the axis string as given as the panel key, unlike the V1 path, and
            // every tuple item must cast to IAssignable or Cast throws during enumeration.
            w.Data.Panels[axis].Set(tuple.ValueAsTuple.Cast<IAssignable>());
        }

        public IntelliParameter AxisParameter
        {
            get
            {
                return Parameters[Parameter_Axis];
            }
        }

        public IntelliParameter TupleParameter
        {
            get
            {
                return Parameters[Parameter_Tuple];
            }
        }

        public IntelliParameter WidgetsParameter
        {
            get
            {
                return Parameters[Parameter_Widgets];
            }
        }

        public override void ClearAfterPaste()
        {
            base.ClearAfterPaste();
            foreach (var p in Parameters)
            {
                p.Clear(true);
            }
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            var tuple = BuildTupleValue(TupleParameter, JoinBehavior.Intersect);
            var widgets = WidgetsParameter.ResolvedValues.OfType<IWidget>();
            // First throws when the Axis parameter resolves to no string, so at least one text
            // value must be bound.
            var axis = AxisParameter.ResolvedValues.OfType<string>().First();
            foreach (var w in widgets)
            {
                ApplyOnWidget(w, tuple, axis);
            }            
            // The widgets are refreshed in one call after all axes have been applied, not once per
            // widget.
            RefreshCommand.ExecuteUpdateStateOnly(null, widgets);
            return new ActionResult(this, true);
        }
    }
}
