/*
 * Defines the exception raised for failures in the embedded data import, with internal factories
 * that format its message for a missing file, a missing table or any other error.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Transformation
{
	/// <summary>
	/// Represents a report issued when there has been an exception on <see cref="EmbeddedDatabaseImporter"/>.
	/// </summary>
	public class EmbeddedProviderException : System.Exception
	{
		#region Factory methods (internal).

		internal static EmbeddedProviderException DataFileNotFound(string fileName)
		{
			return new EmbeddedProviderException(
				"File '" + fileName + "' could not be found.");
		}

		internal static EmbeddedProviderException TableNotFound(string tableDescription, string tableName)
		{
			// The description names the kind of table, so "sheet" and "Data" give "A sheet named
			// 'Data' could not be found.".
			return new EmbeddedProviderException(
				"A " + tableDescription + " named '" + tableName + "' could not be found.");
		}

		internal static EmbeddedProviderException UnexpectedError(string message)
		{
			return new EmbeddedProviderException(message);
		}
		#endregion

		#region Constructor.

		public EmbeddedProviderException(string message) : base(message)
		{
		}
		#endregion
	}
}
