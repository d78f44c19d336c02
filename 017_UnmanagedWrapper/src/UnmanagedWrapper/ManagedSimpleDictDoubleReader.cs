using System;
using Prism.Runtime.Common.Resources;
using System.Runtime.ExceptionServices;

using System.Xml.Serialization;

namespace UnmanagedWrapper
{
    /// <summary>
    /// Reader over a simple dictionary-encoded column; all opening is left to the base class.
    /// </summary>
    public class ManagedSimpleDictDoubleReader : SimpleDictDoubleReaderBase
    {
        /// <summary>
        /// The index row count comes before the dim row count here, the reverse of the dictionary
        /// writers.
        /// </summary>
        public ManagedSimpleDictDoubleReader( string tailFileName, string valFileName, string indexFileName , UInt64 initialRowCountIndex , UInt64 initialRowCountDim ):
            base(  tailFileName , valFileName , indexFileName , initialRowCountIndex , initialRowCountDim )
        {}
    }
;}
