/*
 * Turns one member expression into an MDX element, dispatching on its exact runtime type to a
 * handler for plain members, measures, All members, virtual members or calculated members. Member
 * functions are handed to MemberFunctionTranslator instead. Handlers that need a definition add a
 * calculated member to the shared TranslationInfo, skipping any unique name already there, and
 * then return a reference of the form "Dimension.[name]". They also bind names to the source
 * object through the optional MetadataBinder. Calculated-member formulas recurse into
 * NumericExpressionTranslator with the CalculatedMember scope flag set, which changes how nested
 * plain member names are escaped.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Tuple = Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
    /// <summary>
    /// A translator that translates a Prism.Libraries.QuestionComposition.Data.Calculations.IMemeberExpression object into a Prism.Runtime.UAS.AbstractLanguage.IElement object.
    /// </summary>
    internal sealed class MemberExpressionTranslator
    {
        #region PRIVATE CONSTANTS

        /// <summary>
        /// Translate compares this prefix with lowercased full type names, so a type is only
        /// matched under this exact namespace.
        /// </summary>
        private const string DATA_NAMESPACE = "prism.libraries.questioncomposition.data";
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// This handler has two paths. A cube dimension with an All level uses its first member
        /// directly. Any other dimension gets a calculated member that sums the members of level 1.
        /// </summary>
        private static IElement Translate_AllMember
               (AllMember memberExpression,IDimension dimensionContext,TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            string dim= ((Dimension)(memberExpression.ParentDimension as Dimension)).Name;
            // CubeDimensionsWithAllLevel is keyed by the dimension name used here.
            if (tInfo.CubeDimensionsWithAllLevel.ContainsKey(dim))
            {
                string allStrUniqueName = dim + ".[(All)]";
                // The level name is bound only once, so a later All member on the same dimension
                // does not overwrite the first binding.
                if (tInfo.MetadataBinder != null && !tInfo.MetadataBinder.HasObjectBoundtoLevelUniqueName(allStrUniqueName))
                {
                    tInfo.MetadataBinder.BindToLevelUniqueName(allStrUniqueName, memberExpression);
                }

                // Members(0) is the first member of the dimension, which under an All level is the
                // All member itself.
                IElement allMemberTranslationResult = TranslationHelper.CreateMember(dim + ".Members(0)");
                return allMemberTranslationResult;
            }
            //
            //
            // Create a balanced-quote string out of Name
            System.Text.StringBuilder buffer=new System.Text.StringBuilder();
            // Each ']' is doubled so the name stays inside one bracketed identifier. For example,
            // the name Total]X becomes [Total]]X].
            for (int k=0;k<memberExpression.Name.Length;k++)
            {
                if (memberExpression.Name[k]==']')
                {
                buffer.Append("]]");
                }
                else
                {
                buffer.Append(memberExpression.Name[k]);
                }
            }
            string calculatedMemberUniqueName='['+buffer.ToString()+']';
            //
            if (!tInfo.MdxCalculatedMembers.Contains(calculatedMemberUniqueName))
            {
                IElement calculatedMemberTranslationResult=MDXElementFactory.CreateElement("CalculatedMember");
                StaticStringElement mdxMemberCaption=(StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                mdxMemberCaption.Value=dim;
                IElement sumTranslationResult=MDXElementFactory.CreateElement("Sum");
                IElement sumTranslationParameter=MDXElementFactory.CreateElement("membersmetadata");
                // The body sums the members of the dimension's level at index 1, and this nested
                // translation is given no dimensional scope.
                sumTranslationParameter.Parameters[0].Value= NonSlicerTranslator.Translate
                                                            (memberExpression.ParentDimension.Levels[1],dimensionContext,scope,null, tInfo);
                sumTranslationResult.Parameters[0].Value = sumTranslationParameter;
                calculatedMemberTranslationResult.Parameters[0].Value=mdxMemberCaption;
                calculatedMemberTranslationResult.Parameters[1].Value=sumTranslationResult;
                calculatedMemberTranslationResult.Tags[0].Value=calculatedMemberUniqueName;
                calculatedMemberTranslationResult.UniqueName = calculatedMemberUniqueName;
                // This tag appends a fixed SOLVEORDER clause to the calculated member definition.
                calculatedMemberTranslationResult.Tags[1].Value = ", SOLVEORDER = -8191";
                tInfo.MdxCalculatedMembers.Add(calculatedMemberTranslationResult);
            }
            //
            if (tInfo.MetadataBinder != null && 
                !tInfo.MetadataBinder.HasObjectBoundToMemberCaption(calculatedMemberUniqueName))
            {
                tInfo.MetadataBinder.BindToMemberCaption(calculatedMemberUniqueName, memberExpression);
            }
            return TranslationHelper.CreateMember(dim+"."+calculatedMemberUniqueName);
        }

        private static IElement Translate_Member
               (Member memberExpression,IDimension dimensionContext,TranslationScope scope,IDimensionEnumerator dimensionalScope,TranslationInfo tInfo)
        {
            // This only flags that a cube-defined calculated member appears in the results. It
            // does not change the returned element.
            if (tInfo.CubeCalculatedMembers.ContainsKey(memberExpression.Name))
            {
                tInfo.HasCalculatedMembersInResultSets = true;
            }
            // The flag is tested, so a combined scope with other flags still escapes the name.
            if ((scope & TranslationScope.CalculatedMember) == TranslationScope.CalculatedMember)
            {
                string memberName = memberExpression.Name;
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                // Inside calculated-member formula text, each apostrophe is written twice. For
                // example, O'Brien becomes O''Brien. Translate_CalculatedMember sets this scope
                // flag when it translates its formula.
                for (int index = 0; index < memberExpression.Name.Length; index++)
                {
                    char currentCharacter = memberExpression.Name[index];
                    if (currentCharacter == '\'')
                    {
                        buffer.Append("''");
                    }
                    else
                    {
                        buffer.Append(currentCharacter);
                    }
                }
                memberName = buffer.ToString();
                return TranslationHelper.CreateMember(memberName);
            }
            else
            {
                // Outside formulas the name is passed through unchanged.
                return TranslationHelper.CreateMember(memberExpression.Name);
            }
        }

        private static IElement Translate_Measure
        (Measure memberExpression,IDimension dimensionContext,TranslationScope scope,IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            // Measures set the same flag as plain members, but their names are never
            // apostrophe-escaped, whatever the scope.
            if (tInfo.CubeCalculatedMembers.ContainsKey(memberExpression.Name))
            {
                tInfo.HasCalculatedMembersInResultSets = true;
            }
            return TranslationHelper.CreateMember(memberExpression.Name);
        }

        private static IElement Translate_CalculatedMember
               (Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember memberExpression,IDimension dimensionContext,TranslationScope scope,IDimensionEnumerator dimensionalScope,TranslationInfo tInfo)
        {
            // The CalculatedMember flag is ORed into the caller's scope, so plain members nested
            // anywhere in the formula get their apostrophes escaped.
            IElement formulaTranslationResult = NumericExpressionTranslator.Translate
                                               (memberExpression.EvaluatedFormula.NumericExpressionRootObject as Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable,dimensionContext,scope|TranslationScope.CalculatedMember,dimensionalScope,tInfo);
            if (memberExpression.ValueIfNull != null)
            {
                double valueIfNull=Convert.ToDouble(memberExpression.ValueIfNull);
                IElement iifNumericTranslationResult=MDXElementFactory.CreateElement("IIFNumeric");
                IElement isEmptyTranslationResult=MDXElementFactory.CreateElement("IsEmpty");
                StaticNumericElement valueIfNullStaticNumericElement=(StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
                valueIfNullStaticNumericElement.Value=valueIfNull;
                isEmptyTranslationResult.Parameters[0].Value=formulaTranslationResult;
                iifNumericTranslationResult.Parameters[0].Value=isEmptyTranslationResult;
                iifNumericTranslationResult.Parameters[1].Value=valueIfNullStaticNumericElement;
                // The same formula element object is referenced both in the IsEmpty test and in
                // the false branch.
                iifNumericTranslationResult.Parameters[2].Value=formulaTranslationResult;
                //
                formulaTranslationResult=iifNumericTranslationResult;
            }
            //
            if (formulaTranslationResult is Tuple)
            {
                Tuple resultTuple=(Tuple)(formulaTranslationResult as Tuple);
                // A one-element tuple is unwrapped to its single member so the body is not emitted
                // as a tuple. Longer tuples are kept as they are.
                if (resultTuple.Elements.Count==1)
                {
                    formulaTranslationResult=resultTuple.Elements[0];
                }
            }
            //
            string calculatedMemberCaption=((Dimension)(memberExpression.ParentLevel.ParentDimension as Dimension)).Name;
            //
            // Create a balanced-quote string out of Name
            System.Text.StringBuilder buffer=new System.Text.StringBuilder();
            // The ']' characters are doubled as in Translate_AllMember. For example, A]B yields
            // [A]]B].
            for (int k=0;k<memberExpression.UniqueName.Length;k++)
            {
                if (memberExpression.UniqueName[k]==']')
                {
                buffer.Append("]]");
                }
                else
                {
                buffer.Append(memberExpression.UniqueName[k]);
                }
            }
            string calculatedMemberUniqueName='['+buffer.ToString()+']';

            // If another calculated member already registered this unique name, its definition is
            // kept and this formula is not emitted.
            if (!tInfo.MdxCalculatedMembers.Contains(calculatedMemberUniqueName))
            {
                IElement calculatedMemberTranslationResult=MDXElementFactory.CreateElement("CalculatedMember");
                StaticStringElement mdxMemberCaption=(StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                mdxMemberCaption.Value=calculatedMemberCaption;
                calculatedMemberTranslationResult.Parameters[0].Value=mdxMemberCaption;
                calculatedMemberTranslationResult.Parameters[1].Value=formulaTranslationResult;
                calculatedMemberTranslationResult.Tags[0].Value=calculatedMemberUniqueName;
                calculatedMemberTranslationResult.UniqueName = calculatedMemberUniqueName;
                //
                tInfo.MdxCalculatedMembers.Add(calculatedMemberTranslationResult);
            }
            //
            if (tInfo.MetadataBinder != null && 
                !tInfo.MetadataBinder.HasObjectBoundToMemberCaption(memberExpression.UniqueName))
            {
                tInfo.MetadataBinder.BindToMemberCaption(memberExpression.UniqueName, memberExpression);
            }
            //
            IElement memberTranslationResult=TranslationHelper.CreateMember(calculatedMemberCaption+"."+calculatedMemberUniqueName);
            // The returned element carries the escaped unique name, so callers can relate it to
            // the registered definition.
            memberTranslationResult.UniqueName = calculatedMemberUniqueName;
            return memberTranslationResult;
        }
        private static IElement Translate_VirtualMember(VirtualMember virtualMember, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            // The result is a calculated member equal to the first member of the parent level
            // whose caption, or a named attribute, equals a given value. It is built as
            // Filter(members of level, test).Item(0).Item(0).
            IElement filterTranslationResult = MDXElementFactory.CreateElement("Filter");
            IElement memberTranslationResult = NonSlicerTranslator.Translate(virtualMember.ParentLevel, dimensionContext, scope, dimensionalScope, tInfo);
            //
            IElement sumTranslationParameter = MDXElementFactory.CreateElement("MembersMetadata");
            sumTranslationParameter.Parameters[0].Value = memberTranslationResult;
            filterTranslationResult.Parameters[0].Value = sumTranslationParameter;
            //
            Prism.Libraries.QuestionComposition.Data.Dimension virtualMemberDimension = (Prism.Libraries.QuestionComposition.Data.Dimension)virtualMember.ParentDimension;
            IElement virtualMemberTranslationResult = TranslationHelper.CreateMember(virtualMemberDimension.Name + ".CurrentMember");
            IElement placementExpressionResult = null; ;
            string virtualMemberCaptionValue = null; ;
            // Only caption and attribute equality are supported, and every other equality method
            // throws NotImplementedException.
            if ((virtualMember.EqualityMethod == MemberEqualityMethod.Caption) || (virtualMember.EqualityMethod == MemberEqualityMethod.Attribute))
            {
                // Default behavior.
                IElement placementTranslationResult = MDXElementFactory.CreateElement("Properties");
                StaticStringElement mdxString = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                if (virtualMember.EqualityMethod == MemberEqualityMethod.Caption)
                {
                    // With Caption equality and a caption of North, the test is
                    // Properties(Dim.CurrentMember, "Caption") = "North".
                    mdxString.Value = "\"Caption\"";
                    virtualMemberCaptionValue = virtualMember.Caption;
                }
                else
                {
                    mdxString.Value = "\"" + virtualMember.AttributeName + "\"";
                    virtualMemberCaptionValue = virtualMember.AttributeValue;
                }
                placementTranslationResult.Parameters[0].Value = virtualMemberTranslationResult;
                placementTranslationResult.Parameters[1].Value = mdxString;
                //
                placementExpressionResult = placementTranslationResult;
            }
            else
            {
                throw new NotImplementedException("VirtualMember for Time members not implemented yet.");
            }
            //
            IElement placementExpression = MDXElementFactory.CreateElement("Equal");
            placementExpression.Parameters[0].Value = placementExpressionResult;
            StaticStringElement mdxMemberCaptionValue = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            mdxMemberCaptionValue.Value = "\"" + virtualMemberCaptionValue + "\"";
            placementExpression.Parameters[1].Value = mdxMemberCaptionValue;
            filterTranslationResult.Parameters[1].Value = placementExpression;
            // The filter is rendered to text at this point and wrapped with .Item(0).Item(0),
            // which takes the first member of the first tuple in the filtered set.
            IElement filteredSetTranslationResult = TranslationHelper.CreateMember(filterTranslationResult.StringValue() + ".Item(0).Item(0)");
            //
            string calculatedMemberUniqueName = '[' + virtualMember.UniqueName + ']';
            //
            if (!tInfo.MdxCalculatedMembers.Contains(calculatedMemberUniqueName))
            {
                IElement calculatedMemberTranslationResult = MDXElementFactory.CreateElement("CalculatedMember");
                StaticStringElement mdxMemberCaption = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                mdxMemberCaption.Value = virtualMemberDimension.Name;
                calculatedMemberTranslationResult.Parameters[0].Value = mdxMemberCaption;
                calculatedMemberTranslationResult.Parameters[1].Value = filteredSetTranslationResult;
                calculatedMemberTranslationResult.Tags[0].Value = calculatedMemberUniqueName;
                calculatedMemberTranslationResult.UniqueName = calculatedMemberUniqueName;

                // This solve order tag is looked up by name rather than by index as in the other
                // handlers.
                calculatedMemberTranslationResult.Tags["SolveOrder"].Value = ", SOLVEORDER =" + TranslationHelper.VERY_LARGE_SOLVEORDER.ToString();
                tInfo.MdxCalculatedMembers.Add(calculatedMemberTranslationResult);
            }
            // 
            IElement memberTranslationResult1 = TranslationHelper.CreateMember(virtualMemberDimension.Name + "." + calculatedMemberUniqueName);
            memberTranslationResult1.UniqueName = calculatedMemberUniqueName;
            return memberTranslationResult1;
        }
        #endregion

        #region PUBLIC METHODS
        public static IElement Translate
               (IMemberExpression memberExpression,IDimension dimensionContext,TranslationScope scope,IDimensionEnumerator dimensionalScope,TranslationInfo tInfo)
        {
            // This overload always passes false, and that flag only affects member functions.
            return Translate(memberExpression, dimensionContext, scope, dimensionalScope, tInfo, false);
        }

        public static IElement Translate(IMemberExpression memberExpression, IDimension dimensionContext,TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo,bool useDoubleQuotes)
        {
            // The full runtime type name is lowercased. For example,
            // Prism.Libraries.QuestionComposition.Data.Member becomes
            // prism.libraries.questioncomposition.data.member.
            string typeDescription = memberExpression.GetType().ToString().ToLower();
            // Matching is on the exact type, so a subclass with another name does not reach these
            // handlers and falls through to the checks below.
            switch (typeDescription)
            {
                case DATA_NAMESPACE + ".member":
                    {
                        return Translate_Member((Member)memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
                    }
                case DATA_NAMESPACE + ".measure":
                    {
                        return Translate_Measure((Measure)memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
                    }
                case DATA_NAMESPACE + ".allmember":
                    {
                        return Translate_AllMember((AllMember)memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
                    }
                case DATA_NAMESPACE + ".virtualmember":
                    {
                        return Translate_VirtualMember((VirtualMember)memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
                    }
                case DATA_NAMESPACE + ".calculations.calculatedmember":
                    {
                        return Translate_CalculatedMember((Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember)memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
                    }
            }
            // Member functions are the only non-listed types that are accepted. useDoubleQuotes is
            // forwarded only on this path.
            if (memberExpression is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.IMemberFunction)
            {
                return MemberFunctionTranslator.Translate((Prism.Libraries.QuestionComposition.Data.Calculations.Functions.IMemberFunction)(memberExpression as Prism.Libraries.QuestionComposition.Data.Calculations.Functions.IMemberFunction), dimensionContext, scope, dimensionalScope, tInfo, useDoubleQuotes);
            }
            else
            {
                // Any other member expression type stops translation with an exception that names
                // the lowercased type.
                throw new System.InvalidOperationException
                      ("MemberExpressionTranslator.Translate(): Unknown or unimplemented type (" + typeDescription + ").");
            }
        }
        #endregion
    }
}
