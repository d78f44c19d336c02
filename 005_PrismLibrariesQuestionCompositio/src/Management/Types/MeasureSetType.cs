/*
 * Parameter type that matches any ISet or ISlicer whose dimensionality is of the Measure dimension
 * type; every other object, including null, fails.
 */
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
    public sealed class MeasureSetType : ParTypeBase
    {
        public MeasureSetType(string name)
        {
            this.name = name;
        }

        public override bool DoesMatch(object o)
        {
            // Each 'as' cast follows a successful 'is' test on the same object, so it cannot yield
            // null here.
            if (o is ISet && (o as ISet).Dimensionality.DimensionType == DimensionTypes.Measure)
            {
                return true;
            }

                else if (o is ISlicer && (o as ISlicer).Dimensionality.DimensionType == DimensionTypes.Measure)
            {
                return true;
            }

            return false;
        }
    }
}
