/*
 * Builds a summary of one query by walking its row, column and scope slicers and recursing through
 * their parameters into nested slicers, functions, measured values and calculated members. Each
 * distinct element is keyed by its UniqueID in one of three dictionaries, and seeing the same
 * element again only raises its appearance count. Element names are also collected, once each, in
 * first-seen order. The constructor does all the work, in the order rows, columns, background
 * scope. The getters then only read the counts and name lists it filled in.
 */
using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class QueryManifest
    {
        #region Internal Classes

        /// <summary>
        /// Describes one recorded element: its name and kind, where it was found, and on which
        /// axis. Only the manifest builds these, through the internal constructors, one for each
        /// kind of element.
        /// </summary>
        public class UalElementInfo
        {
            private string name;
            private string type;
            private string rootPlacement;
            private string placement;
            private string axisName;
            /// <summary>
            /// Starts at 0 when the element is first recorded and goes up by one on each later
            /// sighting, so it holds sightings minus one. For example, a filter met three times has
            /// the value 2.
            /// </summary>
            private int apprearanceCount;

            /// <summary>
            /// All three location strings are required. Each public-facing constructor chains here,
            /// so a null location throws ArgumentNullException before the kind-specific argument is
            /// checked.
            /// </summary>
            private UalElementInfo(string rootPlacement, string placement, string axisName)
            {
                if (rootPlacement == null)
                {
                    throw new ArgumentNullException("rootPlacement");
                }
                if (placement == null)
                {
                    throw new ArgumentNullException("placement");
                }
                if (axisName == null)
                {
                    throw new ArgumentNullException("axisName");
                }

                this.rootPlacement = rootPlacement;
                this.placement = placement;
                this.axisName = axisName;
                this.apprearanceCount = 0;
            }

            internal UalElementInfo(ISlicer slicer, string rootPlacement, string placement, string axisName)
                : this(rootPlacement, placement, axisName)
            {
                if (slicer == null)
                {
                    throw new ArgumentNullException("slicer");
                }

                name = slicer.Name;
                type = UalElementType.Slicer;
            }

            internal UalElementInfo(CalculatedMember calculation, string rootPlacement, string placement, string axisName)
                : this(rootPlacement, placement, axisName)
            {
                if (calculation == null)
                {
                    throw new ArgumentNullException("calculation");
                }

                // Calculations are named by their runtime class name, not by an instance property.
                // Different calculations of the same class therefore share a name.
                name = calculation.GetType().Name;
                type = UalElementType.Calculation;
            }

            internal UalElementInfo(IFunction function, string rootPlacement, string placement, string axisName)
                : this(rootPlacement, placement, axisName)
            {
                if (function == null)
                {
                    throw new ArgumentNullException("function");
                }

                name = function.Name;
                type = UalElementType.Function;
            }

            public string Name
            {
                get { return name; }
                internal set { name = value; }
            }

            public string Type
            {
                get { return type; }
                internal set { type = value; }
            }

            public string RootPlacement
            {
                get { return rootPlacement; }
                internal set { rootPlacement = value; }
            }

            public string Placement
            {
                get { return placement; }
                internal set { placement = value; }
            }

            public string AxisName
            {
                get { return axisName; }
                internal set { axisName = value; }
            }

            public int AppearanceCount
            {
                get { return apprearanceCount; }
                internal set { apprearanceCount = value; }
            }
        }

        /// <summary>
        /// String constants passed as rootPlacement and placement. A nested element may instead get
        /// its enclosing slicer's name as its placement.
        /// </summary>
        internal class UalElementPlacement
        {
            public static readonly string VisibleAxis = "Axis";
            public static readonly string InputSlicer = "Slicer";
            public static readonly string CalculatedMember = "Calculation";
        }

        internal class UalElementType
        {
            public static readonly string Slicer = "Slicer";
            public static readonly string Calculation = "Calculation";
            public static readonly string Function = "Function";
        }

        internal class AxisName
        {
            public static readonly string Rows = "Rows";
            public static readonly string Columns = "Columns";
            public static readonly string Background = "Background";
        }

        #endregion

        #region Fields

        private Type type;
        /// <summary>
        /// These count distinct UniqueIDs, not names. Two filters with different IDs but the same
        /// Name count twice here, yet appear once in Filters.
        /// </summary>
        private int filterCount;
        private int functionCount;
        private int calculationCount;

        /// <summary>
        /// These are keyed by element UniqueID and hold one info object per distinct element. A
        /// repeat sighting of the same ID increments that object's AppearanceCount instead of
        /// adding an entry.
        /// </summary>
        private Dictionary<string, UalElementInfo> dFilters;
        private Dictionary<string, UalElementInfo> dFunctions;
        private Dictionary<string, UalElementInfo> dCalculations;

        /// <summary>
        /// These are keyed by element Name. They decide whether a name is new, so that filters and
        /// functions receive each name only once.
        /// </summary>
        private Dictionary<string, object> dFilterTypes;
        private Dictionary<string, object> dFunctionTypes;

        /// <summary>
        /// Distinct names in the order they were first met during the walk. These lists are
        /// returned directly by the Filters and Functions properties.
        /// </summary>
        private List<string> filters;
        private List<string> functions;

        #endregion

        #region Private Functions

        /// <summary>
        /// Routes a slicer by its concrete type. Descendants slicers are skipped, member slicers
        /// are expanded into their members, and any other slicer is recorded and then has its input
        /// parameter walked.
        /// </summary>
        private void UpdateFilter(ISlicer filter, string rootPlacement, string placement, string axisName)
        {
            if (filter is DescendantsSlicer)
            {
                return;
            }

            // A member slicer is not recorded itself. Each member in its same-dimension parameter
            // is walked instead, with the slicer's name passed down as that member's placement.
            if (filter is MemberSlicer)
            {
                AssignableReadOnlyDictionary param = (filter as MemberSlicer).Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;
                for (int i = 0; i < param.Count; i++)
                {
                    UpdateAssignable(param[i], rootPlacement, filter.Name, axisName);
                }
            }
            else
            {
                UalElementInfo elementInfo;
                // Only the first sighting of a UniqueID creates an info object, adds its name and
                // increments filterCount.
                if (dFilters.TryGetValue(filter.UniqueID, out elementInfo))
                {
                    elementInfo.AppearanceCount++;
                }
                else
                {
                    elementInfo = new UalElementInfo(filter, rootPlacement, placement, axisName);
                    dFilters.Add(filter.UniqueID, elementInfo);

                    if (!dFilterTypes.ContainsKey(elementInfo.Name))
                    {
                        dFilterTypes.Add(elementInfo.Name, elementInfo);
                        filters.Add(elementInfo.Name);
                    }

                    filterCount++;
                }

                // This step sits outside the first-sighting branch, so a filter's input parameter
                // is walked again every time the filter is met. That raises the appearance counts
                // of the nested elements as well.
                if (filter.InputParameter != null)
                {
                    UpdateAssignable(filter.InputParameter.Value.AsIAssignable, rootPlacement, filter.Name, axisName);
                }
            }
        }

        /// <summary>
        /// Records a function in the same way a filter is recorded, but it does not walk the
        /// function's own parameters.
        /// </summary>
        private void UpdateFunction(IFunction function, string rootPlacement, string placement, string axisName)
        {
            UalElementInfo elementInfo;
            if (dFunctions.TryGetValue(function.UniqueID, out elementInfo))
            {
                elementInfo.AppearanceCount++;
            }
            else
            {
                elementInfo = new UalElementInfo(function, rootPlacement, placement, axisName);
                dFunctions.Add(function.UniqueID, elementInfo);

                if (!dFunctionTypes.ContainsKey(elementInfo.Name))
                {
                    dFunctionTypes.Add(elementInfo.Name, elementInfo);
                    functions.Add(elementInfo.Name);
                }

                functionCount++;
            }
        }

        /// <summary>
        /// Dispatches any assignable value. Parameterized values go to the function or filter
        /// handlers, or have their measured-value parameters walked; calculated members are
        /// recorded directly. Any other assignable is ignored.
        /// </summary>
        private void UpdateAssignable(IAssignable assignable, string rootPlacement, string placement, string axisName)
        {
            if (assignable is IParameterized)
            {
                IParameterized parameterized = assignable as IParameterized;
                if (parameterized is IFunction)
                {
                    UpdateFunction(parameterized as IFunction, rootPlacement, placement, axisName);
                }
                else if (parameterized is ISlicer)
                {
                    UpdateFilter(parameterized as ISlicer, rootPlacement, placement, axisName);
                }
                else if (parameterized is MeasuredValue)
                {
                    MeasuredValue measuredValue = parameterized as MeasuredValue;
                    // Each of the two parameters is walked only when it is assigned, so an
                    // unassigned measure or member list adds nothing to the manifest.
                    if (measuredValue.Parameters["Measured Value Measure"].IsAssigned)
                    {
                        UpdateAssignable(measuredValue.Parameters["Measured Value Measure"].Value.AsIAssignable, rootPlacement, placement, axisName);
                    }
                    if (measuredValue.Parameters["Measured Value Members"].IsAssigned)
                    {
                        AssignableReadOnlyDictionary param = measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
                        for (int index = 0; index < param.Count; index++)
                        {
                            UpdateAssignable(param[index], rootPlacement, placement, axisName);
                        }
                    }
                }
            }
            else if (assignable is CalculatedMember)
            {
                CalculatedMember calculation = assignable as CalculatedMember;
                UalElementInfo elementInfo;
                // Unlike filters, a calculation's formula is walked only on its first sighting. A
                // repeated calculation raises only its own count, not the counts of the elements
                // inside it.
                if (dCalculations.TryGetValue(calculation.UniqueID, out elementInfo))
                {
                    elementInfo.AppearanceCount++;
                }
                else
                {
                    elementInfo = new UalElementInfo(calculation, rootPlacement, placement, axisName);
                    dCalculations.Add(calculation.UniqueID, elementInfo);
                    calculationCount++;
                    CalculationFormula formula = calculation.EvaluatedFormula;
                    INumericExpression expression = formula.NumericExpressionRootObject;
                    if (expression is IAssignable)
                    {
                        // Elements found inside a formula get the calculation placement constant
                        // as their placement, but keep the root placement and axis of the slicer
                        // that led to the formula.
                        UpdateAssignable(expression as IAssignable, rootPlacement, UalElementPlacement.CalculatedMember, axisName);
                    }
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The query's runtime type is kept, and all counts and lists are filled here; none of the
        /// public members change them afterwards.
        /// </summary>
        internal QueryManifest(IQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            type = query.GetType();

            dFilters = new Dictionary<string, UalElementInfo>();
            dFilterTypes = new Dictionary<string, object>();

            dFunctions = new Dictionary<string, UalElementInfo>();
            dFunctionTypes = new Dictionary<string, object>();

            dCalculations = new Dictionary<string, UalElementInfo>();

            filters = new List<string>();
            functions = new List<string>();

            filterCount = 0;
            functionCount = 0;

            // The walk runs over the object returned by Clone() on the query object, not over the
            // query itself.
            Query queryObject = query.GetQueryObject().Clone();

            for (int i = 0; i < queryObject.Rows.Count; i++)
            {
                // Only the first slicer of each row and column section is examined; any further
                // slicers in a section do not enter the manifest.
                ISlicer filter = queryObject.Rows[i].Slicers[0];
                UpdateFilter(filter, UalElementPlacement.VisibleAxis, UalElementPlacement.VisibleAxis, AxisName.Rows);
            }

            for (int i = 0; i < queryObject.Columns.Count; i++)
            {
                ISlicer filter = queryObject.Columns[i].Slicers[0];
                UpdateFilter(filter, UalElementPlacement.VisibleAxis, UalElementPlacement.VisibleAxis, AxisName.Columns);
            }

            // Scope entries are read as slicers directly, not as sections, and are all recorded
            // under the background axis.
            for (int i = 0; i < queryObject.Scope.Count; i++)
            {
                ISlicer filter = queryObject.Scope[i];
                UpdateFilter(filter, UalElementPlacement.VisibleAxis, UalElementPlacement.VisibleAxis, AxisName.Background);
            }
        }

        #endregion

        #region Properties

        public Type Type { get { return type; } }

        public int FilterCount { get { return filterCount; } }

        public int FunctionCount { get { return functionCount; } }

        public int CalculationCount { get { return calculationCount; } }

        /// <summary>
        /// This returns the live list rather than a copy, so callers can change the manifest's
        /// contents through it.
        /// </summary>
        public List<string> Filters { get { return filters; } }

        public List<string> Functions { get { return functions; } }

        #endregion
    }
}
