/*
 * Format evaluation result holding a mask; a null mask passed in is replaced with Mask.Default.
 */
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class MaskFormatEvaluationResult : FormatEvaluationResult
	{
		internal MaskFormatEvaluationResult(Mask result)
		{
			if (result == null)
			{
				result = Mask.Default;
			}
			Result = result;
		}

		public Mask Result { get; private set; }
	}
}
