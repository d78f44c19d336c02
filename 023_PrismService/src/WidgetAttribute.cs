using System;

namespace Prism.Service
{
	/// <summary>
	/// Attribute to mark a type as a widget.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class WidgetAttribute : Attribute
	{
		/// <summary>
		/// Family is stored as given, with no check.
		/// </summary>
		public WidgetAttribute(string family)
		{
			Family = family;
		}

		public string Family { get; private set; }
	}
}
