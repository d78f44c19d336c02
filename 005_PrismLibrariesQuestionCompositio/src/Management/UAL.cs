/*
 * Builds and caches the catalogue of functions and slicers offered for question composition. Each
 * entry is a ParElementInfo holding a name, a description and the fully qualified name of the
 * class that implements it, plus one or more ParElementParameterConfiguration overloads that list
 * typed parameters and, for some overloads, the providers that cannot run them. AllFunctions is
 * the master table, and NumericFunctions, MemberFunctions and SetFunctions are subsets filled by
 * looking up AllFunctions entries by name. AllSlicers adds selection slicers and the Range entry
 * taken from SetFunctions. Each getter builds its dictionary on the first call that finds it
 * empty, caches it, and does this under one shared lock that is re-entered when one getter calls
 * another.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Management
{
    /// <summary>
    /// Holds only static state and constants, so every caller in the process sees the same cached
    /// dictionaries. It is sealed, and its instances carry no data of their own.
    /// </summary>
    public sealed class UAL
    {
        /// <summary>
        /// Public and empty; no instance member is declared, so creating an instance changes
        /// nothing and gives access to nothing that the static members do not already expose.
        /// </summary>
        public UAL()
        {
        }

        /// <summary>
        /// Subset of AllFunctions made of the aggregation, to-date, rolling-period, contribution,
        /// growth and past-period entries. The first call that finds the cached dictionary empty
        /// builds it by pulling each entry out of AllFunctions by name, so the same ParElementInfo
        /// objects end up in both dictionaries.
        /// </summary>
        public static ParElementInfoDictionary NumericFunctions
        {
            get
            {
                // Every getter here locks the same synclock object. AllFunctions is called from
                // inside this lock and takes synclock again; a C# lock statement is re-entrant on
                // the same thread, so this nested call proceeds instead of blocking itself.
                lock (synclock)
                {
                    // The field starts as an empty dictionary, so Count == 0 marks the
                    // not-yet-built state. If a caller later empties the returned dictionary, the
                    // next get finds Count == 0 again and rebuilds it from AllFunctions.
                    if (numericFunctions.Count == 0)
                    {
                        // Replaces the empty placeholder with a fresh dictionary before filling
                        // it. Because the assignment happens inside the lock, another thread
                        // reaching the Count check waits until this build finishes.
                        numericFunctions = new ParElementInfoDictionary();
                        // Reading AllFunctions here is what triggers the master table to be built
                        // if nothing has asked for it yet, so the first call to NumericFunctions
                        // can also pay for constructing every function entry. Each key must match
                        // the first argument given to a ParElementInfo constructor inside
                        // AllFunctions, such as "Sum".
                        numericFunctions.Add(AllFunctions["Sum"]);
                        numericFunctions.Add(AllFunctions["Avg"]);
                        numericFunctions.Add(AllFunctions["Min"]);
                        numericFunctions.Add(AllFunctions["Max"]);
                        numericFunctions.Add(AllFunctions["Count"]);
                        // The to-date sums: SumTD takes a start member, while SumYTD through
                        // SumMNTD take a time dimension and an optional measured value as function
                        // context. They are all taken from AllFunctions by the same name strings
                        // used there.
                        numericFunctions.Add(AllFunctions["SumTD"]);
                        numericFunctions.Add(AllFunctions["SumYTD"]);
                        numericFunctions.Add(AllFunctions["SumQTD"]);
                        numericFunctions.Add(AllFunctions["SumMTD"]);
                        numericFunctions.Add(AllFunctions["SumDTD"]);
                        numericFunctions.Add(AllFunctions["SumHTD"]);
                        numericFunctions.Add(AllFunctions["SumMNTD"]);
                        // SumRP and, further down, AvgRP are the rolling-period entries. Their
                        // AllFunctions definitions add a Number parameter labelled "Time Period
                        // Count" in some overloads.
                        numericFunctions.Add(AllFunctions["SumRP"]);
                        // The to-date averages mirror the sum entries above, one per time grain,
                        // followed by the rolling-period average AvgRP.
                        numericFunctions.Add(AllFunctions["AvgTD"]);
                        numericFunctions.Add(AllFunctions["AvgYTD"]);
                        numericFunctions.Add(AllFunctions["AvgQTD"]);
                        numericFunctions.Add(AllFunctions["AvgMTD"]);
                        numericFunctions.Add(AllFunctions["AvgDTD"]);
                        numericFunctions.Add(AllFunctions["AvgHTD"]);
                        numericFunctions.Add(AllFunctions["AvgMNTD"]);
                        numericFunctions.Add(AllFunctions["AvgRP"]);
                        // Contribution, Growth and GrowthRate each have a single overload that
                        // takes one Measure, and both "msolap8" and "msolap9" are keyed as
                        // unsupported providers for it.
                        numericFunctions.Add(AllFunctions["Contribution"]);
                        numericFunctions.Add(AllFunctions["Growth"]);
                        numericFunctions.Add(AllFunctions["GrowthRate"]);
                        // Short-form to-date functions (YTDSum through MTDAvg) and the
                        // rolling-period forms RPSum and RPAvg are also single-measure entries.
                        // RPSum and RPAvg add an overload with a Number labelled "Member Count".
                        numericFunctions.Add(AllFunctions["YTDSum"]);
                        numericFunctions.Add(AllFunctions["QTDSum"]);
                        numericFunctions.Add(AllFunctions["MTDSum"]);
                        numericFunctions.Add(AllFunctions["YTDAvg"]);
                        numericFunctions.Add(AllFunctions["QTDAvg"]);
                        numericFunctions.Add(AllFunctions["MTDAvg"]);
                        numericFunctions.Add(AllFunctions["RPSum"]);
                        numericFunctions.Add(AllFunctions["RPAvg"]);
                        // Only the year, quarter, month and week past-period functions are listed
                        // here. PastPeriod and PastDay are defined in AllFunctions but are left
                        // out of this subset, so they are reachable only through AllFunctions.
                        numericFunctions.Add(AllFunctions["PastYear"]);
                        numericFunctions.Add(AllFunctions["PastQuarter"]);
                        numericFunctions.Add(AllFunctions["PastMonth"]);
                        numericFunctions.Add(AllFunctions["PastWeek"]);
                        // Difference-from-past entries, starting with DiffPastPeriod and then one
                        // entry per grain down to week. Each takes a single Measure.
                        numericFunctions.Add(AllFunctions["DiffPastPeriod"]);
                        numericFunctions.Add(AllFunctions["DiffPastYear"]);
                        numericFunctions.Add(AllFunctions["DiffPastQuarter"]);
                        numericFunctions.Add(AllFunctions["DiffPastMonth"]);
                        numericFunctions.Add(AllFunctions["DiffPastWeek"]);
                        // Growth against a past grain exists for year, quarter, month and week
                        // only; no period or day variant is defined in AllFunctions.
                        numericFunctions.Add(AllFunctions["GrowthPastYear"]);
                        numericFunctions.Add(AllFunctions["GrowthPastQuarter"]);
                        numericFunctions.Add(AllFunctions["GrowthPastMonth"]);
                        numericFunctions.Add(AllFunctions["GrowthPastWeek"]);
                    }
                }
                // The reference is read after the lock is released. This is the same dictionary
                // that was built inside the lock, so callers share one instance and see each
                // other's changes to it.
                return numericFunctions;
            }
        }

        /// <summary>
        /// Subset of AllFunctions holding the functions whose entries resolve to members:
        /// navigation (Parent, Current, Relative, Next, Prev), date-grain selectors,
        /// parallel-period shifts and the Latest* selectors. It is built lazily on first use in the
        /// same way as NumericFunctions.
        /// </summary>
        public static ParElementInfoDictionary MemberFunctions
        {
            get
            {
                // Takes the shared synclock; the AllFunctions calls below re-enter it on the same
                // thread.
                lock (synclock)
                {
                    // An empty dictionary means "not built yet"; the initial field value
                    // guarantees that the first call takes this branch.
                    if (memberFunctions.Count == 0)
                    {
                        // A new dictionary replaces the empty placeholder, and the entries below
                        // are added to it before the lock is released.
                        memberFunctions = new ParElementInfoDictionary();
                        // Parent, Current, Relative, ParallelPeriod and Ancestor come first. Now,
                        // All, FirstAncestorSib, FirstMember and Date are defined in AllFunctions
                        // but are not part of this subset.
                        memberFunctions.Add(AllFunctions["Parent"]);
                        memberFunctions.Add(AllFunctions["Current"]);
                        memberFunctions.Add(AllFunctions["Relative"]);
                        memberFunctions.Add(AllFunctions["ParallelPeriod"]);
                        memberFunctions.Add(AllFunctions["Ancestor"]);
                        // The date-grain selectors run from Year down to Minute. In AllFunctions,
                        // Year through Day accept either a dimension or a member expression, while
                        // Hour and Minute accept only a dimension expression.
                        memberFunctions.Add(AllFunctions["Year"]);
                        memberFunctions.Add(AllFunctions["Quarter"]);
                        memberFunctions.Add(AllFunctions["Month"]);
                        memberFunctions.Add(AllFunctions["Day"]);
                        memberFunctions.Add(AllFunctions["Hour"]);
                        memberFunctions.Add(AllFunctions["Minute"]);
                        // Next and Prev, with their aliases NextPeriod and PrevPeriod, follow.
                        // Each pair is registered in AllFunctions with the same implementing class
                        // name, so both names in a pair reach one implementation.
                        memberFunctions.Add(AllFunctions["Next"]);
                        memberFunctions.Add(AllFunctions["Prev"]);
                        memberFunctions.Add(AllFunctions["NextPeriod"]);
                        memberFunctions.Add(AllFunctions["PrevPeriod"]);
                        // The parallel shifts follow, one per grain from year to minute. Each of
                        // them in AllFunctions has four overloads: dimension or member, each with
                        // or without a period count.
                        memberFunctions.Add(AllFunctions["ParallelYear"]);
                        memberFunctions.Add(AllFunctions["ParallelQuarter"]);
                        memberFunctions.Add(AllFunctions["ParallelMonth"]);
                        memberFunctions.Add(AllFunctions["ParallelDay"]);
                        memberFunctions.Add(AllFunctions["ParallelHour"]);
                        memberFunctions.Add(AllFunctions["ParallelMinute"]);
                        // LastMember appears here, but its counterpart FirstMember does not.
                        memberFunctions.Add(AllFunctions["LastMember"]);
                        // The Latest* selectors run from year down to second, and each takes only
                        // a time dimension.
                        memberFunctions.Add(AllFunctions["LatestYear"]);
                        memberFunctions.Add(AllFunctions["LatestQuarter"]);
                        memberFunctions.Add(AllFunctions["LatestMonth"]);
                        memberFunctions.Add(AllFunctions["LatestDay"]);
                        memberFunctions.Add(AllFunctions["LatestHour"]);
                        memberFunctions.Add(AllFunctions["LatestMinute"]);
                        memberFunctions.Add(AllFunctions["LatestSecond"]);
                    }
                }
                // Returns the shared cached instance; later calls skip the build and hand back the
                // same dictionary object.
                return memberFunctions;
            }
        }

        /// <summary>
        /// Subset holding the set-returning functions; at present it contains only Range.
        /// AllSlicers reads this property, so building the slicer list also builds this one and the
        /// master table.
        /// </summary>
        public static ParElementInfoDictionary SetFunctions
        {
            get
            {
                lock (synclock)
                {
                    // As with the other caches, Count == 0 means the subset has not been built
                    // yet.
                    if (setFunctions.Count == 0)
                    {
                        // Creates the dictionary that replaces the empty placeholder; this happens
                        // under synclock, like the other builds.
                        setFunctions = new ParElementInfoDictionary();
                        // Range is defined at the top of AllFunctions with a start/end member
                        // overload and a single-dimension overload. Its implementing class name
                        // points at the slicer namespace rather than the calculation functions
                        // namespace.
                        setFunctions.Add(AllFunctions["Range"]);
                    }
                }
                // The same Range ParElementInfo object returned here is also added to AllSlicers,
                // so both catalogues share that one entry.
                return setFunctions;
            }
        }

        /// <summary>
        /// Master table of every function definition. Each block creates one ParElementInfo,
        /// attaches its parameter overloads, and adds it to allFunctions. The subset properties and
        /// AllSlicers look their entries up here by name, so renaming a function string in this
        /// getter means updating every lookup that uses the old string.
        /// </summary>
        public static ParElementInfoDictionary AllFunctions
        {
            get
            {
                // Shares synclock with the other getters. When called from NumericFunctions,
                // MemberFunctions or SetFunctions, the lock is already held by the same thread and
                // is simply re-entered.
                lock (synclock)
                {
                    // The whole table is built in one pass the first time the dictionary is found
                    // empty. If an exception is thrown after some entries have been added, Count
                    // is no longer zero and later calls return the partly filled dictionary
                    // instead of rebuilding it.
                    if (allFunctions.Count == 0)
                    {
                        // Assigned before any entry is added, so the field points at the
                        // dictionary being filled for the rest of this branch.
                        allFunctions = new ParElementInfoDictionary();

                        #region SetFunctions

                        // The three constructor strings are the name, a description and the fully
                        // qualified name of the implementing class. The class name is a plain
                        // string, so the compiler does not check it; renaming or moving a class
                        // requires editing the matching string here.
                        ParElementInfo info = new ParElementInfo("Range", "Range Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.Functions.RangeSlicer");
                        // An overload receives its owner info at construction, but it is added to
                        // info.ParameterConfigurations only by a separate call. Creating one
                        // without that call leaves it out of the entry's overload list.
                        ParElementParameterConfiguration configuration = new ParElementParameterConfiguration(info);
                        // ParameterInfo receives the owning configuration, a parameter name, a
                        // type object, a description and a label. Here the first overload of Range
                        // takes two member expressions labelled as the start and end of the range.
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        // The start/end member pair becomes the first overload of Range.
                        info.ParameterConfigurations.Add(configuration);

                        // The second Range overload takes a single dimension expression, reusing
                        // the "Start Member" label for that one parameter.
                        configuration = new ParElementParameterConfiguration(info);
                        // The type object is the only thing that sets this overload apart from the
                        // first one by the parameter kind: DimensionExpressionType here,
                        // MemberExpressionType above.
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        info.ParameterConfigurations.Add(configuration);

                        // Range is complete once both overloads are attached. SetFunctions looks
                        // it up by the string "Range", and AllSlicers reaches it through
                        // SetFunctions.
                        allFunctions.Add(info);

                        #endregion

                        #region MemberFunctions

                        #region Public Time Functions

                        #region Parent

                        // Parent resolves through ParentFunction and has two overloads. Both have
                        // one parameter labelled "Member Expression": in the first it is typed as
                        // a member expression, in the second as a dimension expression.
                        info = new ParElementInfo("Parent", "Parent Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParentFunction");

                        // First overload: the parameter is a member expression.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Member Expression"));
                        info.ParameterConfigurations.Add(configuration);

                        // Second overload: the same label, but the parameter type is
                        // DimensionExpressionType, so a dimension can be supplied where a member
                        // is expected.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Member Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        // Parent is now in the table; MemberFunctions takes it by the key
                        // "Parent".
                        allFunctions.Add(info);

                        #endregion

                        #region Curent

                        // Current has one overload, taking a single dimension expression.
                        info = new ParElementInfo("Current", "Current Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.CurrentFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Now

                        // Now has two overloads. The dimension-expression overload lists
                        // unsupported providers, while the level-expression overload lists none.
                        info = new ParElementInfo("Now", "Now Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.NowFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        // The provider keys are lowercased with ToLower() before insertion, so the
                        // stored keys are "msolap8" and "msolap9". The value stored with each key
                        // is null; only the presence of the key carries meaning here.
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        // The level-expression overload keeps the "Dimension Expression" label but
                        // has an empty unsupported-provider list.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        // Now is registered in AllFunctions but is not added to MemberFunctions or
                        // NumericFunctions.
                        allFunctions.Add(info);


                        #endregion

                        #region All
                        // All takes a single dimension expression and, like Now, is reachable only
                        // through AllFunctions.
                        info = new ParElementInfo("All", "All Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AllFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Relative

                        // Relative has two overloads, each taking a member expression and a Number
                        // labelled "Member Count".
                        info = new ParElementInfo("Relative", "Relative Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.RelativeFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Member Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        info.ParameterConfigurations.Add(configuration);

                        // The second overload repeats the first parameter for parameter: member
                        // expression plus Number.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Member Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        info.ParameterConfigurations.Add(configuration);
                        // Relative is one of the keys that MemberFunctions copies from this table.
                        allFunctions.Add(info);

                        #endregion

                        #region ParallelPeriod

                        // ParallelPeriod has overloads with one, two or three parameters. Each
                        // starts from a level expression labelled "Time Level", optionally
                        // followed by a period count and then a member expression labelled "Time
                        // Period".
                        info = new ParElementInfo("ParallelPeriod", "ParallelPeriod Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParallelPeriodFunction");

                        // Full form: level, Number count, and member expression.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Time Level"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        // Drops the trailing member expression and keeps the level and count.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Time Level"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        // Level-only form.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Time Level"));
                        info.ParameterConfigurations.Add(configuration);
                        // The entry is added to allFunctions at this point, before the
                        // member/member overload below is attached to the same info object.
                        allFunctions.Add(info);

                        // A member expression labelled "Time Level" followed by a member
                        // expression labelled "Time Period" forms an overload with no level
                        // expression and no count.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Level"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);

                        #endregion

                        #region Past Functions

                        #region Date

                        // Date has three overloads that grow one numeric parameter at a time:
                        // dimension plus year, then month, then day. Every numeric part is a
                        // NumericExpressionType.
                        info = new ParElementInfo("Date", "Date Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DateFunction");

                        // Dimension plus year.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Description", "Year"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension, year and month.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Description", "Year"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Description", "Month"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension, year, month and day; four parameters named Param1 to Param4
                        // in order.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Description", "Year"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Description", "Month"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param4", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Description", "Day"));
                        info.ParameterConfigurations.Add(configuration);
                        // Date is not referenced by any of the subset properties.
                        allFunctions.Add(info);

                        #endregion

                        #region Other:Ancestor

                        // Ancestor pairs a member or dimension expression with a level expression
                        // labelled "Level Expression".
                        info = new ParElementInfo("Ancestor", "Ancestor Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AncestorFunction");

                        // First overload: member expression and level expression.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Member Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Level Expression"));
                        info.ParameterConfigurations.Add(configuration);

                        // Second overload: the first argument is a dimension expression, still
                        // labelled "Member Expression".
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Member Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Level Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        // MemberFunctions copies this entry by the key "Ancestor".
                        allFunctions.Add(info);

                        #endregion

                        #region Other:FirstAncestorSib

                        // The registered name is "FirstAncestorSib", while the class string names
                        // FirstAncestorSiblingFunction; lookups must use the short registered
                        // name. Unlike Ancestor, its second parameter is typed as a dimension
                        // expression.
                        info = new ParElementInfo("FirstAncestorSib", "FirstAncestorSib Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.FirstAncestorSiblingFunction");

                        // Member expression followed by a dimension expression.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Member Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Level Expression"));
                        info.ParameterConfigurations.Add(configuration);

                        // Two dimension expressions.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Member Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Level Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Other:SAvg

                        // SAvg, SCount, SMax, SMin and STotal each take one dimension expression
                        // and each have a single overload. None of them appears in a subset
                        // property.
                        info = new ParElementInfo("SAvg", "SAvg Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SAvgFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Other:SCount

                        // SCount uses the same single-dimension shape as SAvg.
                        info = new ParElementInfo("SCount", "SCount Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SCountFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Other:SMax

                        // SMax, same one-parameter shape.
                        info = new ParElementInfo("SMax", "SMax Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SMaxFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Other:SMin

                        // SMin, same one-parameter shape.
                        info = new ParElementInfo("SMin", "SMin Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SMinFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Other:STotal

                        // STotal, same one-parameter shape.
                        info = new ParElementInfo("STotal", "STotal Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.STotalFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: Year

                        // Year accepts a dimension expression or a member expression, both
                        // labelled "Time Dimension". Quarter, Month and Day below follow the same
                        // two-overload pattern.
                        info = new ParElementInfo("Year", "Year Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.YearFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        // The member-expression overload lets a specific member stand in for the
                        // whole time dimension.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: Quarter

                        // Quarter uses the same pair of overloads as Year.
                        info = new ParElementInfo("Quarter", "Quarter Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.QuarterFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: Month

                        // Month uses the same pair of overloads as Year.
                        info = new ParElementInfo("Month", "Month Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MonthFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: Day

                        // Day uses the same pair of overloads as Year.
                        info = new ParElementInfo("Day", "Day Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DayFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: Hour

                        // Hour has only the dimension-expression overload, with no
                        // member-expression form.
                        info = new ParElementInfo("Hour", "Hour Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.HourFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: Minute

                        // Minute also has only the dimension-expression overload.
                        info = new ParElementInfo("Minute", "Minute Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MinuteFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: Next

                        // Next has four overloads, covering each combination of dimension or
                        // member with or without a Number labelled "Time Period Count".
                        info = new ParElementInfo("Next", "Next Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.NextFunction");

                        // Dimension only.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension plus count.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        // Member only.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        // Member plus count.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        // NextPeriod is a separate entry with the same class string as Next,
                        // NextFunction, and the same four overloads. Both names are listed in
                        // MemberFunctions.
                        info = new ParElementInfo("NextPeriod", "NextPeriod Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.NextFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region Date Hierarchy: Prev

                        // Prev uses the same four-overload layout as Next and resolves to
                        // PrevFunction. Its description string reads "PrevPeriod Description.".
                        info = new ParElementInfo("Prev", "PrevPeriod Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PrevFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        // PrevPeriod shares PrevFunction and the overload layout with Prev, just
                        // as NextPeriod does with Next.
                        info = new ParElementInfo("PrevPeriod", "PrevPeriod Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PrevFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: ParallelYear

                        // ParallelYear and the other Parallel* grains below each have four
                        // overloads: dimension or member labelled "Time Period", each with or
                        // without a Number count.
                        info = new ParElementInfo("ParallelYear", "ParallelYear Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParallelYearFunction");
                        // Dimension with count.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension alone.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        // Member with count.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        // Member alone.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        allFunctions.Add(info);
                        #endregion

                        #region Date Hierarchy: ParallelQuarter

                        // ParallelQuarter uses the same four overloads as ParallelYear and
                        // resolves to ParallelQuarterFunction.
                        info = new ParElementInfo("ParallelQuarter", "ParallelQuarter Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParallelQuarterFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        allFunctions.Add(info);
                        #endregion

                        #region Date Hierarchy: ParallelMonth

                        // ParallelMonth uses the same four overloads and resolves to
                        // ParallelMonthFunction.
                        info = new ParElementInfo("ParallelMonth", "ParallelMonth Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParallelMonthFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        allFunctions.Add(info);
                        #endregion

                        #region Date Hierarchy: ParallelDay

                        // ParallelDay uses the same four overloads and resolves to
                        // ParallelDayFunction.
                        info = new ParElementInfo("ParallelDay", "ParallelDay Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParallelDayFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        allFunctions.Add(info);
                        #endregion

                        #region Date Hierarchy: ParallelHour

                        // ParallelHour uses the same four overloads and resolves to
                        // ParallelHourFunction.
                        info = new ParElementInfo("ParallelHour", "ParallelHour Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParallelHourFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        allFunctions.Add(info);
                        #endregion

                        #region Date Hierarchy: ParallelMinute

                        // ParallelMinute uses the same four overloads and resolves to
                        // ParallelMinuteFunction.
                        info = new ParElementInfo("ParallelMinute", "ParallelMinute Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ParallelMinuteFunction");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Time Period"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        allFunctions.Add(info);
                        #endregion

                        #region Other: LastMember

                        // LastMember accepts a dimension expression or a level expression. Only
                        // the dimension overload lists unsupported providers.
                        info = new ParElementInfo("LastMember", "LastMember Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LastMemberFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        // These provider keys are added exactly as written, "MSOlap8" and
                        // "MSOlap9", without the ToLower() call used in most other blocks. Whether
                        // they match a given provider string therefore depends on the key
                        // comparison of UnsupportedProviders.
                        configuration.UnsupportedProviders.Add("MSOlap8", null);
                        configuration.UnsupportedProviders.Add("MSOlap9", null);
                        info.ParameterConfigurations.Add(configuration);

                        // The level overload has no provider restrictions.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Other : FirstMember

                        // FirstMember mirrors LastMember, with a dimension overload restricted by
                        // the mixed-case provider keys and an unrestricted level overload. It is
                        // not in MemberFunctions.
                        info = new ParElementInfo("FirstMember", "FirstMember Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.FirstMemberFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.UnsupportedProviders.Add("MSOlap8", null);
                        configuration.UnsupportedProviders.Add("MSOlap9", null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Dimension Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);


                        #endregion

                        #region Date Hierarchy: Latest

                        // LatestYear and the other Latest* entries each take one dimension
                        // expression labelled "Time Dimension". The type object is given the
                        // display string "Dimension" instead of "Dimension Expression".
                        info = new ParElementInfo("LatestYear", "LatestYear Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LatestYearFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: LatestQuarter

                        // LatestQuarter has the same single-parameter shape as LatestYear.
                        info = new ParElementInfo("LatestQuarter", "LatestQuarter Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LatestQuarterFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: LatestMonth

                        // LatestMonth has the same single-parameter shape.
                        info = new ParElementInfo("LatestMonth", "LatestMonth Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LatestMonthFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: LatestDay

                        // LatestDay has the same single-parameter shape.
                        info = new ParElementInfo("LatestDay", "LatestDay Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LatestDayFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: LatestHour

                        // LatestHour has the same single-parameter shape.
                        info = new ParElementInfo("LatestHour", "LatestHour Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LatestHourFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: LatestMinute

                        // LatestMinute has the same single-parameter shape.
                        info = new ParElementInfo("LatestMinute", "LatestMinute Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LatestMinuteFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Date Hierarchy: LatestSecond

                        // LatestSecond goes one grain finer than Minute. It is the last entry that
                        // MemberFunctions copies.
                        info = new ParElementInfo("LatestSecond", "LatestSecond Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.LatestSecondFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion
                        #endregion

                        #region Additional Functions
                        #region Val

                        // The registered name is "Val", while its class string is
                        // MemberValueFunction. It takes one dimension expression labelled
                        // "Member".
                        info = new ParElementInfo("Val", "Val Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MemberValueFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension"), "Description", "Member"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region HasValue

                        // HasValue takes a single MeasuredValueType parameter and appears in no
                        // subset.
                        info = new ParElementInfo("HasValue", "HasValue Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.HasValueFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "Measured Value"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #endregion
                        #endregion

                        #region MeasureFunctions

                        #region Sum

                        // Sum has six overloads. Three pair a set, dimension or level with a
                        // numeric "Function Context", then come a level-only form, a numeric-only
                        // form and a MeasureSet form. The last two are provider-restricted.
                        info = new ParElementInfo("Sum", "Sum Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumFunction");

                        // Set expression aggregated over a numeric context expression.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension expression as the "Of" argument, with the same numeric
                        // context.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        // Level expression with context.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        // Level expression with no context parameter.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        info.ParameterConfigurations.Add(configuration);

                        // A lone numeric expression, with "msolap8" and "msolap9" keyed as
                        // unsupported for this overload only.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        // A MeasureSet argument, with the same lowercase provider restriction.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureSetType("MeasureSet"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        // Sum is the first key NumericFunctions copies from this table.
                        allFunctions.Add(info);

                        #endregion

                        #region Avg

                        // Avg repeats Sum's six overloads and the same provider restrictions on
                        // its numeric-only and MeasureSet forms.
                        info = new ParElementInfo("Avg", "Avg Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureSetType("MeasureSet"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Min

                        // Min has Sum's first five overloads but no MeasureSet form.
                        info = new ParElementInfo("Min", "Min Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MinFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Max

                        // Max matches Min: five overloads, and only the numeric-only one is
                        // provider-restricted.
                        info = new ParElementInfo("Max", "Max Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MaxFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Median

                        // Median and Rank below each take one numeric expression and are
                        // restricted for both lowercase provider keys. Neither is in
                        // NumericFunctions.
                        info = new ParElementInfo("Median", "Median Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MedianFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Numeric Expression"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Rank

                        // Rank uses the same single numeric, provider-restricted shape as Median.
                        info = new ParElementInfo("Rank", "Rank Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.RankFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Numeric Expression"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region Count

                        // Count has six overloads. The four context forms match Sum's, then a
                        // set-only form, and finally a dimension-only form that lists the
                        // mixed-case provider keys.
                        info = new ParElementInfo("Count", "Count Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.CountFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumericExpressionType("Numeric Expression"), "Param Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Param Description", "Of"));
                        info.ParameterConfigurations.Add(configuration);

                        // A set expression with no context, an overload that Sum and Avg do not
                        // have.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Param Description", "Of"));
                        info.ParameterConfigurations.Add(configuration);

                        // The dimension-only overload uses the unlowered "MSOlap8" and "MSOlap9"
                        // keys.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8", null);
                        configuration.UnsupportedProviders.Add("MSOlap9", null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region DistinctCount
                        // DistinctCount has a single dimension overload restricted by the
                        // mixed-case provider keys.
                        info = new ParElementInfo("DistinctCount", "DistinctCount Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DistinctCountFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8", null);
                        configuration.UnsupportedProviders.Add("MSOlap9", null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region DupCount
                        // The registered name is "DupCount", while its class string is
                        // CountDupFunction. It has a dimension overload and a set overload, both
                        // restricted by the mixed-case keys.
                        info = new ParElementInfo("DupCount", "DupCount Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.CountDupFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8", null);
                        configuration.UnsupportedProviders.Add("MSOlap9", null);
                        info.ParameterConfigurations.Add(configuration);
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Param Description", "Of"));
                        configuration.UnsupportedProviders.Add("MSOlap8", null);
                        configuration.UnsupportedProviders.Add("MSOlap9", null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region TimeCount
                        // TimeCount counts between two members, labelled start and end, with an
                        // optional measured value as function context in a second overload.
                        info = new ParElementInfo("TimeCount", "TimeCount Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.TimeCountFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region SumTD

                        // SumTD starts from a member expression instead of a time dimension, with
                        // a measured value as optional context. Its parameter descriptions are
                        // empty strings.
                        info = new ParElementInfo("SumTD", "SumTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "", "Start Member"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SumYTD

                        // SumYTD takes a time dimension with an optional measured-value context.
                        // SumQTD, SumMTD, SumDTD, SumHTD and SumMNTD below repeat this exact
                        // layout with their own class strings.
                        info = new ParElementInfo("SumYTD", "SumYTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumYearToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SumQTD

                        // SumQTD uses the SumYTD layout and resolves to SumQuarterToDateFunction.
                        info = new ParElementInfo("SumQTD", "SumQTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumQuarterToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SumMTD

                        // SumMTD uses the SumYTD layout and resolves to SumMonthToDateFunction.
                        info = new ParElementInfo("SumMTD", "SumMTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumMonthToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SumDTD

                        // SumDTD uses the SumYTD layout and resolves to SumDayToDateFunction.
                        info = new ParElementInfo("SumDTD", "SumDTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumDayToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SumHTD

                        // SumHTD uses the SumYTD layout and resolves to SumHourToDateFunction.
                        info = new ParElementInfo("SumHTD", "SumHTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumHourToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SumMNTD

                        // SumMNTD uses the SumYTD layout and resolves to SumMinuteToDateFunction.
                        info = new ParElementInfo("SumMNTD", "SumMNTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumMinuteToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SumRP

                        // SumRP resolves to RollingPeriodSumFunction and has four overloads, built
                        // from a time dimension plus an optional period count and an optional
                        // measured-value context.
                        info = new ParElementInfo("SumRP", "SumRP Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.RollingPeriodSumFunction");

                        // Dimension, count and context, named Param1 to Param3.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "", "Time Period Count"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension and count.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension alone.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension and context. The context parameter is still named Param3 even
                        // with no Param2 present, so it has the same name as in the
                        // three-parameter overload.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion


                        #region AvgTD

                        // AvgTD mirrors SumTD, with a member-expression start and an optional
                        // measured value.
                        info = new ParElementInfo("AvgTD", "AvgTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "", "Start Member"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region AvgYTD

                        // AvgYTD and the other Avg*TD entries below mirror the Sum*TD layout: a
                        // time dimension plus an optional measured-value context.
                        info = new ParElementInfo("AvgYTD", "AvgYTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgYearToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region AvgQTD

                        // AvgQTD resolves to AvgQuarterToDateFunction.
                        info = new ParElementInfo("AvgQTD", "AvgQTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgQuarterToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region AvgMTD

                        // AvgMTD resolves to AvgMonthToDateFunction.
                        info = new ParElementInfo("AvgMTD", "AvgMTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgMonthToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region AvgDTD

                        // AvgDTD resolves to AvgDayToDateFunction.
                        info = new ParElementInfo("AvgDTD", "AvgDTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgDayToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region AvgHTD

                        // AvgHTD resolves to AvgHourToDateFunction.
                        info = new ParElementInfo("AvgHTD", "AvgHTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgHourToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region AvgMNTD

                        // AvgMNTD resolves to AvgMinuteToDateFunction.
                        info = new ParElementInfo("AvgMNTD", "AvgMNTD Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgMinuteToDateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region AvgRP

                        // AvgRP has SumRP's four overloads, including the Param1/Param3 pairing in
                        // the last one, and resolves to RollingPeriodAvgFunction.
                        info = new ParElementInfo("AvgRP", "AvgRP Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.RollingPeriodAvgFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "", "Time Period Count"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "", "Time Period Count"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "", "Time Dimension"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "", "Function Context"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion


                        #region YDiff

                        // YDiff takes a start and an end, and each can be a dimension or a member
                        // expression, which gives four overloads. Every overload is restricted for
                        // both lowercase provider keys. QDiff, MDiff, DDiff, HDiff, MnDiff and
                        // SDiff use the same four combinations.
                        info = new ParElementInfo("YDiff", "YDiff Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.YearDiffFunction");

                        // Dimension start, dimension end.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        // Member start, dimension end.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        // Dimension start, member end.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        // Member start, member end.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region QDiff

                        // QDiff uses the four start/end combinations and resolves to
                        // QuarterDiffFunction.
                        info = new ParElementInfo("QDiff", "QDiff Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.QuarterDiffFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region MDiff

                        // MDiff uses the same combinations and resolves to MonthDiffFunction.
                        info = new ParElementInfo("MDiff", "MDiff Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MonthDiffFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region DDiff

                        // DDiff uses the same combinations and resolves to DayDiffFunction.
                        info = new ParElementInfo("DDiff", "DDiff Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DayDiffFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region HDiff

                        // HDiff uses the same combinations and resolves to HourDiffFunction.
                        info = new ParElementInfo("HDiff", "HDiff Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.HourDiffFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region MnDiff

                        // MnDiff uses the same combinations and resolves to MinuteDiffFunction.
                        info = new ParElementInfo("MnDiff", "MnDiff Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MinuteDiffFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region SDiff

                        // SDiff uses the same combinations and resolves to SecondDiffFunction.
                        info = new ParElementInfo("SDiff", "SDiff Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SecondDiffFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Start Member"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "End Member"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region Contribution

                        // Contribution takes a single Measure and is restricted for both lowercase
                        // provider keys. Growth and GrowthRate below have the same one-overload
                        // shape.
                        info = new ParElementInfo("Contribution", "Contribution Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ContributionFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region Growth

                        // Growth has the same one-Measure shape as Contribution.
                        info = new ParElementInfo("Growth", "Growth Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.GrowthFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region GrowthRate

                        // GrowthRate has the same one-Measure shape as Contribution.
                        info = new ParElementInfo("GrowthRate", "GrowthRate Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.GrowthRateFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);

                        #endregion

                        #region YTDSum

                        // YTDSum, QTDSum, MTDSum, YTDAvg, QTDAvg and MTDAvg each take one Measure
                        // under the same provider restriction. They are distinct entries from the
                        // SumYTD-style functions and have their own class strings.
                        info = new ParElementInfo("YTDSum", "YTDSum Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.YTDSumFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region QTDSum

                        // QTDSum resolves to QTDSumFunction.
                        info = new ParElementInfo("QTDSum", "QTDSum Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.QTDSumFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region MTDSum

                        // MTDSum resolves to MTDSumFunction.
                        info = new ParElementInfo("MTDSum", "MTDSum Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MTDSumFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region YTDAvg

                        // YTDAvg resolves to YTDAvgFunction.
                        info = new ParElementInfo("YTDAvg", "YTDAvg Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.YTDAvgFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region QTDAvg

                        // QTDAvg resolves to QTDAvgFunction.
                        info = new ParElementInfo("QTDAvg", "QTDAvg Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.QTDAvgFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region MTDAvg

                        // MTDAvg resolves to MTDAvgFunction.
                        info = new ParElementInfo("MTDAvg", "MTDAvg Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MTDAvgFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region RPSum

                        // RPSum has two overloads: a Measure alone, or a Measure plus a Number
                        // labelled "Member Count". Both list the lowercase provider keys.
                        info = new ParElementInfo("RPSum", "RPSum Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.RPSumFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region RPAvg

                        // RPAvg uses the same two overloads as RPSum.
                        info = new ParElementInfo("RPAvg", "RPAvg Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.RPAvgFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region PastPeriod

                        // PastPeriod and the Past* grains below share one pattern: a Measure,
                        // optionally followed by a Number labelled "Member Count", with both
                        // overloads provider-restricted.
                        info = new ParElementInfo("PastPeriod", "PastPeriod Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PastPeriodFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region PastYear

                        // PastYear uses the Measure or Measure-plus-count pattern.
                        info = new ParElementInfo("PastYear", "PastYear Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PastYearFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region PastQuarter

                        // PastQuarter uses the same pattern.
                        info = new ParElementInfo("PastQuarter", "PastQuarter Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PastQuarterFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region PastMonth

                        // PastMonth uses the same pattern.
                        info = new ParElementInfo("PastMonth", "PastMonth Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PastMonthFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region PastDay

                        // PastDay uses the same pattern but, unlike the year, quarter, month and
                        // week variants, is not copied into NumericFunctions.
                        info = new ParElementInfo("PastDay", "PastDay Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PastDayFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);


                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region PastWeek

                        // PastWeek uses the same pattern and is the last Past* entry in
                        // NumericFunctions.
                        info = new ParElementInfo("PastWeek", "PastWeek Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.PastWeekFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Member Count"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion


                        #region DiffPastPeriod

                        // DiffPastPeriod and the DiffPast* entries below each have a single
                        // Measure overload, with no count parameter.
                        info = new ParElementInfo("DiffPastPeriod", "DiffPastPeriod Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DiffPastPeriodFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region DiffPastYear

                        // DiffPastYear has the one-Measure shape.
                        info = new ParElementInfo("DiffPastYear", "DiffPastYear Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DiffPastYearFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region DiffPastQuarter

                        // DiffPastQuarter has the one-Measure shape.
                        info = new ParElementInfo("DiffPastQuarter", "DiffPastQuarter Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DiffPastQuarterFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region DiffPastMonth

                        // DiffPastMonth has the one-Measure shape.
                        info = new ParElementInfo("DiffPastMonth", "DiffPastMonth Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DiffPastMonthFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region DiffPastWeek

                        // DiffPastWeek has the one-Measure shape.
                        info = new ParElementInfo("DiffPastWeek", "DiffPastWeek Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DiffPastWeekFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion


                        #region GrowthPastYear

                        // GrowthPastYear and the GrowthPast* entries below also each take one
                        // Measure under the same provider restriction.
                        info = new ParElementInfo("GrowthPastYear", "GrowthPastYear Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.GrowthPastYearFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region GrowthPastQuarter

                        // GrowthPastQuarter has the one-Measure shape.
                        info = new ParElementInfo("GrowthPastQuarter", "GrowthPastQuarter Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.GrowthPastQuarterFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region GrowthPastMonth

                        // GrowthPastMonth has the one-Measure shape.
                        info = new ParElementInfo("GrowthPastMonth", "GrowthPastMonth Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.GrowthPastMonthFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion
                        #region GrowthPastWeek

                        // GrowthPastWeek has the one-Measure shape and is the last entry
                        // NumericFunctions copies.
                        info = new ParElementInfo("GrowthPastWeek", "GrowthPastWeek Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.GrowthPastWeekFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MeasureType("Measure"), "Description", "Measure"));
                        configuration.UnsupportedProviders.Add("MSOlap8".ToLower(), null);
                        configuration.UnsupportedProviders.Add("MSOlap9".ToLower(), null);
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #endregion

                        #region Text Parameter Functions

                        #region BeginsWith

                        // BeginsWith, EndsWith, Contains and Equals each pair a dimension
                        // expression with a StringType parameter labelled "String Expression".
                        // Each has a single overload with no provider restriction.
                        info = new ParElementInfo("BeginsWith", "BeginsWith Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.BeginsWithFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.StringType("String"), "Description", "String Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region EndsWith

                        // EndsWith has the same dimension-plus-string shape.
                        info = new ParElementInfo("EndsWith", "EndsWith Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.EndsWithFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.StringType("String"), "Description", "String Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region Contains

                        // Contains has the same dimension-plus-string shape.
                        info = new ParElementInfo("Contains", "Contains Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ContainsFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.StringType("String"), "Description", "String Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #region Equals

                        // Equals has the same dimension-plus-string shape. It is a registered
                        // function name and has no connection to object.Equals.
                        info = new ParElementInfo("Equals", "Equals Description.", "Prism.Libraries.QuestionComposition.Data.Calculations.Functions.EqualsFunction");

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.StringType("String"), "Description", "String Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allFunctions.Add(info);
                        #endregion

                        #endregion
                        #endregion
                    }
                }
                // Returned outside the lock; every caller receives the same shared dictionary once
                // it has been built.
                return allFunctions;
            }
        }

        /// <summary>
        /// Catalogue of selection slicers, built lazily like the function tables. Its last step
        /// reads SetFunctions, which in turn reads AllFunctions, so the first call here can build
        /// all three caches while holding the re-entered lock.
        /// </summary>
        public static ParElementInfoDictionary AllSlicers
        {
            get
            {
                lock (synclock)
                {
                    // Count == 0 means the slicers have not been built, which is the state of the
                    // initial field value.
                    if (allSlicers.Count == 0)
                    {
                        // Replaced under the lock before any slicer is added.
                        allSlicers = new ParElementInfoDictionary();

                        // Descendants has three overloads: a set with a level expression, a set
                        // with a Number (both labelled "Levels"), and a level expression alone.
                        ParElementInfo info = new ParElementInfo("Descendants", "Descendants Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.Selection.DescendantsSlicer");
                        ParElementParameterConfiguration configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "Ancestor"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Levels"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "Ancestor"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Levels"));
                        info.ParameterConfigurations.Add(configuration);

                        configuration = new ParElementParameterConfiguration(info);
                        // This level-only overload keeps the name Param2, so the levels argument
                        // has the same name as in the two-parameter forms.
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Levels"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // TopRanking takes the source set, a Number labelled "Maximum Records To
                        // Return", and a measured value to rank by. The first overload adds a
                        // level expression to restrict the levels.
                        info = new ParElementInfo("TopRanking", "TopRanking Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.TopRankingSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Maximum Records To Return"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param4", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Restrict To Levels"));
                        info.ParameterConfigurations.Add(configuration);
                        // Same as the first overload without the level restriction.
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Maximum Records To Return"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // BottomRanking has TopRanking's two overloads and resolves to
                        // BottomRankingSlicer.
                        info = new ParElementInfo("BottomRanking", "BottomRanking Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.BottomRankingSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Maximum Records To Return"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param4", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Restrict To Levels"));
                        info.ParameterConfigurations.Add(configuration);
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Maximum Records To Return"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // TopPercentile replaces the record-count Number with one labelled
                        // "Percentile"; otherwise its overloads match TopRanking's.
                        info = new ParElementInfo("TopPercentile", "TopPercentile Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.TopPercentileSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Percentile"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param4", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Restrict To Levels"));
                        info.ParameterConfigurations.Add(configuration);
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Percentile"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // BottomPercentile mirrors TopPercentile and resolves to
                        // BottomPercentileSlicer.
                        info = new ParElementInfo("BottomPercentile", "BottomPercentile Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.BottomPercentileSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Percentile"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param4", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Restrict To Levels"));
                        info.ParameterConfigurations.Add(configuration);
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.NumberType("Number"), "Description", "Percentile"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.MeasuredValueType("Measured Value"), "Description", "By"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // Filter takes a set and a BooleanExpressionType criterion, with an
                        // optional level expression as a third parameter in the first overload.
                        info = new ParElementInfo("Filter", "Filter Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.FilterSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.BooleanExpressionType("Boolean Expression"), "Description", "FilterCriteria"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param3", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Restrict To Levels"));
                        info.ParameterConfigurations.Add(configuration);
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.BooleanExpressionType("Boolean Expression"), "Description", "FilterCriteria"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // MemberSlicer takes one member-expression parameter labelled "Members Of
                        // The Same Dimension".
                        info = new ParElementInfo("MemberSlicer", "MemberSlicer Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.MemberExpressionType("Member Expression"), "Description", "Members Of The Same Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // Union takes one set-expression parameter labelled "Slicers Of The Same
                        // Dimension".
                        info = new ParElementInfo("Union", "Union Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.UnionSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "Slicers Of The Same Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // The registered name is "Intersection", while its class string is
                        // IntersectSlicer. It has the same single set parameter as Union.
                        info = new ParElementInfo("Intersection", "Intersection Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.IntersectSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "Slicers Of The Same Dimension"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // SubTree takes an ancestor set and, in the first overload, a boolean
                        // labelled "Include Ancestor". The second overload has only the set.
                        info = new ParElementInfo("SubTree", "SubTree Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.SubTreeSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "Ancestor"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.BooleanExpressionType("Boolean Expression"), "Description", "Include Ancestor"));
                        info.ParameterConfigurations.Add(configuration);
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "Ancestor"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // Empty has one overload, taking a dimension expression and a level
                        // expression.
                        info = new ParElementInfo("Empty", "Empty Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.EmptySlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.DimensionExpressionType("Dimension Expression"), "Description", "Dimension Expression"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.LevelExpressionType("Level Expression"), "Description", "Level Expression"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // Exception takes a source set and, in its first overload, a second set
                        // labelled "Exception". The second overload has only the source set.
                        info = new ParElementInfo("Exception", "Exception Description.", "Prism.Libraries.QuestionComposition.Data.Slicers.ExceptionSlicer");
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param2", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "Exception"));
                        info.ParameterConfigurations.Add(configuration);
                        configuration = new ParElementParameterConfiguration(info);
                        configuration.Parameters.Add(new ParameterInfo(configuration, "Param1", new Prism.Libraries.QuestionComposition.Management.Types.SetExpressionType("Set Expression"), "Description", "From"));
                        info.ParameterConfigurations.Add(configuration);
                        allSlicers.Add(info);

                        // Range is taken from SetFunctions instead of being built here, so
                        // AllSlicers and SetFunctions hold the same entry object.
                        allSlicers.Add(SetFunctions["Range"]);
                    }
                }
                // Returns the shared dictionary after the lock is released.
                return allSlicers;
            }
        }
        /// <summary>
        /// Each cache field starts as an empty dictionary, never null, which is what makes the
        /// Count == 0 test in its getter safe on the first call. The getter replaces it with a
        /// filled dictionary.
        /// </summary>
        private static ParElementInfoDictionary numericFunctions = new ParElementInfoDictionary();
        private static ParElementInfoDictionary memberFunctions = new ParElementInfoDictionary();
        private static ParElementInfoDictionary setFunctions = new ParElementInfoDictionary();
        private static ParElementInfoDictionary allFunctions = new ParElementInfoDictionary();
        private static ParElementInfoDictionary allSlicers = new ParElementInfoDictionary();
        /// <summary>
        /// One lock object guards all five caches, so building any one of them blocks readers of
        /// the others until it finishes. Because it is readonly, it cannot be swapped out while
        /// some thread holds it.
        /// </summary>
        private readonly static object synclock = new object();
        /// <summary>
        /// These are single-character strings rather than chars, so they join with string
        /// concatenation; START, a name and END concatenate to [Sales], for example.
        /// </summary>
        public const string METADATA_START_DELIMITER = "[";
        public const string METADATA_END_DELIMITER = "]";
        /// <summary>
        /// Path and aggregation separators, kept as strings so they combine by concatenation with
        /// the delimiters above.
        /// </summary>
        public const string METADATA_PATH_SEPARATOR = ".";
        public const string METADATA_AGGREGATION_SEPARATOR = "_";

        /// <summary>
        /// Fixed name compared against as a whole; its content carries no meaning that the code
        /// uses. The caption below is what appears as text.
        /// </summary>
        public const string METADATA_NO_DATETIME_MEMBER_NAME = "B05AF705BB8D449bB44528D7B791A699";
        /// <summary>
        /// In C# the "\\" escape gives one backslash, so the caption text is N\A.
        /// </summary>
        public const string METADATA_NO_DATETIME_MEMBER_CAPTION = "N\\A";

        /// <summary>
        /// A separate fixed name for null members, kept distinct from the no-datetime name so the
        /// two cases do not match each other.
        /// </summary>
        public const string METADATA_NULL_MEMBER_NAME = "A56A9FC261A143a48F6019F602ABF409";
        /// <summary>
        /// Same caption text as the no-datetime member, N\A, so the two cases differ only by name.
        /// </summary>
        public const string METADATA_NULL_MEMBER_CAPTION = "N\\A";
    }
}
