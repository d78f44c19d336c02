using System;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// Contains names used in nodes in the <see cref="CalcParseTree"/>.
    /// </summary>
    public sealed class CalcParseTreeNodeNames
    {
        /// <summary>
        /// The name of the root node of a parse tree.
        /// </summary>
        public const string Formula = "Formula";
        /// <summary>
        /// The name of the whole digit child node in a parse tree.
        /// </summary>
        public const string WholeDigit = "Whole Digit";
        /// <summary>
        /// The name of the decimal point child node in a parse tree.
        /// </summary>
        public const string DecimalPoint = "Decimal Point";
        /// <summary>
        /// The name of the decimal digit child node in a parse tree.
        /// </summary>
        public const string DecimalDigit = "Decimal Digit";
        /// <summary>
        /// The name of the character child node in a parse tree.
        /// </summary>
        public const string Character = "Character";
        /// <summary>
        /// The name of the delimited identifier child node in a parse tree.
        /// </summary>
        public const string DelimitedIdentifier = "Delimited Identifer";
        /// <summary>
        /// The name of the undelimited identifier child node in a parse tree.
        /// </summary>
        public const string UndelimitedIdentifier = "Undelimited Identifer";
        /// <summary>
        /// The name of the metadata expression child node in a parse tree.
        /// </summary>
        public const string MetadataExpression = "Metadata Expression";
        /// <summary>
        /// The name of the absolute metadata expression child node in a parse tree.
        /// </summary>
        public const string AbsoluteMetadataExpression = "Absolute Metadata Expression";
        /// <summary>
        /// The name of the metadata character child node in a parse tree.
        /// </summary>
        public const string MetadataCharacter = "Metadata Character";
        /// <summary>
        /// The name of the metadata identifier child node in a parse tree.
        /// </summary>
        public const string MetadataIdentifier = "Metadata Identifier";

        /// <summary>
        /// The name of the number child node in a parse tree.
        /// </summary>
        public const string Number = "Number";
        /// <summary>
        /// The name of the string child node in a parse tree.
        /// </summary>
        public const string String = "String";
        /// <summary>
        /// The name of the string expression child node in a parse tree.
        /// </summary>
        public const string StringExpression = "String Expression";
        /// <summary>
        /// The name of the function name child node in a parse tree.
        /// </summary>
        public const string FunctionName = "Function Name";
        /// <summary>
        /// The name of the measured value child node in a parse tree.
        /// </summary>
        public const string MeasuredValue = "Measured Value";
        /// <summary>
        /// The name of the numeric expression child node in a parse tree.
        /// </summary>
        public const string NumericExpression = "Numeric Expression";
        /// <summary>
        /// The name of the function child node in a parse tree.
        /// </summary>
        public const string Function = "Function";
        /// <summary>
        /// The name of the function parameters child node in a parse tree.
        /// </summary>
        public const string FunctionParameters = "FunctionParameters";
        /// <summary>
        /// The name of the metadata function child node in a parse tree.
        /// </summary>
        public const string MetadataFunction = "Metadata Function";
        /// <summary>
        /// The name of the sign child node in a parse tree.
        /// </summary>
        public const string Sign = "Sign";
        /// <summary>
        /// The name of the signed numeric expression child node in a parse tree.
        /// </summary>
        public const string SignedNumericExpression = "Signed Numeric Expression";
        /// <summary>
        /// The name of the operator child node in a parse tree.
        /// </summary>
        public const string Operator = "Operator";

        /// <summary>
        /// The name of the placeholder in a parse tree.
        /// </summary>
        public const string Placeholder = "Placeholder";
        /// <summary>
        /// The name of the member set in a parse tree.
        /// </summary>
        public const string MemberSet = "Member Set";
        /// <summary>
        /// The name of the slicer expression in a parse tree.
        /// </summary>
        public const string SlicerExpression = "Slicer Expression";
    }
}
