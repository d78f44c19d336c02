// Stand-in for Actipro SyntaxEditor (WinForms): what 022's UAL formula editor calls beyond 003's editing
// model - text ranges and text streams over the tokens, span indicator layers (error and hint marks kept per
// range; this stand-in keeps them and draws no adornment), document lines with their selection-margin mark
// colour, read-only documents, outlining nodes, the smart tag, selection moves, and the editor's selection,
// text-changing, paste and smart-tag events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.Drawing
{
    /// <summary>
    /// Imitates the part of an editor library's API that a formula editor uses. Text ranges and
    /// token streams read the document's token list. Span-indicator layers and outlining nodes are
    /// kept as plain lists. Lines are split at '\n' and rebuilt whenever the text differs from the
    /// text they were built from. Selection, scrolling and deletion are all done through the
    /// hosting text control's Select and caret calls, and the stub raises the selection, document,
    /// paste and smart-tag events itself.
    /// </summary>
    public abstract class BackgroundFill { }

    public class SolidColorBackgroundFill : BackgroundFill
    {
        public SolidColorBackgroundFill(Color color) { Color = color; }
        public Color Color { get; private set; }
    }
}

namespace ActiproSoftware.SyntaxEditor
{
    using ActiproSoftware.Drawing;

    /// <summary>A range of document offsets [StartOffset, EndOffset).</summary>
    public struct TextRange
    {
        public TextRange(int startOffset, int endOffset)
        {
            StartOffset = Math.Min(startOffset, endOffset);
            EndOffset = Math.Max(startOffset, endOffset);
        }
        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public int Length { get { return EndOffset - StartOffset; } }
        public bool OverlapsWith(TextRange other) { return StartOffset < other.EndOffset && other.StartOffset < EndOffset; }
    }

    /// <summary>Walks the tokens of a document from an offset.</summary>
    public class TextStream
    {
        private readonly Document _document;
        internal TextStream(Document document, int offset)
        {
            _document = document;
            Offset = Math.Max(0, Math.Min(offset, document.Length));
        }
        public int Offset { get; set; }

        /// <summary>The token holding Offset, or the last token before it; null in an empty document.</summary>
        public IToken Token
        {
            get
            {
                var tokens = _document.Tokens;
                int index = tokens.IndexOf(Offset);
                if (index >= tokens.Count) index = tokens.Count - 1;
                return index >= 0 ? tokens[index] : null;
            }
        }
        public string TokenText { get { return _document.GetTokenText(Token); } }

        /// <summary>Moves to the start of the token before the one holding Offset (to 0 from the first token).</summary>
        public void GoToPreviousToken()
        {
            var tokens = _document.Tokens;
            int index = Math.Min(tokens.IndexOf(Offset), tokens.Count);
            Offset = index > 0 ? tokens[index - 1].StartOffset : 0;
        }
    }

    public enum HighlightingStyleLineStyle { None, SingleLine, Dot, Dash, Wave }
    public enum HighlightingStyleBorderCornerStyle { Square, Rounded }

    /// <summary>The style a span indicator gives the text it covers.</summary>
    public class HighlightingStyleResolver
    {
        public Color BorderColor { get; private set; }
        public HighlightingStyleLineStyle BorderStyle { get; private set; }
        public HighlightingStyleBorderCornerStyle BorderCornerStyle { get; private set; }
        public Color BackColor { get; private set; }
        public Color ForeColor { get; private set; }
        public string FontFamilyName { get; private set; }
        public float FontSize { get; private set; }

        public void ApplyBorder(Color color, HighlightingStyleLineStyle style, HighlightingStyleBorderCornerStyle cornerStyle)
        {
            BorderColor = color; BorderStyle = style; BorderCornerStyle = cornerStyle;
        }
        public void SetBackColor(Color color) { BackColor = color; }
        public void SetForeColor(Color color) { ForeColor = color; }
        public void SetFontFamilyName(string name) { FontFamilyName = name; }
        public void SetFontSize(float size) { FontSize = size; }
    }

    /// <summary>A mark over a range of text (an error, a hint); Tag holds what it tells.</summary>
    public abstract class SpanIndicator
    {
        protected SpanIndicator(string name) { Name = name; }
        public string Name { get; private set; }
        public object Tag { get; set; }
        public virtual bool HasFontChange { get { return false; } }
        public virtual bool HasGlyph { get { return false; } }
        public virtual void DrawGlyph(PaintEventArgs e, Rectangle bounds) { }
        protected virtual void ApplyHighlightingStyleAdornments(HighlightingStyleResolver resolver) { }
        protected virtual void ApplyHighlightingStyleColors(HighlightingStyleResolver resolver) { }
        protected virtual void ApplyHighlightingStyleFont(HighlightingStyleResolver resolver) { }

        /// <summary>The style the indicator gives its text.</summary>
        public HighlightingStyleResolver Resolve()
        {
            var resolver = new HighlightingStyleResolver();
            ApplyHighlightingStyleColors(resolver);
            ApplyHighlightingStyleFont(resolver);
            ApplyHighlightingStyleAdornments(resolver);
            return resolver;
        }
    }

    /// <summary>A wavy underline in a colour (the squiggle under an error).</summary>
    public class WaveLineSpanIndicator : SpanIndicator
    {
        public WaveLineSpanIndicator(Color color) : base("WaveLine") { Color = color; }
        public Color Color { get; private set; }
        protected override void ApplyHighlightingStyleAdornments(HighlightingStyleResolver resolver)
        {
            resolver.ApplyBorder(Color, HighlightingStyleLineStyle.Wave, HighlightingStyleBorderCornerStyle.Square);
        }
    }

    /// <summary>A named group of indicators, each over a text range.</summary>
    public class SpanIndicatorLayer
    {
        private readonly List<KeyValuePair<SpanIndicator, TextRange>> _spans = new List<KeyValuePair<SpanIndicator, TextRange>>();
        public SpanIndicatorLayer(string key, int displayPriority) { Key = key; DisplayPriority = displayPriority; }
        public string Key { get; private set; }
        public int DisplayPriority { get; private set; }
        public int Count { get { return _spans.Count; } }
        public SpanIndicator this[int index] { get { return _spans[index].Key; } }
        public TextRange GetRange(int index) { return _spans[index].Value; }
        public void Add(SpanIndicator indicator, TextRange range) { _spans.Add(new KeyValuePair<SpanIndicator, TextRange>(indicator, range)); }
        public void Clear() { _spans.Clear(); }
        public bool OverlapsWith(TextRange range) { return _spans.Exists(s => s.Value.OverlapsWith(range)); }
        internal IEnumerable<SpanIndicator> IndicatorsOver(TextRange range)
        {
            foreach (var s in _spans) if (s.Value.OverlapsWith(range)) yield return s.Key;
        }
    }

    public class SpanIndicatorLayerCollection
    {
        private readonly List<SpanIndicatorLayer> _layers = new List<SpanIndicatorLayer>();
        public int Count { get { return _layers.Count; } }
        /// <summary>The layer with the key, or null.</summary>
        public SpanIndicatorLayer this[string key] { get { return _layers.Find(l => l.Key == key); } }
        public bool Contains(string key) { return this[key] != null; }
        public void Add(SpanIndicatorLayer layer) { _layers.Add(layer); }
        public void Remove(SpanIndicatorLayer layer) { _layers.Remove(layer); }

        /// <summary>The indicators over the range, from the layers of highest priority first.</summary>
        public SpanIndicator[] GetIndicatorsForTextRange(TextRange range, bool sortByPriority)
        {
            var layers = new List<SpanIndicatorLayer>(_layers);
            if (sortByPriority) layers.Sort((a, b) => b.DisplayPriority.CompareTo(a.DisplayPriority));
            var found = new List<SpanIndicator>();
            foreach (var layer in layers) found.AddRange(layer.IndicatorsOver(range));
            return found.ToArray();
        }
    }

    /// <summary>One line of a document; the selection margin shows a mark in its colour.</summary>
    public class DocumentLine
    {
        internal DocumentLine(int startOffset, int endOffset) { StartOffset = startOffset; EndOffset = endOffset; }
        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public Color SelectionMarginMarkColor { get; set; }
    }

    public class DocumentLineCollection
    {
        private readonly List<DocumentLine> _lines;
        internal DocumentLineCollection(List<DocumentLine> lines) { _lines = lines; }
        public int Count { get { return _lines.Count; } }
        public DocumentLine this[int index] { get { return _lines[index]; } }
    }

    public partial class Document
    {
        private DocumentLineCollection _lines;
        private readonly SpanIndicatorLayerCollection _spanIndicatorLayers = new SpanIndicatorLayerCollection();
        private bool _readOnly;
        internal event EventHandler ReadOnlyChanged;

        public bool AutoTrimTrailingWhitespaceOnPaste { get; set; }
        public SpanIndicatorLayerCollection SpanIndicatorLayers { get { return _spanIndicatorLayers; } }

        /// <summary>A read-only document takes no typing in its editors.</summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                var h = ReadOnlyChanged; if (h != null) h(this, EventArgs.Empty);
            }
        }

        /// <summary>The lines of the text (split at '\n'; an empty text has one line). Rebuilt when the text changes.</summary>
        public DocumentLineCollection Lines
        {
            get
            {
                if (_lines == null || _linesText != Text)
                {
                    var lines = new List<DocumentLine>();
                    int start = 0;
                    for (int i = 0; i <= Text.Length; i++)
                        if (i == Text.Length || Text[i] == '\n') { lines.Add(new DocumentLine(start, i)); start = i + 1; }
                    _lines = new DocumentLineCollection(lines);
                    _linesText = Text;
                }
                return _lines;
            }
        }
        private string _linesText;

        public TextStream GetTextStream(int offset) { return new TextStream(this, offset); }

        public void DeleteText(DocumentModificationType type, int offset, int length)
        {
            offset = Math.Max(0, Math.Min(offset, Text.Length));
            Text = Text.Remove(offset, Math.Max(0, Math.Min(length, Text.Length - offset)));
        }
    }

    /// <summary>A folded region of the text.</summary>
    public class OutliningNode
    {
        internal OutliningNode(int startOffset, int endOffset) { StartOffset = startOffset; EndOffset = endOffset; Expanded = true; }
        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public bool Expanded { get; set; }
    }

    public partial class Outlining
    {
        private readonly List<OutliningNode> _nodes = new List<OutliningNode>();
        public int Count { get { return _nodes.Count; } }
        internal OutliningNode Add(int start, int end) { var node = new OutliningNode(start, end); _nodes.Add(node); return node; }
        public void Clear() { _nodes.Clear(); }
    }

    public partial class Selection
    {
        public void SelectAll() { _editor.SelectAll(); }
        /// <summary>Leaves the caret where the selection ends, with nothing selected.</summary>
        public void Collapse() { _editor.Select(EndOffset, 0); }
        public void MoveRight() { _editor.Select(Math.Min(_editor.Caret.Offset + 1, _editor.TextLength), 0); }
        public void MoveToDocumentEnd() { _editor.Select(_editor.TextLength, 0); }
        public void SelectRange(int offset, int length) { _editor.Select(offset, length); }

        /// <summary>Moves the caret past the current word (or the character after it) and the blanks that follow.</summary>
        public void MoveToNextWord()
        {
            string t = _editor.Text; int i = Math.Min(_editor.Caret.Offset, t.Length);
            if (i < t.Length && !(char.IsLetterOrDigit(t[i]) || t[i] == '_')) i++;
            else while (i < t.Length && (char.IsLetterOrDigit(t[i]) || t[i] == '_')) i++;
            while (i < t.Length && char.IsWhiteSpace(t[i])) i++;
            _editor.Select(i, 0);
        }
    }

    public partial class EditorView
    {
        /// <summary>Deletes the selection, or the character after the caret when nothing is selected.</summary>
        public void Delete()
        {
            int start = _editor.SelectionStart, length = Math.Max(_editor.SelectionLength, start < _editor.TextLength ? 1 : 0);
            _editor.Document.DeleteText(DocumentModificationType.DeleteText, start, length);
            _editor.Select(start, 0);
        }

        public void TrimTrailingWhitespace()
        {
            string text = _editor.Document.Text;
            var lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++) lines[i] = lines[i].TrimEnd(' ', '\t');
            string trimmed = string.Join("\n", lines);
            if (trimmed != text)
            {
                int caret = Math.Min(_editor.Caret.Offset, trimmed.Length);
                _editor.Document.Text = trimmed;
                _editor.Caret.Offset = caret;
            }
        }

        public OutliningNode CreateOutliningNodeFromSelection(object tag)
        {
            if (Selection.Length == 0) return null;
            return _editor.Document.Outlining.Add(Selection.StartOffset, Selection.EndOffset);
        }

        public void ScrollDown() { Scroll(1); }
        public void ScrollUp() { Scroll(-1); }
        public void ScrollPageDown() { Scroll(10); }
        public void ScrollPageUp() { Scroll(-10); }
        public void ScrollToDocumentStart() { _editor.Select(0, 0); _editor.ScrollToCaret(); }
        public void ScrollToDocumentEnd() { _editor.Select(_editor.TextLength, 0); _editor.ScrollToCaret(); }

        private void Scroll(int lines)
        {
            int line = Math.Max(0, Math.Min(_editor.GetLineFromCharIndex(_editor.Caret.Offset) + lines, _editor.Lines.Length - 1));
            int offset = _editor.GetFirstCharIndexFromLine(line);
            if (offset >= 0) { _editor.Select(offset, 0); _editor.ScrollToCaret(); }
        }
    }

    /// <summary>The smart tag shown over a range; this stand-in only tracks whether it is shown.</summary>
    public class SmartTag
    {
        public bool Visible { get; private set; }
        public void Show() { Visible = true; }
        public void Hide() { Visible = false; }
    }

    public partial class IntelliPrompt
    {
        private readonly SmartTag _smartTag = new SmartTag();
        public SmartTag SmartTag { get { return _smartTag; } }
    }

    public partial class IntelliPromptParameterInfo
    {
        /// <summary>Shows the first description at a screen point.</summary>
        public void Show(Point location)
        {
            if (Editor == null || Info.Count == 0) return;
            Visible = true;
            if (!Editor.IsHandleCreated || Editor.FindForm() == null) return;
            if (_tip == null) _tip = new ToolTip();
            var p = Editor.PointToClient(location);
            _tip.Show(Info[0], Editor, p.X, p.Y);
        }
    }

    public partial class VisualStudio2005SyntaxEditorRenderer
    {
        public bool ResetAllPropertiesOnSystemColorChange { get; set; }
        public BackgroundFill TextAreaBackgroundFill { get; set; }
        public BackgroundFill SelectionMarginBackgroundFill { get; set; }
    }

    /// <summary>A button placed beside the editor's scroll bar.</summary>
    public class EditorViewButtonCommand { }

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(Selection selection) { Selection = selection; }
        public Selection Selection { get; private set; }
    }

    public class PasteDragDropEventArgs : EventArgs
    {
        public PasteDragDropEventArgs(string text) { Text = text; }
        /// <summary>The text to paste; a handler may change it.</summary>
        public string Text { get; set; }
    }

    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);
    public delegate void PasteDragDropEventHandler(object sender, PasteDragDropEventArgs e);

    public partial class SyntaxEditor
    {
        private static ImageList _reflectionImageList;
        private readonly List<EditorViewButtonCommand> _scrollBarRightButtons = new List<EditorViewButtonCommand>();
        private int _paintSuspended;

        /// <summary>The images of code element kinds the member lists use (an empty list here).</summary>
        public static ImageList ReflectionImageList { get { return _reflectionImageList ?? (_reflectionImageList = new ImageList()); } }

        public List<EditorViewButtonCommand> ScrollBarRightButtons { get { return _scrollBarRightButtons; } }
        public int MinimumDisplayLineHeight { get; set; }
        public bool WordWrapGlyphVisible { get; set; }
        public bool CutCopyDragWithRtf { get; set; }

        /// <summary>The renderer in use: the one set, else a default one.</summary>
        public VisualStudio2005SyntaxEditorRenderer RendererResolved
        {
            get { return Renderer ?? (_defaultRenderer ?? (_defaultRenderer = new VisualStudio2005SyntaxEditorRenderer())); }
        }
        private VisualStudio2005SyntaxEditorRenderer _defaultRenderer;

        public event DocumentModificationEventHandler DocumentTextChanging;
        /// <summary>Raised when another Document is set.</summary>
        public event EventHandler DocumentChanged;
        public event PasteDragDropEventHandler PasteDragDrop;
        public event EventHandler IntelliPromptSmartTagClicked;
        public new event SelectionEventHandler SelectionChanged;

        public void SuspendPainting() { _paintSuspended++; }
        public void ResumePainting() { if (_paintSuspended > 0 && --_paintSuspended == 0) Invalidate(); }
        public void RefreshOutlining() { Invalidate(); }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            var h = SelectionChanged; if (h != null) h(this, new SelectionEventArgs(SelectedView.Selection));
        }

        internal void OnDocumentSet()
        {
            ReadOnly = Document.ReadOnly;
            var h = DocumentChanged; if (h != null) h(this, EventArgs.Empty);
        }

        internal void OnDocumentReadOnlyChanged(object sender, EventArgs e) { ReadOnly = Document.ReadOnly; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only Ctrl+V raises PasteDragDrop here, and only when a handler is attached, the
            // clipboard holds text and the editor is not read-only. Other paste routes and
            // drag-and-drop go to the base control without the event, whereas the library's event,
            // as its name says, covers both pastes and drops.
            if (keyData == (Keys.Control | Keys.V) && PasteDragDrop != null && Clipboard.ContainsText() && !ReadOnly)
            {
                var args = new PasteDragDropEventArgs(Clipboard.GetText());
                PasteDragDrop(this, args);
                SelectedView.ReplaceSelectedText(DocumentModificationType.Paste, args.Text);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
