/*
 * Defines an InvalidOperationException subtype for a required attribute that is absent, with a
 * static Generate factory that builds the message from the given type text.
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
    /// Exception on Attribute not found.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class AttributeNotFoundException : System.InvalidOperationException
    {
        /// <summary>
        /// Generates an AttributeNotFoundException.
        /// </summary>
        /// <param name="type">The type.</param>
        public static AttributeNotFoundException Generate(string type)
        {
            // The message is plain concatenation with a leading space on the suffix, so
            // Generate("Width") yields "Width Was expected but not found". A null argument
            // concatenates as empty text, giving " Was expected but not found".
            return new AttributeNotFoundException(type + " Was expected but not found");
        }

        #region "Constructors"

        public AttributeNotFoundException() { }  //for XMLSerializer
        public AttributeNotFoundException(string msg) : base(msg) { }

        #endregion
    }
}
