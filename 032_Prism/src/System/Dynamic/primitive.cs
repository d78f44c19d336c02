/*
 * Wraps one value of any type as an obj. The value is set once at construction, and ToString
 * prints null for a null value.
 */
namespace System.Dynamic
{
	public class primitive : obj
	{
		#region constructors

		public primitive(object value)
		{
			Value = value;
		}

		#endregion constructors

		#region properties

		public object Value { get; private set; }

		#endregion properties

		#region methods

		public override string ToString()
		{
			if (Value == null)
			{ return "null"; }
			return Value.ToString();
		}

		#endregion methods
	}
}
