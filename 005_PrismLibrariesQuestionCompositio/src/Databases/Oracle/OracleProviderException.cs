/*
 * An Oracle-specific exception type that offers only the parameterless and message-only base
 * constructors.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oracle
{
	#region Using Directives

	using System;

	#endregion

	public class OracleProviderException : Exception
	{
		public OracleProviderException()
			: base()
		{
		}

		public OracleProviderException(string message)
			: base(message)
		{
		}
	}
}
