/*
 * Check throws the exception Generate builds when the condition is false. The message uses the
 * function's runtime type name, such as "revert does not support given value".
 */
using System;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Functions
{
	public class InvalidValueException : Exception
	{
		public static void Check(bool condition, IFunc function)
		{
			if(!condition) { throw Generate(function); }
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
