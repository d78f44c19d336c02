/*
 * Holds state for one measure: the measure dimension and original calculation given to the
 * constructor, plus empty lists of fundamental and embedded measures. NewMeasure, the two queries
 * and ValueIfNull are settable and stay null until assigned. GetEmbeddedSlicer searches
 * EmbeddedQuery for the slicer of a given dimension.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Databases;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using System.Collections.Generic;

    public class MeasureAttributes
    {
        private IDimension measureDim;
        private IAssignable originMeasure;
        private AssignableCollection fundamentalMeasures;
        private List<DummyMeasure> embeddedMeasures;
        private IAssignable newMeasure;
        private Query embeddedQuery;
        private Query remoteQuery;
        private object valueIfNull;

        /// <summary>
        /// Both lists start empty so callers can add to them directly, and NewMeasure starts null.
        /// </summary>
        public MeasureAttributes(IAssignable originCalculation, IDimension measureDim)
        {
            this.measureDim = measureDim;
            this.originMeasure = originCalculation;
            this.fundamentalMeasures = new AssignableCollection();
            this.embeddedMeasures = new List<DummyMeasure>();
            this.newMeasure = null;
        }

        public IDimension MeasureDim
        {
            get { return measureDim; }
            set { measureDim = value; }
        }

        public IAssignable OriginMeasure
        {
            get { return originMeasure; }
            set { originMeasure = value; }
        }

        public AssignableCollection FundamentalMeasures
        {
            get { return fundamentalMeasures; }
            set { fundamentalMeasures = value; }
        }

        public List<DummyMeasure> EmbeddedMeasures
        {
            get { return embeddedMeasures; }
            set { embeddedMeasures = value; }
        }

        public IAssignable NewMeasure
        {
            get { return newMeasure; }
            set { newMeasure = value; }
        }

        public object ValueIfNull
        {
            get { return valueIfNull; }
            set { valueIfNull = value; }
        }

        public Query EmbeddedQuery
        {
            get { return embeddedQuery; }
            set { embeddedQuery = value; }
        }

        public Query RemoteQuery
        {
            get { return remoteQuery; }
            set { remoteQuery = value; }
        }

        /// <summary>
        /// Searches rows before columns and checks only the first slicer of each entry. It returns
        /// the first slicer whose dimensionality matches according to Helpers.IsSameDimension, or
        /// null if none does. EmbeddedQuery must be set, and each row and column visited must have
        /// at least one slicer. If the dimension appears on both axes, the row slicer is returned.
        /// </summary>
        public ISlicer GetEmbeddedSlicer(IDimension dimension)
        {
            for (int i = 0; i < EmbeddedQuery.Rows.Count; i++)
            {
                // Entries whose first slicer has no dimensionality are skipped instead of being
                // passed to IsSameDimension.
                if (EmbeddedQuery.Rows[i].Slicers[0].Dimensionality != null && Helpers.IsSameDimension(EmbeddedQuery.Rows[i].Slicers[0].Dimensionality, dimension))
                {
                    return EmbeddedQuery.Rows[i].Slicers[0];
                }
            }

            for (int j = 0; j < EmbeddedQuery.Columns.Count; j++)
            {
                if (EmbeddedQuery.Columns[j].Slicers[0].Dimensionality != null && Helpers.IsSameDimension(EmbeddedQuery.Columns[j].Slicers[0].Dimensionality, dimension))
                {
                    return EmbeddedQuery.Columns[j].Slicers[0];
                }
            }

            return null;
        }
    }
}
