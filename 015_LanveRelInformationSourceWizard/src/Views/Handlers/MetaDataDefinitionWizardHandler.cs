/*
 * Static helpers that build a metadata definition for a file or server connection, and reconcile
 * an old definition with a new one. Dimensions are matched by base column, and measures by the
 * base column returned from DimensionsWizardHandler.GetMeasureBaseColumn; both comparisons ignore
 * case under the invariant culture. The GetMissing methods compare an old definition with a new
 * one. The PassMissing overloads copy that result, or the items for base columns the caller names,
 * into the new definition through AddDimension and AddMeasure; the field and name overloads all
 * lead into the list overloads. Measure access assumes that the first measure dimension has a
 * first level holding the measures, which is what CreateMeasuresDimension builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceWizard.Views.Handlers
{
    public class MetaDataDefinitionWizardHandler
    {
        #region Private Members

        private MetaDataDefinition _mdd;

        #endregion

        #region Public Members

        public MetaDataDefinitionWizardHandler()
        {
            
        }

        public MetaDataDefinition MDD 
        { 
            get { return _mdd; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Projects each field to its Name, keeping their order. A null list gives an empty list
        /// rather than null, so callers can iterate without checking.
        /// </summary>
        public static List<string> GetBaseColumns(List<IDataColumn> fields)
        {
            if (fields == null)
            {
                return new List<string>();
            }

            List<string> baseColumns = new List<string>();

            for (int i = 0; i < fields.Count; i++)
            {
                baseColumns.Add(fields[i].Name);
            }

            return baseColumns;
        }

        public static MetaDataDefinition CreateMetaDataDefinition(string provider, string file, IDatabase db, IDatabaseServer dbServer, string connectionName)
        {
            MetaDataDefinition mdd;

            // A null server marks a file connection, and the file path is passed as both the
            // second and third constructor arguments. A server connection passes the connection
            // name and the database name instead.
            if (dbServer == null)   // File connection
            {
                mdd = new MetaDataDefinition(connectionName, file, file, false, null);
                mdd.Provider = provider;

                return mdd;
            }

            // A null or empty database name falls back to the connection name; for example,
            // DatabaseName "" with connectionName "Sales" passes "Sales" as the third argument.
            string database = string.IsNullOrEmpty(db.DatabaseName) ? connectionName : db.DatabaseName;

            mdd = new MetaDataDefinition(connectionName, connectionName, database, false, null);
            mdd.Provider = provider;

            return mdd;
        }

        /// <summary>
        /// Returns the first dimension whose base column matches, ignoring case. It returns null
        /// when none matches or the dictionary is null, and GetMissingDimensions relies on that
        /// null to detect absence.
        /// </summary>
        public static MetaDataDimension GetDimension(string baseColumn, MetaDataDimensionDictionary dimensions)
        {
            if (dimensions == null)
            {
                return null;
            }

            for (int i = 0; i < dimensions.Count; i++)
            {
                if (dimensions[i].BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                {
                    return dimensions[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every dimension that matches the base column, in dictionary order, so a column
        /// that backs several dimensions yields all of them.
        /// </summary>
        public static List<MetaDataDimension> GetDimensions(string baseColumn, MetaDataDimensionDictionary dimensions)
        {
            if (dimensions == null)
            {
                return new List<MetaDataDimension>();
            }

            List<MetaDataDimension> foundDimensions = new List<MetaDataDimension>();

            for (int i = 0; i < dimensions.Count; i++)
            {
                if (dimensions[i].BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundDimensions.Add(dimensions[i]);
                }
            }

            return foundDimensions;
        }

        /// <summary>
        /// Concatenates the matches for each name in list order. A name repeated in baseColumns
        /// adds its dimensions again, so the result can hold duplicates.
        /// </summary>
        public static List<MetaDataDimension> GetDimensions(List<string> baseColumns, MetaDataDimensionDictionary dimensions)
        {
            if (baseColumns == null || dimensions == null)
            {
                return new List<MetaDataDimension>();
            }

            List<MetaDataDimension> foundDimensions = new List<MetaDataDimension>();

            foreach (string baseColumn in baseColumns)
            {
                foundDimensions.AddRange(GetDimensions(baseColumn, dimensions));
            }

            return foundDimensions;
        }

        // For the given source MDD the method returns all dimensions that do not exists in target MDD
        public static List<MetaDataDimension> GetMissingDimensions(MetaDataDefinition oldMDD, MetaDataDefinition newMDD)
        {
            // Null, not an empty list, signals a missing definition, and the PassMissing overloads
            // check for it.
            if (oldMDD == null || newMDD == null)
            {
                return null;
            }

            List<MetaDataDimension> missingDimensions = new List<MetaDataDimension>();

            foreach (MetaDataDimension dimension1 in oldMDD.Dimensions)
            {
                // The two synchronization columns are excluded with a case-sensitive comparison,
                // unlike the lookups, so they are never reported as missing. For example, old base
                // columns Region, SynchronizationTime and City against a new REGION yield only
                // City.
                if (dimension1.BaseColumn == "SynchronizationTime" || dimension1.BaseColumn == "SynchronizationDescription")
                {
                    continue;
                }

                if (GetDimension(dimension1.BaseColumn, newMDD.Dimensions) == null)
                {
                    missingDimensions.Add(dimension1);
                }
            }

            return missingDimensions;
        }

        /// <summary>
        /// Compares baseColumn with each measure's base column after GetMeasureBaseColumn with
        /// false, so baseColumn must be given in that form. Aggregation is ignored here, so one
        /// column can return several measures.
        /// </summary>
        public static List<MetaDataMeasure> GetMeasures(string baseColumn, MetaDataMeasureDictionary measures)
        {
            if (measures == null)
            {
                return new List<MetaDataMeasure>();
            }

            List<MetaDataMeasure> foundMeasures = new List<MetaDataMeasure>();

            foreach(MetaDataMeasure measure in measures)
            {
                if (DimensionsWizardHandler.GetMeasureBaseColumn(measure.BaseColumn, false).Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundMeasures.Add(measure);
                }
            }

            return foundMeasures;
        }

        public static List<MetaDataMeasure> GetMeasures(List<string> baseColumns, MetaDataMeasureDictionary measures)
        {
            if (baseColumns == null || measures == null)
            {
                return new List<MetaDataMeasure>();
            }

            List<MetaDataMeasure> foundMeasures = new List<MetaDataMeasure>();

            foreach (string baseColumn in baseColumns)
            {
                foundMeasures.AddRange(GetMeasures(baseColumn, measures));
            }

            return foundMeasures;
        }

        /// <summary>
        /// Unlike GetMeasures, a measure must also have the same aggregation. The first such match
        /// is returned, and null means none matched.
        /// </summary>
        public static MetaDataMeasure GetMeasure(string baseColumn, AggregationTypes aggregation, MetaDataMeasureDictionary measures)
        {
            if (measures == null)
            {
                return null;
            }

            foreach (MetaDataMeasure measure in measures)
            {
                if (measure.Aggregation != aggregation)
                {
                    continue;
                }

                if (DimensionsWizardHandler.GetMeasureBaseColumn(measure.BaseColumn, false).Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                {
                    return measure;
                }
            }

            return null;
        }

        public static List<MetaDataMeasure> GetMissingMeasures(MetaDataDefinition oldMDD, MetaDataDefinition newMDD)
        {
            if (oldMDD == null || newMDD == null)
            {
                return null;
            }

            List<MetaDataMeasure> missingMeasures = new List<MetaDataMeasure>();

            // Assumes both definitions hold measures at MeasureDimensions[0].Levels[0], and throws
            // for a definition without them. A measure counts as missing when the new definition
            // has no measure with its column and aggregation, so the same column under two
            // aggregations is checked as two measures.
            foreach (MetaDataMeasure measure1 in oldMDD.MeasureDimensions[0].Levels[0].Measures)
            {
                // The old name is reduced with false, as GetMeasure reduces the new names, so
                // both sides are compared in the same unprefixed form.
                if (GetMeasure(DimensionsWizardHandler.GetMeasureBaseColumn(measure1.BaseColumn, false), measure1.Aggregation, newMDD.MeasureDimensions[0].Levels[0].Measures) == null)
                {
                    missingMeasures.Add(measure1);
                }
            }

            return missingMeasures;
        }

        public static void DisableDimensions(List<string> dimensionBaseColumns, MetaDataDefinition mdd)
        {
            if (dimensionBaseColumns == null || mdd == null)
            {
                return;
            }

            foreach (string dimensionBaseColumn in dimensionBaseColumns)
            {
                // Disable Lookup Tables
                List<MetaDataDimension> dims = GetDimensions(dimensionBaseColumn, mdd.Dimensions);

                if (dims != null)
                {
                    for (int i = 0; i < dims.Count; i++)
                    {
                        // Matching dimensions are both hidden and marked dead, while the measures
                        // on the same column below are only hidden.
                        dims[i].IsVisible = false;
                        dims[i].IsDeadDimension = true;
                    }
                }

                // Disable base measures
                List<MetaDataMeasure> measures = GetMeasures(dimensionBaseColumn, mdd.MeasureDimensions[0].Levels[0].Measures);

                for (int i = 0; i < measures.Count; i++)
                {
                    measures[i].IsVisible = false;
                }
            }
        }

        public static void DisableDimensions(List<IDataColumn> fields, MetaDataDefinition mdd)
        {
            if (fields == null || mdd == null)
            {
                return;
            }

            // Builds the same list that GetBaseColumns would. A null fields list returns early
            // instead of becoming an empty list.
            List<string> dimensionBaseColumns = new List<string>();

            for (int i = 0; i < fields.Count; i++)
            {
                dimensionBaseColumns.Add(fields[i].Name);
            }
            
            DisableDimensions(dimensionBaseColumns, mdd);
        }

        public static void AddDimension(MetaDataDimension dimension, MetaDataDefinition mdd)
        {
            if (dimension == null)
            {
                return;
            }

            // The copy is created through the target definition, so it belongs to mdd. Nothing
            // checks whether mdd already has a dimension on this base column, so calling this
            // twice adds two.
            MetaDataDimension newDimension = mdd.CreateDimension(dimension.BaseColumn, dimension.Caption, dimension.DimensionType,
                dimension.LookupTable, dimension.LookupJoinColumn, dimension.LookupResultColumn);

            newDimension.IsNumeric = dimension.IsNumeric;
            newDimension.IsVisible = dimension.IsVisible;
            newDimension.IsDeadDimension = dimension.IsDeadDimension;

            // Passover Levels
            for (int i = 0; i < dimension.Levels.Count; i++)
            {
                // Only the base column, caption and level type of each level are carried over;
                // other level settings are not copied here.
                newDimension.CreateLevel(dimension.Levels[i].BaseColumn, dimension.Levels[i].Caption, dimension.Levels[i].LevelType);
            }
        }

        public static void AddMeasure(MetaDataMeasure measure, MetaDataDefinition mdd)
        {
            if (measure == null || mdd == null)
            {
                return;
            }

            // The stored base column is rebuilt with the target's OnServer flag, so the copy takes
            // the form GetMeasureBaseColumn gives for that target. Caption and aggregation go into
            // CreateMeasure, and IsNumeric and IsVisible are copied afterwards.
            MetaDataMeasure newMeasure = mdd.MeasureDimensions[0].Levels[0].CreateMeasure(DimensionsWizardHandler.GetMeasureBaseColumn(measure.BaseColumn, mdd.OnServer),
                measure.Caption, measure.Aggregation);

            newMeasure.IsNumeric = measure.IsNumeric;
            newMeasure.IsVisible = measure.IsVisible;
        }

        public static MetaDataLevel CreateMeasuresDimension(MetaDataDefinition mdd)
        {
            // Creates the measure dimension and its single Regular level, and returns the level
            // that measures are created in. The other methods read measures from
            // MeasureDimensions[0].Levels[0], so this level must exist before AddMeasure or the
            // measure lookups run on mdd.
            MetaDataDimension measuresDimension = mdd.CreateDimension(WizardHandler.MEASURE_DIMENSION_NAME, WizardHandler.MEASURE_DIMENSION_CAPTION, DimensionTypes.Measure);
            MetaDataLevel measuresLevel = measuresDimension.CreateLevel(WizardHandler.MEASURE_LEVEL_NAME, WizardHandler.MEASURE_LEVEL_CAPTION, LevelTypes.Regular);

            return measuresLevel;
        }

        public static void PassMissingDimensions(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<MetaDataDimension> missingDimensions)
        {
            if (oldMDD == null || newMDD == null)
            {
                return;
            }

            // A null list means the difference is computed here, while an empty list copies
            // nothing.
            if (missingDimensions == null)
            {
                missingDimensions = GetMissingDimensions(oldMDD, newMDD);
            }

            if (missingDimensions == null)
            {
                return;
            }

            foreach (MetaDataDimension dimension in missingDimensions)
            {
                AddDimension(dimension, newMDD);
            }
        }

        public static void PassMissingDimensions(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<string> missingBaseColumns)
        {
            if (oldMDD == null || newMDD == null)
            {
                return;
            }

            List<MetaDataDimension> dimensions;

            // Named columns take every old dimension on them without checking the new definition,
            // so a column already present there is copied again. Null falls back to the computed
            // difference.
            if (missingBaseColumns != null)
            {
                dimensions = GetDimensions(missingBaseColumns, oldMDD.Dimensions);
            }
            else
            {
                dimensions = GetMissingDimensions(oldMDD, newMDD);
            }

            if (dimensions == null)
            {
                return;
            }

            // Passing the dimension-list variable selects the overload that copies each item
            // through AddDimension.
            PassMissingDimensions(oldMDD, newMDD, dimensions);
        }

        public static void PassMissingDimensions(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<IDataColumn> missingFields)
        {
            if (oldMDD == null || newMDD == null)
            {
                return;
            }

            // GetBaseColumns turns a null field list into an empty one, so null here copies
            // nothing, instead of falling back to the computed difference as the name overload
            // does.
            List<string> missingBaseColumns = GetBaseColumns(missingFields);

            PassMissingDimensions(oldMDD, newMDD, missingBaseColumns);
        }

        public static void PassMissingMeasures(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<MetaDataMeasure> missingMeasures)
        {
            if (oldMDD == null || newMDD == null)
            {
                return;
            }

            if (missingMeasures == null)
            {
                missingMeasures = GetMissingMeasures(oldMDD, newMDD);
            }

            if (missingMeasures == null)
            {
                return;
            }

            foreach (MetaDataMeasure measure in missingMeasures)
            {
                // Visibility is cleared on the source measure itself before AddMeasure copies it.
                // The copy arrives hidden, and the measure in the old definition is hidden as
                // well.
                measure.IsVisible = false;
                AddMeasure(measure, newMDD);
            }
        }

        public static void PassMissingMeasures(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<string> missingBaseColumns)
        {
            if (oldMDD == null || newMDD == null)
            {
                return;
            }

            List<MetaDataMeasure> measures;

            if (missingBaseColumns != null)
            {
                // Named columns select old measures of any aggregation on them, without checking
                // the new definition, so measures already present there are added again.
                measures = GetMeasures(missingBaseColumns, oldMDD.MeasureDimensions[0].Levels[0].Measures);
            }
            else
            {
                measures = GetMissingMeasures(oldMDD, newMDD);
            }

            if (measures == null)
            {
                return;
            }

            PassMissingMeasures(oldMDD, newMDD, measures);
        }

        public static void PassMissingMeasures(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<IDataColumn> missingFields)
        {
            if (oldMDD == null || newMDD == null)
            {
                return;
            }

            // As with dimensions, a null field list becomes an empty list, so no measures are
            // copied.
            List<string> missingBaseColumns = GetBaseColumns(missingFields);

            PassMissingMeasures(oldMDD, newMDD, missingBaseColumns);
        }

        #endregion
    }
}
