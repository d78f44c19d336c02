/*
 * Holds two nested enumerations for tagging log entries: Source names the component an entry comes
 * from and Type its severity, from Info through FatalError.
 */
using System;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Logger
{
	public class LogEnums
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogEnums()
		{
		}

		#region Nested type: Source

		public enum Source
		{
			ManagementService,
			QueryService,
			BIStudio,
			RenneTiaManager,
			ServerConsole,
			Maestro,
			Undefined
		}

		#endregion

		#region Nested type: Type

		public enum Type
		{
			Info,
			Error,
			FatalError
		}

		#endregion
	}
}
