/*
 * Translates in both directions between the nine logical and comparison operator classes and their
 * string names. GetInstance builds a new operator from a name, optionally with a unique id.
 * GetFromInstance gives the name of an existing operator, so feeding that name back to GetInstance
 * rebuilds an operator of the class that matched. Both methods throw on null and on anything they
 * cannot match.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Expressions;

namespace Prism.Libraries.QuestionComposition.Management
{
    public sealed class OperatorNames
    {
        public const string AND_OPERATOR = "AndOperator";
        public const string EQUALS_TO_OPERATOR = "EqualsToOperator";
        public const string GREATER_THAN_OPERATOR = "GreaterThanOperator";
        /// <summary>
        /// The stored text drops "Or" from the class name GreaterThanOrEqualToOperator, so names
        /// cannot be derived from type names. The same holds for the less-than-or-equal and
        /// not-equals constants.
        /// </summary>
        public const string GREATER_THAN_OR_EQUAL_TO_OPERATOR = "GreaterThanEqualToOperator";
        public const string LESS_THAN_OPERATOR = "LessThanOperator";
        public const string LESS_THAN_OR_EQUAL_TO_OPERATOR = "LessThanEqualToOperator";
        public const string NOT_EQUALS_OPERATOR = "NotEqualsOperator";
        public const string NOT_OPERATOR = "NotOperator";
        public const string OR_OPERATOR = "OrOperator";

        public static OperatorBase GetInstance(string operatorName)
        {
            return GetInstance(operatorName, null);
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string equality, so "andoperator" is rejected with
        /// ArgumentException. uniqueId goes to the constructor unchanged and may be null, as the
        /// one-argument overload passes.
        /// </summary>
        public static OperatorBase GetInstance(string operatorName, string uniqueId)
        {
            if (operatorName == null)
                throw new ArgumentNullException("operatorName");

            if (operatorName == AND_OPERATOR)
                return new AndOperator(uniqueId);

            if (operatorName == EQUALS_TO_OPERATOR)
                return new EqualsToOperator(uniqueId);

            if (operatorName == GREATER_THAN_OPERATOR)
                return new GreaterThanOperator(uniqueId);

            if (operatorName == GREATER_THAN_OR_EQUAL_TO_OPERATOR)
                return new GreaterThanOrEqualToOperator(uniqueId);

            if (operatorName == LESS_THAN_OPERATOR)
                return new LessThanOperator(uniqueId);

            if (operatorName == LESS_THAN_OR_EQUAL_TO_OPERATOR)
                return new LessThanOrEqualToOperator(uniqueId);

            if (operatorName == NOT_EQUALS_OPERATOR)
                return new NotEqualsToOperator(uniqueId);

            if (operatorName == NOT_OPERATOR)
                return new NotOperator(uniqueId);

            if (operatorName == OR_OPERATOR)
                return new OrOperator(uniqueId);

            throw new ArgumentException("Cannot find match for '" + operatorName + "'.");
        }

        /// <summary>
        /// Uses is-tests, so a subclass of a listed operator gets its base class's name. Any other
        /// OperatorBase throws ArgumentException naming its full type.
        /// </summary>
        public static string GetFromInstance(OperatorBase op)
        {
            if (op == null)
                throw new ArgumentNullException("op");

            if (op is AndOperator)
                return AND_OPERATOR;

            if (op is EqualsToOperator)
                return EQUALS_TO_OPERATOR;

            if (op is GreaterThanOperator)
                return GREATER_THAN_OPERATOR;

            if (op is GreaterThanOrEqualToOperator)
                return GREATER_THAN_OR_EQUAL_TO_OPERATOR;

            if (op is LessThanOperator)
                return LESS_THAN_OPERATOR;

            if (op is LessThanOrEqualToOperator)
                return LESS_THAN_OR_EQUAL_TO_OPERATOR;

            if (op is NotEqualsToOperator)
                return NOT_EQUALS_OPERATOR;

            if (op is NotOperator)
                return NOT_OPERATOR;

            if (op is OrOperator)
                return OR_OPERATOR;

            throw new ArgumentException("Cannot find match for '" + op.GetType().FullName + "'.");
        }
    }
}
