/*
 * Defines an InvalidOperationException subtype for a lookup whose key is absent, with a static
 * Generate factory that builds the message from the key. This type is distinct from
 * System.Collections.Generic.KeyNotFoundException, so a file importing both namespaces must
 * qualify the name.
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
    /// Exception on Key not found.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class KeyNotFoundException : System.InvalidOperationException
    {
        /// <summary>
        /// Generates an exception on Key not found.
        /// </summary>
        /// <param name="key">The key.</param>
        public static KeyNotFoundException Generate(string key)
        {
            // Generate("id") yields "id Does not exists!", and a null key concatenates as empty
            // text.
            return new KeyNotFoundException(key + " Does not exists!");
        }

        #region "Constructors"

        public KeyNotFoundException() { }  //for XMLSerializer
        /// <summary>
        /// Takes the full message as given, so callers who skip Generate supply their own wording.
        /// </summary>
        public KeyNotFoundException(string msg) : base(msg) { }

        #endregion
    }
}
