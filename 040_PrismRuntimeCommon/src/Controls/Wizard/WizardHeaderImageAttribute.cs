using System;
using System.Reflection;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for WizardHeaderImageAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class WizardHeaderImageAttribute : ImageFromResourceAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <b>WizardHeaderImageAttribute</b> attribute.
		/// </summary>
		/// <param name="assemblyName">assembly name</param>
		/// <param name="name">embedded resource name</param>
		public WizardHeaderImageAttribute(string assemblyName,  string name) : base(assemblyName, name)
		{}
	}
}
