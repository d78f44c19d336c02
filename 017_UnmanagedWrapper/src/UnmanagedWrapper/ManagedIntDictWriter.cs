using System;
using System.Runtime.InteropServices;
using Prism.Runtime.Common.Resources;

namespace UnmanagedWrapper
{
	/// <summary>
	/// Public entry point that casts the signed counts to unsigned.
	/// </summary>
	public unsafe class ManagedIntDictWriter : ManagedIntDictBaseWriter
    {
        public ManagedIntDictWriter(  string keyFilename ,
				string valFilename ,
				string indexFilename ,
				[MarshalAs(UnmanagedType.U1)] Boolean append ,
				Int64 initialRowCountDim ,
				Int64 initialRowCountIndex )
		: base( keyFilename, valFilename, indexFilename, append, (UInt64)initialRowCountDim, (UInt64)initialRowCountIndex )
       { }
    }
}
