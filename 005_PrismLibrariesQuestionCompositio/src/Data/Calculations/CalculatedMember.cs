using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Common.Interfaces;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System;
using System.Data;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Time;
using System.Collections;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
    /// <summary>
    /// The <see cref="CalculatedMember"/> class represents a member on 
    /// a collapsed level whose value is defined by its calculation 
    /// formula (<see cref="CalculationFormula"/>).
    /// <para>
    /// <see cref="CalculatedMember"/> objects are either typically derived 
    /// from the <i>Measure</i> dimension levels (see 
    /// <see cref="ILevel.Members"/>) or can be 
    /// added as members to the <i>Dimension</i> dimension (see 
    /// <see cref="DataSource.Members"/>).
    /// </para>
    /// </summary>
    public class CalculatedMember : MemberBase, IMember, IMemberExpression, IMetadataElement, IAssignable, IValidatable,
        Prism.Libraries.QuestionComposition.Serialization.ISerializable, IUalExpression,
        Prism.Runtime.Common.Collections.IDictionaryElement, ITuple, IQuery, IDisposable, IModifiable
    {

        #region Private Members

        /// <summary>
        /// This calculated measure's formula.
        /// </summary>
        CalculationFormula formula;

        /// <summary>
        /// The evaluated formula. The formula object has wrappers that 
        /// reference functions that need to beevaluated at query build time. 
        /// This formula has those functions and wrapper replaced with actual 
        /// objects after quert build time evaluation.
        /// </summary>
        CalculationFormula evaluatedFormula;

        /// <summary>
        /// True if the measure is an aggregation of a slicer,
        /// false otherwise.
        /// </summary>
        bool isAggregation;

        /// <summary>
        /// The order in which the formula is solved.
        /// </summary>
        int solveOrder;

        /// <summary>
        /// The member's time stamp.
        /// </summary>
        long timeStamp;

        /// <summary>
        /// the value to return if the calculation returns null
        /// </summary>
        object valueIfNull;

        #region Quick Function Information

        static Dictionary<string, QuickFormulaInfo> allFunctions = new Dictionary<string, QuickFormulaInfo>();

        #region Standard Functions

        static QuickFormulaInfo sum = new QuickFormulaInfo("Sum", "Total Value", 
                                                "Calculates the total value of all non-empty members.",
                                                "Standard Functions");        
        
        static QuickFormulaInfo avg = new QuickFormulaInfo("Avg", "Average Value", 
                                                "Calculates the average value from all non-empty members.",
                                                "Standard Functions");

        static QuickFormulaInfo min = new QuickFormulaInfo("Min", "Minimal Value", 
                                                "Calculates the minimal value from all non-empty members.",
                                                "Standard Functions");        
        
        static QuickFormulaInfo max = new QuickFormulaInfo("Max", "Maximal Value", 
                                                "Calculates the maximal value from all non-empty members.",
                                                "Standard Functions");
        
        static QuickFormulaInfo count = new QuickFormulaInfo("Count", "Count", 
                                                "Calculates the number of all non-empty members.",
                                                "Standard Functions");

        #endregion
        #region Cummulative Time Functions

        static QuickFormulaInfo sumYTD = new QuickFormulaInfo("SumYTD", "Total Year-To-Date", 
                                                "Calculates the cummulative sum up to the current member, within the current year.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo sumQTD = new QuickFormulaInfo("SumQTD", "Total Quarter-To-Date",
                                                "Calculates the cummulative sum up to the current member, within the current quarter.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo sumMTD = new QuickFormulaInfo("SumMTD", "Total Month-To-Date",
                                                "Calculates the cummulative sum up to the current member, within the current month.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo sumDTD = new QuickFormulaInfo("SumDTD", "Total Day-To-Date",
                                                "Calculates the cummulative sum up to the current member, within the current day.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo sumHTD = new QuickFormulaInfo("SumHTD", "Total Hour-To-Date",
                                                "Calculates the cummulative sum up to the current member, within the current hour.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo sumMNTD = new QuickFormulaInfo("SumMNTD", "Total Minute-To-Date",
                                                "Calculates the cummulative sum up to the current member, within the current minute.",
                                                "Cummulative Time Functions");                                                
        static QuickFormulaInfo avgYTD = new QuickFormulaInfo("AvgYTD", "Average Year-To-Date", 
                                                "Calculates the cummulative average up to the current member, within the current year.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo avgQTD = new QuickFormulaInfo("AvgQTD", "Average Quarter-To-Date",
                                                "Calculates the cummulative average up to the current member, within the current quarter.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo avgMTD = new QuickFormulaInfo("AvgMTD", "Average Month-To-Date",
                                                "Calculates the cummulative average up to the current member, within the current month.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo avgDTD = new QuickFormulaInfo("AvgDTD", "Average Day-To-Date",
                                                "Calculates the cummulative average up to the current member, within the current day.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo avgHTD = new QuickFormulaInfo("AvgHTD", "Average Hour-To-Date",
                                                "Calculates the cummulative average up to the current member, within the current hour.",
                                                "Cummulative Time Functions");

        static QuickFormulaInfo avgMNTD = new QuickFormulaInfo("AvgMNTD", "Average Minuyte-To-Date",
                                                "Calculates the cummulative average up to the current member, within the current minute.",
                                                "Cummulative Time Functions");
        #endregion
        #region Standard Time Functions

        static QuickFormulaInfo sumY = new QuickFormulaInfo("SumY", "Total All Years",
                                                "Calculates the total value of all years.",
                                                "Standard Time Functions");

        static QuickFormulaInfo sumQ = new QuickFormulaInfo("SumQ", "Total All Quarters",
                                                "Calculates the total value of all quarters.",
                                                "Standard Time Functions");

        static QuickFormulaInfo sumM = new QuickFormulaInfo("SumM", "Total All Months",
                                                "Calculates the total value of all months.",
                                                "Standard Time Functions");

        static QuickFormulaInfo sumD = new QuickFormulaInfo("SumD", "Total All Days",
                                                "Calculates the total value of all days.",
                                                "Standard Time Functions");

        static QuickFormulaInfo sumH = new QuickFormulaInfo("SumH", "Total All Hours",
                                                "Calculates the total value of all hours.",
                                                "Standard Time Functions");

        static QuickFormulaInfo sumMN = new QuickFormulaInfo("SumMN", "Total All Minutes",
                                                "Calculates the total value of all minutes.",
                                                "Standard Time Functions");

        static QuickFormulaInfo sumS = new QuickFormulaInfo("SumS", "Total All Seconds",
                                                "Calculates the total value of all seconds.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgY = new QuickFormulaInfo("AvgY", "Average All Years",
                                                "Calculates the average value of all years.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgQ = new QuickFormulaInfo("AvgQ", "Average All Quarters",
                                                "Calculates the average value of all quarters.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgM = new QuickFormulaInfo("AvgM", "Average All Months",
                                                "Calculates the average value of all months.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgD = new QuickFormulaInfo("AvgD", "Average All Days",
                                                "Calculates the average value of all days.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgH = new QuickFormulaInfo("AvgH", "Average All Hours",
                                                "Calculates the average value of all hours.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgMN = new QuickFormulaInfo("AvgMN", "Average All Minutes",
                                                "Calculates the average value of all minutes.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgS = new QuickFormulaInfo("AvgS", "Average All Seconds",
                                                "Calculates the average value of all seconds.",
                                                "Standard Time Functions");

        static QuickFormulaInfo minY = new QuickFormulaInfo("MinY", "Minimal Year",
                                                "Calculates the minimal value from all years.",
                                                "Standard Time Functions");

        static QuickFormulaInfo minQ = new QuickFormulaInfo("MinQ", "Minimal Quarter",
                                                "Calculates the minimal value from all quarters.",
                                                "Standard Time Functions");

        static QuickFormulaInfo minM = new QuickFormulaInfo("MinM", "Minimal Months",
                                                "Calculates the minimal value from all months.",
                                                "Standard Time Functions");

        static QuickFormulaInfo minD = new QuickFormulaInfo("MinD", "Minimal Day",
                                                "Calculates the minimal value from all days.",
                                                "Standard Time Functions");

        static QuickFormulaInfo minH = new QuickFormulaInfo("MinH", "Minimal Hour",
                                                "Calculates the minimal value from all hours.",
                                                "Standard Time Functions");

        static QuickFormulaInfo minMN = new QuickFormulaInfo("MinMN", "Minimal Minute",
                                                "Calculates the minimal value from all minutes.",
                                                "Standard Time Functions");

        static QuickFormulaInfo minS = new QuickFormulaInfo("MinS", "Minimal Second",
                                                "Calculates the minimal value from all seconds.",
                                                "Standard Time Functions");

        static QuickFormulaInfo maxY = new QuickFormulaInfo("MaxY", "Maximal Year",
                                                "Calculates the maximal value from all years.",
                                                "Standard Time Functions");

        static QuickFormulaInfo maxQ = new QuickFormulaInfo("MaxQ", "Maximal Quarter",
                                                "Calculates the maximal value from all quarters.",
                                                "Standard Time Functions");

        static QuickFormulaInfo maxM = new QuickFormulaInfo("MaxM", "Maximal Month",
                                                "Calculates the maximal value from all months.",
                                                "Standard Time Functions");

        static QuickFormulaInfo maxD = new QuickFormulaInfo("MaxD", "Maximal Day",
                                                "Calculates the maximal value from all days.",
                                                "Standard Time Functions");

        static QuickFormulaInfo maxH = new QuickFormulaInfo("MaxH", "Maximal Hour",
                                                "Calculates the maximal value from all hours.",
                                                "Standard Time Functions");

        static QuickFormulaInfo maxMN = new QuickFormulaInfo("MaxMN", "Maximal Minute",
                                                "Calculates the maximal value from all minutes.",
                                                "Standard Time Functions");

        static QuickFormulaInfo maxS = new QuickFormulaInfo("MaxS", "Maximal Second",
                                                "Calculates the maximal value from all seconds.",
                                                "Standard Time Functions");

        static QuickFormulaInfo countY = new QuickFormulaInfo("CountY", "Year Count",
                                                "Calculates the number of active years.",
                                                "Standard Time Functions");

        static QuickFormulaInfo countQ = new QuickFormulaInfo("CountQ", "Quarter Count",
                                                "Calculates the number of active quarters.",
                                                "Standard Time Functions");

        static QuickFormulaInfo countM = new QuickFormulaInfo("CountM", "Month Count",
                                                "Calculates the number of active months.",
                                                "Standard Time Functions");

        static QuickFormulaInfo countD = new QuickFormulaInfo("CountD", "Day Count",
                                                "Calculates the number of active days.",
                                                "Standard Time Functions");

        static QuickFormulaInfo countH = new QuickFormulaInfo("CountH", "Hour Count",
                                                "Calculates the number of active hours.",
                                                "Standard Time Functions");

        static QuickFormulaInfo countMN = new QuickFormulaInfo("CountMN", "Minute Count",
                                                "Calculates the number of active minutes.",
                                                "Standard Time Functions");

        static QuickFormulaInfo sumRP = new QuickFormulaInfo("SumRP", "Rolling Period Total",
                                                "Calculates the total over a specified count of consecutive time periods.",
                                                "Standard Time Functions");

        static QuickFormulaInfo avgRP = new QuickFormulaInfo("AvgRP", "Rolling Period Average",
                                                "Calculates the average over a specified count of consecutive time periods.",
                                                "Standard Time Functions");

        static QuickFormulaInfo countS = new QuickFormulaInfo("CountS", "Second Count",
                                                "Calculates the number of active seconds.",
                                                "Standard Time Functions");
        #endregion

        #region Contribution Functions

        static QuickFormulaInfo contrY = new QuickFormulaInfo("ContributionY", "Contribution To Year",
                                                "Calculates the contribution of the current time period to the total of the current year.",
                                                "Contribution Functions");

        static QuickFormulaInfo contrQ = new QuickFormulaInfo("ContributionQ", "Contribution To Quarter",
                                                "Calculates the contribution of the current time period to the total of the current quarter.",
                                                "Contribution Functions");

        static QuickFormulaInfo contrM = new QuickFormulaInfo("ContributionM", "Contribution To MOnth",
                                                "Calculates the contribution of the current time period to the total of the current month.",
                                                "Contribution Functions");

        static QuickFormulaInfo contrD = new QuickFormulaInfo("ContributionD", "Contribution To Day",
                                                "Calculates the contribution of the current time period to the total of the current day.",
                                                "Contribution Functions");

        static QuickFormulaInfo contrH = new QuickFormulaInfo("ContributionH", "Contribution To Hour",
                                                "Calculates the contribution of the current time period to the total of the current hour.",
                                                "Contribution Functions");

        static QuickFormulaInfo contrMN = new QuickFormulaInfo("ContributionMN", "Contribution To Minute",
                                                "Calculates the contribution of the current time period to the total of the current minute.",
                                                "Contribution Functions");

        static QuickFormulaInfo contrParent = new QuickFormulaInfo("ContributionToParent", "Contribution To Parent",
                                                "Calculates the contribution of the current time period to the total of the current member's parent.",
                                                "Contribution Functions");
        #endregion

        #region Comparison Functions

        static QuickFormulaInfo growth = new QuickFormulaInfo("Growth", "Growth From Previous Period",
                                                "Calculates the growth from the previous period.",
                                                "Standard Time Functions");
        #endregion

        #region Evaluation of Nested Parameterized Members

        #region Old - Does not deal well with nested runtime evaluation functions

        /// <summary>
        /// Older variant of EvaluateForQuery. It clones each parameterized node and resolves
        /// runtime functions one level at a time. It also carries the current-value dimension and
        /// measure down, so nested runtime functions can use them.
        /// </summary>
        private IAssignable EvaluateForQueryOld(IParameterized parameterized, Query targetQuery, 
            Axis targetAxis)
        {
            // replace true runtime evaluation functions on both assigned (runtime evaluation funcs
            // at this level) and unassigned (runtime evaluation funcs further down the tree)
            if (parameterized is IRuntimeEvaluationFunction)
            {
                // A runtime function at this node is resolved before cloning, so the clone holds
                // the actual function and not the wrapper.
                parameterized = (IParameterized)(parameterized as IRuntimeEvaluationFunction).GetActualFunction(
                    targetQuery, 
                    targetAxis,
                    null,
                    null);
            }
            // All later edits are made on the clone, which keeps the formula that was passed in
            // unchanged.
            IParameterized evaluatedParameterized = parameterized.DeepClone() as IParameterized;

            // obtain meas values for potentially runtime evaluated measured values inside this formula part
            IAssignable measure = null;
            // dim and members for CrntVal
            IDimension crntValDimension = null;
            // Only measured values can set a current-value context. For every other node the
            // measure and the dimension stay null when handed to nested functions.
            if (evaluatedParameterized is MeasuredValue)
            {
                MeasuredValue mv = evaluatedParameterized as MeasuredValue;
                if (mv.Parameters["Measured Value Measure"].IsAssigned)
                {
                    AssignableReadOnlyDictionary members = 
                        mv.Parameters["Measured Value Measure"].Value.AsReadOnlyDictionary;
                    for (int i = 0; i < members.Count; i++)
                    {
                        IMember member = (IMember)members[i];
                    }
                }
                // The "Measured Value Members" scan runs only while no measure has been found yet.
                if (measure == null
                    && mv.Parameters["Measured Value Members"].IsAssigned)
                {
                    AssignableReadOnlyDictionary members = 
                        mv.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
                    for (int i = 0; i < members.Count; i++)
                    {
                        // take this from the Dimension of interest
                        if (members[i] is IMemberExpression)
                        {
                            IMemberExpression member = (IMemberExpression)members[i];
                            // Only members of this calculated member's own dimension can supply
                            // the context. The first match wins because of the break.
                            if (ParentDimension != member.ParentDimension)
                                continue;
                            else
                            {
                                measure = member;
                                crntValDimension = ParentDimension;
                                break;
                            }
                        }
                        else
                        {
                            // this must be a slicer object - so the value assigned to this slicer
                            // will determine the context for the nested runtime evaluation functions.
                            // The this.ParentDimension dimensional context of this calculated member has to match
                            // that of the slicer for the WHERE clause!
                            ISlicer slicer = (ISlicer)members[i];
                            // A slicer supplies the context only when its dimensionality equals
                            // this member's dimension. There is no break here, so the last
                            // matching slicer in the list wins.
                            if (ParentDimension == slicer.Dimensionality)
                            {
                                measure = slicer;
                                crntValDimension = ParentDimension;
                            }                            
                        }
                    }
                }
            }

            //evaluate further down the tree
            for (int p = 0; p < evaluatedParameterized.Parameters.Count; p++)
            {
                if (evaluatedParameterized.Parameters[p].IsAssigned)
                {
                    AssignableReadOnlyDictionary values =
                        evaluatedParameterized.Parameters[p].Value.AsReadOnlyDictionary;
                    AssignableCollection newValues = new AssignableCollection();
                    for (int v = 0; v < values.Count; v++)
                    {
                        IAssignable value = values[v];
                        if (value is IRuntimeEvaluationFunction)
                        {
                            // This is very important! We need to pass the crntVal -related values because
                            // nested runtime evaluation functions might need them!
                            IAssignable actualValue = (value as IRuntimeEvaluationFunction).GetActualFunction(
                                targetQuery, targetAxis, crntValDimension, measure);
                            // A runtime function that resolves to null is dropped from the
                            // parameter value list, so that list can get shorter.
                            if (actualValue != null)
                            {
                                if (actualValue is CalculatedMember)
                                {
                                    // call EvaluateFormula on calc members while we're at it
                                    (actualValue as CalculatedMember).EvaluateFormula(targetQuery, targetAxis);
                                }
                                newValues.Add(actualValue);
                            }
                        }
                        else if (value is IParameterized)
                        {
                            // Nested parameterized values recurse with the same query and axis.
                            // The current-value context is rebuilt at each level and is not
                            // inherited.
                            newValues.Add(EvaluateForQueryOld(value as IParameterized, targetQuery, targetAxis));
                        }
                        else if (value is CalculatedMember)
                        {
                            // Calculated members are cloned before evaluation, so the evaluated
                            // formula is stored on the copy and not on the shared member.
                            CalculatedMember calc = ((CalculatedMember)value).DeepClone() as CalculatedMember;
                            // call EvaluateFormula on calc members while we're at it
                            calc.EvaluateFormula(targetQuery, targetAxis);
                            newValues.Add(calc);
                        }
                        else
                        {
                            newValues.Add(value);
                        }
                    }
                    // The whole value list of the parameter is replaced, including the values
                    // passed through unchanged.
                    evaluatedParameterized.Parameters[p].Assign(newValues);
                }
            }

            return (IAssignable)evaluatedParameterized;
        }
        #endregion

        #region New - Recursion is smarter

        /// <summary>
        /// Replaces every runtime evaluation function in the tree with its actual value for this
        /// query and axis. It recurses into function, slicer and measured-value parameters. The
        /// result of GetActualFunction is itself evaluated again, so a function that resolves to
        /// another runtime function or to a calculated member is fully resolved. If
        /// GetActualFunction returns null, the recursive call throws ArgumentNullException.
        /// </summary>
        private IAssignable EvaluateForQuery(IAssignable assignable, Query targetQuery, Axis targetAxis)
        {
            // Every value reached through the recursion must be non-null. A null parameter value
            // stops the whole evaluation with this exception.
            if (assignable == null)
                throw new ArgumentNullException("assignable");

            if (assignable is IRuntimeEvaluationFunction)
            {
                // No current-value dimension or measure is passed here, unlike the older routine.
                // Nested functions resolve only from the query and the axis.
                IAssignable actualValue = (assignable as IRuntimeEvaluationFunction).GetActualFunction(
                    targetQuery, targetAxis, null, null);                
                assignable = EvaluateForQuery(actualValue, targetQuery, targetAxis);
            }
            else if (assignable is CalculatedMember)
            {
                // The calculated member is evaluated in place, not cloned. Its evaluatedFormula
                // field changes on the instance reached through the tree.
                CalculatedMember calc = assignable as CalculatedMember;
                calc.EvaluateFormula(targetQuery, targetAxis);
                assignable = calc;
            }
            else if (assignable is IParameterized)
            {
                IParameterized parameterized = assignable as IParameterized;

                // special-case referential equivalence for 
                // functions, slicers, and measured values
                IParameterized newParameterized = parameterized;
                bool isGeneric = false;
                if (parameterized is IFunction)
                {
                    IFunction function = parameterized as IFunction;
                    newParameterized = FunctionNames.GetInstance(function.Name, function.UniqueID);
                }
                else if (parameterized is ISlicer)
                {
                    ISlicer slicer = parameterized as ISlicer;
                    newParameterized = SlicerNames.GetInstance(slicer.Name, slicer.Dimensionality, slicer.UniqueID);
                }
                else if (parameterized is MeasuredValue)
                {
                    newParameterized = new MeasuredValue((parameterized as MeasuredValue).UniqueID);
                }
                else
                {
                    // Any other parameterized type is returned as it is. Its parameters are not
                    // visited, so runtime functions nested below it stay unresolved.
                    isGeneric = true;
                }

                // Parameters are matched by index. This relies on the fresh instance exposing the
                // same parameter order as the source.
                for (int p = 0; p < parameterized.Parameters.Count && !isGeneric; p++)
                {
                    if (parameterized.Parameters[p].IsAssigned)
                    {
                        AssignableReadOnlyDictionary values =
                            parameterized.Parameters[p].Value.AsReadOnlyDictionary;
                        AssignableReadOnlyDictionary newValues = new AssignableReadOnlyDictionary();
                        for (int v = 0; v < values.Count; v++)
                        {
                            IAssignable value = values[v];
                            IAssignable newValue = EvaluateForQuery(value, targetQuery, targetAxis);
                            newValues.Add(newValue);
                        }
                        newParameterized.Parameters[p].Assign(newValues);
                    }
                }
                assignable = (IAssignable)newParameterized;
            }                        

            return assignable;
        }
        #endregion

        #endregion

        #endregion        

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Creates a unique name for a calculated member built from the unique names
        /// of the given dimension and its measured attribute.
        /// </summary>
        /// <param name="dimensionUniqueName">The unique name of the measured attribute's 
        /// dimension element.</param>
        /// <param name="baseValue">The unique name of the measured attribute.</param>
        /// <returns>A unique name for the calculated measure.</returns>
        private static string CreateCalculatedMemberUniqueName(string dimensionUniqueName, string baseValue)
        {
            // Either null input gives null instead of a name.
            if (dimensionUniqueName == null) return null;
            if (baseValue == null) return null;

            StringBuilder sb = new StringBuilder();
            sb.Append(dimensionUniqueName);
            sb.Append(".");
            sb.Append("[");

            for (int i = 0; i < baseValue.Length; i++)
            {
                // A "]" inside the value is written twice, so "Sales]X" under "[M]" becomes
                // "[M].[Sales]]X]".
                if (i < (baseValue.Length - ("]".Length))
                    && baseValue.Substring(i, "]".Length) == "]")
                {
                    sb.Append("]");
                    sb.Append("]");
                }
                else
                {
                    sb.Append(baseValue[i]);
                }
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// Creates a quick formula measure from a time dimension and a base measure.
        /// </summary>
        /// <param name="measureDimension">The dimension that will be the measure
        /// dimension - it must be associated with the measure parameter.</param>
        /// <param name="formula">The string representation of the formula.</param>
        /// <param name="caption">The caption for the resulting <see cref="CalculatedMember"/> object.
        /// </param>
        /// <param name="boundObjects">A hashtable of the bound objects in the formula.</param>        
        /// <returns>An initialized <see cref="CalculatedMember"/>.</returns>
        private static CalculatedMember CreateCalculatedMeasure(IDimension measureDimension,
            string formula, string caption, Hashtable boundObjects)
        {
            // Bound objects are loaded before parsing, so identifiers such as "[Sales]" in the
            // text resolve to the registered objects and not to name lookups.
            CalcParseTree quickTree = new CalcParseTree();
            if (boundObjects != null)
                quickTree.BoundObjectDefinitions.AddFromHashtable(boundObjects);

            FormulaString quickFormula = new FormulaString();
            quickFormula.Insert(0, formula);
            // The parse is bound to the measure dimension. The same dimension is passed to the
            // member below, so the Formula setter's dimension check passes.
            CalculationFormula cf = quickTree.Build(measureDimension.ParentDataSource, measureDimension, quickFormula);

            // Uses the caption-only constructor, so the unique name is built from the data source
            // tag, the dimension ID and the caption.
            return new CalculatedMember(measureDimension.Levels[0], caption) { Formula = cf };
        }

        /// <summary>
        /// Registers an association between an identifier and a dimension object in
        /// a bound object hashtable, and returns the identifier for quick use.
        /// </summary>
        /// <param name="dimension">The dimension object to associate.</param>
        /// <param name="boundObjects">The bound objects hashtable.</param>
        /// <returns>The resulting identifier.</returns>
        private static string GetBoundIdentifier(IDimension dimension, System.Collections.Hashtable boundObjects)
        {
            // Builds the formula identifier for a dimension from its caption, doubling any "]" so
            // the bracket cannot close the identifier early. For example, a caption of "Time"
            // gives "[Time]". If that key is already in the table, the identifier gets a
            // "[Dimension]." prefix instead, so the measure and the dimension can share a caption.
            // Hashtable.Add throws ArgumentException if the prefixed key is also present already.
            string boundIdentifier = "[" + dimension.Caption.Replace("]", "]]") + "]";
            if (boundObjects.ContainsKey(boundIdentifier))
                boundIdentifier = "[Dimension]." + boundIdentifier;
            boundObjects.Add(boundIdentifier, dimension);
            return boundIdentifier;
        }

        /// <summary>
        /// Registers an association between an identifier and a measure object in
        /// a bound object hashtable, and returns the identifier for quick use.
        /// </summary>
        /// <param name="measure">The measure object to associate.</param>
        /// <param name="boundObjects">The bound objects hashtable.</param>
        /// <returns>The resulting identifier.</returns>
        private static string GetBoundIdentifier(IMeasure measure, System.Collections.Hashtable boundObjects)
        {
            // Same scheme for measures: caption "Sales" gives "[Sales]". On a clash it becomes
            // "[Measure].[Sales]". Every quick-formula builder registers the measure first, so the
            // measure normally keeps the short form and a dimension with the same caption takes
            // the prefixed form.
            string boundIdentifier = "[" + measure.Caption.Replace("]", "]]") + "]";
            if (boundObjects.ContainsKey(boundIdentifier))
                boundIdentifier = "[Measure]." + boundIdentifier;
            boundObjects.Add(boundIdentifier, measure);
            return boundIdentifier;
        }

        /// <summary>
        /// Registers an association between an identifier and a calculated member object in
        /// a bound object hashtable, and returns the identifier for quick use.
        /// </summary>
        /// <param name="calculatedMember">The calculated member object to associate.</param>
        /// <param name="boundObjects">The bound objects hashtable.</param>
        /// <returns>The resulting identifier.</returns>
        private static string GetBoundIdentifier(CalculatedMember calculatedMember, System.Collections.Hashtable boundObjects)
        {
            // Calculated members use the "[Calc]." prefix on a clash. This keeps their identifier
            // apart from a measure or dimension with the same caption inside one formula.
            string boundIdentifier = "[" + calculatedMember.Caption.Replace("]", "]]") + "]";
            if (boundObjects.ContainsKey(boundIdentifier))
                boundIdentifier = "[Calc]." + boundIdentifier;
            boundObjects.Add(boundIdentifier, calculatedMember);
            return boundIdentifier;
        }

        /// <summary>
        /// Registers an association between an identifier and a level object in
        /// a bound object hashtable, and returns the identifier for quick use.
        /// </summary>
        /// <param name="level">The level object to associate.</param>
        /// <param name="boundObjects">The bound objects hashtable.</param>
        /// <returns>The resulting identifier.</returns>
        private static string GetBoundIdentifier(ILevel level, System.Collections.Hashtable boundObjects)
        {
            // Levels use the "[Level]." prefix on a clash. The parallel-period builders register
            // the level after the measure and the dimension, so only the level gets the prefix
            // when captions repeat.
            string boundIdentifier = "[" + level.Caption.Replace("]", "]]") + "]";
            if (boundObjects.ContainsKey(boundIdentifier))
                boundIdentifier = "[Level]." + boundIdentifier;
            boundObjects.Add(boundIdentifier, level);
            return boundIdentifier;
        }

        /// <summary>
        /// Creates a caption the way the Qick Formula dialog does
        /// </summary>
        /// <param name="functionName">The name of the quick function</param>
        /// <param name="measure">The measure the quick function works on</param>
        /// <returns>A new caption to use in the calculated member dialog</returns>
        private static string CreateCaption(string functionName, IMember measure)
        {
            // For example, "Growth" and a measure captioned "Sales" give "Growth (Sales)".
            return functionName + " (" + measure.Caption + ")";
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Evaluates the formula of this calculated member for the given query and axis,
        /// replacing runtime evaluation functions with their actual values.
        /// </summary>
        /// <param name="targetQuery">The query the formula is evaluated for.</param>
        /// <param name="targetAxis">The axis the formula is evaluated for.</param>
        internal void EvaluateFormula(Query targetQuery, Axis targetAxis)
        {
            if (this.Formula == null)
                return;

            // A root that is not parameterized has no runtime functions. The evaluated formula is
            // then the same instance as Formula and is not a copy.
            if (!(this.Formula.NumericExpressionRootObject is IParameterized))
            {
                this.evaluatedFormula = this.Formula;
                return;
            }

            if (this.Formula.NumericExpressionRootObject is IAssignable)
            {
                // The root is deep-cloned before evaluation. EvaluateForQuery rebuilds nodes and
                // assigns parameters, and doing that on the stored formula would rewrite it for
                // every later query.
                IAssignable rootClone = (this.Formula.NumericExpressionRootObject as IAssignable).DeepClone();
                INumericExpression evaluatedRoot = (INumericExpression)EvaluateForQuery(rootClone, targetQuery, targetAxis);
                // The evaluated formula keeps the original dimension and formula string, so its
                // text still shows the unevaluated formula.
                this.evaluatedFormula = new CalculationFormula(this.Formula.Dimension, this.Formula.FormulaString, evaluatedRoot);
                return;
            }

            this.evaluatedFormula = this.Formula;
        }

        /// <summary>
        /// Turns this calculated member into an aggregation of the given slicer
        /// using the given aggregation type.
        /// </summary>
        /// <param name="slicer">The slicer to aggregate.</param>
        /// <param name="aggregation">The aggregation function to use.</param>
        internal void SetAsAggregation(ISlicer slicer, AggregationTypes aggregation)
        {
            if (slicer == null)
                throw new ArgumentNullException("slicer");

            // The flag is set before the formula is built. If the aggregation type is not
            // supported, the member stays marked as an aggregation and keeps its previous formula.
            this.isAggregation = true;
            // The slicer is wrapped in a Set captioned like this member, and that Set becomes the
            // "Of" parameter of the aggregate function.
            Set set = new Set(slicer);
            set.Caption = this.Caption;

            if (aggregation == AggregationTypes.Sum)
            {
                SumFunction function = new SumFunction();
                function.Parameters["Of"].AssignWrappers(new IAssignableWrapper[] { set });
                // Writes the field directly, so the dimension check and the evaluatedFormula reset
                // in the Formula setter do not run here. The formula text is built from the set's
                // dimensionality caption; a dimension captioned "Region" gives "SUM([Region])".
                this.formula = new CalculationFormula(this.parentLevel.ParentDimension,
                    "SUM([" + set.Dimensionality.Caption + "])", function);
                return;
            }
            if (aggregation == AggregationTypes.Avg)
            {
                AvgFunction function = new AvgFunction();
                function.Parameters["Of"].AssignWrappers(new IAssignableWrapper[] { set });
                this.formula = new CalculationFormula(this.parentLevel.ParentDimension,
                    "AVG([" + set.Dimensionality.Caption + "])", function);
                return;
            }
            if (aggregation == AggregationTypes.Min)
            {
                MinFunction function = new MinFunction();
                function.Parameters["Of"].AssignWrappers(new IAssignableWrapper[] { set });
                this.formula = new CalculationFormula(this.parentLevel.ParentDimension,
                    "MIN([" + set.Dimensionality.Caption + "])", function);
                return;
            }
            if (aggregation == AggregationTypes.Max)
            {
                MaxFunction function = new MaxFunction();
                function.Parameters["Of"].AssignWrappers(new IAssignableWrapper[] { set });
                this.formula = new CalculationFormula(this.parentLevel.ParentDimension,
                    "MAX([" + set.Dimensionality.Caption + "])", function);
                return;
            }
            if (aggregation == AggregationTypes.Count)
            {
                CountFunction function = new CountFunction();
                function.Parameters["Of"].AssignWrappers(new IAssignableWrapper[] { set });
                this.formula = new CalculationFormula(this.parentLevel.ParentDimension,
                    "COUNT([" + set.Dimensionality.Caption + "])", function);
                return;
            }

            // Any aggregation type other than Sum, Avg, Min, Max and Count is rejected,
            // DistinctCount included.
            throw new NotSupportedException(aggregation.ToString());
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the quick formulas by their lookup keys.
        /// </summary>
        static CalculatedMember()
        {
            // The static field initializers run before this constructor body, so every
            // QuickFormulaInfo already exists when it is added. Dictionary.Add throws on a
            // repeated key, so each key string must be unique.
            allFunctions.Add("Sum", sum);
            allFunctions.Add("Avg", avg);
            allFunctions.Add("Min", min);
            allFunctions.Add("Max", max);
            allFunctions.Add("Count", count);
            allFunctions.Add("SumYTD", sumYTD);
            allFunctions.Add("SumQTD", sumQTD);
            allFunctions.Add("SumMTD", sumMTD);
            allFunctions.Add("SumDTD", sumDTD);
            allFunctions.Add("SumHTD", sumHTD);
            allFunctions.Add("SumMNTD", sumMNTD);
            allFunctions.Add("AvgYTD", avgYTD);
            allFunctions.Add("AvgQTD", avgQTD);
            allFunctions.Add("AvgMTD", avgMTD);
            allFunctions.Add("AvgDTD", avgDTD);
            allFunctions.Add("AvgHTD", avgHTD);
            allFunctions.Add("AvgMNTD", avgMNTD);
            allFunctions.Add("SumY", sumY);
            allFunctions.Add("SumQ", sumQ);
            allFunctions.Add("SumM", sumM);
            allFunctions.Add("SumD", sumD);
            allFunctions.Add("SumH", sumH);
            allFunctions.Add("SumMN", sumMN);
            allFunctions.Add("SumS", sumS);
            allFunctions.Add("AvgY", avgY);
            allFunctions.Add("AvgQ", avgQ);
            allFunctions.Add("AvgM", avgM);
            allFunctions.Add("AvgD", avgD);
            allFunctions.Add("AvgH", avgH);
            allFunctions.Add("AvgMN", avgMN);
            allFunctions.Add("AvgS", avgS);
            allFunctions.Add("MinY", minY);
            allFunctions.Add("MinQ", minQ);
            allFunctions.Add("MinM", minM);
            allFunctions.Add("MinD", minD);
            allFunctions.Add("MinH", minH);
            allFunctions.Add("MinMN", minMN);
            allFunctions.Add("MinS", minS);
            allFunctions.Add("MaxY", maxY);
            allFunctions.Add("MaxQ", maxQ);
            allFunctions.Add("MaxM", maxM);
            allFunctions.Add("MaxD", maxD);
            allFunctions.Add("MaxH", maxH);
            allFunctions.Add("MaxMN", maxMN);
            allFunctions.Add("MaxS", maxS);
            allFunctions.Add("CountY", countY);
            allFunctions.Add("CountQ", countQ);
            allFunctions.Add("CountM", countM);
            allFunctions.Add("CountD", countD);
            allFunctions.Add("CountH", countH);
            allFunctions.Add("CountMN", countMN);
            allFunctions.Add("CountS", countS);
            allFunctions.Add("SumRP", sumRP);
            allFunctions.Add("AvgRP", avgRP);
            allFunctions.Add("ContributionY", contrY);
            allFunctions.Add("ContributionQ", contrQ);
            allFunctions.Add("ContributionM", contrM);
            allFunctions.Add("ContributionD", contrD);
            allFunctions.Add("ContributionH", contrH);
            allFunctions.Add("ContributionMN", contrMN);
            allFunctions.Add("ContributionToParent", contrParent);
            allFunctions.Add("Growth", growth);
        }

        /// <summary>
        /// Creates an <see cref="CalculatedMember"/> object that 
        /// can be added as a child of the 
        /// <i>Dimension</i> dimension (<see cref="DataSource.Members"/>) or 
        /// the <i>Measure</i> dimension levels  .
        /// </summary>
        /// <param name="parentLevel">The parent level that will contain this calculated member.</param>
        /// <param name="uniqueName">The unique name for this member.</param>
        /// <param name="caption">The caption that will be displayed for this member.</param>
        /// <exception cref="System.ArgumentNullException">One or more 
        /// of the arguments (<paramref name="parentLevel"/>, <paramref name="uniqueName"/>) is 
        /// <c>null</c>.</exception>
        public CalculatedMember(ILevel parentLevel, string uniqueName, string caption)
        {
            // uniqueName is required, but a null caption is turned into an empty string.
            if (parentLevel == null) throw new ArgumentNullException("parentLevel");
            if (uniqueName == null) throw new ArgumentNullException("uniqueName");
            if (caption == null) caption = String.Empty;

            this.parentLevel = parentLevel;
            this.parentDimension = parentLevel.ParentDimension;
            this.dataSource = parentDimension.ParentDataSource;
            this.name = caption;
            this.caption = caption;
            this.cf = uniqueName;
            this.hasChildren = false;
            this.isAggregation = false;
            this.evaluatedFormula = null;
            this.formula = null;
            this.solveOrder = 0;
            // Sets the data source a second time through parentLevel; the value is the same as the
            // one set from parentDimension above.
            this.dataSource = parentLevel.ParentDimension.ParentDataSource;
            this.valueIfNull = null;
        }

        /// <summary>
        /// Creates an <see cref="CalculatedMember"/> object that 
        /// can be added as a child of the 
        /// <i>Dimension</i> dimension (<see cref="DataSource.Members"/>) or
        /// the <i>Measure</i> dimension levels 
        /// when only the caption of the object is known. The unique name is generated
        /// by the constructor.
        /// </summary>
        /// <param name="parentLevel">The parent that will contain this calculated member.</param>
        /// <param name="caption">The caption that will be displayed for this member.</param>
        /// <exception cref="System.ArgumentNullException">One or more 
        /// of the arguments (<paramref name="parentLevel"/>, <paramref name="caption"/>) is 
        /// <c>null</c>.</exception>
        public CalculatedMember(ILevel parentLevel, string caption)
        {
            if (parentLevel == null) throw new ArgumentNullException("parentLevel");
            // A null or empty caption is replaced by a new GUID string, so the generated unique
            // name below is never left without a caption part.
            if (String.IsNullOrEmpty(caption)) caption = StringTools.ToPhysicalString(Guid.NewGuid());

            this.parentLevel = parentLevel;
            this.parentDimension = parentLevel.ParentDimension;
            this.dataSource = parentDimension.ParentDataSource;
            this.name = caption;
            this.caption = caption;
            // The unique name is the data source tag, the dimension UniqueID and the caption
            // joined by dots. Two members with the same caption on the same dimension therefore
            // get the same name.
            this.cf = parentLevel.ParentDataSource.Tag + '.'
                    + parentLevel.ParentDimension.UniqueID + '.' + caption;
            this.hasChildren = false;
            this.isAggregation = false;
            this.valueIfNull = null;
        }

        /// <summary>
        /// Creates an <see cref="CalculatedMember"/> object that 
        /// can be added as a child of the 
        /// <i>Dimension</i> dimension (<see cref="DataSource.Members"/>) or 
        /// the <i>Measure</i> dimension levels,
        /// as an aggregation of a specified slicer using a specific
        /// aggregation type.
        /// </summary>
        /// <param name="parentLevel">The parent that will contain this calculated member.</param>
        /// <param name="caption">The caption that will be displayed for this member.</param>
        /// <param name="slicer">The slicer to aggregate.</param>
        /// <param name="aggregation">The aggregation function to use.</param>
        public CalculatedMember(ILevel parentLevel, string caption,
            ISlicer slicer, AggregationTypes aggregation)
            : this(parentLevel, caption)
        {
            // The chained constructor has already set the caption, so SetAsAggregation can copy it
            // onto the aggregated Set.
            SetAsAggregation(slicer, aggregation);
        }

        /// <summary>
        /// Creates an <see cref="CalculatedMember"/> object that 
        /// can be added as a child of the 
        /// <i>Dimension</i> dimension (<see cref="DataSource.Members"/>) or 
        /// the <i>Measure</i> dimension levels,
        /// as an aggregation of a specified slicer using a specific
        /// aggregation type.
        /// </summary>
        /// <param name="parentLevel">The parent that will contain this calculated member.</param>
        /// <param name="uniqueName">The desired unique name for this member.</param>
        /// <param name="caption">The caption that will be displayed for this member.</param>
        /// <param name="slicer">The slicer to aggregate.</param>
        /// <param name="aggregation">The aggregation function to use.</param>
        public CalculatedMember(ILevel parentLevel, string uniqueName, string caption,
            ISlicer slicer, AggregationTypes aggregation)
            : this(parentLevel, caption, slicer, aggregation)
        {
            // This check runs only after the chained constructors and SetAsAggregation have
            // finished. With a null uniqueName the member is fully built before the exception is
            // thrown.
            if (uniqueName == null) throw new ArgumentNullException("uniqueName");

            // Overwrites the unique name generated from the caption.
            this.cf = uniqueName;
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a reference to a collection of read-only owner parameters. 
        /// Owner parameters of an <see cref="CalculatedMember"/> object are empty
        /// and always return empty values.
        /// </summary>
        /// <returns>An empty, read-only collection of <see cref="IOwnerParameter"/> objects.</returns>
        public override OwnerParameterReadOnlyCollection OwnerParameters
        {
            // Returns the inherited ownerParameters field unchanged.
            get { return ownerParameters; }
        }

        /// <summary>
        /// Creates an exact copy of this calculated member object
        /// and all referential objects within it.
        /// </summary>
        /// <returns>The duplicate calculated member object.</returns>
        public CalculatedMember DeepClone(bool keepID)
        {
            CalculatedMember clone = null;
            // With keepID the clone keeps this unique name; otherwise it gets a new GUID, so the
            // clone and the source can sit in one collection.
            string cloneID = this.cf;
            if (!keepID) cloneID = Guid.NewGuid().ToString();

            if (this.IsAggregation)
            {
                // Aggregations are rebuilt through the aggregation constructor from a cloned
                // slicer. Formula and bound objects are not copied here; they are regenerated.
                clone = new CalculatedMember(this.ParentLevel, cloneID,
                    this.Caption, this.AggregatedSlicer.DeepClone(keepID), this.AggregationType);
            }
            else
            {
                clone = new CalculatedMember(this.ParentLevel, cloneID, this.Caption);
                // Formula root and bound objects are each deep-cloned with the same keepID. The
                // clone shares no expression nodes with this member.
                INumericExpression formulaClone = this.Formula.NumericExpressionRootObject.DeepClone(keepID);
                CalculationFormula cf = new CalculationFormula(this.Formula.Dimension, this.Formula.FormulaString, formulaClone);
                for (int i = 0; i < this.Formula.BoundObjects.Count; i++)
                {
                    // Bound-object keys are copied as they are, so identifiers in the formula
                    // string still resolve in the clone.
                    string key = this.formula.BoundObjects.GetKey(i);
                    IAssignable value = this.Formula.BoundObjects[i] as IAssignable;
                    cf.BoundObjects.Add(key, value.DeepClone(keepID));
                }
                clone.Formula = cf;
                // The evaluated formula is copied only when it is a distinct instance. When it is
                // the same as Formula, the clone's EvaluatedFormula falls back to its own Formula.
                if (this.EvaluatedFormula != null && this.EvaluatedFormula != this.Formula)
                {
                    // hopefully, this is enough to replicate evaluated formulas, this does not seem to
                    // be an issue for collapsible measures:
                    formulaClone = this.EvaluatedFormula.NumericExpressionRootObject.DeepClone(keepID);
                    cf = new CalculationFormula(
                        this.Formula.Dimension,
                        this.Formula.FormulaString,
                        formulaClone);
                    clone.evaluatedFormula = cf;
                }
            }
            if (this._attachedProperties != null)
            {
                // Attached properties are copied into a new PropertyBag, so later changes on
                // either member stay separate.
                clone._attachedProperties = new PropertyBag(this._attachedProperties);
            }
            clone.Tag = Tag;
            clone.ValueIfNull = this.valueIfNull;
            clone.LastModified = this.LastModified;
            return clone;
        }

        /// <summary>
        /// Creates a shallow clone of this calculated member object.
        /// </summary>
        /// <returns>The shallowly cloned calculated member object.</returns>
        public CalculatedMember ShallowClone()
        {
            CalculatedMember clone = null;
            // The clone always gets a new GUID unique name, while the expression nodes inside keep
            // their IDs (DeepClone(true)).
            string cloneID = Guid.NewGuid().ToString();

            if (this.IsAggregation)
            {
                clone = new CalculatedMember(this.ParentLevel, cloneID,
                    this.Caption, this.AggregatedSlicer.DeepClone(true), this.AggregationType);
                    
            }
            else
            {
                clone = new CalculatedMember(this.ParentLevel, cloneID, this.Caption);
                INumericExpression formulaClone = this.Formula.NumericExpressionRootObject.DeepClone(true);
                CalculationFormula cf = new CalculationFormula(this.Formula.Dimension, this.Formula.FormulaString, formulaClone);
                for (int i = 0; i < this.Formula.BoundObjects.Count; i++)
                {
                    string key = this.formula.BoundObjects.GetKey(i);
                    IAssignable value = this.Formula.BoundObjects[i] as IAssignable;
                    cf.BoundObjects.Add(key, value.DeepClone(true));
                }
                clone.Formula = cf;
                if (this.EvaluatedFormula != null && this.EvaluatedFormula != this.Formula)
                {
                    // copy evaluated formula:                    
                    formulaClone = this.EvaluatedFormula.NumericExpressionRootObject.DeepClone(true);
                    cf = new CalculationFormula(
                        this.Formula.Dimension,
                        this.Formula.FormulaString,
                        formulaClone);
                    clone.evaluatedFormula = cf;
                }
            }
            clone.Tag = this.Tag;
            clone.ValueIfNull = this.valueIfNull;
            clone.LastModified = this.LastModified;            
            if (this._attachedProperties != null)
            {
                // Uses the two-argument PropertyBag constructor with a null first argument, unlike
                // DeepClone.
                clone._attachedProperties = new PropertyBag(null, this._attachedProperties);
            }
            return clone;
        }

        /// <summary>
        /// Creates an exact copy of this calculated member object
        /// and all referential objects within it.
        /// </summary>
        /// <returns>The duplicate calculated member object.</returns>
        public CalculatedMember DeepClone()
        {
            return DeepClone(false);
        }

        /// <summary>
        /// Gets the list of the members of the aggregated set.
        /// <para>
        /// <b>IMPORTANT:</b> this method only works for aggregations.
        /// </para>
        /// </summary>
        /// <returns>A slicer containing the members aggregated by
        /// this calculated member.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown
        /// when the <paramref name="IsAggregation"/> equals <c>false</c>.</exception>
        public MemberSlicer GetAggregatedMembers()
        {
            // Only members built as aggregations of a slicer qualify. A formula that merely has an
            // aggregate function at its root does not count.
            if (!this.IsAggregation)
                throw new InvalidOperationException("This calculated members is not an aggregation.");
            return this.AggregatedSlicer.GetMembers();
        }

        /// <summary>
        /// Tests whether this calculated member represents an aggregation
        /// of a given slicer by the aggregation type.
        /// </summary>
        /// <param name="slicer">The slicer being tested.</param>
        /// <param name="aggregation">The aggregation type being tested.</param>
        /// <returns><c>true</c> if this calculated member aggregates
        /// the given slicer with a given aggregation type.</returns>
        public bool IsAggregationOf(ISlicer slicer, AggregationTypes aggregation)
        {
            // With a non-null slicer, any path that leaves aggSlicer null ends as false, including
            // the aggregation types that have no case.
            if (slicer == null)
                throw new ArgumentNullException("slicer");

            if (this.Formula == null)
                return false;

            ISlicer aggSlicer = null;

            switch (aggregation)
            {
                case (AggregationTypes.Sum):
                    {
                        if (!(this.Formula.NumericExpressionRootObject is SumFunction))
                            return false;
                        IFunction func = (this.Formula.NumericExpressionRootObject as IFunction);
                        if (func.Parameters["Of"].IsAssigned)
                            aggSlicer = (ISlicer)func.Parameters["Of"].Value.AsIAssignable;
                        break;
                    }
                case (AggregationTypes.Avg):
                    {
                        if (!(this.Formula.NumericExpressionRootObject is AvgFunction))
                            return false;
                        IFunction func = (this.Formula.NumericExpressionRootObject as IFunction);
                        if (func.Parameters["Of"].IsAssigned)
                            aggSlicer = (ISlicer)func.Parameters["Of"].Value.AsIAssignable;
                        break;
                    }
                case (AggregationTypes.Min):
                    {
                        if (!(this.Formula.NumericExpressionRootObject is MinFunction))
                            return false;
                        IFunction func = (this.Formula.NumericExpressionRootObject as IFunction);
                        if (func.Parameters["Of"].IsAssigned)
                            aggSlicer = (ISlicer)func.Parameters["Of"].Value.AsIAssignable;
                        break;
                    }

                case (AggregationTypes.Max):
                    {
                        if (!(this.Formula.NumericExpressionRootObject is MaxFunction))
                            return false;
                        IFunction func = (this.Formula.NumericExpressionRootObject as IFunction);
                        if (func.Parameters["Of"].IsAssigned)
                            aggSlicer = (ISlicer)func.Parameters["Of"].Value.AsIAssignable;
                        break;
                    }
                case (AggregationTypes.Count):
                    {
                        if (!(this.Formula.NumericExpressionRootObject is CountFunction))
                            return false;
                        IFunction func = (this.Formula.NumericExpressionRootObject as IFunction);
                        if (func.Parameters["Of"].IsAssigned)
                            aggSlicer = (ISlicer)func.Parameters["Of"].Value.AsIAssignable;
                        break;
                    }
                case (AggregationTypes.DistinctCount):
                    {
                        if (!(this.Formula.NumericExpressionRootObject is DistinctCountFunction))
                            return false;
                        IFunction func = (this.Formula.NumericExpressionRootObject as IFunction);
                        if (func.Parameters["Of"].IsAssigned)
                            aggSlicer = (ISlicer)func.Parameters["Of"].Value.AsIAssignable;
                        break;
                    }
            }

            // Compares by reference. A slicer that is an equal copy of the aggregated one does not
            // match.
            return (aggSlicer == slicer);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the <see cref="CalculationFormula"/> of 
        /// this <i>calculated measure</i>.
        /// </summary>
        public CalculationFormula Formula
        {
            get
            {
                // The first read with no formula creates and stores a default formula for the
                // parent dimension. After that the field is never null through this getter.
                if (formula == null)
                    return formula = CalculationFormula.GetDefaultFormula(this.ParentLevel.ParentDimension);
                else
                    return formula;
            }
            set
            {
                // Assigning null is ignored, and the current formula stays.
                if (value != null)
                {
                    // A formula built for another dimension would be solved against the wrong
                    // members, so the setter refuses it and names both dimensions in the message.
                    if (value.Dimension != this.ParentLevel.ParentDimension)
                    {
                        throw new InvalidOperationException("CalculatedMember and "
                            + "CalculationFormula objects are bound to different dimensions ("
                            + this.ParentLevel.ParentDimension.UniqueID + " and "
                            + value.Dimension.UniqueID + ").");
                    }

                    this.formula = value;
                    // Clears the evaluated formula, because it belongs to the formula being
                    // replaced; EvaluateFormula must run again before query use.
                    this.evaluatedFormula = null;
                }
            }
        }

        /// <summary>
        /// Gets the query-evaluated <see cref="CalculationFormula"/> instance.
        /// </summary>
        public CalculationFormula EvaluatedFormula
        {
            get 
            {
                // Falls back to the field and not to the Formula property. Before a formula is set
                // or read, this can return null.
                if (evaluatedFormula == null)
                    return formula;
                else
                    return evaluatedFormula;
            }
        }
        

        /// <summary>
        /// Gets the type of aggregation performed by this measure (if any).
        /// </summary>
        public AggregationTypes AggregationType
        {
            get
            {
                // Only the root node is inspected. A formula such as Sum(...) / 2 reports None.
                if (Formula == null)
                    return AggregationTypes.None;
                if (Formula.NumericExpressionRootObject is SumFunction)
                    return AggregationTypes.Sum;
                if (Formula.NumericExpressionRootObject is AvgFunction)
                    return AggregationTypes.Avg;
                if (Formula.NumericExpressionRootObject is MinFunction)
                    return AggregationTypes.Min;
                if (Formula.NumericExpressionRootObject is MaxFunction)
                    return AggregationTypes.Max;
                // DistinctCount is tested before Count. CountFunction and CountDupFunction both
                // report Count here.
                if (Formula.NumericExpressionRootObject is DistinctCountFunction)
                    return AggregationTypes.DistinctCount;
                if (Formula.NumericExpressionRootObject is CountFunction 
                    || Formula.NumericExpressionRootObject is CountDupFunction)
                    return AggregationTypes.Count;

                return AggregationTypes.None;
            }
        }

        /// <summary>
        /// Gets the type of aggregation performed by this measure (if any)
        /// with the unknown count converted to DistinctCount in case of MDD
        /// connections.
        /// </summary>
        public AggregationTypes AggregationTypeEx
        {
            get
            {
                if (Formula == null)
                    return AggregationTypes.None;
                if (Formula.NumericExpressionRootObject is SumFunction)
                    return AggregationTypes.Sum;
                if (Formula.NumericExpressionRootObject is AvgFunction)
                    return AggregationTypes.Avg;
                if (Formula.NumericExpressionRootObject is MinFunction)
                    return AggregationTypes.Min;
                if (Formula.NumericExpressionRootObject is MaxFunction)
                    return AggregationTypes.Max;
                // Unlike AggregationType, a plain CountFunction reports DistinctCount here. Only
                // CountDupFunction reports Count.
                if (Formula.NumericExpressionRootObject is CountFunction
                    || Formula.NumericExpressionRootObject is DistinctCountFunction)
                    return AggregationTypes.DistinctCount;
                if (Formula.NumericExpressionRootObject is CountDupFunction)
                    return AggregationTypes.Count;

                return AggregationTypes.None;
            }
        }

        /// <summary>
        /// Gets the parameterized object associated with the
        /// aggregation parameter.
        /// </summary>
        public IAssignable AggregatedAssignable
        {
            get
            {
                // Any root that AggregationType recognises passes this check, including formulas
                // not built through SetAsAggregation.
                if (this.AggregationType == AggregationTypes.None)
                    return null;
                IParameterized parameterized = (IParameterized)Formula.NumericExpressionRootObject;
                return parameterized.Parameters["Of"].Value.AsIAssignable;
            }
        }

        /// <summary>
        /// Gets the dimension object associated with the
        /// aggregation parameter.
        /// </summary>
        public IDimension AggregatedDimension
        {
            get
            {
                if (this.AggregationType == AggregationTypes.None)
                    return null;
                IParameterized parameterized = (IParameterized)Formula.NumericExpressionRootObject;
                // The cast throws InvalidCastException when the "Of" value is not a dimension,
                // such as the Set assigned by SetAsAggregation.
                return (IDimension)parameterized.Parameters["Of"].Value.AsIAssignable;
            }
        }

        /// <summary>
        /// Gets the slicer object associated with the 
        /// aggregation parameter.
        /// </summary>
        public ISlicer AggregatedSlicer
        {
            get
            {
                // Guarded by IsAggregation rather than AggregationType, so only members built from
                // a slicer reach the cast.
                if (!this.IsAggregation)
                    return null;
                IParameterized parameterized = (IParameterized)Formula.NumericExpressionRootObject;
                return (ISlicer)parameterized.Parameters["Of"].Value.AsIAssignable;
            }
        }

        /// <summary>
        /// Gets whether this calculated member is a valid measure.
        /// </summary>
        public bool IsMeasure
        {
            get
            {
                if (this.ParentDimension == null)
                    return false;

                return (this.ParentDimension.DimensionType == DimensionTypes.Measure);
            }
        }

        /// <summary>
        /// Gets whether the measure is an aggreagtion of
        /// a specified slicer.
        /// </summary>
        public bool IsAggregation
        {
            get { return this.isAggregation; }
        }

        /// <summary>
        /// Gets or sets the caption that identifies this <see cref="CalculatedMember"/> object.
        /// </summary>
        public override string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                // The base setter stores the caption, and Name is kept equal to it so that lookups
                // by name follow renames.
                base.Caption = value;
                this.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the order in which the formulas of this members will be solved.
        /// </summary>
        public int SolveOrder
        {
            get { return this.solveOrder; }
            set { this.solveOrder = value; }
        }

        /// <summary>
        /// Gets or sets the value to be returned from a calculation that returns null.
        /// This value is subject to the same constraints as Parameter member values
        /// with respect to value types - only int, double or null are supported.
        /// </summary>
        public object ValueIfNull
        {
            get { return valueIfNull; }
            set
            {
                // Only null, a boxed int or a boxed double is accepted. A long, float or decimal
                // throws even when its value would fit.
                if (value == null
                    || value is int
                    || value is double)
                {
                    valueIfNull = value;
                    return;
                }
                else
                {
                    throw new ArgumentException("Invalid value");
                }
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Gets the quick formulas that can be applied to a measure in a query,
        /// each with the dimensions it can be applied to.
        /// </summary>
        /// <param name="query">The query containing the measure.</param>
        /// <param name="measure">The measure the quick formulas would work on.</param>
        /// <returns>The applicable quick formulas; empty when the measure is not
        /// placed on the columns or rows of the query.</returns>
        public static List<QuickFormulaInfo> GetValidQuickFunctions(Query query, IMember measure)
        {
            // A null query or measure gives an empty list and not an exception.
            if (query == null || measure == null)
                return new List<QuickFormulaInfo>();

            // the measure has to be placed on the columns or on the rows
            Axis measureAxis = Axis.None;
            // Columns are searched before rows. When the measure dimension is on both, the columns
            // win.
            for (int i = 0; i < query.Columns.Count; i++)
            {
                if (query.Columns[i].Dimension == measure.ParentDimension)
                {
                    measureAxis = Axis.Columns;
                    break;
                }
            }
            if (measureAxis == Axis.None)
            {
                for (int i = 0; i < query.Rows.Count; i++)
                {
                    if (query.Rows[i].Dimension == measure.ParentDimension)
                    {
                        measureAxis = Axis.Rows;
                        break;
                    }
                }
            }
            if (measureAxis == Axis.None)
                return new List<QuickFormulaInfo>();

            // The QuickFormulaInfo objects are shared static instances. Their dimension lists are
            // cleared and refilled on every call, so a list returned earlier changes when this
            // method runs again.
            foreach (KeyValuePair<string, QuickFormulaInfo> pair in allFunctions)
                pair.Value.Dimensions.Clear();

            // dimensions shown in the foreground of the query
            for (int i = 0; i < query.Foreground.Count; i++)
            {
                // Only the first slicer of each foreground entry decides which dimension it
                // belongs to.
                ISlicer slicer = query.Foreground[i].Slicers[0];
                IDimension dimension = slicer.Dimensionality;
                if (dimension is ITimeDimension)
                {
                    ITimeDimension timeDimension = dimension as ITimeDimension;
                    if (timeDimension.YearLevel != null)
                    {
                        sumYTD.Dimensions.Add(timeDimension);
                        avgYTD.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.QuarterLevel != null)
                    {
                        sumQTD.Dimensions.Add(timeDimension);
                        avgQTD.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.MonthLevel != null)
                    {
                        sumMTD.Dimensions.Add(timeDimension);
                        avgMTD.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.DayLevel != null)
                    {
                        sumDTD.Dimensions.Add(timeDimension);
                        avgDTD.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.HourLevel != null)
                    {
                        sumHTD.Dimensions.Add(timeDimension);
                        avgHTD.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.MinuteLevel != null)
                    {
                        sumMNTD.Dimensions.Add(timeDimension);
                        avgMNTD.Dimensions.Add(timeDimension);
                    }
                    // Growth applies to any time dimension in the foreground, whatever levels it
                    // has.
                    growth.Dimensions.Add(timeDimension);

                    // contributions need the level to be shown by the slicer
                    LevelReadOnlyCollection levels = slicer.GetLevels();
                    if (timeDimension.YearLevel != null && levels.Contains(timeDimension.YearLevel.UniqueName))
                        contrY.Dimensions.Add(timeDimension);
                    if (timeDimension.QuarterLevel != null && levels.Contains(timeDimension.QuarterLevel.UniqueName))
                        contrQ.Dimensions.Add(timeDimension);
                    if (timeDimension.MonthLevel != null && levels.Contains(timeDimension.MonthLevel.UniqueName))
                        contrM.Dimensions.Add(timeDimension);
                    if (timeDimension.DayLevel != null && levels.Contains(timeDimension.DayLevel.UniqueName))
                        contrD.Dimensions.Add(timeDimension);
                    if (timeDimension.HourLevel != null && levels.Contains(timeDimension.HourLevel.UniqueName))
                        contrH.Dimensions.Add(timeDimension);
                    if (timeDimension.MinuteLevel != null && levels.Contains(timeDimension.MinuteLevel.UniqueName))
                        contrMN.Dimensions.Add(timeDimension);
                }
                // Contribution to parent applies to every foreground dimension, time or not.
                contrParent.Dimensions.Add(dimension);
            }

            // dimensions of the data source that are not used by the query
            DataSource dataSource = query.DataSource;
            for (int i = 0; i < dataSource.Dimensions.Count; i++)
            {
                IDimension dimension = dataSource.Dimensions[i];
                // Whole-period formulas (SumY, AvgM, and so on) and the standard aggregates are
                // offered only for dimensions the query does not use.
                if (query.Dimensions.Contains(dimension.UniqueName))
                    continue;

                if (dimension is ITimeDimension)
                {
                    ITimeDimension timeDimension = dimension as ITimeDimension;
                    if (timeDimension.YearLevel != null)
                    {
                        sumY.Dimensions.Add(timeDimension);
                        avgY.Dimensions.Add(timeDimension);
                        minY.Dimensions.Add(timeDimension);
                        maxY.Dimensions.Add(timeDimension);
                        countY.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.QuarterLevel != null)
                    {
                        sumQ.Dimensions.Add(timeDimension);
                        avgQ.Dimensions.Add(timeDimension);
                        minQ.Dimensions.Add(timeDimension);
                        maxQ.Dimensions.Add(timeDimension);
                        countQ.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.MonthLevel != null)
                    {
                        sumM.Dimensions.Add(timeDimension);
                        avgM.Dimensions.Add(timeDimension);
                        minM.Dimensions.Add(timeDimension);
                        maxM.Dimensions.Add(timeDimension);
                        countM.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.DayLevel != null)
                    {
                        sumD.Dimensions.Add(timeDimension);
                        avgD.Dimensions.Add(timeDimension);
                        minD.Dimensions.Add(timeDimension);
                        maxD.Dimensions.Add(timeDimension);
                        countD.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.HourLevel != null)
                    {
                        sumH.Dimensions.Add(timeDimension);
                        avgH.Dimensions.Add(timeDimension);
                        minH.Dimensions.Add(timeDimension);
                        maxH.Dimensions.Add(timeDimension);
                        countH.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.MinuteLevel != null)
                    {
                        sumMN.Dimensions.Add(timeDimension);
                        avgMN.Dimensions.Add(timeDimension);
                        minMN.Dimensions.Add(timeDimension);
                        maxMN.Dimensions.Add(timeDimension);
                        countMN.Dimensions.Add(timeDimension);
                    }
                    if (timeDimension.SecondLevel != null)
                    {
                        sumS.Dimensions.Add(timeDimension);
                        avgS.Dimensions.Add(timeDimension);
                        minS.Dimensions.Add(timeDimension);
                        maxS.Dimensions.Add(timeDimension);
                        countS.Dimensions.Add(timeDimension);
                    }
                }
                else
                {
                    sum.Dimensions.Add(dimension);
                    avg.Dimensions.Add(dimension);
                    max.Dimensions.Add(dimension);
                    min.Dimensions.Add(dimension);
                    count.Dimensions.Add(dimension);
                }
            }

            // Sets the display order of the result. The rolling-period entries (sumRP, avgRP) are
            // never given dimensions and are not in this list, so they are never returned.
            QuickFormulaInfo[] orderedFunctions = new QuickFormulaInfo[]
            {
                sum, avg, min, max, count,
                sumYTD, sumQTD, sumMTD, sumDTD, sumHTD, sumMNTD,
                avgYTD, avgQTD, avgMTD, avgDTD, avgHTD, avgMNTD,
                sumY, sumQ, sumM, sumD, sumH, sumMN, sumS,
                avgY, avgQ, avgM, avgD, avgH, avgMN, avgS,
                minY, minQ, minM, minD, minH, minMN, minS,
                maxY, maxQ, maxM, maxD, maxH, maxMN, maxS,
                countY, countQ, countM, countD, countH, countMN, countS,
                contrY, contrQ, contrM, contrD, contrH, contrMN,
                contrParent, growth
            };

            List<QuickFormulaInfo> validFunctions = new List<QuickFormulaInfo>();
            foreach (QuickFormulaInfo info in orderedFunctions)
            {
                // A formula is offered only if at least one dimension supports it.
                if (info.Dimensions.Count > 0)
                    validFunctions.Add(info);
            }
            return validFunctions;
        }

        /// <summary>
        /// Gets a specific quick formula by its name
        /// </summary>
        /// <param name="name">The name of the quick formula to retrieve</param>
        /// <returns>The quick formula's information object</returns>
        public static QuickFormulaInfo GetQuickFunction(string name)
        {
            QuickFormulaInfo info = null;
            // Unknown names return null. Dictionary.TryGetValue throws on a null name.
            if (!allFunctions.TryGetValue(name, out info))
                return null;

            // Returns a clone with an empty dimension list, so the caller cannot change the shared
            // static instance that GetValidQuickFunctions fills.
            info = info.Clone();
            info.Dimensions.Clear();
            return info;
        }

        #region Time Functions

        #region Growth Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Growth
        /// from a previous time period. The level corresponds to one time period
        /// and the count is set to 1.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Growth
        /// from one previous number of time periods.</returns>
        public static CalculatedMember GrowthFromPreviousPeriod(ITimeDimension dimension,
            IMember measure)
        {
            // Looks back exactly one period.
            return GrowthFromPreviousPeriod(dimension, 1, measure);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Growth
        /// from a previous <paramref name="count"/> of consecutive time 
        /// periods.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="count">The count of time periods to look back over.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Growth
        /// from a previous count of time periods.</returns>
        public static CalculatedMember GrowthFromPreviousPeriod(ITimeDimension dimension,
            int count, IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            // Both a calculated member and a plain measure are registered by caption. A member of
            // any other type is cast to IMeasure and becomes null, which then fails on its
            // Caption.
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);            
            string quickCount = count.ToString();            
            // Growth is (current - previous) / previous, evaluated at Prev(dimension, count). With
            // measure [Sales], dimension [Time] and count 1 the text is "([Sales]-([Sales],
            // Prev([Time], 1))) / ([Sales], Prev([Time], 1))". With 120 now and 100 before, the
            // result is 0.2.
            string formulaString = "(" + measureIdentifier + "-" + "(" + measureIdentifier + ", Prev(" + quickDimensionIdentifier + ", " + quickCount + "))) / (" + measureIdentifier + ", Prev(" + quickDimensionIdentifier + ", " + quickCount + "))";
            // The new member is placed on the first level of the measure's own dimension.
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("Growth", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Growth
        /// from the same time period in the previous year.
        /// </summary>
        /// <param name="level">The level that belongs to <paramref name="measure"/> 
        /// and is used for calculations on one time period.</param>
        /// <param name="count">The number of time periods (levels) ahead.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Growth
        /// for parallel period .</returns>
        public static CalculatedMember GrowthFromParallelPeriod(ILevel level, int count, IMember measure)
        {
            if (level == null)
                throw new ArgumentNullException("level");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (!(level.ParentDimension is ITimeDimension))
                throw new ArgumentException("Level '" + level.UniqueName + "' does not belong to a time dimension.");

            ITimeDimension dimension = level.ParentDimension as ITimeDimension;

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string quickLevelIdentifier = GetBoundIdentifier(level, boundObjects);
            // The count is negated, so count 1 becomes ParallelPeriod([level], -1,
            // Current([dim])), the same period one level-unit back.
            string quickMemberIdentifier = "(" + measureIdentifier + ", ParallelPeriod(" + quickLevelIdentifier + ", " +
                                                    (-count).ToString() + ", Current(" + quickDimensionIdentifier + ")))";
            // Text like "([Sales]- ([Sales], ParallelPeriod([Year], -1,
            // Current([Time]))))/([Sales], ParallelPeriod(...))". With 150 now and 120 a year
            // back, the result is 0.25.
            string formulaString = "(" + measureIdentifier + "- " + quickMemberIdentifier  + ")" + "/" + quickMemberIdentifier;

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("GrowthParallelPeriod", measure), boundObjects);
        }
        #endregion

        #region Difference Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Difference
        /// from a previous time period. The level corresponds to one time period
        /// and the count is set to 1.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Difference
        /// from one previous number of time periods.</returns>
        public static CalculatedMember DifferenceFromPreviousPeriod(ITimeDimension dimension,
            IMember measure)
        {
            return DifferenceFromPreviousPeriod(dimension, 1, measure);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Difference
        /// from a previous <paramref name="count"/> of consecutive time 
        /// periods.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="count">The count of time periods to look back over.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Difference
        /// from a previous count of time periods.</returns>
        public static CalculatedMember DifferenceFromPreviousPeriod(ITimeDimension dimension,
            int count, IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string quickCount = count.ToString();
            // Absolute difference to Prev(dimension, count). With count 2, 90 now and 70 two
            // periods back, the result is 20.
            string formulaString = measureIdentifier + " - " + "(" + measureIdentifier  + ", Prev(" + quickDimensionIdentifier + "," + quickCount + "))";
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("DiffPrior", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Difference
        /// from the same time period in the previous year.
        /// </summary>
        /// <param name="level">The level that belongs to <paramref name="measure"/> 
        /// and is used for calculations on one time period.</param>
        /// <param name="count">The number of time periods (levels) ahead.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Difference
        /// for parallel period .</returns>
        public static CalculatedMember DifferenceFromParallelPeriod(ILevel level, int count, IMember measure)
        {
            if (level == null)
                throw new ArgumentNullException("level");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (!(level.ParentDimension is ITimeDimension))
                throw new ArgumentException("Level '" + level.UniqueName + "' does not belong to a time dimension.");

            ITimeDimension dimension = level.ParentDimension as ITimeDimension;

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string quickLevelIdentifier = GetBoundIdentifier(level, boundObjects);
            string quickMemberIdentifier = "(" + measureIdentifier + ", ParallelPeriod(" + quickLevelIdentifier + ", " +
                                                    (-count).ToString() + ", Current(" + quickDimensionIdentifier + ")))";
            // Absolute difference to the parallel period; count is negated the same way as in the
            // growth formula.
            string formulaString = measureIdentifier + " - " + quickMemberIdentifier;

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("DiffParallel", measure), boundObjects);
        }
        #endregion

        #region Difference Percent Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Difference percent
        /// from a previous time period. The level corresponds to one time period
        /// and the count is set to 1.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Difference percent
        /// from one previous number of time periods.</returns>
        public static CalculatedMember DifferenceFromPreviousPeriodPercent(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            // Prev is written without a count, so the previous period is taken with the parser's
            // default step.
            string previousExpression = "(" + measureIdentifier + ", Prev(" + quickDimensionIdentifier + "))";
            string formulaString = "(" + measureIdentifier + " - " + previousExpression + ") / " + previousExpression;
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("DiffPriorP", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the Difference percent
        /// from the same time period in the previous year.
        /// </summary>
        /// <param name="level">The level that belongs to <paramref name="measure"/> 
        /// and is used for calculations on one time period.</param>
        /// <param name="count">The number of time periods (levels) ahead.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the Difference percent
        /// for parallel period .</returns>
        public static CalculatedMember DifferenceFromParallelPeriodPercent(ILevel level, int count, IMember measure)
        {
            if (level == null)
                throw new ArgumentNullException("level");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (!(level.ParentDimension is ITimeDimension))
                throw new ArgumentException("Level '" + level.UniqueName + "' does not belong to a time dimension.");

            ITimeDimension dimension = level.ParentDimension as ITimeDimension;

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);            
            string quickLevelIdentifier = GetBoundIdentifier(level, boundObjects);
            // The level is bound as an identifier and count is negated, as in the growth formula.
            string parallelExpression = "(" + measureIdentifier + ", ParallelPeriod(" 
                                                                           + quickLevelIdentifier + ", " + (-count).ToString() + ", Current(" + quickDimensionIdentifier + ")))";
            string formulaString = "(" + measureIdentifier + " - " + parallelExpression + ") / " + parallelExpression;
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("DiffParallelP", measure), boundObjects);
        }
        #endregion

        #region Rolling Period Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the 
        /// sum over a <paramref name="count"/> of consecutive time periods.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <param name="count">The number of time periods to calculate over.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the
        /// sum over a count of time periods.</returns>
        public static CalculatedMember RollingPeriodSum(ITimeDimension dimension,
            int count, IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            ITimeDimension timeDimension = dimension;
            if (timeDimension == null)
                throw new ArgumentException("Argument 'dimension' must be an ITimeDimension object.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);            
            // The range runs from Prev(dim, count) to Current(dim). With count 3 the text is
            // "Sum(Range(Prev([Time], 3), Current([Time])), [Sales])".
            string formulaString = "Sum(Range(Prev(" + quickDimensionIdentifier + ", " + count + "), Current(" + quickDimensionIdentifier + ")), " + measureIdentifier  + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("SumRP", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the 
        /// average over a <paramref name="count"/> of consecutive time periods.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param> 
        /// <param name="measure">The measure.</param>
        /// <param name="count">The number of time periods to calculate over.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the
        /// average over a count of time periods.</returns>
        public static CalculatedMember RollingPeriodAvg(ITimeDimension dimension,
            int count, IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            ITimeDimension timeDimension = dimension;
            if (timeDimension == null)
                throw new ArgumentException("Argument 'dimension' must be an ITimeDimension object.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);            
            // Same range as RollingPeriodSum, averaged instead of summed.
            string formulaString = "Avg(Range(Prev(" + quickDimensionIdentifier + ", " + count + "), Current(" + quickDimensionIdentifier + ")), " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("AvgRP", measure), boundObjects);
        }
        #endregion

        #region Cummulative functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// sum from the beginning (first member) of the current year (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// year-to-date sum.</returns>
        public static CalculatedMember SumYTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            // The same string is the function name in the formula and the key for the caption;
            // "SumYTD" with [Time] and [Sales] gives "SumYTD([Time], [Sales])".
            const string name = "SumYTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// sum from the beginning (first member) of the current quarter (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// quarter-to-date sum.</returns>
        public static CalculatedMember SumQTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "SumQTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// sum from the beginning (first member) of the current month (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// month-to-date sum.</returns>
        public static CalculatedMember SumMTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "SumMTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// sum from the beginning (first hour) of the current day (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// day-to-date sum.</returns>
        public static CalculatedMember SumDTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "SumDTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// sum from the beginning (first hour) of the current hour (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// hour-to-date sum.</returns>
        public static CalculatedMember SumHTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "SumHTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            // Passes an empty caption, so the two-argument constructor names this member with a
            // new GUID string.
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                string.Empty, boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// sum from the beginning (first minute) of the current minute (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// minute-to-date sum.</returns>
        public static CalculatedMember SumMNTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "SumMNTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average from the beginning (first member) of the current year (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// year-to-date average.</returns>
        public static CalculatedMember AvgYTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "AvgYTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average from the beginning (first member) of the current quarter (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// quarter-to-date average.</returns>
        public static CalculatedMember AvgQTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "AvgQTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average from the beginning (first member) of the current month (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// month-to-date average.</returns>
        public static CalculatedMember AvgMTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "AvgMTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average from the beginning (first day) of the current day (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// day-to-date average.</returns>
        public static CalculatedMember AvgDTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "AvgDTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average from the beginning (first hour) of the current day (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// hour-to-date average.</returns>
        public static CalculatedMember AvgHTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "AvgHTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average from the beginning (first minute) of the current minute (year in which the
        /// current member of the <paramref name="dimension"/>'s 
        /// current member's member context, resides) to the current member.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// minute-to-date average.</returns>
        public static CalculatedMember AvgMNTD(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            const string name = "AvgMNTD";
            string formulaString = name + "(" + quickDimensionIdentifier + ", " + measureIdentifier + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }
        #endregion

        #region Contribution Functions
        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// contribution of the current year.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the contribution of the current year.</returns>
        public static CalculatedMember ContributionToYear(ITimeDimension dimension,
            IMember measure)
        {            
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            // The year level must exist, because the formula refers to Year() of the dimension.
            if (dimension.YearLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a YEARS level.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            // Share of the current value in its year. With 30 in the current member and 120 for
            // the year, the result is 0.25.
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", Year(" + quickDimensionIdentifier + "))";   

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("ContributionY", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// contribution of the current quarter.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the contribution of the current quarter.</returns>
        public static CalculatedMember ContributionToQuarter(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.QuarterLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a QUARTERS level.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", Quarter(" + quickDimensionIdentifier + "))";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("ContributionQ", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// contribution of the current month.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the contribution of the current month.</returns>
        public static CalculatedMember ContributionToMonth(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MonthLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MONTHS level.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", Month(" + quickDimensionIdentifier + "))";
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("ContributionM", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// contribution of the current day.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the contribution of the current day.</returns>
        public static CalculatedMember ContributionToDay(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.DayLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a DAYS level.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", Day(" + quickDimensionIdentifier + "))";
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("ContributionD", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// contribution of the current hour.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the contribution of the current hour.</returns>
        public static CalculatedMember ContributionToHour(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.HourLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a HOURS level.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", Hour(" + quickDimensionIdentifier + "))";
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("ContributionH", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// contribution of the current minute.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the contribution of the current minute.</returns>
        public static CalculatedMember ContributionToMinute(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MinuteLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MINUTES level.");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", Minute(" + quickDimensionIdentifier + "))";
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("ContributionMN", measure), boundObjects);
        }
        #endregion

        #region Count Functions
        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of active years.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the number of all active time periods.</returns>
        public static CalculatedMember YearCount(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.YearLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a YEARS level.");

            // These builders write unique names straight into the formula, so only a calculated
            // member, which the parser may not know, is bound, keyed by its UniqueName. Plain
            // measures pass a null table.
            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }
            
            string name = "CountY";
            // Text like "Count(<year level unique name>, <measure unique name>)", the number of
            // years that have a value for the measure.
            string formulaString = "Count(" + dimension.YearLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of active quarters.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the number of all active quarters.</returns>
        public static CalculatedMember QuarterCount(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.QuarterLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a QUARTERS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "CountQ";
            string formulaString = "Count(" + dimension.QuarterLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of active months.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the number of all active months.</returns>
        public static CalculatedMember MonthCount(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MonthLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MONTHS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "CountM";
            string formulaString = "Count(" + dimension.MonthLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of active days.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the number of all active days.</returns>
        public static CalculatedMember DayCount(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.DayLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a DAYS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "CountD";
            string formulaString = "Count(" + dimension.DayLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of active hours.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the number of all active hours.</returns>
        public static CalculatedMember HourCount(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.HourLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have an HOURS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "CountH";
            string formulaString = "Count(" + dimension.HourLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of active minutes.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the number of all active minutes.</returns>
        public static CalculatedMember MinuteCount(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MinuteLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MINUTES level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "CountMN";
            string formulaString = "Count(" + dimension.MinuteLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of active seconds.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the number of all active seconds.</returns>
        public static CalculatedMember SecondCount(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.SecondLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a SECONDS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "CountS";
            string formulaString = "Count(" + dimension.SecondLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }
        #endregion

        #region Total Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total of all years.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total of all years.</returns>
        public static CalculatedMember YearSum(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.YearLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a YEARS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "SumY";            
            string formulaString = "Sum(" + dimension.YearLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total of all quarters.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total of all quarters.</returns>
        public static CalculatedMember QuarterSum(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.QuarterLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a QUARTERS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "SumQ";
            string formulaString = "Sum(" + dimension.QuarterLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total of all months.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total of all months.</returns>
        public static CalculatedMember MonthSum(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MonthLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MONTHS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "SumM";
            string formulaString = "Sum(" + dimension.MonthLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total of all days.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total of all days.</returns>
        public static CalculatedMember DaySum(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.DayLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a DAYS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "SumD";
            string formulaString = "Sum(" + dimension.DayLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total of all hours.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total of all hours.</returns>
        public static CalculatedMember HourSum(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.HourLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have an HOURS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "SumH";
            string formulaString = "Sum(" + dimension.HourLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total of all minutes.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total of all minutes.</returns>
        public static CalculatedMember MinuteSum(ITimeDimension dimension, 
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MinuteLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MINUTES level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "SumMN";
            string formulaString = "Sum(" + dimension.MinuteLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total of all seconds.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total of all seconds.</returns>
        public static CalculatedMember SecondSum(ITimeDimension dimension, 
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.SecondLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a SECONDS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "SumS";
            string formulaString = "Sum(" + dimension.SecondLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }
        #endregion

        #region Average Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average of all years.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average of all years.</returns>
        public static CalculatedMember YearAvg(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.YearLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a YEARS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "AvgY";
            string formulaString = "Avg(" + dimension.YearLevel.UniqueName + ", " + measure.UniqueName + ")";

            // Passes the "AvgY (measure)" caption produced by CreateCaption.
            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average of all quarters.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average of all quarters.</returns>
        public static CalculatedMember QuarterAvg(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.QuarterLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a QUARTERS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "AvgQ";
            string formulaString = "Avg(" + dimension.QuarterLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average of all months.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average of all months.</returns>
        public static CalculatedMember MonthAvg(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MonthLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MONTHS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "AvgM";
            string formulaString = "Avg(" + dimension.MonthLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average of all days.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average of all hours.</returns>
        public static CalculatedMember DayAvg(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.DayLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a DAYS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "AvgD";
            string formulaString = "Avg(" + dimension.DayLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average of all hours.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average of all hours.</returns>
        public static CalculatedMember HourAvg(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.HourLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have an HOURS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "AvgH";
            string formulaString = "Avg(" + dimension.HourLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average of all minutes.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average of all minutes.</returns>
        public static CalculatedMember MinuteAvg(ITimeDimension dimension, 
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MinuteLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MINUTES level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "AvgMN";
            string formulaString = "Avg(" + dimension.MinuteLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average of all seconds.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average of all seconds.</returns>
        public static CalculatedMember SecondAvg(ITimeDimension dimension, 
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.SecondLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a SECONDS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "AvgS";
            string formulaString = "Avg(" + dimension.SecondLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }
        #endregion

        #region Max Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum of all years.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum of all years.</returns>
        public static CalculatedMember YearMax(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.YearLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a YEARS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MaxY";
            string formulaString = "Max(" + dimension.YearLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum of all quarters.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum of all quarters.</returns>
        public static CalculatedMember QuarterMax(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.QuarterLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a QUARTERS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MaxQ";
            string formulaString = "Max(" + dimension.QuarterLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum of all months.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum of all months.</returns>
        public static CalculatedMember MonthMax(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MonthLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MONTHS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MaxM";
            string formulaString = "Max(" + dimension.MonthLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum of all days.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum of all hours.</returns>
        public static CalculatedMember DayMax(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.DayLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a DAYS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MaxD";
            string formulaString = "Max(" + dimension.DayLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum of all hours.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum of all hours.</returns>
        public static CalculatedMember HourMax(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.HourLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have an HOURS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MaxH";
            string formulaString = "Max(" + dimension.HourLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum of all minutes.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum of all minutes.</returns>
        public static CalculatedMember MinuteMax(ITimeDimension dimension, 
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MinuteLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MINUTES level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MaxMN";
            string formulaString = "Max(" + dimension.MinuteLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum of all seconds.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum of all seconds.</returns>
        public static CalculatedMember SecondMax(ITimeDimension dimension, 
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.SecondLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a SECONDS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MaxS";
            string formulaString = "Max(" + dimension.SecondLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }
        #endregion

        #region Min Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum of all years.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum of all years.</returns>
        public static CalculatedMember YearMin(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.YearLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a YEARS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MinY";
            string formulaString = "Min(" + dimension.YearLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum of all quarters.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum of all quarters.</returns>
        public static CalculatedMember QuarterMin(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.QuarterLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a QUARTERS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MinQ";
            string formulaString = "Min(" + dimension.QuarterLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum of all months.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum of all months.</returns>
        public static CalculatedMember MonthMin(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MonthLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MONTHS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MinM";
            string formulaString = "Min(" + dimension.MonthLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum of all days.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum of all hours.</returns>
        public static CalculatedMember DayMin(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.DayLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a DAYS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MinD";
            string formulaString = "Min(" + dimension.DayLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum of all hours.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum of all hours.</returns>
        public static CalculatedMember HourMin(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.HourLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have an HOURS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MinH";
            string formulaString = "Min(" + dimension.HourLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum of all minutes.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum of all minutes.</returns>
        public static CalculatedMember MinuteMin(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.MinuteLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a MINUTES level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MinMN";
            string formulaString = "Min(" + dimension.MinuteLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum of all seconds.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum of all seconds.</returns>
        public static CalculatedMember SecondMin(ITimeDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");
            if (dimension.SecondLevel == null)
                throw new ArgumentException("Dimension '" + dimension.UniqueName + "' does not have a SECONDS level.");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = "MinS";
            string formulaString = "Min(" + dimension.SecondLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }
        #endregion

        #endregion

        #region Non-Time Functions

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates percent
        /// of total (the group).
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations, whose members form the group.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates percent
        /// of total.</returns>
        public static CalculatedMember ContributionToGroup(IDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            // Share of the current value in the total of the group formed by the dimension. With
            // 40 out of a group total of 200, the result is 0.2.
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", STotal(" + quickDimensionIdentifier + "))";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("Cntr. To Group", measure), boundObjects);            
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates 
        /// the contribution of the parent.
        /// </summary>
        /// <param name="dimension">The dimension that belongs to <paramref name="measure"/> 
        /// and is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates the 
        /// contribution of the parent.</returns>
        public static CalculatedMember ContributionToParent(IDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = new Hashtable();
            string measureIdentifier = (measure is CalculatedMember) ?
                                        GetBoundIdentifier(measure as CalculatedMember, boundObjects) :
                                        GetBoundIdentifier(measure as IMeasure, boundObjects);
            string quickDimensionIdentifier = GetBoundIdentifier(dimension, boundObjects);
            // Share of the current value in its parent member's value along the dimension.
            string formulaString = measureIdentifier + "/(" + measureIdentifier + ", Parent(" + quickDimensionIdentifier + "))";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption("ContributionToParent", measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// number of non-empty members of the last level of a dimension.
        /// </summary>
        /// <param name="dimension">The dimension whose last level is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the count over the last level.</returns>
        public static CalculatedMember CountLastLevelNonEmpty(IDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            // The caption starts from the last level's caption, for example "City Count" on a
            // level captioned "City".
            string name = dimension.LastLevel.Caption + " Count";
            string formulaString = "Count(" + dimension.LastLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// total over the non-empty members of the last level of a dimension.
        /// </summary>
        /// <param name="dimension">The dimension whose last level is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the total over the last level.</returns>
        public static CalculatedMember SumLastLevelNonEmpty(IDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = dimension.LastLevel.Caption + " Total";
            string formulaString = "Sum(" + dimension.LastLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// average over the non-empty members of the last level of a dimension.
        /// </summary>
        /// <param name="dimension">The dimension whose last level is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the average over the last level.</returns>
        public static CalculatedMember AvgLastLevelNonEmpty(IDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = dimension.LastLevel.Caption + " Average";
            string formulaString = "Avg(" + dimension.LastLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// maximum over the non-empty members of the last level of a dimension.
        /// </summary>
        /// <param name="dimension">The dimension whose last level is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the maximum over the last level.</returns>
        public static CalculatedMember MaxLastLevelNonEmpty(IDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = dimension.LastLevel.Caption + " Max";
            string formulaString = "Max(" + dimension.LastLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        /// <summary>
        /// Creates a <see cref="CalculatedMember"/> object that calculates the
        /// minimum over the non-empty members of the last level of a dimension.
        /// </summary>
        /// <param name="dimension">The dimension whose last level is used for calculations.</param>
        /// <param name="measure">The measure.</param>
        /// <returns>A new <see cref="CalculatedMember"/> object that calculates
        /// the minimum over the last level.</returns>
        public static CalculatedMember MinLastLevelNonEmpty(IDimension dimension,
            IMember measure)
        {
            if (dimension == null)
                throw new ArgumentNullException("dimension");
            if (measure == null)
                throw new ArgumentNullException("measure");

            Hashtable boundObjects = null;
            if (measure is CalculatedMember)
            {
                boundObjects = new Hashtable();
                boundObjects.Add((measure as CalculatedMember).UniqueName, measure);
            }

            string name = dimension.LastLevel.Caption + " Min";
            string formulaString = "Min(" + dimension.LastLevel.UniqueName + ", " + measure.UniqueName + ")";

            return CreateCalculatedMeasure(measure.ParentDimension, formulaString,
                CreateCaption(name, measure), boundObjects);
        }

        #endregion        

        #endregion

        #region Implements IMember

        #region IParameterized

        ParameterValueTypes IAssignable.GetValueType()
        {
            return ParameterValueTypes.Member;
        }

        IAssignable IAssignable.DeepClone()
        {
            // The interface clone always issues a new unique name.
            return this.DeepClone(false);
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return this.DeepClone(keepID);
        }

        #endregion

        #endregion

        #region Implements ISerializable

        /// <summary>
        /// Serializes this calculated member.
        /// </summary>
        /// <param name="context">The serialization context to use.</param>        
        /// <param name="type">The type of serialization to use.</param>
        /// <returns>A string representation of the serialized object.</returns>
        public string Serialize(SerializationContext context,
            SerializationType type)
        {
            CalculatedMemberWriter cmw = new CalculatedMemberWriter();
            return cmw.Write(this, context, type);
        }

        /// <summary>
        /// Serializes this calculated member.
        /// </summary>
        /// <param name="xtw">The <see cref="XmlTextWriter"/> to write to.</param>
        /// <param name="context">The serialization context to use.</param>        
        /// <param name="type">The type of serialization to use.</param>
        public void Serialize(XmlTextWriter xtw, SerializationContext context,
            SerializationType type)
        {
            CalculatedMemberWriter cmw = new CalculatedMemberWriter();
            cmw.Write(this, xtw, context, type);
        }

        #endregion

        #region Implements IDisposable

        /// <summary>
        /// Explicitly destroys the calculated member releasing the resources it holds.
        /// </summary>
        public void Dispose()
        {
            // Only sets the flag; no other state is released, and repeated calls do nothing.
            if (!this.isDisposed)
            {
                this.isDisposed = true;
            }
        }

        #endregion

        #region Implements IModifiable
        /// <summary>
        /// Gets the time stamp of when the object was last changed
        /// </summary>
        public long LastModified
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
            }
        }

        /// <summary>
        /// Returns the object's identifying key.
        /// </summary>
        string IModifiable.ObjectKey
        {
            // Changes are tracked by UniqueID, so a clone made with keepID shares the key with its
            // source.
            get { return UniqueID; }
        }
        #endregion

        #region Implements IQuery
        DataSource IQuery.DataSource
        {
            // A calculated member is not a runnable query. Every IQuery member except GetManifest
            // throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        Query IQuery.GetQueryObject()
        {
            throw new NotSupportedException();
        }

        public SlicerCollection Scope
        {
            get { throw new NotSupportedException(); }
        }

        public string GetNativeQueryString()
        {
            throw new NotSupportedException();
        }

        public string GetNativeQueryString(bool withTimeLevelCols)
        {
            throw new NotSupportedException();
        }

        object IQuery.GetValue(IDataRowReader dataReader)
        {
            throw new NotSupportedException();
        }

        object IQuery.GetValue(UalDataReader dataReader)
        {
            throw new NotSupportedException();
        }

        QueryManifest IQuery.GetManifest()
        {
            // The manifest is the only IQuery operation supported, built from this member.
            return new QueryManifest(this);
        }
        #endregion

        #region Implements IUalExpression

        public string ToFlatExpression()
        {
            // The flat form is just the unique ID, with no formula.
            return UniqueID;
        }

        public string ToExpression()
        {
            StringBuilder strbld = new StringBuilder();
            strbld.Append("Calculation=");
            // Uses the evaluated formula, so EvaluateFormula must have run for runtime functions
            // to be resolved. The root must implement IUalExpression, or the cast throws.
            strbld.Append(((IUalExpression)this.EvaluatedFormula.NumericExpressionRootObject)
                .ToExpression());
            return strbld.ToString();
        }
        #endregion
    }
}
