/*
 * Exception for timeline functions given input outside their range. Check throws it when the
 * condition is false, with a message built from the function's runtime type name, for example
 * "revert does not support given value".
 */
using System;

namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class InvalidValueException : Exception
    {
        public static void Check(bool condition, IFunc function)
        {
            if (!condition)
                throw Generate(function);
        }
        public static InvalidValueException Generate(IFunc function)
        {
            return new InvalidValueException(function.GetType().Name + " does not support given value");
        }

        public InvalidValueException(string message)
            : base(message)
        {

        }
    }
}
