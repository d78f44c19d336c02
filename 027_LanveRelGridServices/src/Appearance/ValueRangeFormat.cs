

namespace LanveRel.GridServices.Appearance
{
	/// <summary>
	/// Only deals with ValueRanges
	/// </summary>
    public class ValueRangeFormat : RangeFormat
    {
		public const string KeyPrefix = "value";
		/// <summary>
		/// Creates a new ValueRangeFormat
		/// </summary>
		public ValueRangeFormat() : base(RangeTypes.Values)
		{
		    // This key omits KeyPrefix, so it can never match a key built by the range
		    // constructors below.
		    key = "ValueRangeFormat";
		}

		/// <summary>
		/// Creates a new ValueRangeFormat considering
		/// a ValueRange
		/// </summary>
		/// <param name="valueRange">ValueRange</param>
		public ValueRangeFormat(ValueRange valueRange) : base(valueRange, valueRange, RangeTypes.Values)
		{
            // The key is KeyPrefix followed by the range key, so a range with key "A" yields
            // "valueA".
            key = KeyPrefix + valueRange.Key;
		}

		/// <summary>
		/// Creates a new ValueRangeFormat considering
		/// a LevelRange
		/// </summary>
		/// <param name="levelRange">LevelRange</param>
		public ValueRangeFormat(LevelRange levelRange) : base(levelRange, RangeTypes.Values)
		{
            key = KeyPrefix + levelRange.Key; 
		}

		/// <summary>
		/// Creates a new ValueRangeFormat considering
		/// a DimensionRange
		/// </summary>
		/// <param name="dRange">DimensionRange</param>
		public ValueRangeFormat(DimensionRange dRange) : base(dRange, RangeTypes.Values)
		{
            key = KeyPrefix + dRange.Key;
		}

		/// <summary>
		/// Creates a new ValueRangeFormat considering
		/// a MemberRange
		/// </summary>
		/// <param name="memberRange">MemberRange</param>
		public ValueRangeFormat(MemberRange memberRange) : base(memberRange, memberRange, RangeTypes.Values)
		{
            key = KeyPrefix + memberRange.Key;
		}

		/// <summary>
		/// Creates a new ValueRangeFormat considering
		/// the specified range and range type
		/// </summary>
		/// <param name="range">MatrxRange</param>
		/// <param name="type">RangeTypes</param>
		public ValueRangeFormat(IMatrixRange range, 
				RangeTypes type) : base(range, type)
		{
            // The type argument goes to the base class, so this format need not be
            // RangeTypes.Values even though the class name suggests it.
            key = KeyPrefix + range.Key;
		}

		/// <summary>
		/// Creates a new ValueRangeFormat using the supplied key, start, end, and style
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="start">start</param>
		/// <param name="end">end</param>
		/// <param name="style">style</param>
		public ValueRangeFormat(string key, string start, string end,
				Style style) : base(key, start, end, style, RangeTypes.Values)
		{
		}
    }
}
