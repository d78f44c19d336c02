/*
 * Ordered list of ParElementParameterConfiguration objects that only this assembly can fill or
 * clear.
 */
using System.Collections;
using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Libraries.QuestionComposition.Management
{
	public sealed class ParElementParameterConfigurationCollection : CollectionBase
	{
		#region Public Methods

		internal ParElementParameterConfigurationCollection()
		{
			this.list = new ArrayList();
		}

		internal void Add(ParElementParameterConfiguration pc)
		{
			base.BAdd(pc);
		}

		internal void Clear()
		{
			base.BClear();
		}

		public ParElementParameterConfiguration this[int index]
		{
			// The as-cast yields null if a stored element is of another type.
			get	{ return base.BGetElementAt(index) as ParElementParameterConfiguration; } 
		}


		#endregion
	}
}
