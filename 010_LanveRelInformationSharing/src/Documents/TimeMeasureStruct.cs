/*
 * Value pair grouping a measured value with a slicer, visible only inside this assembly.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.Documents
{
    internal struct TimeMeasureStruct
    {
        public MeasuredValue measuredValue;
        public ISlicer slicer;
    }
}
