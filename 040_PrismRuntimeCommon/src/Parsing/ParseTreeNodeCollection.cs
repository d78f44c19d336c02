/*
 * Ordered list of parse tree nodes, with internal mutators for the parser and public lookups.
 * Token-index searches are binary, so they need nodes sorted by token start with non-overlapping
 * spans.
 */
namespace Prism.Runtime.Common.Parsing
{
	using System;
	using System.Collections;

	using Prism.Runtime.Common.Collections;
	using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

	public class ParseTreeNodeCollection : CollectionBase
	{
		/// <summary>
		/// Searches [lowerBound, upperBound) by halving. With spans 0–1, 2–4, 5–7 and index 6,
		/// middle 1 covers 2–4, which ends before 6, so the search moves to (1, 3). There middle 2
		/// covers 5–7 and is returned. Index 8 narrows to (2, 3), where middle equals lowerBound,
		/// so it returns null.
		/// </summary>
		private ParseTreeNode FindNodeByTokenIndex(int index, int lowerBound, int upperBound)
		{
			int middle = (lowerBound + upperBound) / 2;

			// Guards an empty collection, where middle is 0.
			if (middle >= this.Count)
				return null;

			if (this[middle].TokenStartIndex <= index && this[middle].TokenEndIndex >= index)
				return this[middle];
			else if (this[middle].TokenStartIndex > index)
			{
				if (middle == upperBound)
					return null;
				
				return this.FindNodeByTokenIndex(index, lowerBound, middle);
			}
			else
			{
				if (middle == lowerBound)
					return null;
				
				return this.FindNodeByTokenIndex(index, middle, upperBound);
			}
		}

		internal void Add(ParseTreeNode node)
		{
			base.BAdd(node);
		}
		
		internal void RemoveAt(int index)
		{
			base.BRemoveAt(index);
		}
		
		internal void RemoveRange(int index, int count)
		{
			base.BRemoveRange(index, count);
		}
		
		internal void Insert(int index, ParseTreeNode node)
		{
			base.BInsert(index, node);
		}
		
		internal void InsertRange(int index, ParseTreeNodeCollection nodes)
		{
			base.BInsertRange(index, nodes.list);
		}
		
		internal void Clear()
		{
			base.BClear();
		}
		
		public ParseTreeNodeCollection()
		{
			this.list = new ArrayList();
		}

		public ParseTreeNode FindNodeByTokenIndex(int index)
		{
			return this.FindNodeByTokenIndex(index, 0, this.Count);
		}

		/// <summary>
		/// Descends from this level into each found node's children, collecting from outermost to
		/// innermost the nodes that cover index. It stops at the first level with no match.
		/// </summary>
		public ParseTreeNodeCollection FindNodesByTokenIndexRecursive(int index)
		{
			ParseTreeNodeCollection nodes = new ParseTreeNodeCollection();
			ParseTreeNodeCollection searchCollection = this;
			ParseTreeNode currentNode = null;

			do
			{
				currentNode = searchCollection.FindNodeByTokenIndex(index);

				if (currentNode != null)
				{
					nodes.Add(currentNode);
					searchCollection = currentNode.ChildNodes;
				}
			} while (currentNode != null);

			return nodes;
		}

		public bool Contains(ParseTreeNode node)
		{
			return base.BContains(node);
		}
		
		public int IndexOf(ParseTreeNode node)
		{
			return base.BIndexOf(node);
		}
		
		public ParseTreeNode this[int index]
		{
			get
			{
				return this.BGetElementAt(index) as ParseTreeNode;
			}
		}
	}
}
