/*
 * Rebuilds a calculation function from its XML element. FunctionNames.GetInstance creates the
 * instance from the Name and UniqueId attributes, and numeric functions also get their parenthesis
 * flag. The shared ParameterizedReader logic then fills the function's parameters from the
 * Parameters child.
 */
using System;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    public class FunctionReader : ParameterizedReader
    {
        /// <summary>
        /// Both arguments are required because the base class's child reader lookup throws when
        /// session or dataSourceName is null.
        /// </summary>
        public FunctionReader(UalSession session, string dataSourceName)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (dataSourceName == null)
            {
                throw new ArgumentNullException("dataSourceName");
            }

            this.session = session;
            this.dataSourceName = dataSourceName;
        }

        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string functionName = startElementAttributes["Name"];
            string uniqueId = startElementAttributes["UniqueId"];
            
            IFunction function = FunctionNames.GetInstance(functionName, uniqueId);

            if (function is INumericFunction)
            {
                bool inParenthesis;
                // A missing or non-boolean InParentheses value makes TryParse fail, so the flag
                // falls back to true, e.g. "no" gives true while "False" gives false.
                string inParenthesisString = startElementAttributes["InParentheses"];
                if (!(bool.TryParse(inParenthesisString, out inParenthesis)))
                {
                    inParenthesis = DEFAULT_IN_PARENTHESES;
                }
                (function as INumericFunction).WithinParenthesis = inParenthesis;
            }

            this.ReadParameters(function, context);
            
            return function;
        }

        private const bool DEFAULT_IN_PARENTHESES = true;
    }
}
