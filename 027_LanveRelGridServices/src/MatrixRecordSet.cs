/*
 * Declares a record set type with a protected array of matrix ranges and a constructor that sets
 * nothing, which leaves the array null.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.GridServices
{
	public class MatrixRecordSet
	{
		#region Members

		protected IMatrixRange[] matrixSet;
		#endregion

		#region Constructors
		public MatrixRecordSet()
		{

		}

		#endregion
	}


}
