/*
 * Carries one function parameter as the catalogue reader builds it: a numeric ID, a display name,
 * a description and a type string.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// Describes a parameter for a function call inside the intellisense formula editor.
	/// </summary>
	public sealed class UALIntelliSenseParameter
	{
		#region Construction
		
		public UALIntelliSenseParameter(int id, string name, string description)
		{
			this.id = id;
			this.name = name;
			this.description = description;
		}

		public UALIntelliSenseParameter(int id, string name, string type,  string description) : this(id, name, description)
		{
			this.type = type;
		}
		#endregion Construction

		#region Properties
		public int ID
		{
			get
			{
				return id;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}
		public string Description
		{
			get
			{
				return description;
			}
		}

		public string Type
		{
			get
			{
				return type;
			}
		}
		#endregion
		#region Member Variables
		protected int id;
		protected string name = string.Empty;
		protected string description = string.Empty;
		/// <summary>
		/// Stays "noType" when the three-argument constructor is used; the reader also passes
		/// "noType" when a Parameter element has no type attribute.
		/// </summary>
		protected string type = "noType";
		#endregion
	}
}
