using System.Runtime.InteropServices;
using UnmanagedWrapper;
using UnmanagedWrapper;
using Prism.Runtime.Common.Resources;
using System.Runtime.ExceptionServices;

namespace UnmanagedWrapper
{
    public unsafe partial class ManagedDateBATWriter : ManagedBATWriter
	{
		/// <summary>
		/// Opening the native writer is left to the rest of the partial class.
		/// </summary>
		protected ManagedDateBATWriter ( string fileName ) : base ( fileName )
		{}

        /// <summary>
        /// Corrupted-state exceptions raised during native release reach this method, so the
        /// finally block still frees the file name.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
		protected override void			Dispose ( [MarshalAs(UnmanagedType.U1)] bool dispose )
		{
			if ( dispose )
			{
				// The native writer goes first, before the base frees the name string.
				try { ReleaseNativeWriter(); } finally { base.Dispose ( true ); }
			}
			else { base.Dispose ( false ); }
		}
	};
}
