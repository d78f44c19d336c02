/*
 * Holds the ordered parameters of one function, copied into a new list from the array given at
 * construction. AvailableFunctions compares this order by position when matching overloads.
 * Calling the constructor with no arguments gives an empty list.
 */
using System.Collections.Generic;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class FunctionParameters
    {
        private List<FunctionParameter> _parameters;

        public FunctionParameters(params FunctionParameter[] parameters)
        {
            _parameters = new List<FunctionParameter>(parameters);
        }

        public int Count
        {
            get { return _parameters.Count; }
        }

        public FunctionParameter this[int index]
        {
            get { return _parameters[index]; }
        }
    }
}
