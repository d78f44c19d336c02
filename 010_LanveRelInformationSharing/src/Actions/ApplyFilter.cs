/*
 * Lets the user narrow one set through a modal slicer dialog and returns the edited set as a
 * one-set tuple. ExecutionBody takes the first SetCollection among the Input parameter's resolved
 * values, then the first Set inside it, and passes a deep clone of that set to a floating
 * SlicerAESView. Only when the dialog closes with OK is the first entry of its return values
 * wrapped in a new SetCollection and returned. A missing collection, a missing set or any other
 * dialog result ends in an error result instead.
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

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;


using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Views.SlicerView;

namespace LanveRel.InformationSharing.Actions
{

    [DeclareResult(IntelliValueType.Tuple)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]
    [DeclareParameter(Parameter_Input, 
                        "Input", 
                        "Select the input Set to be filtered.", 
                        IntelliValueType.Tuple, 
                        true, false)]
    public class ApplyFilter: DataboundActionBase
    {
        public ApplyFilter(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            Caption = ActionsResources.ApplyScopeOnMeasuresCaption;
            Tooltip = ActionsResources.ApplyScopeOnMeasuresTooltip;
        }

        /// <summary>
        /// The same key names the parameter in the DeclareParameter attribute and in the
        /// InputParameter lookup, so the two must stay equal.
        /// </summary>
        public const string Parameter_Input = "Input";
        public IntelliParameter InputParameter
        {
            get
            {
                return Parameters[Parameter_Input];
            }
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // Only the first SetCollection counts; any further resolved values are ignored.
            var scope = InputParameter.ResolvedValues.OfType<SetCollection>().FirstOrDefault();
            if (scope == null)
            {
                return ActionResult.CreateError(this, "input tuple not found.");
            }

            // Only the first Set of that collection is filtered, so a collection of several sets
            // yields a result holding just that one.
            var set = scope.OfType<Set>().FirstOrDefault();
            if (set == null)
            {
                return ActionResult.CreateError(this, "input set couldnt be extracted from input tuple.");
            }
            
            

            var filterArgs = new SlicerViewArgs();
            // The dialog receives a clone, so it edits a copy rather than the set held by the
            // parameter.
            filterArgs.InputWrapper = set.DeepClone();
            filterArgs.BeforeOkHandler = (o, e) =>
            {            
            };
            // The set's caption is formatted into the resource title string.
            filterArgs.Title = String.Format(LanveRel.InformationSharing.Resources.WpfTooltulItems.FilterDialogNewFilterTitle, set.Caption);
            
            var result = Env.FrameManager.ShowFloatingModal(typeof(SlicerAESView), new object[] { filterArgs });
            if (result.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                return ActionResult.CreateError(this, "user canceled filter.");
            }

            // ReturnValues is cast to an object array whose first element must be a Set; any other
            // shape throws here instead of producing an error result.
            var retVal = new IntelliValue(Env, IntelliValueType.Tuple,
                                          new SetCollection(new Set[] { (Set)((object[])result.ReturnValues)[0] }));

            return new ActionResult(this, retVal, true);
        }
    }
}
