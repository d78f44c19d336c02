/*
 * Ordered list of parser messages that only parsing code can add to or clear. It offers public
 * lookups by index, identity and offset, and a text form joining all messages.
 */
using System;
using System.Collections;
using System.Text;

using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Runtime.Common.Parsing {
	/// <summary>
	/// A collection of messages produced by a ParseMachine during its
	/// parsing operation.  Please see ParserMessage for more information.
	/// </summary>
	public class ParserMessageCollection : CollectionBase
	{
		public ParserMessageCollection()
		{
			list = new ArrayList ();
		}

		/// <summary>
		/// Same halving search as ParseTreeNodeCollection's token lookup, over StartOffset and
		/// EndOffset. It needs messages ordered by start offset with non-overlapping spans, and
		/// returns null for an empty list or an offset no message covers.
		/// </summary>
		private ParserMessage FindMessageByOffset(int offset, int lowerBound, int upperBound)
		{
			int middle = (lowerBound + upperBound) / 2;

			if (middle >= this.Count)
				return null;

			if (this[middle].StartOffset <= offset && this[middle].EndOffset >= offset)
				return this[middle];
			else if (this[middle].StartOffset > offset) {
				if (middle == upperBound)
					return null;

				return this.FindMessageByOffset(offset, lowerBound, middle);
			} else {
				if (middle == lowerBound)
					return null;

				return this.FindMessageByOffset(offset, middle, upperBound);
			}
		}

		internal void Add(ParserMessage message)
		{
			base.BAdd (message);
		}

		internal void Clear()
		{
			base.BClear ();
		}

		/// <summary>
		/// has binary complexity O(log(n)), where n is the number of ParseMachine messages.
		/// </summary>
		public ParserMessage FindMessageByOffset(int offset)
		{
			return this.FindMessageByOffset (offset, 0, this.Count);
		}

		public bool Contains (ParserMessage message)
		{
			return base.BContains (message);
		}

		public int IndexOf (ParserMessage message)
		{
			return base.BIndexOf (message);
		}

		public override string ToString()
		{
			// Messages are joined with a newline between them and none at the end, so messages "a"
			// and "b" give "a", a newline, then "b"; an empty collection gives an empty string.
			if (this.Count == 0)
				return "";

			StringBuilder sb = new StringBuilder();
			sb.Append(this[0].Message);

			for (int i = 1; i < this.Count; i++)
				sb.Append("\n" + this[i].Message);

			return sb.ToString();
		}

		public ParserMessage this [int index]
		{
			get
			{
				return base.BGetElementAt (index) as ParserMessage;
			}
		}
	}
}
