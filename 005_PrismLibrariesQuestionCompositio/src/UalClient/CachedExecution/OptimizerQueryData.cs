/*
 * Bundles the remote, registered and embedded queries with a list of MeasureAttributes and a
 * ByPass flag. For each query, an Axes property builds a new Query on the same data source. That
 * query holds only what GetWithoutMeasures returns from the source's scope, rows and columns.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    using Prism.Libraries.QuestionComposition.Data;
    using System.Collections.Generic;

    public class OptimizerQueryData
    {
        private Query remoteQuery;
        private Query registerdQuery;
        private Query embeddedQuery;
        private List<MeasureAttributes> measuresAttributes;
        private bool byPass;

        /// <summary>
        /// Only the measure list is created here; the three queries stay null until set, and ByPass
        /// starts false.
        /// </summary>
        public OptimizerQueryData()
        {
            measuresAttributes = new List<MeasureAttributes>();
        }

        public Query RemoteQuery
        {
            get { return remoteQuery; }
            set { remoteQuery = value; }
        }

        /// <summary>
        /// Builds a fresh Query on every read, so changes made to the result are not kept between
        /// reads. RemoteQuery must be set before this is read.
        /// </summary>
        public Query AxesRemoteQuery
        {
            get 
            {
                Query q = new Query(remoteQuery.DataSource);

                q.Scope.AddRange(remoteQuery.Scope.GetWithoutMeasures());
                q.Rows.AddRange(remoteQuery.Rows.GetWithoutMeasures());
                q.Columns.AddRange(remoteQuery.Columns.GetWithoutMeasures());
                return q;
            }
        }

        public Query EmbeddedQuery
        {
            get { return embeddedQuery; }
            set { embeddedQuery = value; }
        }

        /// <summary>
        /// Same construction as AxesRemoteQuery, applied to the embedded query, which must be set
        /// first.
        /// </summary>
        public Query AxesEmbeddedQuery
        {
            get
            {
                Query q = new Query(embeddedQuery.DataSource);

                q.Scope.AddRange(embeddedQuery.Scope.GetWithoutMeasures());
                q.Rows.AddRange(embeddedQuery.Rows.GetWithoutMeasures());
                q.Columns.AddRange(embeddedQuery.Columns.GetWithoutMeasures());
                return q;
            }
        }

        public Query RegisterdQuery
        {
            get { return registerdQuery; }
            set { registerdQuery = value; }
        }

        /// <summary>
        /// Same construction as AxesRemoteQuery, applied to the registered query; RegisterdQuery
        /// must be set first.
        /// </summary>
        public Query AxesRegisterdQuery
        {
            get
            {
                Query q = new Query(registerdQuery.DataSource);

                q.Scope.AddRange(registerdQuery.Scope.GetWithoutMeasures());
                q.Rows.AddRange(registerdQuery.Rows.GetWithoutMeasures());
                q.Columns.AddRange(registerdQuery.Columns.GetWithoutMeasures());
                return q;
            }
        }

        public List<MeasureAttributes> MeasureAttributes
        {
            get { return measuresAttributes; }
            set { measuresAttributes = value; }
        }

        public bool ByPass
        {
            get { return byPass; }
            set { byPass = value; }
        }

    }
}
