namespace LanveRel.InformationSourceManager.Tools
{
	using System;
	using LanveRel.InformationSourceManager.Dimensions;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
	using Prism.Libraries.QuestionComposition.Data.Expressions;
	using Prism.Libraries.QuestionComposition.Data.Slicers;
	using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
	using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;

	/// <summary>
	/// Helper methods for creating and inspecting filter slicers and their criteria.
	/// </summary>
	public static class FilterTools
	{
		#region Public Methods
		/// <summary>
		/// Gets the <see cref="FilterTypes"/> of the given <paramref name="filter"/>. For example if the filter contains both CriteriaGroup with all specified criterias Measure and Label (Value) criterias it will return <see cref="FilterTypes.Mixed"/>.
		/// </summary>
		/// <param name="filter">Input filter</param>
		/// <returns>The type of the given <paramref name="filter"/></returns>
		public static FilterTypes GetFilterType(FilterSlicer filter)
		{
			// A null filter counts as None instead of throwing, unlike the other inspectors here.
			if (filter == null)
				return FilterTypes.None;

			FilterTypes rv = FilterTypes.None;
			// FilterCriteria holds a list of AND groups. An unassigned parameter leaves the result
			// as None.
			Parameter filterCriteriaParam = filter.Parameters["FilterCriteria"];
			if (filterCriteriaParam.IsAssigned)
			{
				for (int i = 0; i < filterCriteriaParam.Value.Count; i++)
				{
					// Group types are OR-ed together. A filter with one label group and one
					// measure group returns ByLabel | ByMeasure.
					rv |= GetCriteriaGroupType(filterCriteriaParam.Value[i] as AndOperator);
				}
			}
			return rv;
		}

		/// <summary>
		/// To save time (as we know that we need only one label criteria) function goes inside the given  <paramref name="filter"/> and gets first found label (equation) criteria.
		/// To get all criterias you should use <see cref="GetFilterType"/> that returns the type of given filter and then switch criteria to get it.
		/// </summary>
		/// <param name="filter">Input filter</param>
		/// <returns>Label wrapper that contains everything that is need to work with criteria</returns>
		public static EqualsToOperator GetLabelCriteria(FilterSlicer filter)
		{
			PrismNullArgumentException.VerifyNotNull(filter, "filter");
			Parameter filterCriteriaParam = filter.Parameters["FilterCriteria"];
			if (filterCriteriaParam.IsAssigned)
			{
				for (int i = 0; i < filterCriteriaParam.Value.Count; i++)
				{
					AndOperator andOperator = filterCriteriaParam.Value[i] as AndOperator;
					// Only the first parameter of each AND group holds its criteria. A group with
					// nothing assigned is skipped.
					if (andOperator.Parameters[0].IsAssigned)
					{
						for (int o = 0; o < andOperator.Parameters[0].Value.Count; o++)
						{
							// Returns on the first match, so later groups and criteria are never
							// looked at.
							if (IsLabelCriteria(andOperator.Parameters[0].Value[o] as OperatorBase))
							{
								return andOperator.Parameters[0].Value[o] as EqualsToOperator;
							}
						}
					}
				}
			}
			// Null means the filter has no label criteria. The update methods below turn this into
			// an InvalidOperationException.
			return null;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Gets the <see cref="FilterTypes"/> of the given <paramref name="andop"/>. For example if the group contains an OR group with all specified criterias Measure and Label (Value) criterias it will return <see cref="FilterTypes.Mixed"/>.
		/// OR's are not supported yet.
		/// </summary>
		/// <param name="andop">Input and group</param>
		/// <returns>The type of the given <paramref name="andop"/></returns>
		public static FilterTypes GetCriteriaGroupType(AndOperator andop)
		{
			PrismNullArgumentException.VerifyNotNull(andop, "andop");
			FilterTypes rv = FilterTypes.None;
			// Each criteria in the group is classified separately. An empty group gives None.
			for (int i = 0; i < andop.Parameters[0].Value.Count; i++)
			{
				rv |= FilterTools.GetCriteriaType(andop.Parameters[0].Value[i] as OperatorBase);
			}

			return rv;
		}

		/// <summary>
		/// Gets the <see cref="FilterTypes"/> of the given <paramref name="op"/> using its type.
		/// </summary>
		/// <param name="op">Input operator</param>
		/// <returns>The type of the given <paramref name="op"/></returns>
		/// <remarks>
		/// There might be many other implementation in the future, so changes should be made on internal functions.
		/// </remarks>
		public static FilterTypes GetCriteriaType(OperatorBase op)
		{
			PrismNullArgumentException.VerifyNotNull(op, "op");
			// The order of checks matters. A value criteria and a label criteria can both be an
			// EqualsToOperator, so each test looks at what the first parameter holds.
			if (FilterTools.IsMeasureCriteria(op))
				return FilterTypes.ByMeasure;
			if (FilterTools.IsValueCriteria(op))
				return FilterTypes.ByValue;
			if (FilterTools.IsAttributeCriteria(op))
				return FilterTypes.ByAttribute;
			if (FilterTools.IsLabelCriteria(op))
				return FilterTypes.ByLabel;
			// Any criteria outside the four known shapes throws, and so does every filter or group
			// that contains one.
			throw new NotSupportedException("Unsupported criteria type");
		}

		/// <summary>
		/// If given <paramref name="op"/> is Measure criteria of type <see cref="MeasuredValue"/>.
		/// </summary>
		/// <param name="op">The given operator</param>
		/// <returns><b>true</b> if it is, <b>false</b> otherwise</returns>
		public static bool IsMeasureCriteria(OperatorBase op)
		{
			PrismNullArgumentException.VerifyNotNull(op, "op");
			// An operator with an unassigned first parameter is never a measure criteria. The
			// other Is* checks follow the same rule.
			if (!op.Parameters[0].IsAssigned)
				return false;
			if (op.Parameters[0].Value.AsIAssignable is MeasuredValue) return true;
			return false;
		}

		/// <summary>
		/// If given <paramref name="op"/> is Label filter criteria of type <see cref="EqualsToOperator"/>, with a filter by label function as its first parameter.
		/// </summary>
		/// <param name="op">The given operator</param>
		/// <returns><b>true</b> if it is, <b>false</b> otherwise</returns>
		public static bool IsLabelCriteria(OperatorBase op)
		{
			PrismNullArgumentException.VerifyNotNull(op, "op");
			if (!op.Parameters[0].IsAssigned)
				return false;
            // A label criteria is an EqualsTo whose left side is a text function. The boolean on
            // the right decides whether the match is kept or excluded.
            if ((op is EqualsToOperator) && (op.Parameters[0].Value[0] is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.IFunction))
                return FilterTools.IsFilterByLabelFunction((Prism.Libraries.QuestionComposition.Data.Calculations.Functions.IFunction)op.Parameters[0].Value[0]);
            return false;
        }

		/// <summary>
		/// If given <paramref name="op"/> is Value filter criteria of type <see cref="MemberValueFunction"/> and one of the following criteria types: <see cref="EqualsToOperator"/>, <see cref="LessThanOperator"/>, <see cref="GreaterThanOperator"/>, <see cref="GreaterThanOrEqualToOperator"/>, <see cref="LessThanOrEqualToOperator"/> or <see cref="NotEqualsToOperator"/>.
		/// </summary>
		/// <param name="op">The given operator</param>
		/// <returns><b>true</b> if it is, <b>false</b> otherwise</returns>
		public static bool IsValueCriteria(OperatorBase op)
		{
			PrismNullArgumentException.VerifyNotNull(op, "op");
			if (!op.Parameters[0].IsAssigned)
				return false;
			// A value criteria compares the member's own value. Any of the six comparison
			// operators is accepted when reading, but only five of them are produced by
			// CreateFilterByValueCriteria.
			return ((op.Parameters[0].Value.AsIAssignable is MemberValueFunction) &&
				  ((op is EqualsToOperator) ||
				   (op is LessThanOperator) ||
				   (op is GreaterThanOperator) ||
				   (op is GreaterThanOrEqualToOperator) ||
				   (op is LessThanOrEqualToOperator) ||
				   (op is NotEqualsToOperator)));
		}

		/// <summary>
		/// If given <paramref name="op"/> is Attribute filter criteria of type <see cref="EqualsToOperator"/>, with one <see cref="HasValueFunction"/> and static boolean parameter.
		/// </summary>
		/// <param name="op">The given operator</param>
		/// <returns><b>true</b> if it is, <b>false</b> otherwise</returns>
		public static bool IsAttributeCriteria(OperatorBase op)
		{
			PrismNullArgumentException.VerifyNotNull(op, "op");
			if (!op.Parameters[0].IsAssigned)
				return false;
			// An attribute criteria compares HasValue with a constant boolean. Both sides must
			// match for the check to succeed.
			return ((op is EqualsToOperator) &&
				  (op.Parameters[0].Value.AsIAssignable is HasValueFunction) &&
				  (op.Parameters[1].Value.AsIAssignable is StaticBoolean));
		}

		/// <summary>
		/// Determines if the given <paramref name="function"/> is actually a filter by label function.
		/// </summary>
		/// <param name="function">Given function</param>
		/// <returns><b>true</b> if the function is filter by label, <b>false</b> otherwise</returns>
		public static bool IsFilterByLabelFunction(IFunction function)
		{
			// These four functions are the only ones UpdateLabelCriteriaFunction accepts.
			return (function is EqualsFunction) ||
				   (function is BeginsWithFunction) ||
				   (function is EndsWithFunction) ||
				   (function is ContainsFunction);
		}
		#endregion
		#region Criteria Creation

		#region Value Criteria

		/// <summary>
		/// Determines if it is possible to apply value criteria on the given dimension.
		/// </summary>
		/// <param name="dim">Given dimension</param>
		/// <returns><b>true</b> when can be applied, <b>false</b> otherwise</returns>
		/// <remarks>
		/// Only numeric dimensions can have Value Criteria.
		/// </remarks>
		public static bool CanApplyNumericValueCriteria(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			// Value criteria compare a number, so only numeric dimensions qualify.
			return DimensionSettings.IsNumericDimension(dim);
		}

		/// <summary>
		/// Creates a filter by value with the given parameters.
		/// </summary>
		/// <param name="input">Input to the new filter</param>
		/// <param name="type">Type of the filter <see cref="FilterByValueTypes"/></param>
		/// <param name="value">Filter value</param>
		/// <returns>The filter itself</returns>
		public static FilterSlicer CreateFilterByValue(ISlicer input, FilterByValueTypes type, double value)
		{
			PrismNullArgumentException.VerifyNotNull(input, "input");
			FilterSlicer rv = new FilterSlicer();
			// The criteria is wrapped in an AndOperator, like the default groups.
			AndOperator group = new AndOperator();
			group.Parameters[0].Assign(CreateFilterByValueCriteria(type, value));
			rv.Parameters["FilterCriteria"].Assign(group);
			rv.InputParameter.Assign(input);
			// The caption is worked out from the filter after the criteria and input are in place.
			rv.Caption = MetadataCaptions.Get(rv);
			return rv;
		}

		/// <summary>
		/// Generates filter by value criteria (<see cref="OperatorBase"/>) based on given parameters.
		/// </summary>
		/// <param name="type"><see cref="FilterByValueTypes"/> of the filter</param>
		/// <param name="value">New filter value</param>
		/// <returns>New generated criteria</returns>
		public static OperatorBase CreateFilterByValueCriteria(FilterByValueTypes type, double value)
		{
			OperatorBase op = null;
			switch (type)
			{
				case FilterByValueTypes.Equal:
					op = new EqualsToOperator();
					break;
				case FilterByValueTypes.GreaterThan:
					op = new GreaterThanOperator();
					break;
				case FilterByValueTypes.LessThan:
					op = new LessThanOperator();
					break;
				case FilterByValueTypes.GreaterThanOrEqual:
					op = new GreaterThanOrEqualToOperator();
					break;
				case FilterByValueTypes.LessThanOrEqual:
					op = new LessThanOrEqualToOperator();
					break;
			}
			// The left side is always the member's value and the right side is the constant. For
			// example, GreaterThan with 5 keeps members whose value is above 5.
			op.Parameters[0].Assign(new MemberValueFunction());
			op.Parameters[1].Assign((StaticNumber)value);
			return op;
		}
		#endregion

		#region Label Criteria

		/// <summary>
		/// Determines if it is possible to apply label criteria on the given dimension.
		/// </summary>
		/// <param name="dim">Given dimension</param>
		/// <returns><b>true</b> when can be applied, <b>false</b> otherwise</returns>
		/// <remarks>
		/// Numeric and date/time dimensions can't have Label Criteria.
		/// </remarks>
		public static bool CanApplyLabelCriteria(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			// Label filters apply only to text-like members. Date, time and numeric dimensions are
			// excluded.
			return dim.DimensionType != DimensionTypes.TimeStamp &&
				   dim.DimensionType != DimensionTypes.Time &&
				   dim.DimensionType != DimensionTypes.Time &&
				   !DimensionSettings.IsNumericDimension(dim);
		}

		#region Label filter creation
		/// <summary>
		/// Maps a label filter type to a text function and an equation value. Each negated type
		/// reuses its positive function: NContains gives ContainsFunction with false.
		/// </summary>
		private static IFunction Convert(FilterByLabelTypes filterType, out bool equationValue)
		{
			// Defaults to true, so the positive types return a matching equation. Only the N*
			// branches set it to false.
			equationValue = true;
			IFunction func = null;
			switch (filterType)
			{
				case FilterByLabelTypes.Contains:
					func = new ContainsFunction();
					break;

				case FilterByLabelTypes.EndsWith:
					func = new EndsWithFunction();
					break;

				case FilterByLabelTypes.Equals:
					func = new EqualsFunction();
					break;

				case FilterByLabelTypes.NContains:
					func = new ContainsFunction();
					equationValue = false;
					break;

				case FilterByLabelTypes.NEndsWith:
					func = new EndsWithFunction();
					equationValue = false;
					break;

				case FilterByLabelTypes.NEquals:
					func = new EqualsFunction();
					equationValue = false;
					break;

				case FilterByLabelTypes.NStartWith:
					func = new BeginsWithFunction();
					equationValue = false;
					break;

				case FilterByLabelTypes.StartsWith:
					func = new BeginsWithFunction();
					break;
			}

			return func;
		}

		/// <summary>
		/// Creates a filter by label.
		/// </summary>
		/// <param name="dim">Dimension to apply filter on.</param>
		/// <param name="type">Type of the filter</param>
		/// <param name="term">Search term</param>
		/// <returns>The created filter</returns>
		public static FilterSlicer CreateFilterByLabel(IDimension dim, FilterByLabelTypes type, string term)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			// A dimension input is widened to all members of its last level before the label
			// criteria is applied.
			return CreateFilterByLabel(DescendantsSlicer.Create(dim.LastLevel), type, term);
		}

		/// <summary>
		/// Creates a filter by label.
		/// </summary>
		/// <param name="input">Input to the new filter</param>
		/// <param name="type">Type of the filter</param>
		/// <param name="term">Search term</param>
		/// <returns>The created filter</returns>
		public static FilterSlicer CreateFilterByLabel(ISlicer input, FilterByLabelTypes type, string term)
		{
			PrismNullArgumentException.VerifyNotNull(input, "input");
			// The check uses the input's dimensionality, not a dimension passed by the caller, so
			// date, time and numeric inputs fail before any filter is created.
			if (!FilterTools.CanApplyLabelCriteria(input.Dimensionality))
				throw new InvalidOperationException("cannot apply filter by label on " + input.Dimensionality.Caption + " of type " + input.Dimensionality.DimensionType.ToString());
			//only apply text criteria, for label criteria we require a reference to the referenced dimension. Filter tools(One who calls CreateFilterByLabel) can't help with this.
			FilterSlicer filter = FilterTools.FilterByLabel;
			filter.InputParameter.Assign(input);
			bool equationValue;
			IFunction function = FilterTools.Convert(type, out equationValue);
			// The function must be set before the text. UpdateLabelCriteriaFunction copies the
			// current String Expression across, and UpdateLabelCriteriaText writes to whichever
			// function is in place.
			FilterTools.UpdateLabelCriteriaFunction(filter, function, equationValue);
			// A null term is rejected here with an argument exception, after the filter has
			// already been built.
			FilterTools.UpdateLabelCriteriaText(filter, term);
			return filter;
		}
		#endregion

		#region Filter By Label Modification

		/// <summary>
		/// Updates the function of the given label critera <b>if only</b> given area <see cref="FilterSlicer"/> contains Filter by label criteria.
		/// </summary>
		/// <param name="filter">The area filter</param>
		/// <param name="function">New criteria function</param>
		/// <param name="equationValue">Equation value</param>
		/// <remarks>
		/// Given function <b>must</b> be type of <see cref="EqualsFunction"/>, <see cref="BeginsWithFunction"/>, <see cref="EndsWithFunction"/> or <see cref="ContainsFunction"/>.
		/// <br/>
		/// Criteria expression <b>must</b> be type of <see cref="EqualsToOperator"/>. Criteria expression is represented by boolean equation and one of the functions mentioned above.
		/// </remarks>
		public static void UpdateLabelCriteriaFunction(FilterSlicer filter, IFunction function, bool equationValue)
		{
			PrismNullArgumentException.VerifyNotNull(filter, "filter");
			PrismNullArgumentException.VerifyNotNull(function, "function");
			if (!FilterTools.IsFilterByLabelFunction(function))
				throw new InvalidOperationException("Unsupported filter by label function");
			// Only the first label criteria found is updated. Any further label criteria in the
			// filter keep their old function.
			EqualsToOperator eqo = FilterTools.GetLabelCriteria(filter);
			if (eqo == null)
				throw new InvalidOperationException("Given filter isn't Filter by Label");
			// Override the given function if needed
			IFunction oldFunction = eqo.Parameters[0].Value[0] as IFunction;
			// The search text is carried over from the old function so that swapping Contains for
			// EndsWith, for example, keeps the term the user already typed.
			function.Parameters["String Expression"].Assign(oldFunction.Parameters["String Expression"].Value.AsIAssignable);
			// Dimension Expression is copied only when set, so a label criteria with no referenced
			// dimension stays without one after the swap.
			if (oldFunction.Parameters["Dimension Expression"].IsAssigned)
				function.Parameters["Dimension Expression"].Assign(oldFunction.Parameters["Dimension Expression"].Value.AsIAssignable);
			//override finished

			// Assign the given filter function to the filter by label equation
			eqo.Parameters[0].Assign(function);
			// Assign the equation value
			eqo.Parameters[1].Assign((StaticBoolean)equationValue);
		}

		/// <summary>
		/// Updates the <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.OperatorBase.Parameters">String Expression</see> of the given label critera <b>if only</b> given area <see cref="FilterSlicer"/> contains Filter by label criteria.
		/// </summary>
		/// <param name="filter">The area filter</param>
		/// <param name="newText">New search text</param>
		/// <remarks>
		/// Expression updated is represented by one of the functions mentioned above (<see cref="EqualsFunction"/>, <see cref="BeginsWithFunction"/>, <see cref="EndsWithFunction"/> or <see cref="ContainsFunction"/>) inside EqualsTo operator.
		/// </remarks>
		public static void UpdateLabelCriteriaText(FilterSlicer filter, string newText)
		{
			PrismNullArgumentException.VerifyNotNull(filter, "filter");
			PrismNullArgumentException.VerifyNotNull(newText, "newText");
			EqualsToOperator eqo = FilterTools.GetLabelCriteria(filter);
			if (eqo == null)
				throw new InvalidOperationException("Given filter isn't Filter by Label");
			IFunction wrapper = eqo.Parameters[0].Value[0] as IFunction;
			// The text is stored as a constant string on the function's String Expression.
			wrapper.Parameters["String Expression"].Assign((StaticString)newText);
		}

		/// <summary>
		/// Updates the <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.OperatorBase.Parameters">Dimension Expression</see> of the given label critera <b>if only</b> given area <see cref="FilterSlicer"/> contains Filter by label criteria.
		/// </summary>
		/// <param name="filter">The area filter</param>
		/// <param name="dim">New dimension to label expression</param>
		/// <remarks>
		/// Expression updated is represented by one of the functions mentioned above (<see cref="EqualsFunction"/>, <see cref="BeginsWithFunction"/>, <see cref="EndsWithFunction"/> or <see cref="ContainsFunction"/>) inside EqualsTo operator.
		/// </remarks>
		public static void UpdateLabelCriteriaDimensionality(FilterSlicer filter, IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(filter, "filter");
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			EqualsToOperator eqo = FilterTools.GetLabelCriteria(filter);
			if (eqo == null)
				throw new InvalidOperationException("Given filter isn't Filter by Label");
			IFunction wrapper = eqo.Parameters[0].Value[0] as IFunction;
			// This points the label function at the given dimension, whose labels are then
			// searched.
			wrapper.Parameters["Dimension Expression"].Assign(dim);
		}
		#endregion
		#endregion

		#region Special object creation (All dimensions)
		/// <summary>
		/// Takes all lowest level members and creates a <see cref="Prism.Libraries.QuestionComposition.Data.Slicers.Selection.DescendantsSlicer">DescendantsSlicer</see>. 
		/// </summary>
		/// <param name="d">Dimension to take the members from</param>
		/// <returns>The new slicer (a DescendantsSlicer by default)</returns>
		public static DescendantsSlicer CreateAllDimensionSlicer(IDimension d)
		{
			PrismNullArgumentException.VerifyNotNull(d, "d");
			// The slicer covers every member of the lowest level of the dimension.
			DescendantsSlicer rv = DescendantsSlicer.Create(d.LastLevel);
			rv.Caption = MetadataCaptions.ResolveAllDimensionCaption(d);
			return rv;
		}

		#endregion

		#region Exception Creation

		/// <summary>
		/// Creates a new exception slicer.
		/// </summary>
		/// <param name="input">From slicer</param>
		/// <param name="exception">Except slicer</param>
		/// <returns>Resulting slicer</returns>
		public static ISlicer CreateException(ISlicer input, ISlicer exception)
		{
			//such slicers excludes the slicer it self
			PrismNullArgumentException.VerifyNotNull(input, "input");
			// Exception with null shortens to normal input
			if (exception == null)
				return input;
			ExceptionSlicer rv = new ExceptionSlicer();
			rv.Parameters["From"].Assign(input);
			rv.Parameters["Exception"].Assign(exception);
			rv.Caption = MetadataCaptions.Get(rv);
			return rv;
		}

		#endregion

		#region Slicer creation Ranking
		/// <summary>
		/// Assigns ranking sliceer with input, count and by member settings
		/// </summary>
		/// <param name="rankingSlicer">A ranking based slicer</param>
		/// <param name="input">Input slicer</param>
		/// <param name="count">Top/Bottom record count</param>
		/// <param name="by">Ranking member</param>
		/// <returns>Returns the ranking slicer with the assigned parameters</returns>
        public static TopRankingSlicer AssignRankingSlicer(SlicerBase rankingSlicer, ISlicer input, int count, IMember by)
		{
			// The slicer passed in is filled in place. Only a TopRankingSlicer is returned; any
			// other ranking slicer gives null.
			rankingSlicer.InputParameter.Assign(input);
			rankingSlicer.Parameters["Maximum Records To Return"].Assign((StaticNumber)count);
			// The ranking member is wrapped into a measured value before it is assigned to By.
			rankingSlicer.Parameters["By"].Assign(MVTools.Create(by));
			// This caption replaces any caption the caller set before the call.
			rankingSlicer.Caption = MetadataCaptions.Get(rankingSlicer);
			return rankingSlicer as TopRankingSlicer;
		}

		/// <summary>
		/// Creates a new top ranking slicer.
		/// </summary>
		/// <param name="dim">Base for the slicer</param>
		/// <param name="count">maximum recourds to show</param>
		/// <param name="by">On what members</param>
		/// <returns>Resulting slicer</returns>
		public static TopRankingSlicer CreateTopRanking(IDimension dim, int count, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return CreateTopRanking(DescendantsSlicer.Create(dim.LastLevel), count, by);
		}

		/// <summary>
		/// Creates a new top ranking slicer.
		/// </summary>
		/// <param name="input">Slicer input</param>
		/// <param name="count">Maximum records to show</param>
		/// <param name="by">Ranking member</param>
		/// <returns>Returns a new top ranking slicer</returns>
		public static TopRankingSlicer CreateTopRanking(ISlicer input, int count, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(input, "input");
			// Starts from the default top ranking, count 10 by measured value, and then overwrites
			// those settings.
			TopRankingSlicer rankingSlicer = FilterTools.TopRanking;
			//Edit ranking slicer caption
			rankingSlicer.Caption = string.Format(ResourceCaptions.TopRankingBase, count,
												  input.Caption, by.Caption);

			return FilterTools.AssignRankingSlicer(rankingSlicer, input, count, by);
		}

		/// <summary>
		/// Creates a new bottom ranking slicer.
		/// </summary>
		/// <param name="dim">Base for the slicer</param>
		/// <param name="count">maximum recourds to show</param>
		/// <param name="by">On what members</param>
		/// <returns>Resulting slicer</returns>
		public static BottomRankingSlicer CreateBottomRanking(IDimension dim, int count, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return CreateBottomRanking(DescendantsSlicer.Create(dim.LastLevel), count, by);
		}

		/// <summary>
		/// Creates a new bottom ranking slicer.
		/// </summary>
		/// <param name="input">Slicer input</param>
		/// <param name="count">Maximum records to show</param>
		/// <param name="by">Ranking member</param>
		/// <returns>Returns a new bottom ranking slicer</returns>
		public static BottomRankingSlicer CreateBottomRanking(ISlicer input, int count, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(input, "input");
			// Starts from the default bottom ranking. Unlike the top variant, the return value of
			// AssignRankingSlicer is not used here.
			BottomRankingSlicer rankingSlicer = BottomRanking;
			//Edit bottom ranking slicer caption
			rankingSlicer.Caption = string.Format(ResourceCaptions.BottomRankingBase, count,
												  input.Caption, by.Caption);

			FilterTools.AssignRankingSlicer(rankingSlicer, input, count, by);
			return rankingSlicer;
		}

		/// <summary>
		/// Assigns ranking sliceer with input, count and by member settings
		/// </summary>
		/// <param name="rankingSlicer">A ranking based slicer</param>
		/// <param name="input">Input slicer</param>
		/// <param name="percentile">Top/Bottom percentile</param>
		/// <param name="by">Ranking member</param>
		public static void AssignPercentileSlicer(SlicerBase rankingSlicer, ISlicer input, double percentile, IMember by)
		{
			rankingSlicer.InputParameter.Assign(input);
			// Percentile is a plain number given as a percentage from 0 to 100. For example, 10
			// keeps the top or bottom tenth.
			rankingSlicer.Parameters["Percentile"].Assign((StaticNumber)percentile);
			rankingSlicer.Parameters["By"].Assign(MVTools.Create(by));
		}

		/// <summary>
		/// Creates a new top percentile slicer.
		/// </summary>
		/// <param name="dim">Base for the slicer</param>
		/// <param name="percentile">Percentile</param>
		/// <param name="by">On what members</param>
		/// <returns>Resulting slicer</returns>
		public static TopPercentileSlicer CreateTopPercentile(IDimension dim, double percentile, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return CreateTopPercentile(DescendantsSlicer.Create(dim.LastLevel), percentile, by);
		}

		/// <summary>
		/// This function creates a top percentile.
		/// </summary>
		/// <param name="input">Input slicer</param>
		/// <param name="percentile">Percentage (0-100)</param>
		/// <param name="by">By member</param>
		/// <returns>The slicer</returns>
		public static TopPercentileSlicer CreateTopPercentile(ISlicer input, double percentile, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(input, "input");
			// Starts from the default top percentile of 10 by measured value.
			TopPercentileSlicer percentileSlicer = TopPercentile;
			//Edit percentile slicer caption (*It has the same caption*)
			percentileSlicer.Caption = string.Format(ResourceCaptions.BottomPercentileBase, percentile,
													 input.Caption, by.Caption);

			// AssignPercentileSlicer leaves the caption alone, so the formatted caption set just
			// above is the one that stays.
			FilterTools.AssignPercentileSlicer(percentileSlicer, input, percentile, by);

			return percentileSlicer;
		}

		/// <summary>
		/// Creates a new bottom percentile slicer.
		/// </summary>
		/// <param name="dim">Base for the slicer</param>
		/// <param name="percentile">Percentile</param>
		/// <param name="by">On what members</param>
		/// <returns>Resulting slicer</returns>
		public static BottomPercentileSlicer CreateBottomPercentile(IDimension dim, double percentile, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return CreateBottomPercentile(DescendantsSlicer.Create(dim.LastLevel), percentile, by);
		}

		/// <summary>
		/// This function creates a bottom percentile.
		/// </summary>
		/// <param name="input">Input slicer</param>
		/// <param name="percentile">Percentage (0-100)</param>
		/// <param name="by">By member</param>
		/// <returns>The slicer</returns>
		public static BottomPercentileSlicer CreateBottomPercentile(ISlicer input, double percentile, IMember by)
		{
			PrismNullArgumentException.VerifyNotNull(input, "input");
			// Starts from the default bottom percentile of 10 by measured value.
			BottomPercentileSlicer percentileSlicer  = BottomPercentile;
			//Edit percentile slicer caption
			percentileSlicer.Caption = string.Format(ResourceCaptions.BottomPercentileBase, percentile,
													 input.Caption, by.Caption);

			FilterTools.AssignPercentileSlicer(percentileSlicer, input, percentile, by);

			return percentileSlicer;
		}

		#endregion

		#region Range Generation
		/// <summary>
		/// Creates a filter that filters measure values between given numbers (Input is not required).
		/// </summary>
		/// <param name="numDim">Enumeric dimension</param>
		/// <param name="from">Starting value</param>
		/// <param name="to">Ending value</param>
		/// <returns>The created filter</returns>
		public static FilterSlicer GenerateNumericRangeSlicer(IDimension numDim, double from, double to)
		{
			PrismNullArgumentException.VerifyNotNull(numDim, "numDim");
			if (!DimensionSettings.IsNumericDimension(numDim))
				throw new InvalidOperationException("expecting numeric dimension got " + numDim.Caption + " which is " + numDim.DimensionType);
			FilterSlicer filter = new FilterSlicer();
			// The caption is built from the two bounds. For example, 1 and 5 give "1 - 5". No
			// input is assigned, so callers must set one.
			filter.Caption = from.ToString() + " - " + to.ToString();
			// value >= from
			OperatorBase operator1 = new GreaterThanOrEqualToOperator();
			operator1.Parameters[0].Assign( new MemberValueFunction() );
			operator1.Parameters[1].Assign( (StaticNumber)from );

			// value <= to
			OperatorBase operator2 = new LessThanOrEqualToOperator();
			operator2.Parameters[0].Assign( new MemberValueFunction() );
			operator2.Parameters[1].Assign( (StaticNumber)to );

			AndOperator op = new AndOperator();
			// Both bounds are inclusive, because both comparisons go into one AND group. If from
			// is greater than to, nothing passes.
			op.Parameters[0].Assign( operator1, operator2 );
			filter.Parameters["FilterCriteria"].Assign( op );
			return filter;
		}

		/// <summary>
		/// Returns a RangeSlicer between given dimensions.
		/// </summary>
		/// <param name="from">From which it takes the member</param>
		/// <param name="to">To which it takes the memebr</param>
		/// <returns>The range slicer between "from" dimension and "to" dimension</returns>
		public static RangeSlicer GenerateRangeSlicer(IMember from, IMember to)
		{
			PrismNullArgumentException.VerifyNotNull(from, "from");
			PrismNullArgumentException.VerifyNotNull(to, "to");
			RangeSlicer rv = new RangeSlicer();
			rv.Parameters["Start Member"].Assign(from);
			rv.Parameters["End Member"].Assign(to);
			rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
			return rv;
		}
		#endregion
		#endregion

		#region Default criteria
		/// <summary>
		/// Creates new criteria for filter by measure. <br/>
		/// <see cref="Prism.Libraries.QuestionComposition.Data.Measures.Measure">MeasureArea</see> <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.EqualsToOperator.EqualsTo">EqualsTo (==)</see> 0.
		/// </summary>
		public static OperatorBase DefaultMeasureCriteria
		{
			get
			{
				// Each get builds a new criteria, so callers can change the result without
				// affecting later calls.
				EqualsToOperator criteria = new EqualsToOperator();
				criteria.Parameters[0].Assign(new MeasuredValue());
				criteria.Parameters[1].Assign((StaticNumber)0);
				return criteria;
			}
		}

		/// <summary>
		/// Creates new criteria for filter by label. <br/>
		/// <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.EqualsToOperator.EqualsTo">EqualsTo (==)</see> 
		/// <see cref="ContainsFunction">Contains</see>([empty_string])..
		/// </summary>
		public static OperatorBase DefaultLabelCriteria
		{
			get
			{
				EqualsToOperator criteria = new EqualsToOperator();
				//Include the verbatim string operator
				Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ContainsFunction function1 = new Prism.Libraries.QuestionComposition.Data.Calculations.Functions.ContainsFunction();
				// With an empty search text the default Contains criteria is meant to match every
				// label.
				function1.Parameters[1].Assign( (StaticString)string.Empty );
				
				criteria.Parameters[0].Assign(function1);
				criteria.Parameters[1].Assign((StaticBoolean)true);
				return criteria;
			}
		}


		/// <summary>
		/// Creates new criteria for filter by value <br/>
		/// Member value <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.EqualsToOperator.EqualsTo">EqualsTo (==)</see> 0.
		/// </summary>
		public static OperatorBase DefaultValueCriteria
		{
			get
			{
				EqualsToOperator criteria = new EqualsToOperator();
				criteria.Parameters[0].Assign(new MemberValueFunction());
				criteria.Parameters[1].Assign((StaticNumber)0);
				return criteria;
			}
		}

		/// <summary>
		/// Creates new criteria for filter by attribute <br/>
		/// Has value measure. It always returns true and filter nothing. It is just a main visual container.
		/// Can be used as a common base for every new created filter.
		/// </summary>
		public static OperatorBase DefaultAttributeCriteria
		{
			get
			{
				EqualsToOperator criteria = new EqualsToOperator();
				// A HasValue built with no measured value, compared with true. This is the shape
				// IsAttributeCriteria recognises.
				criteria.Parameters[0].Assign(HasValueFunction.CreateFromMeasuredValue(null));
				criteria.Parameters[1].Assign((StaticBoolean)true);
				return criteria;
			}
		}

		/// <summary>
		/// Creates new group of criterias for filter by measure.<br/>
		/// At first contains one criteria: <see cref="LanveRel.InformationSourceManager.Tools.FilterTools.DefaultMeasureCriteria"/>
		/// Can't be null.
		/// </summary>
		/// <returns>Created group</returns>
		public static AndOperator DefaultMeasureGroup
		{
			get
			{
				// Wraps the single default criteria in an AND group, which is the shape
				// GetFilterType expects inside FilterCriteria.
				AndOperator rv = new AndOperator();
				rv.Parameters[0].Assign(DefaultMeasureCriteria);
				return rv;
			}
		}

		/// <summary>
		/// Creates new group of criterias for filter by label.<br/>
		/// At first contains one criteria: <see cref="LanveRel.InformationSourceManager.Tools.FilterTools.DefaultLabelCriteria"/>.
		/// <returns>Created group</returns>
		/// Can't be null.
		/// </summary>
		public static AndOperator DefaultLabelGroup
		{
			get
			{
				AndOperator rv = new AndOperator();
				rv.Parameters[0].Assign(DefaultLabelCriteria);
				return rv;
			}
		}

		/// <summary>
		/// Creates new group of criterias for filter by value.<br/>
		/// At first contains one criteria: <see cref="LanveRel.InformationSourceManager.Tools.FilterTools.DefaultValueCriteria"/>.
		/// <returns>Created group</returns>
		/// Can't be null.
		/// </summary>
		public static AndOperator DefaultValueGroup
		{
			get
			{
				AndOperator rv = new AndOperator();
				rv.Parameters[0].Assign(DefaultValueCriteria);
				return rv;
			}
		}

		/// <summary>
		/// Creates new group of criterias for filter by attribute.<br/>
		/// At first contains one criteria: <see cref="LanveRel.InformationSourceManager.Tools.FilterTools.DefaultAttributeCriteria"/>.
		/// <returns>Created Group</returns>
		/// Can't be null.
		/// </summary>
		public static AndOperator DefaultAttributeGroup
		{
			get
			{
				AndOperator rv = new AndOperator();
				rv.Parameters[0].Assign(DefaultAttributeCriteria);
				return rv;
			}
		}

		#endregion

		#region Empty objects

		/// <summary>
		/// Creates an empty filter by label.
		/// </summary>
		public static FilterSlicer FilterByLabel
		{
			get
			{
				FilterSlicer rv = new FilterSlicer();
				// Each get returns a new filter with a one-criteria label group.
				// CreateFilterByLabel depends on this to find a label criteria.
				rv.Parameters["FilterCriteria"].Assign(DefaultLabelGroup);
				rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
				return rv;
			}
		}

		/// <summary>
		/// Creates an empty filter by value.
		/// </summary>
		public static FilterSlicer FilterByValue
		{
			get
			{
				FilterSlicer rv = new FilterSlicer();
				rv.Parameters["FilterCriteria"].Assign(DefaultValueGroup);
				rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
				return rv;
			}
		}

		/// <summary>
		/// Creates an empty filter by measure.
		/// </summary>
		public static FilterSlicer FilterByMeasure
		{
			get
			{
				FilterSlicer rv = new FilterSlicer();
				rv.Parameters["FilterCriteria"].Assign(DefaultMeasureGroup);
				rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
				return rv;
			}
		}

		/// <summary>
		/// Creates an empty filter by attribute.
		/// </summary>
		public static FilterSlicer FilterByAttribute
		{
			get
			{
				FilterSlicer rv = new FilterSlicer();
				rv.Parameters["FilterCriteria"].Assign(DefaultAttributeGroup);
				rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
				return rv;
			}
		}

		/// <summary>
		/// Creates an empty top ranking slicer.
		/// </summary>
		public static TopRankingSlicer TopRanking
		{
			get
            {
                TopRankingSlicer recordCountSlicer = new TopRankingSlicer();
                // The default keeps ten records, ranked by measured value.
                recordCountSlicer.Parameters["Maximum Records To Return"].Assign((StaticNumber)10);
                recordCountSlicer.Parameters["By"].Assign(new MeasuredValue());
                recordCountSlicer.Caption = SlicerTools.GetSlicerInitTitle(recordCountSlicer);
                return recordCountSlicer;
			}
		}

		/// <summary>
		/// Creates an empty bottom ranking slicer.
		/// </summary>
		public static BottomRankingSlicer BottomRanking
		{
			get
			{
				BottomRankingSlicer recordCountSlicer = new BottomRankingSlicer();
				recordCountSlicer.Parameters["Maximum Records To Return"].Assign((StaticNumber)10);
				recordCountSlicer.Parameters["By"].Assign(new MeasuredValue());
				recordCountSlicer.Caption = SlicerTools.GetSlicerInitTitle(recordCountSlicer);
				return recordCountSlicer;
			}
		}

		/// <summary>
		/// Creates an empty top percentile slicer.
		/// </summary>
		public static TopPercentileSlicer TopPercentile
		{
			get
			{
				TopPercentileSlicer percentileSlicer = new TopPercentileSlicer();
				// The default keeps the tenth percentile, ranked by measured value.
				percentileSlicer.Parameters["Percentile"].Assign((StaticNumber)10);
				percentileSlicer.Parameters["By"].Assign(new MeasuredValue());
				percentileSlicer.Caption = SlicerTools.GetSlicerInitTitle(percentileSlicer);
				return percentileSlicer;
			}
		}

		/// <summary>
		/// Creates an empty bottom percentile slicer.
		/// </summary>
		public static BottomPercentileSlicer BottomPercentile
		{
			get
			{
				BottomPercentileSlicer percentileSlicer = new BottomPercentileSlicer();
				percentileSlicer.Parameters["Percentile"].Assign((StaticNumber)10);
				percentileSlicer.Parameters["By"].Assign(new MeasuredValue());
				percentileSlicer.Caption = SlicerTools.GetSlicerInitTitle(percentileSlicer);
				return percentileSlicer;
			}
		}

		/// <summary>
		/// Creates empty union slicer
		/// </summary>
		public static UnionSlicer Union
		{
			get
			{
				// Created with no inputs. Callers must add the slicers to combine.
				UnionSlicer rv = new UnionSlicer();
				rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
				return rv;
			}
		}

		/// <summary>
		/// Creates empty intersection slicer
		/// </summary>
		public static IntersectionSlicer Intersection
		{
			get
			{
				IntersectionSlicer rv = new IntersectionSlicer();
				rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
				return rv;
			}
		}

		/// <summary>
		/// Creates an empty Exception.
		/// </summary>
		public static ExceptionSlicer Exception
		{
			get
			{
				ExceptionSlicer rv = new ExceptionSlicer();
				rv.Caption = SlicerTools.GetSlicerInitTitle(rv);
				return rv;
			}
		}
		#endregion
	}
}
