using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Interfaces;
using LanveRel.Repository.Interfaces;


namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Interface for Deserializing objects from a Repository File.
	/// </summary>
	public interface IRepositoryReader
	{
		/// <summary>
		/// Creates an object from a Repository File.
		/// </summary>
		/// <param name="file">IFile from which the object is deserialized from.</param>
		/// <param name="parameters">Parameters</param>
		object CreateObject(IFile file, params object[] parameters);
	}
}
