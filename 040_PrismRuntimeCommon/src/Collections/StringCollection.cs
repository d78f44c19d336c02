namespace Prism.Runtime.Common.Collections
{
	/// <summary>
	/// Ordered list of strings (parameter orders, serialized string lists).
	/// </summary>
	public class StringCollection : System.Collections.Specialized.StringCollection
	{
	}
}
