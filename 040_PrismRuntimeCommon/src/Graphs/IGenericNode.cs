/*
 * A tree node that keeps its children under string keys and carries an object payload.
 */
using System.Collections.Generic;

namespace Prism.Runtime.Common.Graphs
{
	public interface IGenericNode
	{
		Dictionary<string, IGenericNode> Children
		{
			get;
		}

		object Item
		{
			get; set;
		}
	}
}
