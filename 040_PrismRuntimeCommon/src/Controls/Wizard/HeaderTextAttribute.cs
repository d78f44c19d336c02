using System;
using System.Reflection;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for HeaderTextAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class HeaderTextAttribute : CaptionAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <b>HeaderTextAttribute</b> class.
		/// </summary>
		/// <param name="caption">caption value</param>
		public HeaderTextAttribute(string caption) : base(caption)
		{}
	}
}
