using System;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Exception is thrown when a reader is unable to read an IFile from the Repository.
	/// </summary>
	public class ErrorInitiatingReader : Exception
	{
		/// <summary>
		/// The message is prefixed with the reader type's full name, so reader must not be null.
		/// </summary>
		public ErrorInitiatingReader(Type reader, string message)
			: base("Error initiating: " + reader.ToString() + ", " + message)
		{ }
	}
}
