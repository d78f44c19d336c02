/*
 * Supplies IntelliPrompt member completion for an expression editor built on the Actipro
 * SyntaxEditor, with candidate members coming from an NQuery code-assistance context.
 * RequestSession reads the token under the caret, up to two tokens before it and one after it.
 * From these it picks the text range the chosen item will replace and a
 * MemberAcceptor.BracketizeModes value, or declines by returning false. OpenSession then lets the
 * NQuery completion context enumerate members into a MemberAcceptor, flushes it, sorts the items
 * and opens the shared CompletionSession. That session is built lazily with its allowed characters
 * and a row of type filters keyed on the EntryBase.MemberType stored in each item's Tag, and it is
 * rebuilt for each new request unless one is already open.
 */
using System;
using System.Collections.Generic;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using NQuery;
using NQuery.Runtime;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using LanveRel.InformationSourceManager.Expressions.Syntax;
using System.Windows.Controls;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
    /// <summary>
    /// Completion provider that the editor asks, through RequestSession, whether and where to open
    /// a member list; it holds no per-request state apart from the cached session.
    /// </summary>
    public class UalCompletionProvider : CompletionProviderBase
    {
        /// <summary>
        /// Expression whose code-assistance provider and DataContext supply both the NQuery
        /// completion context and the member and placeholder names matched in bracketed text.
        /// </summary>
        private Evaluatable _query;
        /// <summary>
        /// Passed on to each MemberAcceptor built by GetMemberAcceptor; it is not read anywhere
        /// else in this class.
        /// </summary>
        private Functions _functions;
        /// <summary>
        /// Passed on to each MemberAcceptor alongside the functions; it is not read anywhere else
        /// in this class.
        /// </summary>
        private Calculations _calculations;
        /// <summary>
        /// Cached completion session, created on first read of Session and set back to null by
        /// RequestSession so each new request starts from an empty item list.
        /// </summary>
        private CompletionSession _session;

        
        /// <summary>
        /// Only stores the three collaborators; nothing is validated here, so a null query would
        /// surface later when RequestSession asks it for a code-assistance provider or reads its
        /// DataContext.
        /// </summary>
        public UalCompletionProvider(Evaluatable query, 
            Functions functions, 
            Calculations calculations)
        {
            this.Query = query;
            this.Functions = functions;
            this.Calculations = calculations;
        }

        public Evaluatable Query
        {
            get { return this._query; }
            private set { this._query = value; }
        }
        public Functions Functions
        {
            get { return this._functions; }
            private set { this._functions = value; }
        }
        public Calculations Calculations
        {
            get { return this._calculations; }
            private set { this._calculations = value; }
        }
        /// <summary>
        /// Lazily builds the session, so any read of Session, including the IsOpen check at the top
        /// of RequestSession, creates one if none is cached.
        /// </summary>
        public CompletionSession Session
        {
            get
            {
                if (this._session == null)
                {
                    // Lets a single match be committed without showing the list, hides items that
                    // do not match the typed text, highlights the matched part and allows
                    // acronym-style matching against item names.
                    this._session = new CompletionSession
                    {
                        CanCommitWithoutPopup = true,
                        CanFilterUnmatchedItems = true,
                        CanHighlightMatchedText = true,
                        MatchOptions = CompletionMatchOptions.UseAcronyms
                    };

                    // Registers punctuation and the space as characters that may be typed while
                    // the session stays open; the space is needed because bracketed member names
                    // can contain spaces, as the scanning in RequestSession shows.
                    this._session.AllowedCharacters.Add(' ');
                    this._session.AllowedCharacters.Add('!');
                    this._session.AllowedCharacters.Add('@');
                    this._session.AllowedCharacters.Add('#');
                    this._session.AllowedCharacters.Add('$');
                    this._session.AllowedCharacters.Add('%');
                    this._session.AllowedCharacters.Add('^');
                    this._session.AllowedCharacters.Add('&');
                    this._session.AllowedCharacters.Add('*');
                    this._session.AllowedCharacters.Add('(');
                    this._session.AllowedCharacters.Add(')');
                    this._session.AllowedCharacters.Add('.');
                    this._session.AllowedCharacters.Add('?');
                    this._session.AllowedCharacters.Add('<');
                    this._session.AllowedCharacters.Add('>');
                    this._session.AllowedCharacters.Add('{');
                    this._session.AllowedCharacters.Add('}');
                    this._session.AllowedCharacters.Add(':');

                    // Each filter getter builds a new filter object, and they are added in this
                    // order; the three dimension filters share one group name.
                    this._session.Filters.Add(this.MeasureFilter);
                    this._session.Filters.Add(this.NumericDimensionFilter);
                    this._session.Filters.Add(this.TextDimensionFilter);
                    this._session.Filters.Add(this.TimeDimensionFilter);
                    this._session.Filters.Add(this.PlaceholderFilter);
                    this._session.Filters.Add(this.CalculationFilter);
                    this._session.Filters.Add(this.FunctionFilter);
                    this._session.Filters.Add(this.KeywordFilter);
                }

                return this._session;
            }
            private set { this._session = value; }
        }

        #region Filters

            /// <summary>
            /// Accepts every item whatever its Tag and is shown as a highlighted "All" label
            /// instead of an icon.
            /// </summary>
            protected ICompletionFilter AllFilter
            {
                get
                {
                    return new CompletionFilter("Key_All",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return true;
                                                         })
                    {
                        DisplayMode = CompletionFilterDisplayMode.BackgroundHighlighted,
                        Content = "All"
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items whose Tag is the Function member type.
            /// </summary>
            protected ICompletionFilter FunctionFilter
            {
                get
                {
                    return new CompletionFilter("Key_Function",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             // Items with a null Tag fail this test; otherwise
                                                             // the Tag is cast to EntryBase.MemberType, so it has
                                                             // to hold a value of that enum.
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.Function;
                                                         })
                    {
                        // The icon is taken from a throwaway FunctionEntry constructed with null
                        // arguments, used only for its Image.
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupFunctions",
                        ToolTip = "Functions",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new FunctionEntry(null, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items tagged as Calculation, with the icon of a
            /// throwaway CalculationEntry.
            /// </summary>
            protected ICompletionFilter CalculationFilter
            {
                get
                {
                    return new CompletionFilter("Key_Calculations",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.Calculation;
                                                         })
                    {
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupCalculations",
                        ToolTip = "Calculations",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new CalculationEntry(null, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items tagged as Keyword, with the icon of a
            /// throwaway KeywordEntry.
            /// </summary>
            protected ICompletionFilter KeywordFilter
            {
                get
                {
                    return new CompletionFilter("Key_Keyword",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.Keyword;
                                                         })
                    {
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupKeywords",
                        ToolTip = "Keywords",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new KeywordEntry(null, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items tagged as Measure; it is the first filter
            /// added in Session.
            /// </summary>
            protected ICompletionFilter MeasureFilter
            {
                get
                {
                    return new CompletionFilter("Key_Measure",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.Measure;
                                                         })
                    {
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupMeasures",
                        ToolTip = "Measures",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new MeasureEntry(null, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items tagged as TimeDimension.
            /// </summary>
            protected ICompletionFilter TimeDimensionFilter
            {
                get
                {
                    return new CompletionFilter("Key_TimeDimension",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.TimeDimension;
                                                         })
                    {
                        // Shares the group name GroupDimensions with the numeric and text
                        // dimension filters, so the three are grouped together and told apart only
                        // by their tooltips and icons.
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupDimensions",
                        ToolTip = "Time Dimensions",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new TimeDimensionEntry(null, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items tagged as NumericDimension, grouped with the
            /// other dimension filters.
            /// </summary>
            protected ICompletionFilter NumericDimensionFilter
            {
                get
                {
                    return new CompletionFilter("Key_NumericDimension",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.NumericDimension;
                                                         })
                    {
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupDimensions",
                        ToolTip = "Numeric Dimensions",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new NumericDimensionEntry(null, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items tagged as TextDimension, grouped with the
            /// other dimension filters.
            /// </summary>
            protected ICompletionFilter TextDimensionFilter
            {
                get
                {
                    return new CompletionFilter("Key_TextDimension",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.TextDimension;
                                                         })
                    {
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupDimensions",
                        ToolTip = "Text Dimensions",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new TextDimensionEntry(null, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }
            /// <summary>
            /// Check-box filter that keeps only items tagged as Placeholder; its tooltip reads
            /// "Widgets".
            /// </summary>
            protected ICompletionFilter PlaceholderFilter
            {
                get
                {
                    return new CompletionFilter("Key_Placeholder",
                                                         delegate(ICompletionSession mysession, ICompletionItem item)
                                                         {
                                                             return item.Tag != null && (EntryBase.MemberType)item.Tag == EntryBase.MemberType.Placeholder;
                                                         })
                    {
                        // Unlike the other filters, the throwaway entry used for the icon is given
                        // string.Empty rather than null as its first argument.
                        DisplayMode = CompletionFilterDisplayMode.CheckBox,
                        GroupName = "GroupPlaceholders",
                        ToolTip = "Widgets",
                        Content = new Image
                        {
                            Width = 16,
                            Height = 16,
                            Source = new PlaceholderEntry(string.Empty, null, null, null).Image.GetImageSource()
                        }
                    };
                }
            }

        #endregion

        private void ResetItems()
        {
            this.Session.Items.Clear();
        }
        private void GenerateItems()
        {
            this.Session.Items.Clear();
        }

        /// <summary>
        /// Gets the NQuery code-assistance provider from the query and asks it for a member
        /// completion context at SourceLocation.Empty.
        /// </summary>
        private NQuery.IMemberCompletionContext GetCompletionContext(SourceLocation location)
        {
            NQuery.ICodeAssistanceContextProvider provider = this.Query.GetCodeAssistanceContextProvider();
            return provider.ProvideMemberCompletionContext(SourceLocation.Empty);
        }
        /// <summary>
        /// Parameterless form used by RequestSession; it passes SourceLocation.Empty.
        /// </summary>
        private NQuery.IMemberCompletionContext GetCompletionContext()
        {
            return GetCompletionContext(SourceLocation.Empty);
        }
        /// <summary>
        /// Builds a fresh acceptor that writes into the current Session; it must be called after
        /// RequestSession has cleared _session, or the acceptor would hold the old session.
        /// </summary>
        private MemberAcceptor GetMemberAcceptor()
        {
            return new MemberAcceptor(this.Session,
                this.Functions,
                this.Calculations);
        }

        /// <summary>
        /// Snapshot of one lexer token plus the text peeked at its position, reduced to a Keys
        /// value that RequestSession switches on.
        /// </summary>
        private class TokenInfo
        {
            private ActiproSoftware.Text.Lexing.IToken _token;
            private string _text;
            private Keys _key;

            /// <summary>
            /// Key is computed once here from the token and text and never changes afterwards.
            /// </summary>
            public TokenInfo(ActiproSoftware.Text.Lexing.IToken token, 
                string text)
            {
                this.Token = token;
                this.Text = text;
                this.Key = GetKey(token, text);
            }

            public ActiproSoftware.Text.Lexing.IToken Token
            {
                get { return this._token; }
                private set { this._token = value; }
            }
            public Keys Key
            {
                get { return this._key; }
                private set { this._key = value; }
            }
            public string Text
            {
                get { return this._text; }
                private set { this._text = value; }
            }


            /// <summary>
            /// Maps the lexer's string token key to Keys; a null token and any key not listed both
            /// give Keys.Null, which RequestSession treats as an unclassified token.
            /// </summary>
            private Keys GetKey(ActiproSoftware.Text.Lexing.IToken token, string text)
            {
                if (token == null) return Keys.Null;
                switch (token.Key)
                {
                    case "Whitespace": return Keys.Whitespace;
                    case "LineTerminator": return Keys.LineTerminator;
                    case "OpenParenthesis": return Keys.OpenParenthesis;
                    case "CloseParenthesis": return Keys.CloseParenthesis;
                    case "Keyword": return Keys.Keyword;
                    case "Function": return Keys.Function;
                    case "Calculation": return Keys.Calculation;
                    // Operators are split by their first character: text starting with a letter,
                    // such as a word operator, gives Operator_keyword, while a symbol such as '+',
                    // or empty text, gives Operator_sign.
                    case "Operator":
                            if (!string.IsNullOrEmpty(text))
                            {
                                if (char.IsLetter(text[0]))
                                {
                                    return Keys.Operator_keyword;
                                }
                            }
                            return Keys.Operator_sign;
                    case "DataType": return Keys.DataType;
                    case "Identifier": return Keys.Identifier;
                    case "Variable": return Keys.Variable;
                    case "SystemVariable": return Keys.SystemVariable;
                    case "Number": return Keys.Number;
                    case "HexNumber": return Keys.HexNumber;
                    case "String": return Keys.String;
                    case "StringStartDelimiter": return Keys.StringStartDelimiter;
                    case "StringEndDelimiter": return Keys.StringEndDelimiter;
                    case "SquareStringText": return Keys.SquareStringText;
                    case "SquareStringStartDelimiter": return Keys.SquareStringStartDelimiter;
                    case "SquareStringEndDelimiter": return Keys.SquareStringEndDelimiter;
                    case "CommentText": return Keys.CommentText;
                    case "RegionStartDelimiter": return Keys.RegionStartDelimiter;
                    case "CommentStringEndDelimiter": return Keys.CommentStringEndDelimiter;
                    case "EndRegionStartDelimiter": return Keys.EndRegionStartDelimiter;
                    case "CommentStartDelimiter": return Keys.CommentStartDelimiter;
                    case "MultiLineComment": return Keys.MultiLineComment;
                    case "MultiLineCommentStartDelimiter": return Keys.MultiLineCommentStartDelimiter;
                    case "MultiLineCommentEndDelimiter": return Keys.MultiLineCommentEndDelimiter;
                    case "MultiLineCommentText": return Keys.MultiLineCommentText;
                    default: return Keys.Null;
                }
            }
            /// <summary>
            /// Debug text in the form "Key &gt;&gt;&gt; text", or "NULL Token" when there is no
            /// token.
            /// </summary>
            public override string ToString()
            {
                if (this.Token == null)
                    return "NULL Token";
                else
                    return string.Format("{0} >>> {1}", this.Token.Key, this.Text);
            }

            /// <summary>
            /// Token kinds that RequestSession reacts to; Null covers both "no token" and
            /// "unrecognised token".
            /// </summary>
            public enum Keys  
            {
                Null,
                Whitespace,
                LineTerminator,
                OpenParenthesis,
                CloseParenthesis,
                Keyword,
                Function,
                Calculation,
                Operator_sign,
                Operator_keyword,
                DataType,
                Identifier,
                Variable,
                SystemVariable,
                Number,
                HexNumber,
                String,
                StringStartDelimiter,
                StringEndDelimiter,
                SquareStringText,
                SquareStringStartDelimiter,
                SquareStringEndDelimiter,
                CommentText,
                RegionStartDelimiter,
                CommentStringEndDelimiter,
                EndRegionStartDelimiter,
                CommentStartDelimiter,
                MultiLineComment,
                MultiLineCommentStartDelimiter,
                MultiLineCommentEndDelimiter,
                MultiLineCommentText
            }
        }
        /// <summary>
        /// Fills prevTokens and nextTokens (cleared first) around the caret and returns the caret
        /// token; prevTokens[0] is the nearest earlier token and later entries go further back.
        /// </summary>
        private TokenInfo GetCaretTokenInfo(IEditorView view, List<TokenInfo> prevTokens, int prevTokensToProvide, List<TokenInfo> nextTokens, int nextTokensToProvide)
        {
            nextTokens.Clear();
            prevTokens.Clear();

            // The reader starts at the caret offset, so PeekToken gives the token covering the
            // caret.
            ActiproSoftware.Text.ITextSnapshotReader reader = view.CurrentSnapshot.GetReader(view.SyntaxEditor.Caret.Offset);
            // Each TokenInfo's text is peeked with int.MaxValue as the length, so it is the text
            // from the token's start onward rather than the token alone; later code looks for line
            // breaks in it and reads its first character.
            TokenInfo curTokenInfo = new TokenInfo(reader.PeekToken(), reader.PeekText(int.MaxValue));
            // The counter is tested after the reader has moved, so with a count of 1 exactly one
            // following token is stored; the list stays empty when no next token exists.
            while (reader.GoToNextToken()
                && (nextTokensToProvide--) > 0)
            {
                nextTokens.Add(new TokenInfo(reader.PeekToken(), reader.PeekText(int.MaxValue)));
            }

            // A second reader is needed because the first one has already moved forward; the
            // backward walk must start at the caret again.
            reader = view.CurrentSnapshot.GetReader(view.SyntaxEditor.Caret.Offset);
            // With a count of 2, RequestSession gets at most the two tokens before the caret
            // token, nearest first.
            while (reader.GoToPreviousToken() && prevTokensToProvide-- > 0)
            {
                prevTokens.Add(new TokenInfo(reader.PeekToken(), reader.PeekText(int.MaxValue)));
            }
            
            return curTokenInfo;
        }
        /// <summary>
        /// Fills and opens the session; the order is required, because the bracket mode must be set
        /// before members are enumerated, and the acceptor is flushed before items are sorted and
        /// the list is shown over textRange.
        /// </summary>
        private void OpenSession(IEditorView view, MemberAcceptor acceptor, MemberAcceptor.BracketizeModes barcketMode,  NQuery.IMemberCompletionContext completionContext, ActiproSoftware.Text.TextRange textRange)
        {
            acceptor.BracketMode = barcketMode;
            // NQuery pushes each member available in the completion context into the acceptor.
            completionContext.Enumerate(acceptor);
            acceptor.FlushBuffer();
            Session.SortItems();
            // textRange is the span a committed item replaces; a zero-length range inserts at that
            // offset.
            Session.Open(view, textRange);
        }

        /// <summary>
        /// Returns true when a session is open or has been opened, and false when the caret context
        /// is one where completion is not offered, such as inside numbers, strings or comments.
        /// </summary>
        public override bool RequestSession(IEditorView view, bool canCommitWithoutPopup)
        {
            // Reading Session here creates a session if none is cached, so an open one is kept and
            // no second session is started.
            if (Session.IsOpen)
            {
                return true;
            }

            // Drops the closed session so the next read of Session builds a new one with an empty
            // item list and fresh filters.
            _session = null;

            // The context and acceptor are built before the caret is examined, so they exist even
            // on paths that end by returning false.
            NQuery.IMemberCompletionContext completionContext = GetCompletionContext();
            MemberAcceptor acceptor = GetMemberAcceptor();

            List<TokenInfo> nextTokens = new List<TokenInfo>();
            List<TokenInfo> prevTokens = new List<TokenInfo>();
            // Two tokens of look-behind and one of look-ahead are all the rules below consult.
            TokenInfo curToken = GetCaretTokenInfo(view, prevTokens, 2, nextTokens, 1);

            MemberAcceptor.BracketizeModes bcMode;
            TokenInfo prevToken;


            // The caret token's kind decides the replacement range and bracket mode; when it does
            // not settle the case, the nearest previous token is checked as well.
            switch (curToken.Key)
            {
                // Caret on a word-like token: the list replaces that whole token, and the acceptor
                // may bracket on both sides.
                case TokenInfo.Keys.Identifier:
                case TokenInfo.Keys.Keyword:
                case TokenInfo.Keys.Function:
                case TokenInfo.Keys.Calculation:
                case TokenInfo.Keys.Operator_keyword:
                case TokenInfo.Keys.DataType:
                case TokenInfo.Keys.Variable:
                case TokenInfo.Keys.SystemVariable:
                    OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext, curToken.Token.TextRange);
                    return true;

                // Caret on a closing ']': the closing bracket already exists, so the modes chosen
                // below are Left or None.
                case TokenInfo.Keys.SquareStringEndDelimiter:
                    // No earlier token: insert at the start of the ']' without bracketing.
                    if (prevTokens.Count == 0)
                    {
                        OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.None, completionContext,
                            ActiproSoftware.Text.TextRange.FromSpan(curToken.Token.StartOffset, 0));
                        return true;
                    }
                    
                    prevToken = prevTokens[0];

                    switch (prevToken.Key)
                    {
                        // After a separator, as in "( ]": insert at the caret and let the acceptor
                        // add only the left bracket.
                        case TokenInfo.Keys.Whitespace:
                        case TokenInfo.Keys.LineTerminator:
                        case TokenInfo.Keys.OpenParenthesis:
                        case TokenInfo.Keys.CloseParenthesis:
                        case TokenInfo.Keys.Operator_sign:
                            OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Left, completionContext,
                                ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                            return true;

                        // After a word-like token directly before ']': replace that word, adding
                        // only a left bracket.
                        case TokenInfo.Keys.Keyword:
                        case TokenInfo.Keys.Function:
                        case TokenInfo.Keys.Calculation:
                        case TokenInfo.Keys.Operator_keyword:
                        case TokenInfo.Keys.DataType:
                        case TokenInfo.Keys.Variable:
                        case TokenInfo.Keys.SystemVariable:
                        case TokenInfo.Keys.Identifier:
                            OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Left, completionContext,
                                prevToken.Token.TextRange);
                            return true;

                        // Text right before ']' is already bracketed when the token before it is
                        // '[', so it is replaced with no brackets; otherwise only a left bracket
                        // is added.
                        case TokenInfo.Keys.SquareStringText:
                            if (prevTokens.Count > 1 && prevTokens[1].Key == TokenInfo.Keys.SquareStringStartDelimiter)
                            {
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.None, completionContext, 
                                    prevToken.Token.TextRange);
                            }
                            else
                            {
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Left, completionContext, 
                                    prevToken.Token.TextRange);
                            }
                            return true;
                        // Empty brackets "[]" with the caret on ']': insert at the caret with no
                        // brackets added.
                        case TokenInfo.Keys.SquareStringStartDelimiter:
                            OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.None, completionContext,
                                ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                            return true;

                        // Literals, comments and unclassified tokens before ']' give no
                        // completion.
                        case TokenInfo.Keys.Null:
                        case TokenInfo.Keys.Number:
                        case TokenInfo.Keys.HexNumber:
                        case TokenInfo.Keys.String:
                        case TokenInfo.Keys.StringStartDelimiter:
                        case TokenInfo.Keys.StringEndDelimiter:
                        case TokenInfo.Keys.SquareStringEndDelimiter:
                        case TokenInfo.Keys.CommentText:
                        case TokenInfo.Keys.RegionStartDelimiter:
                        case TokenInfo.Keys.CommentStringEndDelimiter:
                        case TokenInfo.Keys.EndRegionStartDelimiter:
                        case TokenInfo.Keys.CommentStartDelimiter:
                        case TokenInfo.Keys.MultiLineComment:
                        case TokenInfo.Keys.MultiLineCommentStartDelimiter:
                        case TokenInfo.Keys.MultiLineCommentEndDelimiter:
                        case TokenInfo.Keys.MultiLineCommentText:
                            return false;
                    }
                    return false;

                // Caret inside bracketed text such as "[Sal": the typed name is read straight from
                // SyntaxEditor.Text.
                case TokenInfo.Keys.SquareStringText:
                    // Taken only when the text directly follows '['; the prefix matching below
                    // runs only in this case.
                    if (prevTokens.Count > 0 && prevTokens[0].Key == TokenInfo.Keys.SquareStringStartDelimiter)
                    {
                        int senStart = view.SyntaxEditor.Caret.Offset + view.SyntaxEditor.Caret.Position.Line;
                        int senEnd = senStart;
                        int senCurrent = senStart;
                        // Walks back from the caret to just after the nearest '[' or line break
                        // (or to the start of the text), giving the start of the typed name.
                        while (senEnd > 0
                            && view.SyntaxEditor.Text[(senEnd - 1)] != '['
                            && view.SyntaxEditor.Text[(senEnd - 1)] != '\n'
                            && view.SyntaxEditor.Text[(senEnd - 1)] != '\r')
                            senEnd--;
                        // Walks forward to the next ']' or line break, stopping one short of the
                        // text's end. Example: in "[Salse]" with the caret at 2, senEnd ends at 1
                        // and senCurrent at 6.
                        while (senCurrent < view.SyntaxEditor.Text.Length - 1
                            && view.SyntaxEditor.Text[senCurrent] != ']'
                            && view.SyntaxEditor.Text[senCurrent] != '\r'
                            && view.SyntaxEditor.Text[senCurrent] != '\n')
                            senCurrent++;

                        // The name under the caret, "Salse" in that example.
                        string curText = view.SyntaxEditor.Text.Substring(senEnd, senCurrent - senEnd);
                        // leftBracket and rightBracket record whether the name is already
                        // enclosed; they drive the bracket mode and which spaces are trimmed.
                        bool leftBracket = senEnd > 0 && view.SyntaxEditor.Text[senEnd - 1] == '[';
                        bool rightBracket = senCurrent > 0 && view.SyntaxEditor.Text[senCurrent] == ']';

                        // Without a closing bracket, trailing spaces after the caret are not
                        // treated as part of the name.
                        if (!rightBracket)
                        {
                            while (senCurrent > senStart && view.SyntaxEditor.Text[senCurrent - 1] == ' ')
                            {
                                curText = curText.Remove(curText.Length - 1);
                                senCurrent--;
                            }
                        }
                        // Without an opening bracket, leading spaces before the caret are dropped
                        // in the same way.
                        if (!leftBracket)
                        {
                            while (senEnd < senStart && view.SyntaxEditor.Text[senEnd] == ' ')
                            {
                                curText = curText.Substring(1);
                                senEnd++;
                            }
                        }

                        // Despite the name, this is a prefix test: it is set when any member or
                        // placeholder name begins with the whole curText, ignoring case; an empty
                        // curText matches any name.
                        bool fullMatch = false;
                        foreach (NQuery.Runtime.MemberBinding binding in this._query.DataContext.Members)
                        {
                            if (binding.Name.StartsWith(curText, StringComparison.OrdinalIgnoreCase))
                            {
                                fullMatch = true;
                                break;
                            }
                        }
                        if (!fullMatch)
                        {
                            // Placeholders are checked only when no member matched; a leading '@'
                            // in the typed text is removed before comparing with their names.
                            foreach (PlaceholderBinding binding in this._query.DataContext.Placeholders)
                            {
                                string cmpText = curText;
                                if (cmpText.StartsWith("@"))
                                    cmpText = cmpText.Substring(1);

                                if (binding.Name.StartsWith(cmpText, StringComparison.OrdinalIgnoreCase))
                                {
                                    fullMatch = true;
                                    break;
                                }
                            }
                        }

                        // Some name can still complete the whole typed text, so the list replaces
                        // the full bracketed name and brackets are added only on the sides that
                        // lack them.
                        if (fullMatch)
                        {
                            // Both brackets present gives None, only '[' gives Right, only ']'
                            // gives Left, and neither gives Both.
                            if (leftBracket && rightBracket != false)
                                bcMode = MemberAcceptor.BracketizeModes.None;
                            else if (leftBracket)
                                bcMode = MemberAcceptor.BracketizeModes.Right;
                            else if (rightBracket)
                                bcMode = MemberAcceptor.BracketizeModes.Left;
                            else
                                bcMode = MemberAcceptor.BracketizeModes.Both;

                            // Example: "[Sal]" with the caret on 'a' gives senEnd 1 and senCurrent
                            // 4, so the range starts at 1 and has length 3, covering "Sal".
                            int selLen = senCurrent - senEnd;
                            if (!rightBracket && senCurrent + 1 == view.SyntaxEditor.Text.Length) selLen++; //kod sona gelince bosluk eklememek icin
                            OpenSession(view, acceptor, bcMode, completionContext,
                                ActiproSoftware.Text.TextRange.FromSpan(senEnd - view.SyntaxEditor.Caret.Position.Line, selLen));

                            return true;
                        }

                        // No name starts with the whole text, so candidates are narrowed by the
                        // part before the caret instead; placeholders become measure bindings
                        // named "@" + name so they can be compared in the same list as members.
                        List<NQuery.Runtime.MemberBinding> suggestions = new List<NQuery.Runtime.MemberBinding>();
                        // Takes only the characters between the name start and the caret; in the
                        // "[Salse]" example this is "S".
                        string curTextSub = curText.Substring(0, (senStart - senEnd));
                        foreach (NQuery.Runtime.MemberBinding binding in this._query.DataContext.Members)
                        {
                            if (binding.Name.StartsWith(curTextSub, StringComparison.OrdinalIgnoreCase))
                                suggestions.Add(binding);
                        }
                        foreach (PlaceholderBinding binding in this._query.DataContext.Placeholders)
                        {
                            string cmpText = curTextSub;
                            if (cmpText.StartsWith("@"))
                                cmpText = cmpText.Substring(1);

                            if (binding.Name.StartsWith(cmpText, StringComparison.OrdinalIgnoreCase))
                                suggestions.Add(new NQuery.Runtime.MeasureBinding(string.Format("@{0}", binding.Name), binding.AbacusMDD));
                        }
                        // Nothing starts with the text before the caret, so no list is shown.
                        if (suggestions.Count == 0)
                        {
                            return false;
                        }
                        else
                        {
                            // Extends the matched prefix past the caret one character at a time
                            // while some candidate still agrees, moving senStart forward. Example:
                            // with candidates Sales and Salary, 'a' and 'l' match, then 's' meets
                            // 'e' and 'a', so the loop stops with senStart at 4.
                            while (suggestions.Count > 0 && senStart < senCurrent)
                            {
                                // senCur is the position inside the name that is being compared.
                                int senCur = senStart - senEnd;
                                char curChar = curText[senCur];
                                string curCharString = curChar.ToString();
                                List<NQuery.Runtime.MemberBinding> newItems = new List<NQuery.Runtime.MemberBinding>();
                                foreach (NQuery.Runtime.MemberBinding binding in suggestions)
                                {
                                    // Names shorter than the position reached drop out rather than
                                    // being indexed past their end.
                                    if (senCur >= binding.Name.Length) continue;
                                    if (binding.Name[senCur].ToString().Equals(curCharString, StringComparison.OrdinalIgnoreCase))
                                        newItems.Add(binding);
                                }
                                // Stops at the first character no candidate shares, so senStart
                                // marks where the typed text stops agreeing with every name.
                                if (newItems.Count > 0)
                                {
                                    suggestions = newItems;
                                    senStart++;
                                }
                                else 
                                    break;
                            }

                            // Text left over after the matched prefix gives Right mode; when the
                            // whole name matched, None.
                            if (senStart < senCurrent)
                                bcMode = MemberAcceptor.BracketizeModes.Right;
                            else
                                bcMode = MemberAcceptor.BracketizeModes.None;

                            // Only the agreeing prefix is replaced; in the example the range is
                            // start 1, length 3, covering "Sal" and leaving "se]" in place.
                            OpenSession(view, acceptor, bcMode, completionContext,
                                ActiproSoftware.Text.TextRange.FromSpan(senEnd - view.SyntaxEditor.Caret.Position.Line, senStart - senEnd));

                            return true;
                        }
                    }
                    else if (nextTokens.Count > 0 && nextTokens[0].Key == TokenInfo.Keys.SquareStringEndDelimiter)
                    {
                        // Text followed by ']' but not preceded by '[' is replaced as a whole
                        // token, with no brackets added.
                        OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.None, completionContext,
                            curToken.Token.TextRange);
                        return true;
                    }
                    TokenInfo paraToken = prevTokens.Count > 0 ? prevTokens[0] : null;
                    if (paraToken != null && paraToken.Key == TokenInfo.Keys.SquareStringStartDelimiter)
                    {
                        int indexOf = paraToken.Text.IndexOfAny(new char[] { '\r', '\n' });
                        ActiproSoftware.Text.TextRange txtRange = paraToken.Token.TextRange;
                        while (view.SyntaxEditor.Caret.Offset < paraToken.Token.StartOffset + indexOf && indexOf > 1 && paraToken.Text[indexOf - 1] == ' ')
                            indexOf--;
                        if (indexOf > -1)
                            txtRange = ActiproSoftware.Text.TextRange.FromSpan(paraToken.Token.StartOffset + 1, indexOf - 1);
                        OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                            txtRange);
                        return true;
                    }
                    
                    // Bracketed text with neither its opening nor its closing bracket next to it:
                    // replace the token and add only the right bracket.
                    OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                        curToken.Token.TextRange);
                    return true;
                // Caret on no token, or on a token kind not handled by GetKey, such as the end of
                // the text or an unlisted symbol.
                case TokenInfo.Keys.Null:
                    // Empty context: insert at the caret with brackets on both sides.
                    if (prevTokens.Count == 0)
                    {
                        OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                            ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                        return true;
                    }
                    else
                    {
                        prevToken = prevTokens[0];
                        switch (prevToken.Key)
                        {
                            // A word directly before the caret is replaced, so typing part of a
                            // name and asking for completion finishes that name.
                            case TokenInfo.Keys.Keyword:
                            case TokenInfo.Keys.Function:
                            case TokenInfo.Keys.Calculation:
                            case TokenInfo.Keys.Operator_keyword:
                            case TokenInfo.Keys.DataType:
                            case TokenInfo.Keys.Identifier:
                            case TokenInfo.Keys.Variable:
                            case TokenInfo.Keys.SystemVariable:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                    prevToken.Token.TextRange);
                                return true;
                            // After a separator, insert at the caret.
                            case TokenInfo.Keys.Whitespace:
                            case TokenInfo.Keys.LineTerminator:
                            case TokenInfo.Keys.OpenParenthesis:
                            case TokenInfo.Keys.CloseParenthesis:
                            case TokenInfo.Keys.Operator_sign:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                    ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                                return true;
                            // After literals, comments or a closing ']', no completion is offered.
                            case TokenInfo.Keys.Number:
                            case TokenInfo.Keys.HexNumber:
                            case TokenInfo.Keys.String:
                            case TokenInfo.Keys.StringStartDelimiter:
                            case TokenInfo.Keys.StringEndDelimiter:
                            case TokenInfo.Keys.SquareStringEndDelimiter:
                            case TokenInfo.Keys.CommentText:
                            case TokenInfo.Keys.RegionStartDelimiter:
                            case TokenInfo.Keys.CommentStringEndDelimiter:
                            case TokenInfo.Keys.EndRegionStartDelimiter:
                            case TokenInfo.Keys.CommentStartDelimiter:
                            case TokenInfo.Keys.MultiLineComment:
                            case TokenInfo.Keys.MultiLineCommentStartDelimiter:
                            case TokenInfo.Keys.MultiLineCommentEndDelimiter:
                            case TokenInfo.Keys.MultiLineCommentText:
                                return false;
                            case TokenInfo.Keys.Null:
                                // An unclassified token with text: an operator-like first
                                // character (comma, '+', '-', '=', '*', '/') means a new operand
                                // starts, so the list inserts at the caret; otherwise the token
                                // itself is replaced.
                                if (prevToken.Token.Length > 0)
                                {
                                    ActiproSoftware.Text.TextRange txtRange = prevToken.Token.TextRange;

                                    if (prevToken.Text[0] == ',' || prevToken.Text[0] == '+' ||
                                        prevToken.Text[0] == '-' || prevToken.Text[0] == '=' ||
                                        prevToken.Text[0] == '*' || prevToken.Text[0] == '/' || prevToken.Text[0] == ',')
                                    {
                                        txtRange = ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0);
                                    }

                                    OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                                                            txtRange);
                                    return true;
                                }
                                // A zero-length unclassified token gives no completion.
                                return false;
                            // After unfinished bracketed text the list replaces it and adds only
                            // the closing bracket.
                            case TokenInfo.Keys.SquareStringText:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                                    prevToken.Token.TextRange);
                                return true;
                            // Right after '[' the list inserts at the caret and adds only the
                            // closing bracket.
                            case TokenInfo.Keys.SquareStringStartDelimiter:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                                    ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                                return true;
                        }
                    }
                    return false;

                // Caret on a line break: the same rules as the unclassified case, except that a
                // ')' before it declines completion.
                case TokenInfo.Keys.LineTerminator:
                    // At the very start, with nothing earlier, insert with brackets on both sides.
                    if (prevTokens.Count == 0)
                    {
                        OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                            ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                        return true;
                    }
                    prevToken = prevTokens[0];
                    switch (prevToken.Key)
                    {
                        case TokenInfo.Keys.Keyword:
                        case TokenInfo.Keys.Function:
                        case TokenInfo.Keys.Calculation:
                        case TokenInfo.Keys.Operator_keyword:
                        case TokenInfo.Keys.DataType:
                        case TokenInfo.Keys.Identifier:
                        case TokenInfo.Keys.Variable:
                        case TokenInfo.Keys.SystemVariable:
                            OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                prevToken.Token.TextRange);
                            return true;
                        case TokenInfo.Keys.Whitespace:
                        case TokenInfo.Keys.LineTerminator:
                        case TokenInfo.Keys.OpenParenthesis:
                        case TokenInfo.Keys.Operator_sign:
                            OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                            return true;
                        // Unlike the whitespace and unclassified cases, a close parenthesis before
                        // the line break gives no completion here.
                        case TokenInfo.Keys.CloseParenthesis:
                        case TokenInfo.Keys.Number:
                        case TokenInfo.Keys.HexNumber:
                        case TokenInfo.Keys.String:
                        case TokenInfo.Keys.StringStartDelimiter:
                        case TokenInfo.Keys.StringEndDelimiter:
                        case TokenInfo.Keys.SquareStringEndDelimiter:
                        case TokenInfo.Keys.CommentText:
                        case TokenInfo.Keys.RegionStartDelimiter:
                        case TokenInfo.Keys.CommentStringEndDelimiter:
                        case TokenInfo.Keys.EndRegionStartDelimiter:
                        case TokenInfo.Keys.CommentStartDelimiter:
                        case TokenInfo.Keys.MultiLineComment:
                        case TokenInfo.Keys.MultiLineCommentStartDelimiter:
                        case TokenInfo.Keys.MultiLineCommentEndDelimiter:
                        case TokenInfo.Keys.MultiLineCommentText:
                            return false;
                        // Same operator-like first-character test as in the unclassified case.
                        case TokenInfo.Keys.Null:
                            if (prevToken.Token.Length > 0)
                            {
                                ActiproSoftware.Text.TextRange txtRange = prevToken.Token.TextRange;

                                if (prevToken.Text[0] == ',' || prevToken.Text[0] == '+' ||
                                    prevToken.Text[0] == '-' || prevToken.Text[0] == '=' ||
                                    prevToken.Text[0] == '*' || prevToken.Text[0] == '/' || prevToken.Text[0] == ',')
                                {
                                    txtRange = ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0);
                                }

                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                                                        txtRange);
                                return true;
                            }
                            return false;
                        // Unfinished bracketed text before the line break is replaced, with only
                        // the closing bracket added.
                        case TokenInfo.Keys.SquareStringText:
                            OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                                prevToken.Token.TextRange);
                            return true;
                        case TokenInfo.Keys.SquareStringStartDelimiter:
                            OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                                ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                            return true;
                    }
                    return false;

                // Caret on whitespace or a parenthesis.
                case TokenInfo.Keys.Whitespace:
                case TokenInfo.Keys.OpenParenthesis:
                case TokenInfo.Keys.CloseParenthesis:
                    // With nothing before, or a space directly left of the caret, a new name is
                    // starting, so insert at the caret with both brackets.
                    if (prevTokens.Count == 0 || (view.SyntaxEditor.Caret.Offset > 0 && view.SyntaxEditor.Text[view.SyntaxEditor.Caret.Offset - 1] == ' '))
                    {
                        OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                            ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                        return true;
                    }
                    else
                    {
                        prevToken = prevTokens[0];
                        // Otherwise the character before the caret is not a space and the previous
                        // token decides.
                        switch (prevToken.Key)
                        {
                            case TokenInfo.Keys.Keyword:
                            case TokenInfo.Keys.Function:
                            case TokenInfo.Keys.Calculation:
                            case TokenInfo.Keys.Operator_keyword:
                            case TokenInfo.Keys.DataType:
                            case TokenInfo.Keys.Identifier:
                            case TokenInfo.Keys.Variable:
                            case TokenInfo.Keys.SystemVariable:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                    prevToken.Token.TextRange);
                                return true;
                            case TokenInfo.Keys.Whitespace:
                            case TokenInfo.Keys.LineTerminator:
                            case TokenInfo.Keys.OpenParenthesis:
                            case TokenInfo.Keys.Operator_sign:
                            // After a finished bracketed name, ']', this case inserts at the caret
                            // instead of declining as the line-break case does.
                            case TokenInfo.Keys.SquareStringEndDelimiter:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                    ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                                return true;
                            // After a close parenthesis, a literal or a comment, no completion is
                            // offered.
                            case TokenInfo.Keys.CloseParenthesis:
                            case TokenInfo.Keys.Number:
                            case TokenInfo.Keys.HexNumber:
                            case TokenInfo.Keys.String:
                            case TokenInfo.Keys.StringStartDelimiter:
                            case TokenInfo.Keys.StringEndDelimiter:
                            case TokenInfo.Keys.CommentText:
                            case TokenInfo.Keys.RegionStartDelimiter:
                            case TokenInfo.Keys.CommentStringEndDelimiter:
                            case TokenInfo.Keys.EndRegionStartDelimiter:
                            case TokenInfo.Keys.CommentStartDelimiter:
                            case TokenInfo.Keys.MultiLineComment:
                            case TokenInfo.Keys.MultiLineCommentStartDelimiter:
                            case TokenInfo.Keys.MultiLineCommentEndDelimiter:
                            case TokenInfo.Keys.MultiLineCommentText:
                                return false;
                            // Same operator-like first-character test as in the unclassified case.
                            case TokenInfo.Keys.Null:
                                if (prevToken.Token.Length > 0)
                                {
                                    ActiproSoftware.Text.TextRange txtRange = prevToken.Token.TextRange;

                                    if (prevToken.Text[0] == ',' || prevToken.Text[0] == '+' ||
                                        prevToken.Text[0] == '-' || prevToken.Text[0] == '=' ||
                                        prevToken.Text[0] == '*' || prevToken.Text[0] == '/' || prevToken.Text[0] == ',')
                                    {
                                        txtRange = ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0);
                                    }

                                    OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                                                                            txtRange);
                                    return true;
                                }
                                return false;
                            // Unfinished bracketed text before the caret is replaced, with only
                            // the closing bracket added.
                            case TokenInfo.Keys.SquareStringText:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                                    prevToken.Token.TextRange);
                                return true;
                            case TokenInfo.Keys.SquareStringStartDelimiter:
                                OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Right, completionContext,
                                    ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                                return true;
                        }
                    }
                    return false;

                // Inside numbers, plain strings and comments no completion is offered, whatever
                // the tokens around them.
                case TokenInfo.Keys.Number:
                case TokenInfo.Keys.HexNumber:
                case TokenInfo.Keys.String:
                case TokenInfo.Keys.StringEndDelimiter:
                case TokenInfo.Keys.CommentText:
                case TokenInfo.Keys.RegionStartDelimiter:
                case TokenInfo.Keys.CommentStringEndDelimiter:
                case TokenInfo.Keys.EndRegionStartDelimiter:
                case TokenInfo.Keys.CommentStartDelimiter:
                case TokenInfo.Keys.MultiLineComment:
                case TokenInfo.Keys.MultiLineCommentStartDelimiter:
                case TokenInfo.Keys.MultiLineCommentEndDelimiter:
                case TokenInfo.Keys.MultiLineCommentText:
                    return false;

                // After an operator sign or an opening delimiter a new operand starts, so insert
                // at the caret with both brackets allowed.
                case TokenInfo.Keys.Operator_sign:
                case TokenInfo.Keys.StringStartDelimiter:
                case TokenInfo.Keys.SquareStringStartDelimiter:
                    OpenSession(view, acceptor, MemberAcceptor.BracketizeModes.Both, completionContext,
                        ActiproSoftware.Text.TextRange.FromSpan(view.SyntaxEditor.Caret.Offset, 0));
                    return true;
                default:
                    return false;
            }
        }
    }
}
