/*
 * Builds the SQL table for a measured value: a measure member, optionally limited by its own list
 * of slicers, evaluated against the current query scope and axes. CreateMeasuredValueTable sorts
 * the slicers into concealed overriding groups, visible sub-scopes or readjusted groups, merges
 * the axes into those groups and splits the scope by dimension. It then builds a measures table
 * from the normal scope, nests it, applies the sub-scopes and distinct scopes through ApplyAxes,
 * and inner-joins override tables built by CreateTable. CreateMeasuredValueTableOld follows a
 * similar route, but it collects axis columns in a cloned base table first and swaps in override
 * columns itself. Both methods finish by ordering the dimension columns and adding a WHERE
 * condition that compares the measure column with the measures level's null column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public abstract partial class QueryTranslator
    {
        #region MeasureTableCreation

        /// <summary>
        /// Version 2 (With support for measures slicer and axis)
        /// </summary>
        private static SqlTable CreateMeasuredValueTable(Data.MeasuredValue measuredValue,
             ScopeInfoCollection scope, ScopeInfoCollection[] axes, SqlTable baseTable, SqlTable resultTable, ITranslationData tData)
        {
            // Parameter 0 chooses the measure, and the default member of the measures dimension is
            // used when it is unassigned. Parameter 1 is the slicer list; when it is unassigned
            // the collection stays empty and the first loop does nothing.
            IMemberExpression measureMember = tData.MeasuresLevel.ParentDimension.DefaultMember;
            IAssignableEnumerator slicer = new AssignableCollection();

            if (measuredValue.Parameters[0].IsAssigned)
            {
                // This cast throws InvalidCastException if the assigned value is not an
                // IMemberExpression.
                measureMember = (IMemberExpression)measuredValue.Parameters[0].Value.AsIAssignable;
            }
            if (measuredValue.Parameters[1].IsAssigned)
            {
                slicer = measuredValue.Parameters[1].Value.AsReadOnlyDictionary;
            }

            // visibleAxes only feeds axesDimensions. The loop over axes further down walks the
            // full array, hidden axes included.
            var visibleAxes = ScopeInfoCollection.GetVisible(axes).ToArray(); //Filters out the axis which have a visibility set to false
            var axesDimensions = ScopeInfoCollection.GetDimensions(visibleAxes);
            var slicerDimensions = measuredValue.Dimensions;
            var scopesReadjustedForDimSlicer = new List<ScopeInfoCollection>();
            var subScopes = new List<ScopeInfoCollection>();
            // Used as a set keyed by a dimension's BaseColumn; every stored value is null.
            var overridingDimensions = new Dictionary<string, object>();
            
            // Collects the dimensions whose selection replaces the query's own: those of
            // All-member slicers and of the first overriding slicer per dimension. Later checks
            // look dimensions up by UniqueID.
            DimensionReadOnlyCollection overridenAxesOrSlicerDims = new DimensionReadOnlyCollection();
            
            
            // When set by an ancestor slicer, the sub-scopes are applied to table.FromTable
            // instead of the nested table itself.
            bool IncludeLevelsForOverridingSlicers = false;

            // Each entry is turned into an ISlicer; a bare member expression is wrapped by
            // MemberSlicer.CreateFromMember, and the cast throws if the entry is neither kind.
            for (int i = 0; i < slicer.Count; i++)
            {
                IAssignable assignable = slicer[i];
                ISlicer currentSlicer;

                if (assignable is ISlicer)
                {
                    currentSlicer = assignable as ISlicer;
                }
                else
                {
                    currentSlicer = MemberSlicer.CreateFromMember((IMemberExpression)assignable);
                }

                // A descendants slicer whose dimension is not shared adds nothing at all.
                if (currentSlicer is DescendantsSlicer && !currentSlicer.Dimensionality.HasSharedDimension)
                    continue;

                if (currentSlicer is MemberSlicer)
                {
                    MemberSlicer memberSlicer = currentSlicer as MemberSlicer;
                    // Only single-member slicers are inspected here; multi-member ones go straight
                    // to the classification below.
                    if (memberSlicer.Parameters[0].Value.Count == 1)
                    {
                        IAssignable memberColl = ((MemberSlicer)currentSlicer).Parameters[0].Value.AsIAssignable;
                        //In this condition we are dealing with the Ancestor Specific Slicer
                        //This code merely acts as a signal to the process such that the dimension
                        //included will overriden all non-specific selections for that dimension
                        if (memberColl is AncestorFunction)
                            IncludeLevelsForOverridingSlicers = true;

                        // An All member or All function adds no scope group and only marks its
                        // dimension as overridden. A later slicer on the same dimension then fails
                        // the overriding test below and goes to the second branch, unless that
                        // dimension is on a visible axis, in which case it becomes a sub-scope.
                        if(memberColl is AllMember || memberColl is AllFunction)
                        {
                            IDimension dimension = ((((IMemberExpression)memberColl).ParentDimension));
                            overridenAxesOrSlicerDims.Add(currentSlicer.Dimensionality);
                            continue;
                        }
                        

                            //For a Member which isn't already slicing on it's own dimension
                        else if (memberColl is IMemberFunction && MemberExpressionTranslator.GetAsMember((IMemberFunction)memberColl, tData) == null)
                        {                            
                            // A member function that does not resolve to a concrete member is
                            // dropped when its dimension is neither on a visible axis nor present
                            // in the scope.
                            var parentDimension = ((((IMemberExpression)memberColl).ParentDimension));
                            if (!axesDimensions.Contains(parentDimension.UniqueID) && scope.GetByDimension(parentDimension).Count == 0)
                                continue;
                        }
                            
                    }
                }
                
                // The ScopeInfo carries the slicer together with every other scope slicer except
                // those on the slicer's own dimension, so the other filters still hold while the
                // slicer is evaluated.
                ScopeInfo scopeInfo = new ScopeInfo(currentSlicer);
                scopeInfo.Scope.AddRange(
                    scope.GetWithoutDimension(currentSlicer.Dimensionality).GetSlicers());

                ScopeInfoCollection scopeInfoCollection = new ScopeInfoCollection();
                scopeInfoCollection.Add(scopeInfo);

                //An overriding slicer is concealed and marks its dimension as overridden.
                if (IsOverridingSlicer(currentSlicer, tData) && !overridenAxesOrSlicerDims.Contains(currentSlicer.Dimensionality.UniqueID))
                {
                    // The first overriding slicer for a dimension is hidden and records that
                    // dimension. A second overriding slicer on the same dimension therefore falls
                    // through to the branches below.
                    scopeInfoCollection.IsVisible = false;
                    scopesReadjustedForDimSlicer.Add(scopeInfoCollection);
                    overridenAxesOrSlicerDims.Add(currentSlicer.Dimensionality);
                }
                else if (overridenAxesOrSlicerDims.Contains(currentSlicer.Dimensionality.UniqueID) && !axesDimensions.Contains(currentSlicer.Dimensionality.UniqueID))
                {
                    // A slicer on an already overridden dimension that is not on a visible axis
                    // stays visible in the readjusted groups.
                    scopeInfoCollection.IsVisible = true;
                    scopesReadjustedForDimSlicer.Add(scopeInfoCollection);
                }
                else
                {
                    // Every remaining slicer becomes a visible sub-scope, applied after the
                    // measures table is nested. If its dimension is not on a visible axis, a
                    // last-level descendants group for that dimension is added to the readjusted
                    // groups. Its BaseColumn is recorded so that scope entries sharing that column
                    // are split out further down.
                    scopeInfoCollection.IsVisible = true;
                    subScopes.Add(scopeInfoCollection);

                    if (!axesDimensions.Contains(currentSlicer.Dimensionality.UniqueID))
                    {
                        scopesReadjustedForDimSlicer.Add(new ScopeInfoCollection(DescendantsSlicer.Create(currentSlicer.Dimensionality.LastLevel)));
                    }
                    if (!overridingDimensions.ContainsKey(currentSlicer.Dimensionality.BaseColumn))
                    {
                        overridingDimensions.Add(currentSlicer.Dimensionality.BaseColumn, null);
                    }
                }
            }
            // scopesSeparated refers to the same list object as scopesReadjustedForDimSlicer.
            // Groups added to either name during the axis loop show up in both and receive the
            // prefixes inserted for later axes.
            var scopesSeparated = scopesReadjustedForDimSlicer;
            var overridingSlicers = new List<ScopeInfoCollection>();

            for (int i = 0; i < axes.Length; i++)
            {
                ScopeInfoCollection axis = axes[i];
                
                // Empty axes are skipped, but hidden axes are still processed here.
                if (axis.Count == 0)
                    continue;

                for (int j = 0; j < scopesSeparated.Count; j++)
                {
                    // Every group collected so far gets, at its front, descendants slicers for
                    // this axis's dimensions that are not overridden, so each group is broken down
                    // by the axis.
                    scopesSeparated[j].InsertRange(0, axis.GetWithoutDimensions(overridenAxesOrSlicerDims).GetAsDescendantSlicers());
                }

                bool overrideDimExistsOnAxis = false;
                // The scan stops at the first axis entry whose dimension is overridden.
                for (int j = 0; j < axis.Count && !overrideDimExistsOnAxis; j++)
                {
                    ScopeInfo scopeInfo = axis[j];
                    if (overridenAxesOrSlicerDims.Contains(scopeInfo.Slicer.Dimensionality.UniqueID))
                    {
                        overrideDimExistsOnAxis = true;
                    }
                }

                // If the axis touches an overridden dimension, each of its other dimensions gets
                // its own visible last-level descendants group, and the whole axis is queued for
                // an override table. Otherwise the axis goes to the front of the separated groups.
                if (overrideDimExistsOnAxis)
                {
                    for (int j = 0; j < axis.Count; j++)
                    {
                        ScopeInfo scopeInfo = axis[j];
                        if (!overridenAxesOrSlicerDims.Contains(scopeInfo.Slicer.Dimensionality.UniqueID))
                        {
                            scopeInfo = new ScopeInfo(DescendantsSlicer.Create(scopeInfo.Slicer.Dimensionality.LastLevel));
                            ScopeInfoCollection newScopeCollection = new ScopeInfoCollection();
                            newScopeCollection.Add(scopeInfo);
                            newScopeCollection.IsVisible = true;
                            scopesReadjustedForDimSlicer.Add(newScopeCollection);
                        }
                    }
                    overridingSlicers.Add(axis);
                }
                else
                {
                    scopesSeparated.Insert(0, axis);
                }
            }

            ScopeInfoCollection normalScope = new ScopeInfoCollection();
            ScopeInfoCollection overridingScope = new ScopeInfoCollection();

            List<ScopeInfoCollection> distinctScopesSeparated = new List<ScopeInfoCollection>();

            // The scope is partitioned, and the first matching test wins. Entries on overridden
            // dimensions go to overridingScope. Entries on dimensions the measured value slices
            // get their own group, visible only if the dimension is on a visible axis. Entries
            // sharing a BaseColumn with a sub-scope slicer get a group plus a last-level
            // descendants sub-scope. All others filter the measures table directly.
            for (int i = 0; i < scope.Count; i++)
            {
                ScopeInfo scopeInfo = scope[i];
                if (overridenAxesOrSlicerDims.Contains(scopeInfo.Slicer.Dimensionality.UniqueID))
                {
                    overridingScope.Add(scopeInfo);
                }

                else if (slicerDimensions.Contains(scopeInfo.Slicer.Dimensionality.UniqueID))
                {
                    ScopeInfoCollection newScopeCollection = new ScopeInfoCollection();
                    newScopeCollection.Add(scopeInfo);
                    newScopeCollection.IsVisible = axesDimensions.Contains(scopeInfo.Slicer.Dimensionality.UniqueID);
                    distinctScopesSeparated.Add(newScopeCollection);
                }
                else if (overridingDimensions.ContainsKey(scopeInfo.Slicer.Dimensionality.BaseColumn))
                {
                    ScopeInfoCollection newScopeCollection = new ScopeInfoCollection();
                    newScopeCollection.Add(scopeInfo);
                    newScopeCollection.IsVisible = axesDimensions.Contains(scopeInfo.Slicer.Dimensionality.UniqueID);
                    distinctScopesSeparated.Add(newScopeCollection);

                    ScopeInfoCollection newScopeCollectionForSubScope = new ScopeInfoCollection();
                    newScopeCollectionForSubScope.Add(new ScopeInfo(DescendantsSlicer.Create(scopeInfo.Slicer.Dimensionality.LastLevel)));
                    newScopeCollectionForSubScope.IsVisible = true;
                    subScopes.Add(newScopeCollectionForSubScope);
                }
                else
                {
                    normalScope.Add(scopeInfo);
                }
            }


            // CreateMeasuresTable takes a collection, so the single measure is wrapped in a
            // one-element collection.
            Data.Parameterization.AssignableCollection measuresAsACollection = new Data.Parameterization.AssignableCollection();
            measuresAsACollection.Add(measureMember);
            SqlTable table = CreateMeasuresTable(normalScope,
                scopesSeparated.ToArray(), measuresAsACollection, 
                baseTable, false, tData);



            // The measures query is nested, and all later ApplyAxes calls and joins work on the
            // nested table.
            table = SqlTable.NestTable(table);

            if (subScopes.Count > 0)
            {
                List<SqlTable> implicitAxes = new List<SqlTable>();

                if (IncludeLevelsForOverridingSlicers)
                    ApplyAxes(subScopes.ToArray(), baseTable, table.FromTable, table, false, true, out implicitAxes,  tData);
                else
                    ApplyAxes(subScopes.ToArray(), baseTable, table, table, false, true, out implicitAxes,  tData);

                // Each sub-scope whose dimension is on a visible axis gets a grouped derived
                // table, named from "ExpDim", holding that dimension's columns, joined with an
                // inner join. Only the first such join nests the table again; later joins reuse
                // that nesting.
                bool tableWasNested = false;
                for (int i = 0; i < subScopes.Count; i++)
                {
                    var dimensionSlicedOn = subScopes[i][0].Slicer.Dimensionality;
                    if (axesDimensions.Contains(dimensionSlicedOn))
                    {
                        SqlTable table2 = SqlTable.NestTable(SqlTable.NestTable(tData.GetBaseTable()));
                        table2.Name = Helpers.GetColumnKey("ExpDim");
                        Helpers.AddDimensionColumns(dimensionSlicedOn, table2, tData);
                        table2.FillGroupByColumns();
                        if (!tableWasNested)
                        {
                            table = SqlTable.NestTable(table);
                            tableWasNested = true;
                        }
                        table.JoinWith(table2, SqlTableJoinType.Inner, false, tData);
                    }
                }
            }


            //Overriding scopeTable
            if (distinctScopesSeparated.Count > 0)
            {
                List<SqlTable> implicitAxes = new List<SqlTable>();
                ApplyAxes(distinctScopesSeparated.ToArray(), baseTable, table, table, false, true,  out implicitAxes, tData);
            }

            // Override tables are built only when some visible axis dimension exists and there is
            // either overridden scope or an axis that touches an overridden dimension.
            if (axesDimensions.Count > 0 && (overridingScope.Count + overridingSlicers.Count > 0))
            {
                for (int i = 0; i < scope.Count; i++)
                {
                    // All entries on overridden dimensions were added earlier. For every other
                    // dimension, this loop adds only the first scope entry found, because once one
                    // is added GetByDimension no longer returns zero.
                    if (overridingScope.GetByDimension(scope[i].Slicer.Dimensionality).Count == 0)
                    {
                        overridingScope.Add(scope[i]);
                    }
                }

                // When no axis needed an override, a single group of last-level descendants
                // slicers, one per visible axis dimension, stands in for the axes.
                if (overridingSlicers.Count == 0)
                {
                    if (axesDimensions.Count == 0)
                    {
                        overridingSlicers = overridingScope.GetSeparateCollections();
                        overridingScope = new ScopeInfoCollection();                        
                    }
                    else
                    {
                        ScopeInfoCollection tempScopes = new ScopeInfoCollection();
                        for (int i = 0; i < axesDimensions.Count; i++)
                        {
                            tempScopes.Add(new ScopeInfo(DescendantsSlicer.Create(axesDimensions[i].LastLevel)));
                        }
                        overridingSlicers.Add(tempScopes);
                    }

                }

                for (int i = 0; i < overridingSlicers.Count; i++)
                {
                    // Each override table is built from a clone of the base table, the completed
                    // overridingScope and one axis group.
                    SqlTable returnTable = CreateTable(overridingScope,
                                            new ScopeInfoCollection[] { overridingSlicers[i] },
                                            baseTable.Clone(), true, tData);


                    // A new GUID string starts with eight hex digits, so the name gets five random
                    // hex characters and several override tables stay distinct.
                    returnTable.Name = "Ovrride_" +  Guid.NewGuid().ToString().Substring(0,5);



                    //First replace the joins on the aggregation table.
                    table.JoinWith(returnTable, SqlTableJoinType.Inner, false, tData);

                    //For overriding dimensions we don't want it to show up our results table.
                    for (int j = 0; j < returnTable.Columns.Count; j++)
                    {
                        SqlColumn currentColumn = returnTable.Columns[j];

                        // For a dimension that is both overridden and on a visible axis, the
                        // column is taken from the override table. The existing column is removed
                        // from the measures table, and a clone parented to returnTable is added,
                        // keeping the original name as its alias.
                        if (overridenAxesOrSlicerDims.Contains(currentColumn.Level.ParentDimension.UniqueID) && axesDimensions.Contains(currentColumn.Level.ParentDimension.UniqueID))
                        {
                            table.Columns.RemoveDimension(currentColumn.Level.ParentDimension);

                            //We replace the Column, so that it might have the OverridingTable as it's parent
                            SqlColumn replacementColumn = currentColumn.Clone(returnTable);
                            replacementColumn.Alias = currentColumn.Name;
                            table.Columns.Add(replacementColumn);
                        }

                    }
                }
            }

            // Columns are ordered by the visible axis dimensions.
            table.Columns.OrderColumns(axesDimensions);

            // Takes the first measure column and builds a condition comparing it with the null
            // column of the measures level.
            SqlColumn measureColumn = table.Columns.GetMeasureColumns()[0];
            ComparisonExpression strippingExpression = new ComparisonExpression(ComparisonOperator.NotEqualTo,
            measureColumn,
            SqlColumn.GetNullColumn(tData.MeasuresLevel));


            if (table.WhereClause == null)
            {
                table.WhereClause = strippingExpression;
            }
            else
            {
                ((Expression)table.WhereClause).InParentheses = true;
                // The existing WHERE clause is put in parentheses before the AND, so its own
                // operators cannot regroup with the new condition.
                table.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, table.WhereClause, strippingExpression);
            }

            return table;
        }




        #endregion



        /// <summary>
        /// Version 1 (No support for measures slicer and axis)
        /// </summary>
        private static SqlTable CreateMeasuredValueTableOld(Data.MeasuredValue measuredValue,
             ScopeInfoCollection scope, ScopeInfoCollection[] axes, SqlTable baseTable, SqlTable resultTable, ITranslationData tData)
        {
            // The measure defaults to the measures dimension's default member when parameter 0 is
            // unassigned, as in the newer builder.
            IMemberExpression measureMember = null;

            if (measuredValue.Parameters[0].IsAssigned)
            {
                measureMember = (IMemberExpression)measuredValue.Parameters[0].Value.AsIAssignable;
            }
            else
            {
                measureMember = tData.MeasuresLevel.ParentDimension.DefaultMember;
            }

            ISlicer currentSlicer;
            ScopeInfo scopeInfo;

            IAssignableEnumerator slicer = new AssignableCollection();
            if (measuredValue.Parameters[1].IsAssigned)
            {
                slicer = measuredValue.Parameters[1].Value.AsReadOnlyDictionary;
            }

            List<SqlTable> implictAxes;
            //-----------
            var normalScopes = new List<ScopeInfoCollection>();
            var overridingScopes = new List<ScopeInfoCollection>();
            ScopeInfoCollection singleScope = new ScopeInfoCollection();

            DimensionReadOnlyCollection axisDimensions = new DimensionReadOnlyCollection();
                       
            // Starts as the full scope and is narrowed below to the entries that filter the
            // measures table directly.
            ScopeInfoCollection groupedScope = scope;

            //----------
            SqlTable measuresTable;
            SqlTable overridingTable;

            // Collects the dimension columns of every visible axis. Its dimension list later
            // decides which dimension columns the result keeps and in what order.
            SqlTable queueTable = baseTable.Clone();

            ScopeInfoCollection axis;
            ScopeInfo information;

            //Now add all the Dimensions to the query that have are needed
            //for both the slicers and axis members.
            for (int i = 0; i < axes.Length; i++)
            {
                axis = axes[i];
                if (axis != null && axis.Count > 0)
                {
                    // Hidden axes add neither columns nor axis dimensions.
                    if (axis.IsVisible)
                    {
                        for (int j = 0; j < axis.Count; j++)
                        {
                            information = axis[j];

                            //Dimensions on the axis itself
                            Helpers.AddDimensionColumns(information.Slicer.Dimensionality, queueTable, tData);


                            if (!axisDimensions.Contains(information.Slicer.Dimensionality.UniqueID))
                                axisDimensions.Add(information.Slicer.Dimensionality);
                        }
                    }
                }
            }


            //Dimensions for slicers
            for (int i = 0; i < slicer.Count; i++)
            {
                IAssignable allocatedSlicer = slicer[i];
                // In single-table mode, descendants slicers are skipped. Otherwise they are kept
                // only when their dimension has at most one field and is shared. Every other kind
                // of entry always passes both tests.
                if (!tData.IsSingleTable || !(allocatedSlicer is DescendantsSlicer))
                {
                    if (tData.IsSingleTable || !(allocatedSlicer is DescendantsSlicer) || (((DescendantsSlicer)allocatedSlicer).Dimensionality.DimensionFields.Count <= 1 && ((DescendantsSlicer)allocatedSlicer).Dimensionality.HasSharedDimension))
                    {
                        //If this is an all function, convert to the bottom level descendants slicer
                        if (allocatedSlicer is AllFunction || allocatedSlicer is AllMember)
                        {
                            // An All member or All function is replaced by a descendants slicer
                            // over its dimension's last level.
                            allocatedSlicer = DescendantsSlicer.Create(((IMemberExpression)allocatedSlicer).ParentDimension.LastLevel);
                        }

                        //If it is an expression convert it to a member or level slicer.
                        if (allocatedSlicer is IMemberExpression)
                        {
                            allocatedSlicer = MemberSlicer.CreateFromMember((IMemberExpression)allocatedSlicer);
                        }

                        //Add a slicer to the can have it ordered.
                        if (allocatedSlicer is ISlicer)
                        {
                            currentSlicer = allocatedSlicer as ISlicer;

                            // Entries that are not an ISlicer after the conversions are ignored.
                            // Each kept slicer carries every other scope slicer except those on
                            // its own dimension.
                            scopeInfo = new ScopeInfo(currentSlicer);
                            scopeInfo.Scope.AddRange(
                                scope.GetWithoutDimension(currentSlicer.Dimensionality).GetSlicers());

                            singleScope.Add(scopeInfo);


                        }
                    }
                }

            }

            //Now we go through the single scope, and we want to see if any
            //of the values are overriding or brand new
            normalScopes = singleScope.GetSeparateCollections();

            ScopeInfoCollection subScope;

            // An overriding group stays in normalScopes, hidden. Any other group is moved to
            // overridingScopes, to be applied after nesting, and its place is taken by a visible
            // last-level descendants group for the same dimension.
            for (int i = 0; i < normalScopes.Count; i++)
            {
                subScope = normalScopes[i];
                currentSlicer = subScope[0].Slicer;

                //If its overriding then we need to add it to the scope
                //if not then we need to add a replacement for it that include the rest of the scope.
                if (IsOverridingSlicer(currentSlicer, tData))
                {
                    subScope.IsVisible = false; //We Conceal the overriding group.
                }
                else
                {
                    overridingScopes.Add(subScope);
                    subScope = new ScopeInfoCollection();
                    subScope.IsVisible = true;
                    subScope.Add(new ScopeInfo(DescendantsSlicer.Create(currentSlicer.Dimensionality.LastLevel)));
                    // RemoveAt followed by Insert at the same index keeps the count and the loop
                    // index unchanged.
                    normalScopes.RemoveAt(i);
                    normalScopes.Insert(i, subScope);
                }
            }



            //Now we must filter out the original scope with the scope we removed
            //Becuase filtering has occurred we need to make them a grouped scope again.
            if (groupedScope.Count > 0)
            {



                // Dimensions handled by slicers or axes are removed, so only the remaining scope
                // filters the measures table directly.
                for (int i = 0; i < singleScope.Count; i++)
                {
                    groupedScope = groupedScope.GetWithoutDimension(singleScope[i].Slicer.Dimensionality);
                }


                for (int i = 0; i < axisDimensions.Count; i++)
                {
                    groupedScope = groupedScope.GetWithoutDimension(axisDimensions[i]);
                }


            }


            //Now that the cahracteristics  colled have been completed and ronated
            //we can go ahead and create the temporary table containing the measure.
            measuresTable = CreateMeasuresTable(groupedScope,
                normalScopes.ToArray(),
                MemberSlicer.CreateFromMember(measureMember).Parameters[0].Value.AsReadOnlyDictionary,
                queueTable, false, tData);
            measuresTable = SqlTable.NestTable(measuresTable);

            if (overridingScopes.Count > 0)
            {
                // If the nested measures table groups or aggregates, the groups are applied to it;
                // otherwise they go to the table it reads from.
                if (measuresTable.GroupBy.Count > 0 || measuresTable.Columns.ContainsAggregations)
                    ApplyAxes(overridingScopes.ToArray(), baseTable, measuresTable, measuresTable, true, true, out implictAxes, tData);
                else
                    ApplyAxes(overridingScopes.ToArray(), baseTable, measuresTable.FromTable, measuresTable, true, true, out implictAxes, tData);

                measuresTable = SqlTable.NestTable(measuresTable);
            }


            //Since the measures table has various level sizes
            //we need to make sure that all scope put into the 
            //axes are not in the measures table.
            singleScope = new ScopeInfoCollection();
            // Works on a copy of the scope. Entries whose dimension already has a column in the
            // measures table are applied as their own axis, visible only when on an axis, and then
            // removed.
            singleScope.AddRange(scope);




            for (int i = 0; i < singleScope.Count; i++)
            {
                information = singleScope[i];
                if (measuresTable.Columns.FindByDimension(information.Slicer.Dimensionality) != null)
                {
                    ScopeInfoCollection overridingSlicers = new ScopeInfoCollection();
                    overridingSlicers.IsVisible = axisDimensions.Contains(information.Slicer.Dimensionality.UniqueID);
                    overridingSlicers.Add(information);
                    ApplyAxes(new ScopeInfoCollection[] { overridingSlicers }, baseTable, measuresTable, measuresTable, false, true, out implictAxes, tData);
                    singleScope.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the next entry from being skipped. For
                    // example, with [A, B], removing A at i = 0 sets i to -1, and the loop then
                    // reads B at index 0.
                    i--;
                }
            }

            // scope now holds only the entries whose dimension has no column in the measures
            // table.
            scope = singleScope;


            //Now create the over riding tables.
            for (int i = 0; i < axes.Length; i++)
            {
                axis = axes[i];
                if (axis != null && axis.Count > 0)
                {
                    // An override is needed when the narrowed and remaining scopes differ in size,
                    // or when any axis dimension has no column in the measures table.
                    bool dimensionOverride = groupedScope.Count != scope.Count;
                    for (int k = 0; k < axis.Count && !dimensionOverride; k++)
                    {
                        information = axis[k];
                        if (measuresTable.Columns.FindByDimension(information.Slicer.Dimensionality) == null)
                        {

                            dimensionOverride = true;
                        }
                    }

                    if (!dimensionOverride)
                        if (tData.IsSingleTable && measuresTable.FromTable.Columns.ContainsAggregations)
                        {
                            ApplyAxes(new ScopeInfoCollection[] { axis }, baseTable, measuresTable.FromTable, measuresTable, true, true, out implictAxes, tData);
                        }
                        else
                        {
                            ApplyAxes(new ScopeInfoCollection[] { axis }, baseTable, measuresTable, measuresTable, true, true, out implictAxes, tData);
                        }
                    else
                    {

                        // With an override, a separate table for the remaining scope and this axis
                        // is joined with an inner join. The measures table's columns for the axis
                        // dimensions are then replaced with columns that point at the override
                        // table.
                        overridingTable = CreateTable(scope,
                            new ScopeInfoCollection[] { axis },
                            baseTable, true, tData);
                        overridingTable.Name = Helpers.GetQualifiedName(Helpers.GetColumnKey("mvoverride"));

                        //First replace the joins on the aggregation table.
                        measuresTable.JoinWith(overridingTable, SqlTableJoinType.Inner, tData.AddNullComparisonToJoins, tData);
                        var axisDims = axis.Dimensions;

                        //Removes the dimensions which have overriding scope.  This gets them out of the GroupBy
                        measuresTable.Columns.RemoveDimensions(axisDims);
                        for (int j = 0; j < axisDims.Count; j++)
                        {
                            SqlColumn overridingColumn = overridingTable.Columns.FindByDimension(axisDims[j]);

                            // Every axis dimension must have a column in the override table, or
                            // the translation stops here.
                            if (overridingColumn == null)
                                throw new InvalidOperationException("Cannot find dimensionality column in override table.");


                            SqlColumn replacementColumn = new SqlColumn(overridingColumn.Alias, overridingTable, overridingColumn.Level);

                            //We need to change the key, so that it becomes a key within the new parent.
                            replacementColumn.Key = overridingColumn.Key;


                            measuresTable.Columns.Add(replacementColumn);
                        }
                    }


                }
            }

            // The measure column is read before KeepDimensions trims the columns to the dimensions
            // collected in queueTable, then added back and ordered with them.
            SqlColumn measureColumn = measuresTable.Columns.GetMeasureColumns()[0];
            measuresTable.Columns.KeepDimensions(queueTable.Columns.GetDimensions());
            measuresTable.Columns.Add(measureColumn);

            measuresTable.Columns.OrderColumns(queueTable.Columns.GetDimensions());
            ComparisonExpression strippingExpression = new ComparisonExpression(ComparisonOperator.NotEqualTo,
                measureColumn,
                SqlColumn.GetNullColumn(tData.MeasuresLevel));

            // Either branch adds the same condition comparing the measure column with the null
            // column and returns the table; an existing clause is parenthesised before the AND.
            if (measuresTable.WhereClause == null)
            {
                measuresTable.WhereClause = strippingExpression;
                return measuresTable;
            }
            else
            {
                ((Expression)measuresTable.WhereClause).InParentheses = true;
                measuresTable.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, measuresTable.WhereClause, strippingExpression);
                return measuresTable;
            }


        }

    }
}
