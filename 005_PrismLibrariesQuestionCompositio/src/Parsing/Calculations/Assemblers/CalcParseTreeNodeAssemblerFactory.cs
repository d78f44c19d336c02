/*
 * Maps a parse tree node name to the assembler that turns that node into a data object, and
 * returns a new assembler on each call. The data source, owning dimension and bound object
 * collection given to the constructor are handed only to the assemblers that need them. Node kinds
 * that just pass through a child or their own text share the generic child-zero and node-text
 * assemblers. A null name and an unknown name both throw instead of returning null.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// Provides the assembler classes.
    /// </summary>
    internal class CalcParseTreeNodeAssemblerFactory : IParseTreeNodeAssemblerFactory
    {
        #region Fields

        /// <summary>
        /// The data source of the current object.
        /// </summary>
        private Prism.Libraries.QuestionComposition.Data.DataSource dataSource;

        /// <summary>
        /// The dimension that owns this assembler.
        /// </summary>
        private IDimension dimension;

        /// <summary>
        /// Bound objects handed to both metadata expression assemblers along with the data source.
        /// </summary>
        private BoundObjectCollection boundObjects;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CalcParseTreeNodeAssemblerFactory class.
        /// </summary>
        public CalcParseTreeNodeAssemblerFactory(Prism.Libraries.QuestionComposition.Data.DataSource dataSource, IDimension dimension, BoundObjectCollection boundObjects)
        {
            // The three values are stored as given, without null checks, and are shared by every
            // assembler this factory creates.
            this.dataSource = dataSource;
            this.dimension = dimension;
            this.boundObjects = boundObjects;
        }

        #endregion Constructors

        #region Methods

        #region Public Methods

        /// <summary>
        /// Gets and returns the appropriate <see cref="IParseTreeNodeAssembler"/> instance for the specified node name.
        /// </summary>
        /// <param name="nodeName">The name of the node to find and assembler for.</param>
        /// <returns>The assembler.</returns>
        public IParseTreeNodeAssembler GetAssembler(string nodeName)
        {
            // A null name is reported as an ArgumentException carrying the shared "cannot be null"
            // message, not as an ArgumentNullException.
            if (nodeName == null)
            {
                throw new ArgumentException( GeneralExceptionStrings.ArgumentCannotBeNull("nodeName"));
            }

            // String switch cases match ordinally and are case sensitive, so each label must equal
            // the grammar's node name character for character, including spellings such as
            // "Identifer".
            switch (nodeName)
            {
                // Only the metadata expression kinds need the data source and bound objects;
                // formula, function and measured value kinds need only the dimension.
                case "Absolute Metadata Expression":
                    return new AbsoluteMetadataExpressionAssembler(this.dataSource, boundObjects);
                // Delimited identifiers, slicer expressions and string expressions pass their
                // first assembled child through unchanged.
                case "Delimited Identifer":
                    return new DefaultChildZeroAssembler();
                case "Formula":
                    return new FormulaAssembler(this.dimension);
                case "Function":
                    return new FunctionAssembler(this.dimension);
                case "FunctionParameters":
                    return new FunctionParametersAssembler();
                case "Function Name":
                    return new DefaultNodeTextAssembler();
                case "Measured Value":
                    return new MeasuredValueAssembler(this.dimension);
                case "Member Set":
                    return new MemberSetAssembler();
                case "Metadata Character":
                    return new DefaultNodeTextAssembler();
                case "Metadata Expression":
                    return new MetadataExpressionAssembler(this.dataSource,boundObjects);
                case "Metadata Identifier":
                    return new DefaultNodeTextAssembler();
                case "Number":
                    return new NumberAssembler();
                case "Numeric Expression":
                    return new NumericExpressionAssembler();
                case "Operator":
                    return new OperatorAssembler();
                case "Sign":
                    return new DefaultNodeTextAssembler();
                case "Signed Numeric Expression":
                    return new SignedNumericExpressionAssembler();
                case "Slicer Expression":
                    return new DefaultChildZeroAssembler();
                case "String":
                    return new StringAssembler();
                case "String Expression":
                    return new DefaultChildZeroAssembler();
                case "Undelimited Identifer":
                    return new UndelimitedIdentifierAssembler();
                // Any node name without a case, including an empty string, ends assembly with an
                // exception.
                default:
                    throw new InvalidOperationException("Unhandled node name: " + nodeName);
            }
        }

        #endregion Public Methods

        #endregion Methods
    }
}
