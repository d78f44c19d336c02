// Stand-in for Actipro SyntaxEditor for WPF: ActiproSoftware.Text.Tagging(.Implementation) - taggers that
// attach to a document through a language service and report tagged ranges.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text.Tagging
{
    public interface ITag
    {
    }

    public interface IClassificationTag : ITag
    {
        IClassificationType ClassificationType { get; }
    }

    public interface ISquiggleTag : IClassificationTag
    {
    }

    public struct TagSnapshotRange<T> where T : ITag
    {
        public TagSnapshotRange(TextSnapshotRange snapshotRange, T tag) { SnapshotRange = snapshotRange; Tag = tag; }
        public TextSnapshotRange SnapshotRange { get; }
        public T Tag { get; }
    }

    public class TagsChangedEventArgs : EventArgs
    {
        public TagsChangedEventArgs(TextSnapshotRange snapshotRange) { SnapshotRange = snapshotRange; }
        public TextSnapshotRange SnapshotRange { get; }
    }

    public interface ITagger<T> where T : ITag
    {
        IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter);
        event EventHandler<TagsChangedEventArgs> TagsChanged;
    }

    public interface ITagAggregator<T> where T : ITag
    {
        IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges);
    }

    /// <summary>A language service that creates a tagger for each document using the language.</summary>
    public interface ICodeDocumentTaggerProvider
    {
        void Attach(ICodeDocument document);
        void Detach(ICodeDocument document);
    }
}

namespace ActiproSoftware.Text.Tagging.Implementation
{
    public class SquiggleTag : ISquiggleTag
    {
        public SquiggleTag(IClassificationType classificationType) { ClassificationType = classificationType; }
        public IClassificationType ClassificationType { get; }
    }

    public abstract class TaggerBase<T> : ITagger<T> where T : ITag
    {
        /// <summary>
        /// The orderings argument is ignored here. In Actipro it places this tagger relative to
        /// other taggers.
        /// </summary>
        protected TaggerBase(string key, IEnumerable<KeyValuePair<string, string>> orderings, ICodeDocument document)
        {
            Key = key;
            Document = document;
        }

        public string Key { get; }
        public ICodeDocument Document { get; }

        public event EventHandler<TagsChangedEventArgs> TagsChanged;

        public abstract IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter);

        protected virtual void OnTagsChanged(TagsChangedEventArgs e)
        {
            var handler = TagsChanged;
            if (handler != null) handler(this, e);
        }
    }
}

namespace ActiproSoftware.Text.Implementation
{
    using ActiproSoftware.Text.Tagging;

    /// <summary>Creates the tagger (constructed with the document) and keeps it in the document's Properties under typeof(T).</summary>
    public class CodeDocumentTaggerProvider<T> : ICodeDocumentTaggerProvider where T : class
    {
        private readonly Type _taggerType;

        public CodeDocumentTaggerProvider(Type taggerType) { _taggerType = taggerType; }

        public void Attach(ICodeDocument document)
        {
            if (document.Properties.ContainsKey(typeof(T))) return;
            document.Properties[typeof(T)] = Activator.CreateInstance(_taggerType, document);
        }

        public void Detach(ICodeDocument document) { document.Properties.Remove(typeof(T)); }
    }
}
