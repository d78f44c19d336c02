/*
 * Underlines compilation errors of an NQuery expression in an ActiproSoftware code document.
 * Revaluate clears the stored tags and compiles the current Query. It adds a compiler-error
 * squiggle tag for each error that has a source range, then raises TagsChanged over the whole
 * current snapshot so the editor asks for tags again. GetTags returns the stored list as it is,
 * and Clear empties the list and raises the same notification. Setting Query alone triggers
 * nothing, so a caller has to call Revaluate afterward.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Text.Utility;
using NQuery;
using System.Collections.Generic;
using NEvaluatable = NQuery.Evaluatable;
using NSourceRange = NQuery.SourceRange;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
    /// <summary>
    /// Represents a tagger that returns document squiggle tags.
    /// http://www.syntaxeditor.com/help/#!Help/ml-text-tagging-services-walkthroughs-creating-a-tagger.html
    /// http://www.syntaxeditor.com/help/#!Help/ml-walkthrough-create-a-document-error-underline-tagger.html
    /// </summary>
    public class SquiggleTagger : TaggerBase<ISquiggleTag>
    {
        private ITagAggregator<ISquiggleTag> _squiggleTagAggregator;
        /// <summary>
        /// Created lazily by Tags; holds the tags added since the last reset.
        /// </summary>
        private List<TagSnapshotRange<ISquiggleTag>> _tags;

        /// <summary>
        /// Initializes a new instance of the <see cref="SquiggleTagger"/> class.
        /// </summary>
        /// <param name="document">The <see cref="ICodeDocument"/> to use for the <see cref="TaggerBase{T}"/>.</param>
        public SquiggleTagger(ICodeDocument document)
            : this(document, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SquiggleTagger"/> class.
        /// </summary>
        /// <param name="document">The <see cref="ICodeDocument"/> to use for the <see cref="TaggerBase{T}"/>.</param>
        /// <param name="query">The <see cref="NEvaluatable"/> object to evaluate and underline</param>
        public SquiggleTagger(ICodeDocument document, Evaluatable query)
            : base("DocumentSquiggles", null, document)
        {
            // Only stores the query; no tags exist until Revaluate is called.
            Query = query;
        }

        /// <summary>
        /// Query to compile and show Squiggle when needed
        /// </summary>
        private Evaluatable _query;
        public Evaluatable Query
        {
            get
            {
                return _query;
            }
            set
            {
                // Assigning a new query neither recomputes nor invalidates the tags.
                _query = value;
            }
        }

        protected List<TagSnapshotRange<ISquiggleTag>> Tags
        {
            get
            {
                if (_tags == null)
                {
                    _tags = new List<TagSnapshotRange<ISquiggleTag>>();
                }
                return _tags;
            }
        } //Tags

        #region Methositional Methods
        private void Compile()
        {
            // A missing or empty query produces no tags.
            if (Query != null && !string.IsNullOrEmpty(Query.Text))
            {
                try
                {
                    // Only Expression<bool> and Expression<double> are compiled; a query of any
                    // other type is left alone and yields no squiggles.
                    if (Query is Expression<bool>)
                    {
                        (Query as Expression<bool>).EnsureCompiled();
                    }
                    else if (Query is Expression<double>)
                    {
                        (Query as Expression<double>).EnsureCompiled();
                    }
                }
                catch (CompilationException ex)
                {
                    // Errors become tags only when EnsureCompiled throws CompilationException; any
                    // other exception propagates to the caller.
                    foreach (var error in ex.CompilationErrors)
                    {
                        ActiproSoftware.Text.Implementation.TextChangeOptions options = new ActiproSoftware.Text.Implementation.TextChangeOptions();
                        // An error without a source range cannot be placed in the text and is
                        // skipped.
                        if (error.SourceRange != NSourceRange.None)
                        {
                            TextRange sourceRangeTextRange = GetTextRange(error.SourceRange);

                            var squiggleTag = new SquiggleTag(ClassificationTypes.CompilerError);
                            var snapshotRange = new TextSnapshotRange(Document.CurrentSnapshot, sourceRangeTextRange);
                            // The span starts at the mapped start offset, but its length comes
                            // from the columns alone, so an error on columns 4 to 6 underlines 3
                            // characters; the line values do not enter the length.
                            var tag = new TagSnapshotRange<ISquiggleTag>(
                                TextSnapshotRange.FromSpan(snapshotRange.Snapshot, snapshotRange.StartOffset, error.SourceRange.EndColumn - error.SourceRange.StartColumn + 1)
                                , squiggleTag
                                );
                            Add(tag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts NQuery line and column values into a text range of the current snapshot; if the
        /// conversion throws, TextRange.Deleted is returned instead.
        /// </summary>
        public TextRange GetTextRange(SourceRange sourceRange)
        {
            try
            {
                TextPosition startPosition = new TextPosition(sourceRange.StartLine, sourceRange.StartColumn);
                TextPosition endPosition = new TextPosition(sourceRange.EndLine, sourceRange.EndColumn);
                TextPositionRange positionRange = new TextPositionRange(startPosition, endPosition);
                return Document.CurrentSnapshot.PositionRangeToTextRange(positionRange);
            }
            catch
            {
                return TextRange.Deleted;
            }
        }

        /// <summary>
        /// Returns every stored tag whatever ranges are requested, so the editor receives all of
        /// them on each call.
        /// </summary>
        public override IEnumerable<TagSnapshotRange<ISquiggleTag>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter)
        {
            return Tags;
        }
        #endregion

        #region Tag Methods
        private void ResetTags()
        {
            Tags.Clear();
        }

        public void Clear()
        {
            ResetTags();
            // Raising TagsChanged after clearing makes the editor drop the squiggles it shows.
            InvalidateTags();
        }

        private void InvalidateTags()
        {
            // Covers the whole current snapshot, because tags may have been removed or added
            // anywhere in it.
            OnTagsChanged(new TagsChangedEventArgs(Document.CurrentSnapshot.SnapshotRange));
        }

        #endregion Tag Methods

        #region Public Methositional Methods
        public void Add(TagSnapshotRange<ISquiggleTag> tag)
        {
            // Only stores the tag; the editor sees it after the next change notification, such as
            // the one Revaluate raises once Compile finishes.
            Tags.Add(tag);
        }

        public void Revaluate()
        {
            // Order matters: old tags are cleared before compiling so errors do not pile up, and
            // the invalidation comes last so the editor reads the new set.
            ResetTags();
            Compile();
            InvalidateTags();
        }
        #endregion Public Methositional Methods
    }
}
