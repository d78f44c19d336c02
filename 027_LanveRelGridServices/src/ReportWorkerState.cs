using System.ComponentModel;
using Prism.Libraries.QuestionComposition.UalClient;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Progress of a paged population run on a BackgroundWorker (Report.IncrementalRefresh,
    /// BatchRefreshFromRemoteReader; 010 GridView starts the worker with it as argument).
    /// </summary>
    public class ReportWorkerState
    {
        private BackgroundWorker worker;
        private IUalDataReader reader;
        private DoWorkEventArgs eventArgs;
        private int numberOfPopulatedPagesPerCall = -1;
        private int pageSize;
        private int currentPage;
        private int currentRow;
        private int totalPages;
        private int pageInProgress;
        private int progress;
        private int maxRows;

        public ReportWorkerState()
        {
        }

        public ReportWorkerState(BackgroundWorker worker)
        {
            this.worker = worker;
        }

        public ReportWorkerState(IUalDataReader reader, BackgroundWorker worker)
        {
            this.reader = reader;
            this.worker = worker;
        }

        /// <summary>
        /// Starts a new run: nothing populated yet.
        /// </summary>
        public void Restart()
        {
            currentPage = 0;
            currentRow = 0;
            totalPages = 0;
            pageInProgress = 0;
            progress = 0;
        }

        /// <summary>
        /// True while no page of the current run has been populated.
        /// </summary>
        public bool IsEmpty
        {
            get { return currentPage == 0 && currentRow == 0; }
        }

        /// <summary>
        /// Rows of the result being populated (set by Report when it reads the result).
        /// </summary>
        public int MaxRows
        {
            get { return maxRows; }
            set { maxRows = value; }
        }

        public BackgroundWorker Worker
        {
            get { return worker; }
            set { worker = value; }
        }

        public IUalDataReader Reader
        {
            get { return reader; }
            set { reader = value; }
        }

        public DoWorkEventArgs EventArgs
        {
            get { return eventArgs; }
            set { eventArgs = value; }
        }

        /// <summary>
        /// Pages populated before IncrementalRefresh returns; 0 or less populates everything.
        /// </summary>
        public int NumberOfPopulatedPagesPerCall
        {
            get { return numberOfPopulatedPagesPerCall; }
            set { numberOfPopulatedPagesPerCall = value; }
        }

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }

        public int CurrentRow
        {
            get { return currentRow; }
            set { currentRow = value; }
        }

        public int TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; }
        }

        public int PageInProgress
        {
            get { return pageInProgress; }
            set { pageInProgress = value; }
        }

        public int Progress
        {
            get { return progress; }
            set { progress = value; }
        }
    }
}
