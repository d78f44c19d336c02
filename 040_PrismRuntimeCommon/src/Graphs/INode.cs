using System.Collections;
namespace Prism.Runtime.Common.Graphs
{
	/// <summary>
	/// A graph node with a child list, a visited flag and a white, gray or black colour used while
	/// walking it.
	/// </summary>
	public interface INode
	{
		ArrayList GraphChildren
		{
			get;
		}

		bool Visited
		{
			get;
			set;
		}

		NodeColors NodeColor
		{
			get;
			set;
		}

		/// <summary>
		/// Children can be removed either by their position in GraphChildren or by reference.
		/// </summary>
		void AddNode(INode node);

		void RemoveNode(int index);

		void RemoveNode(INode node);

		void ClearChildren();
	}
}
