using System;

namespace LanveRel.Visualization.Canvas.CanvasHeader
{
	/// <summary>
	/// Put on a package class: CanvasHeader creates one header button of the given
	/// HeaderButtonBase type (constructed with the header's owner) for each attribute found.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class HeaderButtonAttribute : Attribute
	{
		public HeaderButtonAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }
	}
}
