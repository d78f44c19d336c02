/*
 * Defines the exceptions raised when the C++ module fails to load. The base type only forwards a
 * message, an optional inner exception or serialization data to Exception. The derived type also
 * holds a nested exception thrown while the first failure was being handled. It writes that
 * exception into SerializationInfo under the key "NestedException", reads it back from there, and
 * prints the primary and nested exceptions in marked sections from ToString.
 */
using System;
using System.Runtime.Serialization;

namespace ModuleLifecycle {
    [Serializable]
    internal class ModuleLoadException : Exception {

		/// <summary>
		/// Ready-made message text with a trailing newline, for callers that report a nested
		/// failure.
		/// </summary>
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException (SerializationInfo	info, 
																				StreamingContext	context) : base(info, context)
		{ }

        public ModuleLoadException(string message, 
                                                        Exception innerException) : base(message, innerException)
		{ }

		public ModuleLoadException (string message) : base(message)
		{ }

	}

	[Serializable]
    internal class ModuleLoadExceptionHandlerException: ModuleLoadException {

		/// <summary>
		/// Placeholders in order: exception type, message, primary (inner) exception text, nested
		/// exception text; a null part prints as an empty section.
		/// </summary>
		private const string formatString = 
                                        "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---" +
                                        "\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception nestedException;

		protected ModuleLoadExceptionHandlerException (SerializationInfo	info, 
																							StreamingContext	context) : base(info, context)
		{
			// Must use the same key that GetObjectData writes, or the nested exception is lost on
			// a serialization round trip.
			NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		public ModuleLoadExceptionHandlerException (string message, 
                                                        Exception innerException,
                                                        Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		public Exception NestedException
        {
			get
            {
				return this.nestedException;
			}
			set
            {
				this.nestedException = value;
			}
		}

		public override string ToString()
		{
			return string.Format(formatString, 
                                            this.GetType(),
                                            (this.Message != null ? this.Message : string.Empty),
                                            (this.InnerException != null ? this.InnerException.ToString() : string.Empty),
                                            (this.NestedException != null ? this.NestedException.ToString() : string.Empty)
                                            );
		}

		[System.Security.SecurityCritical]
		public override void GetObjectData (SerializationInfo	info, 
                                            StreamingContext	context)
		{
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}

	}

}
