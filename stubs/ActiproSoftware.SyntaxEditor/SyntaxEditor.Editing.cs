// Stand-in for Actipro SyntaxEditor (WinForms): the editing model 003's SQL/transformation editors use -
// caret and selection of the view, undo/redo, tokens of the text (a small SQL lexer giving the token
// keys the editors switch on), language triggers raised when ( ) , [ ] . are typed, the IntelliPrompt
// member list and parameter info, and the editor events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace ActiproSoftware.Windows
{
    /// <summary>Shared Actipro WPF/WinForms namespace; 003 only imports it.</summary>
    public static class ActiproNamespace { }
}

namespace ActiproSoftware.SyntaxEditor.Commands
{
    /// <summary>An editing action the editor performed for a key.</summary>
    public abstract class EditCommand { }
    public class MoveLeftCommand : EditCommand { }
    public class MoveRightCommand : EditCommand { }
    public class CollapseSelectionCommand : EditCommand { }
    public class InsertLineBreakCommand : EditCommand { }
    public class IntelliPromptCompleteWordCommand : EditCommand { }
}

namespace ActiproSoftware.SyntaxEditor
{
    using ActiproSoftware.SyntaxEditor.Commands;

    public enum DocumentModificationType { Typing, Delete, Paste, Overtype, CollapseUndoUnit, Replace, Custom,
        InsertText, DeleteText, ReplaceText, SelectText, DeleteAll, DropDeleteText, DocumentExtension }
    public enum OutliningMode { None, Automatic, Manual, CStyleManual }

    /// <summary>A lexical token: its key (kind) and its span in the document text.</summary>
    public interface IToken
    {
        string Key { get; }
        int StartOffset { get; }
        int EndOffset { get; }
        int Length { get; }
        /// <summary>The token's id: the index of its key among the token keys (see Token.Keys).</summary>
        int ID { get; }
        TextRange TextRange { get; }
    }

    internal sealed class Token : IToken
    {
        public Token(string key, int start, int end) { Key = key; StartOffset = start; EndOffset = end; }
        public string Key { get; private set; }
        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public int Length { get { return EndOffset - StartOffset; } }
        // Ids follow the order of the token keys; IdentifierToken is 2.
        internal static readonly string[] Keys = { "WhitespaceToken", "PunctuationToken", "IdentifierToken", "FunctionToken",
            "NumberToken", "StringDefaultToken", "OpenParenthesisToken", "CloseParenthesisToken", "FunctionDelimiterToken",
            "SquareStringStartToken", "SquareStringDefaultToken", "SquareStringEndToken" };
        /// <summary>
        /// IDs here are positions in the fixed Keys array, so a key outside that list gives -1. In
        /// the real editor, token IDs come from the loaded language definition.
        /// </summary>
        public int ID { get { return Array.IndexOf(Keys, Key); } }
        public TextRange TextRange { get { return new TextRange(StartOffset, EndOffset); } }
    }

    /// <summary>The tokens of a document, in text order.</summary>
    public class TokenCollection
    {
        private readonly List<IToken> _tokens;
        internal TokenCollection(List<IToken> tokens) { _tokens = tokens; }
        public int Count { get { return _tokens.Count; } }
        public IToken this[int index] { get { return _tokens[index]; } }

        /// <summary>Index of the token that contains the offset; an offset at or past the end gives Count.</summary>
        public int IndexOf(int offset)
        {
            for (int i = 0; i < _tokens.Count; i++)
                if (offset >= _tokens[i].StartOffset && offset < _tokens[i].EndOffset)
                    return i;
            return offset < 0 ? 0 : _tokens.Count;
        }
    }

    /// <summary>Reads tokens around a position; ReadReverse gives the token before Position and steps back.</summary>
    public class TokenStream : IDisposable
    {
        private readonly TokenCollection _tokens;
        internal TokenStream(TokenCollection tokens, int position)
        {
            _tokens = tokens;
            Position = Math.Max(0, Math.Min(position, tokens.Count));
        }
        public int Position { get; set; }
        public IToken Read() { return Position < _tokens.Count ? _tokens[Position++] : null; }
        public IToken Peek() { return Position < _tokens.Count ? _tokens[Position] : null; }
        public IToken ReadReverse() { return Position > 0 ? _tokens[--Position] : null; }
        public void Dispose() { }
    }

    public class SyntaxLanguage
    {
        public bool ErrorDisplayEnabled { get; set; }
        public string Key { get; internal set; }
    }

    public partial class Outlining
    {
        public OutliningMode Mode { get; set; }
    }

    /// <summary>Undo/redo history of a document's text.</summary>
    public class UndoRedoState
    {
        private readonly Document _document;
        private readonly Stack<string> _undo = new Stack<string>();
        private readonly Stack<string> _redo = new Stack<string>();
        internal bool Restoring;
        internal UndoRedoState(Document document) { _document = document; }
        public bool CanUndo { get { return _undo.Count > 0; } }
        public bool CanRedo { get { return _redo.Count > 0; } }
        internal void Record(string previous) { _undo.Push(previous); _redo.Clear(); }
        public void Undo() { if (CanUndo) Swap(_undo, _redo); }
        public void Redo() { if (CanRedo) Swap(_redo, _undo); }
        private void Swap(Stack<string> from, Stack<string> to)
        {
            to.Push(_document.Text);
            Restoring = true;
            try { _document.Text = from.Pop(); }
            finally { Restoring = false; }
        }
    }

    public partial class Document
    {
        private TokenCollection _tokens;
        private UndoRedoState _undoRedo;
        private readonly Outlining _outlining = new Outlining();
        private SyntaxLanguage _language = new SyntaxLanguage();

        public bool SemanticParsingEnabled { get; set; }
        public bool LexicalParsingEnabled { get; set; }
        public bool Multiline { get; set; }
        public Outlining Outlining { get { return _outlining; } }
        public SyntaxLanguage Language { get { return _language; } }
        public int Length { get { return Text.Length; } }
        public UndoRedoState UndoRedo { get { return _undoRedo ?? (_undoRedo = new UndoRedoState(this)); } }

        /// <summary>The tokens of the current text (recomputed after each change).</summary>
        public TokenCollection Tokens { get { return _tokens ?? (_tokens = new TokenCollection(Lex(Text))); } }

        public TokenStream GetTokenStream(int tokenIndex) { return new TokenStream(Tokens, tokenIndex); }

        public string GetTokenText(IToken token)
        {
            if (token == null) return string.Empty;
            return Text.Substring(token.StartOffset, token.Length);
        }

        /// <summary>Inserts text at the offset (one undo step).</summary>
        public void InsertText(DocumentModificationType type, int offset, string text)
        {
            // The modification type is ignored in this stub. The real editor carries it on the
            // DocumentModification it reports for the change.
            offset = Math.Max(0, Math.Min(offset, Text.Length));
            Text = Text.Insert(offset, text ?? string.Empty);
        }

        /// <summary>Takes the language of the definition stream (its key is the root's Key attribute); the lexer is built in.</summary>
        public void LoadLanguageFromXml(Stream stream, int encryptionKey)
        {
            // The encryption key is ignored here and the stream is always read as plain XML. Only
            // the root's Key attribute is kept, and tokens still come from the built-in Lex below.
            // The real method uses the key to read an encrypted definition and builds its lexer
            // from the definition.
            _language = new SyntaxLanguage();
            if (stream == null) return;
            var root = System.Xml.Linq.XDocument.Load(stream).Root;
            var key = root == null ? null : root.Attribute("Key");
            _language.Key = key == null ? null : key.Value;
        }

        private string _previousText = string.Empty;
        private void InvalidateTokens()
        {
            _tokens = null;
            if (!UndoRedo.Restoring) UndoRedo.Record(_previousText);
            _previousText = Text;
        }

        /// <summary>SQL lexer: keys are those of the transformation language (FunctionToken for a name before '(',
        /// OpenParenthesisToken, CloseParenthesisToken, FunctionDelimiterToken for ',', SquareStringStartToken /
        /// SquareStringDefaultToken / SquareStringEndToken for [name], StringDefaultToken, NumberToken,
        /// IdentifierToken, PunctuationToken, WhitespaceToken).</summary>
        private static List<IToken> Lex(string text)
        {
            var tokens = new List<IToken>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                    tokens.Add(new Token("WhitespaceToken", start, i));
                }
                else if (c == '[')
                {
                    tokens.Add(new Token("SquareStringStartToken", i, ++i));
                    int content = i;
                    while (i < text.Length && text[i] != ']') i++;
                    if (i > content) tokens.Add(new Token("SquareStringDefaultToken", content, i));
                    if (i < text.Length) tokens.Add(new Token("SquareStringEndToken", i, ++i));
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < text.Length && text[i] != '\'') i++;
                    if (i < text.Length) i++;
                    tokens.Add(new Token("StringDefaultToken", start, i));
                }
                else if (char.IsDigit(c))
                {
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                    tokens.Add(new Token("NumberToken", start, i));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    int next = i;
                    while (next < text.Length && char.IsWhiteSpace(text[next])) next++;
                    tokens.Add(new Token(next < text.Length && text[next] == '(' ? "FunctionToken" : "IdentifierToken", start, i));
                }
                else
                {
                    i++;
                    string key = c == '(' ? "OpenParenthesisToken" : c == ')' ? "CloseParenthesisToken"
                        : c == ',' ? "FunctionDelimiterToken" : "PunctuationToken";
                    tokens.Add(new Token(key, start, i));
                }
            }
            return tokens;
        }
    }

    public class Caret
    {
        private readonly SyntaxEditor _editor;
        internal Caret(SyntaxEditor editor) { _editor = editor; }
        public int Offset
        {
            get { return _editor.SelectionStart + _editor.SelectionLength; }
            set { _editor.Select(Math.Max(0, Math.Min(value, _editor.TextLength)), 0); }
        }
    }

    public partial class Selection
    {
        private readonly SyntaxEditor _editor;
        internal Selection(SyntaxEditor editor) { _editor = editor; }
        public int StartOffset
        {
            get { return _editor.SelectionStart; }
            set { _editor.Select(Math.Max(0, Math.Min(value, _editor.TextLength)), 0); }
        }
        /// <summary>Setting it selects from StartOffset up to the value.</summary>
        public int EndOffset
        {
            get { return _editor.SelectionStart + _editor.SelectionLength; }
            set { _editor.Select(StartOffset, Math.Max(0, Math.Min(value, _editor.TextLength) - StartOffset)); }
        }
        public int FirstOffset { get { return _editor.SelectionStart; } }
        public int LastOffset { get { return EndOffset; } }
        public int Length { get { return _editor.SelectionLength; } }
    }

    /// <summary>The editor's view: selection, current word, caret visibility.</summary>
    public partial class EditorView
    {
        private readonly SyntaxEditor _editor;
        internal EditorView(SyntaxEditor editor) { _editor = editor; Selection = new Selection(editor); }
        public Selection Selection { get; private set; }
        public string SelectedText { get { return _editor.SelectedText; } }
        public bool IsCaretVisible
        {
            get
            {
                var p = _editor.GetPositionFromCharIndex(Math.Min(_editor.Caret.Offset, Math.Max(0, _editor.TextLength - 1)));
                return _editor.ClientRectangle.Contains(p);
            }
        }
        public void ScrollToCaret() { _editor.ScrollToCaret(); }

        public int FindCurrentWordStart()
        {
            string t = _editor.Text; int i = Math.Min(_editor.Caret.Offset, t.Length);
            while (i > 0 && IsWordChar(t[i - 1])) i--;
            return i;
        }
        public int FindCurrentWordEnd()
        {
            string t = _editor.Text; int i = Math.Min(_editor.Caret.Offset, t.Length);
            while (i < t.Length && IsWordChar(t[i])) i++;
            return i;
        }
        public string GetCurrentWordText()
        {
            int s = FindCurrentWordStart();
            return _editor.Text.Substring(s, FindCurrentWordEnd() - s);
        }
        /// <summary>Replaces the selection with the text (one undo step); the caret ends after it.</summary>
        public void ReplaceSelectedText(DocumentModificationType type, string text)
        {
            int start = _editor.SelectionStart;
            _editor.Document.Text = _editor.Document.Text.Remove(start, _editor.SelectionLength).Insert(start, text ?? string.Empty);
            _editor.Caret.Offset = start + (text ?? string.Empty).Length;
        }
        private static bool IsWordChar(char c) { return char.IsLetterOrDigit(c) || c == '_'; }
    }

    public class IntelliPromptMemberListItem
    {
        public IntelliPromptMemberListItem(string text, int imageIndex) : this(text, imageIndex, null) { }
        public IntelliPromptMemberListItem(string text, int imageIndex, string description)
        {
            Text = text; ImageIndex = imageIndex; Description = description;
        }
        /// <summary>An item that writes preText before the caret and postText after it.</summary>
        public IntelliPromptMemberListItem(string text, int imageIndex, string description, string preText, string postText)
            : this(text, imageIndex, description)
        {
            PreText = preText; PostText = postText;
        }
        public IntelliPromptMemberListItem(string text, int imageIndex, string description, string preText, string postText, object tag)
            : this(text, imageIndex, description, preText, postText)
        {
            Tag = tag;
        }
        public string PreText { get; set; }
        public string PostText { get; set; }
        public string Text { get; set; }
        public int ImageIndex { get; set; }
        public string Description { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>The completion list: shown in a drop-down under the caret; completing writes the chosen item over the word.</summary>
    public class IntelliPromptMemberList : List<IntelliPromptMemberListItem>
    {
        private readonly SyntaxEditor _editor;
        private ListBox _box;
        private int _wordStart, _wordLength;
        internal IntelliPromptMemberList(SyntaxEditor editor) { _editor = editor; }

        public ImageList ImageList { get; set; }
        /// <summary>Items are listed in text order when shown.</summary>
        public bool Sorted { get; set; }
        /// <summary>A single click (not only a double click) completes with the clicked item.</summary>
        public bool CompleteOnSingleClickEnabled { get; set; }
        public System.Drawing.Font Font { get; set; }
        public System.Drawing.Font DescriptionTipFont { get; set; }
        public bool Visible { get { return _box != null && _box.Visible; } }
        /// <summary>
        /// This method does nothing in this stub. The real member list restores its default set of
        /// characters allowed within a word.
        /// </summary>
        public void ResetAllowedCharacters() { }

        public void Show() { Show(_editor.Caret.Offset, 0); }

        private void Show(int wordStart, int wordLength)
        {
            _wordStart = wordStart; _wordLength = wordLength;
            if (_box == null)
            {
                _box = new ListBox { Visible = false, IntegralHeight = true, Height = 120, Width = 220 };
                _box.DoubleClick += (s, e) => Complete();
                _box.Click += (s, e) => { if (CompleteOnSingleClickEnabled) Complete(); };
                _box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Complete(); else if (e.KeyCode == Keys.Escape) Hide(); };
                _editor.Controls.Add(_box);
            }
            if (Sorted) Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.OrdinalIgnoreCase));
            if (Font != null) _box.Font = Font;
            _box.Items.Clear();
            foreach (var item in this) _box.Items.Add(item.Text);
            string word = _editor.Text.Substring(wordStart, wordLength);
            for (int i = 0; i < Count; i++)
                if (this[i].Text.StartsWith(word, StringComparison.OrdinalIgnoreCase)) { _box.SelectedIndex = i; break; }
            var p = _editor.GetPositionFromCharIndex(Math.Max(0, Math.Min(wordStart, _editor.TextLength - 1)));
            _box.Location = new System.Drawing.Point(p.X, p.Y + _editor.Font.Height + 2);
            _box.Visible = true;
            _box.BringToFront();
        }

        /// <summary>Completes the word at [start, start+length): a single match is written at once, otherwise the list is shown on it.</summary>
        public void CompleteWord(int start, int length)
        {
            start = Math.Max(0, Math.Min(start, _editor.TextLength));
            length = Math.Max(0, Math.Min(length, _editor.TextLength - start));
            string word = _editor.Text.Substring(start, length);
            var matches = FindAll(i => i.Text.StartsWith(word, StringComparison.OrdinalIgnoreCase));
            if (matches.Count == 1) { _wordStart = start; _wordLength = length; Write(matches[0]); return; }
            Show(start, length);
        }

        /// <summary>Writes the selected item over the current word and closes the list.</summary>
        public void Complete()
        {
            if (Visible && _box.SelectedIndex >= 0 && _box.SelectedIndex < Count) Write(this[_box.SelectedIndex]);
            Hide();
        }

        /// <summary>The item chosen last (or highlighted in the shown list).</summary>
        public IntelliPromptMemberListItem SelectedItem
        {
            get
            {
                if (Visible && _box.SelectedIndex >= 0 && _box.SelectedIndex < Count) return this[_box.SelectedIndex];
                return _selectedItem;
            }
        }
        private IntelliPromptMemberListItem _selectedItem;

        /// <summary>Closes the list without writing an item.</summary>
        public void Abort()
        {
            _selectedItem = null;
            Hide();
        }

        private void Write(IntelliPromptMemberListItem item)
        {
            _selectedItem = item;
            _editor.Select(_wordStart, _wordLength);
            if (item.PreText == null && item.PostText == null)
            {
                _editor.SelectedView.ReplaceSelectedText(DocumentModificationType.Typing, item.Text);
                return;
            }
            _editor.SelectedView.ReplaceSelectedText(DocumentModificationType.Typing, (item.PreText ?? string.Empty) + (item.PostText ?? string.Empty));
            _editor.Caret.Offset = _wordStart + (item.PreText ?? string.Empty).Length;
        }

        public void Hide()
        {
            if (!Visible) return;
            var args = new CancelEventArgs();
            _editor.RaiseMemberListClosing(args);
            if (!args.Cancel)
            {
                _box.Visible = false;
                _editor.RaiseMemberListClosed(args);
            }
        }
    }

    public partial class IntelliPromptParameterInfo
    {
        private readonly List<string> _info = new List<string>();
        private ToolTip _tip;
        private int _parameterIndex;
        internal SyntaxEditor Editor;

        /// <summary>The overload descriptions shown; the first is displayed.</summary>
        public List<string> Info { get { return _info; } }
        public object Tag { get; set; }
        public char CloseDelimiterCharacter { get; set; }
        public char ParameterDelimiterCharacter { get; set; }
        public bool Visible { get; private set; }

        public int ParameterIndex
        {
            get { return _parameterIndex; }
            set
            {
                if (_parameterIndex == value) return;
                _parameterIndex = value;
                if (Editor != null) Editor.RaiseParameterIndexChanged();
            }
        }

        public void Show(int selectedIndex)
        {
            if (Editor == null || _info.Count == 0) return;
            Visible = true;
            // The tip is drawn only while the editor is on a shown form.
            if (!Editor.IsHandleCreated || Editor.FindForm() == null) return;
            if (_tip == null) _tip = new ToolTip();
            string text = _info[Math.Max(0, Math.Min(selectedIndex, _info.Count - 1))];
            var p = Editor.GetPositionFromCharIndex(Math.Max(0, Math.Min(Editor.Caret.Offset, Editor.TextLength - 1)));
            _tip.Show(text, Editor, p.X, p.Y - Editor.Font.Height - 4);
        }

        public void Hide()
        {
            if (_tip != null && Editor != null && Editor.IsHandleCreated) _tip.Hide(Editor);
            Visible = false;
        }
    }

    public partial class IntelliPrompt
    {
        private IntelliPromptMemberList _memberList;
        internal void Attach(SyntaxEditor editor)
        {
            _memberList = new IntelliPromptMemberList(editor);
            ParameterInfo.Editor = editor;
        }
        public IntelliPromptMemberList MemberList { get { return _memberList; } }
    }

    public static partial class SemanticParserService
    {
        /// <summary>
        /// Here Start only sets IsRunning, so no semantic parsing ever runs. The real service
        /// starts a worker that processes queued parse requests.
        /// </summary>
        public static void Start() { IsRunning = true; }
    }

    public class Trigger
    {
        public Trigger(string key) { Key = key; }
        public string Key { get; private set; }
    }

    public class TriggerEventArgs : EventArgs
    {
        public TriggerEventArgs(Trigger trigger) { Trigger = trigger; }
        public Trigger Trigger { get; private set; }
    }

    public enum SyntaxEditorHitTestTarget { None, Editor }

    public class HitTestResult
    {
        public HitTestResult(IToken token, int offset) { Token = token; Offset = offset; Target = offset >= 0 ? SyntaxEditorHitTestTarget.Editor : SyntaxEditorHitTestTarget.None; }
        public SyntaxEditorHitTestTarget Target { get; private set; }
        public IToken Token { get; private set; }
        public int Offset { get; private set; }
    }

    public class EditorViewMouseEventArgs : EventArgs
    {
        public EditorViewMouseEventArgs(HitTestResult hit) { HitTestResult = hit; }
        public EditorViewMouseEventArgs(HitTestResult hit, System.Drawing.Point location) { HitTestResult = hit; Location = location; }
        public System.Drawing.Point Location { get; private set; }
        public HitTestResult HitTestResult { get; private set; }
        /// <summary>Text a handler sets to be shown as the hover tooltip.</summary>
        public string ToolTipText { get; set; }
    }

    public class SmartIndentEventArgs : EventArgs { public int IndentAmount { get; set; } }

    public class KeyTypingEventArgs : CancelEventArgs
    {
        public KeyTypingEventArgs(KeyEventArgs keyData) : this(keyData, null) { }
        public KeyTypingEventArgs(KeyEventArgs keyData, EditCommand command) { KeyData = keyData; Command = command; }
        public KeyEventArgs KeyData { get; private set; }
        /// <summary>The editing command the key is about to run (null when it only types text).</summary>
        public EditCommand Command { get; private set; }
    }

    public class KeyTypedEventArgs : EventArgs
    {
        public KeyTypedEventArgs(KeyEventArgs keyData, EditCommand command) { KeyData = keyData; Command = command; }
        public KeyEventArgs KeyData { get; private set; }
        /// <summary>The editing command the key ran (null when the key only typed text).</summary>
        public EditCommand Command { get; private set; }
    }

    /// <summary>One change of a document's text: its kind, where it starts and the text it put in.</summary>
    public class DocumentModification
    {
        public DocumentModification(DocumentModificationType type, int startOffset, string insertedText, string deletedText)
        {
            Type = type; StartOffset = startOffset; InsertedText = insertedText ?? string.Empty; DeletedText = deletedText ?? string.Empty;
        }
        public DocumentModificationType Type { get; private set; }
        public int StartOffset { get; private set; }
        public string InsertedText { get; private set; }
        public string DeletedText { get; private set; }
    }

    public class DocumentModificationEventArgs : EventArgs
    {
        public DocumentModificationEventArgs() : this(new DocumentModification(DocumentModificationType.Custom, 0, null, null)) { }
        public DocumentModificationEventArgs(DocumentModification modification) { Modification = modification; }
        public DocumentModification Modification { get; private set; }
    }
    public class AutoReplaceEventArgs : EventArgs { }

    public delegate void EditorViewMouseEventHandler(object sender, EditorViewMouseEventArgs e);
    public delegate void TriggerEventHandler(object sender, TriggerEventArgs e);
    public delegate void SmartIndentEventHandler(object sender, SmartIndentEventArgs e);
    public delegate void KeyTypingEventHandler(object sender, KeyTypingEventArgs e);
    public delegate void KeyTypedEventHandler(object sender, KeyTypedEventArgs e);
    public delegate void DocumentModificationEventHandler(object sender, DocumentModificationEventArgs e);
    public delegate void AutoReplaceEventHandler(object sender, AutoReplaceEventArgs e);

    public partial class SyntaxEditor
    {
        private Caret _caret;
        private EditorView _view;
        private IToken _hoverToken;

        public Caret Caret { get { return _caret ?? (_caret = new Caret(this)); } }
        public EditorView SelectedView { get { return _view ?? (_view = new EditorView(this)); } }
        public bool LineNumberMarginVisible { get; set; }
        public bool MoveCaretToNextLineAtLineEnd { get; set; }

        public event EditorViewMouseEventHandler ViewMouseHover;
        public event EditorViewMouseEventHandler TokenMouseEnter;
        public event TriggerEventHandler TriggerActivated;
        public event SmartIndentEventHandler SmartIndent;
        public event KeyTypingEventHandler KeyTyping;
        public event KeyTypedEventHandler KeyTyped;
        public event EventHandler IntelliPromptParameterInfoParameterIndexChanged;
        public event CancelEventHandler IntelliPromptMemberListClosing;
        public event DocumentModificationEventHandler DocumentTextChanged;
        public event AutoReplaceEventHandler AutoReplacePerformed;

        private ToolTip _hoverTip;

        internal void RaiseMemberListClosing(CancelEventArgs e) { var h = IntelliPromptMemberListClosing; if (h != null) h(this, e); }
        internal void RaiseMemberListClosed(CancelEventArgs e) { var h = IntelliPromptMemberListClosed; if (h != null) h(this, e); }
        public event CancelEventHandler IntelliPromptMemberListClosed;
        internal void RaiseParameterIndexChanged() { var h = IntelliPromptParameterInfoParameterIndexChanged; if (h != null) h(this, EventArgs.Empty); }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            EditCommand pending = e.KeyCode == Keys.Enter ? new InsertLineBreakCommand()
                : e.KeyCode == Keys.Escape ? (EditCommand)new CollapseSelectionCommand() : null;
            var typing = new KeyTypingEventArgs(e, pending);
            var h = KeyTyping; if (h != null) h(this, typing);
            if (typing.Cancel) { e.Handled = true; return; }
            if (e.KeyCode == Keys.Enter && IntelliPrompt.MemberList != null && IntelliPrompt.MemberList.Visible)
            {
                IntelliPrompt.MemberList.Complete(); e.Handled = true; return;
            }
            base.OnKeyDown(e);
            // This stub raises KeyTyped only for Ctrl+Space, Left and Right, each with a fixed
            // command. The real editor raises it after every key it processes.
            EditCommand command = e.Control && e.KeyCode == Keys.Space ? new IntelliPromptCompleteWordCommand()
                : e.KeyCode == Keys.Left ? new MoveLeftCommand() : e.KeyCode == Keys.Right ? (EditCommand)new MoveRightCommand() : null;
            if (command != null) { var t = KeyTyped; if (t != null) t(this, new KeyTypedEventArgs(e, command)); }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // In this stub the trigger keys are fixed by the typed character. In the real editor,
            // triggers come from those declared in the loaded language definition.
            string trigger = e.KeyChar == '(' ? "FunctionStartTrigger" : e.KeyChar == ')' ? "FunctionEndTrigger"
                : e.KeyChar == ',' ? "IntelliParameterDeilimiterTrigger" : e.KeyChar == '[' ? "FieldStartTrigger"
                : e.KeyChar == ']' ? "FieldEndTrigger" : e.KeyChar == '.' ? "TableToFieldSeperatorTrigger" : null;
            if (trigger != null && !e.Handled)
                BeginInvokeTrigger(trigger);
            if (e.KeyChar == '\r') { var s = SmartIndent; if (s != null) s(this, new SmartIndentEventArgs()); }
        }

        // Triggers fire once the typed character is in the text.
        private void BeginInvokeTrigger(string key)
        {
            if (IsHandleCreated) BeginInvoke(new Action(() => RaiseTrigger(key)));
            else RaiseTrigger(key);
        }
        private void RaiseTrigger(string key) { var h = TriggerActivated; if (h != null) h(this, new TriggerEventArgs(new Trigger(key))); }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var hit = HitTest(e.X, e.Y);
            if (hit.Token != _hoverToken)
            {
                _hoverToken = hit.Token;
                var h = TokenMouseEnter; if (h != null && hit.Token != null) h(this, new EditorViewMouseEventArgs(hit));
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            var p = PointToClient(Cursor.Position);
            var args = new EditorViewMouseEventArgs(HitTest(p.X, p.Y));
            var h = ViewMouseHover; if (h != null) h(this, args);
            if (!string.IsNullOrEmpty(args.ToolTipText))
            {
                if (_hoverTip == null) _hoverTip = new ToolTip();
                _hoverTip.Show(args.ToolTipText, this, p.X, p.Y + Font.Height + 2, 5000);
            }
        }

        private HitTestResult HitTest(int x, int y)
        {
            int offset = GetCharIndexFromPosition(new System.Drawing.Point(x, y));
            var tokens = Document.Tokens;
            int index = tokens.IndexOf(offset);
            return new HitTestResult(index < tokens.Count ? tokens[index] : null, offset);
        }
    }
}
