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
    /// Return common exception types.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class Exceptions
    {
        /// <summary>
        /// Protected, so the factory class is used only through its static members or a subclass.
        /// </summary>
        protected Exceptions()
        {
        }

        /// <summary>
        /// The method, is not found on type.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="type">The type.</param>
        public static System.MissingMethodException MissingMethod(string methodName, Type type)
        {
            // Throws NullReferenceException when type is null, because ToString is called on it.
            return
                Exceptions.MissingMethod(methodName, type.ToString());
        }
        /// <summary>
        /// The method is not found on type.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="type">The type.</param>
        public static System.MissingMethodException MissingMethod(string methodName, string type)
        {
            return 
                new System.MissingMethodException(
                    string.Format(
                        "The method, '{0}', was not found on type '{1}'.",
                        methodName,
                        type));
        }

        /// <summary>
        /// Bad Arguments.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <param name="msg">The MSG.</param>
        public static ArgumentException ArgumentException(string arg, string msg)
        {
            // A null argument name or message becomes empty so the text still builds: ("x", null)
            // gives "Invalid Argument (x): ".
            if (arg == null)
            {
                arg = string.Empty;
            }

            if (msg == null)
            {
                msg = string.Empty;
            }

            ArgumentException e = new ArgumentException("Invalid Argument (" + arg + "): " + msg);
            return e;
        }

        /// <summary>
        /// Null Arguments.
        /// </summary>
        /// <param name="param">The param.</param>
        public static PrismNullArgumentException NullReference(string param)
        {
            if (param == null)
            {
                param = string.Empty;
            }
            // Gives "Non null parameters: " with the name, or nothing after the colon when the
            // name was null.
            return PrismNullArgumentException.Generate(param);
        }

        /// <summary>
        /// index out of range.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        public static IndexOutOfRangeException IndexOutOfRange(string param, int index, int count)
        {
            if (param == null)
            {
                param = string.Empty;
            }
            // For example ("items", 7, 3) gives "Index out of range (items) index: 7, count: 3".
            return new IndexOutOfRangeException("Index out of range (" + param + ") index: " + index + ", count: " + count);
        }

        /// <summary>
        /// Same key already exists in dictionary.
        /// </summary>
        /// <param name="key">The key.</param>
        public static KeyAlreadyExistsException KeyAlreadyExists(Object key)
        {
            // A null key becomes an empty string, giving "Key already exists: " with nothing after
            // it.
            if (key == null)
            {
                key = string.Empty;
            }
            return new KeyAlreadyExistsException("Key already exists: " + key.ToString());
        }
    }
}
