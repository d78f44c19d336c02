/*
 * Converts a boolean expression tree from the question-composition data model into a tree of MDX
 * object-model elements built by MDXElementFactory. The public Translate is the entry point: it
 * switches on the lowercased full type name of the expression and hands it to a private builder
 * for that type. The And, Or and comparison builders call Translate again on boolean operands, so
 * nested expressions are translated depth-first. Numeric operands go to
 * NumericExpressionTranslator and measured values to MeasuredValueTranslator. Comparisons and zero
 * tests that involve a measure are wrapped as X AND NOT IsEmpty(measure), so the result is false
 * wherever that measure is empty.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
    /// <summary>
    /// Stateless: it holds only a constant, and every method is static, so concurrent calls share
    /// nothing here beyond the arguments they pass.
    /// </summary>
    internal sealed class BooleanTranslator
    {
        #region Properties

        /// <summary>
        /// Kept in lowercase because Translate lowercases the runtime type name before matching;
        /// each case label appends a lowercase type suffix to this prefix.
        /// </summary>
        private const string DATA_NAMESPACE = "prism.libraries.questioncomposition.data";

        #endregion

        #region Methods

        /// <summary>
        /// Builds the MDX form of an AND over the operand list in Parameters[0]. A single operand
        /// is not wrapped in AND: it is either rewritten as a zero test or translated directly. Two
        /// or more operands are folded left into nested binary AND elements. Operands are
        /// translated through Translate, so each one must be a type that Translate recognises, or
        /// it throws.
        /// </summary>
        private static IElement Translate_AndOperator(AndOperator andOperator, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Initialize Return Element

            IElement returnElement = null;

            #endregion

            #region Special Case

            // ([Numeric Expression] = 0) AND NOT IsEmpty([Numeric Expression])
            if (andOperator.Parameters[0].Value.Count == 1)
            {
                // Becomes true only when the lone operand is an EqualsToOperator that compares a
                // numeric expression or measure with a StaticNumber that converts to 0.
                bool isZeroComparison = false;
                IAssignable numericOperand = null;
                // Only equality is special-cased here; any other single operand, including a
                // comparison with a non-zero number, falls through to the plain Translate call in
                // the else branch.
                if (andOperator.Parameters[0].Value.AsIAssignable is EqualsToOperator)
                {
                    EqualsToOperator op = andOperator.Parameters[0].Value.AsIAssignable as EqualsToOperator;
                    // When the left side is numeric or a measure, only the right side is checked
                    // for a static zero. The mirrored check below runs only when the left side is
                    // neither, so "x = 0" and "0 = x" are both detected.
                    if (op.Parameters[0].Value.AsIAssignable is INumericExpression || 
                        op.Parameters[0].Value.AsIAssignable is IMeasure)
                    {
                        if (op.Parameters[1].Value.AsIAssignable is StaticNumber)
                        {
                            // Uses StaticNumber's explicit int conversion; the comparison is made
                            // on the converted integer, not on the original value.
                            isZeroComparison = (int)(op.Parameters[1].Value.AsIAssignable as StaticNumber) == 0;
                            if (isZeroComparison)
                                numericOperand = op.Parameters[0].Value.AsIAssignable;
                        }
                    }
                    else if (op.Parameters[1].Value.AsIAssignable is INumericExpression ||
                        op.Parameters[1].Value.AsIAssignable is IMeasure)
                    {
                        // Mirrored case: the numeric side is on the right and the StaticNumber is
                        // on the left.
                        if (op.Parameters[0].Value.AsIAssignable is StaticNumber)
                        {
                            isZeroComparison = (int)(op.Parameters[0].Value.AsIAssignable as StaticNumber) == 0;
                            if (isZeroComparison)
                                numericOperand = op.Parameters[1].Value.AsIAssignable;
                        }
                    }
                }

                // Produces And(Equal(n, 0), Not(IsEmpty(n))). A plain equality with zero in MDX
                // would also hold for empty cells; this form excludes them.
                if (isZeroComparison)
                {
                    // Chained And Statement
                    returnElement = MDXElementFactory.CreateElement("And");
                    // Equal
                    IElement left_element1 = MDXElementFactory.CreateElement("Equal");
                    // The operand is translated with NumericExpressionTranslator even when it is a
                    // measure; MeasuredValueTranslator is not used on this path.
                    left_element1.Parameters[0].Value = NumericExpressionTranslator.Translate(numericOperand, dimensionContext, scope, dimensionalScope, tInfo);
                    // The literal 0 is cast to StaticNumber and translated like any other number,
                    // so it takes the same element form as other numeric constants.
                    left_element1.Parameters[1].Value = NumericExpressionTranslator.Translate((StaticNumber)0, dimensionContext, scope, dimensionalScope, tInfo);
                    returnElement.Parameters[0].Value = left_element1;

                    // Not IsEmpty
                    IElement left_element2 = MDXElementFactory.CreateElement("IsEmpty");
                    // Reuses the same translated element object as the Equal node's left side
                    // instead of translating the operand a second time. The two parents therefore
                    // share one child node, and a change to that node shows up in both places.
                    left_element2.Parameters[0].Value = left_element1.Parameters[0].Value;

                    IElement right_element1 = MDXElementFactory.CreateElement("Not");
                    right_element1.Parameters[0].Value = left_element2;

                    returnElement.Parameters[1].Value = right_element1;
                }
                else
                    returnElement = Translate(andOperator.Parameters[0].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }

            #endregion

            #region Build Return Element

            else
            {
                // Example with operands [a, b, c]: the first pass builds AND(T(a), T(b)), and the
                // second builds AND(AND(T(a), T(b)), T(c)). Each later pass takes the previous
                // element as its left side.
                IAssignable[] iOperands = andOperator.Parameters[0].Value.AsIAssignableArray;
                IElement firstElement = null;
                // The loop runs Length - 1 times. With an empty operand array it never runs, and
                // null is returned.
                for (int i = 0; i < (iOperands.Length - 1); i++)
                {
                    IElement element = MDXElementFactory.CreateElement("AND");
                    if (firstElement == null) element.Parameters[0].Value = Translate(iOperands[0], dimensionContext, scope, dimensionalScope, tInfo);
                    else element.Parameters[0].Value = firstElement;
                    element.Parameters[1].Value = Translate(iOperands[i + 1], dimensionContext, scope, dimensionalScope, tInfo);
                    firstElement = element;
                }
                returnElement = firstElement;
            }

            #endregion

            #region Return

            return (returnElement);

            #endregion
        }

        /// <summary>
        /// Mirror of Translate_AndOperator for OR, with the same single-operand handling. A lone
        /// "numeric = 0" operand becomes the same And(Equal, Not(IsEmpty)) chain, because an OR
        /// with one operand equals that operand. Two or more operands are folded left into nested
        /// binary OR elements.
        /// </summary>
        private static IElement Translate_OrOperator(OrOperator orOperator, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Initialize Return Element

            IElement returnElement = null;

            #endregion

            #region Special Case

            // ([Numeric Expression] = 0) AND NOT IsEmpty([Numeric Expression])
            if (orOperator.Parameters[0].Value.Count == 1)
            {
                // Same zero-equality detection as in Translate_AndOperator: a numeric or measure
                // side compared with a StaticNumber that converts to 0, on either side.
                bool isZeroComparison = false;
                IAssignable numericOperand = null;
                if (orOperator.Parameters[0].Value.AsIAssignable is EqualsToOperator)
                {
                    EqualsToOperator op = orOperator.Parameters[0].Value.AsIAssignable as EqualsToOperator;
                    if (op.Parameters[0].Value.AsIAssignable is INumericExpression || 
                        op.Parameters[0].Value.AsIAssignable is IMeasure)
                    {
                        if (op.Parameters[1].Value.AsIAssignable is StaticNumber)
                        {
                            isZeroComparison = (int)(op.Parameters[1].Value.AsIAssignable as StaticNumber) == 0;
                            if (isZeroComparison)
                                numericOperand = op.Parameters[0].Value.AsIAssignable;
                        }
                    }
                    else if (op.Parameters[1].Value.AsIAssignable is INumericExpression ||
                        op.Parameters[1].Value.AsIAssignable is IMeasure)
                    {
                        if (op.Parameters[0].Value.AsIAssignable is StaticNumber)
                        {
                            isZeroComparison = (int)(op.Parameters[0].Value.AsIAssignable as StaticNumber) == 0;
                            if (isZeroComparison)
                                numericOperand = op.Parameters[1].Value.AsIAssignable;
                        }
                    }
                }

                // The element built here is an And even though the input is an OrOperator; it
                // expresses "n = 0 and n is not empty" for the single operand.
                if (isZeroComparison)
                {
                    // Chained And Statement
                    returnElement = MDXElementFactory.CreateElement("And");
                    // Equal
                    IElement left_element1 = MDXElementFactory.CreateElement("Equal");
                    // As in the AND version, the operand goes through NumericExpressionTranslator,
                    // and its element is reused below as the IsEmpty argument.
                    left_element1.Parameters[0].Value = NumericExpressionTranslator.Translate(numericOperand, dimensionContext, scope, dimensionalScope, tInfo);
                    left_element1.Parameters[1].Value = NumericExpressionTranslator.Translate((StaticNumber)0, dimensionContext, scope, dimensionalScope, tInfo);
                    returnElement.Parameters[0].Value = left_element1;

                    // Not IsEmpty
                    IElement left_element2 = MDXElementFactory.CreateElement("IsEmpty");
                    left_element2.Parameters[0].Value = left_element1.Parameters[0].Value;

                    IElement right_element1 = MDXElementFactory.CreateElement("Not");
                    right_element1.Parameters[0].Value = left_element2;

                    returnElement.Parameters[1].Value = right_element1;
                }
                else
                    returnElement = Translate(orOperator.Parameters[0].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }

            #endregion

            #region Build Return Element

            else
            {
                IAssignable[] iOperands = orOperator.Parameters[0].Value.AsIAssignableArray;
                IElement firstElement = null;
                // Left fold: [a, b, c] becomes OR(OR(T(a), T(b)), T(c)). With no operands the loop
                // is skipped and null is returned.
                for (int i = 0; i < (iOperands.Length - 1); i++)
                {
                    IElement element = MDXElementFactory.CreateElement("OR");
                    if (firstElement == null) element.Parameters[0].Value = Translate(iOperands[0], dimensionContext, scope, dimensionalScope, tInfo);
                    else element.Parameters[0].Value = firstElement;
                    element.Parameters[1].Value = Translate(iOperands[i + 1], dimensionContext, scope, dimensionalScope, tInfo);
                    firstElement = element;
                }
                returnElement = firstElement;
            }

            #endregion

            #region Return

            return (returnElement);

            #endregion
        }

        /// <summary>
        /// Emits the boolean as a static string element holding staticBool.ToString(). The context
        /// arguments are not consulted, because a constant needs no dimensional context.
        /// </summary>
        private static IElement Translate_StaticBoolean(StaticBoolean staticBool, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Prep Data

            // The factory returns IElement; the cast assumes that "StaticStringElement" maps to
            // that concrete class, which is needed in order to set Value.
            StaticStringElement returnElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            returnElement.Value = staticBool.ToString();

            #endregion

            #region Return

            return (returnElement);

            #endregion
        }

        /// <summary>
        /// Shared by all six comparison operators. elementFunctionType names the MDX element to
        /// create, for example "Equal" or "LessThan", and operands 0 and 1 become its two
        /// parameters. Each operand must be numeric or boolean; anything else throws
        /// InvalidOperationException carrying the operator's type name, not the operand's. A
        /// measured value on either side adds an emptiness guard.
        /// </summary>
        private static IElement Translate_BinaryComparisonOperator(OperatorBase op, IDimension dimensionContext, string elementFunctionType, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Prep Work

            // The two result holders stay null unless the matching side is a MeasuredValue. The
            // final step reads them to decide whether a guard is needed.
            IElement returnElement = MDXElementFactory.CreateElement(elementFunctionType);
            MeasuredValueTranslationResult returnResult_left = null;
            MeasuredValueTranslationResult returnResult_right = null;

            #endregion

            #region Left Operand

            // Numeric is tested before boolean, so an operand that implements both interfaces is
            // translated as numeric.
            if (op.Parameters[0].Value.AsIAssignable is INumericExpression)
            {
                // MeasuredValue is split off from the other numeric expressions so that its
                // translation result is kept for the IsEmpty guard built at the end.
                if (op.Parameters[0].Value.AsIAssignable is MeasuredValue)
                {
                    returnResult_left = MeasuredValueTranslator.Translate(op.Parameters[0].Value.AsIAssignable as MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo);
                    returnElement.Parameters[0].Value = returnResult_left.TranslationElement;
                }
                else
                    returnElement.Parameters[0].Value = NumericExpressionTranslator.Translate(op.Parameters[0].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }
            else if (op.Parameters[0].Value.AsIAssignable is IBooleanExpression)
                returnElement.Parameters[0].Value = Translate(op.Parameters[0].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            else
                throw new InvalidOperationException(op.GetType().FullName);

            #endregion

            #region Right Operand

            // Same three-way dispatch as the left operand, filling Parameters[1] and
            // returnResult_right.
            if (op.Parameters[1].Value.AsIAssignable is INumericExpression)
            {
                if (op.Parameters[1].Value.AsIAssignable is MeasuredValue)
                {
                    returnResult_right = MeasuredValueTranslator.Translate(op.Parameters[1].Value.AsIAssignable as MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo);
                    returnElement.Parameters[1].Value = returnResult_right.TranslationElement;
                }
                else
                    returnElement.Parameters[1].Value = NumericExpressionTranslator.Translate(op.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            }
            else if (op.Parameters[1].Value.AsIAssignable is IBooleanExpression)
                returnElement.Parameters[1].Value = Translate(op.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
            else
                throw new InvalidOperationException(op.GetType().FullName);

            #endregion

            #region Return

            // The condition holds whenever at least one side was a MeasuredValue. Example: Sales >
            // 5 becomes And(GreaterThan(Sales, 5), Not(IsEmpty(Sales))), while 3 < 5 returns the
            // bare comparison.
            if (returnResult_left != null || (returnResult_right != null && (returnResult_left == null || returnResult_right == null)))
            {
                IElement element = MDXElementFactory.CreateElement("And");
                element.Parameters[0].Value = returnElement;

                IElement left_element = MDXElementFactory.CreateElement("IsEmpty");
                // When both sides are measured values, only the left one is tested for emptiness.
                // Its TranslationElement object is shared between the comparison and the IsEmpty
                // node.
                if (returnResult_left != null) left_element.Parameters[0].Value = returnResult_left.TranslationElement;
                else left_element.Parameters[0].Value = returnResult_right.TranslationElement;

                IElement right_element = MDXElementFactory.CreateElement("Not");
                right_element.Parameters[0].Value = left_element;

                element.Parameters[1].Value = right_element;
                // The wrapper is returned in place of the comparison, so callers see an And
                // element rather than the comparison element type they requested.
                return (element);
            }
            else
                return (returnElement);

            #endregion
        }

        /// <summary>
        /// Tests whether the caption of the dimension's current member contains a fixed string:
        /// InStr(Properties(dim.CurrentMember, "Caption"), "text") &gt; 0. Requires the "Dimension
        /// Expression" parameter to hold an IDimension and the "String Expression" parameter to
        /// hold a StaticString; otherwise the as-casts give null and the member accesses below
        /// throw NullReferenceException.
        /// </summary>
        private static IElement Translate_ContainsFunction(ContainsFunction containsFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Prep Work

            // Dimension
            IDimension dimension = containsFunction.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
            // String Expression
            StaticString str = containsFunction.Parameters["String Expression"].Value.AsIAssignable as StaticString;

            #endregion

            #region Build Element

            // The member reference is built by appending ".CurrentMember" to the dimension name,
            // so it always refers to the member in the current evaluation context, not to a fixed
            // member.
            IElement tempElement1 = TranslationHelper.CreateMember(dimension.Name + ".CurrentMember");
            StaticStringElement stringElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            // The property name is written with its surrounding double quotes already in place,
            // because the element's Value is emitted as a literal.
            stringElement.Value = "\"Caption\"";

            IElement tempElement2 = MDXElementFactory.CreateElement("Properties");
            tempElement2.Parameters[0].Value = tempElement1;
            tempElement2.Parameters[1].Value = stringElement;

            IElement tempElement3 = MDXElementFactory.CreateElement("InStr");
            stringElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            // Wraps the text in double quotes and doubles any embedded quote to escape it, so He
            // said "hi" becomes "He said ""hi""".
            stringElement.Value = "\"" + str.ToString().Replace("\"", "\"\"") + "\"";
            tempElement3.Parameters[0].Value = tempElement2;
            tempElement3.Parameters[1].Value = stringElement;

            // InStr gives the 1-based position of the first match and 0 when there is none, so a
            // result greater than 0 means the caption contains the text.
            IElement element = MDXElementFactory.CreateElement("GreaterThan");
            element.Parameters[0].Value = tempElement3;
            element.Parameters[1].Value = StaticNumericElement.Create(0);

            #endregion

            #region Return

            return (element);

            #endregion
        }

        /// <summary>
        /// Same caption and InStr construction as Translate_ContainsFunction, with the same
        /// parameter preconditions, but it tests for a match that starts at the first character.
        /// </summary>
        private static IElement Translate_BeginsWithFunction(BeginsWithFunction beginsWithFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Prep Work

            // Dimension
            IDimension dimension = beginsWithFunction.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
            // String Expression
            StaticString str = beginsWithFunction.Parameters["String Expression"].Value.AsIAssignable as StaticString;

            #endregion

            #region Build Element

            IElement tempElement1 = TranslationHelper.CreateMember(dimension.Name + ".CurrentMember");
            StaticStringElement stringElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            stringElement.Value = "\"Caption\"";

            IElement tempElement2 = MDXElementFactory.CreateElement("Properties");
            tempElement2.Parameters[0].Value = tempElement1;
            tempElement2.Parameters[1].Value = stringElement;

            IElement tempElement3 = MDXElementFactory.CreateElement("InStr");
            stringElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            // Same quote escaping as the contains case.
            stringElement.Value = "\"" + str.ToString().Replace("\"", "\"\"") + "\"";
            tempElement3.Parameters[0].Value = tempElement2;
            tempElement3.Parameters[1].Value = stringElement;

            // InStr equal to 1 means the first occurrence starts at position 1. Example: caption
            // "North" with text "No" gives 1 and is true; caption "Snow" with text "no" gives 2
            // and is false.
            IElement element = MDXElementFactory.CreateElement("Equal");
            element.Parameters[0].Value = tempElement3;
            element.Parameters[1].Value = StaticNumericElement.Create(1);

            #endregion

            #region Return

            return (element);

            #endregion
        }

        /// <summary>
        /// Tests whether the current member's caption ends with a fixed string, using
        /// Right(caption, Len(text)) = text. Parameter requirements and quote escaping are the same
        /// as for the contains and begins-with translations.
        /// </summary>
        private static IElement Translate_EndsWithFunction(EndsWithFunction endsWithFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Prep Work

            // Dimension
            IDimension dimension = endsWithFunction.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
            // String Expression
            StaticString str = endsWithFunction.Parameters["String Expression"].Value.AsIAssignable as StaticString;

            #endregion

            #region Build Element

            IElement tempElement1 = TranslationHelper.CreateMember(dimension.Name + ".CurrentMember");
            StaticStringElement stringElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            stringElement.Value = "\"Caption\"";

            IElement tempElement2 = MDXElementFactory.CreateElement("Properties");
            tempElement2.Parameters[0].Value = tempElement1;
            tempElement2.Parameters[1].Value = stringElement;

            IElement tempElement3 = MDXElementFactory.CreateElement("InStr");
            stringElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            stringElement.Value = "\"" + str.ToString().Replace("\"", "\"\"") + "\"";
            tempElement3.Parameters[0].Value = tempElement2;
            tempElement3.Parameters[1].Value = stringElement;

            // Len receives the quoted literal element, so the length is measured on the unquoted
            // text in MDX: the literal "abc" gives 3, and escaped quotes count once each.
            IElement tempElement4 = MDXElementFactory.CreateElement("Len");
            tempElement4.Parameters[0].Value = stringElement;

            // tempElement2, the caption Properties node, is reused here as the source string for
            // Right.
            IElement tempElement5 = MDXElementFactory.CreateElement("Right");
            tempElement5.Parameters[0].Value = tempElement2;
            tempElement5.Parameters[1].Value = tempElement4;

            // Example: caption "Total Sales" with text "Sales" takes the rightmost 5 characters,
            // "Sales", and compares them with "Sales", giving true. The same stringElement object
            // is shared among the InStr, Len and Equal nodes.
            IElement element = MDXElementFactory.CreateElement("Equal");
            element.Parameters[0].Value = tempElement5;
            element.Parameters[1].Value = stringElement;

            #endregion

            #region Return

            return (element);

            #endregion
        }

        /// <summary>
        /// Translates HasValue(measure) as Not(IsEmpty(measure)), going through
        /// MeasuredValueTranslator so that the measure is resolved in the given dimensional context
        /// and scope. The "Measured Value" parameter must hold a MeasuredValue; if it does not, the
        /// as-cast yields null, and that null is passed to the translator.
        /// </summary>
        private static IElement Translate_HasValueFunction(HasValueFunction hasValueFunction, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Revert to negation of IsEmpty

            // Measured Value
            MeasuredValue measure = hasValueFunction.Parameters["Measured Value"].Value.AsIAssignable as MeasuredValue;
            // Translate measure
            MeasuredValueTranslationResult measureTranslation = MeasuredValueTranslator.Translate(measure, dimensionContext, scope, dimensionalScope, tInfo);

            // Apply IsEmpty
            IElement isEmptyElement = MDXElementFactory.CreateElement("IsEmpty");
            // Only the translated element is used; any other data in
            // MeasuredValueTranslationResult is ignored here.
            isEmptyElement.Parameters[0].Value = measureTranslation.TranslationElement;

            // NOT IsEmpty()
            IElement notElement = MDXElementFactory.CreateElement("Not");
            notElement.Parameters[0].Value = isEmptyElement;

            // The result is true exactly where the measure's cell is not empty, which is the same
            // guard the comparison translations add.
            return (notElement);

            #endregion
        }

        #endregion

        #region Translation

        /// <summary>
        /// Public entry point and recursion hub for boolean translation. Matching is on the exact
        /// runtime type name, so a subclass, or a type outside these namespaces, falls to the
        /// default case and throws, even if it derives from a supported type. A null
        /// booleanOperator throws NullReferenceException at the GetType call.
        /// </summary>
        public static IElement Translate(IAssignable booleanOperator, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
        {
            #region Determine Type

            // The full type name, namespace included, is lowercased so that it can be compared
            // with the lowercase case labels; for example, the AndOperator type yields
            // "...data.expressions.andoperator".
            string type = booleanOperator.GetType().ToString().ToLower();

            #endregion

            #region Translate And Return

            // Every case label joins constant strings, so each label is a compile-time constant,
            // as a switch requires.
            switch (type)
            {
                case DATA_NAMESPACE + "." + "staticboolean":
                    return (Translate_StaticBoolean(booleanOperator as StaticBoolean, dimensionContext, scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.equalstooperator":
                    // The six comparison operators share one builder and differ only in the MDX
                    // element name passed in.
                    return (Translate_BinaryComparisonOperator(booleanOperator as OperatorBase, dimensionContext, "Equal", scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.notequalstooperator":
                    return (Translate_BinaryComparisonOperator(booleanOperator as OperatorBase, dimensionContext, "NotEqual", scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.lessthanoperator":
                    return (Translate_BinaryComparisonOperator(booleanOperator as OperatorBase, dimensionContext, "LessThan", scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.greaterthanoperator":
                    return (Translate_BinaryComparisonOperator(booleanOperator as OperatorBase, dimensionContext, "GreaterThan", scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.greaterthanorequaltooperator":
                    return (Translate_BinaryComparisonOperator(booleanOperator as OperatorBase, dimensionContext, "GreaterThanEqual", scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.lessthanorequaltooperator":
                    return (Translate_BinaryComparisonOperator(booleanOperator as OperatorBase, dimensionContext, "LessThanEqual", scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.andoperator":
                    return (Translate_AndOperator(booleanOperator as AndOperator, dimensionContext, scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "expressions.oroperator":
                    return (Translate_OrOperator(booleanOperator as OrOperator, dimensionContext, scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "calculations.functions.containsfunction":
                    return (Translate_ContainsFunction(booleanOperator as ContainsFunction, dimensionContext, scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "calculations.functions.beginswithfunction":
                    return (Translate_BeginsWithFunction(booleanOperator as BeginsWithFunction, dimensionContext, scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "calculations.functions.endswithfunction":
                    return (Translate_EndsWithFunction(booleanOperator as EndsWithFunction, dimensionContext, scope, dimensionalScope, tInfo));
                case DATA_NAMESPACE + "." + "calculations.functions.hasvaluefunction":
                    return (Translate_HasValueFunction(booleanOperator as HasValueFunction, dimensionContext, scope, dimensionalScope, tInfo));
                // Reached for any boolean type without a builder here, including numeric
                // expressions passed in by mistake; the lowercased type name is included in the
                // message.
                default:
                    throw new InvalidOperationException("BooleanTranslator.Translate(): Unknown or unimplemented type (" + type + ").");
            }

            #endregion
        }

        #endregion
    }
}
