/*
 * Replaces a null, empty or whitespace-only expression with the literal NULL and returns any other
 * expression unchanged.
 */
using System;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class SyntaxTools
    {
        public static string ForceNullWhenEmpty(string expression)
        {
            if (string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(expression.Trim()))
                return "NULL";
            return expression;
        }

    }
}
