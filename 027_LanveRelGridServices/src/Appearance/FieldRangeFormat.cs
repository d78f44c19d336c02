/*
 * Defines the range format for field ranges, with the Fields type and the default field range
 * style.
 */
namespace LanveRel.GridServices.Appearance
{
	public class FieldRangeFormat : RangeFormat
	{
		public static string KeyPrefix = "F_R_";

		public FieldRangeFormat()
			:base(RangeTypes.Fields) 
		{
			this.key = "FieldRangeFormat";
		}

		/// <summary>
		/// Start and end both take the field range's key, so the format covers that single range.
		/// </summary>
		public FieldRangeFormat(IMatrixRange fieldRange)
			:base(fieldRange, fieldRange, RangeTypes.Fields) 
		{
			this.key= fieldRange.Key;
		}

		public FieldRangeFormat(string key, string start, string end, Style style)
			:base(key, start, end, style, RangeTypes.Fields) 
		{
		}
	}
}
