/*
 * A named span of tokens in the parse tree, with its text, optional collapsed text, children, info
 * messages, tags and the parser and state that created it. Token indexes are stored raw, and
 * children report them shifted by the offset of the top node of their chain. IsSameNode and
 * IsSameNodeWithShift compare reported span, text, name and creator. Only leaves can be collapsed.
 */
namespace Prism.Runtime.Common.Parsing
{
	using System;
	using System.Collections.Specialized;
	using System.Text;

	using Prism.Runtime.Base.Exceptions;

	public class ParseTreeNode
	{
		private string nodeName;
		private string nodeText;
		private string nodeCollapsedText;
		private int nodeStartIndex;
		private int nodeEndIndex;
		private int nodeOffset;
		private bool nodeCollapsed;
		private object nodeTag;
		private object nodeInternalTag;
		private ParseTreeNode nodeParentNode;
		private ParseTreeNodeCollection nodeChildNodes;
		private StringCollection nodeInfoMessages;
		private SemanticParserState nodeCreatorState;
		private SemanticParser nodeCreatorParser;
		private ParseTreeNodeTypes nodeType;

		/// <summary>
		/// Rejects a null name or text with ArgumentException and starts the collapsed text equal
		/// to the text.
		/// </summary>
		private ParseTreeNode(string name, string text, ParseTreeNodeTypes nodeType)
		{
			if (name == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("name"));
			if (text == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("text"));

			this.nodeName = name;
			this.nodeText = text;
			this.nodeCollapsedText = text;
			this.nodeChildNodes = new ParseTreeNodeCollection();
			this.nodeTag = null;
			this.nodeInternalTag = null;
			this.nodeInfoMessages = new StringCollection();
			this.nodeCreatorParser = null;
			this.nodeCreatorState = null;
			this.nodeType = nodeType;
			this.nodeCollapsed = false;
		}

		internal ParseTreeNode(string name, string text, ParseTreeNodeTypes nodeType, int startIndex, int endIndex) : this(name, text, nodeType)
		{
			this.nodeStartIndex = startIndex;
			this.nodeEndIndex = endIndex;
			this.nodeOffset = 0;
		}

		/// <summary>
		/// Adds incrementor to the stored start and end and replaces, rather than adds to, the
		/// offset. Example: a root at 5–7 after IncrementIndexes(3) spans 8–10 with Offset 3, and a
		/// child stored at 6 reports 9.
		/// </summary>
		internal void IncrementIndexes(int incrementor)
		{
			this.nodeStartIndex += incrementor;
			this.nodeEndIndex += incrementor;
			this.nodeOffset = incrementor;
		}

		internal bool IsSameNode(ParseTreeNode node)
		{
			if (node == null)
				return false;

			return node.TokenStartIndex == this.TokenStartIndex &&
				node.TokenEndIndex == this.TokenEndIndex &&
				node.Text == this.Text &&
				node.Name == this.Name && 
				node.CreatorState == this.CreatorState &&
				node.CreatorParser == this.CreatorParser;
		}

		/// <summary>
		/// Matches when the other node's span moved by shift equals this one. A node at 4–6 with
		/// shift 2 matches this node at 6–8, given the same text, name and creator.
		/// </summary>
		internal bool IsSameNodeWithShift(ParseTreeNode node, int shift)
		{
			if (node == null)
				return false;

			return node.TokenStartIndex + shift == this.TokenStartIndex &&
				node.TokenEndIndex + shift == this.TokenEndIndex &&
				node.Text == this.Text &&
				node.Name == this.Name && 
				node.CreatorState == this.CreatorState &&
				node.CreatorParser == this.CreatorParser;
		}

		internal void SetParentNode(ParseTreeNode parent)
		{
			this.nodeParentNode = parent;
		}

		internal SemanticParser CreatorParser
		{
			get
			{
				return this.nodeCreatorParser;
			}

			set
			{
				this.nodeCreatorParser = value;
			}
		}

		internal SemanticParserState CreatorState
		{
			get
			{
				return this.nodeCreatorState;
			}

			set
			{
				this.nodeCreatorState = value;
			}
		}

		/// <summary>
		/// Walks up the parents and returns the top node's offset, so one offset applies to a whole
		/// subtree.
		/// </summary>
		internal int Offset
		{
			get
			{
				if (this.nodeParentNode == null)
					return this.nodeOffset;
				return this.nodeParentNode.Offset;
			}
		}

		internal object InternalTag
		{
			get
			{
				return this.nodeInternalTag;
			}

			set
			{
				this.nodeInternalTag = value;
			}
		}

		public string Name
		{
			get
			{
				return this.nodeName;
			}
		}

		public string Text
		{
			get
			{
				return this.nodeText;
			}
		}

		public string CollapsedText
		{
			get
			{
				return this.nodeCollapsedText;
			}

			set
			{
				// Null becomes an empty string, so CollapsedText is never null.
				this.nodeCollapsedText = value != null ? value : string.Empty;
			}
		}

		public bool Collapsed
		{
			get
			{
				return this.nodeCollapsed;
			}

			set
			{
				// Only leaves can collapse; setting true on a node with children stores false.
				if (this.ChildNodes.Count == 0)
					this.nodeCollapsed = value;
				else
					this.nodeCollapsed = false;
			}
		}

		public bool Collapsible
		{
			get
			{
				return this.ChildNodes.Count == 0;
			}
		}

		public StringCollection InfoMessages
		{
			get
			{
				return this.nodeInfoMessages;
			}
		}

		public ParseTreeNode ParentNode
		{
			get
			{
				return this.nodeParentNode;
			}
		}

		public ParseTreeNodeCollection ChildNodes
		{
			get
			{
				return this.nodeChildNodes;
			}
		}

		public int TokenStartIndex
		{
			get
			{
				if (this.nodeParentNode == null)
					return this.nodeStartIndex;
				// Stored index plus the top ancestor's offset; a root returns its stored index
				// unchanged.
				return this.nodeStartIndex + this.nodeParentNode.Offset;
			}
		}

		public int TokenEndIndex
		{
			get
			{
				if (this.nodeParentNode == null)
					return this.nodeEndIndex;
				return this.nodeEndIndex + this.nodeParentNode.Offset;
			}
		}

		public ParseTreeNodeTypes NodeType
		{
			get
			{
				return this.nodeType;
			}

			internal set
			{
				this.nodeType = value;
			}
		}

		public object Tag
		{
			get
			{
				return this.nodeTag;
			}

			set
			{
				this.nodeTag = value;
			}
		}

		public override string ToString()
		{
			return this.ToString(false);
		}

		public string ToString(bool expandAll)
		{
			// A leaf prints its text, or its collapsed text when collapsed. A node with children
			// joins the Text of its direct children in order.
			if (this.ChildNodes.Count == 0)
				if (!this.Collapsed)
					return this.Text;
				else
					return this.CollapsedText;

			StringBuilder strBuilder = new StringBuilder();
			for (int i = 0; i < this.ChildNodes.Count; i++)
				strBuilder.Append(this.ChildNodes[i].Text);
			return strBuilder.ToString();
		}
	}
}
