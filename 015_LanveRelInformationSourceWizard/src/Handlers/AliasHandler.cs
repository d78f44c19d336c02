using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceWizard.Views;
using LanveRel.InformationSourceWizard.Views.Handlers;

namespace LanveRel.InformationSourceWizard.Handlers
{
    /// <summary>
    /// Builds renamed copies of an old and a new data model so their fields can be paired by name.
    /// Old fields with no counterpart in the new copy get a " *Missing" suffix.
    /// </summary>
    public class AliasHandler
    {
        #region members

        /// <summary>
        /// Field names carrying this suffix count as missing everywhere in this class. Detection
        /// goes only by the ending, so a real column whose name ends this way is treated as missing
        /// too.
        /// </summary>
        const string MissingFieldSuffix = " *Missing";
        /// <summary>
        /// Placeholder for the name and storage properties of the aliased models. The aliased
        /// models are built only for comparison.
        /// </summary>
        const string Dummy = "Dummy";

        private MetaDataDefinition _oldOriginalMDD;
        private MetaDataDefinition _newOriginalMDD;
        private MetaDataDefinition _oldAliasedMDD;
        private MetaDataDefinition _newAliasedMDD;

        private TableSchema _oldAliasedSchema;
        private TableSchema _newAliasedSchema;

        private Dictionary<MetaDataDimension, MetaDataDimension> _oldDimensionMap;
        private Dictionary<MetaDataMeasure, MetaDataMeasure> _oldMeasureMap;
        private Dictionary<MetaDataDimension, MetaDataDimension> _newDimensionMap;
        private Dictionary<MetaDataMeasure, MetaDataMeasure> _newMeasureMap;
        private Dictionary<DataColumn, DataColumn> _oldColumnMap;
        private Dictionary<DataColumn, DataColumn> _newColumnMap;

        #endregion members

        public AliasHandler(MetaDataDefinition oldOriginalMDD, MetaDataDefinition newOriginalMDD)
        {
            // If either model is null, the constructor stops here. Every field then stays null,
            // including the maps, and the properties return null.
            if (oldOriginalMDD == null || newOriginalMDD == null)
                return;

            this._oldOriginalMDD = oldOriginalMDD;
            this._newOriginalMDD = newOriginalMDD;

            // Each aliased schema starts from the original's table properties, with an empty
            // column list. GenerateAliasedSchemas fills the columns.
            this._oldAliasedSchema = new TableSchema(_oldOriginalSchema.ProviderName, _oldOriginalSchema.DatabaseName, _oldOriginalSchema.TableName, _oldOriginalSchema.LastModified, 
                _oldOriginalSchema.CreatedOn, _oldOriginalSchema.Description, _oldOriginalSchema.SchemaName);
            this._newAliasedSchema = new TableSchema(_newOriginalSchema.ProviderName, _newOriginalSchema.DatabaseName, _newOriginalSchema.TableName, _newOriginalSchema.LastModified, 
                _newOriginalSchema.CreatedOn, _newOriginalSchema.Description, _newOriginalSchema.SchemaName);

            this._oldDimensionMap = new Dictionary<MetaDataDimension, MetaDataDimension>();
            this._oldMeasureMap = new Dictionary<MetaDataMeasure, MetaDataMeasure>();
            this._newDimensionMap = new Dictionary<MetaDataDimension, MetaDataDimension>();
            this._newMeasureMap = new Dictionary<MetaDataMeasure, MetaDataMeasure>();

            this._oldColumnMap = new Dictionary<DataColumn, DataColumn>();
            this._newColumnMap = new Dictionary<DataColumn, DataColumn>();

            // Schemas must be generated before the models. GenerateAliasedMDD pairs each dimension
            // and measure through the column maps those schemas fill.
            GenerateAliasedSchemas();
            GenerateAliasedMDD();
        }

        private TableSchema _oldOriginalSchema
        {
            get { return (TableSchema)_oldOriginalMDD.TableSchema; }
            set { _oldOriginalMDD.TableSchema = value; }
        }
        private TableSchema _newOriginalSchema
        {
            get { return (TableSchema)_newOriginalMDD.TableSchema; }
            set { _newOriginalMDD.TableSchema = value; }
        }


        #region Properties

        public MetaDataDefinition OldOriginalMDD
        {
            get { return _oldOriginalMDD; }
            set { _oldOriginalMDD = value; }
        }

        public MetaDataDefinition NewOriginalMDD
        {
            get { return _newOriginalMDD; }
            set { _newOriginalMDD = value; }
        }

        public MetaDataDefinition OldAliasedMDD
        {
            get { return _oldAliasedMDD; }
            set { _oldAliasedMDD = value; }
        }

        public MetaDataDefinition NewAliasedMDD
        {
            get { return _newAliasedMDD; }
            set { _newAliasedMDD = value; }
        }

        public TableSchema OldAliasedSchema
        {
            get { return _oldAliasedSchema; }
        }
        public TableSchema NewAliasedSchema
        {
            get { return _newAliasedSchema; }
        }

        public Dictionary<MetaDataDimension, MetaDataDimension> OldDimensionMap
        {
            get { return _oldDimensionMap; }
        }
        public Dictionary<MetaDataDimension, MetaDataDimension> NewDimensionMap
        {
            get { return _newDimensionMap; }
        }
        public Dictionary<MetaDataMeasure, MetaDataMeasure> OldMeasureMap
        {
            get { return _oldMeasureMap; }
        }
        public Dictionary<MetaDataMeasure, MetaDataMeasure> NewMeasureMap
        {
            get { return _newMeasureMap; }
        }
        #endregion Properties

        #region Alias Retrieval

        #region Helpers

        /// <summary>
        /// This helper for searching pairs of columns maps 
        /// </summary>
        /// <param name="baseColumn"></param>
        /// <param name="colMap"></param>
        /// <returns></returns>
        private KeyValuePair<DataColumn, DataColumn> GetPairByKeySearch(string baseColumn, Dictionary<DataColumn, DataColumn> colMap)
        {
            foreach (KeyValuePair<DataColumn, DataColumn> col in colMap)
            {
                // Matching is case-insensitive under the invariant culture, so "Sales" and "SALES"
                // pair. The first match in dictionary enumeration order wins.
                if (col.Key.Name.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return col;
            }
            // When nothing is found, both Key and Value are null. Callers test Key or Value for
            // null instead of catching an exception.
            return new KeyValuePair<DataColumn, DataColumn>(null, null);
        }

        /// <summary>
        /// This helper for searching pairs of columns maps 
        /// </summary>
        /// <param name="baseColumn"></param>
        /// <param name="colMap"></param>
        /// <returns></returns>
        private KeyValuePair<DataColumn, DataColumn> GetPairByValueSearch(string baseColumn, Dictionary<DataColumn, DataColumn> colMap)
        {
            foreach (KeyValuePair<DataColumn, DataColumn> col in colMap)
            {
                if (col.Value.Name.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return col;
            }
            return new KeyValuePair<DataColumn, DataColumn>(null, null);
        }

        private KeyValuePair<MetaDataDimension, MetaDataDimension> GetPairByKeySearch(string baseColumn, Dictionary<MetaDataDimension, MetaDataDimension> dimMap, LevelTypes firstLevelType)
        {
            foreach (KeyValuePair<MetaDataDimension, MetaDataDimension> pair in dimMap)
            {
                // A base column can back several dimensions, for example a date used for both time
                // and plain grouping. The type of the first level tells them apart, so both must
                // match.
                if (pair.Key.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase) && pair.Key.Levels[0].LevelType.Equals(firstLevelType))
                    return pair;
            }
            return new KeyValuePair<MetaDataDimension, MetaDataDimension>(null, null);
        }

        private KeyValuePair<MetaDataDimension, MetaDataDimension> GetPairByValueSearch(string baseColumn, Dictionary<MetaDataDimension, MetaDataDimension> dimMap, LevelTypes firstLevelType)
        {
            foreach (KeyValuePair<MetaDataDimension, MetaDataDimension> pair in dimMap)
            {
                if (pair.Value.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase) && pair.Value.Levels[0].LevelType.Equals(firstLevelType))
                    return pair;
            }
            return new KeyValuePair<MetaDataDimension, MetaDataDimension>(null, null);
        }


        private KeyValuePair<MetaDataMeasure, MetaDataMeasure> GetPairByKeySearch(string baseColumn, Dictionary<MetaDataMeasure, MetaDataMeasure> measureMap)
        {
            foreach (KeyValuePair<MetaDataMeasure, MetaDataMeasure> pair in measureMap)
            {
                if (pair.Key.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return pair;
            }
            return new KeyValuePair<MetaDataMeasure, MetaDataMeasure>(null, null);
        }

        private KeyValuePair<MetaDataMeasure, MetaDataMeasure> GetPairByValueSearch(string baseColumn, Dictionary<MetaDataMeasure, MetaDataMeasure> measureMap)
        {
            foreach (KeyValuePair<MetaDataMeasure, MetaDataMeasure> measure in measureMap)
            {
                if (measure.Value.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return measure;
            }
            return new KeyValuePair<MetaDataMeasure, MetaDataMeasure>(null, null);
        }

        /// <summary>
        /// Applying the suffix twice leaves one copy. "Region *Missing" stays as it is.
        /// </summary>
        private string ToMissing(string fieldName)
        {
            if (fieldName.EndsWith(MissingFieldSuffix))
                return fieldName;

            return fieldName + MissingFieldSuffix;
        }

        private string FromMissing(string missingFieldName)
        {
            if (!missingFieldName.EndsWith(MissingFieldSuffix))
                return missingFieldName;

            // Only the last occurrence is removed. "Region *Missing" becomes "Region".
            return missingFieldName.Remove(missingFieldName.LastIndexOf(MissingFieldSuffix));
        }

        private bool IsMissingFieldName(string fieldName)
        {
            return fieldName.EndsWith(MissingFieldSuffix);
        }


        #endregion Helpers    

        #endregion Alias Retrieval
        #region Fix MetaData and Mapper

        #region Dimensions

        /// <summary>
        /// This function re-creates the dimensions
        /// Each dimension that should be kept is created over the new mdd
        /// </summary>
        /// <param name="newMDD"></param>
        ///<param name="newMapper"></param>
        ///<param name="oldMapper"></param>
        private void AdjustDimensions(MetaDataDefinition newMDD, MetaDataUpdateInfo newMapper, MetaDataUpdateInfo oldMapper)
        {
            // baseColumn holds the name in the new model's terms. That is the new original column
            // when one exists, otherwise the old original name.
            string baseColumn;
            foreach (MetaDataDimension oldDim in oldMapper.MDD.Dimensions)
            {
                // Dead dimensions keep their stored base column as it is. No column lookup is done
                // for them.
                if (oldDim.IsDeadDimension)
                    baseColumn = oldDim.BaseColumn; //If a dimension is dead then the alias and the base column are the same
                else
                {
                    //supporting missing fields of a living dimension
                    var foundColumns = GetPairByValueSearch(oldDim.BaseColumn, _newColumnMap);
                    // The new column map goes from the original column to its alias. Searching by
                    // value turns an aliased name back into the original column name.
                    var foundField = foundColumns.Key;
                    if (foundField != null)
                        baseColumn = foundField.Name;
                    else
                        baseColumn = GetPairByValueSearch(oldDim.BaseColumn, _oldColumnMap).Key.Name; //If its a missing dimension, get its original base column name, not aliased
                }

                //Initializing a new dimension with the Base column
                MetaDataDimension newDim = newMDD.CreateDimension(baseColumn, oldDim.Caption, oldDim.DimensionType);
                newDim.IsDeadDimension = oldDim.IsDeadDimension;
                newDim.IsNumeric = oldDim.IsNumeric;
                newDim.IsVisible = oldDim.IsVisible;

                //Perserving the same level types
                foreach (MetaDataLevel oldLevel in oldDim.Levels)
                {
                    // Time levels each get their own base column, derived from the level type.
                    // Other dimensions reuse the single base column for every level.
                    if (newDim.DimensionType == DimensionTypes.Time)
                        newDim.CreateLevel(DimensionsWizardHandler.GetTimeLevelBaseColumn(newDim.BaseColumn, oldLevel.LevelType), DimensionSettings.GetLevelCaption(oldLevel.LevelType, oldDim.BaseColumn), oldLevel.LevelType);
                    else
                        newDim.CreateLevel(baseColumn, oldDim.Caption, oldLevel.LevelType);
                }

                //Attempting to find the pair in the ality maps (where at least one value must exist)
                //if the value was found CrateDimension function will find a better dimension
                //to (re)use, otherwise it will create a new one
                KeyValuePair<MetaDataDimension, MetaDataDimension> oldPair = oldMapper.GetDimenionPair(oldDim.BaseColumn, oldDim.Levels[0].LevelType, MetaDataUpdateInfo.By.New);
                MetaDataDimension oldOrigDim = null;
                // With no earlier pairing, null is added. The new dimension then has no link to
                // the old model.
                if (oldPair.Value != null)
                {
                    // The mapper's paired value uses aliased names. Translate it back to an
                    // original column, then find the old original dimension with the same first
                    // level type.
                    string column = GetPairByValueSearch(oldPair.Value.BaseColumn, _oldColumnMap).Key.Name;
                    oldOrigDim = GetPairByKeySearch(column, _oldDimensionMap, newDim.Levels[0].LevelType).Key;
                }  

                newMapper.Add(newDim, oldOrigDim);
            }

            // Runs after every dimension is in newMapper, so the view sees the complete pairing.
            Views.ManageDataSourceContent.ManageFieldDifferencesView.UpdateSynchronizationDimensions(_oldOriginalMDD, newMapper);
        }

        #endregion Dimensions

        #region Measures

        #region Helpers

        /// <summary>
        /// A function for retrieving all the missing measures (measures that exists in the model but doesn't in the schema)
        /// </summary>
        /// <param name="measures"> the measures to search in</param>
        /// <returns>a list of the measures found</returns>
        private List<MetaDataMeasure> GetMissingMeasures(MetaDataMeasureDictionary measures)
        {
            var missingMeasures = new List<MetaDataMeasure>();
            foreach (MetaDataMeasure measure in measures)
            {
                if (IsMissingFieldName(measure.BaseColumn))
                    missingMeasures.Add(measure);
            }
            return missingMeasures;
        }

        /// <summary>
        /// A function for retrieving all the living measures (measures that are not marked as missing)
        /// </summary>
        /// <param name="measures"> the measures to search in</param>
        /// <returns>a list of the measures found</returns>
        private List<MetaDataMeasure> GetLivingMeasures(MetaDataMeasureDictionary measures)
        {
            var foundMeasures = new List<MetaDataMeasure>();
            foreach (MetaDataMeasure measure in measures)
            {
                if (!IsMissingFieldName(measure.BaseColumn))
                    foundMeasures.Add(measure);
            }
            return foundMeasures;
        }

        #endregion Helpers   

        /// <summary>
        /// This function re-creates the measures in the new mdd
        /// </summary>
        /// <param name="newMDD"></param>
        /// <param name="newMapper"></param>
        /// <param name="oldMapper"></param>
        private void AdjustMeasures(MetaDataDefinition newMDD, MetaDataUpdateInfo newMapper, MetaDataUpdateInfo oldMapper)
        {
            //1. create a measures dimension for the mdd
            var newMeasuresLevel = MetaDataDefinitionWizardHandler.CreateMeasuresDimension(newMDD);

            //2. Adjust missing measures and add thep pairs (the first)
            AdjustMeasures(newMeasuresLevel, newMDD, newMapper, oldMapper, GetMissingMeasures(oldMapper.MDD.MeasureDimensions[0].Levels[0].Measures));

            //3. Adjust living measures and add thep pairs (the second)
            AdjustMeasures(newMeasuresLevel, newMDD, newMapper, oldMapper, GetLivingMeasures(oldMapper.MDD.MeasureDimensions[0].Levels[0].Measures));
        }

        /// <summary>
        /// This method creates the measures
        /// </summary>
        /// <param name="newMeasuresLevel"> A new level in which the new measures are saved</param>
        /// <param name="newMDD"></param>
        /// <param name="newMapper"></param>
        /// <param name="oldMapper"></param>
        /// <param name="measures"> A list of measures passed from its host function that says wether the functino should execute a missing or an exisiting measures or </param>
        private void AdjustMeasures(MetaDataLevel newMeasuresLevel, MetaDataDefinition newMDD, MetaDataUpdateInfo newMapper, MetaDataUpdateInfo oldMapper, List<MetaDataMeasure> measures)
        {
            //3. for each old measure, create a new measure and add it to the measures dimension
            foreach (MetaDataMeasure oldMeasure in measures)
            {
                //3.1. Extracting all the informatino from the old mapper/ mdd
                string baseColumn = DimensionsWizardHandler.GetMeasureBaseColumn(oldMeasure.BaseColumn, false);
                // The measure's base column is first reduced to its column part by
                // GetMeasureBaseColumn, then looked up among the aliases.
                var foundColumns = GetPairByValueSearch(baseColumn, _newColumnMap);
                var foundField = foundColumns.Key;
                string alias;
                if (foundField != null)
                    alias = foundField.Name;
                else
                    alias = GetPairByValueSearch(baseColumn, _oldColumnMap).Key.Name; //If its a missing dimension, get its original base column name, not aliased
                // A measure that was already missing keeps its suffix. The lookup above uses the
                // aliased name, and the alias found would otherwise lose the mark.
                if (IsMissingFieldName(baseColumn))
                    alias = alias + MissingFieldSuffix;

                //3.2. Creating a new measures with all the informatino
                MetaDataMeasure newMeasure = newMeasuresLevel.CreateMeasure(alias, oldMeasure.Caption, oldMeasure.Aggregation);
                newMeasure.IsNumeric = oldMeasure.IsNumeric;
                // Missing measures are always hidden, whatever their earlier visibility was.
                newMeasure.IsVisible = IsMissingFieldName(baseColumn) ? false:oldMeasure.IsVisible;

                //3.3. Searching in the old mapper pair if and for what the old measure was paired with
                //In the end, the we are able to restore the pairs for compare purpose
                KeyValuePair<MetaDataMeasure, MetaDataMeasure> oldPair = oldMapper.GetMeasurePair(oldMeasure.BaseColumn);
                MetaDataMeasure oldOrigMeasure = null;
                if (oldPair.Value != null)
                {
                    string pairBaseColumn = DimensionsWizardHandler.GetMeasureBaseColumn(oldPair.Value.BaseColumn, false);
                    // The aggregation is put back onto the original column name. The old measure
                    // map holds keys in that combined form.
                    string column = DimensionsWizardHandler.To(GetPairByValueSearch(pairBaseColumn, _oldColumnMap).Key.Name, oldMeasure.Aggregation);
                    oldOrigMeasure = GetPairByKeySearch(column, _oldMeasureMap).Key;
                }
                newMapper.Add(newMeasure, oldOrigMeasure);
            }
        }


        #endregion Measures

        #endregion Fix MetaData and Mapper

        #region Generate Aliases

        #region Helpers

        private DataColumn GetField(TableSchema schema, string baseColumn)
        {
            // A null schema gives null, the same as "not found".
            if (schema == null)
                return null;

            for (int i = 0; i < schema.DataColumns.Count; i++)
            {
                if (schema.DataColumns[i].Name.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return schema.DataColumns[i];
            }
            return null;
        }

        private List<string> GetDuplicateFieldAliases(TableSchema schema)
        {
            List<string> duplicates = new List<string>();
            List<string> aliases = new List<string>();

            if (schema == null)
                return duplicates;

            for(int i = 0; i < schema.DataColumns.Count; i++)
            {
                // The second and each later use of an alias is added to the list. The first use is
                // not, so the list can hold repeats, which Contains tolerates.
                if (aliases.Contains(schema.DataColumns[i].Alias))
                    duplicates.Add(schema.DataColumns[i].Alias);
                else
                    aliases.Add(schema.DataColumns[i].Alias);
            }
            return duplicates;
        }

        #endregion Helpers

        /// <summary>
        /// This method generates a new aliased schema from a given schema, and a mapper of pairs between the two sets
        /// </summary>
        /// <param name="schemaFrom"></param>
        /// <param name="schemaTo"></param>
        /// <param name="colMapper"></param>
        /// <param name="markMissingFields">If this is true, then if the field doesn't exists in the new schema, it will have a special suffix of "*Missing"</param>
        private void GenerateAliasedSchema(TableSchema schemaFrom, TableSchema schemaTo, Dictionary<DataColumn, DataColumn> colMapper, bool markMissingFields)
        {
            List<string> duplicates = GetDuplicateFieldAliases(schemaFrom);

            for (int i = 0; i < schemaFrom.DataColumns.Count; i++)
            {
                DataColumn orig = schemaFrom.DataColumns[i];
                // The aliased column takes the original's alias as both its name and its alias.
                // The type and size are copied over.
                DataColumn alias = new DataColumn(orig.Alias, orig.Alias, orig.DataType, orig.DataSize); 
                if (duplicates.Contains(alias.Name))
                    alias.Name = alias.Alias = alias.Name + " (" + orig.Name + ")";
                // Checked against the new aliased schema. That is why the new schema has to be
                // generated first, and why it is passed false for this flag.
                if (markMissingFields && GetField(_newAliasedSchema, alias.Name) == null)
                    alias.Name = alias.Alias = ToMissing(alias.Name);

                schemaTo.DataColumns.Add(alias);
                // Keys are the original columns and values the aliased ones. The lookups elsewhere
                // rely on this direction.
                colMapper.Add(orig, alias);
            }
        }

        private void GenerateAliasedSchemas()
        {
            // New before old. Marking the old fields as missing reads the new aliased schema.
            GenerateAliasedSchema(_newOriginalSchema, _newAliasedSchema, _newColumnMap, false);
            GenerateAliasedSchema(_oldOriginalSchema, _oldAliasedSchema, _oldColumnMap, true);
        }

        /// <summary>
        /// This function generates as aliased mdd ready for comparison using the provided aliased schema. 
        /// </summary>
        /// <param name="mddFrom"></param>
        /// <param name="mddTo"></param>
        /// <param name="dimMap"></param>
        /// <param name="measureMap"></param>
        /// <param name="newSchema"></param>
        /// <param name="colMap"></param>
        private void GenerateAliasedMDD(MetaDataDefinition mddFrom, ref MetaDataDefinition mddTo, Dictionary<MetaDataDimension, MetaDataDimension> dimMap, Dictionary<MetaDataMeasure, MetaDataMeasure> measureMap, TableSchema newSchema, Dictionary<DataColumn, DataColumn> colMap)
        {
            //1. create a new mdd with the same properties as mddFrom
            mddTo = new MetaDataDefinition(Dummy, Dummy, mddFrom.Provider, Dummy, Dummy, newSchema);
            
            //2. Create by dimensions and add them to mddTo
            foreach (MetaDataDimension origDim in mddFrom.Dimensions)
            {
                KeyValuePair<DataColumn, DataColumn> pair = GetPairByKeySearch(origDim.BaseColumn, colMap);
                // Dimensions whose base column has no entry in the column map are left out of the
                // aliased model and of dimMap.
                if (pair.Key == null)
                    continue;   //If there is a result, it is automatically a match

                string baseColumn = pair.Value.Name;

                //2.1 create dimension
                MetaDataDimension newDim = mddTo.CreateDimension(baseColumn, origDim.Caption, origDim.DimensionType);
                newDim.IsDeadDimension = origDim.IsDeadDimension;
                newDim.IsNumeric = origDim.IsNumeric;
                newDim.IsVisible = origDim.IsVisible;


                //2.2 create its levels
                int counter = 0;
                foreach (MetaDataLevel level in origDim.Levels)
                {
                    // Level names are made unique with an index. A dimension "Region" with two
                    // levels gets "Region0" and "Region1".
                    newDim.CreateLevel(newDim.BaseColumn + counter++.ToString(), newDim.Caption, level.LevelType);
                }

                //2.3 add to map
                dimMap.Add(origDim, newDim);
            }

            //3. Create measures and add them to mddTo
            MetaDataLevel newMeasuresLevel = MetaDataDefinitionWizardHandler.CreateMeasuresDimension(mddTo);

            // Only the first level of the first measures dimension is read. At least one must
            // exist, or indexing throws.
            foreach (MetaDataMeasure origMeasure in mddFrom.MeasureDimensions[0].Levels[0].Measures)
            {
                string origBaseColumn = DimensionsWizardHandler.GetMeasureBaseColumn(origMeasure.BaseColumn, false);

                KeyValuePair<DataColumn, DataColumn> pair = GetPairByKeySearch(origBaseColumn, colMap);
                if (pair.Key == null)
                    continue;

                string baseColumn = pair.Value.Name;

                //3.1 Create the measure
                MetaDataMeasure newMeasure = newMeasuresLevel.CreateMeasure(baseColumn, origMeasure.Caption, origMeasure.Aggregation);
                newMeasure.IsNumeric = origMeasure.IsNumeric;
                newMeasure.IsVisible = origMeasure.IsVisible;

                //3.2 Add it to the pairs map
                measureMap.Add(origMeasure, newMeasure);
            }
        }

        private void GenerateAliasedMDD()
        {
            GenerateAliasedMDD(_oldOriginalMDD, ref _oldAliasedMDD, _oldDimensionMap, _oldMeasureMap, _oldAliasedSchema, _oldColumnMap);
            GenerateAliasedMDD(_newOriginalMDD, ref _newAliasedMDD, _newDimensionMap, _newMeasureMap, _newAliasedSchema, _newColumnMap);
        }

        #endregion Generate Aliases

        public MetaDataUpdateInfo AdjustMapperAndMDD(MetaDataUpdateInfo mapper)
        {
            //1. create a new fixed MDD
            MetaDataDefinition fixedMDD = new MetaDataDefinition(_newOriginalMDD.Name, _newOriginalMDD.PhysicalName, _newOriginalMDD.Provider, _newOriginalMDD.Database,
                _newOriginalMDD.OriginalTable, _newOriginalMDD.TableSchema, _newOriginalMDD.CSVSchema);

            //2. create a new fixed mapper
            MetaDataUpdateInfo fixedMapper = new MetaDataUpdateInfo(_newOriginalSchema, fixedMDD);
            // Carried over unchanged. It isn't recomputed from the rebuilt model.
            fixedMapper.HasNewFields = mapper.HasNewFields;

            //3. Fix Dimensions
            AdjustDimensions(fixedMDD, fixedMapper, mapper);

            //4. Fix Measures (only after Fixing Dimensinos)
            AdjustMeasures(fixedMDD, fixedMapper, mapper);

            //5. All that are left are green fields, if exists (all other fields has pairs)
            DimensionsMapperWizardHandler.RemoveGreenFieldsFromSchema(fixedMapper);

            return fixedMapper;
        }
    }
}
