// Stand-in for Actipro SyntaxEditor for WPF: the ActiproSoftware.Text document model (ranges, positions,
// snapshots, readers, tokens) as 004's expression editor uses it.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text.Lexing;

namespace ActiproSoftware.Text
{
    public struct TextRange
    {
        public TextRange(int startOffset, int endOffset) { StartOffset = startOffset; EndOffset = endOffset; }
        public int StartOffset { get; }
        public int EndOffset { get; }
        public int Length { get { return EndOffset - StartOffset; } }
        public static readonly TextRange Deleted = new TextRange(-1, -1);
        public static TextRange FromSpan(int startOffset, int length) { return new TextRange(startOffset, startOffset + length); }
    }

    public struct TextPosition
    {
        public TextPosition(int line, int character) { Line = line; Character = character; }
        public int Line { get; }
        public int Character { get; }
    }

    public struct TextPositionRange
    {
        public TextPositionRange(TextPosition startPosition, TextPosition endPosition) { StartPosition = startPosition; EndPosition = endPosition; }
        public TextPosition StartPosition { get; }
        public TextPosition EndPosition { get; }
    }

    public interface ITextSnapshot
    {
        string Text { get; }
        ICodeDocument Document { get; }
        TextSnapshotRange SnapshotRange { get; }
        ITextSnapshotReader GetReader(int offset);
        int PositionToOffset(TextPosition position);
        TextPosition OffsetToPosition(int offset);
        TextRange PositionRangeToTextRange(TextPositionRange positionRange);
    }

    public struct TextSnapshotRange
    {
        public TextSnapshotRange(ITextSnapshot snapshot, TextRange textRange) { Snapshot = snapshot; TextRange = textRange; }
        public ITextSnapshot Snapshot { get; }
        public TextRange TextRange { get; }
        public int StartOffset { get { return TextRange.StartOffset; } }
        public int EndOffset { get { return TextRange.EndOffset; } }
        public static TextSnapshotRange FromSpan(ITextSnapshot snapshot, int startOffset, int length) { return new TextSnapshotRange(snapshot, TextRange.FromSpan(startOffset, length)); }
    }


    /// <summary>Walks the tokens of a snapshot from an offset.</summary>
    public interface ITextSnapshotReader
    {
        IToken PeekToken();
        string PeekText(int length);
        bool GoToNextToken();
        bool GoToPreviousToken();
    }

    public interface ISyntaxLanguage
    {
        string Key { get; }
        void RegisterService<T>(T service) where T : class;
        T GetService<T>() where T : class;
        IEnumerable<object> Services { get; }
        IList<IToken> Tokenize(string text);
    }

    public interface ICodeDocument
    {
        ITextSnapshot CurrentSnapshot { get; }
        ISyntaxLanguage Language { get; set; }
        IDictionary<object, object> Properties { get; }
        string Text { get; }
    }

    public interface IClassificationType
    {
        string Key { get; }
    }

    public static class ClassificationTypes
    {
        private class ClassificationType : IClassificationType
        {
            public ClassificationType(string key) { Key = key; }
            public string Key { get; }
        }
        /// <summary>
        /// Only CompilerError is defined in this stub; the real ClassificationTypes also provides
        /// the other standard classification types, such as Keyword and Comment.
        /// </summary>
        public static readonly IClassificationType CompilerError = new ClassificationType("CompilerError");
    }
}

namespace ActiproSoftware.Text.Utility
{
    /// <summary>
    /// This stub is a plain list: ranges stay in the order they are added, and overlapping or
    /// adjacent ranges are not merged. The real collection keeps its ranges sorted and merged.
    /// </summary>
    public class NormalizedTextSnapshotRangeCollection : List<TextSnapshotRange>
    {
    }
}

namespace ActiproSoftware.Text.Lexing
{
    public interface IToken
    {
        string Key { get; }
        int StartOffset { get; }
        int EndOffset { get; }
        int Length { get; }
        TextRange TextRange { get; }
    }
}
