/*
 * Pairs a continuous-format stop with the number evaluated for it. This pair is what the Resolve
 * overloads receive as their min and max arguments.
 */
using System;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class ContinuousFormatStopEvaluationData<TValue>
    {
        public ContinuousFormatStopEvaluationData(ContinuousFormatStop<TValue> stop, Double evaluatedValue)
        {
            Stop = stop;
            EvaluatedValue = evaluatedValue;
        }

        public ContinuousFormatStop<TValue> Stop
        {
            get;
            private set;
        }

        public Double EvaluatedValue
        {
            get;
            private set;
        }
    }
}
