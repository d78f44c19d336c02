/*
 * Parameter type accepting measures, including calculated members defined on a measure dimension.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
    public class MeasureType : ParTypeBase
    {
        public MeasureType(string name)
        {
            this.name = name;
        }

        public override bool DoesMatch(object o)
        {
            // Any IMeasure passes outright. A CalculatedMember passes only when its
            // ParentDimension has DimensionTypes.Measure, so one on another dimension returns
            // false.
            if (o is IMeasure)
            {
                return true;
            }
            else if (o is CalculatedMember && (o as CalculatedMember).ParentDimension.DimensionType == DimensionTypes.Measure)
            {
                return true;
            }

            return false;
        }
    }
}
