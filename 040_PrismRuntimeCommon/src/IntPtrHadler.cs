using System;

namespace Prism.Runtime.Common
{
    /// <summary>
    /// Handler that receives a window handle (e.g. of a popup about to show or just closed).
    /// </summary>
    public delegate void IntPtrHadler(IntPtr handle);
}
