/*
 * Combines every tuple set bound to the "Tuples" parameter into a single tuple set. Execution
 * gathers the individual sets from all resolved collections into one collection, joins them
 * through SetTools.Join with no join behavior, and returns the joined collection wrapped as a
 * TupleSet value. After a paste, every parameter is cleared so the pasted action starts with no
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Common;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.IntelliAppServices.Tools;
using System.Windows;

using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing.Actions.Resources;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Data;

namespace LanveRel.InformationSharing.Actions
{
    [DeclareResult(IntelliValueType.TupleSet)]
    [DeclareParameter(CombineTuples.Parameter_Tuples, "Input Tuples", "Select the input tuples to combine.",
                      IntelliValueType.TupleSet, true, true)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]
    public class CombineTuples : DataboundActionBase
    {
        /// <summary>
        /// The same key names the parameter in the DeclareParameter attribute and in the
        /// InputTupleParameter lookup.
        /// </summary>
        public const string Parameter_Tuples = "Tuples";

        public CombineTuples(Runtime.AES.Host.Environment env) : base(env)
        {
            Caption = ActionsResources.CombineTuplesCaption;
            Tooltip = ActionsResources.CombineTuplesTooltip;
        }

        public IntelliParameter InputTupleParameter { get { return Parameters[Parameter_Tuples]; } }

        public override void ClearAfterPaste()
        {
            base.ClearAfterPaste();
            // The base handling runs first, and then each parameter is cleared in turn.
            foreach(IntelliParameter parameter in Parameters)
            {
                parameter.Clear(true);
            }
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // OfType drops any resolved value that is not a SetCollection, so those values are
            // left out of the join.
            IEnumerable<SetCollection> inTuples = InputTupleParameter.ResolvedValues.OfType<SetCollection>();
            // Flattens the collections into one list of sets. For example, inputs holding 2 and 3
            // sets give a collection of 5 sets to join.
            SetCollection allTuples = new SetCollection(from sets in inTuples from set in (System.Collections.Generic.IEnumerable<Set>)sets select set);
            SetCollection outTuple = SetTools.Join(allTuples, IntelliAppServices.Data.JoinBehavior.None);
            
            IntelliValue intelliValue =
                new IntelliValue(Env, IntelliValueType.TupleSet, outTuple);
            return new ActionResult(this, intelliValue, true);
        }
    }
}
