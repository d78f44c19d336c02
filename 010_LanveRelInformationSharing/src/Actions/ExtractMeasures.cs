/*
 * Collects the distinct measure members named in a tuple and returns them as measure values.
 * ExecutionBody flattens the sets of every resolved SetCollection and keeps those whose dimension
 * type is Measure and that are groups. It reads the members from each kept set's slicer as a
 * MemberSlicer. Members are deduplicated by UniqueID through measuresMap in first-seen order, and
 * each one kept becomes a Measure IntelliValue inside a single All value.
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

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// Action for extracting set of measures from a tuple <para/>
    /// 
    /// The action filters out measures from the tuple parameter
    /// </summary>
    [DeclareParameter(Parameter_Tuple, "Input Tuple", "Select the input tuple to extract measures from.", IntelliValueType.Tuple, true, true)]
    [DeclareResult(IntelliValueType.Measure)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]
    public class ExtractMeasures : DataboundActionBase
    {
        public const string Parameter_Tuple = "Tuple";

        public ExtractMeasures(Environment env) : base(env)
        {
            Caption = ActionsResources.ExtractMeasuresCaption;
            Tooltip = ActionsResources.ExtractMeasuresTooltip;
        }

        public IntelliParameter InputTupleParameter
        {
            get
            {
                return Parameters[Parameter_Tuple];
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
            var scopes = InputTupleParameter.ResolvedValues.OfType<SetCollection>();
            var sets = scopes.SelectMany<SetCollection, Set>(scope => scope);
            var measureValues = new List<IntelliValue>();

            var measuresMap = new Dictionary<string, IMember>();
            // Only group sets on the measure dimension are read, and each contributes its slicer's
            // Members collection.
            var sliceMembers = from set in sets
                               where set.Dimensionality.DimensionType == Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure &&
                               set.IsGroup
                               select (set.Slicer as MemberSlicer).Members;
            // Members is enumerated as a plain IEnumerable and filtered to IMember, so entries of
            // other types are skipped.
            var measures = from m in sliceMembers.SelectMany(c => ((System.Collections.IEnumerable)c).OfType<IMember>())
                           where !measuresMap.ContainsKey(m.UniqueID)
                           select m;
            // The ContainsKey filter is lazy and runs inside this loop after earlier members were
            // added, so a measure with UniqueID "x" found in two sets passes only once.
            foreach (IMember m in measures)
            {
                // Adding to the map inside the loop is what feeds the lazy filter; if the map were
                // filled after the loop, duplicates would pass the filter.
                measuresMap.Add(m.UniqueID, m);                
                measureValues.Add(new IntelliValue(Env, IntelliValueType.Measure, m));
            }

            // An input with no matching measure sets still yields a successful, empty result.
            var retVal = new IntelliValue(Env, IntelliValueType.All, measureValues);
            return new ActionResult(this, retVal, true);
        }
    }
}
