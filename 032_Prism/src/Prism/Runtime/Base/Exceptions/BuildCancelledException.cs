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
    /// Used when the user cancels a "build".  They may or may not receive a dialog.  No exceptions should ever bubble
    /// up to the user (no red X, for example).
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class BuildCancelledException : System.Exception
    {
        /// <summary>
        /// Every instance carries this same fixed message, so callers can tell a cancel apart by
        /// its type, not its text.
        /// </summary>
        private const string msg = "Build cancelled by User";

        public BuildCancelledException()
            : base(msg)
        {
        }

        /// <summary>
        /// Keeps the failure that was interrupted by the cancel as the InnerException.
        /// </summary>
        public BuildCancelledException(System.Exception inner)
            : base(msg, inner)
        {
        }
    }
}
