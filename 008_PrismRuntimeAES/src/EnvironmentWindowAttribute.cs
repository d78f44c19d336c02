using System;


namespace Prism.Runtime.AES
{
	/// <summary>
	/// Used by an environment to declare which windows should be used 
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class EnvironmentWindowAttribute : Attribute
	{
		protected string _type;

		public EnvironmentWindowAttribute(string type)
		{
			// Unlike the other attributes, this accepts a null type name.
			_type = type;
		}

		public string Type
		{
			get { return _type; }
		}
	}
}
