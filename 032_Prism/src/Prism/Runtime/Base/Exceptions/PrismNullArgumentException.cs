/*
 * Supplies guard methods that throw an ArgumentException subtype when an argument is null, or, for
 * strings, null or empty. Both guards build the exception through the same Generate factory, so
 * their messages match.
 */
using System;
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
    /// Verifies non-null arguments.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class PrismNullArgumentException : ArgumentException
    {
        /// <summary>
        /// Verifies non-null arguments.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <param name="argumentName">Name of the argument.</param>
        public static void VerifyNotNull(object o, string argumentName)
        {
            // Throws rather than returning a flag, so code after a call may assume o is non-null.
            if (o == null)
            {
                throw PrismNullArgumentException.Generate(argumentName);
            }
        }

        /// <summary>
        /// Verifies non-null or non-empty arguments.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="argumentName">Name of the argument.</param>
        public static void VerifyNotNullOrEmpty(string s, string argumentName)
        {
            // Only null and zero length fail, so a string of spaces passes.
            if (s == null || s.Length==0)
            {
                throw PrismNullArgumentException.Generate(argumentName);
            }
        }

        /// <summary>
        /// The argument name is carried only in the message, so Generate("path") gives "Non null
        /// parameters: path". ParamName stays null because the single-string base constructor is
        /// used.
        /// </summary>
        public new static PrismNullArgumentException Generate(string argumentName)
        {
            return new PrismNullArgumentException("Non null parameters: " + argumentName);
        }

        #region "Constructors"

        public PrismNullArgumentException() { }  //for XMLSerializer
        public PrismNullArgumentException(string msg) : base(msg) { }

        #endregion
    }
}
