/*
 * Holds the rows of a report header in a collection that starts empty when the header is built and
 * is exposed through a read-only property.
 */
namespace LanveRel.GridServices
{
	public class ReportHeader 
	{
        protected ReportRowCollection rows;

        public ReportHeader(int numberOfRows) 
        {
            this.rows = new ReportRowCollection();
        }

        public ReportRowCollection Rows
        {
            get
            {
                return rows;
            }
        }
	}
}
