/*
 * Declares an empty matrix iterator writer with only a constructor.
 */
namespace LanveRel.GridServices.Serialization.Ranges
{
	public class MatrixIteratorWriter
	{
		public MatrixIteratorWriter()
		{
		}
	}
}
