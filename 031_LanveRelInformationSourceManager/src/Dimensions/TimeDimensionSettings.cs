/*
 * Wraps a time dimension of a data source document as dimension settings, adding null checks and
 * leaving schema updates to the base class.
 */
using Prism.Libraries.QuestionComposition.Databases;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using System.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Dimensions
{
    public class TimeDimensionSettings: DimensionSettings
    {
        internal TimeDimensionSettings(DataSourceDocument dsdoc, ITimeDimension dim): base(dsdoc, dim)
        {
            // These checks run only after the base constructor has already received both
            // arguments.
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
        }

        public override void Update(Prism.Libraries.QuestionComposition.Databases.ITableSchema newSchema)
        {
            // Adds nothing time-specific to the base update.
            base.Update(newSchema);
        }
    }
}
