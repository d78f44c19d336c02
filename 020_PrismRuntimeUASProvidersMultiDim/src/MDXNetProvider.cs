/*
 * Turns composed queries into MDX text for an Analysis Services cube and answers metadata requests
 * through an ADOMD.NET connection. MdxGenerator builds small SELECT statements, DotNetProvider
 * runs them on the connection it was given, and each resulting member or attribute is handed to a
 * consumer callback. Translate builds an MDX object model in a fixed order: scope slicers first
 * (as a WHERE tuple or named sets), then axis 0, then axis 1. It merges each step's calculated
 * members and named sets without duplicates. It returns the MDX string and a parameters array that
 * GetNativeRowReader takes back to pick a row iterator. The lookup helpers read the cubeName
 * field, so every public method sets it before calling them.
 */
namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2
{
	using System;
	using System.Data;
	using System.Text;
	using System.Collections.Generic;
	using System.Xml;

	using AdomdClient = Microsoft.AnalysisServices.AdomdClient;

	using Prism.Runtime.Common;
	using Prism.Runtime.Common.Collections;
	using Prism.Runtime.UAS.AbstractLanguage;
	using Prism.Runtime.UAS.Providers;
	using Prism.Runtime.UAS.Providers.MetaDataConsumers;
	using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
	using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders;
	using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_;
	using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMDNet;
	using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation;

	using Prism.Libraries.QuestionComposition.Tools;
	using Prism.Libraries.QuestionComposition.Tools.Collections;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Slicers;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using Prism.Libraries.QuestionComposition.Data.Calculations;	
	using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
	using SlicerCollection = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection;

	#region MdxGenerator (class)

	/// <summary>
	/// Static builders that paste names straight into MDX text. Member, level and dimension names
	/// go in as given, so callers pass unique names that are already bracketed; only the cube name
	/// gets brackets added here.
	/// </summary>
	class MdxGenerator
	{
		#region Children

		/// <summary>
		/// Example: cube "Sales" and member "[Time].[1997]" give "SELECT [Time].[1997].CHILDREN ON
		/// 0 FROM [Sales]", so the children come back as positions on axis 0.
		/// </summary>
		public static string Children(string cubeName, string memberName)
		{
			return
				"SELECT " + memberName + ".CHILDREN" +
				" ON 0" +
				" FROM [" + cubeName + "]";
		}

		#endregion

		#region MemberAttributes

		/// <summary>
		/// Defines one calculated measure per property, named [Attr0], [Attr1] and so on, each
		/// reading that property of the dimension's current member. These measures go on axis 0 and
		/// the single member goes on axis 1, so cell i holds the value of propertyNames[i]. With
		/// two names, the result has two WITH MEMBER clauses and selects {[Attr0], [Attr1]}. The
		/// only caller in this file passes a non-empty list.
		/// </summary>
		public static string MemberAttributes(string cubeName, string dimensionName, string memberName, string measuresDimensionName, List<string> propertyNames)
		{
			StringBuilder mdx = new StringBuilder();

			mdx.Append("WITH");
			// Each name is inserted inside double quotes within a single-quoted MDX formula, with
			// no escaping.
			for (int i = 0; i < propertyNames.Count; i++)
			{
				mdx.Append(" MEMBER " + measuresDimensionName + ".[Attr" + i.ToString() + "] AS '" + dimensionName + ".CURRENTMEMBER.PROPERTIES(\"" + propertyNames[i] + "\")'");
			}
			
			// [Attr0] is written outside the loop so that commas appear only between entries; the
			// loop below therefore starts at 1.
			mdx.Append("SELECT {[Attr0]");
			for (int i = 1; i < propertyNames.Count; i++)
			{
				mdx.Append(", [Attr" + i.ToString() + "]");
			}

			mdx.Append("} ON 0, {" + memberName + "} ON 1 FROM [" + cubeName + "]");

			return mdx.ToString();
		}

		#endregion

		#region ParentMember

		/// <summary>
		/// Returns the member's parent as a one-element set on axis 0; callers read at most the
		/// first position.
		/// </summary>
		public static string ParentMember(string cubeName, string memberName)
		{
			return
				"SELECT {" + memberName + ".PARENT} ON 0 FROM [" + cubeName + "]";
		}

		#endregion

		#region Ancestor

		/// <summary>
		/// levelName is passed unchanged as the second argument of the MDX Ancestor function.
		/// </summary>
		public static string Ancestor(string cubeName, string memberName, string levelName)
		{
			return
				"SELECT {Ancestor(" + memberName + ", " + levelName + ")} ON 0 FROM [" + cubeName + "]";
		}

		#endregion

		#region DefaultMember


		/// <summary>
		/// Asks the server for the default member of the given hierarchy, returned as the single
		/// position on axis 0.
		/// </summary>
		public static string DefaultMember(string cubeName, string dimensionName)
		{
			StringBuilder mdx = new StringBuilder();

			mdx.Append("SELECT {");
			mdx.Append(dimensionName);
			mdx.Append(".DEFAULTMEMBER} ON 0 FROM [");
			mdx.Append(cubeName);
			mdx.Append("]");

			return mdx.ToString();
		}

		#endregion
	}

	#endregion
	#region class Server

	class Server
	{
		#region Functions

		/// <summary>
		/// Returns a set, implemented as a dictionary with null values, of the unique names of
		/// hierarchies in the cube that have a level whose LEVEL_TYPE property equals 1. It opens
		/// the connection if needed and always closes it before returning, so a connection passed
		/// in open comes back closed.
		/// </summary>
		public Dictionary<string, object> GetDimensionsWithAllLevel(string cubeName, Microsoft.AnalysisServices.AdomdClient.AdomdConnection connection)
		{
			if (cubeName == null)
				throw new ArgumentNullException("cubeName");
			if (connection == null)
				throw new ArgumentNullException("connection");

			// Opens the connection only when it is not already open; the finally block below
			// closes it in every case.
			if (connection.State != System.Data.ConnectionState.Open)
				connection.Open();

			Dictionary<string, object> dims = new Dictionary<string, object>();

    		try
			{
				Microsoft.AnalysisServices.AdomdClient.CubeDef cube = connection.Cubes[cubeName];
				for (int i = 0; i < cube.Dimensions.Count; i++)
				{
					Microsoft.AnalysisServices.AdomdClient.Dimension dim = cube.Dimensions[i];

					for (int j = 0; j < dim.Hierarchies.Count; j++)
					{
						Microsoft.AnalysisServices.AdomdClient.Hierarchy hier = dim.Hierarchies[j];

						for (int k = 0; k < hier.Levels.Count; k++)
						{
							Microsoft.AnalysisServices.AdomdClient.Level level = hier.Levels[k];

							// The property value is unboxed directly to int, so it must be stored
							// as an int.
							int levelType = (int) hier.Levels[k].Properties["LEVEL_TYPE"].Value;
							if (levelType == 1)
							{
								dims.Add(hier.UniqueName, null);
							}
						}
					}
				}
			}
			finally
			{
				// Runs on success and on exceptions, so the connection is never left open by this
				// method.
				connection.Close();
			}

			return dims;
		}

		#endregion
	}

	#endregion
	#region class DotNetProvider

	/// <summary>
	/// IProvider for Analysis Services over ADOMD.NET. Instance fields carry the current cube and
	/// connection between calls, so one instance serves a single cube at a time, and whichever
	/// method ran last decides the cube.
	/// </summary>
	public class DotNetProvider : IProvider
	{

		#region Functions

		#region FindMeasuresDimension

		/// <summary>
		/// Set only through the Connection property; the metadata methods use it as they find it
		/// and neither open nor close it.
		/// </summary>
		AdomdClient.AdomdConnection connection = null;
		/// <summary>
		/// Reset to an empty dictionary by each Translate. AssignableHasCalculations reads it, and
		/// it is shared by reference with every TranslationInfo.
		/// </summary>
		Dictionary<string, object> calculatedMembers;
		/// <summary>
		/// Reset together with calculatedMembers in Translate, and read the same way: by
		/// AssignableHasCalculations and through each TranslationInfo.
		/// </summary>
		Dictionary<string, object> dimensionsWithAllLevel;
		/// <summary>
		/// Read by the Find* helpers; Translate and each metadata method assign it before those
		/// helpers run.
		/// </summary>
		string cubeName;
		string lastConnectionString;

		/// <summary>
		/// Scans the dimensions of the current cube and returns the first one whose DIMENSION_TYPE
		/// property equals the constant below. Returns null when no dimension matches.
		/// </summary>
		private AdomdClient.Dimension FindMeasuresDimension()
		{
			const short MD_DIMTYPE_MEASURE = 2;

			AdomdClient.CubeDef cube = this.connection.Cubes[this.cubeName];
			for (int j = 0; j < cube.Dimensions.Count; j++)
			{
				AdomdClient.Dimension dim = cube.Dimensions[j];
				// The value is unboxed as short to match the constant's type.
				short type = (short) dim.Properties["DIMENSION_TYPE"].Value;
				if (type == MD_DIMTYPE_MEASURE)
					return dim;
			}

			return null;
		}

		#endregion

		#region FindHierarchy

		/// <summary>
		/// dimensionName is compared against hierarchy unique names in every dimension. The first
		/// exact, case-sensitive match wins; null is returned if none matches.
		/// </summary>
		private AdomdClient.Hierarchy FindHierarchy(string dimensionName)
		{
			AdomdClient.CubeDef cube = this.connection.Cubes[this.cubeName];
			for (int j = 0; j < cube.Dimensions.Count; j++)
			{
				AdomdClient.Dimension dim = cube.Dimensions[j];
				for (int k = 0; k < dim.Hierarchies.Count; k++)
				{
					AdomdClient.Hierarchy hier = dim.Hierarchies[k];
					if (hier.UniqueName == dimensionName)
						return hier;
				}
			}

			return null;
		}

		#endregion

		#region FindLevel

		/// <summary>
		/// Searches the cube named by the cubeName field, not the cubeName parameter, so callers
		/// set the field first. Levels are matched on unique name, and the first match in
		/// dimension, hierarchy and level order is returned.
		/// </summary>
		private AdomdClient.Level FindLevel(string cubeName, string levelName)
		{
			AdomdClient.CubeDef cube = this.connection.Cubes[this.cubeName];
			for (int j = 0; j < cube.Dimensions.Count; j++)
			{
				AdomdClient.Dimension dim = cube.Dimensions[j];
				for (int k = 0; k < dim.Hierarchies.Count; k++)
				{
					AdomdClient.Hierarchy hier = dim.Hierarchies[k];
					for (int m = 0; m < hier.Levels.Count; m++)
					{
						AdomdClient.Level level = hier.Levels[m];
						if (level.UniqueName == levelName)
							return level;
					}
				}
			}

			return null;
		}

		#endregion

		#region FindDefaultMember

		/// <summary>
		/// Resolves the hierarchy, then runs the DefaultMember query on the current connection. It
		/// returns the first member on axis 0, or null if there is no position or the member sits
		/// on an All level.
		/// </summary>
		AdomdClient.Member FindDefaultMember(string dimensionName)
		{
			AdomdClient.Hierarchy hier = this.FindHierarchy(dimensionName);

			AdomdClient.AdomdCommand cmd = this.connection.CreateCommand();
			cmd.CommandText = MdxGenerator.DefaultMember(this.cubeName, hier.UniqueName);
			AdomdClient.CellSet cellSet = cmd.ExecuteCellSet();

			if (cellSet.Axes[0].Positions.Count > 0)
			{
				AdomdClient.Member mem = cellSet.Axes[0].Positions[0].Members[0];

				// The level name is compared in lower case, so "[Store].[(All)]" becomes
				// "[store].[(all)]", ends with "[(all)]", and the method returns null.
				if (!mem.LevelName.ToLower().EndsWith("[(all)]"))
					return mem;
			}

			return null;
		}

		#endregion

		#region AssignableHasCalculations

		/// <summary>
		/// Recursive test of whether an assignable depends on calculations. The type checks run in
		/// this order, and the first type that matches decides the result. A CalculatedMember is
		/// always true. A Member or AllMember is looked up by name in the two field dictionaries.
		/// Any other parameterized object is true as soon as one value of an assigned parameter
		/// tests true. During Translate this runs before any TranslationInfo exists, while both
		/// dictionaries are still empty, so the Member and AllMember branches return false there.
		/// </summary>
		private bool AssignableHasCalculations(IAssignable assignable)
		{
			if (assignable == null)
				return false;

			if (assignable is CalculatedMember)
				return true;

			if (assignable is Member)
			{
				// A Member returns here without checking any parameters it may have.
				return this.calculatedMembers.ContainsKey((assignable as Member).Name);
			}

			if (assignable is AllMember)
			{
				return this.dimensionsWithAllLevel.ContainsKey((assignable as AllMember).ParentDimension.Name);
			}

			if (assignable is IParameterized)
			{
				IParameterized parameterized = assignable as IParameterized;
				// Unassigned parameters are skipped, and the search stops at the first value that
				// tests true.
				for (int i = 0; i < parameterized.Parameters.Count; i++)
				{
					if (parameterized.Parameters[i].IsAssigned)
					{
						AssignableReadOnlyDictionary assignables = parameterized.Parameters[i].Value.AsReadOnlyDictionary;
						for (int k = 0; k < assignables.Count; k++)
						{
							if (this.AssignableHasCalculations(assignables[k]))
								return true;
						}
					}
				}
			}

			return false;
		}

		#endregion

		#region PeelOffSumFunctions

		/// <summary>
		/// Unwraps Sum functions. If the slicer is a MemberSlicer holding exactly one
		/// CalculatedMember whose formula root is a SumFunction, it moves to the slicer in that
		/// function's "Of" parameter and repeats. For example, Sum(Sum(S)) becomes S. Any slicer
		/// that does not match this shape is returned unchanged.
		/// </summary>
		private ISlicer PeelOffSumFunctions(ISlicer slicer)
		{
			if (slicer is MemberSlicer && slicer.Parameters[0].Value.Count == 1)
			{
				if (slicer.Parameters[0].Value.AsIAssignable is CalculatedMember)
				{
					CalculatedMember calcMem = slicer.Parameters[0].Value.AsIAssignable as CalculatedMember;

					if (calcMem.Formula.NumericExpressionRootObject is SumFunction)
					{
						SumFunction sumFunction = calcMem.Formula.NumericExpressionRootObject as SumFunction;

						// The "Of" value is cast directly to ISlicer, so it must hold a slicer.
						ISlicer newSlicer = (ISlicer) sumFunction.Parameters["Of"].Value.AsIAssignable;

						return this.PeelOffSumFunctions(newSlicer);
					}

				}
			}

			return slicer;
		}

		#endregion


		#region GetDimensionsWithVirtualLevel

		/// <summary>
		/// Returns a new empty dictionary; nothing is ever added to it.
		/// </summary>
		private Dictionary<string, object> GetDimensionsWithVirtualLevels()
		{
			Dictionary<string, object> dims = new Dictionary<string, object>();
			
			return dims;
		}

		#endregion

		#region GetCalculatedMembers

		private Dictionary<string, object> GetCalculatedMembers()
		{
			Dictionary<string, object> cms = new Dictionary<string, object>();

			return cms;
		}

		#endregion

		#endregion

		#region Static Variable

		static Dictionary<string, Dictionary<string, object>> cache = new Dictionary<string, Dictionary<string, object>>();

		#endregion

		#region Constructors

		/// <summary>
		/// All state starts null. Connection must be assigned before any method that sends MDX, and
		/// Translate or a metadata method sets cubeName.
		/// </summary>
		public DotNetProvider()
		{
			this.connection = null;
			this.calculatedMembers = null;
			this.dimensionsWithAllLevel = null;
			this.cubeName = null;
		}

		#endregion

		#region IProvider Members

		#region Name

		public string Name
		{
			get { return "MDX.MS"; }
		}

		#endregion

		#region FriendlyName

		public string FriendlyName
		{
			get { return "Microsft Analysis Services 2000"; }
		}

		#endregion

		#region MetadataAvailable

		public bool MetadataAvailable
		{
			get { return true; }
		}

		#endregion

		#region Connection

		/// <summary>
		/// The setter casts any non-null value to AdomdConnection, so any other IDbConnection type
		/// throws InvalidCastException. Assigning null clears the connection.
		/// </summary>
		public IDbConnection Connection
		{
			get { return this.connection; }
			set
			{
				if (value == null)
				{
					this.connection = null;
					return;
				}

				this.connection = (Microsoft.AnalysisServices.AdomdClient.AdomdConnection) value;
			}
		}

		#endregion

		#region Translate

		/// <summary>
		/// Builds the MDX for a composed query in this order. It filters scope slicers and picks
		/// the cube. It decides which set of sections goes on axis 0. It computes the calculation
		/// flags, then translates the scope into a WHERE tuple or named sets. It translates axis 0,
		/// with optional whole-axis sorting, and then axis 1 if any sections remain. Each step's
		/// calculated members and named sets are merged into the query. parameters receives the
		/// metadata binder and a flag that is true when the query has two axes; GetNativeRowReader
		/// needs both.
		/// </summary>
		public string Translate(object queryObject, out object[] parameters)
		{
			// queryObject must be this library's Query; any other type yields null here.
			Prism.Libraries.QuestionComposition.Data.Query ualQuery = queryObject as Prism.Libraries.QuestionComposition.Data.Query;

			// Prep Scope
			int i;
			SlicerCollection tempSlicers = new SlicerCollection();

			for (i = 0; i < ualQuery.Scope.Count; i++)
			{
				Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer ialSlicer = ualQuery.Scope[i];

				if (ialSlicer is MemberSlicer)
				{
					// A member slicer whose only value is an AllMember is dropped, so a scope that
					// just selects a dimension's All member adds nothing to the WHERE tuple or to
					// the scope sets.
					IAssignableEnumerator assigns = ((IParameterized)ialSlicer).Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;

					if (assigns.Count != 1 || !(assigns[0] is AllMember))
						tempSlicers.Add(ialSlicer);
				}
				else
				{
					tempSlicers.Add(ialSlicer);
				}
			}

			// Init MDX Query
			Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Query mdxQuery = 
				MDXElementFactory.CreateElement(MDXElementFactory.QUERY) 
					as Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Query;

			// The cube name comes from the table schema when there is one, otherwise from the
			// physical name. It is also stored in the field for the lookup helpers.
			if (ualQuery.DataSource.TableSchema != null)
				mdxQuery.CubeName = ualQuery.DataSource.TableSchema.TableName;
			else
				mdxQuery.CubeName = ualQuery.DataSource.PhysicalName;

			this.cubeName = mdxQuery.CubeName;

			// Fresh dictionaries on every call, so nothing carries over from an earlier
			// translation. The same instances are shared by every TranslationInfo below.
			this.dimensionsWithAllLevel = new Dictionary<string, object>();
			this.calculatedMembers = new Dictionary<string, object>();

			// Init Translation Data
			DimensionDictionary rowsDims = new DimensionDictionary();
			DimensionDictionary columnsDims = new DimensionDictionary();

			QuerySectionCollection qsColumns = null;
			QuerySectionCollection qsRows = null;

			// When the query has rows, qsRows holds the rows and qsColumns the columns. Otherwise
			// the two are swapped, so a columns-only query still fills axis 0.
			if (ualQuery.Rows.Count > 0)
			{
				qsRows = new QuerySectionCollection();
				qsRows.AddRange(ualQuery.Rows);

				if (ualQuery.OLAPSortInfo != null && !ualQuery.OLAPSortInfo.SortAxisRows)
				{
					if (ualQuery.OLAPSortInfo.SortingTuple != null && ualQuery.OLAPSortInfo.SortingTuple.Count > 0)
					{
						// A value-sorting tuple that does not sort the whole axis is attached to
						// the last section of axis 0. The cast assumes that section is a concrete
						// QuerySection.
						qsRows[qsRows.Count - 1].SortingTuple.AddRange(ualQuery.OLAPSortInfo.SortingTuple);
						((QuerySection)qsRows[qsRows.Count - 1]).SortingType = ualQuery.OLAPSortInfo.ValueSortType;
					}
				}

				qsColumns = new QuerySectionCollection();
				qsColumns.AddRange(ualQuery.Columns);
			}
			else
			{
				qsRows = new QuerySectionCollection();
				qsRows.AddRange(ualQuery.Columns);

				qsColumns = new QuerySectionCollection();
				qsColumns.AddRange(ualQuery.Rows);
			}

			// Collects the distinct dimensions of qsColumns. Only the first section of each
			// dimension gets the per-dimension sorting type from SortedDimensions, looked up by
			// UniqueID.
			for (i = 0; i < qsColumns.Count; i++)
			{
				if (!rowsDims.Contains(qsColumns[i].Dimension))
				{
					rowsDims.Add(qsColumns[i].Dimension);

					if (ualQuery.OLAPSortInfo != null && !ualQuery.OLAPSortInfo.SortAxisRows)
					{
						Prism.Runtime.Common.Sorting.SortingType sortingType;
						if (ualQuery.OLAPSortInfo.SortedDimensions.TryGetValue(qsColumns[i].Dimension.UniqueID, out sortingType))
						{
							qsColumns[i].SortingType = sortingType;
						}
					}
				}
			}

			// Does the same for qsRows. The resulting dimension count later helps decide whether
			// axis 0 gets NON EMPTY.
			for (i = 0; i < qsRows.Count; i++)
			{
				if (!columnsDims.Contains(qsRows[i].Dimension))
				{
					columnsDims.Add(qsRows[i].Dimension);

					if (ualQuery.OLAPSortInfo != null && !ualQuery.OLAPSortInfo.SortAxisRows)
					{
						Prism.Runtime.Common.Sorting.SortingType sortingType;
						if (ualQuery.OLAPSortInfo.SortedDimensions.TryGetValue(qsRows[i].Dimension.UniqueID, out sortingType))
						{
							qsRows[i].SortingType = sortingType;
						}
					}
				}
			}

			bool rowScopeHasCalcMems = false;
			bool colScopeHasCalcMems = false;
			bool scopeHasComplexSlicer = false;

			// Only the first slicer of each section is checked, and the loop stops at the first
			// hit. This flag is computed from qsRows but passed when axis 1 is translated, from
			// qsColumns; the flag for the other axis is crossed the same way.
			for (i = 0; i < qsRows.Count && !colScopeHasCalcMems; i++)
				colScopeHasCalcMems = colScopeHasCalcMems || this.AssignableHasCalculations(qsRows[i].Slicers[0]);

			for (i = 0; i < qsColumns.Count && !rowScopeHasCalcMems; i++)
				rowScopeHasCalcMems = rowScopeHasCalcMems || this.AssignableHasCalculations(qsColumns[i].Slicers[0]);

			// True when a scope slicer is not a MemberSlicer, or does not have exactly one value.
			// This runs before the DescendantsSlicer removal below, so those slicers still set the
			// flag.
			for (i = 0; i < tempSlicers.Count && !scopeHasComplexSlicer; i++)
			{
				ISlicer slicer = tempSlicers[i];

				if (!(slicer is MemberSlicer))
					scopeHasComplexSlicer = true;
				else if ((slicer as MemberSlicer).Parameters[0].Value.Count != 1)
					scopeHasComplexSlicer = true;
			}

			bool addNonEmptyToRows = false;
			bool addNonEmptyToCols = false;

			// Axis 0 starts as NON EMPTY only when the query has both rows and columns.
			if (ualQuery.Rows.Count > 0 && ualQuery.Columns.Count > 0)
				addNonEmptyToRows = true;

			ElementCollection rowsMdxCalcMems;
			ElementCollection rowsMdxNamedSets;
			ElementCollection colsMdxCalcMems;
			ElementCollection colsMdxNamedSets;

			// Trans Axis Rows
			AxisTranslator tempAxTrans = null;
			TranslationInfo tempTransInfo = null;
			TranslationInfo tempRowTransInfo = null;
			TranslationInfo tempColTransInfo = null;
			ElementCollection tempSlicers2 = new ElementCollection();
			Dictionary<string, ScopeInfo> scopeInfo = new Dictionary<string, ScopeInfo>();
			MetadataBinder metadataBinder = new MetadataBinder();

			// Remove all members of same dimension ( all level )
			for (i = 0; i < tempSlicers.Count; i++)
			{
				if (tempSlicers[i] is Prism.Libraries.QuestionComposition.Data.Slicers.Selection.DescendantsSlicer 
					&& tempSlicers[i].Dimensionality.UseOlapDefaultMember)
				{
					tempSlicers.RemoveAt(i);
					i--;
				}
			}

			if (tempSlicers.Count > 0)
			{
				// The Slicer uses the Where Tupple
				Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple mdxTuple = 
					(Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple) MDXElementFactory.CreateElement(MDXElementFactory.TUPLE);

				// Where Clause
				tempTransInfo = new TranslationInfo();
				tempTransInfo.UalQuery = ualQuery;
				tempTransInfo.CubeCalculatedMembers = this.calculatedMembers;
				tempTransInfo.CubeDimensionsWithAllLevel = this.dimensionsWithAllLevel;
				tempTransInfo.ScopeInfo = scopeInfo;
				tempTransInfo.MetadataBinder = metadataBinder;

				for (i = 0; i < tempSlicers.Count; i++)
				{

					// MDX does not allow a hierarchy on an axis and in the WHERE clause at the
					// same time. So a scope slicer on a dimension that is already on rows or
					// columns becomes a named set, recorded in scopeInfo by dimension name, which
					// the axis translators receive.
					if (ualQuery.Rows.Dimensions.Contains(tempSlicers[i].Dimensionality.UniqueName) ||
						ualQuery.Columns.Dimensions.Contains(tempSlicers[i].Dimensionality.UniqueName))
					{
						tempAxTrans = new AxisTranslator();

						QuerySectionCollection qsc = new QuerySectionCollection();	
						QuerySection tempQuerySection = new QuerySection();
						// Sum wrappers are removed first, so the named set is built from the inner
						// slicer.
						tempQuerySection.Slicers.Add(this.PeelOffSumFunctions(tempSlicers[i]));
						qsc.Add(tempQuerySection);

						// Tricky, as we have no way of determing that this dimension should go on
						// the rows or columns, we must do a translation that's mostly junk, only
						// to retrieve the CalculatedMembers and NamedSets
						IElement tempEle = tempAxTrans.Translate(
							qsc,
							null,
							tempTransInfo,
							Prism.Libraries.QuestionComposition.Data.Axis.Scope,
							(rowScopeHasCalcMems || colScopeHasCalcMems));

						IElement tempNamedSet;
						// A new GUID in the name keeps each scope set's name unique within and
						// across queries.
						tempNamedSet = AxisTranslator.CreateNamedSet("[Scope_" + System.Guid.NewGuid().ToString() + "]", tempEle, tempTransInfo);
						IDimension dimension = tempSlicers[i].Dimensionality;
						scopeInfo.Add(dimension.Name, new ScopeInfo(dimension, tempSlicers[i], tempNamedSet));
					}
					else
					{
						// A single-member MemberSlicer is translated as that member. Any other
						// slicer is collapsed into one calculated member with Aggregate. Either
						// way, each slicer adds one element to the WHERE tuple.
						bool addToTupple = false;
						if (tempSlicers[i] is MemberSlicer && tempSlicers[i].Parameters[0].Value.Count == 1)
						{
							addToTupple = true;
						}

						if (addToTupple == false)
						{
							CalculatedMember calcMem = tempSlicers[i].Aggregate();
							mdxTuple.Elements.Add(MemberExpressionTranslator.Translate(calcMem, tempSlicers[i].Dimensionality, 
								TranslationScope.Axis, null, tempTransInfo));
						}
						else
						{
							IAssignable assgn = tempSlicers[i].Parameters[0].Value.AsIAssignable;
							mdxTuple.Elements.Add(MemberExpressionTranslator.Translate(tempSlicers[i].Parameters[0].Value.AsIAssignable as IMemberExpression,
								tempSlicers[i].Dimensionality, TranslationScope.Axis, null, tempTransInfo));
						}
					}
				}

				// Slicers that the translators deferred are translated now, in calculated-member
				// scope, and the result is written into the parameter stored with each one. This
				// fills in the elements that refer to them.
				for (i = 0; i < tempTransInfo.SlicersForExternalTranslation.Count; i++)
				{
					Prism.Runtime.UAS.AbstractLanguage.Parameter parm = tempTransInfo.SlicersForExternalTranslation[i].ParameterToAssignSlicerTranslationTo;
					parm.Value = AxisTranslator.TranslateSlicer(tempTransInfo.SlicersForExternalTranslation[i].SlicerToTranslate, 
						TranslationScope.CalculatedMember, Prism.Libraries.QuestionComposition.Data.Axis.Scope, tempTransInfo);
					tempSlicers2.Add(parm.Value);
				}

				// Scope members and sets are added without a duplicate check. They are added
				// before the axis ones, so on a name clash the scope version is the one kept.
				for (i = 0; i < tempTransInfo.MdxCalculatedMembers.Count; i++)
				{
					mdxQuery.CalculatedMembers.Add(tempTransInfo.MdxCalculatedMembers[i]);
				}

				for (i = 0; i < tempTransInfo.MdxNamedSets.Count; i++)
				{
					mdxQuery.NamedSets.Add(tempTransInfo.MdxNamedSets[i]);
				}

				// If every scope slicer became a named set, the tuple is empty and the query gets
				// no WHERE clause.
				if (mdxTuple.Elements.Count > 0)
				{
					mdxQuery.WhereClauseTuple = mdxTuple;
				}
			}

			#region Columns

			// Axis 0 gets its own TranslationInfo but shares scopeInfo, the binder and the cube
			// dictionaries with the scope step.
			tempRowTransInfo = new TranslationInfo();
			tempRowTransInfo.UalQuery = ualQuery;
			tempRowTransInfo.CubeDimensionsWithAllLevel = this.dimensionsWithAllLevel;
			tempRowTransInfo.CubeCalculatedMembers = this.calculatedMembers;
			tempRowTransInfo.ScopeInfo = scopeInfo;
			tempRowTransInfo.MetadataBinder = metadataBinder;

			// These capture references to the collections; the Translate call below fills them.
			rowsMdxCalcMems = tempRowTransInfo.MdxCalculatedMembers;
			rowsMdxNamedSets = tempRowTransInfo.MdxNamedSets;

			tempAxTrans = new AxisTranslator();
			tempAxTrans.WithDummyMember = false;
			// qsRows is translated as the Columns axis, which is MDX axis 0. The dimensions of the
			// scope slicers are passed so the translator can see which dimensions are restricted.
			IElement axColumns = tempAxTrans.Translate(
				qsRows,
				tempSlicers.Dimensions,
				tempRowTransInfo,
				Prism.Libraries.QuestionComposition.Data.Axis.Columns,
				(rowScopeHasCalcMems || scopeHasComplexSlicer));

			// Whole-axis sorting. If SortedDimensions has entries, the loop keeps only the last
			// pair enumerated, so exactly one dimension's sort is applied. Otherwise a non-empty
			// sorting tuple sorts by value.
			if (ualQuery.OLAPSortInfo != null && ualQuery.OLAPSortInfo.SortAxisRows)
			{
				if (ualQuery.OLAPSortInfo.SortedDimensions.Count > 0)
				{
					string dimName = null;
					// This placeholder is always overwritten, because the branch runs only when
					// the dictionary has at least one pair.
					Prism.Runtime.Common.Sorting.SortingType sortingType = (Prism.Runtime.Common.Sorting.SortingType) 0;
					foreach (KeyValuePair<string, Prism.Runtime.Common.Sorting.SortingType> pair in ualQuery.OLAPSortInfo.SortedDimensions)
					{
						dimName = pair.Key;
						sortingType = pair.Value;
					}

					IDimension dim = ualQuery.Dimensions[dimName];
					axColumns = AxisTranslator.AddSorting(axColumns, dim, sortingType, new List<IMember>(), true, tempRowTransInfo);
				}
				else if (ualQuery.OLAPSortInfo.SortingTuple != null && ualQuery.OLAPSortInfo.SortingTuple.Count > 0)
				{
					axColumns = AxisTranslator.AddSorting(axColumns, null, ualQuery.OLAPSortInfo.ValueSortType, ualQuery.OLAPSortInfo.SortingTuple, true, tempRowTransInfo);
				}
			}

			// adoxQuery refers to the same object as mdxQuery; it is used below to set the
			// dimension properties.
			Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Query adoxQuery = mdxQuery as Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Query;

			// The axis is added before any other axis, so it is Axes[0], and the translated set
			// becomes its first parameter.
			IElement adoxAxis = MDXElementFactory.CreateElement(MDXElementFactory.AXIS);
			mdxQuery.Axes.Add(adoxAxis);
			adoxAxis.Parameters[0].Value = axColumns;

			// NON EMPTY is also set on axis 0 when its translation produced calculated members in
			// the result, its sections span more than one dimension, and it has no measures.
			if (tempRowTransInfo.HasCalculatedMembersInResultSets && columnsDims.Count > 1 && !qsRows.HasMeasures)
			{
				addNonEmptyToRows = true;
			}

			// Merges calculated members and named sets, skipping unique names that are already
			// present, such as those added by the scope step.
			for (i = 0; i < rowsMdxCalcMems.Count; i++)
				if (!mdxQuery.CalculatedMembers.Contains(rowsMdxCalcMems[i].UniqueName))
					mdxQuery.CalculatedMembers.Add(rowsMdxCalcMems[i]);

			for (i = 0; i < rowsMdxNamedSets.Count; i++)
				if (!mdxQuery.NamedSets.Contains(rowsMdxNamedSets[i].UniqueName))
					mdxQuery.NamedSets.Add(rowsMdxNamedSets[i]);

			// Tags[0] holds the axis prefix; the value here makes it "NON EMPTY".
			if (addNonEmptyToRows)
				mdxQuery.Axes[0].Tags[0].Value = "NON EMPTY";

			#endregion

			#region Rows

			// Axis 1 exists only when qsColumns has sections. Otherwise the query has one axis and
			// parameters[1] is false.
			if (qsColumns.Count > 0)
			{

				tempColTransInfo = new TranslationInfo();
				tempColTransInfo.UalQuery = ualQuery;
				tempColTransInfo.CubeCalculatedMembers = this.calculatedMembers;
				tempColTransInfo.CubeDimensionsWithAllLevel = this.dimensionsWithAllLevel;
				tempColTransInfo.ScopeInfo = scopeInfo;
				tempColTransInfo.MetadataBinder = metadataBinder;

				tempAxTrans = new AxisTranslator();
				tempAxTrans.WithDummyMember = false;
				colsMdxCalcMems = tempColTransInfo.MdxCalculatedMembers;
				colsMdxNamedSets = tempColTransInfo.MdxNamedSets;

				IElement axRows = tempAxTrans.Translate(
					qsColumns,
					tempSlicers.Dimensions,
					tempColTransInfo,
					Prism.Libraries.QuestionComposition.Data.Axis.Rows,
					(colScopeHasCalcMems || scopeHasComplexSlicer)
					);

				IElement adoxAxisRows = MDXElementFactory.CreateElement(MDXElementFactory.AXIS);
				mdxQuery.Axes.Add(adoxAxisRows);
				adoxAxisRows.Parameters[0].Value = axRows;

				// The test is the opposite of axis 0's: NON EMPTY applies when this translation
				// created no calculated members in the result and the sections hold no measures.
				if (!tempColTransInfo.HasCalculatedMembersInResultSets && !qsColumns.HasMeasures)
				{
					addNonEmptyToCols = true;
				}

				// Register the Axis CalcMems with mdxQuery
				for (i = 0; i < colsMdxCalcMems.Count; i++)
					if (!mdxQuery.CalculatedMembers.Contains(colsMdxCalcMems[i].UniqueName))
						mdxQuery.CalculatedMembers.Add(colsMdxCalcMems[i]);

				for (i = 0; i < colsMdxNamedSets.Count; i++)
					if (!mdxQuery.NamedSets.Contains(colsMdxNamedSets[i].UniqueName))
						mdxQuery.NamedSets.Add(colsMdxNamedSets[i]);

				if (addNonEmptyToCols)
					mdxQuery.Axes[1].Tags[0].Value = "NON EMPTY";
			}

			#endregion

			#region Parameters

			// Pick together UAL CalculatedMember names
			Dictionary<string, Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.CalculatedMemberAndLevel> names = new Dictionary<string, Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.CalculatedMemberAndLevel>();

			foreach (KeyValuePair<string, Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.CalculatedMemberAndLevel> kvp in tempRowTransInfo.UalCalculatedMembersNames)
			{
				names.Add(kvp.Key, kvp.Value);
			}
			if (tempColTransInfo != null)
			{
				foreach (KeyValuePair<string, Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.CalculatedMemberAndLevel> kvp in tempColTransInfo.UalCalculatedMembersNames)
				{
					names.Add(kvp.Key, kvp.Value);
				}
			}

			// Layout read back by GetNativeRowReader: index 0 is the MetadataBinder shared by all
			// translations, and index 1 is true only when both axes were emitted.
			parameters = new object[] { metadataBinder, mdxQuery.Axes.Count == 2 };

		#endregion

		// Sets these member property names on the query object before StringValue serializes it.
		adoxQuery.SetDimensionProperties("MEMBER_NAME", "MEMBER_UNIQUE_NAME", "MEMBER_CAPTION", "CHILDREN_CARDINALITY", "LEVEL_UNIQUE_NAME");

			return 
				mdxQuery.StringValue();
		}

		#endregion

		#region GetNativeRowReader

		/// <summary>
		/// parameters must be the array produced by Translate. An XmlReader is read through an
		/// XmlReaderIterator that gets the two-axis flag. A CellSet is read through a
		/// CellsetIterator that also gets the current connection. Any other reader type throws
		/// InvalidOperationException naming that type.
		/// </summary>
		public IQueryRowReader GetNativeRowReader(object queryObject, object dataReader, object[] parameters)
		{
			Prism.Libraries.QuestionComposition.Data.Query query = (Prism.Libraries.QuestionComposition.Data.Query) queryObject;
			MetadataBinder binder = (MetadataBinder) parameters[0];

			IQueryRowReaderIterator iter = null;

			if (dataReader is XmlReader)
			{
				XmlReaderIterator xmlReaderIter = new XmlReaderIterator((bool) parameters[1]);
				xmlReaderIter.Initialize((XmlReader) dataReader);
				iter = xmlReaderIter;
			}
			else if (dataReader is AdomdClient.CellSet)
			{
				iter = new CellsetIterator(this.connection, dataReader as AdomdClient.CellSet);
			}
			else
			{
				throw new InvalidOperationException(dataReader.GetType().FullName);
			}

			return 
				new QueryRowReader(query, iter, binder);
		}

		#endregion

		#region GetMembers

		/// <summary>
		/// Does nothing without a consumer. Otherwise it finds the level by unique name in the cube
		/// and reports each of its members, with hasChildren true when ChildCount is above zero.
		/// </summary>
		public void GetMembers(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo,
			ILevelInfo levelInfo, IMemberConsumer memberConsumer)
		{
			if (memberConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;

				int i;

				AdomdClient.Level level = this.FindLevel(sourceInfo.PhysicalName, levelInfo.Name);
				AdomdClient.MemberCollection members = level.GetMembers();
				for (i = 0; i < members.Count; i++)
				{
					AdomdClient.Member member = members[i];
					memberConsumer.OnNewMember(member.Name, member.UniqueName, member.Caption, member.ChildCount > 0, null);
				}
			}
		}

		#endregion

		#region GetChildren

		/// <summary>
		/// memberInfo.Name is inserted into the MDX as the member expression, so it must be a
		/// unique name. Each position on axis 0 is reported as one child.
		/// </summary>
		public void GetChildren(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberInfo memberInfo, IMemberConsumer memberConsumer)
		{
			if (memberConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;

				AdomdClient.AdomdCommand cmd = this.connection.CreateCommand();
				cmd.CommandText = MdxGenerator.Children(sourceInfo.PhysicalName, memberInfo.Name);
				AdomdClient.CellSet cellSet = cmd.ExecuteCellSet();

				for (int i = 0; i < cellSet.Axes[0].Positions.Count; i++)
				{
					AdomdClient.Member member = cellSet.Axes[0].Positions[i].Members[0];
					memberConsumer.OnNewMember(member.Name, member.UniqueName, member.Caption, member.ChildCount > 0, null);
				}
			}
		}

		#endregion

		#region GetMemberAttributes

		/// <summary>
		/// Reads the level's property names, then runs a single MemberAttributes query for the
		/// member. Cell i lines up with property i because the properties fill axis 0 and the one
		/// member fills axis 1; with three properties, Cells[2] holds the third value.
		/// </summary>
		public void GetMemberAttributes(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, 
			IMemberInfo memberInfo, Prism.Runtime.UAS.Providers.MetaDataConsumers.IMemberAttributeConsumer memberAttributeConsumer)
		{
			if (memberAttributeConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;
			
				// Get available member attributes
				AdomdClient.Level level = this.FindLevel(sourceInfo.PhysicalName, levelInfo.Name);
				AdomdClient.LevelPropertyCollection lps = level.LevelProperties;
				// A level without properties sends no query, so MemberAttributes never receives an
				// empty list from here.
				if (lps.Count > 0)
				{
					int i;
					List<string> propertyNames = new List<string>();
					for (i = 0; i < lps.Count; i++)
					{
						propertyNames.Add(lps[i].Name);
					}

					// The measures dimension's unique name prefixes the temporary [AttrN]
					// measures.
					AdomdClient.Dimension measuresDim = this.FindMeasuresDimension();

					string mdx = MdxGenerator.MemberAttributes(sourceInfo.PhysicalName, dimensionInfo.Name, memberInfo.Name, measuresDim.UniqueName, propertyNames);
					AdomdClient.AdomdCommand cmd = this.connection.CreateCommand();
					cmd.CommandText = mdx;
					AdomdClient.CellSet cs = cmd.ExecuteCellSet();

					for (i = 0; i < lps.Count; i++)
					{
						AdomdClient.LevelProperty lp = lps[i];
						memberAttributeConsumer.OnNewMemberAttribute(lp.Name, lp.Name, lp.Caption, cs.Cells[i].Value, -1, null);
					}
				}
			}
		}

		#endregion

		#region GetAvailableMemberAttributesForLevel

		/// <summary>
		/// Lists the level's property names and captions with null values, without querying the
		/// server.
		/// </summary>
		public void GetAvailableMemberAttributesForLevel(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo,
			ILevelInfo levelInfo, IMemberAttributeConsumer memberAttributeConsumer)
		{
			if (memberAttributeConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;

				// Get available member attributes
				AdomdClient.Level level = this.FindLevel(sourceInfo.PhysicalName, levelInfo.Name);
				AdomdClient.LevelPropertyCollection lps = level.LevelProperties;
				for (int i = 0; i < lps.Count; i++)
				{
					AdomdClient.LevelProperty lp = lps[i];
					memberAttributeConsumer.OnNewMemberAttribute(lp.Name, lp.Name, lp.Caption, null, -1, null);
				}
			}
		}

		#endregion

		#region GetPossibleValuesForMemberAttribute

		public void GetPossibleValuesForMemberAttribute(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo,
			ILevelInfo levelInfo, IMemberAttributeInfo memberAttributeInfo, IMemberAttributeConsumer memberAttributeConsumer)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region GetAllValuesForMemberAttribute

		public void GetAllValuesForMemberAttribute(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo,
			IMemberInfo memberInfo, 
			string attributeName, 
			IMemberAttributeConsumer memberAttributeConsumer)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region GetParentMember

		/// <summary>
		/// Reports at most one member. If axis 0 has no positions, the consumer is not called.
		/// </summary>
		public void GetParentMember(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo,
			IMemberInfo memberInfo, IMemberConsumer memberConsumer)
		{
			if (memberConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;

				AdomdClient.AdomdCommand cmd = this.connection.CreateCommand();
				cmd.CommandText = MdxGenerator.ParentMember(sourceInfo.PhysicalName, memberInfo.Name);
				AdomdClient.CellSet cellSet = cmd.ExecuteCellSet();

				if (cellSet.Axes[0].Positions.Count > 0)
				{
					AdomdClient.Member member = cellSet.Axes[0].Positions[0].Members[0];
					memberConsumer.OnNewMember(member.Name, member.UniqueName, member.Caption, member.ChildCount > 0, null);
				}
			}
		}

		#endregion

		#region GetAncestorMember

		public void GetAncestorMember(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo,
			IMemberInfo memberInfo, ILevelInfo ancestorLevelInfo, IMemberConsumer memberConsumer)
		{
			if (memberConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;

				AdomdClient.AdomdCommand cmd = this.connection.CreateCommand();
				// When no ancestor level is given, the member's own levelInfo name is passed to
				// Ancestor.
				cmd.CommandText = MdxGenerator.Ancestor(sourceInfo.PhysicalName, memberInfo.Name, ancestorLevelInfo != null ? ancestorLevelInfo.Name : levelInfo.Name);
				AdomdClient.CellSet cellSet = cmd.ExecuteCellSet();

				if (cellSet.Axes[0].Positions.Count > 0)
				{
					AdomdClient.Member member = cellSet.Axes[0].Positions[0].Members[0];
					memberConsumer.OnNewMember(member.Name, member.UniqueName, member.Caption, member.ChildCount > 0, null);
				}
			}
		}

		#endregion

		#region GetDefaultMemberForDimension

		/// <summary>
		/// dimensionInfo.Name is matched against hierarchy unique names. Nothing is reported when
		/// FindDefaultMember returns null, either because there is no position or because the
		/// default member is on an All level.
		/// </summary>
		public void GetDefaultMemberForDimension(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, IMemberConsumer memberConsumer)
		{
			if (memberConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;

				AdomdClient.Member mem = this.FindDefaultMember(dimensionInfo.Name);

				if (mem != null)
				{
					memberConsumer.OnNewMember(mem.Name, mem.UniqueName, mem.Caption, mem.ChildCount > 0, null);
				}
			}
		}

		#endregion

		#region GetDefaultMemberForMeasureDimension

		/// <summary>
		/// Same lookup as for an ordinary dimension, but the result goes to OnNewMeasure, with -1
		/// for its three numeric arguments.
		/// </summary>
		public void GetDefaultMemberForMeasureDimension(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, IMeasureConsumer memberConsumer)
		{
			if (memberConsumer != null)
			{
				this.cubeName = sourceInfo.PhysicalName;

				AdomdClient.Member mem = this.FindDefaultMember(dimensionInfo.Name);

				if (mem != null)
				{
					memberConsumer.OnNewMeasure(mem.Name, mem.UniqueName, mem.Caption, mem.ChildCount > 0, -1, -1, -1, null);
				}
			}
		}

		#endregion

		#endregion

	}

	#endregion
}
