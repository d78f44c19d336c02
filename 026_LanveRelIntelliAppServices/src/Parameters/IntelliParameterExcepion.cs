/*
 * Exceptions for IntelliValue handling: one for a value that a parameter's host rejects, one for a
 * failed cast between value types, and a subtype for action execution.
 */
using System;

namespace LanveRel.IntelliAppServices.Parameters
{
    public class UnexpectedIntelliValueException:InvalidOperationException
    {
        /// <summary>
        /// Invoke it from any member function to validate the value. members like get/set value.
        /// </summary>
        public static void ThrowIfInvalid(IntelliParameter p, IntelliValue v)
        {
            // The parameter's host does the validation. When it fails, a string ErrorContent
            // becomes the message; any other content falls back to a generic message that names
            // both value types.
            var isValid = p.Host.ValidateAssignment(p, v);
            if (!isValid.IsValid)
            {
                if (isValid.ErrorContent is string)
                {
                    throw new UnexpectedIntelliValueException((string)isValid.ErrorContent);
                }
                throw new UnexpectedIntelliValueException(string.Format("Value is unsupported. reason not given. expected type: '{0}', given type: '{1}'", p.ValueType, v.ValueType));
            }
        }

        public UnexpectedIntelliValueException(string msg):base(msg)
        {
        }
    }

    public class IntelliValueCastException : InvalidOperationException
    {
        public static IntelliValueCastException Generate( IntelliValueType target, IntelliValueType source)
        {
            // The arguments come as target then source, but the message names the source first, so
            // Generate(A, B) reads "'B' cannot be casted to 'A'".
            return new IntelliValueCastException(string.Format("The intelliValue type '{0}' cannot be casted to '{1}'/", source, target));
        }

        public IntelliValueCastException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Derives from UnexpectedIntelliValueException, so handlers that catch that type also catch
    /// this one.
    /// </summary>
    public class ActionExcecutionException : UnexpectedIntelliValueException
    {
        public ActionExcecutionException(string msg)
            : base(msg)
        {
        }
    }
}
