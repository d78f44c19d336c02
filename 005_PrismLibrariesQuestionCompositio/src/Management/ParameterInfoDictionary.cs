/*
 * Name-keyed, ordered store of ParameterInfo that stamps each parameter's position onto it as it
 * is added.
 */
using System.Collections;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Management
{
	public class ParameterInfoDictionary : DictionaryBase
	{
		#region Public Methods

		internal ParameterInfoDictionary()
		{
            this.list = new ArrayList();
            this.hashtable = new Hashtable();
            this.caseSensitive = false;
		}
		
		internal void Add(ParameterInfo pi)
		{
            base.BAdd(pi);

            // Runs after BAdd, so Count already includes the new entry. The first parameter gets 0
            // and the third gets 2.
            pi.SetOrdinal(this.Count - 1);
		}

		public ParameterInfo this[int index]
		{
			get	{ return base.BGetElementAt(index) as ParameterInfo; }
		}
		
		public ParameterInfo this[string parameterName]
		{
			get	{ return base.BGetElementByKey(parameterName) as ParameterInfo; }
		}

		#endregion

	}
}
