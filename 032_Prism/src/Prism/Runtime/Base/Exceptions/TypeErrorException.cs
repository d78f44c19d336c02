using System;
using System.Runtime.CompilerServices;
using sd = System.Diagnostics;
using sl = System.Linq;
using IO = System.IO;
using st = System.Text;
using co = System.Collections;
using sc = System.Collections.Generic;
using sw = System.Windows;
using sm = System.Windows.Media;
using swd = System.Windows.Documents;
using swi = System.Windows.Ink;
using swc = System.Windows.Controls;
using swin = System.Windows.Input;
using swm = System.Windows.Media;
using swm3 = System.Windows.Media.Media3D;
using swsl = System.Windows.Shapes;

namespace Prism.Runtime.Base.Exceptions
{
    /// <summary>
    /// Exception thrown on Type Error.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class TypeErrorException : System.InvalidOperationException
    {
        /// <summary>
        /// Compares the input type verify against ExpectedType.  If type does not match expected, then an exception is thrown.
        /// </summary>
        /// <param name="o">The o.</param>
        public static void CheckType<ExpectedType>(object o)
        {
            // A null o fails the 'is' test, and then o.GetType() throws NullReferenceException
            // instead of TypeErrorException.
            if (!(o is ExpectedType))
            {
                throw TypeErrorException.Generate(o.GetType(), typeof(ExpectedType));
            }
        }

        /// <summary>
        /// Compares the input type verify against ExpectedType.  If type does not match expected, then an exception is thrown.
        /// </summary>
        public static void CheckType<Type, ExpectedType>()
        {
            // Checks assignability, so a derived class or an interface implementer passes, for
            // example CheckType<string, object>().
            if (!typeof(ExpectedType).IsAssignableFrom(typeof(Type)))
            {
                throw TypeErrorException.Generate(typeof(Type), typeof(ExpectedType));
            }
        }


        /// <summary>
        /// Generates a type mismatch exception.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="expectedType">Type of the excpected.</param>
        public static TypeErrorException Generate(Type type, Type expectedType)
        {
            // Expected type first: "Error, Expecting System.String, got System.Int32".
            return new TypeErrorException("Error, Expecting " + expectedType.ToString() + ", got " + type.ToString());
        }

        #region "Constructors"

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypeErrorException() { }  //for XMLSerializer
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypeErrorException(string msg) : base(msg) { }

        #endregion
    }
}
