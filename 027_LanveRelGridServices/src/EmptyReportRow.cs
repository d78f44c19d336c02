/*
 * Supplies a report row that has no fields: both the field count and the visible-field count are
 * fixed at zero.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices
{
	public class EmptyReportRow : IReportRow
	{
        public EmptyReportRow()
        {
 
        }

        public int Count
        {
            get
            {
                return 0;
            }
        }

        public int CountVisibleFields
        {
            get
            {
                return 0;
            }
        }
    }
}
