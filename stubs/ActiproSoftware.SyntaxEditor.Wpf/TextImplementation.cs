// Stand-in for Actipro SyntaxEditor for WPF: ActiproSoftware.Text.Implementation (document, snapshots,
// languages loaded from a .langdef definition and their lexer) as 004's expression editor uses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ActiproSoftware.Text.Lexing;
using ActiproSoftware.Text.Tagging;

namespace ActiproSoftware.Text.Implementation
{
    public class TextChangeOptions
    {
    }

    /// <summary>Properties keyed by object; a missing key reads as null.</summary>
    public class PropertyDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }

    internal sealed class Token : IToken
    {
        public Token(string key, int start, int end) { Key = key; StartOffset = start; EndOffset = end; }
        public string Key { get; }
        public int StartOffset { get; }
        public int EndOffset { get; }
        public int Length { get { return EndOffset - StartOffset; } }
        public TextRange TextRange { get { return new TextRange(StartOffset, EndOffset); } }
    }

    public class TextSnapshot : ITextSnapshot
    {
        private IList<IToken> _tokens;

        public TextSnapshot(ICodeDocument document, string text) { Document = document; Text = text ?? string.Empty; }
        public string Text { get; }
        public ICodeDocument Document { get; }
        public TextSnapshotRange SnapshotRange { get { return new TextSnapshotRange(this, new TextRange(0, Text.Length)); } }

        internal IList<IToken> Tokens
        {
            get
            {
                if (_tokens == null)
                    _tokens = (Document.Language ?? SyntaxLanguage.PlainText).Tokenize(Text);
                return _tokens;
            }
        }

        public ITextSnapshotReader GetReader(int offset) { return new TextSnapshotReader(this, offset); }

        /// <summary>Lines and characters are zero-based.</summary>
        public int PositionToOffset(TextPosition position)
        {
            int offset = 0;
            for (int line = 0; line < position.Line; line++)
            {
                int next = Text.IndexOf('\n', offset);
                if (next < 0) throw new ArgumentOutOfRangeException("position");
                offset = next + 1;
            }
            offset += position.Character;
            if (offset > Text.Length) throw new ArgumentOutOfRangeException("position");
            return offset;
        }

        public TextPosition OffsetToPosition(int offset)
        {
            int line = 0, lineStart = 0;
            for (int i = 0; i < offset && i < Text.Length; i++)
                if (Text[i] == '\n') { line++; lineStart = i + 1; }
            return new TextPosition(line, offset - lineStart);
        }

        public TextRange PositionRangeToTextRange(TextPositionRange positionRange)
        {
            return new TextRange(PositionToOffset(positionRange.StartPosition), PositionToOffset(positionRange.EndPosition));
        }
    }

    internal sealed class TextSnapshotReader : ITextSnapshotReader
    {
        private readonly TextSnapshot _snapshot;
        private int _index;

        public TextSnapshotReader(TextSnapshot snapshot, int offset)
        {
            _snapshot = snapshot;
            var tokens = snapshot.Tokens;
            _index = tokens.Count;
            for (int i = 0; i < tokens.Count; i++)
                if (offset < tokens[i].EndOffset) { _index = i; break; }
        }

        /// <summary>Null at the end of the text.</summary>
        public IToken PeekToken() { return _index < _snapshot.Tokens.Count ? _snapshot.Tokens[_index] : null; }

        public string PeekText(int length)
        {
            IToken token = PeekToken();
            if (token == null) return string.Empty;
            return _snapshot.Text.Substring(token.StartOffset, Math.Min(length, token.EndOffset - token.StartOffset));
        }

        public bool GoToNextToken()
        {
            if (_index >= _snapshot.Tokens.Count - 1) return false;
            _index++;
            return true;
        }

        public bool GoToPreviousToken()
        {
            if (_index <= 0) return false;
            _index--;
            return true;
        }
    }

    public class CodeDocument : ICodeDocument
    {
        private ISyntaxLanguage _language;
        private TextSnapshot _snapshot;

        public CodeDocument() { _snapshot = new TextSnapshot(this, string.Empty); }

        public ITextSnapshot CurrentSnapshot { get { return _snapshot; } }
        public string Text { get { return _snapshot.Text; } }
        public PropertyDictionary Properties { get; } = new PropertyDictionary();
        IDictionary<object, object> ICodeDocument.Properties { get { return Properties; } }

        /// <summary>Setting the language attaches the taggers its tagger providers create.</summary>
        public ISyntaxLanguage Language
        {
            get { return _language; }
            set
            {
                if (_language is SyntaxLanguage) ((SyntaxLanguage)_language).Detach(this);
                _language = value;
                _snapshot = new TextSnapshot(this, _snapshot.Text);
                if (_language is SyntaxLanguage) ((SyntaxLanguage)_language).Attach(this);
            }
        }

        /// <summary>Replaces the text; returns the old and new snapshots.</summary>
        public virtual void SetText(string text, out ITextSnapshot oldSnapshot, out ITextSnapshot newSnapshot)
        {
            oldSnapshot = _snapshot;
            _snapshot = new TextSnapshot(this, text);
            newSnapshot = _snapshot;
        }
    }

    public class SyntaxLanguage : ISyntaxLanguage
    {
        private readonly List<object> _services = new List<object>();
        private readonly List<CodeDocument> _documents = new List<CodeDocument>();
        private readonly Dictionary<string, string> _explicitWords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public SyntaxLanguage(string key) { Key = key; }

        public static readonly SyntaxLanguage PlainText = new SyntaxLanguage("PlainText");

        public string Key { get; }
        public IEnumerable<object> Services { get { return _services; } }

        /// <summary>Words of an explicit pattern group get that group's token key.</summary>
        public void AddExplicitPatterns(string tokenKey, IEnumerable<string> words)
        {
            foreach (string word in words) _explicitWords[word] = tokenKey;
        }

        public void RegisterService<T>(T service) where T : class
        {
            _services.RemoveAll(s => s is T);
            _services.Add(service);
            var provider = service as ICodeDocumentTaggerProvider;
            if (provider != null)
                foreach (var document in _documents) provider.Attach(document);
        }

        public T GetService<T>() where T : class { return _services.OfType<T>().FirstOrDefault(); }

        internal void Attach(CodeDocument document)
        {
            _documents.Add(document);
            foreach (var provider in _services.OfType<ICodeDocumentTaggerProvider>()) provider.Attach(document);
        }

        internal void Detach(CodeDocument document)
        {
            _documents.Remove(document);
            foreach (var provider in _services.OfType<ICodeDocumentTaggerProvider>()) provider.Detach(document);
        }

        /// <summary>
        /// Splits the text into whitespace, line terminators, parentheses, [square strings], "strings",
        /// numbers, @variables, @@system variables, words (explicit groups or Identifier) and operators.
        /// </summary>
        public IList<IToken> Tokenize(string text)
        {
            // The lexer here is fixed in code. Only the words gathered from explicit pattern
            // groups change its output, turning a matching word into that group's token key
            // instead of Identifier. A real dynamic language lexes with the states and patterns of
            // its definition.
            var tokens = new List<IToken>();
            int i = 0, n = text.Length;
            while (i < n)
            {
                int start = i;
                char c = text[i];
                string key;
                if (c == '\r' || c == '\n')
                {
                    i += (c == '\r' && i + 1 < n && text[i + 1] == '\n') ? 2 : 1;
                    key = "LineTerminator";
                }
                else if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(text[i]) && text[i] != '\r' && text[i] != '\n') i++;
                    key = "Whitespace";
                }
                else if (c == '(') { i++; key = "OpenParenthesis"; }
                else if (c == ')') { i++; key = "CloseParenthesis"; }
                else if (c == '[')
                {
                    tokens.Add(new Token("SquareStringStartDelimiter", i, ++i));
                    start = i;
                    while (i < n && text[i] != ']' && text[i] != '\r' && text[i] != '\n') i++;
                    if (i > start) tokens.Add(new Token("SquareStringText", start, i));
                    if (i >= n || text[i] != ']') continue;
                    start = i++;
                    key = "SquareStringEndDelimiter";
                }
                else if (c == '"' || c == '\'')
                {
                    i++;
                    while (i < n && text[i] != c && text[i] != '\n') i++;
                    if (i < n && text[i] == c) i++;
                    key = "String";
                }
                else if (char.IsDigit(c))
                {
                    while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == '.')) i++;
                    key = "Number";
                }
                else if (c == '@' || char.IsLetter(c) || c == '_')
                {
                    bool system = c == '@' && i + 1 < n && text[i + 1] == '@';
                    if (c == '@') i += system ? 2 : 1;
                    while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    string word = text.Substring(start, i - start);
                    if (c == '@') key = system ? "SystemVariable" : "Variable";
                    else if (!_explicitWords.TryGetValue(word, out key)) key = "Identifier";
                }
                else
                {
                    i++;
                    key = "Operator";
                }
                tokens.Add(new Token(key, start, i));
            }
            return tokens;
        }
    }

    /// <summary>Reads a .langdef language definition: its explicit pattern groups drive the lexer.</summary>
    public class SyntaxLanguageDefinitionSerializer
    {
        /// <summary>
        /// This stub reads only the LanguageKey attribute and each ExplicitPatternGroup's TokenKey,
        /// its Pattern attribute and the whitespace-separated words in its ExplicitPatterns. The
        /// real serializer builds the whole lexer from the definition, including regular-expression
        /// pattern groups and lexical states, and classification from it as well. For example, a
        /// group with TokenKey "Keyword" whose ExplicitPatterns hold "and or" makes "AND" lex as
        /// Keyword, because the word lookup ignores case.
        /// </summary>
        public ISyntaxLanguage LoadFromStream(Stream stream)
        {
            var xml = new XmlDocument();
            xml.Load(stream);
            var root = xml.DocumentElement;
            var language = new SyntaxLanguage(root.GetAttribute("LanguageKey"));
            foreach (XmlElement group in xml.GetElementsByTagName("ExplicitPatternGroup"))
            {
                var words = new List<string>();
                string pattern = group.GetAttribute("Pattern");
                if (!string.IsNullOrEmpty(pattern)) words.Add(pattern);
                foreach (XmlElement patterns in group.GetElementsByTagName("ExplicitPatterns"))
                    words.AddRange(patterns.InnerText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                language.AddExplicitPatterns(group.GetAttribute("TokenKey"), words);
            }
            return language;
        }
    }
}
