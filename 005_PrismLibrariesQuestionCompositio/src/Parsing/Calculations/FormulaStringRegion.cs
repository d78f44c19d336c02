using System;
using System.Collections.Generic;
using Prism.Runtime.Common.Lexing;
using Prism.Runtime.Base.ObjectModel;
using System.Data.SqlTypes;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// Represents a contiguous section of a FormulaString that corresponds to a discrete calculation step.
    /// </summary>    
    /// <remarks>FormulaStringRegions can contain FormulaString-like text that can be collapsed (or shortened) for
    /// storage and presentation purposes. For this reason, calculation Regions store that original, expanded form of
    /// their text along with the collapsed or shortened form of the text needed for calculation processing. Calculation
    /// Regions also maintain event and collapse-state information. The Text property returns a string that is comprised of either the
    /// expanded or collapsed form of the text depending on the current value of IsCollapsed. To retrieve the
    /// expanded or collapsed form of the text directly, use the ExpandedText and CollapsedText properties, and use the
    /// Collapse and Expand methods to modify the state directly.</remarks>		 
    public sealed class FormulaStringRegion
    {
        #region Member Variables

        private WeakEvent<FormulaStringRegion> OnCollapseEvent =
            new WeakEvent<FormulaStringRegion>("OnCollapse");

        private WeakEvent<FormulaStringRegion> OnExpandEvent =
            new WeakEvent<FormulaStringRegion>("OnExpand");

        private int regionStartOffset;
        private int regionExpandedStartOffset;
        private int regionExpandedEndOffset;
        private bool regionCollapsed;
        private bool regionIsCollapsible;
        private string regionExpandedText;
        private string regionCollapsedText;
        private TokenCollection regionTokens;

        #endregion

        #region Constructors

        internal FormulaStringRegion(
            string expandedText, string collapsedText, bool isCollapsible,
            int expanedStartOffset, int expandedEndOffset, TokenCollection regionTokens)
        {
            this.regionExpandedText = expandedText;

            // A blank or whitespace-only collapsed form is replaced by "...", so a collapsed
            // region always shows some text.
            if (collapsedText.Trim() == string.Empty)
                this.regionCollapsedText = "...";
            else
                this.regionCollapsedText = collapsedText;

            this.regionIsCollapsible = isCollapsible;
            this.regionExpandedStartOffset = expanedStartOffset;
            this.regionExpandedEndOffset = expandedEndOffset;
            // StartOffset stays -1 until SetStartOffset places the region; the expanded offsets
            // are known from construction.
            this.regionStartOffset = -1;
            this.regionTokens = regionTokens;
        }

        /// <summary>
        /// A region built this way is never collapsible and its collapsed and expanded text are the
        /// same.
        /// </summary>
        internal FormulaStringRegion(string text, int expanedStartOffset, int expandedEndOffset,
            TokenCollection regionTokens) : this(text, text, false, expanedStartOffset, expandedEndOffset, regionTokens)
        {
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Shifts only the display offset, used when an earlier region changes length; expanded
        /// offsets are untouched.
        /// </summary>
        internal void AdjustOffsetBy(int factor)
        {
            this.regionStartOffset += factor;
        }

        /// <summary>
        /// Moves both expanded bounds together so the region keeps its expanded length.
        /// </summary>
        internal void AdjustExpandedOffsetBy(int factor)
        {
            this.regionExpandedStartOffset += factor;
            this.regionExpandedEndOffset += factor;
        }

        internal void SetStartOffset(int startOffset)
        {
            this.regionStartOffset = startOffset;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the text edits that turn the displayed formula into its collapsed form: delete
        /// the expanded text at StartOffset, then insert the collapsed text there. Order matters,
        /// since the insert assumes the delete already happened. Calling it on a region that is
        /// already collapsed returns an empty list and raises no event.
        /// </summary>
        public FormulaStringModificationCollection Collapse()
        {
            if (!this.IsCollapsible)
                throw new InvalidOperationException("This FormulaStringRegion object cannot be collapsed.");

            FormulaStringModificationCollection modifications = new FormulaStringModificationCollection();

            if (this.IsCollapsed)
                return modifications;

            // The state flips before the event so handlers already see IsCollapsed as true.
            this.regionCollapsed = true;
            this.OnCollapseEvent.Raise(this, this);
            modifications.Add(new FormulaStringModification(this.StartOffset, this.ExpandedText.Length));
            modifications.Add(new FormulaStringModification(this.StartOffset, this.CollapsedText));

            return modifications;
        }

        /// <summary>
        /// Mirror of Collapse; it does not check IsCollapsible, because only a collapsed region has
        /// anything to undo.
        /// </summary>
        public FormulaStringModificationCollection Expand()
        {
            FormulaStringModificationCollection modifications = new FormulaStringModificationCollection();

            if (!this.IsCollapsed)
                return modifications;

            this.regionCollapsed = false;
            this.OnExpandEvent.Raise(this, this);
            modifications.Add(new FormulaStringModification(this.StartOffset, this.CollapsedText.Length));
            modifications.Add(new FormulaStringModification(this.StartOffset, this.ExpandedText));

            return modifications;
        }

        #endregion

        #region Events

        public event RegionEventHandler OnCollapse
        {
            add { OnCollapseEvent.Add(value); }
            remove { OnCollapseEvent.Remove(value); }
        }

        public event RegionEventHandler OnExpand
        {
            add { OnExpandEvent.Add(value); }
            remove { OnExpandEvent.Remove(value); }
        }

        #endregion

        #region Properties

        public string Text
        {
            get
            {
                if (this.IsCollapsed)
                    return this.CollapsedText;
                else
                    return this.ExpandedText;
            }
        }

        public string ExpandedText
        {
            get { return this.regionExpandedText; }
        }

        public string CollapsedText
        {
            get { return this.regionCollapsedText; }
        }

        public bool IsCollapsed
        {
            get { return this.regionCollapsed; }
        }

        public bool IsCollapsible
        {
            get { return this.regionIsCollapsible; }
        }

        public int StartOffset
        {
            get { return this.regionStartOffset; }
        }

        /// <summary>
        /// Inclusive end, so it depends on the current state; e.g. start 10 with "abc" gives 12. An
        /// empty Text gives StartOffset - 1.
        /// </summary>
        public int EndOffset
        {
            get { return this.StartOffset + this.Text.Length - 1; }
        }

        public int ExpandedStartOffset
        {
            get { return this.regionExpandedStartOffset; }
        }

        public int ExpandedEndOffset
        {
            get { return this.regionExpandedEndOffset; }
        }

        public TokenCollection Tokens
        {
            get { return this.regionTokens; }
        }

        #endregion
    }
}
