/*
 * Translates slicers, which select members of one dimension, into trees of MDX object-model
 * elements built by MDXElementFactory. The public Translate dispatches on the slicer's lower-cased
 * full type name to a private method per slicer type. Each of these returns a
 * SlicerTranslationResult holding the root element. For slicers fed by other slicers, the result
 * also holds SlicerTranslationInput records naming the parameter slots that the input's
 * translation must fill. Translate fills those slots itself only when translateInput is true, and
 * it then wraps the result in an Except if the slicer has members to exclude. Along the way, flags
 * and the SlicersNotToTranslateAsNamedSet dictionary on the shared TranslationInfo are updated.
 */
using System;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.AbstractLanguage.Tools;
using ParameterCollection = Prism.Runtime.UAS.AbstractLanguage.Tools.ParameterCollection;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	/// Every member is static and the only field is a constant, so all state that persists between
	/// calls lives in the TranslationInfo passed down each call.
	/// </summary>
	internal sealed class SlicerTranslator
	{

		/// <summary>
		/// Lower-case prefix matched against the lower-cased runtime type name in Translate, so
		/// only slicer types from this namespace branch can be dispatched; any other type reaches
		/// the default case and throws.
		/// </summary>
		private const string DATA_NAMESPACE = "prism.libraries.questioncomposition.data";

		/// <summary>
		/// Builds Range(start, Lead(start, count)), so the set runs forward from the start member;
		/// with a count of 3 it spans the start member and the three members that follow it.
		/// </summary>
		private static SlicerTranslationResult Translate_AfterSlicer(AfterSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			// The start member is translated once and the same element instance is placed both
			// inside Lead and as the range's first bound.
			IElement startMemberElement = MemberExpressionTranslator.Translate(slicer.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression, slicer.Dimensionality, scope, null, tInfo);
			
			IElement leadFunction = MDXElementFactory.CreateElement("Lead");
			leadFunction.Parameters[0].Value = startMemberElement;
			// The member count may be any numeric expression, not only a constant, because it goes
			// through the numeric translator.
			leadFunction.Parameters[1].Value = NumericExpressionTranslator.Translate(slicer.Parameters["Member Count"].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);
			IElement rangeElement = MDXElementFactory.CreateElement("Range");
			rangeElement.Parameters[0].Value = startMemberElement;
			rangeElement.Parameters[1].Value = leadFunction;

			return new SlicerTranslationResult(rangeElement);
		}

		/// <summary>
		/// Mirror of Translate_AfterSlicer: Range(Lag(start, count), start), so the set ends at the
		/// start member and reaches count members back.
		/// </summary>
		private static SlicerTranslationResult Translate_BeforeSlicer(BeforeSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			IElement startMemberElement = MemberExpressionTranslator.Translate(slicer.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression, slicer.Dimensionality, scope, null, tInfo);
			
			IElement lagFunction = MDXElementFactory.CreateElement("Lag");
			lagFunction.Parameters[0].Value = startMemberElement;
			lagFunction.Parameters[1].Value = NumericExpressionTranslator.Translate(slicer.Parameters["Member Count"].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);
			IElement rangeElement = MDXElementFactory.CreateElement("Range");
			// Lag goes in the first slot so the earlier member is the lower bound of the range.
			rangeElement.Parameters[0].Value = lagFunction;
			rangeElement.Parameters[1].Value = startMemberElement;

			return new SlicerTranslationResult(rangeElement);
		}

		/// <summary>
		/// Produces an element whose first slot is left open for the input slicer; the shape of the
		/// element depends on the optional Include Ancestor flag.
		/// </summary>
		private static SlicerTranslationResult Translate_SubTreeSlicer(SubTreeSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{

			bool includeAncestor = false;
			// An unassigned flag counts as false.
			if (slicer.Parameters["Include Ancestor"].IsAssigned)
			{
				// The value must be a StaticBoolean; any other assignable type makes this cast
				// throw.
				includeAncestor = (bool)(StaticBoolean)slicer.Parameters["Include Ancestor"].Value.AsIAssignable;
			}

			// The input slicer is not translated here; it is only registered so that Translate or
			// the caller can fill the open slot later.
			ISlicer inputSlicer = (ISlicer)slicer.InputParameter.Value.AsIAssignable;
			SlicerTranslationInput slicerInputInfo = new SlicerTranslationInput(inputSlicer);

			IElement descendantsSlicerFunction = null;

			if (includeAncestor)
			{
				descendantsSlicerFunction = MDXElementFactory.CreateElement("DescendantsSet");
				// Only slot 0 is registered for the input, and the second parameter of
				// DescendantsSet is not set on this path.
				slicerInputInfo.TargetParameters.Add(descendantsSlicerFunction.Parameters[0]);

				SlicerTranslationResult result = new SlicerTranslationResult(descendantsSlicerFunction);
				result.SlicerInputInfo.Add(slicerInputInfo);
				return result;
			}
			else
			{
				//1. Descendants element for hierarchy's root member.
				IElement descendantsElement = MDXElementFactory.CreateElement("Descendants");
				// The descendants are taken from the member built from the bare dimension name.
				descendantsElement.Parameters[0].Value = TranslationHelper.CreateMember(((Dimension)slicer.Dimensionality).Name);

				//2. Subset and add one to element.
				IElement subsetFunction = MDXElementFactory.CreateElement("Subset");
				subsetFunction.Parameters[0].Value = descendantsElement;
				// The factory result is cast to StaticNumericElement so that its Value can be set;
				// Subset then starts at index 1, and with MDX's zero-based Subset the element at
				// position 0 is skipped.
				StaticNumericElement addOneElement = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
				addOneElement.Value = 1;
				subsetFunction.Parameters[1].Value = addOneElement;

				//3. GenerateSet element to repeat over slicer input member.
				IElement generateSetElement = MDXElementFactory.CreateElement("GenerateSet");
				// The Subset expression is the per-item set of GenerateSet, while slot 0, the set
				// to iterate, is left for the input slicer.
				generateSetElement.Parameters[1].Value = subsetFunction;
				slicerInputInfo.TargetParameters.Add(generateSetElement.Parameters[0]);

				SlicerTranslationResult result = new SlicerTranslationResult(generateSetElement);
				result.SlicerInputInfo.Add(slicerInputInfo);
				return result;
			}
		}


		/// <summary>
		/// Single-element translation with no input slicers: the Ancestor member expression becomes
		/// the argument of Children.
		/// </summary>
		private static SlicerTranslationResult Translate_ChildrenSlicer(ChildrenSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			IElement childrenSlicerFunction = MDXElementFactory.CreateElement("Children");
			childrenSlicerFunction.Parameters[0].Value = MemberExpressionTranslator.Translate(slicer.Parameters["Ancestor"].Value.AsIAssignable as IMemberExpression, slicer.Dimensionality, scope, null, tInfo);

			return new SlicerTranslationResult(childrenSlicerFunction);
		}

		/// <summary>
		/// Unions the slicers in the first parameter's collection; the result leaves one open slot
		/// for each input, so the inputs themselves are translated elsewhere.
		/// </summary>
		private static SlicerTranslationResult Translate_UnionSlicer(UnionSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{

			// Inputs come from Parameters[0] as a collection, not from InputParameter.
			AssignableCollection assignableCollection = slicer.Parameters[0].Value.AsCollection;
			// With a single input no Union is needed, so that input is translated in full and its
			// result returned as this slicer's result.
			if (assignableCollection.Count == 1)
			{
				//1-member union
				ISlicer unionInputSlicer = assignableCollection[0] as ISlicer;
				return Translate(unionInputSlicer, scope, axis, tInfo); // SOLO 1 ELEMENTO EN LA COLECCIÓN, ES EL QUE HAY QUE TRADUCIR
			}
			else if (assignableCollection.Count == 2)
			{
				//2-member union
				((ISlicer)assignableCollection[0]).GetLevels();
				((ISlicer)assignableCollection[1]).GetLevels();
				// Two inputs: one Union element with both slots open, one input record each.
				IElement unionFunction = MDXElementFactory.CreateElement("Union");

				SlicerTranslationResult results = new SlicerTranslationResult(unionFunction);
				SlicerTranslationInput unionInput0 = new SlicerTranslationInput(assignableCollection[0] as ISlicer);
				unionInput0.TargetParameters.Add(unionFunction.Parameters[0]);
				results.SlicerInputInfo.Add(unionInput0);

				SlicerTranslationInput unionInput1 = new SlicerTranslationInput(assignableCollection[1] as ISlicer);
				unionInput1.TargetParameters.Add(unionFunction.Parameters[1]);
				results.SlicerInputInfo.Add(unionInput1);

				return results;
			}
			else
			{
				//with more than 2 members

				SlicerTranslationResult results = new SlicerTranslationResult();
				// Holds the Union built in the previous pass; null means the loop is in its first
				// pass.
				IElement firstUnionFunctionElement = null;


				// Builds a left-deep chain; for inputs A, B, C, D, pass 0 makes Union(A, B), pass
				// 1 makes Union(prev, C) and pass 2 makes Union(prev, D), giving three Union
				// elements and four input records. With zero inputs the loop never runs and
				// TranslationElement stays null.
				for (int i = 0; i < assignableCollection.Count - 1; i++)
				{

					IElement unionFunction = MDXElementFactory.CreateElement("Union");

					if (firstUnionFunctionElement == null)
					{
						SlicerTranslationInput unionInput0 = new SlicerTranslationInput(assignableCollection[i] as ISlicer);
						unionInput0.TargetParameters.Add(unionFunction.Parameters[0]);
						results.SlicerInputInfo.Add(unionInput0);
					}
					else
					{
						// After the first pass the left slot holds the previous Union, so only the
						// right slot needs an input record.
						unionFunction.Parameters[0].Value = firstUnionFunctionElement;
					}

					SlicerTranslationInput unionInput1 = new SlicerTranslationInput(assignableCollection[i + 1] as ISlicer);
					unionInput1.TargetParameters.Add(unionFunction.Parameters[1]);
					results.SlicerInputInfo.Add(unionInput1);

					firstUnionFunctionElement = unionFunction;

				}

				// The last Union built is the root of the chain and wraps all the others.
				results.TranslationElement = firstUnionFunctionElement;
				return results;
			}
		}

		/// <summary>
		/// Same structure as Translate_UnionSlicer, with Intersect elements: one input is
		/// translated directly, two fill one Intersect, and more build a left-deep chain of
		/// Intersect elements.
		/// </summary>
		private static SlicerTranslationResult Translate_IntersectionSlicer(IntersectionSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			AssignableCollection assignableCollection = slicer.Parameters[0].Value.AsCollection;
			if (assignableCollection.Count == 1)
			{
				ISlicer intersectionInputSlicer = assignableCollection[0] as ISlicer;
				return Translate(intersectionInputSlicer, scope, axis, tInfo); ; // SOLO 1 ELEMENTO EN LA COLECCIÓN, ES EL QUE HAY QUE TRADUCIR
			}
			else if (assignableCollection.Count == 2)
			{
				((ISlicer)assignableCollection[0]).GetLevels();
				((ISlicer)assignableCollection[1]).GetLevels();
				IElement intersectionFunction = MDXElementFactory.CreateElement("Intersect");
				
				SlicerTranslationResult results = new SlicerTranslationResult(intersectionFunction);
				SlicerTranslationInput intersectInput0 = new SlicerTranslationInput(assignableCollection[0] as ISlicer);
				intersectInput0.TargetParameters.Add(intersectionFunction.Parameters[0]);
				results.SlicerInputInfo.Add(intersectInput0);

				SlicerTranslationInput intersectInput1 = new SlicerTranslationInput(assignableCollection[1] as ISlicer);
				intersectInput1.TargetParameters.Add(intersectionFunction.Parameters[1]);
				results.SlicerInputInfo.Add(intersectInput1);

				return results;
			}
			else
			{
				//with more than 2 members
				
				SlicerTranslationResult results = new SlicerTranslationResult();
				IElement firstIntersectionFunctionElement = null;

				// For inputs A, B, C this makes Intersect(A, B) and then Intersect(prev, C); the
				// root is the last element built.
				for (int i = 0; i < assignableCollection.Count - 1; i++)
				{
					IElement intersectionFunction = MDXElementFactory.CreateElement("Intersect");

					if (firstIntersectionFunctionElement == null)
					{
						SlicerTranslationInput intersectInput0 = new SlicerTranslationInput(assignableCollection[i] as ISlicer);
						intersectInput0.TargetParameters.Add(intersectionFunction.Parameters[0]);
						results.SlicerInputInfo.Add(intersectInput0);
					}
					else
					{
						intersectionFunction.Parameters[0].Value = firstIntersectionFunctionElement;
					}

					SlicerTranslationInput intersectInput1 = new SlicerTranslationInput(assignableCollection[i + 1] as ISlicer);
					intersectInput1.TargetParameters.Add(intersectionFunction.Parameters[1]);
					results.SlicerInputInfo.Add(intersectInput1);

					firstIntersectionFunctionElement = intersectionFunction;
				}

				// With zero inputs TranslationElement stays null, as in the union case.
				results.TranslationElement = firstIntersectionFunctionElement;
				return results;
			}
		}

		/// <summary>
		/// Builds Except(input, exception). The exception set is translated in full right away,
		/// while the main input is left as an open slot.
		/// </summary>
		private static SlicerTranslationResult Translate_ExceptionSlicer(ExceptionSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			IElement exceptFunction = MDXElementFactory.CreateElement("Except");
			ISlicer exceptionInputElement = slicer.Parameters["Exception"].Value.AsIAssignable as ISlicer;
			// translateInput is true here, so the exception slicer's own inputs are filled
			// recursively and its element is complete when placed.
			exceptFunction.Parameters[1].Value = Translate(exceptionInputElement, scope, axis, tInfo, true).TranslationElement;

			SlicerTranslationResult results = new SlicerTranslationResult(exceptFunction);
			// The main input sits in the first Except slot and is recorded by UniqueID for later
			// filling.
			ISlicer slicerInputElement = (ISlicer) slicer.InputParameter.Value.AsIAssignable;
			SlicerTranslationInput exceptInput = new SlicerTranslationInput(slicerInputElement);
			exceptInput.TargetParameters.Add(exceptFunction.Parameters[0]);
			results.SlicerInputInfo.Add(exceptInput);

			return results;
		}

		/// <summary>
		/// Builds PeriodsToDate(level, period), leaving the period out when it is not assigned.
		/// </summary>
		private static SlicerTranslationResult Translate_PeriodsToDateSlicer(PeriodsToDateSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			IElement periodsToDateSlicerFunction = MDXElementFactory.CreateElement("PeriodsToDate");
			// The Time Level parameter is required here; it is read without an IsAssigned check.
			periodsToDateSlicerFunction.Parameters[0].Value = NonSlicerTranslator.Translate(slicer.Parameters["Time Level"].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);

			// Only an assigned Time Period fills the second slot.
			if (slicer.Parameters["Time Period"].IsAssigned)
			{
				periodsToDateSlicerFunction.Parameters[1].Value = MemberExpressionTranslator.Translate(slicer.Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, slicer.Dimensionality, scope, null, tInfo);
			}
			else if (!tInfo.SlicersNotToTranslateAsNamedSet.ContainsKey(slicer.UniqueID))
			{
				// Without an explicit period the slicer is recorded in
				// SlicersNotToTranslateAsNamedSet; the ContainsKey check keeps each UniqueID in it
				// once when the same slicer is translated again.
				tInfo.SlicersNotToTranslateAsNamedSet.Add(slicer.UniqueID, slicer);
			}

			return new SlicerTranslationResult(periodsToDateSlicerFunction);
		}

		/// <summary>
		/// Builds Filter(input, condition); the input set is left as an open slot.
		/// </summary>
		private static SlicerTranslationResult Translate_FilterSlicer(FilterSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			IElement filterSlicerFunction = MDXElementFactory.CreateElement("Filter");

			// The conditions in Parameters[1] are given as one collection to a new OrOperator, so
			// a member passes the filter when any one condition holds.
			AssignableCollection conditions = slicer.Parameters[1].Value.AsCollection;
			OrOperator testCondition = new OrOperator();
			testCondition.Parameters[0].Assign(conditions);
            // Slicer is added to the caller's scope flags, and the slicer's DimensionalScope is
            // passed so that the condition can be evaluated against it.
            filterSlicerFunction.Parameters[1].Value = BooleanTranslator.Translate(testCondition, slicer.Dimensionality, scope | TranslationScope.Slicer, slicer.DimensionalScope, tInfo);

			SlicerTranslationResult results = new SlicerTranslationResult(filterSlicerFunction);
			ISlicer slicerInputElement = slicer.InputParameter.Value.AsIAssignable as ISlicer;
			SlicerTranslationInput exceptInput = new SlicerTranslationInput(slicerInputElement);
			exceptInput.TargetParameters.Add(filterSlicerFunction.Parameters[0]);
			results.SlicerInputInfo.Add(exceptInput);

			return results;
		}

		/// <summary>
		/// Shared by the TopCount, BottomCount, TopPercent and BottomPercent slicers, named by
		/// elementFunctionType. Parameters[1] is the count or percent, Parameters[2] holds one or
		/// more measured values, and Parameters[3] is an optional level used when Parameters[0] is
		/// not assigned.
		/// </summary>
		private static SlicerTranslationResult Translate_TopBottomSlicer(ISlicer slicer, string elementFunctionType, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			DimensionDictionary localDimensionDictionary = new DimensionDictionary();
			localDimensionDictionary.Add(slicer.Dimensionality);
			IElement function = null;
			// Collects every slot that must receive the input slicer's set; they are all added to
			// one input record at the end.
			ParameterCollection threshingParameters = new ParameterCollection();

			// Descendants mode applies only when Parameters[0] is unassigned and Parameters[3] is
			// assigned; in that mode the ranked set comes from the level and no slot is left for
			// the input.
			bool includeDescendants = !slicer.Parameters[0].IsAssigned && slicer.Parameters[3].IsAssigned;
			// Cleared when any measured-value translation reports explicit currents; this decides
			// the registration in SlicersNotToTranslateAsNamedSet at the end.
			bool hasNoExplicitCurrents = true;

			// One measured value gives a single ranking element; more than one gives one ranking
			// per measured value, intersected together.
			if (slicer.Parameters[2].Value.Count == 1) //Ranking slicer, only one parameter to evaluate.
			{
				function = MDXElementFactory.CreateElement(elementFunctionType);

				if (includeDescendants)
				{
					// The ranked set becomes Descendants(<dimension>.CurrentMember, level), built
					// from the dimension name and the translated Parameters[3].
					IElement descendantsFunction = MDXElementFactory.CreateElement("Descendants");
					string dimensionValue = (slicer.Dimensionality as Dimension).Name;
                    IElement rangeMemberElement = TranslationHelper.CreateMember(dimensionValue + ".CurrentMember");

					descendantsFunction.Parameters[0].Value = rangeMemberElement;
					descendantsFunction.Parameters[1].Value = NonSlicerTranslator.Translate(slicer.Parameters[3].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);

					function.Parameters[0].Value = descendantsFunction;
				}
				else
				{
					// Without descendants, slot 0 stays open for the input slicer.
					threshingParameters.Add(function.Parameters[0]);
				}

				// Parameters[1] is the count or percent, as given by elementFunctionType.
				function.Parameters[1].Value = NonSlicerTranslator.Translate(slicer.Parameters[1].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);

				MeasuredValue measuredValue = slicer.Parameters[2].Value.AsIAssignable as MeasuredValue;
				MeasuredValueTranslationResult measuredValueResult = MeasuredValueTranslator.Translate(measuredValue, slicer.Dimensionality, scope | TranslationScope.Slicer, slicer.DimensionalScope, tInfo);
				function.Parameters[2].Value = measuredValueResult.TranslationElement;

				// Any explicit current reported by the measured value clears
				// hasNoExplicitCurrents.
				if (measuredValueResult.ExplicitCurrents.Count > 0)
				{
					hasNoExplicitCurrents = false;
				}
			}
			else
			{ //slicer.Parameters[2].Value.Count > 1 In this case, it's pull-up
				// Several measured values: each one gets its own ranking element, and the rankings
				// are joined by Intersect.
				IAssignable[] measuredValueExps = slicer.Parameters[2].Value.AsIAssignableArray;

				// Template element: the count and, in descendants mode, the Descendants set are
				// set here before any clone is taken, and each clone then gets its own measured
				// value in slot 2.
				IElement topBottomElement = MDXElementFactory.CreateElement(elementFunctionType);
				topBottomElement.Parameters[1].Value = NonSlicerTranslator.Translate(slicer.Parameters[1].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);


				IElement descendantsFunction = null;
				if (includeDescendants)
				{
					descendantsFunction = MDXElementFactory.CreateElement("Descendants");
					string dimensionValue = (slicer.Dimensionality as Dimension).Name;
                    IElement rangeMemberElement = TranslationHelper.CreateMember(dimensionValue + ".CurrentMember");

					descendantsFunction.Parameters[0].Value = rangeMemberElement;
					descendantsFunction.Parameters[1].Value = NonSlicerTranslator.Translate(slicer.Parameters[3].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);
                    topBottomElement.Parameters[0].Value = descendantsFunction;
				}

				tInfo.Clone();

				// For measured values M0, M1, M2, pass 0 builds Intersect(rank(M0), rank(M1)) and
				// pass 1 builds Intersect(prev, rank(M2)), so a member must rank under every
				// measured value.
				IElement previousTopBottomSliderElement = null;
				for (int i = 0; i < measuredValueExps.Length - 1; i++)
				{
					 IElement intersectionFunction = MDXElementFactory.CreateElement("Intersect");

					 if (previousTopBottomSliderElement == null)
					 {
						 // The first pass needs a separate clone for the left operand; later
						 // passes reuse the previous Intersect there.
						 IElement topBottomElementClone = topBottomElement.ShallowClone();
                         MeasuredValue measuredValue = measuredValueExps[i] as MeasuredValue;
                         MeasuredValueTranslationResult measuredValueResult = MeasuredValueTranslator.Translate(measuredValue, slicer.Dimensionality, scope | TranslationScope.Slicer, slicer.DimensionalScope, tInfo);
                         topBottomElementClone.Parameters[2].Value = measuredValueResult.TranslationElement;

                         if (measuredValueResult.ExplicitCurrents.Count > 0)
                         {
                             hasNoExplicitCurrents = false;
                         }

                         intersectionFunction.Parameters[0].Value = topBottomElementClone;
						 // Outside descendants mode, each clone's slot 0 is recorded so the input
						 // set reaches every ranking in the chain.
						 if (!includeDescendants)
						 {
							 threshingParameters.Add(topBottomElementClone.Parameters[0]);
						 }
					 }
					 else
					 {
						 intersectionFunction.Parameters[0].Value = previousTopBottomSliderElement;
					 }

                     // A new clone for the right operand of each pass, carrying the next measured
                     // value.
                     IElement topBottomElementClone2 = topBottomElement.ShallowClone();
                     MeasuredValue measuredValue2 = measuredValueExps[i+1] as MeasuredValue;
                     MeasuredValueTranslationResult measuredValueResult2 = MeasuredValueTranslator.Translate(measuredValue2, slicer.Dimensionality, scope | TranslationScope.Slicer, slicer.DimensionalScope, tInfo);
                     topBottomElementClone2.Parameters[2].Value = measuredValueResult2.TranslationElement;

                     if (measuredValueResult2.ExplicitCurrents.Count > 0)
                     {
                         hasNoExplicitCurrents = false;
                     }

                     intersectionFunction.Parameters[1].Value = topBottomElementClone2;
                        if (!includeDescendants)
                        {
                            threshingParameters.Add(topBottomElementClone2.Parameters[0]);
                        }

					 previousTopBottomSliderElement = intersectionFunction;
				}

                // The root is the last Intersect built.
                function = previousTopBottomSliderElement;
			}
			
			SlicerTranslationResult returnValue = new SlicerTranslationResult(function);
			// Without an assigned input no record is added; in descendants mode the record is
			// added but holds no target slots.
			if (slicer.InputParameter.IsAssigned)
			{
				ISlicer inputSlicerElement = slicer.InputParameter.Value.AsIAssignable as ISlicer;
				SlicerTranslationInput rankInput = new SlicerTranslationInput(inputSlicerElement);
				// One input record lists every open slot, so a single translation of the input
				// fills them all.
				for (int i = 0; i < threshingParameters.Count; i++)
				{
					rankInput.TargetParameters.Add(threshingParameters[i]);
				}
				returnValue.SlicerInputInfo.Add(rankInput);
			}

			// A slicer whose measured values use explicit currents is recorded in
			// SlicersNotToTranslateAsNamedSet, once per UniqueID.
			if (!hasNoExplicitCurrents && !tInfo.SlicersNotToTranslateAsNamedSet.ContainsKey(slicer.UniqueID))
			{
				tInfo.SlicersNotToTranslateAsNamedSet.Add(slicer.UniqueID, slicer);
			}

			return returnValue;
		}

		/// <summary>
		/// Handles two forms: descendants of an input set when InputParameter is assigned, or the
		/// members of a level when it is not. Unsupported shapes return null.
		/// </summary>
		private static SlicerTranslationResult Translate_DescendantsSlicer(DescendantsSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			if (slicer.InputParameter.IsAssigned)//"Descendants" de Set
			{
				// Only a slicer input is handled; any other assigned input gives a null result.
				if (slicer.InputParameter.Value.AsIAssignable is ISlicer)
				{
					IElement descendantsSlicerFunction;

					// A numeric second parameter selects the numeric-level form; anything else is
					// translated as a level through the non-slicer translator.
					if (slicer.Parameters[1].Value.AsIAssignable is INumericExpression)
					{
						descendantsSlicerFunction = MDXElementFactory.CreateElement("DescendantsNumericLevel");
						descendantsSlicerFunction.Parameters[1].Value = NumericExpressionTranslator.Translate(slicer.Parameters[1].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);
					}
					else
					{
						descendantsSlicerFunction = MDXElementFactory.CreateElement("DescendantsSet");
						descendantsSlicerFunction.Parameters[1].Value = NonSlicerTranslator.Translate(slicer.Parameters[1].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);
					}

					SlicerTranslationInput descendantsInput = new SlicerTranslationInput(slicer.InputParameter.Value.AsIAssignable as ISlicer);
					// Slot 0 receives the input set once it is translated.
					descendantsInput.TargetParameters.Add(descendantsSlicerFunction.Parameters[0]);

					SlicerTranslationResult result = new SlicerTranslationResult(descendantsSlicerFunction);
					result.SlicerInputInfo.Add(descendantsInput);

					return result;
				}
				else
				{
					return null;
				}
			}
			else //"Descendants" de level
			{
				if (slicer.Parameters[1].Value.AsIAssignable is ILevel)
				{
					// Scope is tested as a bit flag, and the dimension must be on the query's rows
					// or columns; only then are descendants built from the dimension rather than
					// the bare level members.
					if (((scope & TranslationScope.CalculatedMember) == TranslationScope.CalculatedMember) && (tInfo.UalQuery.Rows.Dimensions.Contains(slicer.Dimensionality.UniqueName) || tInfo.UalQuery.Columns.Dimensions.Contains(slicer.Dimensionality.UniqueName)))
					{
						((SlicerBase)slicer).GetLevels().SortByOrdinal();

						IElement descendantsSlicerFunction = MDXElementFactory.CreateElement("DescendantsSet");

						// The starting set is built from the dimension name and does not use any
						// input slicer.
						descendantsSlicerFunction.Parameters[0].Value = TranslationHelper.CreateSetFromMember(slicer.Dimensionality.Name);
						descendantsSlicerFunction.Parameters[1].Value = NonSlicerTranslator.Translate(slicer.Parameters[1].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);

						return new SlicerTranslationResult(descendantsSlicerFunction);
					}
					else
					{
						// Outside that case, the result is simply all members of the level.
						IElement membersMetadataFunction = MDXElementFactory.CreateElement("MembersMetadata");
						membersMetadataFunction.Parameters[0].Value = NonSlicerTranslator.Translate(slicer.Parameters[1].Value.AsIAssignable, slicer.Dimensionality, scope, null, tInfo);
						return new SlicerTranslationResult(membersMetadataFunction);
					}
				}
				else
				{
					return null;
				}
			}
		}

		
		/// <summary>
		/// Builds StrToMember(IIF(IsNull(member), trueText, falseText)), so a null member can be
		/// swapped for an alternative chosen when the query runs.
		/// </summary>
		private static IElement Wrap_StrToMemberIifMemberIsNull(IElement memberElement, IElement trueElement, IElement falseElement, bool useDoubleQuotes)
		{
            IElement IsNullElement = MDXElementFactory.CreateElement("IsNull");
            IsNullElement.Parameters[0].Value = memberElement;

			// Both branch values go through Wrap_IIfString, so they become quoted strings unless
			// they are already IIFString elements.
			IElement newMemberElement = Wrap_IIfString(IsNullElement, trueElement, falseElement, useDoubleQuotes);
			IElement strToMemberElement = MDXElementFactory.CreateElement("StrToMember");
			strToMemberElement.Parameters[0].Value = newMemberElement;
			return strToMemberElement;
		}

		/// <summary>
		/// Builds an IIFString whose branches are string literals holding the branch elements'
		/// text. An IIFString branch is kept as it is, so nested IIFs compose without being quoted
		/// twice.
		/// </summary>
		private static IElement Wrap_IIfString(IElement boolElement, IElement trueElement, IElement falseElement, bool useDoubleQuotes)
		{
			// Doubled quotes are for text placed inside an outer string literal; for example, a
			// member [D].[M] becomes ""[D].[M]"" instead of "[D].[M]".
			string doubleQuote = useDoubleQuotes ? "\"\"" : "\"";
			IElement newElement = MDXElementFactory.CreateElement("IIFString");
			newElement.Parameters[0].Value = boolElement;

			// Text is taken from StringValue() of the branch element.
			if (trueElement.Name != "IIFString")
			{
				var newStepElementStringValue = doubleQuote + trueElement.StringValue() + doubleQuote;
				newElement.Parameters[1].Value = StaticStringElement.Create(newStepElementStringValue);
			}
			else
			{
				newElement.Parameters[1].Value = trueElement;
			}

			if (falseElement.Name != "IIFString")
			{
				string newStepElementStringValue = doubleQuote + falseElement.StringValue() + doubleQuote;
				newElement.Parameters[2].Value = StaticStringElement.Create(newStepElementStringValue);
			}
			else
			{
				newElement.Parameters[2].Value = falseElement;
			}

			return newElement;
		}

		/// <summary>
		/// Builds IIFString(cond, "NULL", member1:member2). The condition is true when member1's
		/// level has a greater ordinal than member2's, or when both are on the same level and
		/// member1 ranks after member2 among that level's members.
		/// </summary>
		private static IElement Wrap_EmptyRangeWhenMembersMisordered(IElement member1, IElement member2, bool useDoubleQuotes)
		{
			var levelMember1Element = MDXElementFactory.CreateElement("LevelMember");
			levelMember1Element.Parameters[0].Value = member1;

			var levelMember2Element = MDXElementFactory.CreateElement("LevelMember");
			levelMember2Element.Parameters[0].Value = member2;

			//Checking whether level of member 1 has lower ordinal than level of member2.
			var ordinalOfMember1 = MDXElementFactory.CreateElement("Ordinal");
			// Ordinals of the two members' levels; a greater ordinal for member1 is the first
			// misordering case.
			ordinalOfMember1.Parameters[0].Value = levelMember1Element;

			var ordinalOfMember2 = MDXElementFactory.CreateElement("Ordinal");
			ordinalOfMember2.Parameters[0].Value = levelMember2Element;

			var greaterThanLevelsToCompareElement = MDXElementFactory.CreateElement("GreaterThan");
			greaterThanLevelsToCompareElement.Parameters[0].Value = ordinalOfMember1;
			greaterThanLevelsToCompareElement.Parameters[1].Value = ordinalOfMember2;

			//Checking if member1's belonging to level 1 has higher rank than member2's belonging to level 2.
			var areMembersInTheSameLevelElement = MDXElementFactory.CreateElement("Is");
			// Compares the two levels for identity, so the rank test below applies only within one
			// level.
			areMembersInTheSameLevelElement.Parameters[0].Value = levelMember1Element;
			areMembersInTheSameLevelElement.Parameters[1].Value = levelMember2Element;

			var membersOfLevel1 = MDXElementFactory.CreateElement("MembersMetadata");
			membersOfLevel1.Parameters[0].Value = levelMember1Element;

			// Each member is ranked as a tuple within the members of its own level.
			var rankOfMember1 = MDXElementFactory.CreateElement("Rank");
			rankOfMember1.Parameters[0].Value = TranslationHelper.CreateTupleFromMember(member1);
			rankOfMember1.Parameters[1].Value = membersOfLevel1;

			var membersOfLevel2 = MDXElementFactory.CreateElement("MembersMetadata");
			membersOfLevel2.Parameters[0].Value = levelMember2Element;

			var rankOfMember2 = MDXElementFactory.CreateElement("Rank");
			rankOfMember2.Parameters[0].Value = TranslationHelper.CreateTupleFromMember(member2);
			rankOfMember2.Parameters[1].Value = membersOfLevel2;

			var greaterThanRanksToCompareElement = MDXElementFactory.CreateElement("GreaterThan");
			greaterThanRanksToCompareElement.Parameters[0].Value = rankOfMember1;
			greaterThanRanksToCompareElement.Parameters[1].Value = rankOfMember2;

			var membersAreInTheSameLevelButInWrongOrdinalElement = MDXElementFactory.CreateElement("And");
			membersAreInTheSameLevelButInWrongOrdinalElement.Parameters[0].Value = areMembersInTheSameLevelElement;
			membersAreInTheSameLevelButInWrongOrdinalElement.Parameters[1].Value = greaterThanRanksToCompareElement;

			var encapsulatingParenthesisElement = MDXElementFactory.CreateElement("Parentheses");
			encapsulatingParenthesisElement.Parameters[0].Value = membersAreInTheSameLevelButInWrongOrdinalElement;
			
			//Throwing messages if members levels are misordered.
			var levelsOrdinalsAreMisorderedOrMemberLevelsAreTheSameButInIncorrectOrderElement = MDXElementFactory.CreateElement("Or");
			// Either misordering case selects the NULL branch.
			levelsOrdinalsAreMisorderedOrMemberLevelsAreTheSameButInIncorrectOrderElement.Parameters[0].Value = greaterThanLevelsToCompareElement;
			levelsOrdinalsAreMisorderedOrMemberLevelsAreTheSameButInIncorrectOrderElement.Parameters[1].Value = encapsulatingParenthesisElement;

			var nullStringElement = StaticStringElement.Create("NULL");
			var misorderedMembersRangeElement = Wrap_Range(member1, member2);
			// Both branches go through Wrap_IIfString, so the range is turned into quoted text,
			// not kept as a set element.
			return Wrap_IIfString(levelsOrdinalsAreMisorderedOrMemberLevelsAreTheSameButInIncorrectOrderElement, nullStringElement, misorderedMembersRangeElement, useDoubleQuotes);		
		}


        /// <summary>
        /// Builds StrToSet over the element's quoted text, or over an IIFString element as it is,
        /// which is already a string expression.
        /// </summary>
        private static IElement Wrap_StrToSet(IElement setElement, bool useDoubleQuotes)
        {
            IElement strToSetElement = MDXElementFactory.CreateElement("StrToSet");

            if (setElement.Name != "IIFString")
            {
                string doubleQuote = useDoubleQuotes ? "\"\"" : "\"";
                var newStepElementStringValue = doubleQuote + setElement.StringValue() + doubleQuote;
                strToSetElement.Parameters[0].Value = StaticStringElement.Create(newStepElementStringValue);
            }
            else
            {
                strToSetElement.Parameters[0].Value = setElement;
            }
            return strToSetElement;
        }

        /// <summary>
        /// Same rule as Wrap_StrToSet, producing StrToMember.
        /// </summary>
        private static IElement Wrap_StrToMember(IElement memberElement, bool useDoubleQuotes)
        {
            IElement strToMemberElement = MDXElementFactory.CreateElement("StrToMember");

            if (memberElement.Name != "IIFString")
            {
                string doubleQuote = useDoubleQuotes ? "\"\"" : "\"";
                var newStepElementStringValue = doubleQuote + memberElement.StringValue() + doubleQuote;
                strToMemberElement.Parameters[0].Value = StaticStringElement.Create(newStepElementStringValue);
            }
            else
            {
                strToMemberElement.Parameters[0].Value = memberElement;
            }
            return strToMemberElement;
        }

		/// <summary>
		/// Index 0 into the level's members, which is the first member.
		/// </summary>
		private static IElement Wrap_LevelFirstMember(IElement levelElement)
		{
            IElement newElement = MDXElementFactory.CreateElement("MembersMetadata2");
            newElement.Parameters[0].Value = levelElement;
            newElement.Parameters[1].Value = StaticNumericElement.Create(0);

			return newElement;
		}

		/// <summary>
		/// Index Count - 1 into the level's members; a level with 12 members gives index 11, the
		/// last member.
		/// </summary>
		private static IElement Wrap_LevelLastMember(IElement levelElement)
		{
            IElement membersMetadataElement = MDXElementFactory.CreateElement("MembersMetadata");
            membersMetadataElement.Parameters[0].Value = levelElement;
            IElement membersCountMetadataElement = MDXElementFactory.CreateElement("CountMetadata");
            membersCountMetadataElement.Parameters[0].Value = membersMetadataElement;
            IElement substractionCountAndOneElement = MDXElementFactory.CreateElement("Subtraction");
            substractionCountAndOneElement.Parameters[0].Value = membersCountMetadataElement;
            substractionCountAndOneElement.Parameters[1].Value = StaticNumericElement.Create(1);

            IElement membersMetadataWithIndex = MDXElementFactory.CreateElement("MembersMetadata2");
            membersMetadataWithIndex.Parameters[0].Value = levelElement;
            membersMetadataWithIndex.Parameters[1].Value = substractionCountAndOneElement;

            return membersMetadataWithIndex;
		}
        /// <summary>
        /// Plain start:end range element with no string wrapping.
        /// </summary>
        private static IElement Wrap_Range(IElement startElement, IElement endElement)
        {
            IElement rangeElement = MDXElementFactory.CreateElement("Range");
            rangeElement.Parameters[0].Value = startElement;
            rangeElement.Parameters[1].Value = endElement;
            return rangeElement;
        }
        /// <summary>
        /// Level first, member second: the first period at the given level under the given member.
        /// </summary>
        private static IElement Wrap_OpeningPeriod(IElement levelElement, IElement memberElement)
        {
            IElement openingPeriodElement = MDXElementFactory.CreateElement("OpeningPeriod");
            openingPeriodElement.Parameters[0].Value = levelElement;
            openingPeriodElement.Parameters[1].Value = memberElement;
            return openingPeriodElement;
        }
        /// <summary>
        /// Wraps a member element so that its unique name is read.
        /// </summary>
        private static IElement Wrap_UniqueName(IElement memberElement)
        {
            IElement uniqueNameElement = MDXElementFactory.CreateElement("UniqueNameMetadata");
            uniqueNameElement.Parameters[0].Value = memberElement;
            return uniqueNameElement;
        }


        /// <summary>
        /// Translates a range between two member expressions. The shape depends on the expression
        /// kinds and on the ordinals of their parent levels; combinations not handled throw
        /// NotSupportedException.
        /// </summary>
        private static SlicerTranslationResult Translate_RangeSlicer(RangeSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
        {
            string dimensionName = (slicer.Dimensionality as Dimension).Name;
            
            IMemberExpression startMemberIME = slicer.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression;
            IMemberExpression endMemberIME = slicer.Parameters["End Member"].Value.AsIAssignable as IMemberExpression;

            // Used only for the null-fallback wrappers below; the StrToSet wrappers in this method
            // pass false.
            bool useDoubleQuotes = true;

            // The extra true argument goes to MemberExpressionTranslator for both bounds.
            IElement startMemberElement = MemberExpressionTranslator.Translate(startMemberIME, slicer.Dimensionality, scope, null, tInfo, true);
            IElement endMemberElement = MemberExpressionTranslator.Translate(endMemberIME, slicer.Dimensionality, scope, null, tInfo, true);

			// startNum and endNum are the level of each translated member, used for OpeningPeriod
			// and for level-member lookups.
			IElement startNum = MDXElementFactory.CreateElement("LevelMember");
			startNum.Parameters[0].Value = startMemberElement;

			IElement endNum = MDXElementFactory.CreateElement("LevelMember");
			endNum.Parameters[0].Value = endMemberElement; 

			// The first branch covers identical bounds, or bounds that are both a plain member or
			// a First, Last or Now function; all other pairs go to the else branch.
			if (((IUalExpression)startMemberIME).ToExpression() == ((IUalExpression)endMemberIME).ToExpression() || ((startMemberIME is IMember || startMemberIME is FirstMemberFunction || startMemberIME is LastMemberFunction || startMemberIME is NowFunction) && (endMemberIME is IMember || endMemberIME is FirstMemberFunction || endMemberIME is LastMemberFunction || endMemberIME is NowFunction)))
            {

				// Equal parent-level ordinals mean both bounds lie on one level.
				if (startMemberIME.ParentLevel.Ordinal == endMemberIME.ParentLevel.Ordinal)
				{

					// Identical expressions collapse to a one-member MemberSlicer, which is
					// translated through the dispatcher.
					if (((IUalExpression)startMemberIME).ToExpression() == ((IUalExpression)endMemberIME).ToExpression())
					{
						return Translate(MemberSlicer.CreateFromMember(startMemberIME), scope, axis, tInfo);
					}
					else if (startMemberIME is IMember && endMemberIME is IMember)
					{
						// Two plain members give a direct range with no string wrapping.
						IElement rRange = Wrap_Range(startMemberElement, endMemberElement);
                        return new SlicerTranslationResult(rRange);
					}
					else
					{
						// When at least one bound is a function, the range is passed through
						// StrToSet, with single quotes.
						IElement range = Wrap_Range(startMemberElement, endMemberElement);
						return new SlicerTranslationResult(Wrap_StrToSet(range, false));
					}
				}
				//Levels are in correct order
				else if (startMemberIME.ParentLevel.Ordinal < endMemberIME.ParentLevel.Ordinal)
				{
					// When the start lies on a higher level, the range runs from the start
					// member's opening period on the end member's level to the end member.
					IElement rModule = Wrap_Range(Wrap_OpeningPeriod(endNum, startMemberElement), endMemberElement);
					return new SlicerTranslationResult(Wrap_StrToSet(rModule, false));
				}
				//Levels are misordered: incorrect
				else
				{
					// A start on a deeper level than the end is rejected.
					throw new NotSupportedException("SlicerTranslator.Translate_RangeSlicer(): Range members belong to misordered levels.");
                }
			}
			else
			{
				// Builds MembersMetadata2(startLevel, Count(Members(endLevel)) - 1): the end
				// level's member count minus one, used as an index into the start level.
				IElement membersMetadataFunction = MDXElementFactory.CreateElement("MembersMetadata");
				membersMetadataFunction.Parameters[0].Value = endNum;
				IElement countMetaDataFunction = MDXElementFactory.CreateElement("CountMetadata");
				countMetaDataFunction.Parameters[0].Value = membersMetadataFunction;
				IElement substractionFunction = MDXElementFactory.CreateElement("Subtraction");
				substractionFunction.Parameters[0].Value = countMetaDataFunction;
				substractionFunction.Parameters[1].Value = StaticNumericElement.Create(1);
				IElement membersMetadataFunctionAlone = MDXElementFactory.CreateElement("MembersMetadata2");
				membersMetadataFunctionAlone.Parameters[0].Value = startNum;
				membersMetadataFunctionAlone.Parameters[1].Value = substractionFunction;
				// First member of the end member's level, used as the fallback for a null start.
				IElement firstMemberOfEndLevel = Wrap_LevelFirstMember(endNum);

				//Wrapping start member as member, because it comes from a different sequence (first members).
				if (!(startMemberIME is CurrentFunction || startMemberIME is IMember))
				{
					// A function start that may evaluate to null becomes
					// StrToMember(IIF(IsNull(start), firstOfEndLevel, start)).
					startMemberElement = Wrap_StrToMemberIifMemberIsNull(startMemberElement, firstMemberOfEndLevel, startMemberElement, useDoubleQuotes);
				}

				//Wrapping function "CurrentMember" in metadata (last member) IIF members metadata is null.
				if (!(endMemberIME is CurrentFunction || endMemberIME is IMember))
				{
					// A function end gets the same null check, falling back to the element built
					// at 721.
					endMemberElement = Wrap_StrToMemberIifMemberIsNull(endMemberElement, membersMetadataFunctionAlone, endMemberElement, useDoubleQuotes);
				}
				else if ((startMemberIME is AncestorFunction || startMemberIME is ParentFunction || startMemberIME is RelativeFunction || startMemberIME is ParallelPeriodFunction))
				{
                    // The branches below run only when the end is a CurrentFunction or a plain
                    // member.
                    if (startMemberIME is ParallelPeriodFunction)
                    {
                        // ParallelPeriod over the current member: a plain range wrapped in
                        // StrToSet. Other ParallelPeriod forms reach the exception at the end.
                        if (((IParameterized)(startMemberIME as IFunction)).Parameters["Time Period"].Value.AsIAssignable is CurrentFunction)
                        {
                            IElement stringToSetX = Wrap_StrToSet(Wrap_Range(startMemberElement, endMemberElement), false);
                            return new SlicerTranslationResult(stringToSetX);
                        }
                    }
                    else if (((IParameterized)(startMemberIME as IFunction)).Parameters["Member Expression"].Value.AsIAssignable is CurrentFunction)
                    {
                        // For Ancestor, Parent and Relative starts, the branch applies only when
                        // their Member Expression parameter is the current member.
                        if (startMemberIME is AncestorFunction || startMemberIME is ParentFunction)
                        {
                            // Ancestor and Parent starts are wrapped in OpeningPeriod at the end
                            // level here, and wrapped again on the next line; a Relative start is
                            // wrapped only once.
                            startMemberElement = Wrap_OpeningPeriod(endNum, startMemberElement);
                        }
                        startMemberElement = Wrap_Range(Wrap_OpeningPeriod(endNum, startMemberElement), endMemberElement);
                        IElement stringToSet = Wrap_StrToSet(startMemberElement, false);
                        // The second constructor argument is false only on this path.
                        return new SlicerTranslationResult(stringToSet, false);
                    }
                }
                else if (startMemberIME is IMember)
                {
                    // A plain start with a function or member end: the range starts at the opening
                    // period of the end level under the start member, with no string wrapping.
                    startMemberElement = Wrap_OpeningPeriod(endNum, startMemberElement);
                    return new SlicerTranslationResult(Wrap_Range(startMemberElement, endMemberElement));
                }
			}

			// Reached by every combination that none of the branches above returns for.
			throw new NotSupportedException("SlicerTranslator.Translate_RangeSlicer(): Unsupported combination of range members.");
        }

		/// <summary>
		/// Translates an explicit member list. Outside background-only scope it yields a set of
		/// tuples; in background-only scope, virtual members are turned into a property filter over
		/// their levels.
		/// </summary>
		private static SlicerTranslationResult Translate_MemberSlicer(MemberSlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			AssignableReadOnlyDictionary members = slicer.Parameters[0].Value.AsReadOnlyDictionary;

			// The set path runs when the Background flag is absent or the Axis flag is present;
			// only Background without Axis goes on to the virtual-member path.
			if ((scope & TranslationScope.Background) == 0 || (scope & TranslationScope.Axis) != 0)
			{
				IElement setElement = MDXElementFactory.CreateElement("Set");
				for (int i = 0; i < members.Count; i++)
				{
					// A member counts as calculated when it is a CalculatedMember or AllMember, or
					// when it is a Member or Measure whose Name is a key in the cube's calculated
					// members; any one sets the flag.
					bool isCalculatedMember = members[i] is CalculatedMember
						|| (members[i] is Prism.Libraries.QuestionComposition.Data.Member && tInfo.CubeCalculatedMembers.ContainsKey(((Prism.Libraries.QuestionComposition.Data.Member)members[i]).Name))
						|| (members[i] is Measure && tInfo.CubeCalculatedMembers.ContainsKey(((Measure)members[i]).Name))
						|| members[i] is AllMember;
					if (isCalculatedMember)
					{
						tInfo.HasCalculatedMembersInResultSets = true;
					}

					// Each member becomes a one-element tuple in the set, in list order.
					MdxObjectModel.Tuple memberTupleElement = (MdxObjectModel.Tuple)MDXElementFactory.CreateElement("Tuple");
					memberTupleElement.Elements.Add(MemberExpressionTranslator.Translate(members[i] as IMemberExpression, slicer.Dimensionality, scope, null, tInfo));
					((Set)setElement).Elements.Add(memberTupleElement);
				}

				// Hierarchize is added only when the slicer asks for hierarchized order.
				if (slicer.IsHierarchized)
				{
					IElement hierarchizeElement = MDXElementFactory.CreateElement("Hierarchize");
					hierarchizeElement.Parameters[0].Value = setElement;
					setElement = hierarchizeElement;
				}

				return new SlicerTranslationResult(setElement);
			}

			// Non-virtual members are collected here, while virtual members are moved into a
			// temporary MemberSlicer so that its GetLevels can be used.
			Set staticMembersSetElement = (Set)MDXElementFactory.CreateElement("Set");
			MemberSlicer virtualMembersSlicer = new MemberSlicer();

			for (int i = 0; i < members.Count; i++)
			{
				// Each virtual member is appended to the temporary slicer's first parameter.
				if (members[i] is VirtualMember)
				{
					VirtualMember virtualMember = members[i] as VirtualMember;
					virtualMembersSlicer.Parameters[0].Value.Append(new IAssignable[] { virtualMember });
				}
				else
				{
					MdxObjectModel.Tuple memberTupleElement = (MdxObjectModel.Tuple)MDXElementFactory.CreateElement("Tuple");
					memberTupleElement.Elements.Add(MemberExpressionTranslator.Translate(members[i] as IMemberExpression, slicer.Dimensionality, scope, null, tInfo));
					staticMembersSetElement.Elements.Add(memberTupleElement);
				}
			}

			// No virtual member was appended, so the plain set of static members is the result.
			if (!virtualMembersSlicer.Parameters[0].IsAssigned)
			{
				return new SlicerTranslationResult(staticMembersSetElement);
			}

			// The levels of the virtual members, which supply the candidate members for the
			// filter.
			LevelReadOnlyCollection levels = virtualMembersSlicer.GetLevels();
			AssignableReadOnlyDictionary virtualMembers = virtualMembersSlicer.Parameters[0].Value.AsReadOnlyDictionary;
			ElementCollection levelMembersElements = new ElementCollection();

			for (int i = 0; i < levels.Count; i++)
			{
				IElement levelMembersElement = MDXElementFactory.CreateElement("MembersMetaData");
				levelMembersElement.Parameters[0].Value = NonSlicerTranslator.Translate(levels[(long)i], slicer.Dimensionality, scope, null, tInfo);
				levelMembersElements.Add(levelMembersElement);
			}

			IElement levelsSetElement;
			// One level gives its members directly; more levels are joined by Union.
			if (levelMembersElements.Count == 1)
			{
				levelsSetElement = levelMembersElements[0];
			}
			else
			{
				IElement unionElement = MDXElementFactory.CreateElement("Union");
				unionElement.Parameters[0].Value = levelMembersElements[0];
				unionElement.Parameters[1].Value = levelMembersElements[1];
				// The first Union already holds levels 0 and 1, so the loop starts at 1 and adds
				// level i + 1; with levels L0, L1, L2 the result is Union(Union(L0, L1), L2).
				for (int i = 1; i < levelMembersElements.Count - 1; i++)
				{
					IElement nextUnionElement = MDXElementFactory.CreateElement("Union");
					nextUnionElement.Parameters[0].Value = unionElement;
					nextUnionElement.Parameters[1].Value = levelMembersElements[i + 1];
					unionElement = nextUnionElement;
				}
				levelsSetElement = unionElement;
			}

			Dimension dimension = slicer.Dimensionality as Dimension;
			// The condition starts from the first virtual member and is extended with OR for each
			// one after it.
			IElement conditionElement = CreateVirtualMemberCondition(dimension, virtualMembers[0] as VirtualMember);

			// For virtual members V0, V1, V2 the condition becomes (c0 OR c1) OR c2, so a member
			// matching any one of them passes.
			for (int i = 1; i < virtualMembers.Count; i++)
			{
				IElement orElement = MDXElementFactory.CreateElement("OR");
				orElement.Parameters[0].Value = conditionElement;
				orElement.Parameters[1].Value = CreateVirtualMemberCondition(dimension, virtualMembers[i] as VirtualMember);
				conditionElement = orElement;
			}

			// The result filters the level members by the OR condition.
			IElement filterElement = MDXElementFactory.CreateElement("Filter");
			filterElement.Parameters[0].Value = levelsSetElement;
			filterElement.Parameters[1].Value = conditionElement;
			return new SlicerTranslationResult(filterElement);
		}

		/// <summary>
		/// Builds &lt;dimension&gt;.CurrentMember.Properties("name") = "value" for one virtual
		/// member, matching either on its caption or on a named attribute.
		/// </summary>
		private static IElement CreateVirtualMemberCondition(Dimension dimension, VirtualMember virtualMember)
		{
			string propertyName;
			object propertyValue;

			// Caption matching compares against the Caption property; attribute matching uses the
			// member's attribute name as the property name.
			if (virtualMember.EqualityMethod == MemberEqualityMethod.Caption)
			{
				propertyName = "Caption";
				propertyValue = virtualMember.Caption;
			}
			else if (virtualMember.EqualityMethod == MemberEqualityMethod.AttributeName)
			{
				propertyName = virtualMember.AttributeName;
				propertyValue = virtualMember.AttributeValue;
			}
			else
			{
				// Any other equality method cannot be expressed and is rejected.
				throw new NotSupportedException("SlicerTranslator.CreateVirtualMemberCondition(): Unsupported member equality method (" + virtualMember.EqualityMethod + ").");
			}

			// Convert.ToString turns a non-string value into text before it is quoted.
			string escapedValue = Convert.ToString(propertyValue);
			if (escapedValue != null)
			{
				// Embedded quotes are doubled so that the value stays one literal; for example,
				// A"B becomes A""B and is written as "A""B".
				escapedValue = escapedValue.Replace("\"", "\"\"");
			}

			IElement equalElement = MDXElementFactory.CreateElement("Equal");
			equalElement.Parameters[0].Value = TranslationHelper.CreateMember(dimension.Name + ".CurrentMember.Properties(\"" + propertyName + "\")");
			StaticStringElement valueElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
			valueElement.Value = "\"" + escapedValue + "\"";
			equalElement.Parameters[1].Value = valueElement;
			return equalElement;
		}

		/// <summary>
		/// Default entry point, which leaves input slots open for the caller to fill from
		/// SlicerInputInfo.
		/// </summary>
		public static SlicerTranslationResult Translate(ISlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo)
		{
			return Translate(slicer, scope, axis, tInfo, false);
		}

		/// <summary>
		/// Central dispatcher: picks the per-type method, optionally translates and plugs in input
		/// slicers, then removes excluded members.
		/// </summary>
		public static SlicerTranslationResult Translate(ISlicer slicer, TranslationScope scope, Axis axis, TranslationInfo tInfo, bool translateInput)
		{
			// Matching on the lower-cased type name ties dispatch to exact runtime types; a
			// derived type with a different name falls to the default case.
			string classFullName = slicer.GetType().ToString().ToLower();

			SlicerTranslationResult result = null;

			switch (classFullName)
			{
				case DATA_NAMESPACE + ".slicers.memberslicer":
					result = Translate_MemberSlicer(slicer as MemberSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.toprankingslicer":
					// Exact equality, not a flag test: the dynamic flag is set only when scope is
					// Axis alone, so Axis combined with other flags leaves it unchanged.
					if (scope == TranslationScope.Axis)
					{
						tInfo.HasDynamicSlicersInResultSets = true;
					}
					result = Translate_TopBottomSlicer(slicer, "TopCount", scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.bottomrankingslicer":
					if (scope == TranslationScope.Axis)
					{
						tInfo.HasDynamicSlicersInResultSets = true;
					}
					result = Translate_TopBottomSlicer(slicer, "BottomCount", scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.toppercentileslicer":
					if (scope == TranslationScope.Axis)
					{
						tInfo.HasDynamicSlicersInResultSets = true;
					}
                    result = Translate_TopBottomSlicer(slicer, "TopPercent", scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.bottompercentileslicer":
					if (scope == TranslationScope.Axis)
					{
						tInfo.HasDynamicSlicersInResultSets = true;
					}
					result = Translate_TopBottomSlicer(slicer, "BottomPercent", scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.filterslicer":
					if (scope == TranslationScope.Axis)
					{
						tInfo.HasDynamicSlicersInResultSets = true;
					}
					result = Translate_FilterSlicer(slicer as FilterSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.functions.rangeslicer":
					if (scope == TranslationScope.Axis)
					{
						tInfo.HasDynamicSlicersInResultSets = true;
					}
					result = Translate_RangeSlicer(slicer as RangeSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.intersectionslicer":
					result = Translate_IntersectionSlicer(slicer as IntersectionSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.unionslicer":
					result = Translate_UnionSlicer(slicer as UnionSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.exceptionslicer":
					result = Translate_ExceptionSlicer(slicer as ExceptionSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.functions.periodstodateslicer":
					result = Translate_PeriodsToDateSlicer(slicer as PeriodsToDateSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.selection.descendantsslicer":
					result = Translate_DescendantsSlicer(slicer as DescendantsSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.selection.subtreeslicer":
					result = Translate_SubTreeSlicer(slicer as SubTreeSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.selection.childrenslicer":
					result = Translate_ChildrenSlicer(slicer as ChildrenSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.functions.afterslicer":
					result = Translate_AfterSlicer(slicer as AfterSlicer, scope, axis, tInfo);
					break;

				case DATA_NAMESPACE + ".slicers.functions.beforeslicer":
					result = Translate_BeforeSlicer(slicer as BeforeSlicer, scope, axis, tInfo);
					break;

				default:
					throw new InvalidOperationException("SlicerTranslator.Translate(): Unknown or unimplemented slicer type (" + classFullName + ").");
			}

			// Each input is translated recursively with translateInput true, so every level of the
			// slicer tree is filled from the bottom up.
			if (translateInput && slicer.InputParameter != null && slicer.InputParameter.IsAssigned)
			{
				AssignableReadOnlyDictionary inputSlicers = slicer.InputParameter.Value.AsReadOnlyDictionary;
				for (int i = 0; i < inputSlicers.Count; i++)
				{
					ISlicer inputSlicer = (ISlicer)inputSlicers[i];
					SlicerTranslationResult result2 = Translate(inputSlicer, scope, axis, tInfo, true);
					// The input record is looked up by UniqueID, so the per-type method must have
					// added a record for each input it expects.
					SlicerTranslationInput resultInput = result.SlicerInputInfo[inputSlicer.UniqueID];
					for (int j = 0; j < resultInput.TargetParameters.Count; j++)
					{
						// Every registered slot gets the same translated element, which is how one
						// translation of an input feeds several slots in top and bottom chains.
						resultInput.TargetParameters[j].Value = result2.TranslationElement;
					}
				}

				// A new result without input records, because every slot is now filled.
				result = new SlicerTranslationResult(result.TranslationElement);
			}

			// Exclusions wrap whatever was built so far, including the filled inputs, so they
			// apply last.
			if (slicer.MembersToExclude.Count > 0)
			{
				Set membersToExcludeSetElement = (Set)MDXElementFactory.CreateElement("Set");
				for (int i = 0; i < slicer.MembersToExclude.Count; i++)
				{
					MdxObjectModel.Tuple memberToExcludeTupleElement = (MdxObjectModel.Tuple)MDXElementFactory.CreateElement("Tuple");
					// Excluded members are translated with no dimensionality and with Axis scope,
					// whatever the caller's scope is.
					memberToExcludeTupleElement.Elements.Add(MemberExpressionTranslator.Translate((IMemberExpression)slicer.MembersToExclude[i], null, TranslationScope.Axis, null, tInfo));
					membersToExcludeSetElement.Elements.Add(memberToExcludeTupleElement);
				}

				IElement membersToExcludeExceptFunction = MDXElementFactory.CreateElement("Except");
				membersToExcludeExceptFunction.Parameters[0].Value = result.TranslationElement;
				membersToExcludeExceptFunction.Parameters[1].Value = membersToExcludeSetElement;
				// The final result is Except(translated slicer, set of excluded members), with no
				// input records.
				result = new SlicerTranslationResult(membersToExcludeExceptFunction);
			}
			return result;
		}
	}
}
