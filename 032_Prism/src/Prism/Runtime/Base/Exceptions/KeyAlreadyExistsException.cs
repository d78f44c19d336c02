/*
 * Defines an InvalidOperationException subtype for adding a key that is already present, with a
 * static Generate factory that builds the message from the key.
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
    /// Exception on Key Already Exists.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class KeyAlreadyExistsException : System.InvalidOperationException
    {
        /// <summary>
        /// Generates an exception on Key Already Exists
        /// </summary>
        /// <param name="key">The key.</param>
        public static KeyAlreadyExistsException Generate(string key)
        {
            // Generate("id") yields "id Already exists in dictionary", and a null key concatenates
            // as empty text.
            return new KeyAlreadyExistsException(key + " Already exists in dictionary");
        }

        #region "Constructors"

        /// <summary>
        /// The parameterless constructor leaves the base class's default message in place.
        /// </summary>
        public KeyAlreadyExistsException() { }  //for XMLSerializer
        /// <summary>
        /// Takes the full message as given, with no prefix or suffix added.
        /// </summary>
        public KeyAlreadyExistsException(string msg) : base(msg) { }

        #endregion
    }
}
