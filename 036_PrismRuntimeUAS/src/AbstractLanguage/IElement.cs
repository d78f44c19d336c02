/*
 * Defines a node in the abstract language graph. Each element has a name, expression, type,
 * parameter and tag collections, an owner and ordinal, and a validation state. It can be
 * serialized, cloned plainly or shallowly, and cloned against a list of references with a
 * Hashtable index.
 */
using Prism.Runtime.Common.Graphs;
using Prism.Runtime.Base;

using System;
using System.Collections;

namespace Prism.Runtime.UAS.AbstractLanguage
{
	#region IElement : ISerialize, ICloneable
	public interface IElement : ISerialize, Prism.Runtime.Common.Graphs.INode, ICloneable
	{

		string Name
		{
			get;
			set;
		}

		string Expression
		{
			get;
			set;
		}		
		string Type
		{
			get;
			set;
		}

		/// <summary>
		/// Declared apart from Parameters with its own setter, so nothing in this contract ties it
		/// to that collection's count.
		/// </summary>
		int NumberOfParameters
		{
			get;
			set;
		}

		int NumberOfTags
		{
			get;
			set;
		}

		ParameterCollection Parameters
		{
			get;
			set;
		}
		
		TagCollection Tags
		{
			get;
			set;
		}
				
		IElement Owner
		{
			get;
			set;
		}
		int Ordinal
		{
			get;
			set;
		}
		string UniqueName
		{
			get;
			set;
		}
		TypesExplorer TypesExplorer
		{
			get;
			set;
		}
		string StringValue();

		Parameter FindParameter(string name);
		object Tag
		{
			get;
			set;
		}
		IElement ShallowClone();
		ElementValidation Validation 
		{
			get;
			set;
		}	
		ArrayList References
		{
			get;
			set;

		}
		IElement ReferencesClone(ArrayList referencesList, System.Collections.Hashtable index);
	}
	#endregion IElement : ISerialize, ICloneable
}
