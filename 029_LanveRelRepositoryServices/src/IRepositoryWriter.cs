using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Interfaces;
using LanveRel.Repository.Interfaces;


namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Interface for writing an object graph to a Repository File.
	/// </summary>
	public interface IRepositoryWriter : IWriter
	{
		/// <summary>
		/// Writes an object graph to an IFile.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="props"></param>
		void CreateObjectProperties(object o, IPropertyDictionary props);
	}
}
