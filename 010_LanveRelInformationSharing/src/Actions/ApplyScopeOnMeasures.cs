/*
 * Builds one measured value for each selected measure, all restricted to the same scope.
 * ExecutionBody flattens every Set from every SetCollection resolved for the Scope parameter into
 * one collection and intersects them into a single joined scope. It then pairs that scope with
 * each IMember from the Measures parameter through CMTools.CreateMeasuredValueCM and returns all
 * results together in one IntelliValue of type All.
 */
using System.Collections.Generic;
using System.Linq;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Documents;

using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// Action for applying a tuple as scope on a set of measures. <para/>
    /// 
    /// The sets of the scope are intersected and a measured value is created for each of the input measures.
    /// 
    /// </summary>
    [DeclareParameter(Parameter_Measures, "Measures", "Select the input measures to be scoped.", IntelliValueType.Measure, true, true)]
    [DeclareParameter(Parameter_Scope, "Scope", "Select the input tuple to apply as scope.", IntelliValueType.Tuple, true, true)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]
    [DeclareResult(IntelliValueType.Tuple)]
    public class ApplyScopeOnMeasures : DataboundActionBase
    {
        /// <summary>
        /// These keys must match the names in the DeclareParameter attributes, because the
        /// parameter properties look them up by these constants.
        /// </summary>
        public const string Parameter_Scope = "Scope";
        public const string Parameter_Measures = "Measures";

        public ApplyScopeOnMeasures(Environment env) : base(env)
        {
            Caption = ActionsResources.ApplyScopeOnMeasuresCaption;
            Tooltip = ActionsResources.ApplyScopeOnMeasuresTooltip;
        }

        public IntelliParameter ScopeParameter
        {
            get
            {
                return Parameters[Parameter_Scope];
            }
        }

        public IntelliParameter MeasuresParameter
        {
            get
            {
                return Parameters[Parameter_Measures];
            }
        }

        /// <summary>
        /// Besides the base state, every parameter is cleared, so a pasted copy starts with no
        /// bound measures or scope.
        /// </summary>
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
            var measures = MeasuresParameter.ResolvedValues.OfType<IMember>();
            // Sets from all resolved collections are merged first; collections {A, B} and {C}
            // become {A, B, C} before the join.
            var scope = new SetCollection(ScopeParameter.ResolvedValues.OfType<SetCollection>().SelectMany<SetCollection, Set>(sets => sets));
            // The intersection is computed once and shared by every measure in the loop below.
            var joinedScope = scope.Join(JoinBehavior.Intersect);
            var measureValues = new List<IntelliValue>();
            foreach (IMember m in measures)
            {
                // Each measure is combined with its own parent dimension and the shared joined
                // scope.
                measureValues.Add(new IntelliValue(Env, IntelliValueType.Measure, CMTools.CreateMeasuredValueCM(joinedScope, m, m.ParentDimension)));
            }
            // With no resolved measures the list stays empty, and an empty value is still returned
            // as success.
            var retVal = new IntelliValue(Env, IntelliValueType.All, measureValues);
            return new ActionResult(this, retVal, true);
        }
    }
}
