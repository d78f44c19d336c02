/*
 * Turns the rows of a tabular query result into a stream of member tuples and cell values, and
 * inserts subtotal rows computed on the fly as the grouping changes. The constructor maps each
 * schema column to a dimension and level, and sizes one tuple slot for each slicer or measure
 * column. Each Read either drains the queue of pending subtotal tuples or reads the next source
 * row. InitializeTuple resolves that row's members through a per-column name cache and the session
 * cache, and SubTotalsHandler feeds the row into the subtotal accumulators. When no rows remain,
 * Read flushes the remaining subtotals and then reports the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Online;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.UalClient
{

    /// <summary>
    /// Presents one tuple and one value at a time through ForegroundMembers and Value, which change
    /// on every successful Read. When a row ends one or more subtotal groups, the row itself is
    /// held back until the subtotal tuples it released have been returned.
    /// </summary>
    public class UalDataReader : IUalDataReader, IDataReader
    {
        #region Members

        /// <summary>
        /// Source of the raw rows. Close nulls it, and HasRows, Close and the other members use
        /// null here to tell that the reader has been closed.
        /// </summary>
        IDbReader tableReader;

        /// <summary>
        /// Parallel to the schema columns: entry i is the dimension and level for column i. Both
        /// entries are null for a column that matches neither a slicer nor a known level, such as
        /// the cell value column.
        /// </summary>
        IDimension[] dimensions;
        ILevel[] levels;
        /// <summary>
        /// The current tuple, one slot per slicer or measure column. InitializeTuple overwrites
        /// this array in place, so a caller that keeps the array returned by ForegroundMembers sees
        /// it change on the next data row.
        /// </summary>
        IMember[] tupleMembers;
        IMember[] tuple;
        /// <summary>
        /// The data row that was held back while its released subtotals are returned. Read restores
        /// it once the subtotal queue is empty.
        /// </summary>
        IMember[] lastTuple;
        Query query;
        object lastValue;
        /// <summary>
        /// One cache per schema column that maps a member's raw key to its unique name, so each
        /// distinct value is built through the data source only once.
        /// </summary>
        Dictionary<string, string>[] memberNames;
        Prism.Libraries.QuestionComposition.Data.DataSource dataSource;
        SubTotalsInfo subTotalsInfo;
        MemberReadOnlyCollection queryMeasures;
        SlicerReadOnlyCollection querySlicers;
        object value;
        /// <summary>
        /// True while Read is returning queued subtotal tuples instead of reading the source.
        /// </summary>
        bool readingSubTotalTuples;
        /// <summary>
        /// Set by the constructor. It also stays true between the empty rows emitted for each
        /// measure when the source has no rows.
        /// </summary>
        bool isFirstCall;
        bool emptyRowForNoResults = false;
        int emptyMeasureIndex = 0;
        bool isClosed;
        /// <summary>
        /// Set once the subtotals flushed at end of data are being returned, so that an empty queue
        /// then means the end rather than a held-back row.
        /// </summary>
        bool lastSubTotals = false;
        bool lowerCaseMemberNames = true;
        /// <summary>
        /// FIFO queue of subtotal tuples and their values that are waiting to be returned by Read.
        /// </summary>
        List<KeyValuePair<IMember[], object>> subTotalTuples = new List<KeyValuePair<IMember[], object>>();

        #endregion

        #region Public methods

        /// <summary>
        /// Set by InitializeEmptyTuple and cleared by InitializeTuple, so it tells whether the
        /// current tuple is a placeholder row for a query that returned nothing.
        /// </summary>
        public bool IsEmpty { get; set; }

        /// <summary>
        /// Collects values by calling Read until it returns false, reports end of row, or the row
        /// array, sized by the source field count, is full.
        /// </summary>
        public bool ReadRow(out object[] row)
        {
            // Read returns one cell value per call, so the array collects up to FieldCount
            // successive tuple values, not the columns of one source row. With FieldCount 3 and 5
            // tuples, the first call fills 3 slots, the second fills 2 and leaves one null, and
            // the third returns false.
            row = new object[tableReader.FieldCount];
            bool returnValue = false;
            bool dummy;
            int index = 0;
            while (Read(out dummy))
            {
                returnValue = true;
                row[index++] = this.Value;
                if (dummy || index == row.Length)
                    break;
            }
            return returnValue;
        }

        public bool Read(out bool isEndOfRow)
        {
            // End of row is never reported here, so ReadRow stops when Read returns false or its row is full.
            isEndOfRow = false;
            bool returnValue = Read();
            return returnValue;
        }

        /// <summary>
        /// The order of work is: the subtotal queue first, then the empty-result rows, then the
        /// next source row, and at the end of data a final subtotal flush. A true result means
        /// ForegroundMembers and Value hold a new tuple.
        /// </summary>
        public bool Read()
        {
            if (readingSubTotalTuples)
            {
                // Takes the next queued subtotal tuple.
                if (subTotalTuples.Count > 0)
                {
                    readingSubTotalTuples = subTotalTuples.Count > 0;
                    tupleMembers = subTotalTuples[0].Key;
                    this.value = subTotalTuples[0].Value;
                    subTotalTuples.RemoveAt(0);
                    return true;
                }

                // The queue is empty. If it was filled by a data row, that row is now returned. If
                // it was the final flush, the reader is done.
                if (!lastSubTotals)
                {
                    tupleMembers = lastTuple;
                    this.value = lastValue;

                    subTotalTuples.Clear();
                    readingSubTotalTuples = false;

                    //Latest Sub Totals should Handled with the next read.
                    //Now there are no more Sub Totals and the actual value collected.
                }
                else
                    return false;
                
                isFirstCall = false;
                return true;
            }

            bool newRowExist = true;

            // The first source read is handled apart so that an empty result can still produce one
            // placeholder row per query measure.
            if (isFirstCall)
            {
                isFirstCall = false;
                if (!tableReader.Read())
                {
                    if (emptyRowForNoResults)
                    {
                        InitializeEmptyTuple(queryMeasures[emptyMeasureIndex]);
                        emptyMeasureIndex++;
                        // isFirstCall stays true while measures remain, so the next call reads the
                        // source again and emits the next measure. With 2 measures, the first two
                        // calls return the empty rows and the third goes on to the normal end of
                        // data.
                        isFirstCall = emptyMeasureIndex < queryMeasures.Count;
                        return true;
                    }
                    newRowExist = false;
                }
            }
            else if (!tableReader.Read())
            {
                newRowExist = false;
                isFirstCall = false;
            }

            #region Calculating Sub Totals

            if (!newRowExist)//if no new row exist
            {
                // End of data: each accumulator is closed from the last to the first. Every
                // subtotal it yields is also pushed through its higher-level accumulators before
                // it is queued, so the subtotals those release come ahead of it in the queue.
                for (int i = subTotalsInfo.DimensionSubTotalsInfo.Count - 1; i >= 0; i--)
                {
                    DimensionalSubTotalsInfo dimensionalSubTotalsInfo = subTotalsInfo.DimensionSubTotalsInfo[i];
                    List<KeyValuePair<IMember[], object>> tempSubTotalTupleAndValues = dimensionalSubTotalsInfo.GetSubTotalTuple();
                    for (int j = 0; j < tempSubTotalTupleAndValues.Count; j++)
                    {
                        //this is where the recursion to Sub Totals of greater hierarchy is sent
                        SubTotalsHandler(dimensionalSubTotalsInfo.DifferantDimensionalSubTotalsInfo, tempSubTotalTupleAndValues[j].Key,
                            tempSubTotalTupleAndValues[j].Value);
                        subTotalTuples.Add(tempSubTotalTupleAndValues[j]);
                    }
                }

                // lastSubTotals makes Read return false after this final queue drains, instead of
                // restoring a held-back row.
                if (subTotalsInfo.DimensionSubTotalsInfo.Count > 0 && subTotalTuples.Count > 0)
                {
                    readingSubTotalTuples = true;
                    tupleMembers = subTotalTuples[0].Key;
                    this.value = subTotalTuples[0].Value;
                    subTotalTuples.RemoveAt(0);
                    lastSubTotals = true;
                    return true;
                }
            }

            else
            {
                // Builds tupleMembers and value from the current source row. They are saved as the
                // held-back row before SubTotalsHandler can queue subtotals and overwrite both
                // fields.
                InitializeTuple();
                lastTuple = tupleMembers;
                lastValue = value;

                //this is where the recursion to Sub Totals of greater hierarchy is sent
                SubTotalsHandler(subTotalsInfo.DimensionSubTotalsInfo, tupleMembers, lastValue);

                // This row closed a group, so its subtotals are returned first. The row itself
                // comes back through the restore branch at the top of Read.
                if (subTotalTuples.Count > 0)
                {
                    readingSubTotalTuples = true;
                    tupleMembers = subTotalTuples[0].Key;
                    this.value = subTotalTuples[0].Value;
                    subTotalTuples.RemoveAt(0);
                }
                #endregion
            }
            return newRowExist;
        }

        /// <summary>
        /// Calling it again is harmless because the release step depends on tableReader being
        /// non-null. isClosed is set on every call.
        /// </summary>
        public void Close()
        {
            if (tableReader != null)
            {
                tableReader.Close();
                tableReader = null;
                dimensions = null;
                levels = null;
                tupleMembers = null;
                tuple = null;
                query = null;
                memberNames = null;
                dataSource = null;
                subTotalsInfo = null;
                queryMeasures = null;
                querySlicers = null;
                value = null;
                subTotalTuples = null;
                lastValue = null;
            }
            isClosed = true;
        }

        /// <summary>
        /// Treats both a null reference and DBNull as no value.
        /// </summary>
        public bool IsNull()
        {
            return Value == null || Value == DBNull.Value;
        }



        #endregion

        #region Public properties

        public IMember[] ForegroundMembers
        { get { return tupleMembers; } }

        /// <summary>
        /// Converts any built-in integral or floating type to double, and decimal by an explicit
        /// cast. A string is parsed with NumberStyles.Any in the serialization culture. Any other
        /// type, or a string that does not parse, gives null.
        /// </summary>
        public double? ValueAsDouble
        {
            get
            {
                if (this.value is double)
                    return (double)value;
                else if (this.value is float)
                    return (float)(this.value);
                else if (this.value is Int64)
                    return (Int64)(this.value);
                else if (this.value is UInt64)
                    return (UInt64)(this.value);
                else if (this.value is int)
                    return (int)(this.value);
                else if (this.value is uint)
                    return (uint)(this.value);
                else if (this.value is short)
                    return (short)(this.value);
                else if (this.value is ushort)
                    return (ushort)(this.value);
                else if (this.value is byte)
                    return (byte)(this.value);
                else if (this.value is decimal)
                    return (double)((decimal)(this.value));
                else
                {
                    double tryParse;
                    if (this.value is string && double.TryParse((string)value, System.Globalization.NumberStyles.Any, Prism.Runtime.Base.CommonConstants.Serialization_Culture,
                            out tryParse))
                        return tryParse;
                }

                return null;
            }
        }

        public object Value
        { get { return value; } }

        /// <summary>
        /// Once Close has nulled the source reader, this reports an assertion that names the
        /// provider and the Local setting of the data source, when one is still set, and then
        /// answers false.
        /// </summary>
        public bool HasRows
        {
            get
            {
                if (tableReader == null)
                {
                    string provider = "N/A";
                    string local = "N/A";
                    if (dataSource != null)
                    {
                        provider = dataSource.ParentConnection.UalProviderName;
                        local = dataSource.Local.ToString();
                    }

                    string message = "Null table reader for " + provider + ", Local " + local;

                    ErrorReporting.Assert(false, "HasRows", "UalDataReader", message);
                    return false;
                }

                return tableReader.HasRows;
            }
        }

        /// <summary>
        /// When true, a query with no source rows yields one placeholder tuple per query measure
        /// instead of nothing.
        /// </summary>
        public bool ReturnEmptyRowForNoResults { get { return emptyRowForNoResults; } set { emptyRowForNoResults = value; } }

        public DataSource DataSource { get { return dataSource; } }

        #endregion

        #region Public Const

        private UalDataReader()
        {
        }

        /// <summary>
        /// Only slicer columns and measures-level columns add a tuple slot. Other columns that
        /// resolve to a level are mapped but add no slot, and unresolved columns get null entries.
        /// InitializeTuple depends on this mapping to walk the columns.
        /// </summary>
        public UalDataReader(IDbReader pivotReader, Query query)
            : this()
        {
            #region Null parameter checks
            if (pivotReader == null)
                throw new ArgumentNullException("tableReader");
            if (query == null)
                throw new ArgumentNullException("query");
            #endregion

            IDataColumnDictionary dataColumns = pivotReader.TableSchema.DataColumns;
            memberNames = new Dictionary<string, string>[dataColumns.Count];
            this.query = query;
            this.querySlicers = query.GetSlicers();
            List<IDimension> dimensionList = new List<IDimension>();
            List<ILevel> levelList = new List<ILevel>();

            int memberCount = 0;

            for (int i = 0; i < dataColumns.Count; i++)
            {
                IDataColumn dataColumn = dataColumns[i];
                ISlicer slicer = null;
                // A column named after a query slicer is represented by the slicer's level with
                // the highest ordinal. For example, a slicer on year and quarter levels maps to
                // the quarter level.
                if (querySlicers.Contains(dataColumn.Name))
                    slicer = querySlicers[dataColumn.Name];
                
                if (slicer != null)
                {
                    dimensionList.Add(slicer.Dimensionality);
                    LevelReadOnlyCollection sortedLevels = slicer.GetLevels().SortByOrdinal();
                    ILevel level = sortedLevels[sortedLevels.Count - 1];
                    levelList.Add(level);
                    memberCount++;
                }
                else
                {
                    //Instead of assigning the first value in the collection of metadata elements with the dataColumn.Name,
                    //there is a function that searches the levels according to the dataSource part of the name
                    ILevel levelRes = query.DataSource.FindLevelByUniqueName(dataColumn.Name);
                    if (levelRes != null)
                    {
                        dimensionList.Add(levelRes.ParentDimension);
                        levelList.Add(levelRes);
                        memberCount += (levelRes.LevelType == LevelTypes.Measures_Level) ? 1 : 0;
                    }
                    else
                    {
                        dimensionList.Add(null);
                        levelList.Add(null);
                    }
                }

                // Every column gets a name cache, even a column without a dimension, so the
                // indexes stay aligned with the schema.
                memberNames[i] = new Dictionary<string, string>();
            }

            dimensions = dimensionList.ToArray();
            levels = levelList.ToArray();
            dataSource = query.DataSource;
            tupleMembers = new IMember[memberCount];
            tableReader = pivotReader;
            isFirstCall = true;
            tuple = new IMember[memberCount];
            queryMeasures = query.GetMeasures();
            subTotalsInfo = new SubTotalsInfo(pivotReader, query);

            //This flag changes the handling of the members name.
            lowerCaseMemberNames = query.DataSource.ParentConnection.UalProviderName != "Abacus";
        }

        #endregion

        #region Member name Cares

        /// <summary>
        /// Resolves a raw value to a member unique name for the dimension of the given column, and
        /// caches the result. The cache key is lowercased when lowerCaseMemberNames is set. The
        /// unique name is still built from the value in its original case, so "North" and "north"
        /// share the first name built.
        /// </summary>
        string GetMemberName(int dimensionIndex, string baseValue)
        {
            string tempBaseValue = baseValue;

            if (lowerCaseMemberNames)
                baseValue = baseValue.ToLower();
            if (this.memberNames[dimensionIndex].ContainsKey(baseValue))
                return this.memberNames[dimensionIndex][baseValue];

            IDimension dimension = dimensions[dimensionIndex];
            ILevel level = levels[dimensionIndex];
            string name = dataSource.CreateMemberUniqueName(dimension, level, tempBaseValue);

            memberNames[dimensionIndex].Add(baseValue, name);

            return name;
        }
        /// <summary>
        /// Date-based variant: a null date is cached under a fixed placeholder key, and any other
        /// date under its string form. The data source builds the unique name from the date object.
        /// </summary>
        string GetMemberName(int dimensionIndex, MemberDateTime dateTime)
        {
            string baseValue;

            if (dateTime == null)
            {
                baseValue = "B05AF705BB8D449bB44528D7B791A699";
            }
            else
            {
                baseValue = dateTime.ToString();
            }
            if (memberNames[dimensionIndex].ContainsKey(baseValue))
                return memberNames[dimensionIndex][baseValue];

            IDimension dimension = dimensions[dimensionIndex];
            string name = dataSource.CreateTimeMemberUniqueName(dimension, dateTime);
            memberNames[dimensionIndex].Add(baseValue, name);

            return name;
        }

        #endregion

        #region Caption Methods

        /// <summary>
        /// Builds the display caption for a raw value. Server-defined metadata uses the value's
        /// plain string form. Day-of-week and month levels treat the value as 1-based and look it
        /// up in the data source's name arrays, so month 3 gives MonthNames[2]. Other values are
        /// formatted in the dimension's culture.
        /// </summary>
        string GetMemberCaption(int levelIndex, object baseValue)
        {
            ILevel level = levels[levelIndex];
            if (level.ParentDataSource.MetadataDefinition.OnServer)
                return baseValue.ToString();

            if (level.LevelType == LevelTypes.Time_DaysOfWeek)
            {
                int baseValueInt32 = Convert.ToInt32(baseValue) - 1;
                return level.ParentDataSource.DateTimeFormat.DayNames[baseValueInt32];
            }
            else if (level.LevelType == LevelTypes.Time_Months)
            {
                int baseValueInt32 = Convert.ToInt32(baseValue) - 1;
                return level.ParentDataSource.DateTimeFormat.MonthNames[baseValueInt32];
            }

            return Convert.ToString(baseValue, level.ParentDimension.Culture);
        }

        #endregion

        #region Tuple Initializing

        /// <summary>
        /// Walks the schema columns with n while filling the tuple slots with i. One slot can
        /// consume several columns: a measure name, a run of adjacent columns of one dimension, and
        /// an optional lookup caption column. The first column left after every slot is filled is
        /// the cell value.
        /// </summary>
        void InitializeTuple()
        {
            // The reader has either returned its Data Tuple or returned measures.
            // So we return the IsEmpty status back to false.
            IsEmpty = false;

            object memberObject;
            List<Object> memberObjectList = new List<Object>(); // buffer for complex members
            IDataColumnDictionary dataColumns = tableReader.TableSchema.DataColumns;

            int n = 0; // counter for level index (tableSchema)
            for (int i = 0; i < tupleMembers.Length; i++)
            {
                IDimension dimension = dimensions[n];
                ILevel level = levels[n];

                // A measure column holds the measure's name, which is matched against the query's
                // measures.
                if (level.LevelType == LevelTypes.Measures_Level)
                {
                    memberObject = tableReader.GetValue(n);
                    tupleMembers[i] = queryMeasures[memberObject.ToString()];
                    n++;
                }
                else
                {
                    memberObjectList.Clear();
                    memberObject = tableReader.GetValue(n);
                    if (memberObject == DBNull.Value || memberObject == null)
                        memberObject = null;
                    memberObjectList.Add(memberObject);
                    n++;

                    // Adjacent columns that share the same dimension object are gathered as the
                    // parts of one composite key, such as year then quarter. When the loop ends, n
                    // is one past the group and dimension and level belong to its last column.
                    for (; n < dimensions.Length; n++) // find complex time dimensions
                    {
                        if (dimensions[n] != dimensions[n - 1])
                            break;

                        dimension = dimensions[n];
                        level = levels[n];

                        memberObject = tableReader.GetValue(n);
                        if (memberObject == DBNull.Value || memberObject == null)
                            memberObject = null;

                        memberObjectList.Add(memberObject);
                    }

                    #region Build Name

                    string memberName = null;
                    MemberDateTime memberDateTime = null;

                    // For relational time dimensions with date members, the level of the last
                    // column decides how many key parts build the date, and unused parts are -1.
                    // For example, the parts [2023, 4] at the quarter level become
                    // MemberDateTime(2023, 4). A null first part leaves the date null, which gives
                    // the placeholder name.
                    if (!(dimension.ParentDataSource.ParentConnection.IsOlap) &&
                            dimension is ITimeDimension
                            && (dimension as ITimeDimension).HasDateTimeMembers)
                    {
                        if (memberObjectList[0] != null && memberObjectList[0] != DBNull.Value)
                        {
                            if (level.LevelType == LevelTypes.Time_Years)
                            {
                                int year = Convert.ToInt32(memberObjectList[0]);
                                memberDateTime = new MemberDateTime(year, -1, -1, -1, -1, -1, -1);
                            }
                            else if (level.LevelType == LevelTypes.Time_Quarters)
                            {
                                int year = Convert.ToInt32(memberObjectList[0]);
                                int quarter = Convert.ToInt32(memberObjectList[1]);
                                memberDateTime = new MemberDateTime(year, quarter);
                            }
                            else if (level.LevelType == LevelTypes.Time_Months)
                            {
                                int year = Convert.ToInt32(memberObjectList[0]);
                                int month = Convert.ToInt32(memberObjectList[1]);
                                int day = Convert.ToInt32(memberObjectList[2]);

                                memberDateTime = new MemberDateTime(year, month, day, -1, -1, -1, -1);
                            }
                            else if (level.LevelType == LevelTypes.Time_Days)
                            {
                                int year = Convert.ToInt32(memberObjectList[0]);
                                int month = Convert.ToInt32(memberObjectList[1]);
                                int day = Convert.ToInt32(memberObjectList[2]);
                                int hour = Convert.ToInt32(memberObjectList[3]);
                                memberDateTime = new MemberDateTime(year, month, day, hour, -1, -1, -1);
                            }
                        }
                        memberName = GetMemberName(n - 1, memberDateTime);
                    }
                    else
                    {
                        // A null key is replaced by a fixed placeholder string, so that every null
                        // row shares one member name.
                        if (memberObjectList[0] == null)
                            memberObjectList[0] = "A56A9FC261A143a48F6019F602ABF409";
                        memberName = GetMemberName(n - 1, Convert.ToString(
                            memberObjectList[0], Prism.Runtime.Base.CommonConstants.Serialization_Culture));
                    }

                    #endregion
                    IMember member;
                    // The session cache is keyed by data source name and member unique name. A new
                    // member is built only on a cache miss.
                    if (!dataSource.ParentConnection.Session.Cache.TryGetMember(dataSource.Name, memberName, out member))
                    {
                        // A "Level" attribute on the last column of the group can override the
                        // level taken from the schema for the new member.
                        object attribLevel = tableReader.GetAttribute("Level", n - 1);
                        if (attribLevel != null)
                            level = dimension.Levels[attribLevel.ToString()];
                        if (memberDateTime != null)
                            member = new Member(dataSource, level as Level, level != dimension.LastLevel, memberDateTime, true);
                        else
                        {
                            string memberCaption;
                            string memberId;
                            // memberObject is the value of the group's last column, since the
                            // gathering loop overwrote it. A null value becomes a member captioned
                            // "N\A" with one of the two fixed placeholder ids, chosen by whether
                            // the dimension has date members.
                            if (memberObject == null && dimension is ITimeDimension &&
                                (dimension as ITimeDimension).HasDateTimeMembers)
                            {
                                memberCaption = "N\\A";
                                memberId = "B05AF705BB8D449bB44528D7B791A699";
                            }
                            else if (memberObject == null)
                            {
                                memberCaption = "N\\A";
                                memberId = "A56A9FC261A143a48F6019F602ABF409";
                            }
                            else
                            {
                                memberCaption = GetMemberCaption(n - 1, memberObject);
                                memberId = Convert.ToString(memberObject, Prism.Runtime.Base.CommonConstants.Serialization_Culture);
                            }
                            //for attrib dimension, we know the Caption, we can convert it before add the member
                            if (dataSource.CaptionConverter != null && level != null && level.ParentDimension != null
                                && !level.ParentDimension.IsNumeric &&
                                level.ParentDimension.DimensionType != DimensionTypes.Time &&
                                level.ParentDimension.DimensionType != DimensionTypes.TimeStamp)
                            {
                                memberCaption = dataSource.CaptionConverter.ConvertValue(memberCaption);
                            }
                            member = new Member(dataSource, level as Level, memberId, memberName,
                                memberCaption, level != dimension.LastLevel, true);
                        }
                    }

                    // A "Caption" attribute on the column replaces the caption even on a member
                    // taken from the cache. Dimensions with a lookup table instead carry the
                    // caption in the next column, which is consumed here.
                    if (dimension.LookupTable == null)
                    {
                        object captionValue = tableReader.GetAttribute("Caption", n - 1);
                        if (captionValue != null)
                        {
                            member.Caption = captionValue.ToString();
                            //for attrib dimension, we know the Caption, we can convert it before add the member
                            if (dataSource.CaptionConverter != null && level != null && level.ParentDimension != null
                                && !level.ParentDimension.IsNumeric &&
                                level.ParentDimension.DimensionType != DimensionTypes.Time &&
                                level.ParentDimension.DimensionType != DimensionTypes.TimeStamp)
                            {
                                member.Caption = dataSource.CaptionConverter.ConvertValue(member.Caption);
                            }
                        }
                    }
                    else
                    {
                        //for dimensions with a lookup table, the caption is read from the next column
                        if (!tableReader.IsNull(n))
                            member.Caption = tableReader.GetString(n);
                        n++;
                    }

                    tupleMembers[i] = member;
                }
            }

            // If no column is left after the tuple, value keeps whatever it held before this row.
            if (n < tableReader.FieldCount)
            {
                value = tableReader.GetValue(n);
            }
        }
        /// <summary>
        /// Builds a placeholder tuple for a query with no rows, using the same column walk as
        /// InitializeTuple. Columns without a level are skipped, runs of one dimension are
        /// collapsed, and the level of the run's last column decides the slot. Measure slots get
        /// the given measure, and every other slot gets an EmptyMember named by its slot index.
        /// </summary>
        void InitializeEmptyTuple(IMember measure)
        {
            IsEmpty = true;

            int dimensionIndex = 0;

            for (int i = 0; i < tupleMembers.Length; i++)
            {
                ILevel level = levels[dimensionIndex];
                dimensionIndex++;

                while (level == null && dimensionIndex < dimensions.Length)
                {
                    level = levels[dimensionIndex];
                    dimensionIndex++;
                }

                // Collapses adjacent columns of the same dimension, so dimensionIndex - 1 is then
                // the run's last column.
                while (dimensionIndex < dimensions.Length && dimensions[dimensionIndex] == dimensions[dimensionIndex - 1])
                    dimensionIndex++;

                level = levels[dimensionIndex - 1];

                if (level.LevelType == LevelTypes.Measures_Level)
                    tupleMembers[i] = measure;
                else
                    tupleMembers[i] = new EmptyMember(level, "EmptyMember_" + i, "");
            }
        }
        /// <summary>
        /// Feeds one tuple and its value into each subtotal accumulator, from the last to the
        /// first. When the key of the same-axis part of the tuple changes, the accumulator first
        /// yields its finished subtotals and resets, so the current tuple starts the new group.
        /// Each yielded subtotal is pushed recursively into the higher-level accumulators and then
        /// queued for Read.
        /// </summary>
        void SubTotalsHandler(List<DimensionalSubTotalsInfo> dimensionalSubTotalsInfos, IMember[] readerForegroundMembers
            , object value)
        {
            IMember measureMember = readerForegroundMembers.Where(mem => mem.ParentDimension.DimensionType == DimensionTypes.Measure).FirstOrDefault();
            // Tuples whose measure carries this tag string are kept out of every subtotal.
            if (measureMember != null && measureMember.Tag != null && measureMember.Tag.ToString() == "IASSIGNABLE__HL__TAG")
            {
                return;
            }

            for (int i = dimensionalSubTotalsInfos.Count - 1; i >= 0; i--)
            {
                DimensionalSubTotalsInfo dimensionalSubTotalsInfo = dimensionalSubTotalsInfos[i];

                //Same Axis tuple is the foreground tuple, without the measure member in its axes, and Different Axis tuple
                KeyValuePair<int, List<IMember>> sameAxisTupleAndKey = subTotalsInfo.GetSameAxisEffectingTupleAndKey(readerForegroundMembers, dimensionalSubTotalsInfo);
                int sameAxisTupleKey = sameAxisTupleAndKey.Key;
                List<IMember> sameAxisTuple = sameAxisTupleAndKey.Value;
                KeyValuePair<int, List<IMember>> differentAxisTupleAndKey = subTotalsInfo.GetDifferantAxisTupleAndKey(readerForegroundMembers, dimensionalSubTotalsInfo);
                int differentAxisTupleKey = differentAxisTupleAndKey.Key;
                List<IMember> differentAxisTuple = differentAxisTupleAndKey.Value;

                //if it is a new tuple then collect the set's totals and clear the totals map
                if (dimensionalSubTotalsInfo.EffectingTupleAndKey.Key != sameAxisTupleKey)
                {
                    // The flush happens before the current value is added, so the subtotals
                    // yielded here cover only the earlier tuples of the finished group.
                    List<KeyValuePair<IMember[], object>> tempSubTotalTupleAndValues = dimensionalSubTotalsInfo.GetSubTotalTuple();

                    for (int j = 0; j < tempSubTotalTupleAndValues.Count; j++)
                    {
                        //this is where the recursion to Sub Totals of greater hierarchy is sent
                        SubTotalsHandler(dimensionalSubTotalsInfo.DifferantDimensionalSubTotalsInfo, tempSubTotalTupleAndValues[j].Key,
                            tempSubTotalTupleAndValues[j].Value);

                        subTotalTuples.Add(tempSubTotalTupleAndValues[j]);
                    }

                    dimensionalSubTotalsInfo.EffectingTupleAndKey = new KeyValuePair<int, List<IMember>>(sameAxisTupleKey, sameAxisTuple);
                    dimensionalSubTotalsInfo.DimensionSubTotalsHandler.ClearSubTotalsValues();
                }

                // The value is summed into the bucket keyed by the different-axis part of the
                // tuple, but only when the accumulator accepts this tuple.
                if (dimensionalSubTotalsInfo.UseTupleInSubTotal(readerForegroundMembers))
                {
                    dimensionalSubTotalsInfo.DimensionSubTotalsHandler.AddValueToSubTotal(value,
                        differentAxisTupleKey);
                }

                // Records the different-axis members once for each bucket key, the first time that
                // key appears.
                if (!dimensionalSubTotalsInfo.BucketTupelsAndKeys.ContainsKey(differentAxisTupleKey))
                    dimensionalSubTotalsInfo.BucketTupelsAndKeys.Add(differentAxisTupleKey, differentAxisTuple);
            }
        }

        #endregion

        #region IDataReader Members

        int IDataReader.Depth
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        DataTable IDataReader.GetSchemaTable()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsClosed
        {
            get { return isClosed; }
        }

        bool IDataReader.NextResult()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataReader.RecordsAffected
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Disposing the reader closes it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Close();
        }

        #endregion

        #region IDataRecord Members

        int IDataRecord.FieldCount
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IDataRecord.GetBoolean(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        byte IDataRecord.GetByte(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        char IDataRecord.GetChar(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        IDataReader IDataRecord.GetData(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetDataTypeName(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        DateTime IDataRecord.GetDateTime(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        decimal IDataRecord.GetDecimal(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        double IDataRecord.GetDouble(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        Type IDataRecord.GetFieldType(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        float IDataRecord.GetFloat(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        Guid IDataRecord.GetGuid(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        short IDataRecord.GetInt16(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetInt32(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetInt64(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetName(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetOrdinal(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetString(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IDataRecord.GetValue(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetValues(object[] values)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IDataRecord.IsDBNull(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IDataRecord.this[string name]
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        object IDataRecord.this[int i]
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }


        #endregion

        #region Additional Public Properties

        /// <summary>
        /// These pass straight through to the source reader, so they depend on tableReader still
        /// being set.
        /// </summary>
        public IDbReader UnderlyingTableReader { get { return tableReader; } }
        public IDataReader DataReader { get { return tableReader.DataReader; } }
        public DataTable DataTable { get { return tableReader.DataTable; } }

        #endregion
    }
    /// <summary>
    /// List of readers backed by an ArrayList. Adding, removing and clearing are internal, so
    /// outside code can only look entries up.
    /// </summary>
    public class UalDataReaderCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        public UalDataReaderCollection()
            : base()
        {
            this.list = new System.Collections.ArrayList();
        }

        internal void Add(UalDataReader reader)
        {
            this.BAdd(reader);
        }


        internal void RemoveAt(int index)
        {
            this.BRemoveAt(index);
        }

        internal void Clear()
        {
            this.BClear();
        }


        public int IndexOf(UalDataReader reader)
        {
            return this.BIndexOf(reader);
        }

        public bool Contains(UalDataReader reader)
        {
            return this.BContains(reader);
        }

        public UalDataReader this[int index]
        {
            get { return this.BGetElementAt(index) as UalDataReader; }
        }

    }
    /// <summary>
    /// Pulls one query and reader pair at a time from the delegate given at construction. GetReader
    /// returns null once the delegate reports false.
    /// </summary>
    public class UalDataReaderEnumerator
    {
        private UalDataReaderProviderMethod dataReaderMethod;

        internal UalDataReaderEnumerator(UalDataReaderProviderMethod dataReaderMethod)
        {
            this.dataReaderMethod = dataReaderMethod;
        }

        public UalDataReaderEnumeratorItem GetReader()
        {
            Query query;
            UalDataReader reader;
            bool val = dataReaderMethod(out query, out reader);
            if (val == true)
                return new UalDataReaderEnumeratorItem(query, reader);
            else
                return null;
        }
    }
    /// <summary>
    /// Holds a query together with the reader that returns its results.
    /// </summary>
    public class UalDataReaderEnumeratorItem
    {
        private UalDataReader dataReader;
        private Query query;

        internal UalDataReaderEnumeratorItem(Query query, UalDataReader dataReader)
        {
            this.query = query;
            this.dataReader = dataReader;
        }

        public Query Query { get { return query; } }
        public UalDataReader DataReader { get { return dataReader; } }
    }


}
