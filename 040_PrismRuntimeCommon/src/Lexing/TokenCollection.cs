using System;


namespace Prism.Runtime.Common.Lexing
{
    /// <summary>
    /// Summary description for TokenCollection.
    /// </summary>
    public class TokenCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        #region Constructors
        internal TokenCollection()
        {
            list = new System.Collections.ArrayList();
        }

        #endregion
        #region Private Members
        /// <summary>
        /// Binary search that assumes tokens are sorted by offset with no overlaps; upperBound is
        /// exclusive. Each token covers offset through offset plus text length minus one, so a
        /// token at 5 with text "abc" covers 5 to 7.
        /// </summary>
        private Token FindTokenAt(int offset, int lowerBound, int upperBound)
        {
            // Our pattern:
            // 1. Pick a token
            // 2. See if index is larger or smaller than current.
            // 3. Adjust bounds and / or choose a token.

            int current = (lowerBound + upperBound) / 2;

            // Guards the empty collection, where current is 0 and Count is 0.
            if (current >= this.Count)
            {
                return null;
            }

            if ((this[current].Offset <= offset)
                && ((this[current].Offset + this[current].Text.Length - 1) >= offset))
            {
                return this[current];
            }
            else if (this[current].Offset > offset)
            {
                // The range cannot narrow further, so the offset falls before every remaining
                // token.
                if (current == upperBound)
                {
                    return null;
                }

                return FindTokenAt(offset, lowerBound, current);
            }
            else
            {
                // When current equals lowerBound the range holds one token that lies before the
                // offset, so searching more would repeat forever.
                if (current == lowerBound)
                {
                    return null;
                }

                return FindTokenAt(offset, current, upperBound);
            }
        }

        /// <summary>
        /// Same search as FindTokenAt but returns the index, or -1 for gaps, out-of-range offsets
        /// and the empty collection.
        /// </summary>
        private int FindIndexByOffset(int offset, int lowerBound, int upperBound)
        {
            // Our pattern:
            // 1. Pick a token
            // 2. See if index is larger or smaller than current.
            // 3. Adjust bounds and / or choose a token.

            int current = (lowerBound + upperBound) / 2;

            if (current >= this.Count)
            {
                return -1;
            }

            if ((this[current].Offset <= offset)
                    && ((this[current].Offset + this[current].Text.Length - 1) >= offset))
            {
                return current;
            }
            else if (this[current].Offset > offset)
            {
                if (current == upperBound)
                {
                    return -1;
                }

                return FindIndexByOffset(offset, lowerBound, current);
            }
            else
            {
                if (current == lowerBound)
                {
                    return -1;
                }

                return FindIndexByOffset(offset, current, upperBound);
            }
        }
        #endregion
        #region Member Functions
        internal void Add(Token token)
        {
            base.BAdd(token);
        }

        internal void RemoveRange(int index, int count)
        {
            base.BRemoveRange(index, count);
        }

        internal void RemoveAt(int index)
        {
            base.BRemoveAt(index);
        }

        internal void Remove(Token token)
        {
            base.BRemove(token);
        }

        internal void Insert(int index, Token token)
        {
            base.BInsert(index, token);
        }

        /// <summary>
        /// Adjusts no offsets; callers shift the later tokens with AdjustOffset to keep the sort
        /// order the searches need.
        /// </summary>
        internal void InsertRange(int index, TokenCollection tokens)
        {
            base.BInsertRange(index, tokens.list);
        }

        internal void Clear()
        {
            base.BClear();
        }
        public Token this[int index]
        {
            get
            {
                return this.BGetElementAt(index) as Token;
            }
        }
        /// <summary>
        /// Finds the token at a code position, using the current setting.
        /// </summary>
        /// <param name="offset">Relative position to be used.</param>
        /// <returns>Token where it was found or possibly null.</returns>
        public Token FindTokenAt(int offset)
        {
            // Returns null for an offset in no token, such as a gap, a negative offset or one past
            // the end.
            return this.FindTokenAt(offset, 0, this.Count);
        }

        /// <summary>
        /// Returns a subset of tokens from an index and endpoint value.
        /// </summary>
        /// <param name="index">Starting index to obtain.</param>
        /// <param name="count">Number of tokens to obtain.</param>
        /// <returns>A new token collection containing the subset.</returns>
        public TokenCollection GetRange(int index, int count)
        {
            TokenCollection tokens = new TokenCollection();
            base.BGetRange(index, count, tokens);
            return tokens;
        }

        /// <summary>
        /// Obtains a subcollection made of a close delimiter and the two tokens before it.
        /// </summary>
        /// <param name="offset">position to try finding a close delimiter at.</param>
        /// <returns>A token collection with the three tokens ending at the close delimiter,
        /// or null if there is no close delimiter at the offset or fewer than two tokens before it.</returns>
        public TokenCollection GetToEndDelimiter(int offset)
        {
            // Returns the start delimiter, the middle token and the close delimiter only when the
            // close delimiter has at least two tokens before it.
            Token token = this.FindTokenAt(offset);
            if (token == null)
            {
                return null;
            }

            if (!token.IsCloseDelimiter)
            {
                return null;
            }

            int index = this.IndexOf(token);
            if (index < 2)
            {
                return null;
            }

            return this.GetRange(index - 2, 3);
        }

        /// <summary>
        /// Obtains the index of a token.
        /// </summary>
        /// <param name="token">Token to return for.</param>
        /// <returns>Returns the index of the token, or -1 if the token isn't in the collection.</returns>
        /// <remarks>Use this method with caution as it's based upon the actual location and may be expensive.</remarks>
        public int IndexOf(Token token)
        {
            // Found by offset, so a different token instance at the same position is rejected by
            // the reference check below.
            int index = FindIndexByOffset(token.Offset, 0, this.Count);
            if (index == -1)
            {
                return index;
            }

            // verify that the token that we've found at this offset is
            // actually the same one that we have
            if ((object)this[index] == (object)token)
            {
                return index;
            }

            return -1;
        }

        /// <summary>
        /// Determines if the collection contains the specified token.
        /// Comparison is done based on the object reference, i.e., the exact same Token.
        /// </summary>
        /// <param name="token">Token to check for</param>
        /// <returns>true if the token is contained in the collection, false otherwise.</returns>
        public bool Contains(Token token)
        {
            // Reference comparison, unlike IndexOf this does not rely on offsets being sorted.
            return base.BContains(token);
        }

        /// <summary>
        /// Gets the token text back from the token collection.
        /// </summary>
        /// <returns>Concatenated token collection.</returns>
        public string GetText()
        {
            // Joins texts in order with nothing in between; an empty collection gives an empty
            // string.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (int i = 0; i < this.Count; i++)
            {
                sb.Append(this[i].Text);
            }

            return sb.ToString();
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets the first token in the token collection (or null).
        /// </summary>
        public Token FirstToken
        {
            get
            {
                if (this.Count == 0)
                {
                    return null;
                }
                else
                {
                    return this[0];
                }
            }
        }

        /// <summary>
        /// Gets the last token in the token collection (or null).
        /// </summary>
        public Token LastToken
        {
            get
            {
                if (this.Count == 0)
                {
                    return null;
                }
                else
                {
                    return this[Count - 1];
                }
            }
        }
        #endregion
    }
}
