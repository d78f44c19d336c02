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

		public FieldRangeFormat(IMatrixRange fieldRange)
			:base(fieldRange, fieldRange, RangeTypes.Fields) 
		{
			this.key= fieldRange.Key;
		}

		public FieldRangeFormat(string key, string start, string end, Style style)
			:base(key, start, end, style, RangeTypes.Fields) 
		{
		}

		/// <summary>
		/// Inherited formats all share one prefixed Any key, so a collection can hold only one of
		/// them per field.
		/// </summary>
		public override string Key {
			get {
				if ((this.modifications & RangeFormatModification.Inherited)==RangeFormatModification.Inherited) 
				{
					return KeyPrefix + this.PartialKey + RangeFormatModificationCache.Instance.Any.ToString();			
				} 
				else 
				{
					return base.Key;
				}
			}
		}
	}
}
