/*
 * Defines an InvalidOperationException subtype for a resource that cannot be located. Its static
 * Generate factories prefix the resource text and can keep the underlying failure as the inner
 * exception.
 */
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
    /// Exception on Resource Not found.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ResourceNotFoundException : System.InvalidOperationException
    {
        /// <summary>
        /// Generates a resource not found exception.
        /// </summary>
        /// <param name="resource">The resource.</param>
        public static ResourceNotFoundException Generate(string resource)
        {
            // Generate("icon.png") yields "Error, could not find icon.png", and a null resource
            // leaves just the prefix.
            return new ResourceNotFoundException("Error, could not find " + resource);
        }

        /// <summary>
        /// Generates a resource not found exception.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="inner">The inner exception.</param>
        public static ResourceNotFoundException Generate(string resource, Exception inner)
        {
            // Use this overload when the lookup itself threw, so InnerException keeps the original
            // failure and its stack trace.
            return new ResourceNotFoundException("Error, could not find " + resource, inner);
        }

        /// <summary>
        /// NoInlining stops the JIT from merging each constructor into its caller, so the
        /// constructor keeps its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceNotFoundException() { }  //for XMLSerializer
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceNotFoundException(string msg) : base(msg) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceNotFoundException(string msg, Exception inner) : base(msg, inner) { }
    }
}
