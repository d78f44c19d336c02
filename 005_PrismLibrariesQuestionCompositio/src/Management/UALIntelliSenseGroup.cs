using System;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// Because there are multiple groups of datasets, we need to be able to narrow down our functions to fit in each group.
	/// </summary>
	public sealed class UALIntelliSenseGroup
	{
		private string id;
		private string description;
		private UALIntelliSense.UALIntelliSenseFunctionTypes type;
		private Hashtable functions = new Hashtable();
			
		/// <summary>
		/// This constructor always sets the type to Custom.
		/// </summary>
		public UALIntelliSenseGroup(string id, string description)
		{
			this.id = id;
			this.description = description;
			type = UALIntelliSense.UALIntelliSenseFunctionTypes.Custom;
		}
		
		public UALIntelliSenseGroup(string id, string description, UALIntelliSense.UALIntelliSenseFunctionTypes type) : this(id, description)
		{
			this.type = type;
		}
		
		public string ID
		{
			get
			{
				return id;
			}
		}
		
		public string Description
		{
			get
			{
				return description;
			}
		}
		
		public UALIntelliSense.UALIntelliSenseFunctionTypes Type
		{
			get
			{
				return type;
			}
		}
		
		public Hashtable Functions
		{
			get
			{
				return functions;
			}
		}
		
		
	}
}
