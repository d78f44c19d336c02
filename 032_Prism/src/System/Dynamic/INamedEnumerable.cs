/*
 * A sequence of T that also offers its items as positional and name-keyed views.
 */
using System.Dynamic;

namespace System.Dynamic
{
	public interface INamedEnumerable<T>: System.Collections.Generic.IEnumerable<T>
	{
		System.Collections.Generic.IEnumerable<T> Positional
		{
			get;
		}
		System.Collections.Generic.IDictionary<string,T> Named
		{
			get;
		}
	}
}
