using System;
using System.Text;
using System.Collections;

using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
	/// <summary>
	/// A collection of BuildMessages.
	/// </summary>
	public class BuildMessageCollection : CollectionBase
	{
		private bool containsErrorMessages;

		internal BuildMessageCollection(){
			list = new ArrayList();
			containsErrorMessages = false;
		}

		/// <summary>
		/// Binary search over [lowerBound, upperBound), which assumes messages were added in rising
		/// StartOffset order with no overlap. With Count 3 the first probe is index 1.
		/// </summary>
		private BuildMessage FindMessageByOffset(int offset, int lowerBound, int upperBound){
			int offsetToCheck = (lowerBound + upperBound) / 2; 
			// The midpoint can equal Count when the range is empty at its end, so this stops an
			// index error.
			if (offsetToCheck >= this.Count)
				return null;
			if ((this[offsetToCheck].StartOffset <= offset) && (this[offsetToCheck].EndOffset >= offset))
				return this[offsetToCheck];
			else if (this[offsetToCheck].StartOffset > offset){
				// Once the midpoint is the bound itself, the range cannot shrink any further and
				// the search stops.
				if (offsetToCheck == upperBound)
					return null;
				return FindMessageByOffset(offset, lowerBound, offsetToCheck);
			} else {
				if (offsetToCheck == lowerBound)
					return null;
				return FindMessageByOffset(offset, offsetToCheck, upperBound);
			}
		}
		internal void Add(BuildMessage message) {
			BAdd(message);
			// The flag only ever turns on here and is reset only by Clear, so removing messages in
			// another way does not reset it.
			if(message.MessageType == BuildMessageTypes.BuildError) {
				containsErrorMessages = true;
			}
		}

		internal void Clear() {
			BClear();
			containsErrorMessages = false;
		}
		/// <summary>
		/// Finds a message by the offset of the erroneous token.
		/// </summary>
		/// <param name="offset">The offset used to search the collection.</param>
		public BuildMessage FindMessageByOffset(int offset){
			return FindMessageByOffset(offset, 0, this.Count);
		}

		/// <summary>
		/// Returns the index of a message in the collection.
		/// </summary>
		/// <param name="message">Message element whose index is being queried.</param>
		/// <returns>The index of the message.</returns>
		public new int IndexOf(BuildMessage message) {
			return BIndexOf(message);
		}

		/// <summary>
		/// Determines whether a message is in the collection.
		/// </summary>
		/// <param name="message">The BuildMessage to check.</param>
		/// <returns>true if the message is in the collection; otherwise, false.</returns>
		public new bool Contains(BuildMessage message) {
			return BContains(message);
		}

		/// <summary>
		/// Gets a string representation of all the messages in the collection.
		/// </summary>
		/// <returns>String containing all messages in collection.</returns>
		public override string ToString() {
			// Messages are joined with "\n", with no newline at the end.
			if(this.Count == 0) { return ""; }
			StringBuilder sb = new StringBuilder();
			sb.Append(this[0].Message);
			for(int i = 1; i < this.Count; i++) {
				sb.Append("\n" + this[i].Message);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets the BuildMessage at the specified index.
		/// </summary>
		/// <param name="index">The BuildMessage index.</param>
		/// <returns>The specified BuildMessage element.</returns>
		public new BuildMessage this[int index] {
			get { return BGetElementAt(index) as BuildMessage; }
		}
		/// <summary>
		/// Determines if the BuildMessageCollection contain error messages
		/// </summary>
		public bool ContainsErrorMessages {
			get { return containsErrorMessages; }
		}
	}
}
