// Stand-in for Actipro SyntaxEditor for WPF: ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt(.Implementation) -
// completion sessions shown in a popup list, filters, items, image and HTML description providers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Text;
using TextRange = ActiproSoftware.Text.TextRange;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt
{
    public interface IImageSourceProvider
    {
        ImageSource GetImageSource();
    }

    public interface IContentProvider
    {
        object GetContent();
    }

    public interface ICompletionItem
    {
        string Text { get; }
        IImageSourceProvider ImageSourceProvider { get; }
        IContentProvider DescriptionProvider { get; }
        string AutoCompletePreText { get; }
        string AutoCompletePostText { get; }
        object Tag { get; }
    }

    public interface ICompletionSession
    {
        IList<ICompletionItem> Items { get; }
        bool IsOpen { get; }
    }

    public delegate bool CompletionFilterPredicate(ICompletionSession session, ICompletionItem item);

    public interface ICompletionFilter
    {
        string Key { get; }
        bool IsActive { get; set; }
        bool Filter(ICompletionSession session, ICompletionItem item);
    }

    public interface ICompletionProvider
    {
        bool RequestSession(IEditorView view, bool canCommitWithoutPopup);
    }

    [Flags]
    public enum CompletionMatchOptions
    {
        None = 0,
        IsCaseInsensitive = 1,
        UseAcronyms = 2
    }

    public enum CompletionFilterDisplayMode
    {
        BackgroundHighlighted,
        CheckBox
    }

    public enum CommonImage
    {
        DialogError,
        Method,
        Keyword
    }
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    public class DirectImageSourceProvider : IImageSourceProvider
    {
        private readonly ImageSource _source;
        public DirectImageSourceProvider(ImageSource source) { _source = source; }
        public ImageSource GetImageSource() { return _source; }
    }

    /// <summary>
    /// Draws the common image: DialogError a red disc with a white cross, Method a purple diamond,
    /// Keyword a grey square.
    /// </summary>
    public class CommonImageSourceProvider : IImageSourceProvider
    {
        private readonly CommonImage _image;
        public CommonImageSourceProvider(CommonImage image) { _image = image; }
        /// <summary>
        /// Draws simple 16 by 16 vector shapes in place of Actipro's built-in icon images. Keyword,
        /// and any other value, falls to the grey square.
        /// </summary>
        public ImageSource GetImageSource()
        {
            var group = new DrawingGroup();
            switch (_image)
            {
                case CommonImage.DialogError:
                    group.Children.Add(new GeometryDrawing(Brushes.Red, null, new EllipseGeometry(new Point(8, 8), 8, 8)));
                    group.Children.Add(new GeometryDrawing(null, new Pen(Brushes.White, 2), Geometry.Parse("M5,5 L11,11 M11,5 L5,11")));
                    break;
                case CommonImage.Method:
                    group.Children.Add(new GeometryDrawing(Brushes.MediumPurple, new Pen(Brushes.Indigo, 1), Geometry.Parse("M8,1 L15,8 L8,15 L1,8 Z")));
                    break;
                default:
                    group.Children.Add(new GeometryDrawing(Brushes.LightGray, new Pen(Brushes.DimGray, 1), new RectangleGeometry(new Rect(2, 2, 12, 12))));
                    break;
            }
            return new DrawingImage(group);
        }
    }

    /// <summary>
    /// Shows a small HTML subset as a TextBlock: text, &lt;br/&gt; and &lt;span style="..."&gt; with
    /// font-weight: bold, color and text-decoration: underline.
    /// </summary>
    public class HtmlContentProvider : IContentProvider
    {
        private static readonly Regex Tags = new Regex("<br\\s*/?>|<span\\s+style=\"([^\"]*)\"\\s*>|</span>|<[^>]*>", RegexOptions.IgnoreCase);

        public HtmlContentProvider(string htmlSnippet) { HtmlSnippet = htmlSnippet; }

        public string HtmlSnippet { get; }

        /// <summary>
        /// Only br tags and span tags with a style take effect. Any other tag, such as b, i or u,
        /// is dropped and its text is shown plain, whereas Actipro's HtmlContentProvider renders
        /// such tags, for example b as bold.
        /// </summary>
        public object GetContent()
        {
            var block = new TextBlock { TextWrapping = TextWrapping.Wrap };
            var spans = new Stack<Span>();
            InlineCollection target = block.Inlines;
            string html = HtmlSnippet ?? string.Empty;
            int pos = 0;
            foreach (Match m in Tags.Matches(html))
            {
                if (m.Index > pos) target.Add(new Run(WebUtilityDecode(html.Substring(pos, m.Index - pos))));
                pos = m.Index + m.Length;
                string tag = m.Value.ToLowerInvariant();
                if (tag.StartsWith("<br")) target.Add(new LineBreak());
                else if (tag.StartsWith("<span"))
                {
                    var span = StyledSpan(m.Groups[1].Value);
                    target.Add(span);
                    spans.Push(span);
                    target = span.Inlines;
                }
                else if (tag == "</span>" && spans.Count > 0)
                {
                    spans.Pop();
                    target = spans.Count > 0 ? spans.Peek().Inlines : block.Inlines;
                }
            }
            if (pos < html.Length) target.Add(new Run(WebUtilityDecode(html.Substring(pos))));
            return block;
        }

        private static string WebUtilityDecode(string text) { return System.Net.WebUtility.HtmlDecode(text); }

        private static Span StyledSpan(string style)
        {
            var span = new Span();
            foreach (string part in style.Split(';'))
            {
                int colon = part.IndexOf(':');
                if (colon < 0) continue;
                string name = part.Substring(0, colon).Trim().ToLowerInvariant();
                string value = part.Substring(colon + 1).Trim();
                if (name == "font-weight" && value == "bold") span.FontWeight = FontWeights.Bold;
                else if (name == "text-decoration" && value == "underline") span.TextDecorations = TextDecorations.Underline;
                else if (name == "color")
                {
                    try { span.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value)); }
                    catch (FormatException) { }
                }
            }
            return span;
        }
    }

    public class CompletionItem : ICompletionItem
    {
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider, IContentProvider descriptionProvider,
            string autoCompletePreText, string autoCompletePostText, object tag)
        {
            Text = text;
            ImageSourceProvider = imageSourceProvider;
            DescriptionProvider = descriptionProvider;
            AutoCompletePreText = autoCompletePreText;
            AutoCompletePostText = autoCompletePostText;
            Tag = tag;
        }

        public string Text { get; }
        public IImageSourceProvider ImageSourceProvider { get; }
        public IContentProvider DescriptionProvider { get; }
        public string AutoCompletePreText { get; }
        public string AutoCompletePostText { get; }
        public object Tag { get; }

        public override string ToString() { return Text; }
    }

    /// <summary>A filter button of a session; an active filter hides the items its predicate rejects.</summary>
    public class CompletionFilter : ICompletionFilter
    {
        private readonly CompletionFilterPredicate _predicate;

        public CompletionFilter(string key, CompletionFilterPredicate predicate) { Key = key; _predicate = predicate; }

        public string Key { get; }
        public bool IsActive { get; set; }
        public CompletionFilterDisplayMode DisplayMode { get; set; }
        public string GroupName { get; set; }
        public object ToolTip { get; set; }
        public object Content { get; set; }

        public bool Filter(ICompletionSession session, ICompletionItem item) { return _predicate == null || _predicate(session, item); }
    }

    public abstract class CompletionProviderBase : ICompletionProvider
    {
        public abstract bool RequestSession(IEditorView view, bool canCommitWithoutPopup);
    }

    /// <summary>
    /// A completion list over a range of the editor's text. Open shows the (filtered) items in a popup
    /// under the caret and selects the first item matching the range's text; Enter, Tab or a double click
    /// commits: the range is replaced by the item's pre-text (or its text) plus post-text, with the caret
    /// between them. Escape or losing focus closes it.
    /// </summary>
    public class CompletionSession : ICompletionSession
    {
        private Popup _popup;
        private ListBox _list;
        private IEditorView _view;
        private TextRange _range;

        public bool CanCommitWithoutPopup { get; set; }
        /// <summary>
        /// No code here reads CanFilterUnmatchedItems, CanHighlightMatchedText, MatchOptions or
        /// AllowedCharacters. Matching is always a case-insensitive prefix test made once in Open,
        /// with no filtering or highlighting as the user types. In Actipro these settings drive
        /// filtering, highlighting and matching while typing continues.
        /// </summary>
        public bool CanFilterUnmatchedItems { get; set; }
        public bool CanHighlightMatchedText { get; set; }
        public CompletionMatchOptions MatchOptions { get; set; }
        public IList<char> AllowedCharacters { get; } = new List<char>();
        public IList<ICompletionFilter> Filters { get; } = new Collection<ICompletionFilter>();
        public IList<ICompletionItem> Items { get; } = new List<ICompletionItem>();
        public bool IsOpen { get { return _popup != null && _popup.IsOpen; } }

        public void SortItems()
        {
            var sorted = Items.OrderBy(i => i.Text, StringComparer.OrdinalIgnoreCase).ToList();
            Items.Clear();
            foreach (var item in sorted) Items.Add(item);
        }

        /// <summary>Items passing every active filter.</summary>
        public IEnumerable<ICompletionItem> VisibleItems
        {
            get { return Items.Where(item => Filters.Where(f => f.IsActive).All(f => f.Filter(this, item))); }
        }

        public void Open(IEditorView view, TextRange textRange)
        {
            _view = view;
            _range = textRange;
            var editor = view.SyntaxEditor;
            string typed = SafeSubstring(editor.Text, textRange.StartOffset, textRange.Length);
            var visible = VisibleItems.ToList();
            if (CanCommitWithoutPopup && typed.Length > 0)
            {
                var matches = visible.Where(i => i.Text.StartsWith(typed, StringComparison.OrdinalIgnoreCase)).ToList();
                if (matches.Count == 1) { Commit(matches[0]); return; }
            }
            _list = new ListBox { MaxHeight = 200, MinWidth = 180 };
            foreach (var item in visible) _list.Items.Add(CreateRow(item));
            _list.SelectedIndex = Math.Max(0, visible.FindIndex(i => i.Text.StartsWith(typed, StringComparison.OrdinalIgnoreCase)));
            _list.MouseDoubleClick += (s, e) => CommitSelection();
            _list.PreviewKeyDown += HandleKeyDown;
            _popup = new Popup
            {
                Child = _list,
                PlacementTarget = editor,
                Placement = PlacementMode.RelativePoint,
                PlacementRectangle = editor.GetRectFromCharacterIndex(Math.Min(editor.CaretIndex, editor.Text.Length)),
                StaysOpen = false,
                IsOpen = true
            };
            _popup.Closed += (s, e) => _popup = null;
            _list.Focus();
        }

        public void Close(bool cancelled)
        {
            if (_popup != null) _popup.IsOpen = false;
            if (_view != null) _view.SyntaxEditor.Focus();
        }

        public void Commit(ICompletionItem item)
        {
            string pre = item.AutoCompletePreText ?? item.Text;
            string post = item.AutoCompletePostText ?? string.Empty;
            _view.SyntaxEditor.ReplaceText(_range, pre + post, _range.StartOffset + pre.Length);
            Close(false);
        }

        private void CommitSelection()
        {
            var row = _list.SelectedItem as FrameworkElement;
            if (row != null) Commit((ICompletionItem)row.Tag);
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Tab) { CommitSelection(); e.Handled = true; }
            else if (e.Key == Key.Escape) { Close(true); e.Handled = true; }
        }

        private static FrameworkElement CreateRow(ICompletionItem item)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Tag = item };
            var image = item.ImageSourceProvider != null ? item.ImageSourceProvider.GetImageSource() : null;
            if (image != null) row.Children.Add(new Image { Source = image, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) });
            row.Children.Add(new TextBlock { Text = item.Text });
            if (item.DescriptionProvider != null) row.ToolTip = item.DescriptionProvider.GetContent();
            return row;
        }

        private static string SafeSubstring(string text, int start, int length)
        {
            if (start < 0 || start >= text.Length || length <= 0) return string.Empty;
            return text.Substring(start, Math.Min(length, text.Length - start));
        }
    }
}
