// Stand-in for Actipro SyntaxEditor (WinForms): a rich-text editing control over a Document, with the
// display options 003's designer code sets, the renderer/border settings and the semantic parser service.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.Drawing
{
    public enum SimpleBorderStyle { None, Solid, Flat, Fixed3D }

    public class SimpleBorder
    {
        public SimpleBorder(SimpleBorderStyle style, Color color) { Style = style; Color = color; }
        public SimpleBorderStyle Style { get; private set; }
        public Color Color { get; private set; }
    }
}

namespace ActiproSoftware.SyntaxEditor
{
    using ActiproSoftware.Drawing;

    public enum IndentType { None, Block, Smart }
    public enum ScrollBarType { None, Horizontal, Vertical, Both, Default, VerticalAutoHide, Smooth }
    public enum SyntaxEditorSplitType { None, DualHorizontal, DualVertical, FourWay, NoSplit = None /* no split: the same as None */ }
    public enum WordWrapType { None, Character, Word, Token }

    /// <summary>Text of an editor; an editor shows and edits its Document's text.</summary>
    public partial class Document
    {
        private string _text = string.Empty;
        public event EventHandler TextChanged;
        public bool AutoCaseCorrectEnabled { get; set; }

        public string Text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text == value) return;
                _text = value;
                InvalidateTokens();
                var h = TextChanged;
                if (h != null) h(this, EventArgs.Empty);
            }
        }
    }

    public partial class VisualStudio2005SyntaxEditorRenderer
    {
        public SimpleBorder Border { get; set; }
    }

    public partial class IntelliPromptParameterInfo
    {
        public bool HideOnParentFormDeactivate { get; set; }
    }

    public partial class IntelliPrompt
    {
        private readonly IntelliPromptParameterInfo _parameterInfo = new IntelliPromptParameterInfo();
        public IntelliPromptParameterInfo ParameterInfo { get { return _parameterInfo; } }
    }

    /// <summary>Background semantic parsing; this stand-in parses nothing in the background, Stop ends nothing.</summary>
    public static partial class SemanticParserService
    {
        public static bool IsRunning { get; private set; }
        public static void Stop() { IsRunning = false; }
    }

    public partial class SyntaxEditor : RichTextBox
    {
        private Document _document;
        private readonly IntelliPrompt _intelliPrompt = new IntelliPrompt();
        private bool _syncing;
        private VisualStudio2005SyntaxEditorRenderer _renderer;

        public SyntaxEditor()
        {
            Document = new Document();
            AcceptsTab = true;
            _intelliPrompt.Attach(this);
        }

        public Document Document
        {
            get { return _document; }
            set
            {
                if (_document != null) { _document.TextChanged -= OnDocumentTextChanged; _document.ReadOnlyChanged -= OnDocumentReadOnlyChanged; }
                _document = value ?? new Document();
                _document.TextChanged += OnDocumentTextChanged;
                _document.ReadOnlyChanged += OnDocumentReadOnlyChanged;
                OnDocumentTextChanged(_document, EventArgs.Empty);
                OnDocumentSet();
            }
        }

        public IntelliPrompt IntelliPrompt { get { return _intelliPrompt; } }

        public VisualStudio2005SyntaxEditorRenderer Renderer
        {
            get { return _renderer; }
            set
            {
                _renderer = value;
                if (value != null && value.Border != null)
                    BorderStyle = value.Border.Style == SimpleBorderStyle.None ? BorderStyle.None
                        : value.Border.Style == SimpleBorderStyle.Fixed3D ? BorderStyle.Fixed3D : BorderStyle.FixedSingle;
            }
        }

        public bool BracketHighlightingInclusive { get; set; }
        public bool BracketHighlightingVisible { get; set; }
        public bool DefaultContextMenuEnabled { get; set; }
        public bool IndentationGuidesVisible { get; set; }
        public IndentType IndentType { get; set; }
        public bool IndicatorMarginVisible { get; set; }
        public int IndicatorMarginWidth { get; set; }
        public int LineNumberMarginWidth { get; set; }
        public int UserMarginWidth { get; set; }
        public SyntaxEditorSplitType SplitType { get; set; }

        /// <summary>
        /// Round trips lose values in this stub: VerticalAutoHide reads back as Vertical, and
        /// Default and Smooth read back as Both, while the real editor's property returns what was
        /// set.
        /// </summary>
        public ScrollBarType ScrollBarType
        {
            get
            {
                switch (ScrollBars)
                {
                    case RichTextBoxScrollBars.None: return ScrollBarType.None;
                    case RichTextBoxScrollBars.Horizontal: case RichTextBoxScrollBars.ForcedHorizontal: return ScrollBarType.Horizontal;
                    case RichTextBoxScrollBars.Vertical: case RichTextBoxScrollBars.ForcedVertical: return ScrollBarType.Vertical;
                    default: return ScrollBarType.Both;
                }
            }
            set
            {
                ScrollBars = value == ScrollBarType.None ? RichTextBoxScrollBars.None
                    : value == ScrollBarType.Horizontal ? RichTextBoxScrollBars.Horizontal
                    : value == ScrollBarType.Vertical || value == ScrollBarType.VerticalAutoHide ? RichTextBoxScrollBars.Vertical
                    : RichTextBoxScrollBars.Both;
            }
        }

        /// <summary>
        /// Only Token or None reads back here, so a Character or Word setting reads back as Token,
        /// unlike the real editor.
        /// </summary>
        public new WordWrapType WordWrap
        {
            get { return base.WordWrap ? WordWrapType.Token : WordWrapType.None; }
            set { base.WordWrap = value != WordWrapType.None; }
        }

        private void OnDocumentTextChanged(object sender, EventArgs e)
        {
            if (_syncing) return;
            _syncing = true;
            try { if (base.Text != _document.Text) base.Text = _document.Text; }
            finally { _syncing = false; }
        }

        private string _lastText = string.Empty;

        protected override void OnTextChanged(EventArgs e)
        {
            // The change is told as one modification: the text between the common start and end of the old and new text.
            var modification = Modification(_lastText, base.Text);
            _lastText = base.Text;
            var changing = DocumentTextChanging;
            if (changing != null) changing(this, new DocumentModificationEventArgs(modification));
            if (!_syncing && _document != null)
            {
                _syncing = true;
                try { _document.Text = base.Text; }
                finally { _syncing = false; }
            }
            var changed = DocumentTextChanged;
            if (changed != null) changed(this, new DocumentModificationEventArgs(modification));
            base.OnTextChanged(e);
        }

        /// <summary>
        /// The stub rebuilds each edit by diffing old and new text, so repeated characters give the
        /// earliest offset after the common prefix: "aab" to "ab" yields DeleteText of "a" at
        /// offset 1, even if the first "a" was deleted, whereas the real editor reports the edit
        /// actually made.
        /// </summary>
        private static DocumentModification Modification(string before, string after)
        {
            int start = 0;
            while (start < before.Length && start < after.Length && before[start] == after[start]) start++;
            int end = 0;
            while (end < before.Length - start && end < after.Length - start
                && before[before.Length - 1 - end] == after[after.Length - 1 - end]) end++;
            string deleted = before.Substring(start, before.Length - start - end);
            string inserted = after.Substring(start, after.Length - start - end);
            var type = deleted.Length == 0 ? DocumentModificationType.InsertText
                : inserted.Length == 0 ? DocumentModificationType.DeleteText : DocumentModificationType.ReplaceText;
            return new DocumentModification(type, start, inserted, deleted);
        }
    }
}
