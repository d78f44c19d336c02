using System;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Exception is thrown when a reader is unable to read an object from an IFile in the Repository.
	/// </summary>
	public class ErrorCreatingReader : Exception
	{
		/// <summary>
		/// Carries only the reader type name; no inner exception is kept.
		/// </summary>
		public ErrorCreatingReader(string readerType)
			: base("Error creating: " + readerType)
		{ }
	}
}
