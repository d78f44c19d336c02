// Stand-in for Actipro SyntaxEditor for WPF: the SyntaxEditor control (a TextBox keeping its text in a
// code document, with caret, views and IntelliPrompt completion on Ctrl+Space) as 004's expression editor uses it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor")]
[assembly: XmlnsPrefix("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "editor")]

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining
{
    public enum OutliningMode
    {
        None,
        Automatic,
        Manual
    }
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    public enum EditorViewPlacement
    {
        Main
    }

    /// <summary>The document a SyntaxEditor edits.</summary>
    public class EditorDocument : CodeDocument
    {
        public OutliningMode OutliningMode { get; set; }
    }

    public class EditorSnapshotChangedEventArgs : EventArgs
    {
        public EditorSnapshotChangedEventArgs(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot) { OldSnapshot = oldSnapshot; NewSnapshot = newSnapshot; }
        public ITextSnapshot OldSnapshot { get; }
        public ITextSnapshot NewSnapshot { get; }
    }

    public interface ITextView
    {
        SyntaxEditor SyntaxEditor { get; }
        ITextSnapshot CurrentSnapshot { get; }
    }

    public interface IEditorView : ITextView
    {
        FrameworkElement VisualElement { get; }
    }

    /// <summary>The caret of an editor: its offset in the text and its line/character position.</summary>
    public class Caret
    {
        private readonly SyntaxEditor _editor;
        internal Caret(SyntaxEditor editor) { _editor = editor; }
        public int Offset
        {
            get { return _editor.CaretIndex; }
            set { _editor.CaretIndex = value; }
        }
        public TextPosition Position { get { return _editor.Document.CurrentSnapshot.OffsetToPosition(Offset); } }
    }

    internal sealed class EditorView : IEditorView
    {
        public EditorView(SyntaxEditor editor) { SyntaxEditor = editor; }
        public SyntaxEditor SyntaxEditor { get; }
        public ITextSnapshot CurrentSnapshot { get { return SyntaxEditor.Document.CurrentSnapshot; } }
        /// <summary>The templated content host (a ScrollViewer) where the text is shown.</summary>
        public FrameworkElement VisualElement
        {
            get { return (SyntaxEditor.Template != null ? SyntaxEditor.Template.FindName("PART_ContentHost", SyntaxEditor) as FrameworkElement : null) ?? SyntaxEditor; }
        }
    }

    /// <summary>
    /// Built on a WPF TextBox, so editing, caret and display are those of a plain text box. There
    /// is no syntax coloring, and the document's OutliningMode has no effect, unlike Actipro's
    /// SyntaxEditor.
    /// </summary>
    public class SyntaxEditor : TextBox
    {
        private readonly EditorView _view;

        public SyntaxEditor()
        {
            Document = new EditorDocument();
            Caret = new Caret(this);
            _view = new EditorView(this);
            AcceptsReturn = true;
            AcceptsTab = true;
            FontFamily = new System.Windows.Media.FontFamily("Consolas");
        }

        public EditorDocument Document { get; }
        public Caret Caret { get; }
        public IEditorView ActiveView { get { return _view; } }

        public event EventHandler<EditorSnapshotChangedEventArgs> DocumentTextChanged;

        /// <summary>
        /// The placement argument is ignored and the editor's single view is returned, whereas
        /// Actipro's editor can be split into several views.
        /// </summary>
        public IEditorView GetView(EditorViewPlacement placement) { return _view; }

        /// <summary>Replaces a range of the text and puts the caret at caretOffset.</summary>
        public void ReplaceText(TextRange range, string text, int caretOffset)
        {
            int start = Math.Max(0, Math.Min(range.StartOffset, Text.Length));
            int length = Math.Max(0, Math.Min(range.Length, Text.Length - start));
            Text = Text.Substring(0, start) + text + Text.Substring(start + length);
            CaretIndex = Math.Min(caretOffset, Text.Length);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ITextSnapshot oldSnapshot, newSnapshot;
            Document.SetText(Text, out oldSnapshot, out newSnapshot);
            var handler = DocumentTextChanged;
            if (handler != null) handler(this, new EditorSnapshotChangedEventArgs(oldSnapshot, newSnapshot));
        }

        /// <summary>Ctrl+Space asks the language's completion provider for a session.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Space && (Keyboard.Modifiers & ModifierKeys.Control) != 0 && Document.Language != null)
            {
                var provider = Document.Language.GetService<ICompletionProvider>();
                if (provider != null)
                {
                    provider.RequestSession(_view, false);
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
