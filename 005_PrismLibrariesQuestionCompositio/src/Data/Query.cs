/*
 * Holds an analytic query as two visible axes of query sections (rows and columns), a background
 * scope of slicers, and optional tuple lists placed before each axis. It prepares that query for
 * translation into a database's native query text. Changes reported by the row and column
 * collections only set dirty flags, and the derived dimension and foreground lists are rebuilt the
 * next time their properties are read. Before translation, PrepareForExecution pins default
 * members of unused dimensions into the scope, pushes each section's dimensional context into its
 * slicers and calculations, and evaluates calculated member formulas per axis.
 * GetNativeQueryString translates a prepared copy built by GetQueryObject, so default-member
 * slicers go into the copy's scope collection rather than this query's.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Properties;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using System.Collections.Generic;
using IFunction = Prism.Libraries.QuestionComposition.Data.Calculations.Functions.IFunction;

namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// Every collection is created in the constructor. The cached dimension and foreground lists
    /// are kept in step with the sections through dirty flags rather than being recomputed on every
    /// read.
    /// </summary>
    public class Query : IQuery
    {
        #region Private Members

        private DataSource dataSource;
         // holds all dimensions in rows, columns, and background
        private DimensionReadOnlyCollection dimensions;
        /// <summary>
        /// Deduplicated dimensions of the row and column sections only, without tuple dimensions;
        /// rebuilt by QuerySectionDimensions when its flag is set.
        /// </summary>
        private DimensionReadOnlyCollection querySectionDimensions;
        private DimensionReadOnlyCollection tupleDimensions;       // includes tuplesbeforerows/columns

        /// <summary>
        /// Cached concatenation of the row sections followed by the column sections, rebuilt by
        /// Foreground when isForegroundCollectionDirty is set.
        /// </summary>
        private QuerySectionReadOnlyCollection foreground;
        private QuerySectionCollection rows;
        private QuerySectionCollection columns;
        /// <summary>
        /// Background slicers that restrict the query without appearing on a visible axis;
        /// PrepareForExecution may append default-member slicers here.
        /// </summary>
        private SlicerCollection scope;

        /// <summary>
        /// Replaced through the property setters, which mark the dimension caches dirty; the
        /// getters recreate an empty TupleCollection if these are set to null.
        /// </summary>
        private ITupleEnumerator tuplesBeforeRows; 
        private ITupleEnumerator tuplesBeforeColumns;

        /// <summary>
        /// Defaults to Top in the constructor; see LimitDirection for how the row limit is applied.
        /// </summary>
        private QueryLimitDirection limitDirection;

        /// <summary>
        /// Cleared at the start of each ReplaceMappedMetadata call and exposed to the assembly
        /// through the internal properties below.
        /// </summary>
        private Dictionary<IDimension, IDimension> replacedDimensions;
        private Dictionary<ILevel, ILevel> replacedLevels;
        private Dictionary<IMeasure, IMeasure> replacedMeasures;

        /// <summary>
        /// Each flag marks one cached collection as stale. The row/column modification handler sets
        /// three of them, and the tuple setters set the dimension and tuple-dimension flags.
        /// </summary>
        private bool isDimensionCollectionDirty;
        private bool isQuerySectionDimensionCollectionDirty;
        private bool isTupleDimensionCollectionDirty;
        private bool isForegroundCollectionDirty;

        /// <summary>
        /// -1 as set by the constructor; the value is only stored and returned here.
        /// </summary>
        private int maxRowCount;

        /// <summary>
        /// Null until assigned; the clone methods copy its row count and offset into a new
        /// PagingInfo rather than sharing the instance.
        /// </summary>
        private PagingInfo pagingInfo;

        /// <summary>
        /// Separate sort settings are kept for OLAP and SQL translation; clones receive Clone()
        /// copies when they are non-null.
        /// </summary>
        private SortInfo olapSortInfo;
        private SortInfo sqlSortInfo;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Throws ArgumentNullException for a null data source. Every other collection starts
        /// empty, with the limit direction set to Top, no row limit (-1) and measure filtering
        /// switched on.
        /// </summary>
        public Query(DataSource dataSource)
        {
            if (dataSource == null) throw new ArgumentNullException("dataSource");

            scope = new SlicerCollection();
            foreground = new QuerySectionReadOnlyCollection();
            rows = new QuerySectionCollection();
            columns = new QuerySectionCollection();

            // Subscribing to both axis collections is what keeps the Dimensions,
            // QuerySectionDimensions and Foreground caches current after sections are added,
            // removed or replaced.
            rows.OnModified += new CollectionEventHandler(Query_OnModified);
            columns.OnModified += new CollectionEventHandler(Query_OnModified);

            tuplesBeforeRows = new TupleCollection();
            tuplesBeforeColumns = new TupleCollection();

            this.dataSource = dataSource;
            this.dimensions = new DimensionReadOnlyCollection();
            this.querySectionDimensions = new DimensionReadOnlyCollection();
            this.tupleDimensions = new DimensionReadOnlyCollection();
      
            this.replacedDimensions = new Dictionary<IDimension, IDimension>();
            this.replacedLevels = new Dictionary<ILevel, ILevel>();
            this.replacedMeasures = new Dictionary<IMeasure, IMeasure>();

            limitDirection = QueryLimitDirection.Top;
            // -1 stands for no row limit having been set.
            maxRowCount = -1;

            this.isDimensionCollectionDirty = false;
            this.isQuerySectionDimensionCollectionDirty = false;         
            this.isTupleDimensionCollectionDirty = false;       
            this.isForegroundCollectionDirty = false;

            // With filtering on, GetMeasures also looks at scope measures even when a visible axis
            // already has a measure slicer.
            this.IsFilteringMeasures = true;
            
            pagingInfo = null;
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Only marks caches stale so the next property read rebuilds them. The query-section flag
        /// is set only when the collection raising the event is Rows or Columns.
        /// </summary>
        private void Query_OnModified(CollectionEventArgs e)
        {
            isDimensionCollectionDirty = true;
            if ((object)e.Collection == (object)Rows || (object)e.Collection == (object)Columns) isQuerySectionDimensionCollectionDirty = true;
            isForegroundCollectionDirty = true;
        }
            
        /// <summary>
        /// Collects every calculated member reachable from a parameterized object into the shared
        /// dictionary, skipping members already present. Slicers add their CalculationsAbove and
        /// CalculationsBelow lists first. Then every assigned parameter is walked: calculated
        /// members are added, and nested parameterized arguments are searched recursively to any
        /// depth.
        /// </summary>
        private void GetCalculatedMembersInternal(IParameterized par, CalculatedMemberDictionary calculatedMembers)
        {
            if (par is ISlicer)
            {
                ISlicer slicer = (ISlicer)par;
                for (int i = 0; i < slicer.CalculationsAbove.Count; ++i)
                {
                    if (!calculatedMembers.Contains(slicer.CalculationsAbove[i]))
                        calculatedMembers.Add(slicer.CalculationsAbove[i]);
                }
                for (int i = 0; i < slicer.CalculationsBelow.Count; ++i)
                {
                    if (!calculatedMembers.Contains(slicer.CalculationsBelow[i]))
                        calculatedMembers.Add(slicer.CalculationsBelow[i]);
                }
            }
            // Unassigned parameters are skipped, so reading Value below only happens for
            // parameters that hold arguments.
            for (int i = 0; i < par.Parameters.Count; ++i)
            {
                if (par.Parameters[i].IsAssigned)
                {
                    AssignableReadOnlyDictionary args = par.Parameters[i].Value.AsReadOnlyDictionary;
                    for (int j = 0; j < args.Count; ++j)
                    {
                        // A calculated member is added but not searched further here; only
                        // IParameterized arguments trigger recursion.
                        if (args[j] is CalculatedMember)
                        {
                            CalculatedMember calculatedMember = (CalculatedMember)args[j];
                            if (!calculatedMembers.Contains(calculatedMember.UniqueName))
                                calculatedMembers.Add(calculatedMember);
                        }
                        else if (args[j] is IParameterized)
                            GetCalculatedMembersInternal(((IParameterized)args[j]), calculatedMembers);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search over assigned parameter arguments that returns true at the first
        /// calculated member it finds, including one nested inside a parameterized argument. It
        /// returns false when nothing is found or no parameter is assigned.
        /// </summary>
        private bool HasCalculatedMembersInternal(IParameterized par)
        {            
            for (int i = 0; i < par.Parameters.Count; ++i)
            {
                if (par.Parameters[i].IsAssigned)
                {
                    AssignableReadOnlyDictionary args = par.Parameters[i].Value.AsReadOnlyDictionary;
                    for (int j = 0; j < args.Count; ++j)
                    {
                        if (args[j] is CalculatedMember)
                            return true; 
                        else if (args[j] is IParameterized && HasCalculatedMembersInternal(args[j] as IParameterized))
                            return true; 
                    }
                }
            }
            return false; 
        }

        /// <summary>
        /// For each data source dimension whose default member is set and is not the All member,
        /// adds a member slicer pinning that default to the scope. A dimension is skipped if it
        /// already appears on an axis, in the tuple lists or in the scope. For example, a dimension
        /// with default member "Actual" that is used nowhere in the query gains a scope slicer for
        /// "Actual".
        /// </summary>
        private void AddDefaultMemberForUnusedDimensions()
        {
            for (int i = 0; i < dataSource.Dimensions.Count; ++i)
            {
                IDimension dimension = dataSource.Dimensions[i];
                if (dimension.DefaultMember != null && !(dimension.DefaultMember is AllMember))
                {
                    // Reading Dimensions rebuilds the cache if it is dirty. The scope check means
                    // repeated calls to PrepareForExecution add no second slicer for the same
                    // dimension.
                    if (!Dimensions.Contains(dimension.UniqueName) && !Scope.Dimensions.Contains(dimension.UniqueName))
                    {
                        MemberSlicer slicer = MemberSlicer.CreateFromMember(dimension.DefaultMember);
                        Scope.Add(slicer);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the sections of one axis in order and calls ApplyDimensionalScope on each
        /// section's first slicer with a collection of the dimensions seen so far. A section's own
        /// dimension is added only after its slicer has been called. The first slicer therefore
        /// receives the collection before any section dimension has been added.
        /// </summary>
        private void AddDimensionalScopeToVisibleAxis(Axis axis)
        {
            QuerySectionCollection querySections;
            // Any axis other than Columns, including None, selects Rows.
            if (axis == Axis.Columns) querySections = Columns;
            else querySections = Rows;
            DimensionReadOnlyCollection scope = new DimensionReadOnlyCollection();
            for (int i = 0; i < querySections.Count; ++i)
            {
                QuerySection qs = querySections[i];
                // Only the first slicer of a section is given the scope; Validate requires that
                // slicer to exist.
                ISlicer slicer = qs.Slicers[0];
                slicer.ApplyDimensionalScope(scope);
                // The UniqueID check keeps a dimension from being entered twice when several
                // sections share it.
                if (!scope.Contains(((IAssignable)qs.Dimension).UniqueID))
		        scope.Add(qs.Dimension);

            }
        }
       

        /// <summary>
        /// Gives the calculations inside each section's first slicer the dimensions they are
        /// evaluated against. This is the sections before it on the same axis plus every section of
        /// the opposite axis. For example, with rows [Product, Region] and columns [Time], the
        /// Region slicer's arguments receive [Product, Time], and the Product slicer's receive
        /// [Time].
        /// </summary>
        private void AddDimensionalScopeToCalculations(Axis axis)
        {
            QuerySectionCollection qsOne, qsTwo;
            if (axis == Axis.Columns)
            {
                qsOne = Columns;
                qsTwo = Rows;
            }
            else
            {
                qsOne = Rows;
                qsTwo = Columns;
            }
            for (int x = 0; x < qsOne.Count; ++x)
            {
                ISlicer slicer = qsOne[x].Slicers[0];
                DimensionReadOnlyCollection scope = new DimensionReadOnlyCollection();
                // GetRange(0, x) takes the dimensions of the sections before index x, so the
                // section itself is never in its own scope.
                scope.AddRange(qsOne.Dimensions.GetRange(0, x));
                scope.AddRange(qsTwo.Dimensions);
                // Only assigned parameters carry arguments; each argument is handed to the
                // recursive walker below.
                for (int i = 0; i < ((IParameterized)slicer).Parameters.Count; ++i)
                {
                    if (((IParameterized)slicer).Parameters[i].IsAssigned)
                    {
                        AssignableReadOnlyDictionary args = ((IParameterized)slicer).Parameters[i].Value.AsReadOnlyDictionary;
                        for (int j = 0; j < args.Count; ++j)
                            AddDimensionalScopeToIAssignable(args[j], scope);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively passes a dimension scope down an argument tree. Slicers receive it through
        /// ApplyDimensionalScope. Measured values and functions pass it on to each argument of
        /// their assigned parameters. Calculated members pass it to the root object of their
        /// formula when that root is assignable. A null argument, and any other kind of argument,
        /// is ignored.
        /// </summary>
        private void AddDimensionalScopeToIAssignable(IAssignable assignable, IDimensionEnumerator scope)
        {           
            if (assignable == null) return;
            if (assignable is IParameterized)
            {
                // The slicer check comes first, so a slicer that is also a measured value or
                // function takes only the ApplyDimensionalScope path.
                if (assignable is ISlicer)
                    (assignable as ISlicer).ApplyDimensionalScope(scope);
                else if (assignable is MeasuredValue)
                {
                    MeasuredValue val = assignable as MeasuredValue;
                    for (int i = 0; i < val.Parameters.Count; ++i)
                    {
                        if (val.Parameters[i].IsAssigned)
                        {
                            AssignableReadOnlyDictionary args = val.Parameters[i].Value.AsReadOnlyDictionary;
                            for (int j = 0; j < args.Count; ++j)
                                AddDimensionalScopeToIAssignable(args[j], scope);
                        }
                    }
                }
                else if (assignable is IFunction)
                {
                    IFunction function = assignable as IFunction;
                    for (int i = 0; i < ((IParameterized)function).Parameters.Count; ++i)
                    {
                        if (((IParameterized)function).Parameters[i].IsAssigned)
                        {
                            AssignableReadOnlyDictionary args = ((IParameterized)function).Parameters[i].Value.AsReadOnlyDictionary;
                            for (int j = 0; j < args.Count; ++j)
                                AddDimensionalScopeToIAssignable(args[j], scope);
                        }
                    }
                }
            }
            else if (assignable is CalculatedMember)
            {
                CalculatedMember calc = assignable as CalculatedMember;
                // Formula roots that are not IAssignable are left alone; the walk continues only
                // through assignable roots.
                if (calc.Formula.NumericExpressionRootObject is IAssignable)
                    AddDimensionalScopeToIAssignable(calc.Formula.NumericExpressionRootObject as IAssignable, scope);
            }

        }

        /// <summary>
        /// Evaluates the formula of every calculated member used by the first slicer of each row
        /// section (with Axis.Rows), each column section (with Axis.Columns) and each scope slicer.
        /// </summary>
        private void EvaluateCalculatedMembers()
        {
            for (int i = 0; i < Rows.Count; ++i)
                EvaluateCalculatedMembers(Rows[i].Slicers[0], Axis.Rows);
            for (int i = 0; i < Columns.Count; ++i)
                EvaluateCalculatedMembers(Columns[i].Slicers[0], Axis.Columns);
            // Scope slicers are evaluated with Axis.Columns, the same axis value used for column
            // sections.
            for (int i = 0; i < Scope.Count; ++i)
                EvaluateCalculatedMembers(Scope[i], Axis.Columns); 
        }

        /// <summary>
        /// Visits every argument of every assigned parameter. A calculated member has its formula
        /// evaluated against this query and the given axis. Any parameterized argument is then
        /// searched recursively with the same axis.
        /// </summary>
        private void EvaluateCalculatedMembers(IParameterized parameterized, Axis axis)
        {
            for (int i = 0; i < parameterized.Parameters.Count; ++i)
            {
                if (parameterized.Parameters[i].IsAssigned)
                {
                    AssignableReadOnlyDictionary args = parameterized.Parameters[i].Value.AsReadOnlyDictionary;
                    for (int j = 0; j < args.Count; ++j)
                    {
                        if (args[j] is CalculatedMember)
                        {
                            CalculatedMember calculatedMember = args[j] as CalculatedMember;
                            calculatedMember.EvaluateFormula(this, axis);
                        }
                        // This is a separate check rather than an else, so an argument that is
                        // both a calculated member and parameterized is evaluated and also
                        // searched.
                        if (args[j] is IParameterized)
                            EvaluateCalculatedMembers(args[j] as IParameterized, axis); 
                    }
                }
            }
        }

        /// <summary>
        /// Casts the data source to EmbeddedDataSource, so it is only called when
        /// PrepareForExecution has confirmed that type. The replacement maps are emptied first, so
        /// entries from an earlier preparation do not survive into this one.
        /// </summary>
        private void ReplaceMappedMetadata()
        {
            EmbeddedDataSource ds = (EmbeddedDataSource)this.DataSource;

            replacedDimensions.Clear();
            replacedLevels.Clear(); 
            replacedMeasures.Clear();

            // With no definition maps the three replacement dictionaries stay empty.
            if (ds.DefinitionMaps.Count < 1) return; 

        }

        private void ReplaceMappedMetadata(IParameterized parameterized)
        {
        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Runs the preparation steps in order under a lock on this instance. Default-member
        /// slicers are added first, so the evaluation step also covers them because it walks the
        /// scope. Dimensional scopes are applied before formulas are evaluated, so calculations see
        /// their context. GetQueryObject calls this on the copy it builds.
        /// </summary>
        public void PrepareForExecution()
        {
            lock (this)
            {
                AddDefaultMemberForUnusedDimensions();
                AddDimensionalScopeToVisibleAxis(Axis.Rows);
                AddDimensionalScopeToVisibleAxis(Axis.Columns);

                AddDimensionalScopeToCalculations(Axis.Rows);
                AddDimensionalScopeToCalculations(Axis.Columns);

                EvaluateCalculatedMembers();
            
                if (this.DataSource is EmbeddedDataSource) 
                    ReplaceMappedMetadata();
            }
        }
        /// <summary>
        /// Read by other code in the assembly after preparation; populated only through
        /// ReplaceMappedMetadata.
        /// </summary>
        internal Dictionary<IDimension, IDimension> ReplacedDimensions
        {
            get { return replacedDimensions; }
        }

        internal Dictionary<ILevel, ILevel> ReplacedLevels
        {
            get { return replacedLevels; }
        }

        internal Dictionary<IMeasure, IMeasure> ReplacedMeasures
        {
            get { return replacedMeasures; }
        }

        /// <summary>
        /// A null section throws ArgumentNullException. Any axis other than Rows, including None,
        /// inserts into Columns; the collection's OnModified event then marks the caches dirty.
        /// </summary>
        public void InsertQuerySection(Axis axis, int index, QuerySection querySection)
        {
            if (querySection == null) throw new ArgumentNullException("querySection");
            if (axis == Axis.Rows) Rows.Insert(index, querySection);
            else Columns.Insert(index, querySection);
        }

        /// <summary>
        /// Same routing as InsertQuerySection: Rows goes to the row collection, every other axis
        /// value goes to Columns.
        /// </summary>
        public void AddQuerySection(Axis axis, QuerySection querySection)
        {
            if (querySection == null) throw new ArgumentNullException("querySection");
            if (axis == Axis.Rows) Rows.Add(querySection);
            else Columns.Add(querySection);
        }

        /// <summary>
        /// Replaces the old section on whichever axis holds it, checking rows first. Throws
        /// ArgumentException if neither axis contains it, and ArgumentNullException for either null
        /// argument.
        /// </summary>
        public void ReplaceQuerySection(QuerySection newSection, QuerySection oldSection)
        {
            if (newSection == null) throw new ArgumentNullException("newSection");
            if (oldSection == null) throw new ArgumentNullException("oldSection");
            if (Rows.Contains(oldSection)) Rows.Replace(newSection, oldSection);
            else if (Columns.Contains(oldSection)) Columns.Replace(newSection, oldSection);
            else throw new ArgumentException("QuerySection to be replaced was not found.");
        }

        /// <summary>
        /// Unlike ReplaceQuerySection, a section found on neither axis is ignored without an
        /// exception.
        /// </summary>
        public void RemoveQuerySection(QuerySection querySection)
        {
            if (querySection == null) throw new ArgumentNullException("querySection");
            if (Rows.Contains(querySection)) Rows.Remove(querySection);
            else if (Columns.Contains(querySection)) Columns.Remove(querySection);
        }

        /// <summary>
        /// Empties only the two visible axes; scope, tuple lists, sort, paging and row-limit
        /// settings are kept.
        /// </summary>
        public void Clear()
        {
            Rows.Clear();
            Columns.Clear();
        }
        private bool returnTimeLevelCols = true;

        /// <summary>
        /// Checks rows before columns and throws ArgumentException when the section is on neither
        /// axis, unlike FindAxisByDimension, which reports Axis.None.
        /// </summary>
        public Axis FindAxisByQuerySection(QuerySection qs)
        {
            if (qs == null) throw new ArgumentNullException("qs");
            if (Rows.Contains(qs)) return Axis.Rows;
            if (Columns.Contains(qs)) return Axis.Columns;
            throw new ArgumentException("QuerySection object was not found on either axis.");
        }

        /// <summary>
        /// Returns Axis.None for a null or unused dimension instead of throwing. Scope and tuple
        /// dimensions are not searched.
        /// </summary>
        public Axis FindAxisByDimension(IDimension dimension)
        {
            if (dimension == null) return Axis.None;
            if (Rows.Dimensions.Contains(dimension)) return Axis.Rows;
            if (Columns.Dimensions.Contains(dimension)) return Axis.Columns;
            return Axis.None;
        }

        /// <summary>
        /// Returns the first non-measure slicer whose levels include the named level, searching
        /// scope slicers before foreground slicers (the order GetSlicers produces), or null when no
        /// slicer matches.
        /// </summary>
        public ISlicer FindSlicerByLevel(string levelName)
        {
            ISlicerEnumerator slicers = GetSlicers();
            for (int i = 0; i < slicers.Count; ++i)
            {
                LevelReadOnlyCollection levels = slicers[i].GetLevels(); 
                if (levels.Contains(levelName)) return slicers[i];
            }
            return null; 
        }

        /// <summary>
        /// The index is relative to the section's own axis, so the first row section and the first
        /// column section both return 0. Use FindAxisByQuerySection to tell them apart. Returns -1
        /// for null or for a section on neither axis.
        /// </summary>
        public int IndexWithinAxis(QuerySection qs)
        {
            if (qs == null) return -1;
            int index = -1;
            index = Rows.IndexOf(qs);
            if (index != -1) return index;
            index = Columns.IndexOf(qs);            
            return index;
        }
        
        /// <summary>
        /// Gathers calculated members in the order tuples before rows, row slicers, tuples before
        /// columns, then column slicers. Scope slicers are not visited.
        /// </summary>
        public CalculatedMemberDictionary GetCalculatedMembers()
        {
            CalculatedMemberDictionary calculatedMembers = new CalculatedMemberDictionary();
            for (int i = 0; i < TuplesBeforeRows.Count; ++i)
            {
                for (int j = 0; j < TuplesBeforeRows[i].DimensionCount; ++j)
                {
                    if (TuplesBeforeRows[i][j] is CalculatedMember)
                    {
                        CalculatedMember calculatedMember = (CalculatedMember)TuplesBeforeRows[i][j];
                        calculatedMembers.Add(calculatedMember);
                        // Members found in the tuple lists are followed into their formula root.
                        // The cast through object requires that root to implement IParameterized,
                        // otherwise an InvalidCastException is thrown.
                        if (calculatedMember.Formula != null)
                            GetCalculatedMembersInternal((IParameterized)(object)calculatedMember.Formula.NumericExpressionRootObject, calculatedMembers);
                    }
                }
            }
            for (int i = 0; i < Rows.Count; ++i)
            {
                for (int j = 0; j < Rows[i].Slicers.Count; ++j)
                    GetCalculatedMembersInternal(Rows[i].Slicers[j], calculatedMembers);
            }

            for (int i = 0; i < TuplesBeforeColumns.Count; ++i)
            {
                for (int j = 0; j < TuplesBeforeColumns[i].DimensionCount; ++j)
                {
                    if (TuplesBeforeColumns[i][j] is CalculatedMember)
                    {
                        CalculatedMember calculatedMember = (CalculatedMember)TuplesBeforeColumns[i][j];
                        calculatedMembers.Add(calculatedMember);
                        if (calculatedMember.Formula != null)
                            GetCalculatedMembersInternal((IParameterized)(object)calculatedMember.Formula.NumericExpressionRootObject, calculatedMembers);
                    }
                }
            }

            for (int i = 0; i < Columns.Count; ++i)
            {
                for (int j = 0; j < Columns[i].Slicers.Count; ++j)
                    GetCalculatedMembersInternal(Columns[i].Slicers[j], calculatedMembers);
            }

            return calculatedMembers;
        }

        /// <summary>
        /// Throws for a null dimension. Returns the sections for the dimension from Rows when there
        /// are any, otherwise from Columns, which may be an empty collection.
        /// </summary>
        public QuerySectionCollection GetCollectionForDimension(IDimension dimension)
        {
            if (dimension == null) throw new ArgumentNullException("dimension");
            QuerySectionCollection qs = Rows.GetCollectionForDimension(dimension);
            if (qs.Count > 0) return qs;
            else return Columns.GetCollectionForDimension(dimension);
        }

        /// <summary>
        /// Copies the axis structure into new QuerySection objects but adds the existing slicer
        /// instances to them and to the scope, so a slicer changed through one query is seen by the
        /// other. Sort settings are cloned, paging is copied by value, and the reader type, join
        /// type, measure filtering and time-level flag are carried over. Tuple lists, limit
        /// direction and the row limit take the constructor defaults in the copy.
        /// </summary>
        public Query Clone()
        {
            Query newQuery = new Query(this.DataSource);
            if (OLAPSortInfo != null) newQuery.olapSortInfo = OLAPSortInfo.Clone();
            if (SQLSortInfo != null) newQuery.sqlSortInfo = SQLSortInfo.Clone();

            // A new PagingInfo with the same row count and offset, so later paging changes on one
            // query do not reach the other.
            if (this.PagingInfo != null) newQuery.pagingInfo = new PagingInfo(this.PagingInfo.RowCount, this.PagingInfo.RowOffset);

            for (int i = 0; i < Rows.Count; ++i)
            {
                QuerySection qs = new QuerySection();
                for (int j = 0; j < Rows[i].Slicers.Count; ++j)
                    qs.Slicers.Add(Rows[i].Slicers[j]);
                newQuery.Rows.Add(qs);
            }
            for (int i = 0; i < Columns.Count; ++i)
            {
                QuerySection qs = new QuerySection();
                for (int j = 0; j < Columns[i].Slicers.Count; ++j)
                    qs.Slicers.Add(Columns[i].Slicers[j]);
                newQuery.Columns.Add(qs);
            }
            for (int i = 0; i < Scope.Count; ++i)
                newQuery.Scope.Add(Scope[i]);
            newQuery.QueryReaderType = this.QueryReaderType;
            newQuery.JoinType = JoinType;
            newQuery.IsFilteringMeasures = IsFilteringMeasures;
            newQuery.ReturnTimeLevelColumns = ReturnTimeLevelColumns;
            return newQuery;
        }

        /// <summary>
        /// Differs from Clone in calling DeepClone(true) on every row, column and scope slicer, so
        /// the copy can be edited without affecting this query's slicers. Other settings are
        /// carried over the same way, and tuples, limit direction and the row limit again start
        /// from constructor defaults.
        /// </summary>
        public Query DeepClone()
        {
            Query newQuery = new Query(this.DataSource);
            if (OLAPSortInfo != null) newQuery.olapSortInfo = OLAPSortInfo.Clone();
            if (SQLSortInfo != null) newQuery.sqlSortInfo = SQLSortInfo.Clone();

            if (pagingInfo != null) newQuery.PagingInfo = new PagingInfo(pagingInfo.RowCount, pagingInfo.RowOffset);

            for (int i = 0; i < Rows.Count; ++i)
            {
                QuerySection qs = new QuerySection();
                for (int j = 0; j < Rows[i].Slicers.Count; ++j)
                    qs.Slicers.Add(Rows[i].Slicers[j].DeepClone(true));
                newQuery.Rows.Add(qs);
            }
            for (int i = 0; i < Columns.Count; ++i)
            {
                QuerySection qs = new QuerySection();
                for (int j = 0; j < Columns[i].Slicers.Count; ++j)
                    qs.Slicers.Add(Columns[i].Slicers[j].DeepClone(true));
                newQuery.Columns.Add(qs);
            }
            for (int i = 0; i < Scope.Count; ++i)
                newQuery.Scope.Add(Scope[i].DeepClone(true));

            newQuery.QueryReaderType = this.QueryReaderType;
            newQuery.JoinType = JoinType;
            newQuery.IsFilteringMeasures = IsFilteringMeasures;
            newQuery.ReturnTimeLevelColumns = ReturnTimeLevelColumns;

            return newQuery;
        }

        /// <summary>
        /// Throws InvalidQueryException at the first problem found. Every row and column section
        /// must have at least one slicer, its first slicer must be valid and have a dimensionality,
        /// and no dimension may appear on more than one visible section. Scope slicers are checked
        /// only for validity and dimensionality, so the scope may reuse a dimension that is on an
        /// axis.
        /// </summary>
        public void Validate()
        {
            // Keys are dimension unique names shared across both axes. With Time on a row section
            // and on a column section, the column check finds Time already present and throws.
            Dictionary<string, object> topDimensions = new Dictionary<string, object>();
            for (int i = 0; i < Rows.Count; ++i)
            {
                if (Rows[i].Slicers.Count == 0) throw new InvalidQueryException("Rows section '" + i.ToString() + "' has no slicers.");
                ISlicer slicer = Rows[i].Slicers[0];
                if (!((IValidatable)slicer).IsValid) throw new InvalidQueryException("Rows slicer '" + slicer.GetType().Name + "' is not valid.");
                if (slicer.Dimensionality == null) throw new InvalidQueryException("Rows slicer '" + slicer.GetType().Name + "' has no dimensionality.");
                if (topDimensions.ContainsKey(slicer.Dimensionality.UniqueName)) throw new InvalidQueryException("Rows: Same dimension '" + ((IMetadataElement)slicer.Dimensionality).Caption + "' on multiple visible axes.");
                topDimensions.Add(slicer.Dimensionality.UniqueName, null);
            }
            for (int i = 0; i < Columns.Count; ++i)
            {
                if (Columns[i].Slicers.Count == 0) throw new InvalidQueryException("Columns section '" + i.ToString() + "' has no slicers.");
                ISlicer slicer = Columns[i].Slicers[0];
                if (!((IValidatable)slicer).IsValid) throw new InvalidQueryException("Columns slicer '" + slicer.GetType().Name + "' is not valid.");
                if (slicer.Dimensionality == null) throw new InvalidQueryException("Columns slicer '" + slicer.GetType().Name + "' has no dimensionality.");
                if (topDimensions.ContainsKey(slicer.Dimensionality.UniqueName)) throw new InvalidQueryException("Columns: Same dimension '" + ((IMetadataElement)slicer.Dimensionality).Caption + "' on multiple visible axes.");
                topDimensions.Add(slicer.Dimensionality.UniqueName, null);
            }
            for (int i = 0; i < Scope.Count; ++i)
            {
                ISlicer slicer = Scope[i];
                if (!((IValidatable)slicer).IsValid) throw new InvalidQueryException("Scope slicer '" + slicer.GetType().Name + "' is not valid.");
                if (slicer.Dimensionality == null) throw new InvalidQueryException("Scope slicer '" + slicer.GetType().Name + "' has no dimensionality.");
            }
        }
        #endregion Public Methods

        #region Public Properties

        public DataSource DataSource
        {
            get { return dataSource; }
        }

        /// <summary>
        /// Rebuilt only when dirty, in the order tuples-before-rows dimensions, row section
        /// dimensions, tuples-before-columns dimensions, column section dimensions, skipping
        /// duplicates and null section dimensions. For example, tuples over Measures, rows on
        /// Product and columns on Time give [Measures, Product, Time]. The same collection instance
        /// is cleared and refilled, so earlier references see the new contents.
        /// </summary>
        public DimensionReadOnlyCollection Dimensions
        {
            get
            {
                if (isDimensionCollectionDirty)
                {
                    dimensions.Clear(); 
                    for (int i = 0; i < TuplesBeforeRows.Dimensions.Count; ++i)
                    {
                        if (!dimensions.Contains(((IDimensionEnumerator)TuplesBeforeRows.Dimensions)[i]))
                            dimensions.Add(((IDimensionEnumerator)TuplesBeforeRows.Dimensions)[i]);
                    }
                    for (int i = 0; i < Rows.Count; ++i)
                    {
                        if (Rows[i].Dimension != null && !dimensions.Contains(Rows[i].Dimension))
                            dimensions.Add(Rows[i].Dimension);
                    }
                    for (int i = 0; i < TuplesBeforeColumns.Dimensions.Count; ++i)
                    {
                        if (!dimensions.Contains(((IDimensionEnumerator)TuplesBeforeColumns.Dimensions)[i]))
                            dimensions.Add(((IDimensionEnumerator)TuplesBeforeColumns.Dimensions)[i]);
                    }
                    for (int i = 0; i < Columns.Count; ++i)
                    {
                        if (Columns[i].Dimension != null && !dimensions.Contains(Columns[i].Dimension))
                            dimensions.Add(Columns[i].Dimension);
                    }
                }
                // Reset outside the rebuild branch; this has the same effect as resetting inside
                // it, since the flag is already false when the rebuild is skipped.
                isDimensionCollectionDirty = false; 
                return dimensions; 
            }
        }

        /// <summary>
        /// Rebuilt when its flag is set or either tuple list reports a dimensionality change.
        /// Unlike Dimensions, this keeps duplicates and assigns a new collection, so a reference
        /// returned earlier keeps its old contents.
        /// </summary>
        public DimensionReadOnlyCollection TupleDimensions
        {
            get
            {
                if (isTupleDimensionCollectionDirty ||
                    TuplesBeforeRows.DimensionalityChanged || tuplesBeforeColumns.DimensionalityChanged)
                {
                    tupleDimensions = new DimensionReadOnlyCollection(); 
                    for (int i = 0; i < TuplesBeforeRows.Dimensions.Count; ++i)
                        tupleDimensions.Add(((IDimensionEnumerator)TuplesBeforeRows.Dimensions)[i]);
                    for (int i = 0; i < TuplesBeforeColumns.Dimensions.Count; ++i)
                        tupleDimensions.Add(((IDimensionEnumerator)TuplesBeforeColumns.Dimensions)[i]);
                    isTupleDimensionCollectionDirty = false;
                }
                return tupleDimensions;
            }
        }

        /// <summary>
        /// Like Dimensions but limited to row and column sections, in row-then-column order without
        /// duplicates or nulls. Its flag is set only by changes to the row or column collections.
        /// </summary>
        public DimensionReadOnlyCollection QuerySectionDimensions
        {
            get
            {
                if (isQuerySectionDimensionCollectionDirty)
                {
                    querySectionDimensions.Clear(); 
                    for (int i = 0; i < Rows.Count; ++i)
                    {
                        if (Rows[i].Dimension != null && !querySectionDimensions.Contains(Rows[i].Dimension))
                            querySectionDimensions.Add(Rows[i].Dimension);
                    }
                    for (int i = 0; i < Columns.Count; ++i)
                    {
                        if (Columns[i].Dimension != null && !querySectionDimensions.Contains(Columns[i].Dimension))
                            querySectionDimensions.Add(Columns[i].Dimension);
                    }
                    isQuerySectionDimensionCollectionDirty = false;
                }

                return querySectionDimensions; 
            }
        }

        /// <summary>
        /// Rows then columns as one list, refilled in place only when a section change has marked
        /// it stale.
        /// </summary>
        public QuerySectionReadOnlyCollection Foreground
        {
            get
            {
                if (isForegroundCollectionDirty)
                {
                    foreground.Clear(); 
                    foreground.InsertRange(0, rows);
                    foreground.InsertRange(foreground.Count, columns);
                    isForegroundCollectionDirty = false;
                }
                return foreground;
            }
        }

        public QuerySectionCollection Rows
        {
            get { return rows; }
        }

        public QuerySectionCollection Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// The setter replaces the whole list and marks both dimension caches stale. A null value
        /// is replaced by an empty TupleCollection on the next read.
        /// </summary>
        public ITupleEnumerator TuplesBeforeRows
        {
            get 
            {
                if (tuplesBeforeRows == null) tuplesBeforeRows = new TupleCollection(); 
                return tuplesBeforeRows; 
            }
            set 
            { 
                tuplesBeforeRows = value;  
                isDimensionCollectionDirty = true;
                isTupleDimensionCollectionDirty = true; 
            }
        }

        public ITupleEnumerator TuplesBeforeColumns
        {
            get 
            { 
                if (tuplesBeforeColumns == null) tuplesBeforeColumns = new TupleCollection(); 
                return tuplesBeforeColumns; 
            }
            set 
            { 
                tuplesBeforeColumns = value; 
                isDimensionCollectionDirty = true;
                isTupleDimensionCollectionDirty = true; 
            }
        }

        /// <summary>
        /// Slicers added here apply to the whole query without a visible axis; ToString labels them
        /// "background".
        /// </summary>
        public SlicerCollection Scope
        {
            get { return scope; }
        }

        /// <summary>
        /// Returns a new collection on each call holding every slicer of every row section, then
        /// every column section, in section order.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.Slicers.SlicerReadOnlyCollection GetForegroundSlicers()
        {
            Prism.Libraries.QuestionComposition.Data.Slicers.SlicerReadOnlyCollection foreground = new Prism.Libraries.QuestionComposition.Data.Slicers.SlicerReadOnlyCollection();
            for (int i = 0; i < Rows.Count; ++i)
                for (int j = 0; j < Rows[i].Slicers.Count; ++j)
                    foreground.Add(Rows[i].Slicers[j]);
            for (int i = 0; i < Columns.Count; ++i)
                for (int j = 0; j < Columns[i].Slicers.Count; ++j)
                    foreground.Add(Columns[i].Slicers[j]);
            return foreground; 
        }

        /// <summary>
        /// Picks the first non-empty measure slicer from the foreground. The scope's first measure
        /// slicer is consulted only when the foreground has none or IsFilteringMeasures is true.
        /// Both present gives MemberSlicer.Intersection of the two. One present gives that one.
        /// Neither gives the members of a new MemberSlicer. A measure slicer that is not a
        /// MemberSlicer makes the cast throw InvalidCastException.
        /// </summary>
        public MemberReadOnlyCollection GetMeasures()
        {
            ISlicerEnumerator foregroundSlicers = GetForegroundSlicers();
            MemberSlicer foregroundMeasures = null;
            for (int i = 0; i < foregroundSlicers.Count; ++i)
            {
                ISlicer slicer = foregroundSlicers[i];
                if (!(slicer is EmptySlicer) && slicer.Dimensionality.DimensionType == DimensionTypes.Measure)
                {
                    foregroundMeasures = (MemberSlicer)slicer;
                    break; 
                }
            }

            MemberSlicer backgroundMeasures = null;
            if (foregroundMeasures == null || IsFilteringMeasures)
            {
                for (int i = 0; i < this.Scope.Count; ++i)
                {
                    ISlicer slicer = Scope[i];
                    if (!(slicer is EmptySlicer) && slicer.Dimensionality.DimensionType == DimensionTypes.Measure)
                    {
                        backgroundMeasures = (MemberSlicer)slicer;
                        break;
                    }
                }
            }
            MemberSlicer measures;
            if (foregroundMeasures == null && backgroundMeasures == null)
                measures = new MemberSlicer();
            else if (foregroundMeasures != null && backgroundMeasures != null)
                measures = MemberSlicer.Intersection(backgroundMeasures, foregroundMeasures);
            else if (foregroundMeasures != null)
                measures = foregroundMeasures;
            else
                measures = backgroundMeasures;
            return measures.Members;
        }

        /// <summary>
        /// Returns the non-measure slicers, scope first and then foreground, adding each UniqueID
        /// once. A slicer present in both keeps its scope position.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.Slicers.SlicerReadOnlyCollection GetSlicers()
        {
            Prism.Libraries.QuestionComposition.Data.Slicers.SlicerReadOnlyCollection slicers = new Prism.Libraries.QuestionComposition.Data.Slicers.SlicerReadOnlyCollection();
            Prism.Libraries.QuestionComposition.Data.Slicers.ISlicerEnumerator foregroundSlicers = GetForegroundSlicers();
            for (int i = 0; i < Scope.Count; ++i)
            {
                ISlicer scopeSlicer = Scope[i];
                if (scopeSlicer.Dimensionality.DimensionType != DimensionTypes.Measure && !slicers.Contains(((IAssignable)Scope[i]).UniqueID))
                    slicers.Add(Scope[i]);
            }
            for (int i = 0; i < foregroundSlicers.Count; ++i)
            {
                ISlicer foregroundSlicer = foregroundSlicers[i];
                if (foregroundSlicer.Dimensionality.DimensionType != DimensionTypes.Measure && !slicers.Contains(((IAssignable)foregroundSlicers[i]).UniqueID))
                    slicers.Add(foregroundSlicers[i]);
            }
            return slicers;
        }
        
        /// <summary>
        /// The LimitDirection tells us whether the queries maximum row count should be
        /// interpreted from the top rows, from the bottom rows, or in the middle. 
        /// </summary>
        public QueryLimitDirection LimitDirection
        {
            get { return limitDirection; }
            set { limitDirection = value; }
        }
 
        /// <summary>
        /// True when any dimension in Dimensions, which covers axis sections and tuple lists but
        /// not the scope, is a measure dimension.
        /// </summary>
        public bool HasMeasures
        {
            get
            {
                DimensionReadOnlyCollection dimensions = Dimensions;
                for (int i = 0; i < dimensions.Count; ++i)
                {
                    if (dimensions[i].DimensionType == DimensionTypes.Measure)
                        return true;
                }
                return false; 
            }
        }

        /// <summary>
        /// Checks every slicer of every foreground section through HasCalculatedMembersInternal;
        /// scope slicers and tuple lists are not checked.
        /// </summary>
        public bool HasCalculatedMembers
        {
            get 
            {
                for (int i = 0; i < Foreground.Count; ++i)
                {
                    for (int j = 0; j < Foreground[i].Slicers.Count; ++j)
                    {
                        if (HasCalculatedMembersInternal(Foreground[i].Slicers[j]))
                            return true; 
                    }
                }
                return false; 
            }
        }

        /// <summary>
        /// True if any foreground slicer, then any scope slicer, reports ContainsEmptySlicer; stops
        /// at the first one.
        /// </summary>
        public bool ContainsEmptySlicers
        {
            get
            {
                Prism.Libraries.QuestionComposition.Data.Slicers.ISlicerEnumerator foregroundSlicers = GetForegroundSlicers();
                for (int i = 0; i < foregroundSlicers.Count; ++i)
                {
                    ISlicer foregroundSlicer = foregroundSlicers[i];
                    if (foregroundSlicer.ContainsEmptySlicer) return true; 
                }
                for (int i = 0; i < Scope.Count; ++i)
                {
                    ISlicer scopeSlicer = Scope[i];
                    if (scopeSlicer.ContainsEmptySlicer) return true; 
                }
                return false; 
            }
        }

        /// <summary>
        /// Defaults to true. GetNativeQueryString(bool) overrides it on the prepared copy it
        /// translates, leaving this query's value unchanged.
        /// </summary>
        public bool ReturnTimeLevelColumns
        {
            get { return returnTimeLevelCols; }
            set { returnTimeLevelCols = value; }
        }

        public int MaxRowCount
        {
            get { return maxRowCount; }
            set { maxRowCount = value; }
        }

             public SortInfo OLAPSortInfo
        {
            get { return olapSortInfo; }
            set { olapSortInfo = value; }
        }
        public Prism.Libraries.QuestionComposition.Databases.Translation.SqlTableJoinType JoinType { get; set; }
        
        /// <summary>
        /// Auto-property set to true in the constructor; read by GetMeasures to decide whether
        /// scope measures join the result.
        /// </summary>
        public bool IsFilteringMeasures { get; set; }

        public SortInfo SQLSortInfo
        {
            get { return sqlSortInfo; }
            set { sqlSortInfo = value; }
        }

        public QueryReaderType QueryReaderType { get; set; } 

        /// <summary>
        /// Joins the UAL expressions of scope, columns and rows, in that order, with commas, for
        /// example "S,C,R". Paging, sort and limit settings are not part of the text, so queries
        /// differing only in those produce the same identifier.
        /// </summary>
        public string GlobalIdentifier
        {
            get
            {
                string colStr = Columns.GetUalExpression();
                string rowStr = Rows.GetUalExpression();
                string scopeStr = Scope.GetUalExpression();

                StringBuilder builder = new StringBuilder();
                builder.Append(scopeStr);
                builder.Append(",");
                builder.Append(colStr);
                builder.Append(",");
                builder.Append(rowStr);
                return builder.ToString();
            }
        }

        /// <summary>
        /// Builds a new query over the same data source with this query's sections and scope
        /// slicers added to its collections. Sort and paging settings are copied, and
        /// PrepareForExecution runs on the new query so preparation adds default-member slicers to
        /// its scope collection rather than this one's. The reader type, time-level flag, measure
        /// filtering and join type are copied after preparation.
        /// </summary>
        public Query GetQueryObject()
        {
            Query query = new Query(this.DataSource);
            if (pagingInfo != null) query.pagingInfo = new PagingInfo(pagingInfo.RowCount, pagingInfo.RowOffset);
            if (olapSortInfo != null) query.olapSortInfo = olapSortInfo.Clone();
            if (sqlSortInfo != null) query.sqlSortInfo = sqlSortInfo.Clone();
            query.Rows.AddRange(this.Rows);
            query.Columns.AddRange(this.Columns);
            query.Scope.AddRange(this.Scope);
            query.OLAPSortInfo = OLAPSortInfo;
            query.PrepareForExecution();
            query.QueryReaderType = QueryReaderType;            
            query.ReturnTimeLevelColumns = ReturnTimeLevelColumns;
            query.IsFilteringMeasures = IsFilteringMeasures;
            query.JoinType = JoinType;
            return query;
        }

        /// <summary>
        /// Defaults to including time-level columns.
        /// </summary>
        public string GetNativeQueryString()
        {
            return GetNativeQueryString(true);
        }

        /// <summary>
        /// Opens the analytic database from the parent connection's provider, server, database and
        /// credentials together with the metadata culture, then delegates to the overload that
        /// takes a database.
        /// </summary>
        public string GetNativeQueryString(Boolean withTimeLevelCols) 
        { 
            UalConnection connection = this.DataSource.ParentConnection;
            IAnalyticDatabase database = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(connection.UalProviderName, connection.Server, connection.Database, connection.UserName, connection.Password, this.DataSource.MetadataDefinition.Culture); 
            return GetNativeQueryString(withTimeLevelCols, database);
        }

        /// <summary>
        /// The query as the given database writes it: the database that runs it (a local source runs
        /// on its store, not on the provider of its connection).
        /// </summary>
        public string GetNativeQueryString(Boolean withTimeLevelCols, IAnalyticDatabase database)
        {
            // Translates a prepared copy rather than this query, and the time-level flag is set
            // only on that copy.
            Query queryObj = this.GetQueryObject();
            queryObj.ReturnTimeLevelColumns = withTimeLevelCols;
            return database.Translate(queryObj);
        }
        #endregion Public Properties

        #region IQuery Members

        /// <summary>
        /// Both GetValue implementations return the reader they receive without reading from it.
        /// </summary>
        object IQuery.GetValue(IDataRowReader dataReader)
        {
            return dataReader; 
        }

        object IQuery.GetValue(UalDataReader dataReader)
        {
            return dataReader;
        }

        /// <summary>
        /// A new manifest is built from this query on every call.
        /// </summary>
        QueryManifest IQuery.GetManifest()
        {
            return new QueryManifest(this); 
        }

        /// <summary>
        /// Null means no paging; the clone methods copy its row count and offset into a new
        /// instance.
        /// </summary>
        public PagingInfo PagingInfo
        {
            get { return pagingInfo; }
            set { pagingInfo = value; }
        }

        #endregion

        #region Object Members

        /// <summary>
        /// Lists the UAL expression of each row slicer, column slicer and scope slicer, one per
        /// line, under the "rows:", "columns:" and "background:" headings.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(); 
            builder.Append("rows:"); 
            foreach (ISlicer slicer in Rows.Slicers)
            {
                builder.Append(Environment.NewLine); 
                builder.Append(((IUalExpression)slicer).ToExpression()); 
            }
            builder.Append(Environment.NewLine);
            builder.Append("columns:");
            foreach (ISlicer slicer in Columns.Slicers)
            {
                builder.Append(Environment.NewLine);
                builder.Append(((IUalExpression)slicer).ToExpression());
            }
            builder.Append(Environment.NewLine);
            builder.Append("background:");
            // OfType skips any scope entries that are not ISlicer instead of throwing on a cast.
            foreach (ISlicer slicer in ((IEnumerable)Scope).OfType<ISlicer>())
            {
                builder.Append(Environment.NewLine);
                builder.Append(((IUalExpression)slicer).ToExpression());
            }
            return builder.ToString(); 
        }
        
        #endregion
    }
}
