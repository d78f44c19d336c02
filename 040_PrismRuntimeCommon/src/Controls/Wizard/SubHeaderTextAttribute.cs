using System;
using System.Reflection;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for SubHeaderTextAttribute.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
	public class SubHeaderTextAttribute : CaptionAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <b>SubHeaderTextAttribute</b> class.
		/// </summary>
		/// <param name="caption">caption value</param>
		public SubHeaderTextAttribute(string caption) : base(caption)
		{}
	}
}
