/*
 * Keeps the Report passed to its constructor in a protected field that subclasses can reach;
 * Refresh does no work in this class.
 */
namespace LanveRel.GridServices.Matrix
{
    public class GraphStructure
    {
        #region Private members

        protected Report report;
        #endregion Private members
    
        #region Constructor
        public GraphStructure(Report report)
        {
            this.report = report;
        }

        #endregion Constructor
        #region Public Methods
        public void Refresh()
        {
         }
        #endregion Public Methods

    }
}
