/*
 * Declares an empty field reader with only a constructor.
 */
namespace LanveRel.GridServices.Serialization
{
	public class FieldReader
	{
		public FieldReader()
		{
		}
	}
}
