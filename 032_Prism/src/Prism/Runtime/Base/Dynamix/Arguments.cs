using System.Collections.Generic;

namespace Prism.Runtime.Base.Dynamix
{
	/// <summary>
	/// Argument or index values of a dynamic call, as handed along the behaviour chain.
	/// </summary>
	public class Arguments
	{
		private static readonly Arguments _empty = new Arguments(new object[0]);

		private readonly object[] _values;

		public Arguments(object[] values)
		{
			_values = values ?? new object[0];
		}

		public static Arguments Empty()
		{
			return _empty;
		}

		public int Count
		{
			get { return _values.Length; }
		}

		public object this[int index]
		{
			get { return _values[index]; }
		}

		public IEnumerable<object> Values
		{
			get { return _values; }
		}
	}
}
