/*
 * Serializes an object either into a StreamWriter or to a returned string.
 */
using System.IO;
namespace Prism.Runtime.Common.Serialization
{
	public interface ISerialize
	{
		void Serialize(StreamWriter streamWriter);

		string Serialize();
	}
}
