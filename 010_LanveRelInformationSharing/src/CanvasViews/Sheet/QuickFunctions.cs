/*
 * Builds and drives the quick-functions context menu for a sheet. It sorts a data source's
 * dimensions into time and regular lists, then shows, hides and fills the menu's items and combos
 * to match, and turns a clicked command into one calculated member per selected measure. All of
 * this lives in static fields, so a display pass through PrepareQuickFunctionsMenuForDisplay must
 * run before QuickFunctionMenuItemExecuted, which reads the popup, state, dimension lists and
 * period counts that the pass set up. A combo click only records a choice (a time dimension, a
 * period count or an aggregation dimension). A later function click uses those choices, hands the
 * results to the state's NewlyGeneratedFunctionCallback and sets the period counts back to 1.
 */
using System;
using System.Collections.Generic;

using LanveRel.GridServices;
using LanveRel.InformationSourceManager.Cache;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Static, so every caller shares one popup and one state, and each display pass replaces what
    /// the previous pass set.
    /// </summary>
    internal static class QuickFunctions
    {
        /// <summary>
        /// The popup prepared most recently; the execution handler and the aggregation and reset
        /// helpers all read it, so a display pass must set it before any menu click is handled.
        /// </summary>
        public static PrismContextMenuItem quickFunctionsPopup = null;
        /// <summary>
        /// State from the latest display pass; it carries the query, the measures and the current
        /// time dimension that the execution handler uses.
        /// </summary>
        public static QuickFunctionsState quickFunctionsState = null;

        /// <summary>
        /// Selected position in regularDimensions for each aggregation combo; -1 means nothing
        /// chosen yet, and every display pass sets all five back to -1.
        /// </summary>
        private static int indexOfSumOverDimension = -1;
        private static int indexOfAvgOverDimension = -1;
        private static int indexOfMinOverDimension = -1;
        private static int indexOfMaxOverDimension = -1;
        private static int indexOfCountOverDimension = -1;

        /// <summary>
        /// Captions of regularDimensions, index-aligned with that list, used as the entries of the
        /// sum-over combo.
        /// </summary>
        private static string[] regularDimUniqueNames = null;

        /// <summary>
        /// Dimensions sorted on the latest display pass; the order of timeDimensions is the order
        /// of every time combo, so a combo index maps straight to an entry here.
        /// </summary>
        private static List<IDimension> regularDimensions = null;
        private static List<IDimension> timeDimensions = null;

        /// <summary>
        /// Period counts chosen in the period combos, always one more than the combo's selected
        /// index; 1 matches index 0.
        /// </summary>
        private static int growthNumberOfPeriods = 1;
        private static int diffNumberOfPeriods = 1;
        private static int percDiffNumberOfPeriods = 1;
        private static int sumRPNumberOfPeriods = 1;
        private static int avgRPNumberOfPeriods = 1;
        private static int atPeriodNumberOfPeriods = 1;
        private static int growthRateNumberOfPeriods = 1;

        /// <summary>
        /// Builds the set query for the report and takes its data source's dimensions; returns null
        /// when the menu has no "QuickFunctions" child, otherwise the state returned by the main
        /// overload.
        /// </summary>
        public static QuickFunctionsState PrepareQuickFunctionsMenuForDisplay(PrismContextMenuItem menu, IMember[] measures, Report report, QuickFunctionsState currentQuickFunctionsState)
        {
            Query query = report.GenerateSetQuery();
            var dataSource = query.DataSource;
            DimensionReadOnlyCollection queryDimensions = dataSource.Dimensions;            

            PrismContextMenuItem quickFunctionsPopup = menu.Items["QuickFunctions"];

            if (quickFunctionsPopup != null)
                return PrepareQuickFunctionsMenuForDisplay(quickFunctionsPopup, measures, queryDimensions, currentQuickFunctionsState, query);
            else
                return null;
        }

        /// <summary>
        /// Builds a fresh global popup for one measure and prepares it with no query and no earlier
        /// state, so dimensions are sorted by type alone and every time dimension qualifies.
        /// </summary>
        public static QuickFunctionsState PrepareQuickFunctionsMenuForDisplay(IMember measure)
        {
            PrismContextMenuItem popup = new PrismContextMenuItem("Quick Functions", "QuickFunctionsGlobal");
            popup.GetFromToolbarsManager = true;
            popup.RefreshFromCommand = true;

            return PrepareQuickFunctionsMenuForDisplay(popup, new IMember[] { measure }, measure.DataSource.Dimensions, null, null);
        }

        /// <summary>
        /// Main display pass: records the popup, state, query and measures in the static fields,
        /// splits the dimensions into time and regular lists, then sets the visibility and combo
        /// contents of the time items.
        /// </summary>
        public static QuickFunctionsState PrepareQuickFunctionsMenuForDisplay(PrismContextMenuItem qMenu, IMember[] measures, DimensionReadOnlyCollection dimensions, QuickFunctionsState currentQuickFunctionsState, Query query)
        {
            // When no state is passed in, a new one is created and also stored in the static
            // field.
            if (currentQuickFunctionsState == null)
            {
                currentQuickFunctionsState = quickFunctionsState = new QuickFunctionsState();
            }

            quickFunctionsPopup = qMenu;
            quickFunctionsPopup.SupportUI = true;

            quickFunctionsState = currentQuickFunctionsState;

            // A null query leaves any Query already held by a reused state in place.
            if (query != null)
            {
                quickFunctionsState.Query = query;
            }

            quickFunctionsState.CurrentMeasures = measures;
            quickFunctionsPopup.Enabled = true;
            
            // The callback is attached only once, so showing the same popup again does not
            // register the handler a second time.
            if (!quickFunctionsPopup.HasExecutionCallback)
            {
                quickFunctionsPopup.ExecutionCallback = new EventHandler(QuickFunctionMenuItemExecuted);
                quickFunctionsPopup.AutoCollapsOnClick = false;
                quickFunctionsPopup.SupportUI = true;
            }
             
            // Keyed by BaseColumn: among qualifying time dimensions that share a base column, only
            // the first one found becomes a time dimension.
            Dictionary<string, string> dimensionCalendars = new Dictionary<string, string>();

            IDimension dimension = null;

            regularDimensions = new List<IDimension>();
            timeDimensions = new List<IDimension>();
            int indexOfTime = -1;
            // All period counts are reset here, matching the period combos, which start at index 0
            // on every display.
            growthNumberOfPeriods = diffNumberOfPeriods = percDiffNumberOfPeriods = sumRPNumberOfPeriods = avgRPNumberOfPeriods = atPeriodNumberOfPeriods = growthRateNumberOfPeriods = 1;

            // All aggregation choices are cleared, so the sum-over combo is filled afresh the next
            // time SetAggregationQuickFunctionsState runs.
            indexOfCountOverDimension = indexOfMinOverDimension = indexOfMaxOverDimension = indexOfAvgOverDimension = indexOfSumOverDimension = -1;

            for (int i = 0; i < dimensions.Count; i++)
            {
                // With a query, a time dimension qualifies only if the query contains it, it is an
                // ITimeDimension, and it has date-time members or sits on an OLAP connection. A
                // dimension that fails these tests, or repeats a base column, falls through and,
                // being of time type, joins neither list.
                if (query != null)
                {
                    dimension = dimensions[i];
                    if (dimension.DimensionType == DimensionTypes.Time && query.Dimensions.Contains(dimension) && dimension is ITimeDimension)
                    {
                        if ((dimension as ITimeDimension).HasDateTimeMembers || dimension.ParentDataSource.ParentConnection.IsOlap)
                        {
                            if (!dimensionCalendars.ContainsKey(dimension.BaseColumn))
                            {
                                dimensionCalendars.Add(dimension.BaseColumn, dimension.BaseColumn);
                                timeDimensions.Add(dimension);

                                if (indexOfTime == -1)
                                {
                                    indexOfTime = i;
                                }
                                
                                // Skips the regular-dimension test for a dimension already taken
                                // as time.
                                continue;
                            }
                        }
                    }
                    
                    if (dimensions[i].DimensionType == DimensionTypes.Standard || dimensions[i].DimensionType == DimensionTypes.Scenario)
                    {
                        regularDimensions.Add(dimensions[i]);
                    }
                }
                else
                {
                    // Without a query every time dimension is taken, with no base-column check.
                    if (dimensions[i].DimensionType == DimensionTypes.Time)
                    {
                        timeDimensions.Add(dimensions[i]);
                        if (indexOfTime == -1)
                        {
                            indexOfTime = i;
                        }
                    }
                    else if (dimensions[i].DimensionType == DimensionTypes.Standard || dimensions[i].DimensionType == DimensionTypes.Scenario)
                    {
                        regularDimensions.Add(dimensions[i]);

                    }
                }
            }

            // Rebuilds regularDimensions together with the caption array used by the aggregation
            // combos.
            RefreshRegularDimensions(regularDimensions);

            // The menu is usable only when at least one time dimension qualifies. Otherwise the
            // popup's items are hidden and the popup is disabled, so a later display still finds
            // the items on the popup.
            if (timeDimensions.Count > 0)
            {
                SetTimeQuickFunctionsState(quickFunctionsPopup, true);
            }
            else
            {
                SetTimeQuickFunctionsState(quickFunctionsPopup, false);

                ResetMenuStates(false);
                quickFunctionsPopup.Enabled = false;
            }

            return quickFunctionsState;
        }

        /// <summary>
        /// Resets the five aggregation items, then fills the sum-over item. Each item is hidden
        /// along with its children. When regular dimensions exist, the method looks up cached sets
        /// for the chosen dimension and either adds one menu item per set or shows the placeholder
        /// item when there are none.
        /// </summary>
        private static void SetAggregationQuickFunctionsState(PrismContextMenuItem quickFunctionsPopup, bool state)
        {
            PrismContextMenuItem item = quickFunctionsPopup.Items["SumOver"];
            if (item != null)
            {
                // RestartChildrenState shows the children only when regular dimensions exist, but
                // the next line hides and disables the item itself either way.
                RestartChildrenState(item, regularDimensions.Count > 0);
                item.Visible = item.Enabled = false;
                item.Refresh();
            }

            item = quickFunctionsPopup.Items["AverageOver"];
            if (item != null)
            {
                RestartChildrenState(item, regularDimensions.Count > 0);
                item.Visible = item.Enabled = false;
                item.Refresh();
            }

            item = quickFunctionsPopup.Items["MinOver"];
            if (item != null)
            {
                RestartChildrenState(item, regularDimensions.Count > 0);
                item.Visible = item.Enabled = false;
                item.Refresh();
            }

            item = quickFunctionsPopup.Items["MaxOver"];
            if (item != null)
            {
                RestartChildrenState(item, regularDimensions.Count > 0);
                item.Visible = item.Enabled = false;
                item.Refresh();
            }

            item = quickFunctionsPopup.Items["CountOver"];
            if (item != null)
            {
                RestartChildrenState(item, regularDimensions.Count > 0);
                item.Visible = item.Enabled = false;
                item.Refresh();
            }
            
            // With no regular dimensions nothing further is shown.
            if (regularDimensions.Count == 0)
            {
                return;
            }

            PrismContextMenuItem sumOver = quickFunctionsPopup.Items["SumOver"];
            PrismContextMenuItem avgOver = quickFunctionsPopup.Items["AverageOver"];
            PrismContextMenuItem minOver = quickFunctionsPopup.Items["MinOver"];
            PrismContextMenuItem maxOver = quickFunctionsPopup.Items["MaxOver"];
            PrismContextMenuItem countOver = quickFunctionsPopup.Items["CountOver"];

            PrismComboItem comboSumOver = sumOver.Items["SumOverDimensionsCombo"] as PrismComboItem;
            PrismComboItem comboAvgOver = sumOver.Items["AvgOverDimensionsCombo"] as PrismComboItem;
            PrismComboItem comboMinOver = sumOver.Items["MinOverDimensionsCombo"] as PrismComboItem;
            PrismComboItem comboMaxOver = sumOver.Items["MaxOverDimensionsCombo"] as PrismComboItem;
            PrismComboItem comboCountOver = sumOver.Items["CountOverDimensionsCombo"] as PrismComboItem;

            PrismContextMenuItem comboItem = null;

            bool visible = false;

            // When no dimension is chosen yet, dimension 0 is picked and the combo gets a copy of
            // the captions. This path also sets visible, so it shows the placeholder below and
            // returns before listing any sets.
            if (indexOfSumOverDimension == -1 && regularDimensions.Count > 0)
            {
                indexOfSumOverDimension = 0;

                visible = true;

                comboSumOver.ComboItems = regularDimUniqueNames.Clone() as string[];
                comboSumOver.SelectedComboItem = indexOfSumOverDimension;
            }

            comboSumOver.AutoCollapsOnClick = false;

            if (indexOfSumOverDimension == -1)
                return;

            MetadataCache cache = MetadataCache.Instance;
            // Sets are looked up in the metadata cache by the chosen dimension's unique name and
            // the query data source's Tag, so quickFunctionsState.Query must be set when this
            // runs.
            CachedObjects objects = cache.GetWrappedObjectsByDimensionality(typeof(Set).ToString(), regularDimensions[indexOfSumOverDimension].UniqueName, quickFunctionsState.Query.DataSource.Tag);

            // Finding no cached sets also sets visible, which selects the placeholder path.
            if (objects.Count == 0)
            {
                visible = true;
            }

            comboItem = sumOver.Items["SumOverNoSetsAvailable"];
            // The placeholder is shown disabled as the first item of its group, and the method
            // stops there.
            if (visible)
            {
                comboItem.Visible = true;
                comboItem.Enabled = false;
                comboItem.SupportUI = true;
                comboItem.IsFirstInGroup = true;
                comboItem.AutoCollapsOnClick = false;
                comboItem.Refresh();
                return;
            }
            else
            {
                comboItem.Visible = false;
                comboItem.Enabled = false;
                comboItem.SupportUI = false;
                comboItem.AutoCollapsOnClick = false;
                comboItem.Refresh();
            }

            // Each cached set becomes an item keyed by the set's key and wired to the same
            // handler, so a click on it takes the function branch of
            // QuickFunctionMenuItemExecuted. The first one starts a group, and all are added after
            // sumOver's existing children.
            for (int i = 0; i < objects.Count; i++)
            {
                comboItem = new PrismContextMenuItem(objects[i].Caption, objects[i].Key, new EventHandler(QuickFunctionMenuItemExecuted));
                comboItem.Enabled = true;
                comboItem.Visible = true;
                comboItem.SupportUI = true;
                comboItem.Refresh();
                if (i == 0)
                {
                    comboItem.IsFirstInGroup = true;
                }

                comboItem.Refresh();
                sumOver.Items.Add(comboItem);
            }

            sumOver.Refresh();
        }

        /// <summary>
        /// Handles every click on the popup and its children. A combo that has a selection and at
        /// least one entry only records the choice; any other item counts as a function command,
        /// and its key decides which calculated member to build for each current measure.
        /// </summary>
        public static void QuickFunctionMenuItemExecuted(Object sender, EventArgs e)
        {
            PrismContextMenuItem item = sender as PrismContextMenuItem;

            // The key is cast to string, so every item that reaches this handler needs a string
            // key.
            string key = (string)item.Key;


            // A combo with no selection (-1) or no entries fails this test and is handled by the
            // function branch below.
            if (item is PrismComboItem && (item as PrismComboItem).SelectedComboItem > -1 && (item as PrismComboItem).ComboItems != null && (item as PrismComboItem).ComboItems.Length > 0)
            {
                string[] dimUniqueNames = new string[quickFunctionsState.Query.DataSource.Dimensions.Count];
                for (int i = 0; i < quickFunctionsState.Query.DataSource.Dimensions.Count; i++)
                {
                    dimUniqueNames[i] = quickFunctionsState.Query.DataSource.Dimensions[i].UniqueName;
                }

                if (key == "TimeDimensionsCombo")
                {
                    // Time combos list timeDimensions in order, so the selected index maps
                    // straight to a dimension; index 1 picks the second qualifying time dimension.
                    quickFunctionsState.CurrentDimension = timeDimensions[(item as PrismComboItem).SelectedComboItem];
                    return;
                }
                else if (key == "GrowthNumberOfPeriods")
                {
                    // Period combos list "1" to "100" starting at index 0, so the count is the
                    // index plus one; choosing index 4 ("5") sets 5 periods.
                    growthNumberOfPeriods = (item as PrismComboItem).SelectedComboItem + 1;
                    return;
                }
                else if (key == "GrowthRateNumberOfPeriods")
                {
                    growthRateNumberOfPeriods = (item as PrismComboItem).SelectedComboItem + 1;
                    return;
                }
                else if (key == "DiffNumberOfPeriods")
                {
                    diffNumberOfPeriods = (item as PrismComboItem).SelectedComboItem + 1;
                    return;
                }
                else if (key == "PercDiffNumberOfPeriods")
                {
                    percDiffNumberOfPeriods = (item as PrismComboItem).SelectedComboItem + 1;
                    return;
                }
                else if (key == "RollingSumNumberOfPeriods")
                {
                    sumRPNumberOfPeriods = (item as PrismComboItem).SelectedComboItem + 1;
                    return;
                }
                else if (key == "RollingAvgNumberOfPeriods")
                {
                    avgRPNumberOfPeriods = (item as PrismComboItem).SelectedComboItem + 1;
                    return;
                }
                else if (key == "AtPeriodNumberOfPeriods")
                {
                    atPeriodNumberOfPeriods = (item as PrismComboItem).SelectedComboItem + 1;
                    return;
                }
                else if (key == "SumOverDimensionsCombo")
                {
                    // Only the sum-over choice refreshes the aggregation items; the other
                    // aggregation combos below just record their index.
                    indexOfSumOverDimension = (item as PrismComboItem).SelectedComboItem;
                    SetAggregationQuickFunctionsState(quickFunctionsPopup, true);
                    return;
                }
                else if (key == "AvgOverDimensionsCombo")
                {
                    indexOfAvgOverDimension = (item as PrismComboItem).SelectedComboItem;
                    return;
                }
                else if (key == "MinOverDimensionsCombo")
                {
                    indexOfMinOverDimension = (item as PrismComboItem).SelectedComboItem;
                    return;
                }
                else if (key == "MaxOverDimensionsCombo")
                {
                    indexOfMaxOverDimension = (item as PrismComboItem).SelectedComboItem;
                    return;
                }
                else if (key == "CountOverDimensionsCombo")
                {
                    indexOfCountOverDimension = (item as PrismComboItem).SelectedComboItem;
                    return;
                }
            }
            else
            {
                string key_ = string.Empty; CalculatedMember cf = null;
                // CurrentDimension is the first time dimension unless a time combo has since
                // chosen another.
                IDimension dim = quickFunctionsState.CurrentDimension;
                IMember[] meass = quickFunctionsState.CurrentMeasures;
                // One slot per measure, filled in measure order; a slot stays null when nothing
                // matches the key.
                CalculatedMember[] cms = new CalculatedMember[meass.Length];
                QuickFormulaInfo qf = null;

                key_ = (string)item.Key;

                ILevel year = null;
                ILevel quarter = null;
                ILevel month = null;
                ILevel day = null;
                ILevel hour = null;
                ILevel min = null;
                ILevel sec = null;

                // Picks the level of each time type from the current dimension. If several levels
                // share a type, the last one wins. A type the dimension lacks leaves its variable
                // null, and that null is passed as is to the parallel-period builders.
                for (int j = 0; j < dim.Levels.Count; j++)
                {
                    if (dim.Levels[j].LevelType == LevelTypes.Time_Years)
                    {
                        year = dim.Levels[j];
                    }
                    if (dim.Levels[j].LevelType == LevelTypes.Time_Quarters)
                    {
                        quarter = dim.Levels[j];
                    }
                    if (dim.Levels[j].LevelType == LevelTypes.Time_Months)
                    {
                        month = dim.Levels[j];
                    }
                    if (dim.Levels[j].LevelType == LevelTypes.Time_Days)
                    {
                        day = dim.Levels[j];
                    }
                    if (dim.Levels[j].LevelType == LevelTypes.Time_Hours)
                    {
                        hour = dim.Levels[j];
                    }
                    if (dim.Levels[j].LevelType == LevelTypes.Time_Minutes)
                    {
                        min = dim.Levels[j];
                    }
                    if (dim.Levels[j].LevelType == LevelTypes.Time_Seconds)
                    {
                        sec = dim.Levels[j];
                    }
                }

                // The same key and dimension are applied to each current measure in turn.
                for (int j = 0; j < meass.Length; j++)
                {
                    cf = null;

                    // Three separate chains test the key: the growth family, the difference family
                    // and the rolling family. A key belongs to at most one of them, so cf is set
                    // at most once. Each family passes its own period count; "GrowthParallelQ",
                    // for example, passes the quarter level and growthNumberOfPeriods.
                    if (key_ == "GrowthPrevPeriod")
                    {
                        cf = CalculatedMember.GrowthFromPreviousPeriod(dim as ITimeDimension, growthNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "GrowthParallelY")
                    {
                        cf = CalculatedMember.GrowthFromParallelPeriod(year, growthNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "GrowthParallelQ")
                    {
                        cf = CalculatedMember.GrowthFromParallelPeriod(quarter, growthNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "GrowthParallelM")
                    {
                        cf = CalculatedMember.GrowthFromParallelPeriod(month, growthNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "GrowthParallelD")
                    {
                        cf = CalculatedMember.GrowthFromParallelPeriod(day, growthNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "GrowthParallelH")
                    {
                        cf = CalculatedMember.GrowthFromParallelPeriod(hour, growthNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "GrowthParallelMNT")
                    {
                        cf = CalculatedMember.GrowthFromParallelPeriod(min, growthNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "GrowthParallelS")
                    {
                        cf = CalculatedMember.GrowthFromParallelPeriod(sec, growthNumberOfPeriods, meass[j]);
                    }

                    if (key_ == "DiffPrior")
                    {
                        cf = CalculatedMember.DifferenceFromPreviousPeriod(dim as ITimeDimension, diffNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "DiffParallelY")
                    {
                        cf = CalculatedMember.DifferenceFromParallelPeriod(year, diffNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "DiffParallelQ")
                    {
                        cf = CalculatedMember.DifferenceFromParallelPeriod(quarter, diffNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "DiffParallelM")
                    {
                        cf = CalculatedMember.DifferenceFromParallelPeriod(month, diffNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "DiffParallelD")
                    {
                        cf = CalculatedMember.DifferenceFromParallelPeriod(day, diffNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "DiffParallelH")
                    {
                        cf = CalculatedMember.DifferenceFromParallelPeriod(hour, diffNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "DiffParallelMNT")
                    {
                        cf = CalculatedMember.DifferenceFromParallelPeriod(min, diffNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "DiffParallelS")
                    {
                        cf = CalculatedMember.DifferenceFromParallelPeriod(sec, diffNumberOfPeriods, meass[j]);
                    }

                    if (key_ == "SumRP")
                    {
                        cf = CalculatedMember.RollingPeriodSum(dim as ITimeDimension, sumRPNumberOfPeriods, meass[j]);
                    }
                    else if (key_ == "AvgRP")
                    {
                        cf = CalculatedMember.RollingPeriodAvg(dim as ITimeDimension, avgRPNumberOfPeriods, meass[j]);
                    }

                    // Keys outside these families go to the generic quick-function lookup, which
                    // builds the member from the whole dimension and the measure; an unknown key
                    // leaves cf null.
                    if (cf == null)
                    {
                        qf = CalculatedMember.GetQuickFunction(key_);
                        if (qf != null)
                        {
                            cf = qf.GetCalculatedMember(dim, meass[j]);
                        }
                    }

                    cms[j] = cf;
                }

                // Results are passed on only when the first measure produced a member, and the
                // callback receives measures and members as parallel arrays. The period counts are
                // reset after this whether or not the callback ran.
                if (cms.Length > 0 && cms[0] != null)
                {
                    quickFunctionsState.NewlyGeneratedFunctionCallback(meass, cms);
                }

                        // REset the combos to 1
                        growthNumberOfPeriods = 1;
                        diffNumberOfPeriods = 1;
                        percDiffNumberOfPeriods = 1;
                        sumRPNumberOfPeriods = 1;
                        avgRPNumberOfPeriods = 1;
                        atPeriodNumberOfPeriods = 1;
                        growthRateNumberOfPeriods = 1;
                    }
        }

        
        /// <summary>
        /// Rebuilds regularDimensions from the passed list, keeping only standard and scenario
        /// dimensions and storing their captions in regularDimUniqueNames. The caption array is
        /// sized from the list before the list is replaced. The display pass passes that same list,
        /// already filtered to these types, so the loop index fits both; three regular dimensions
        /// give a three-entry array and a new three-entry list.
        /// </summary>
        private static void RefreshRegularDimensions(List<IDimension> dimensionReadOnlyCollection)
        {
            regularDimUniqueNames = new string[regularDimensions.Count];
            
            regularDimensions = new List<IDimension>(regularDimUniqueNames.Length);

            for (int i = 0; i < dimensionReadOnlyCollection.Count; i++)
            {
                if (dimensionReadOnlyCollection[i].DimensionType == DimensionTypes.Standard || dimensionReadOnlyCollection[i].DimensionType == DimensionTypes.Scenario)
                {
                    regularDimUniqueNames[i] = dimensionReadOnlyCollection[i].Caption;
                    regularDimensions.Add(dimensionReadOnlyCollection[i]);
                }
            }
        }

        /// <summary>
        /// Recursively sets Visible and Enabled on an item and every descendant: an item whose key
        /// is in menuNames takes that value, and any other item takes state.
        /// </summary>
        private static void ActivateSubItems(PrismContextMenuItem item, Dictionary<string, bool> menuNames, bool state)
        {
            string key = (string)item.Key;

            if (menuNames.ContainsKey(key))
            {
                item.Visible = item.Enabled = menuNames[key];
            }
            else
            {
                item.Visible = item.Enabled = state;
            }

            if (item.Items != null)
            {
                for (int i = 0; i < item.Items.Count; i++)
                {
                    ActivateSubItems(item.Items[i], menuNames, state);
                }
            }
        }

        /// <summary>
        /// Sets up every time item for the dimensions in timeDimensions; when that list is empty it
        /// changes nothing. Each group gets its time combo filled and its children enabled by level
        /// depth. Its period combo goes back to the first entry, which matches the counts the
        /// display pass reset to 1.
        /// </summary>
        private static void SetTimeQuickFunctionsState(PrismContextMenuItem quickFunctionsPopup, bool state)
        {
            PrismContextMenuItem runningSum = null;

            string[] timeDimensionsNames = new string[timeDimensions.Count];
            PrismComboItem combo = null;
            if (timeDimensions.Count > 0)
            {
                // Names are taken in list order, which is the order the time combos show and the
                // handler indexes by.
                for (int i = 0; i < timeDimensions.Count; i++)
                {
                    timeDimensionsNames[i] = timeDimensions[i].Caption;
                }

                // Every display pass starts from the first time dimension, matching the selection
                // 0 that ActivateTimeCombo sets.
                quickFunctionsState.CurrentDimension = timeDimensions[0];

                #region build periods

                // Period combo entries "1" to "100"; QuickFunctionMenuItemExecuted turns the
                // selected index back into a count by adding 1.
                string[] noOfPeriods = new string[100]; // max 100 periods

                int crtPeriod = 0;
                for (int i = 0; i < 100; i++)
                {
                    crtPeriod = i + 1;
                    noOfPeriods[i] = crtPeriod.ToString();
                }
                #endregion

                runningSum = quickFunctionsPopup.Items["RunningSum"];
                if (runningSum != null)
                {

                    // The group separator appears only when there is more than one time dimension,
                    // the same case in which the time combo is shown.
                    runningSum.IsFirstInGroup = timeDimensions.Count > 1;

                    RestartChildrenState(runningSum, state);

                    ActivateTimeCombo(runningSum, timeDimensionsNames);
                    RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                }

                runningSum = quickFunctionsPopup.Items["RunningAverage"];
                if (runningSum != null)
                {
                    RestartChildrenState(runningSum, state);

                    ActivateTimeCombo(runningSum, timeDimensionsNames);
                    RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                }

                runningSum = quickFunctionsPopup.Items["RollingPeriodsSum"];
                if (runningSum != null)
                {
                    RestartChildrenState(runningSum, state);

                    ActivateTimeCombo(runningSum, timeDimensionsNames);
                    RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                    combo = runningSum.Items["RollingSumNumberOfPeriods"] as PrismComboItem;
                    if (combo != null)
                    {
                        combo.SupportUI = true;
                        combo.ComboItems = noOfPeriods;
                        combo.SelectedComboItem = 0;
                        combo.AutoCollapsOnClick = false;
                        combo.Refresh();
                    }
                }

                // RollingPeriodsAverage, Growth, GrowthRate, Contribution and Difference are used
                // without a null check. The popup must therefore contain items with these keys,
                // and Difference must hold a DiffNumberOfPeriods combo.
                runningSum = quickFunctionsPopup.Items["RollingPeriodsAverage"];
                RestartChildrenState(runningSum, state);

                ActivateTimeCombo(runningSum, timeDimensionsNames);
                RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                combo = runningSum.Items["RollingAvgNumberOfPeriods"] as PrismComboItem;
                if (combo != null)
                {
                    combo.SupportUI = true;
                    combo.ComboItems = noOfPeriods;
                    combo.SelectedComboItem = 0;
                    combo.AutoCollapsOnClick = false;
                    combo.Refresh();
                }

                runningSum = quickFunctionsPopup.Items["AtPeriod"];
                if (runningSum != null)
                {
                    // AtPeriod is hidden with its children whatever state is passed; the calls
                    // after this still fill its combos and set enabled flags.
                    RestartChildrenState(runningSum, false);

                    ActivateTimeCombo(runningSum, timeDimensionsNames);
                    RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                    combo = runningSum.Items["AtPeriodNumberOfPeriods"] as PrismComboItem;
                    if (combo != null)
                    {
                        combo.SupportUI = true;
                        combo.ComboItems = noOfPeriods;
                        combo.SelectedComboItem = 0;
                        combo.AutoCollapsOnClick = false;
                        combo.Refresh();
                    }
                }

                runningSum = quickFunctionsPopup.Items["Growth"];
                RestartChildrenState(runningSum, state);

                ActivateTimeCombo(runningSum, timeDimensionsNames);
                RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                combo = runningSum.Items["GrowthNumberOfPeriods"] as PrismComboItem;
                if (combo != null)
                {
                    combo.SupportUI = true;
                    combo.ComboItems = noOfPeriods;
                    combo.AutoCollapsOnClick = false;
                    combo.SelectedComboItem = 0;
                    combo.Refresh();
                }

                runningSum = quickFunctionsPopup.Items["GrowthRate"];
                // GrowthRate is kept hidden on every display.
                runningSum.Visible = false;
                
                runningSum = quickFunctionsPopup.Items["Contribution"];
                runningSum.SupportUI = runningSum.Enabled = runningSum.Visible = state;

                RestartChildrenState(runningSum, state);

                ActivateTimeCombo(runningSum, timeDimensionsNames);
                RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);

                // The contribution dimensions combo gets a single "Empty" entry and, like the
                // sub-items after it, is hidden and disabled.
                PrismContextMenuItem dimensionsCombo = runningSum.Items["ContributionDimensionsCombo"];

                (dimensionsCombo as PrismComboItem).ComboItems = new string[] { "Empty" };
                dimensionsCombo.Enabled = dimensionsCombo.Visible = false;
                dimensionsCombo.SupportUI = true;
                dimensionsCombo.Refresh();

                dimensionsCombo = runningSum.Items["ContributionToParent"];
                dimensionsCombo.SupportUI = true;
                dimensionsCombo.Enabled = dimensionsCombo.Visible = false;
                dimensionsCombo.Refresh();

                dimensionsCombo = runningSum.Items["ContributionTotal"];
                dimensionsCombo.SupportUI = true;
                dimensionsCombo.Enabled = dimensionsCombo.Visible = false;
                dimensionsCombo.Enabled = false;
                dimensionsCombo.Visible = false;

                dimensionsCombo = runningSum.Items["ContributionToParentOld"];
                dimensionsCombo.SupportUI = true;
                dimensionsCombo.Enabled = dimensionsCombo.Visible = false;
                dimensionsCombo.Refresh();

                dimensionsCombo = runningSum.Items["ContributionTotalOld"];
                dimensionsCombo.SupportUI = true;
                dimensionsCombo.Enabled = dimensionsCombo.Visible = false;
                dimensionsCombo.Enabled = false;
                dimensionsCombo.Visible = false;
                dimensionsCombo.Refresh();

                dimensionsCombo = runningSum.Items["LblContributionToOtherDimensions"];
                dimensionsCombo.Visible = false;
                dimensionsCombo.Refresh();

                if (dimensionsCombo != null)
                {
                    dimensionsCombo = null;
                }

                runningSum = quickFunctionsPopup.Items["Difference"];
                runningSum.SupportUI = runningSum.Enabled = runningSum.Visible = state;

                RestartChildrenState(runningSum, state);

                ActivateTimeCombo(runningSum, timeDimensionsNames);
                RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                combo = runningSum.Items["DiffNumberOfPeriods"] as PrismComboItem;
                combo.SupportUI = true;
                combo.ComboItems = noOfPeriods;
                combo.SelectedComboItem = 0;
                combo.AutoCollapsOnClick = false;
                combo.Refresh();

                runningSum = quickFunctionsPopup.Items["CountActivePeriods"];
                if (runningSum != null)
                {
                    runningSum.SupportUI = runningSum.Enabled = runningSum.Visible = state;

                    // Calling RestartChildrenState with false, after the line above, leaves the
                    // item and all its children hidden and disabled whatever state is.
                    RestartChildrenState(runningSum, false);

                    ActivateTimeCombo(runningSum, timeDimensionsNames);
                    RestartTimeChildrenState(runningSum, quickFunctionsState.CurrentDimension);
                    combo = runningSum.Items["CountTimeNumberOfPeriods"] as PrismComboItem;
                    combo.SupportUI = true;
                    combo.ComboItems = noOfPeriods;
                    combo.SelectedComboItem = 0;
                    combo.AutoCollapsOnClick = false;
                    combo.Refresh();
                }
            }
        }

        /// <summary>
        /// Fills a group's time-dimension combo with its own copy of the names and selects index 0.
        /// The combo and its label are shown only when there is more than one time dimension to
        /// choose from. If either the combo or the label is missing, the group is left unchanged.
        /// </summary>
        private static void ActivateTimeCombo(PrismContextMenuItem item, string[] timeDimensionsNames)
        {
            PrismComboItem combo = item.Items["TimeDimensionsCombo"] as PrismComboItem;
            PrismContextMenuItem timeLabel = item.Items["TimeLabel"];

            if (combo == null || timeLabel == null)
                return;

            combo.ComboItems = timeDimensionsNames.Clone() as string[];
            combo.SupportUI = true;
            combo.AutoCollapsOnClick = false;
            combo.Enabled = combo.Visible = timeDimensions.Count > 1;
            timeLabel.Enabled = timeLabel.Visible = combo.Visible;
            combo.SelectedComboItem = 0;
            combo.SupportUI = true;
            combo.Refresh();
        }

        /// <summary>
        /// Walks the item tree depth-first and calls Refresh on the shared popup once for each node
        /// visited.
        /// </summary>
        static void RefreshMenus(PrismContextMenuItem item)
        {

            quickFunctionsPopup.Refresh();

            if (item.Items != null)
            {
                for (int i = 0; i < item.Items.Count; i++)
                {
                    RefreshMenus(item.Items[i]);
                }
            }
        }

        /// <summary>
        /// Applies state to every top-level item of the shared popup and, through
        /// RestartChildrenState, to all their descendants.
        /// </summary>
        private static void ResetMenuStates(bool state)
        {
            for (int i = 0; i < quickFunctionsPopup.Items.Count; i++)
            {
                RestartChildrenState(quickFunctionsPopup.Items[i], state);
            }
        }

        /// <summary>
        /// Enables only the children the dimension is deep enough for: a child whose Tag parses as
        /// an integer is enabled when that number is at most the ordinal of the dimension's last
        /// level. With a last-level ordinal of 2, a child tagged "3" is disabled and one tagged "2"
        /// is enabled; children with other tags keep their state.
        /// </summary>
        private static void RestartTimeChildrenState(PrismContextMenuItem item, IDimension timeDimension)
        {
            int lastLevel = (int)timeDimension.LastLevel.Ordinal;

            PrismContextMenuItem child = null;
            int level = 0;
            if (item.Items != null)
            {
                for (int i = 0; i < item.Items.Count; i++)
                {
                    child = item.Items[i];
                    // ToString is called on each child's Tag before the emptiness test, so every
                    // child of the item needs a non-null Tag.
                    if (!string.IsNullOrEmpty(child.Tag.ToString()))
                    {
                        if (int.TryParse(child.Tag.ToString(), out level))
                        {
                            if (level > lastLevel)
                            {
                                child.Enabled = false;
                            }
                            else
                            {
                                child.Enabled = true;
                            }
                        }
                    }
                }
                
                item.Refresh();
            }
        }

        /// <summary>
        /// Sets SupportUI, Enabled and Visible on the item to state, then does the same for each
        /// descendant. A child keyed "ContributionTotal" is always hidden and disabled, and its own
        /// children are left untouched.
        /// </summary>
        static void RestartChildrenState(PrismContextMenuItem item, bool state)
        {

            item.SupportUI = true;
            item.Enabled = state;
            item.Visible = state;
            item.Refresh();

            if (item.Items != null)
            {
                for (int i = 0; i < item.Items.Count; i++)
                {
                    // The key is compared through ToString, so each child needs a non-null Key.
                    if (item.Items[i].Key.ToString() == "ContributionTotal")
                    {
                        item.Items[i].Visible = false;
                        item.Items[i].Enabled = false;
                        item.Refresh();
                    }
                    else
                    {
                        {
                            item.SupportUI = true;
                            item.Items[i].Visible = state;
                            item.Items[i].Enabled = state;
                            item.Refresh();
                            RestartChildrenState(item.Items[i], state);
                        }
                    }
                }
            }
        }
    }
}
