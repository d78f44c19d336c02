using System;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Exception is thrown when the BinaryFormatter hosted in the Repository is unable to locate an Assembly.
	/// </summary>
	public class AssemblyNotFoundException : Exception
	{
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public AssemblyNotFoundException(string assemblyType)
			: base("Error, Assembly not found: " + assemblyType)
		{ }
	}
}
