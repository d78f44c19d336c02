using System;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

using Tuple = Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
    /// <summary>
    /// Static class for translating INumericFunctions. (Sum, Avg, Min, Max, Count, and the other INumericFunction derivatives.)
    /// </summary>
    internal sealed class NumericFunctionTranslator
    {
        /// <summary>
        /// Lower-case on purpose: Translate compares it against GetType().ToString().ToLower(), so
        /// any capital letter here would make every case unreachable.
        /// </summary>
        private const string DATA_NAMESPACE = "prism.libraries.questioncomposition.data";   // All question composition data is in this assembly.
		
		
        /// <summary>
        /// Measures (i.e. 'Sales') that use Calculations are different from ordinary numerics for the 'Common-mode'
        /// function translations (i.e. ones that act on sets).  For these cases, they need to be included brute force,
        /// pre-loaded into the pre-where slicer subquery and then referenced in that subquery to be included in the
        /// actual measured value select's slicer.
        /// </summary>
        private static bool HasCalculations(MeasuredValue measuredValue, TranslationInfo tInfo)
        {
            // Returns true as soon as any assigned parameter layer holds a CalculatedMember, or an
            // AllMember whose dimension has no entry in CubeDimensionsWithAllLevel. Unassigned
            // layers are skipped, and an empty measured value yields false.
            IAssignable member;

            for (int layer = 0; layer < measuredValue.Parameters.Count; layer++)
            {
                if (measuredValue.Parameters[layer].IsAssigned)
                {
                    AssignableReadOnlyDictionary members = measuredValue.Parameters[layer].Value.AsReadOnlyDictionary;
                    for (int cellCount = 0; cellCount < members.Count; cellCount++)
                    {
                        member = members[cellCount];
                        if (member is CalculatedMember)
                        {
                            return true;
                        }
                        else if (member is AllMember)
                        {
                            IDimension parentDim = (member as AllMember).ParentDimension;

                            // if member is an AllMember then somewhere along the way a [Measure].[All] 
                            // was deemed to be part of the analytical identity and 
                            // there is the potential to fail with Error 3331 if the cube has a calc member)
                            // however for cubes who don't have an All level they don't generate a [Measures].[All]
                            // so those are exceptions to the rule
                            if (!tInfo.CubeDimensionsWithAllLevel.ContainsKey(parentDim.Name))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
		
		
        private static IElement Translate_SumFunction(SumFunction sumFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            ISlicer predicate = null;

            // The first parameter of a Sum is a slicer, but if you drag a level or bare dimension onto the Sum(), we promote that to a slicer for you of all levels including that one.
            if (sumFunction.Parameters[0].Value.AsIAssignable is ISlicer)
            {
                predicate = (sumFunction.Parameters[0].Value.AsIAssignable as ISlicer);
            }
            else if (sumFunction.Parameters[0].Value.AsIAssignable is ILevel)
            {
                ILevel level = sumFunction.Parameters[0].Value.AsIAssignable as ILevel;
                predicate = DescendantsSlicer.Create(level);    // Levels are promoted to Level Descendants.
            }
            else if (sumFunction.Parameters[0].Value.AsIAssignable is IDimension)
            {
                IDimension dim = sumFunction.Parameters[0].Value.AsIAssignable as IDimension;
                // Levels[1] skips index 0, the dimension's own top level, so the dimension must
                // have at least two levels. A dimension with only one level throws here.
                predicate = DescendantsSlicer.Create(dim.Levels[1]);    // Dimension is promoted to all levels except the Dimension level.
            }

            IElement sumElement = MDXElementFactory.CreateElement("Sum");


            // Slot 1 stays empty when there is no numeric expression and the context is the
            // predicate's own dimension. The aggregate then runs over the set alone.
            if (sumFunction.Parameters[1].IsAssigned)   // This is the Numeric Expression that the Sum will function over, if it exists.
            {
                sumElement.Parameters[1].Value = NumericExpressionTranslator.Translate(sumFunction.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }
            else if (dimensionContext != predicate.Dimensionality)
            {
                Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
                IElement tupleElement = MemberExpressionTranslator.Translate(dimensionContext.DefaultMember, dimensionContext, scope, dimensionalScope, tInfo);

                tuple.Elements.Add(tupleElement);

                // Well, what is this?  Since this is MDX, it would be easy to make the Sum of a Tuple an aggregated tuple, but that's actually a bad idea because it would produce a tuple with two+ members and that isn't what the user wants by default.
                // We must make the context existant, but it must be a part of a Slicer call that we will make to make an Exists predicate on the base member (i.e. SUM( {[B]}, ([A], [C])) if we're calling SUM in the dimension [B] context or SUM({[B].[c2]}, ([A],[B].CurrentMember,[C])) if we're calling it in dimension [B]).
                sumElement.Parameters[1].Value = tuple;
            }

            // Slot 0 (the set) is not filled here. It is registered with tInfo so the slicer can
            // be translated externally and written into that parameter later. Nothing is written
            // into it before the element is returned.
            SlicerForExternalTranslationInfo sumSlicer = new SlicerForExternalTranslationInfo(predicate, dimensionContext, sumElement.Parameters[0]);
            tInfo.SlicersForExternalTranslation.Add(sumSlicer);


            return sumElement;
        }
        private static IElement Translate_AvgFunction(AvgFunction avgFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            ISlicer predicate = null;

            // The first parameter of a Sum is a slicer, but if you drag a level or bare dimension onto the Sum(), we promote that to a slicer for you of all levels including that one.
            if (avgFunction.Parameters[0].Value.AsIAssignable is ISlicer)
            {
                predicate = (avgFunction.Parameters[0].Value.AsIAssignable as ISlicer);
            }
            else if (avgFunction.Parameters[0].Value.AsIAssignable is ILevel)
            {
                ILevel level = avgFunction.Parameters[0].Value.AsIAssignable as ILevel;
                predicate = DescendantsSlicer.Create(level);    // Levels are promoted to Level Descendants.
            }
            else if (avgFunction.Parameters[0].Value.AsIAssignable is IDimension)
            {
                IDimension dim = avgFunction.Parameters[0].Value.AsIAssignable as IDimension;
                predicate = DescendantsSlicer.Create(dim.Levels[1]);    // Dimension is promoted to all levels except the Dimension level.
            }

            IElement avgElement = MDXElementFactory.CreateElement("Avg");


            if (avgFunction.Parameters[1].IsAssigned)   // This is the Numeric Expression that the Sum will function over, if it exists.
            {
                avgElement.Parameters[1].Value = NumericExpressionTranslator.Translate(avgFunction.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }
            else if (dimensionContext != predicate.Dimensionality)
            {
                Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
                IElement tupleElement = MemberExpressionTranslator.Translate(dimensionContext.DefaultMember, dimensionContext, scope, dimensionalScope, tInfo);

                tuple.Elements.Add(tupleElement);

                // Well, what is this?  Since this is MDX, it would be easy to make the Sum of a Tuple an aggregated tuple, but that's actually a bad idea because it would produce a tuple with two+ members and that isn't what the user wants by default.
                // We must make the context existant, but it must be a part of a Slicer call that we will make to make an Exists predicate on the base member (i.e. SUM( {[B]}, ([A], [C])) if we're calling SUM in the dimension [B] context or SUM({[B].[c2]}, ([A],[B].CurrentMember,[C])) if we're calling it in dimension [B]).
                avgElement.Parameters[1].Value = tuple;
            }

            SlicerForExternalTranslationInfo sumSlicer = new SlicerForExternalTranslationInfo(predicate, dimensionContext, avgElement.Parameters[0]);
            tInfo.SlicersForExternalTranslation.Add(sumSlicer);


            return avgElement;
        }
        private static IElement Translate_MinFunction(MinFunction minFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            ISlicer predicate = null;

            // The first parameter of the function is a slicer, but if you drag a level or bare dimension onto the function, we promote that to a slicer for you of all levels including that one.
            if (minFunction.Parameters[0].Value.AsIAssignable is ISlicer)
            {
                predicate = (minFunction.Parameters[0].Value.AsIAssignable as ISlicer);
            }
            else if (minFunction.Parameters[0].Value.AsIAssignable is ILevel)
            {
                ILevel level = minFunction.Parameters[0].Value.AsIAssignable as ILevel;
                predicate = DescendantsSlicer.Create(level);    // Levels are promoted to Level Descendants.
            }
            else if (minFunction.Parameters[0].Value.AsIAssignable is IDimension)
            {
                IDimension dim = minFunction.Parameters[0].Value.AsIAssignable as IDimension;
                predicate = DescendantsSlicer.Create(dim.Levels[1]);    // Dimension is promoted to all levels except the Dimension level.
            }

            IElement minElement = MDXElementFactory.CreateElement("Min");


            if (minFunction.Parameters[1].IsAssigned)   // This is the Numeric Expression that the Sum will function over, if it exists.
            {
                minElement.Parameters[1].Value = NumericExpressionTranslator.Translate(minFunction.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }
            else if (dimensionContext != predicate.Dimensionality)
            {
                Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
                IElement tupleElement = MemberExpressionTranslator.Translate(dimensionContext.DefaultMember, dimensionContext, scope, dimensionalScope, tInfo);

                tuple.Elements.Add(tupleElement);

                // Well, what is this?  Since this is MDX, it would be easy to make the Sum of a Tuple an aggregated tuple, but that's actually a bad idea because it would produce a tuple with two+ members and that isn't what the user wants by default.
                // We must make the context existant, but it must be a part of a Slicer call that we will make to make an Exists predicate on the base member (i.e. SUM( {[B]}, ([A], [C])) if we're calling SUM in the dimension [B] context or SUM({[B].[c2]}, ([A],[B].CurrentMember,[C])) if we're calling it in dimension [B]).
                minElement.Parameters[1].Value = tuple;
            }

            SlicerForExternalTranslationInfo minSlicer = new SlicerForExternalTranslationInfo(predicate, dimensionContext, minElement.Parameters[0]);
            tInfo.SlicersForExternalTranslation.Add(minSlicer);


            return minElement;
        }
        private static IElement Translate_MaxFunction(MaxFunction maxFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            // This is the same code as Translate_MinFunction, Translate_AvgFunction and Translate_SumFunction
            ISlicer predicate = null;

            // The first parameter of the function is a slicer, but if you drag a level or bare dimension onto the function, we promote that to a slicer for you of all levels including that one.
            if (maxFunction.Parameters[0].Value.AsIAssignable is ISlicer)
            {
                predicate = (maxFunction.Parameters[0].Value.AsIAssignable as ISlicer);
            }
            else if (maxFunction.Parameters[0].Value.AsIAssignable is ILevel)
            {
                ILevel level = maxFunction.Parameters[0].Value.AsIAssignable as ILevel;
                predicate = DescendantsSlicer.Create(level);    // Levels are promoted to Level Descendants.
            }
            else if (maxFunction.Parameters[0].Value.AsIAssignable is IDimension)
            {
                IDimension dim = maxFunction.Parameters[0].Value.AsIAssignable as IDimension;
                predicate = DescendantsSlicer.Create(dim.Levels[1]);    // Dimension is promoted to all levels except the Dimension level.
            }

            IElement maxElement = MDXElementFactory.CreateElement("Max");


            if (maxFunction.Parameters[1].IsAssigned)   // This is the Numeric Expression that the Sum will function over, if it exists.
            {
                maxElement.Parameters[1].Value = NumericExpressionTranslator.Translate(maxFunction.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }
            else if (dimensionContext != predicate.Dimensionality)
            {
                Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
                IElement tupleElement = MemberExpressionTranslator.Translate(dimensionContext.DefaultMember, dimensionContext, scope, dimensionalScope, tInfo);

                tuple.Elements.Add(tupleElement);

                // Well, what is this?  Since this is MDX, it would be easy to make the Sum of a Tuple an aggregated tuple, but that's actually a bad idea because it would produce a tuple with two+ members and that isn't what the user wants by default.
                // We must make the context existant, but it must be a part of a Slicer call that we will make to make an Exists predicate on the base member (i.e. SUM( {[B]}, ([A], [C])) if we're calling SUM in the dimension [B] context or SUM({[B].[c2]}, ([A],[B].CurrentMember,[C])) if we're calling it in dimension [B]).
                maxElement.Parameters[1].Value = tuple;
            }

            SlicerForExternalTranslationInfo maxSlicer = new SlicerForExternalTranslationInfo(predicate, dimensionContext, maxElement.Parameters[0]);
            tInfo.SlicersForExternalTranslation.Add(maxSlicer);


            return maxElement;
        }
        private static IElement Translate_DistinctCountFunction(DistinctCountFunction distinctCountFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            IAssignable availableSet = distinctCountFunction.Parameters[0].Value.AsIAssignable;
            ISlicer availableSetAsSlicer;
            // figure out what the first parameter is
            // it could be a slicer
            // or 
            //    a dimension
            // this becomes the source and a dimension is promoted to a descendants slicer
            if(availableSet is ISlicer)
            {
                availableSetAsSlicer = availableSet as ISlicer;
            }
            else if(availableSet is IDimension)
            {
                // A bare dimension here becomes descendants of its LastLevel, i.e. the leaf
                // members. This differs from Sum/Count, which use Levels[1]. A level or any other
                // non-slicer input is rejected with the type name as the message.
                ILevel firstLevel = (availableSet as IDimension).LastLevel;
            
                availableSetAsSlicer = DescendantsSlicer.Create(firstLevel);
            }
            else
            {
                throw new InvalidOperationException(availableSet.GetType().FullName);
            }
            // once we have the available set as a slicer
            // we make an MDX expression as CountSet(@availableSetAsSlicer) where AvailableSetAsSlicer
            // is added as a source item

            IElement countSetResult = MDXElementFactory.CreateElement("CountSet");

            // replace the source item location with the following
            
            SlicerForExternalTranslationInfo maxSlicer = new SlicerForExternalTranslationInfo(availableSetAsSlicer, dimensionContext, countSetResult.Parameters[0]);
            // The CountSet argument is left empty and filled later from the registered slicer,
            // just as in Sum.
            tInfo.SlicersForExternalTranslation.Add(maxSlicer);
            return countSetResult;
        }
        private static IElement Translate_CountFunction(CountFunction countFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            ISlicer predicate = null;

            // The first parameter of a Count is a slicer, but if you drag a level or bare dimension onto the Count(), we promote that to a slicer for you of all levels including that one.
            IAssignable param1 = countFunction.Parameters[0].Value.AsIAssignable;
            
            if (param1 is ISlicer)
            {
                predicate = (ISlicer)param1;
            }
            else if (param1 is ILevel)
            {
                ILevel level = (ILevel)param1;
                predicate = DescendantsSlicer.Create(level);
            }
            else if (param1 is IDimension)
            {
                IDimension dim = param1 as IDimension;
                predicate = DescendantsSlicer.Create(dim.Levels[1]);
            }

            IElement countElement = MDXElementFactory.CreateElement("CountSet");
            MeasuredValue countExpression;

            // Without a "Function Context", an empty MeasuredValue is used. The context
            // dimension's default member is then filled in below, so the count is tested against
            // that default.
            if (countFunction.Parameters["Function Context"].IsAssigned == true)
            {
                IAssignable assignable = countFunction.Parameters["Function Context"].Value.AsIAssignable;

                // The source must be a measured value.  Normally, it defaults to current members, but if you put a member in to source the Count function, we promote to a measured value.
                if (assignable is IMemberExpression)
                {
                    // A bare member is promoted to a measured value so it can go through
                    // MeasuredValueTranslator like any other source.
                    countExpression = MeasuredValue.CreateFromMember(assignable as IMemberExpression);
                }
                else
                {
                    countExpression = (MeasuredValue)assignable;
                }
            }
            else
            {
                countExpression = new MeasuredValue();
            }

            // The measure/non-measure split matters. The default member must go into the parameter
            // slot that matches its dimension type, or MeasuredValueTranslator would place it on
            // the wrong axis of the tuple.
            if (countExpression.Dimensions.Contains(dimensionContext.UniqueName) == false)    // This isn't in the measured value source, so put a default.
            {
                if (dimensionContext.DimensionType == DimensionTypes.Measure)
                {
                    countExpression.Parameters["Measured Value Measure"].Assign(dimensionContext.DefaultMember);
                }
                else
                {
                    countExpression.Parameters["Measured Value Members"].Assign(dimensionContext.DefaultMember);
                }
            }

            // Translation happens before the calculated-member scan. Because of that, the scan
            // below only sets calcMembersExist and never changes the emitted expression.
            IElement source = MeasuredValueTranslator.Translate(countExpression, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;

            bool calcMembersExist = false;
            // A calculated member need not be referenced through a qualifier, so check for the CalculatedMember directly
            if (countExpression.Parameters["Measured Value Measure"].IsAssigned == true)
            {
                AssignableReadOnlyDictionary measures = countExpression.Parameters["Measured Value Measure"].Value.AsReadOnlyDictionary;

                // The scan stops at the first hit. Any member that is either a CalculatedMember
                // object or has its UniqueID in CubeCalculatedMembers counts.
                for (int index = 0; index < measures.Count && (calcMembersExist == false); index++)
                {
                    if (measures[index] is CalculatedMember)
                    {
                        calcMembersExist = true;
                    }
                    else if (tInfo.CubeCalculatedMembers.ContainsKey(measures[index].UniqueID))
                    {
                        // it looks like it's a calculated member but the comparison is not valid since all the calculated members are Parameters with no AssignableType
                        calcMembersExist = true;
                    }
                }
            }

            // This branch is entered when no calculated measure was found, even if "Measured Value
            // Members" is unassigned. In that case the Value of that parameter is read anyway.
            if (!calcMembersExist || countExpression.Parameters["Measured Value Members"].IsAssigned == true)
            {
                AssignableReadOnlyDictionary members = countExpression.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;

                for (int index = 0; index < members.Count && (calcMembersExist == false); index++)
                {
                    if (members[index] is CalculatedMember)
                    {
                        calcMembersExist = true;
                    }
                    else if (tInfo.CubeCalculatedMembers.ContainsKey(members[index].UniqueID))
                    {
                        // it looks like it's a calculated member but the comparison is not valid since all the calculated members are Parameters with no AssignableType
                        calcMembersExist = true;
                    }
                }
            }

            // Builds CountSet(Filter(<set>, Not IsEmpty(<source>))), so only set members with a
            // non-empty source value are counted.
            IElement isEmpty = MDXElementFactory.CreateElement("IsEmpty");
            isEmpty.Parameters[0].Value = source;

            IElement notEmpty = MDXElementFactory.CreateElement("Not");
            notEmpty.Parameters[0].Value = isEmpty;

            IElement filter = MDXElementFactory.CreateElement("Filter");
            filter.Parameters[1].Value = notEmpty;

            // The registered target is the Filter's set slot, not CountSet's, because the filtered
            // set must be what gets counted.
            SlicerForExternalTranslationInfo sumSlicer = new SlicerForExternalTranslationInfo(predicate, dimensionContext, filter.Parameters[0]);
            tInfo.SlicersForExternalTranslation.Add(sumSlicer);
            countElement.Parameters[0].Value = filter;

            return countElement;
        }
        private static IElement Translate_RollingPeriodAggFunction(IFunction function, IDimension dimensionContext, string functionElementName, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            IElement rollingPeriod = null;

            // The time member and count are translated with a null dimensional scope, so they do
            // not pick up the caller's enumeration context.
            IElement timePeriodMember = MemberExpressionTranslator.Translate(function.Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, null, tInfo);

            // LastPeriods(n, member) covers the member and the n-1 periods before it. For example,
            // n = 3 at March gives January to March.
            IElement lastPeriods = MDXElementFactory.CreateElement("LastPeriods");
            lastPeriods.Parameters[0].Value = NumericExpressionTranslator.Translate(function.Parameters["Time Period Count"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
            lastPeriods.Parameters[1].Value = timePeriodMember;

            IElement agg = MDXElementFactory.CreateElement(functionElementName);
            agg.Parameters[0].Value = lastPeriods;

            // ValueExpression is optional now; if not assigned, just return the set
            if (function.Parameters["Numeric Expression"].IsAssigned == true)
            {
                agg.Parameters[1].Value = NumericExpressionTranslator.Translate(function.Parameters["Numeric Expression"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }

            // With a "Time Level", the result is IIF(Ordinal(member.Level) = Ordinal(level), agg,
            // NULL). Off that level the cell is NULL rather than a rolling total over mixed
            // granularities.
            if (function.Parameters["Time Level"].IsAssigned == true)
            {
                rollingPeriod = MDXElementFactory.CreateElement("IIFNumeric");
                rollingPeriod.Parameters[1].Value = agg;

                StaticStringElement param3 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                param3.Value = "NULL";
                rollingPeriod.Parameters[2].Value = param3;

                IElement equal = MDXElementFactory.CreateElement("Equal");

                IElement levelMember = MDXElementFactory.CreateElement("LevelMember");
                levelMember.Parameters[0].Value = timePeriodMember;

                IElement timePeriodMemberOrdinal = MDXElementFactory.CreateElement("Ordinal");
                timePeriodMemberOrdinal.Parameters[0].Value = levelMember;

                equal.Parameters[0].Value = timePeriodMemberOrdinal;

                IElement timeLevelOrdinal = MDXElementFactory.CreateElement("Ordinal");
                timeLevelOrdinal.Parameters[0].Value = NonSlicerTranslator.Translate(function.Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);

                equal.Parameters[1].Value = timeLevelOrdinal;

                rollingPeriod.Parameters[0].Value = equal;

            }
            else
            {
                rollingPeriod = agg;
            }

            return rollingPeriod;
        }
        private static IElement Translate_AggPeriodsToDateFunction(IFunction function, IDimension dimensionContext, string functionElementName, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            IElement periodsToDateLevelArg;

            IDimension timeDimension;
            // If "Time Level" is an ILevel, it sets both the PeriodsToDate level and the time
            // dimension. Otherwise "Time Dimension" must be assigned and be a Dimension, or the
            // casts throw.
            if (function.Parameters["Time Level"].Value.AsIAssignable is ILevel)
            {
                ILevel timeLevel = (ILevel)function.Parameters["Time Level"].Value.AsIAssignable;
                periodsToDateLevelArg = NonSlicerTranslator.Translate(function.Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
                timeDimension = timeLevel.ParentDimension;
            }
            else
            {
                timeDimension = (IDimension)function.Parameters["Time Dimension"].Value.AsIAssignable;
                // This default level is the parent of the current member's level. At a month, for
                // example, PeriodsToDate runs over months from the start of the enclosing quarter
                // or year, whichever the parent is.
                periodsToDateLevelArg = TranslationHelper.CreateMember(((Dimension)timeDimension).Name + ".CurrentMember.Parent.Level");
            }

            IElement aggPeriodsToDateElement = MDXElementFactory.CreateElement(functionElementName);

            IElement periodsToDate = MDXElementFactory.CreateElement("PeriodsToDate");
            // PeriodsToDate always ends at the time dimension's CurrentMember. The period-to-date
            // set therefore follows each cell's position on that dimension.
            IElement currentTimeDimensionMember = TranslationHelper.CreateMember(((Dimension)timeDimension).Name + ".CurrentMember");
            periodsToDate.Parameters[0].Value = periodsToDateLevelArg;
            periodsToDate.Parameters[1].Value = currentTimeDimensionMember;
            aggPeriodsToDateElement.Parameters[0].Value = periodsToDate;

            if (function.Parameters["Measured Value"].IsAssigned == true)
            {
                aggPeriodsToDateElement.Parameters[1].Value = NumericExpressionTranslator.Translate(function.Parameters["Measured Value"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }

            return aggPeriodsToDateElement;
        }
        private static IElement Translate_DiffSumTDParallelFunction(DiffSumTDParallelFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            // Parameter 0 must be an ILevel, since its ParentDimension is dereferenced below.
            ILevel PTDLevel = function.Parameters[0].Value.AsIAssignable as ILevel;
            IElement ptdLevelMbr = NonSlicerTranslator.Translate(function.Parameters[0].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            IElement offsetVal = null, lagVal = null;

            // Lag and measured value are used only when both are assigned. Otherwise the lag
            // defaults to 1 and offsetVal stays null, so both Sums below get no numeric
            // expression.
            if (function.Parameters[1].IsAssigned && function.Parameters[2].IsAssigned)
            {
                lagVal = NonSlicerTranslator.Translate(function.Parameters[1].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
                offsetVal = MeasuredValueTranslator.Translate(function.Parameters[2].Value.AsIAssignable as MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
            }
            else
            {
                lagVal = MDXElementFactory.CreateElement("StaticNumericElement");
                (lagVal as StaticNumericElement).Value = 1;
            }

            // pp is one ParallelPeriod element, used both in the IS NULL test and as the end
            // member of the prior-period PeriodsToDate. The test and the subtraction therefore
            // always refer to the same period.
            IElement pp = MDXElementFactory.CreateElement("ParallelPeriod");
            IElement isop = MDXElementFactory.CreateElement("IS");
            StaticStringElement eNull = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            eNull.Value = "NULL";
            isop.Parameters[1].Value = eNull;

            pp.Parameters[0].Value = ptdLevelMbr;
            pp.Parameters[1].Value = lagVal;
            isop.Parameters[0].Value = pp;

            // The result is IIF(ParallelPeriod IS NULL, NULL, current-to-date − prior-to-date).
            // With no parallel period there is no comparison base, so the answer is NULL instead
            // of the full current total.
            IElement eoppf = MDXElementFactory.CreateElement("IIFNumeric");
            eoppf.Parameters[0].Value = isop;
            eoppf.Parameters[1].Value = eNull;     // This should be NULL
            // For example, at March with a year level and lag 1, this is Sum(Jan..Mar this year)
            // minus Sum(Jan..Mar last year).
            IElement etd = MDXElementFactory.CreateElement("Sum");
            IElement ptdf = MDXElementFactory.CreateElement("PeriodsToDate");
            ptdf.Parameters[0].Value = ptdLevelMbr;
            ptdf.Parameters[1].Value = TranslationHelper.CreateMember(((Dimension)PTDLevel.ParentDimension).Name + ".CurrentMember");
            etd.Parameters[0].Value = ptdf;
            etd.Parameters[1].Value = offsetVal;
            IElement epw = MDXElementFactory.CreateElement("Subtraction");
            epw.Parameters[0].Value = etd;
            etd = MDXElementFactory.CreateElement("Sum");
            ptdf = MDXElementFactory.CreateElement("PeriodsToDate");
            ptdf.Parameters[0].Value = ptdLevelMbr;
            ptdf.Parameters[1].Value = pp;
            etd.Parameters[0].Value = ptdf;
            etd.Parameters[1].Value = offsetVal;
            epw.Parameters[1].Value = etd;

            eoppf.Parameters[2].Value = epw;

            return eoppf;
        }
        private static IElement Translate_DiffParallelFunction(DiffParallelFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            // Parameter 0 must be an ILevel, since its ParentDimension is dereferenced below.
            ILevel pLevel = function.Parameters[0].Value.AsIAssignable as ILevel;
            IElement pLevelMbr = NonSlicerTranslator.Translate(pLevel, dimensionContext, scope, null, tInfo);
            IElement curPos = TranslationHelper.CreateMember(((Dimension)pLevel.ParentDimension).Name + ".CurrentMember");
            IElement curOrd = MDXElementFactory.CreateElement("LevelMember");
            curOrd.Parameters[0].Value = curPos;
            IElement o1 = MDXElementFactory.CreateElement("Ordinal");
            o1.Parameters[0].Value = curOrd;
            // The guard Ordinal(current member's level) >= Ordinal(pLevel) yields NULL when the
            // cell is above the comparison level, where ParallelPeriod at that level has no
            // meaning.
            IElement ge = MDXElementFactory.CreateElement("GreaterThanEqual");
            ge.Parameters[0].Value = o1;
            o1 = MDXElementFactory.CreateElement("Ordinal");
            o1.Parameters[0].Value = pLevelMbr;
            ge.Parameters[1].Value = o1;

            IElement sub = MDXElementFactory.CreateElement("Subtraction");
            Tuple param0tuple = null;
            IElement r = null;
            if (function.Parameters[2].IsAssigned)
            {
                r = MeasuredValueTranslator.Translate(function.Parameters[2].Value.AsIAssignable as MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
                // The clone keeps the measured-value tuple r unchanged when the current member is
                // appended. r's elements are reused, unaltered, for the second tuple.
                param0tuple = r.ShallowClone() as Tuple;
            }
            else
            {
                param0tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            }

            // The first operand is (measured-value members…, CurrentMember). The second is
            // (ParallelPeriod(level, lag, CurrentMember), measured-value members…), so each side
            // names the same coordinates except time.
            param0tuple.Elements.Add(curPos);

            sub.Parameters[0].Value = param0tuple;
            // DRY - This is the same code as below.
            Tuple param1tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            IElement param1tupleElement = MDXElementFactory.CreateElement("ParallelPeriod");
            param1tupleElement.Parameters[0].Value = pLevelMbr;
            // The lag is parameter 1, translated as a numeric expression. It is always read, so
            // parameter 1 must be assigned.
            param1tupleElement.Parameters[1].Value = NumericExpressionTranslator.Translate(function.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            param1tupleElement.Parameters[2].Value = curPos;

            param1tuple.Elements.Add(param1tupleElement);
            if (r != null)
            {
                Tuple param0tupleIterator = r as Tuple;
                for (int iteration = 0; iteration < param0tupleIterator.Elements.Count; iteration++)
                {
                    param1tuple.Elements.Add(param0tupleIterator.Elements[iteration]);
                }
            }
            sub.Parameters[1].Value = param1tuple;

            StaticStringElement eNull = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            eNull.Value = "NULL";


            IElement topLevelIIF = MDXElementFactory.CreateElement("IIFNumeric");
            {
                topLevelIIF.Parameters[0].Value = ge;
                topLevelIIF.Parameters[1].Value = sub;
                topLevelIIF.Parameters[2].Value = eNull;    // This should be NULL.
            }

            return topLevelIIF;
        }
        private static IElement Translate_DiffParallelPFunction(DiffParallelPFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            ILevel pLevel = function.Parameters[0].Value.AsIAssignable as ILevel;
            // This mirrors Translate_DiffParallelFunction, but as a ratio: (current − parallel) /
            // parallel, under the same level guard.
            IElement pLevelMbr = NonSlicerTranslator.Translate(pLevel, dimensionContext, scope, null, tInfo);
            IElement curPos = TranslationHelper.CreateMember(((Dimension)pLevel.ParentDimension).Name + ".CurrentMember");
            IElement curOrd = MDXElementFactory.CreateElement("LevelMember");
            curOrd.Parameters[0].Value = curPos;
            IElement o1 = MDXElementFactory.CreateElement("Ordinal");
            o1.Parameters[0].Value = curOrd;
            IElement ge = MDXElementFactory.CreateElement("GreaterThanEqual");
            ge.Parameters[0].Value = o1;
            o1 = MDXElementFactory.CreateElement("Ordinal");
            o1.Parameters[0].Value = pLevelMbr;
            ge.Parameters[1].Value = o1;

            // The Enclosed form is used because this difference becomes the numerator of a
            // division, so the subtraction must be evaluated before dividing.
            IElement sub = MDXElementFactory.CreateElement("EnclosedSubtraction");
            Tuple param0tuple = null;
            IElement r = null;
            if (function.Parameters[2].IsAssigned)
            {
                r = MeasuredValueTranslator.Translate(function.Parameters[2].Value.AsIAssignable as MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
                param0tuple = r.ShallowClone() as Tuple;
            }
            else
            {
                param0tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            }

            param0tuple.Elements.Add(curPos);

            sub.Parameters[0].Value = param0tuple;
            // DRY - This is the same code as below.
            Tuple param1tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            IElement param1tupleElement = MDXElementFactory.CreateElement("ParallelPeriod");
            param1tupleElement.Parameters[0].Value = pLevelMbr;
            param1tupleElement.Parameters[1].Value = NumericExpressionTranslator.Translate(function.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            param1tupleElement.Parameters[2].Value = curPos;

            param1tuple.Elements.Add(param1tupleElement);
            if (r != null)
            {
                Tuple param0tupleIterator = r as Tuple;
                for (int iteration = 0; iteration < param0tupleIterator.Elements.Count; iteration++)
                {
                    param1tuple.Elements.Add(param0tupleIterator.Elements[iteration]);
                }
            }
            sub.Parameters[1].Value = param1tuple;


            // New For Exception for /0, give null.
            IElement div = MDXElementFactory.CreateElement("Division");
            div.Parameters[0].Value = sub;
            // The same param1tuple instance is the denominator, the zero test and the subtrahend,
            // so all three always refer to the same parallel-period cell.
            div.Parameters[1].Value = param1tuple;

            // A zero parallel value yields NULL instead of a division error. For example, 120 now
            // against 100 before gives 0.2, and against 0 before gives NULL.
            IElement neq0 = MDXElementFactory.CreateElement("NotEqual");
            neq0.Parameters[0].Value = param1tuple;
            StaticNumericElement p1 = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
            p1.Value = 0;
            neq0.Parameters[1].Value = p1;

            IElement topLevelDivSafeIIF = MDXElementFactory.CreateElement("IIFNumeric");
            {
                topLevelDivSafeIIF.Parameters[0].Value = neq0;
                topLevelDivSafeIIF.Parameters[1].Value = div;
                StaticStringElement eNull = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                eNull.Value = "NULL";
                topLevelDivSafeIIF.Parameters[2].Value = eNull;    // This should be NULL.
            }
            // New For Exception for /0.


            IElement topLevelIIF = MDXElementFactory.CreateElement("IIFNumeric");
            {
                topLevelIIF.Parameters[0].Value = ge;
                topLevelIIF.Parameters[1].Value = topLevelDivSafeIIF;

                StaticStringElement eNull = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");

                eNull.Value = "NULL";
                topLevelIIF.Parameters[2].Value = eNull;    // This should be NULL.
            }

            return topLevelIIF;
        }
        private static IElement Translate_DiffPriorFunction(DiffPriorFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            // Parameter 0 must be a Dimension object; any other type leaves dateDim null and the
            // Name access throws.
            Dimension dateDim = function.Parameters[0].Value.AsIAssignable as Dimension;

            IElement curPos = TranslationHelper.CreateMember(dateDim.Name + ".CurrentMember");
            // PrevMember steps one member back on the same level. For example, March minus
            // February, or Q2 minus Q1.
            IElement prevPos = TranslationHelper.CreateMember(dateDim.Name + ".PrevMember");

            Tuple parameter0Tuple = null;

            IElement tupleTranslation;
            if (function.Parameters[2].IsAssigned)
            {
                tupleTranslation = NumericExpressionTranslator.Translate(function.Parameters[2].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
                // The optional parameter 2 must translate to a Tuple; otherwise parameter0Tuple is
                // null and the clone below throws.
                parameter0Tuple = tupleTranslation as Tuple;
            }
            else
            {
                parameter0Tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            }

            IElement sub = MDXElementFactory.CreateElement("Subtraction");
            // Each side is a separate shallow clone, so adding the current member to one tuple
            // never adds it to the other.
            Tuple parameter1Tuple = (Tuple)parameter0Tuple.ShallowClone();
            parameter1Tuple.Elements.Add(curPos);

            Tuple parameter2Tuple = (Tuple)parameter0Tuple.ShallowClone();
            parameter2Tuple.Elements.Add(prevPos);

            sub.Parameters[0].Value = parameter1Tuple;
            sub.Parameters[1].Value = parameter2Tuple;

            return sub;
        }
        private static IElement Translate_DiffPriorPFunction(DiffPriorPFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            Dimension dateDim = function.Parameters[0].Value.AsIAssignable as Dimension;

            IElement curPos = TranslationHelper.CreateMember(dateDim.Name + ".CurrentMember");
            IElement prevPos = TranslationHelper.CreateMember(dateDim.Name + ".PrevMember");

            Tuple tuple = null;
            if (function.Parameters[2].IsAssigned)
            {
                IElement tupleTranslation = NumericExpressionTranslator.Translate(function.Parameters[2].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
                tuple = tupleTranslation as Tuple;
            }
            else
            {
                tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            }


            // The Enclosed form is used because this difference becomes the numerator of a
            // division.
            IElement sub = MDXElementFactory.CreateElement("EnclosedSubtraction");
            Tuple param0tuple = (Tuple)tuple.ShallowClone();
            param0tuple.Elements.Add(curPos);

            Tuple param1tuple = (Tuple)tuple.ShallowClone();
            param1tuple.Elements.Add(prevPos);

            sub.Parameters[0].Value = param0tuple;
            sub.Parameters[1].Value = param1tuple;


            // For /0 cases.
            IElement div = MDXElementFactory.CreateElement("Division");
            div.Parameters[0].Value = sub;
            div.Parameters[1].Value = param1tuple;

            // The result is a percentage, e.g. current 110 against prior 100 gives (10 / 100) *
            // 100 = 10.
            IElement mult = MDXElementFactory.CreateElement("Multiplication");
            mult.Parameters[0].Value = div;
            StaticNumericElement p2 = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
            p2.Value = 100;
            mult.Parameters[1].Value = p2;


            // A zero prior value yields NULL instead of a division error.
            IElement neq0 = MDXElementFactory.CreateElement("NotEqual");
            neq0.Parameters[0].Value = param1tuple;
            StaticNumericElement p1 = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
            p1.Value = 0;
            neq0.Parameters[1].Value = p1;


            IElement topLevelIIF = MDXElementFactory.CreateElement("IIFNumeric");
            topLevelIIF.Parameters[0].Value = neq0;
            topLevelIIF.Parameters[1].Value = mult;
            StaticStringElement eNull = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            eNull.Value = "NULL";
            topLevelIIF.Parameters[2].Value = eNull;    // This should be NULL.

            return topLevelIIF;
        }


        private static IElement Translate_SimpleFunctions(IFunction function, IDimension dimensionContext, string functionElementName, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            IElement simpleFunction = MDXElementFactory.CreateElement(functionElementName);

            // Parameters map by position. Model parameter i goes to MDX parameter i, and an
            // unassigned model parameter leaves the matching MDX slot empty.
            for (int layer = 0; layer < function.Parameters.Count; layer++)
            {
                if (function.Parameters[layer].IsAssigned == true)
                {
                    IElement translation = NumericExpressionTranslator.Translate(function.Parameters[layer].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);

                    simpleFunction.Parameters[layer].Value = translation;
                }
            }

            // The string result is discarded; only the side effect of building the element's text,
            // if any, is relied on here.
            simpleFunction.StringValue();


            return simpleFunction;

        }

        public static IElement Translate(INumericFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            // Dispatch keys on the lower-cased full type name, so a function type only matches if
            // it lives in DATA_NAMESPACE's calculations.functions namespace. Renaming or moving a
            // function class silently falls through to the exception below, and a subclass never
            // matches its base case because the exact runtime type name is compared.
            string functionType = function.GetType().ToString().ToLower();

            switch (functionType)
            {
                case DATA_NAMESPACE + ".calculations.functions.sumfunction":               return NumericFunctionTranslator.Translate_SumFunction(function as SumFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.avgfunction":               return NumericFunctionTranslator.Translate_AvgFunction(function as AvgFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.minfunction":               return NumericFunctionTranslator.Translate_MinFunction(function as MinFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.maxfunction":               return NumericFunctionTranslator.Translate_MaxFunction(function as MaxFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.countfunction":             return NumericFunctionTranslator.Translate_CountFunction(function as CountFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.distinctcountfunction":     return NumericFunctionTranslator.Translate_DistinctCountFunction(function as DistinctCountFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.sumtodatefunction":          return NumericFunctionTranslator.Translate_AggPeriodsToDateFunction(function, dimensionContext, "Sum", scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.avgtodatefunction":          return NumericFunctionTranslator.Translate_AggPeriodsToDateFunction(function, dimensionContext, "Avg", scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.absgrowthpptdfunction":      return NumericFunctionTranslator.Translate_DiffSumTDParallelFunction(function as DiffSumTDParallelFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.absfunction":                return NumericFunctionTranslator.Translate_SimpleFunctions(function, dimensionContext, "Abs", scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.cosfunction":                return NumericFunctionTranslator.Translate_SimpleFunctions(function, dimensionContext, "Cos", scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.sinfunction":                return NumericFunctionTranslator.Translate_SimpleFunctions(function, dimensionContext, "Sin", scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.tanfunction":                return NumericFunctionTranslator.Translate_SimpleFunctions(function, dimensionContext, "Tan", scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.diffparallelfunction":       return NumericFunctionTranslator.Translate_DiffParallelFunction(function as DiffParallelFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.diffparallelpfunction":      return NumericFunctionTranslator.Translate_DiffParallelPFunction(function as DiffParallelPFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.diffpriorfunction":          return NumericFunctionTranslator.Translate_DiffPriorFunction(function as DiffPriorFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.diffpriorpfunction":         return NumericFunctionTranslator.Translate_DiffPriorPFunction(function as DiffPriorPFunction, dimensionContext, scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.rollingperiodsumfunction":   return NumericFunctionTranslator.Translate_RollingPeriodAggFunction(function, dimensionContext, "Sum", scope, dimensionalScope, tInfo);
                case DATA_NAMESPACE + ".calculations.functions.rollingperiodavgfunction":   return NumericFunctionTranslator.Translate_RollingPeriodAggFunction(function, dimensionContext, "Avg", scope, dimensionalScope, tInfo);
            }

            // Reached for any INumericFunction whose exact type name is not listed above,
            // including subclasses of listed types.
            throw new InvalidOperationException("NumericFunctionTranslator.Translate(): Unknown or unimplemented type (" + functionType + ").");
        }
    }
}
