/*
 * Signals argument text that Node cannot parse into typed values.
 */
using System;

namespace Prism.Runtime.AES.Tools.XSAES
{
    public class InvalidArgsException : Exception
    {
        public InvalidArgsException(string msg) : base (msg)
        {
        }
    }
}
