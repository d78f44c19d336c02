using System;

namespace Prism.Libraries.QuestionComposition.Management
{
    /// <summary>
    /// Groups of numeric functions, as marked on the function classes.
    /// </summary>
    public enum NumericFunctionTypes
    {
        SimpleB,
        VariableC,
        Group
    }

    /// <summary>
    /// Marks a numeric function class with its function group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NumericFunctionTypeAttribute : FunctionTypeAttribute
    {
        private readonly NumericFunctionTypes type;

        public NumericFunctionTypeAttribute(NumericFunctionTypes type)
        {
            this.type = type;
        }

        public NumericFunctionTypes Type
        {
            get { return this.type; }
        }
    }

    /// <summary>
    /// Kinds of arithmetic operators.
    /// </summary>
    public enum ArithmeticOperatorTypes
    {
        TwoTerm
    }

    /// <summary>
    /// Marks an arithmetic operator class with its kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ArithmeticOperatorTypeAttribute : FunctionTypeAttribute
    {
        private readonly ArithmeticOperatorTypes type;

        public ArithmeticOperatorTypeAttribute(ArithmeticOperatorTypes type)
        {
            this.type = type;
        }

        public ArithmeticOperatorTypes Type
        {
            get { return this.type; }
        }
    }
}
