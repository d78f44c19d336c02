// Stand-in for Prodige.Drawing: Check, the library's precondition helper.
using System;

namespace Prodige.Drawing
{
    public static class Check
    {
        /// <summary>Throws InvalidOperationException(message) when the condition is false.</summary>
        public static void Operation(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        /// <summary>Throws ArgumentException(message, paramName) when the condition is false.</summary>
        public static void Argument(bool condition, string paramName, string message)
        {
            if (!condition)
                throw new ArgumentException(message, paramName);
        }
    }
}
