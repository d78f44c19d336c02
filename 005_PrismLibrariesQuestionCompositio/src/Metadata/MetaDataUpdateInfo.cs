/*
 * Tracks one metadata update: the new dimensions and measures, each optionally paired with the
 * definition it replaces, plus lists of existing dimensions and measures to drop. Callers fill it
 * through the two Add overloads. Each Add appends to an ordered list, which the counts and index
 * accessors read. When a previous definition is given, Add also records a new-to-previous entry in
 * a map, which GetPreviousDef, HasPreviousDef and the pair lookups read. GetMapperUndo turns this
 * data around into a second instance that reverts the update: each pair is reversed, and each item
 * added without a previous definition is listed for removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Metadata
{
    /// <summary>
    /// Represents metadata in update process
    /// </summary>
    public class MetaDataUpdateInfo
    {
        /// <summary>
        /// Chooses which side of a stored pair the pair lookups test. New tests the map key, which
        /// is the added definition. Old tests the value, which is the definition it replaced.
        /// </summary>
        public enum By { New, Old }


        /// <summary>
        /// Every added item, in call order. The index accessors and counts read these, and undo
        /// generation walks them to find items that have no previous definition.
        /// </summary>
        private List<MetaDataMeasure> _measures = null;
        private List<MetaDataDimension> _dimensions = null;

        /// <summary>
        /// Maps each added item to the item it replaces. Items added with a null previous
        /// definition appear only in the lists above, never here.
        /// </summary>
        private Dictionary<MetaDataMeasure, MetaDataMeasure> _measureMap = null;
        private Dictionary<MetaDataDimension, MetaDataDimension> _dimMap = null;


        private ITableSchema _tschema;
        /// <summary>
        /// Starts null and is filled only through InternalSchema. GetMapperUndo does not copy it to
        /// the undo instance.
        /// </summary>
        private ITableSchema _itschema;

        private MetaDataDefinition _mdd;

        private bool _hasNewFields = false;
        private bool _RemoveExistingDimensions = false;

        /// <summary>
        /// These stay null until assigned through the properties or by undo generation.
        /// RemoveExistingDimensions and RemoveExistingMeasures treat null and empty alike as
        /// nothing to remove.
        /// </summary>
        private List<MetaDataDimension> _dimensionsToRemove = null;
        private List<MetaDataMeasure> _measuresToRemove = null;

        /// <summary>
        /// Both arguments are checked for null up front. The lists and maps start empty rather than
        /// null, so the members below can use them without their own checks.
        /// </summary>
        public MetaDataUpdateInfo(ITableSchema tschema, MetaDataDefinition mdd)
        {
            PrismNullArgumentException.VerifyNotNull(tschema, "tschema");
            PrismNullArgumentException.VerifyNotNull(mdd, "mdd");

            _tschema = tschema;
            _itschema = null;
            _mdd = mdd;

            _measures = new List<MetaDataMeasure>();
            _dimensions = new List<MetaDataDimension>();

            _dimMap = new Dictionary<MetaDataDimension, MetaDataDimension>();
            _measureMap = new Dictionary<MetaDataMeasure, MetaDataMeasure>();
        }


        /// <summary>
        /// The dimension is always appended to the list, and is paired with prevdim only when
        /// prevdim is not null. Dictionary.Add throws ArgumentException if newdim is already a key,
        /// and by then the list append has already happened.
        /// </summary>
        public void Add(MetaDataDimension newdim, MetaDataDimension prevdim)
        {
            PrismNullArgumentException.VerifyNotNull(newdim, "newdim");

            _dimensions.Add(newdim);

            if (prevdim != null)
            {

                _dimMap.Add(newdim, prevdim);
            }

        }

        /// <summary>
        /// Same rules as the dimension overload: the measure is always listed, and is paired only
        /// when a previous measure is given.
        /// </summary>
        public void Add(MetaDataMeasure newmeasure, MetaDataMeasure previousmeausre)
        {
            PrismNullArgumentException.VerifyNotNull(newmeasure, "newmeasure");

            _measures.Add(newmeasure);
            if (previousmeausre != null)
            {
                _measureMap.Add(newmeasure, previousmeausre);
            }


        }

        public MetaDataDefinition MDD
        {
            get
            {
                return _mdd;
            }
        }

        public ITableSchema TableSchema
        {
            get
            {
                return _tschema;
            }
        }

        public ITableSchema InternalSchema
        {
            get
            {
                return _itschema;
            }
            set
            {
                _itschema = value;
            }
        }

        public int CountMeasures
        {
            get
            {
                return _measures.Count;
            }
        }

        public int CountDimensions
        {
            get
            {
                return _dimensions.Count;
            }
        }

        public bool HasNewFields
        {
            get
            {
                return _hasNewFields;
            }
            set
            {
                _hasNewFields = value;
            }
        }


        /// <summary>
        /// True only for a list that is non-null and non-empty. For example, an assigned empty list
        /// still reports false.
        /// </summary>
        public bool RemoveExistingDimensions
        {
            get
            {
                return ((_dimensionsToRemove == null) || (_dimensionsToRemove.Count <= 0)) ? false : true;
            }
        }

        public bool RemoveExistingMeasures
        {
            get
            {
                return ((_measuresToRemove == null) || (_measuresToRemove.Count <= 0)) ? false : true;
            }
        }

        public List<MetaDataDimension> DimensionsToRemove
        {
            get
            {
                return _dimensionsToRemove;
            }
            set
            {
                _dimensionsToRemove = value;
            }
        }

        public List<MetaDataMeasure> MeasuresToRemove
        {
            get
            {
                return _measuresToRemove;
            }
            set
            {
                _measuresToRemove = value;
            }
        }




        /// <summary>
        /// Valid indexes run from 0 to CountMeasures - 1, in the order the measures were added. An
        /// index outside that range is passed to the shared IndexOutOfRange helper before the list
        /// is read.
        /// </summary>
        public MetaDataMeasure GetMeasureAt(int index)
        {
            if (index < 0 || index >= _measures.Count)
            {
                Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, _measures.Count);
            }

            return _measures[index];
        }

        public MetaDataDimension GetDimensionAt(int index)
        {
            if (index < 0 || index >= _dimensions.Count)
            {
                Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, _dimensions.Count);
            }

            return _dimensions[index];
        }

        /// <summary>
        /// Returns null for a dimension that was added without a previous definition or was never
        /// added, because TryGetValue leaves the out value at its default on a miss. A null
        /// argument makes the dictionary throw ArgumentNullException.
        /// </summary>
        public MetaDataDimension GetPreviousDef(MetaDataDimension newdef)
        {
            MetaDataDimension toReturn = null;
            _dimMap.TryGetValue(newdef, out toReturn);

            return toReturn;
        }


        public MetaDataMeasure GetPreviousDef(MetaDataMeasure newdef)
        {
            MetaDataMeasure toReturn = null;
            _measureMap.TryGetValue(newdef, out toReturn);

            return toReturn;
        }


        /// <summary>
        /// True exactly when GetPreviousDef would find a mapping, so callers can tell a replaced
        /// item from a brand-new one.
        /// </summary>
        public bool HasPreviousDef(MetaDataMeasure newdef)
        {
            return _measureMap.ContainsKey(newdef);
        }

        public bool HasPreviousDef(MetaDataDimension newdef)
        {
            return _dimMap.ContainsKey(newdef);
        }


        /// <summary>
        /// Scans the pairs in order and returns the first whose chosen side has a matching
        /// BaseColumn, compared ignoring case under the invariant culture, and whose first level
        /// has the given type. A dimension whose BaseColumn matches must have at least one level,
        /// because Levels[0] is read. With no match, the result is a pair with both sides null.
        /// Example: given new D1 with BaseColumn "Region" paired to old D0, asking for "REGION"
        /// with D1's first level type and By.New returns that pair.
        /// </summary>
        public KeyValuePair<MetaDataDimension, MetaDataDimension> GetDimenionPair(String baseColumn, LevelTypes firstLevelType, By by)
        {
            KeyValuePair<MetaDataDimension, MetaDataDimension> toReturn = new KeyValuePair<MetaDataDimension, MetaDataDimension>(null, null);

            if (_dimMap == null)
            {
                return toReturn;
            }

            foreach (KeyValuePair<MetaDataDimension, MetaDataDimension> kvp in _dimMap)
            {
                if (by == By.New)
                {
                    if (kvp.Key.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase)
                        && kvp.Key.Levels[0].LevelType.Equals(firstLevelType)
                        )
                    {
                        return kvp;
                    }
                }
                else if (by == By.Old)
                {

                    if (kvp.Value.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase)
                        && kvp.Value.Levels[0].LevelType.Equals(firstLevelType)
                        )
                    {
                        return kvp;
                    }
                }
            }


            return toReturn;
        }



        /// <summary>
        /// Does the same scan as GetDimenionPair but matches on BaseColumn only, and searches the
        /// new side by default. Only the map is searched, so a measure added without a previous
        /// definition is never found here.
        /// </summary>
        public KeyValuePair<MetaDataMeasure, MetaDataMeasure> GetMeasurePair(String baseColumn, By by = By.New)
        {
            KeyValuePair<MetaDataMeasure, MetaDataMeasure> toReturn = new KeyValuePair<MetaDataMeasure, MetaDataMeasure>(null, null);

            if (_dimMap == null)
            {
                return toReturn;
            }

            foreach (KeyValuePair<MetaDataMeasure, MetaDataMeasure> kvp in _measureMap)
            {
                if (by == By.New)
                {
                    if (kvp.Key.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase)
                        )
                    {
                        return kvp;
                    }
                }
                else if (by == By.Old)
                {
                    if (kvp.Value.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase)
                        )
                    {
                        return kvp;
                    }
                }
            }


            return toReturn;
        }


        /// <summary>
        /// Walks the map keys and compares each with ==, so only items added together with a
        /// previous definition count as mapped.
        /// </summary>
        private bool IsMapped(MetaDataDimension dim)
        {
            if (_dimMap == null)
            {
                return false;
            }


            foreach (KeyValuePair<MetaDataDimension, MetaDataDimension> kvp in _dimMap)
            {
                if (kvp.Key == dim)
                {
                    return true;
                }
            }


            return false;
        }


        private bool IsMapped(MetaDataMeasure measure)
        {
            if (_measureMap == null)
            {
                return false;
            }


            foreach (KeyValuePair<MetaDataMeasure, MetaDataMeasure> kvp in _measureMap)
            {
                if (kvp.Key == measure)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Adds each stored pair to the undo instance with the roles swapped: the old definition
        /// becomes the added item, and the new one becomes its previous definition.
        /// </summary>
        private void GenerateUndoDimensionTuples(MetaDataUpdateInfo mapperUndo)
        {
            foreach (KeyValuePair<MetaDataDimension, MetaDataDimension> kvp in _dimMap)
            {
                MetaDataDimension oldVersion = kvp.Value;
                MetaDataDimension newVersion = kvp.Key;

                mapperUndo.Add(oldVersion, newVersion);
            }
        }


        private void GenerateUndoMeasureTuples(MetaDataUpdateInfo mapperUndo)
        {
            foreach (KeyValuePair<MetaDataMeasure, MetaDataMeasure> kvp in _measureMap)
            {
                MetaDataMeasure oldVersion = kvp.Value;
                MetaDataMeasure newVersion = kvp.Key;

                mapperUndo.Add(oldVersion, newVersion);
            }
        }


        /// <summary>
        /// Makes sure the undo list exists, then adds each dimension that this update introduced
        /// without a previous definition, since undoing the update means dropping it. A new list is
        /// created only when the current one is null or empty; a non-empty list already on the undo
        /// instance is appended to.
        /// </summary>
        private void GenerateUndoDimensionsToRemove(MetaDataUpdateInfo mapperUndo)
        {
            if (mapperUndo.RemoveExistingDimensions == false)
            {
                mapperUndo.DimensionsToRemove = new List<MetaDataDimension>();
            }

            foreach (MetaDataDimension dim in _dimensions)
            {
                if (IsMapped(dim) == false)
                {
                    mapperUndo.DimensionsToRemove.Add(dim);
                }
            }
        }


        private void GenerateUndoMeasuresToRemove(MetaDataUpdateInfo mapperUndo)
        {

            if (mapperUndo.RemoveExistingMeasures == false)
            {
                mapperUndo.MeasuresToRemove = new List<MetaDataMeasure>();
            }

            foreach (MetaDataMeasure measure in _measures)
            {
                if (IsMapped(measure) == false)
                {
                    mapperUndo.MeasuresToRemove.Add(measure);
                }
            }
        }


        /// <summary>
        /// If either argument is null, this returns null instead of throwing as the constructor
        /// would. Example: an update holding dimension A paired with old A0, plus dimension B with
        /// no previous definition, yields an undo that lists only A0, mapped to A, with
        /// DimensionsToRemove set to [B].
        /// </summary>
        public MetaDataUpdateInfo GetMapperUndo(ITableSchema oldSchema, MetaDataDefinition oldMDD)
        {
            if ((oldSchema == null) || (oldMDD == null))
            {
                return null;
            }

            MetaDataUpdateInfo mapperUndo = new MetaDataUpdateInfo(oldSchema, oldMDD);
            // The undo is marked as adding no new fields, whatever this instance's own flag says.
            mapperUndo._hasNewFields = false;

            this.GenerateUndoDimensionTuples(mapperUndo);
            this.GenerateUndoMeasureTuples(mapperUndo);
            this.GenerateUndoDimensionsToRemove(mapperUndo);
            this.GenerateUndoMeasuresToRemove(mapperUndo);

            return mapperUndo;
        }


    }
}
