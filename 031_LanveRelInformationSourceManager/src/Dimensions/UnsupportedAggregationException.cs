/*
 * Rejects a numeric aggregation type applied to a dimension that DimensionSettings does not
 * classify as numeric. Verify throws with the dimension's caption in the message. Every other
 * pairing passes, including non-numeric aggregations on any dimension.
 */
using System;

using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;

namespace LanveRel.InformationSourceManager.Dimensions
{
    public class UnsupportedAggregationException : Exception
    {
        #region Constructors

        public static void Verify(IDimension dim, AggTypes aggType)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            // Example: a text dimension with a numeric aggregation throws. The same dimension with
            // a non-numeric aggregation passes.
            if (!DimensionSettings.IsNumericDimension(dim) && DimensionSettings.IsNumericAggregationType(aggType))
                throw new UnsupportedAggregationException(dim.Caption + " isn't a numeric dimension, but a numeric aggregation was applied over it");
        }

        public UnsupportedAggregationException(string message)
            : base(message)
        {
        }

        public UnsupportedAggregationException()
        {

        }

        #endregion
    }
}
