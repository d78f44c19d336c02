/*
 * Mutable holder for the settings and results of one synchronization: the option, filters, error
 * callback, source database and table schema, plus a description, a time and statistics. Each
 * property is a plain field accessor with no validation, so callers fill in what they need after
 * construction.
 */
using Prism.Libraries.QuestionComposition.Data;
using System;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Represents metadata associated with a specific synchronization.
    /// </summary>
    public class SynchronizationInfo
    {
        private SynchronizationOption option;
        private SlicerCollection syncFilters;
        private InsertTableCallback errorsCallback;

        private IDatabase sourceDatabase;
        private ITableSchema sourceTableSchema;
        private string synchronizationDescription;
        private DateTime synchronizationTime;
        private DBStatistics synchronizationStatistics;

        /// <summary>
        /// The option defaults to Replace and every reference field starts null.
        /// synchronizationTime is never assigned here, so it stays default(DateTime), which is
        /// DateTime.MinValue, until it is set.
        /// </summary>
        public SynchronizationInfo()
        {
            option = SynchronizationOption.Replace;
            syncFilters = null;
            errorsCallback = null;
            sourceDatabase = null;
            sourceTableSchema = null;
            synchronizationDescription = null;
            synchronizationStatistics = null;
        }

        public DateTime SynchronizationTime
        {
            get { return synchronizationTime; }
            set { synchronizationTime = value; }
        }

        public SynchronizationOption Option
        {
            get { return option; }
            set { option = value; }
        }

        /// <summary>
        /// Stays null unless assigned, so readers must handle that case.
        /// </summary>
        public SlicerCollection SyncFilters
        {
            get { return syncFilters; }
            set { syncFilters = value; }
        }

        /// <summary>
        /// This is also null until a callback is set.
        /// </summary>
        public InsertTableCallback ErrorsCallback
        {
            get { return errorsCallback; }
            set { errorsCallback = value; }
        }

        /// <summary>
        /// The source database and schema both start null and are set independently; nothing here
        /// keeps them consistent.
        /// </summary>
        public IDatabase SourceDatabase
        {
            get { return sourceDatabase; }
            set { sourceDatabase = value; }
        }

        public ITableSchema SourceTableSchema
        {
            get { return sourceTableSchema; }
            set { sourceTableSchema = value; }
        }

        public string SynchronizationDescription
        {
            get { return synchronizationDescription; }
            set { synchronizationDescription = value; }
        }

        /// <summary>
        /// This stays null until statistics are assigned.
        /// </summary>
        public DBStatistics SynchronizationStatistics
        {
            get { return synchronizationStatistics; }
            set { synchronizationStatistics = value; }
        }
    }
}
