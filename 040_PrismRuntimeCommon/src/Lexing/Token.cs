namespace Prism.Runtime.Common.Lexing
{
    /// <summary>
    /// Summary description for Token.
    /// </summary>
    public class Token : Prism.Runtime.Common.Parsing.IToken
    {
        private string tokenKey;
        private string tokenText;
        private int tokenOffset;
        private bool tokenIsWhitespace;
        private bool tokenIsFunction;
        private bool tokenIsDelimited;
        private bool tokenIsOpenDelimiter;
        private bool tokenIsCloseDelimiter;
        private object tokenTag;

        /// <summary>
        /// Leaves IsFunction false; use the overload below to mark function tokens.
        /// </summary>
        internal Token(string key, string text, int offset, bool isWhitespace, bool isDelimited, bool isOpenDelimiter, bool isCloseDelimiter)
        {
            tokenKey = key;
            tokenText = text;
            tokenOffset = offset;
            tokenIsWhitespace = isWhitespace;
            tokenIsDelimited = isDelimited;
            tokenIsOpenDelimiter = isOpenDelimiter;
            tokenIsCloseDelimiter = isCloseDelimiter;
            tokenTag = null;
        }

        internal Token(string key, string text, int offset, bool isWhitespace, bool isDelimited, bool isOpenDelimiter, bool isCloseDelimiter, bool isFunction)
        {
            tokenKey = key;
            tokenText = text;
            tokenOffset = offset;
            tokenIsWhitespace = isWhitespace;
            tokenIsFunction = isFunction;
            tokenIsDelimited = isDelimited;
            tokenIsOpenDelimiter = isOpenDelimiter;
            tokenIsCloseDelimiter = isCloseDelimiter;
            tokenTag = null;
        }

        /// <summary>
        /// Change the offset of our token by the delta amount.
        /// </summary>
        /// <param name="delta">Amount to increment offset by.</param>
        /// <remarks>Used whenever a token collection if inserted into another with the insertion
        /// point before this token.  We need to update the offsets to handle the fact that we've
        /// moved over by an amount delta.</remarks>
        internal void AdjustOffset(int delta)
        {
            // Delta may be negative; only the offset moves, text and key stay the same.
            tokenOffset += delta;
        }

        #region Member Functions
        /// <summary>
        /// Determines if the token is the same as another token.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool SameAs(Token token)
        {
            return SameAs(token, 0);
        }

        /// <summary>
        /// Determines if the token is the same as another token.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        public bool SameAs(Token token, int delta)
        {
            if (token == null)
            {
                return false;
            }

            // Equal only when this offset plus delta matches the other offset, e.g. offset 4 with
            // delta 3 matches offset 7; then key and text must match exactly, case sensitive.
            if (this.Offset + delta != token.Offset)
            {
                return false;
            }
            else
            {
                return ((this.Key == token.Key)
                    && (this.Text == token.Text));
            }
        }
        #endregion
        #region Public Properties
        public string Key
        {
            get { return tokenKey; }
        }

        public string Text
        {
            get { return tokenText; }
        }

        public int Offset
        {
            get { return tokenOffset; }
        }

        public bool IsWhitespace
        {
            get { return tokenIsWhitespace; }
        }

        public bool IsFunction
        {
            get { return tokenIsFunction; }
        }

        public bool IsDelimited
        {
            get { return tokenIsDelimited; }
        }

        public bool IsOpenDelimiter
        {
            get { return tokenIsOpenDelimiter; }
        }

        public bool IsCloseDelimiter
        {
            get { return tokenIsCloseDelimiter; }
        }

        public object Tag
        {
            get { return tokenTag; }
            set { tokenTag = value; }
        }
        #endregion

        #region Private Members
        string Prism.Runtime.Common.Parsing.IToken.TokenName
        {
            get { return Key; }
        }

        string Prism.Runtime.Common.Parsing.IToken.TokenText
        {
            get { return Text; }
        }

        bool Prism.Runtime.Common.Parsing.IToken.IsWhiteSpace
        {
            get { return IsWhitespace; }
        }
        #endregion
    }
}
