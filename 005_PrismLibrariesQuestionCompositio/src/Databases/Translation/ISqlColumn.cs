/*
 * A column as used in a generated query: its name, alias and table, plus any aggregation, value
 * type and constant value. It can also stand as a numeric expression or a dictionary entry, and it
 * can carry further numeric expressions, a level, a measure and date-time modifiers.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlColumn : INumericExpression, IDictionaryElement
    {
        String Name { get; }
        String Alias { get; }
        String TableName { get; }
        ColumnAggregation Aggregation { get; }
        ColumnType Type { get; }

        Boolean IsConstant { get; set; }
        Boolean IsDistinct { get; }
        Boolean MustBeNull { get; }

        Object ConstantValue { get; set; }

        INumericExpression NumericExpression { get; set; }
        INumericExpression NumericExpression2 { get; }
        ILevel Level { get; }
        IMember Measure { get; }
        List<DateTimeModifier> DateTimeModifiers { get; }
    }
}
