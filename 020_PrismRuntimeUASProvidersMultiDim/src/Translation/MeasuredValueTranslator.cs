/*
 * Builds one MDX tuple for a measured value and records the calculated members and external slicer
 * work that the tuple depends on in the shared TranslationInfo. The focal member is placed first:
 * the assigned member, or else the default member of a measure-dimension context. Each slicer
 * entry follows it, in order. A multi-member slicer becomes a Sum calculated member whose body is
 * left for a later external pass. Single members and CURRENT functions are translated directly
 * through MemberExpressionTranslator. With a dimensional scope, every other query dimension is
 * then pinned to its default member.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Tuple = Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
    /// <summary>
    /// A translator that translates a Prism.Libraries.QuestionComposition.Data.MeasuredValue object into an MDX axis.
    /// </summary>
    internal sealed class MeasuredValueTranslator
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Translates a Prism.Libraries.QuestionComposition.Data.MeasuredValue into an MDX axis.
        /// </summary>
        /// <param name="measuredValue">A Prism.Libraries.QuestionComposition.Data.MeasuredValue to be translated.</param>
        /// <param name="dimensionContext">A Prism.Libraries.QuestionComposition.Data.IDimension requiring translation in the context of the specified measured value.</param>
        /// <param name="scope">A Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.TranslationScope specifying additional translation information.</param>
        /// <param name="dimensionalScope">A Prism.Libraries.QuestionComposition.Data.IDimensionEnumerator specifying an optional dimensional scope to be used for translation of the measured value.</param>
        /// <param name="tInfo">A TranslationInfo object.</param>
        /// <returns>A Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.MeasuredValueTranslationResult object.</returns>
        public static MeasuredValueTranslationResult Translate
               (MeasuredValue measuredValue,
                IDimension dimensionContext,
                TranslationScope scope,
                IDimensionEnumerator dimensionalScope,
                TranslationInfo tInfo)
        {
            int i;
            ISlicer slicer;
            IMemberExpression memberExpression = null;
            // Holds every dimension the tuple already covers, so the scope and missing-dimension
            // passes at the end can skip it.
            DimensionDictionary translatedDimensions;
            Tuple mdxTuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            MeasuredValueTranslationResult result = new MeasuredValueTranslationResult(mdxTuple);
            //
            translatedDimensions = new DimensionDictionary();
            //
            // Determine the focal member of the measured value.
            if (measuredValue.Parameters[0].IsAssigned)
            {
                // The 'as' cast gives null when the assigned value is not a member expression, and
                // then no focal member is emitted.
                memberExpression=(IMemberExpression)(measuredValue.Parameters[0].Value.AsIAssignable as IMemberExpression);
            }
            else
            {
                // When no focal member is assigned, it falls back to the default member, but only
                // when the context dimension is the measures dimension.
                if (dimensionContext != null && 
                    dimensionContext.DimensionType == DimensionTypes.Measure)
                {
                    memberExpression=dimensionContext.DefaultMember;
                }
                else
                {
                    memberExpression=null;
                }
            }
            //
            if (memberExpression != null)
            {
                IElement mdxMemberExpression = MemberExpressionTranslator.Translate
                                               (memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
                mdxTuple.Elements.Add(mdxMemberExpression);
                // Recording the parent dimension stops the final pass from adding a second,
                // default member for the same dimension.
                translatedDimensions.Add(memberExpression.ParentDimension);
            }
            //
            // Translate slicers and explicit CURRENT functions.
            if (measuredValue.Parameters[1].IsAssigned)
            {
                AssignableReadOnlyDictionary slicers = measuredValue.Parameters[1].Value.AsReadOnlyDictionary;
                // Each entry is either an ISlicer or a bare member expression such as a
                // CurrentFunction, and entries are appended to the tuple in dictionary order.
                for (i = 0; i < slicers.Count; i++)
                {
                    slicer = null;
                    memberExpression = null;
                    if (slicers[i] is ISlicer)
                    {
                        slicer=(ISlicer)(slicers[i] as ISlicer);
                        if (slicers[i] is MemberSlicer)
                        {
                            MemberSlicer memberSlicer=(MemberSlicer)(slicers[i] as MemberSlicer);
                            // A member slicer with exactly one member is treated as that plain
                            // member, with slicer cleared. With zero or two or more members it
                            // stays a slicer and becomes a summed calculated member below.
                            if (memberSlicer.Parameters[0].Value.Count == 1)
                            {
                                memberExpression=(IMemberExpression)(memberSlicer.Parameters[0].Value.AsIAssignable as IMemberExpression);
                                slicer=null;
                            }
                        }
                    }
                    else
                    {
                        memberExpression=(IMemberExpression)(slicers[i] as IMemberExpression);
                    }
                    //
                    if (slicer != null)
                    {
                        string calculatedMemberCaption;
                        string calculatedMemberUniqueName;
                        IElement calculatedMemberTranslationResult;
                        StaticStringElement mdxMemberCaption;
                        IElement slicerTranslationResult;
                        SlicerForExternalTranslationInfo slicerForExternalTranslation;
                        //
                        // Process the slicer
                        ISlicer currentSlicer=(ISlicer)slicer;
                        //
                        // Register the translated dimension.
                        translatedDimensions.Add(currentSlicer.Dimensionality);
                        //
                        // Create an MDX Calculated Member out of the slicer.
                        calculatedMemberCaption=((Dimension)(currentSlicer.Dimensionality as Dimension)).Name;
                        // A fresh Guid is used on every pass, so two slicers on the same dimension
                        // get two separate calculated members, each named like "[<guid>]", and no
                        // definition is shared.
                        calculatedMemberUniqueName="["+Guid.NewGuid().ToString()+"]";
                        calculatedMemberTranslationResult=MDXElementFactory.CreateElement("CalculatedMember");
                        mdxMemberCaption=(StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                        mdxMemberCaption.Value=calculatedMemberCaption;
                        // The Sum element is created with its first parameter still empty. That
                        // parameter is handed to SlicerForExternalTranslationInfo below, and the
                        // later external translation writes the summed set into it.
                        slicerTranslationResult=MDXElementFactory.CreateElement("Sum");
                        calculatedMemberTranslationResult.Parameters[0].Value = mdxMemberCaption;
                        calculatedMemberTranslationResult.Parameters[1].Value = slicerTranslationResult;
                        calculatedMemberTranslationResult.Tags[0].Value = calculatedMemberUniqueName;
                        calculatedMemberTranslationResult.UniqueName = calculatedMemberUniqueName;
                        tInfo.MdxCalculatedMembers.Add(calculatedMemberTranslationResult);
                        slicerForExternalTranslation=new SlicerForExternalTranslationInfo(currentSlicer,dimensionContext,slicerTranslationResult.Parameters[0]);
                        tInfo.SlicersForExternalTranslation.Add(slicerForExternalTranslation);
                        // The tuple refers to the new calculated member by its dimension name and
                        // bracketed Guid, for example "Region.[<guid>]".
                        mdxTuple.Elements.Add(TranslationHelper.CreateMember
                        (calculatedMemberCaption + "." + calculatedMemberUniqueName));
                    }
                    else
                    {
                        translatedDimensions.Add(memberExpression.ParentDimension);
                        IElement mdxMemberExpression = MemberExpressionTranslator.Translate
                                                       (memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
                        mdxTuple.Elements.Add(mdxMemberExpression);
                        // An explicit CURRENT on a dimension is reported through
                        // result.ExplicitCurrents in addition to its tuple element.
                        if (slicers[i] is CurrentFunction)
                        {
                            IDimension explicitCurrentDimension=((CurrentFunction)(slicers[i] as CurrentFunction)).ParentDimension;
                            result.ExplicitCurrents.Add(explicitCurrentDimension);
                        }
                    }
                }
            }
            //
            // Account for unsliced dimensions if in a dimensional scope.
            if (dimensionalScope != null)
            {
                // Scope dimensions get no tuple element. They are only marked as covered, so they
                // keep whatever current member the surrounding context supplies.
                for (i = 0; i < dimensionalScope.Count; i++)
                {
                    if (!translatedDimensions.Contains(dimensionalScope[i].UniqueName))
                    {
                        translatedDimensions.Add(dimensionalScope[i]);
                    }
                }
                //
                // Account for "missing" dimensions.
                if ((scope & TranslationScope.CalculatedMember) == 0)
                {
                    for (i = 0; i < tInfo.UalQuery.Dimensions.Count; i++)
                    {
                        IDimension dimension=tInfo.UalQuery.Dimensions[i];
                        if (!translatedDimensions.Contains(dimension) && 
                            dimension != dimensionContext)
                        {
                            Dimension d=(Dimension)(dimension as Dimension);
                            IElement mdxMemberExpression = MemberExpressionTranslator.Translate
                                                           ((IMemberExpression)d.DefaultMember, dimensionContext, scope, dimensionalScope,
                                                             tInfo);
                            mdxTuple.Elements.Add(mdxMemberExpression);
                        }
                    }
                }

            }
            return result;
        }
        #endregion
    }
}
