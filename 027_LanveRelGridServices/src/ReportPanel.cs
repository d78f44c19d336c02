/*
 * Lays out a panel of report sections built from the panel's slicers. Each slicer change follows
 * the same steps. It updates the flat slicer list and the dimensionality structure, refreshes the
 * structure, rebuilds one section per available permutation (RefreshSections), and then positions
 * the sections (RefreshPanel). RefreshPanel only lays out sections that already exist, so the
 * rebuild must come first. Sections are stacked from the panel's location: downward in vertical
 * direction and rightward otherwise, each one starting where the previous one's total extent ends.
 * RestartLayout places the panel itself from its parent and its anchors, then lays out the
 * sections again.
 */
using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.GridServices
{
	public class ReportPanel: ReportLayoutElement 
	{
		/// <summary>
		/// Flat, ordered list of slicers. The insert methods place a new slicer relative to the
		/// index of an existing one.
		/// </summary>
		private SlicerContainer slicers = new SlicerContainer();
        /// <summary>
        /// Groups slicers by dimensionality. After Refresh, its AvailablePermutations decide how
        /// many sections RefreshSections creates, one per permutation.
        /// </summary>
        private SlicerDimensionalityCollection slicerStructure = 
            new SlicerDimensionalityCollection();

        /// <summary>
        /// Set by RefreshPanel to the first section each time the sections are laid out.
        /// </summary>
        private ReportSection currentSection;
        private ReportSection prevSection;
        private Report report;
        /// <summary>
        /// Stays -1 unless the panel is built with the constructor that takes a rank.
        /// </summary>
        private int rank = -1;
		protected ReportSectionsCollection sections;
        /// <summary>
        /// Starts at -1 and is only stored here. Nothing in this class reads it.
        /// </summary>
        private int maximumDimensionCount = -1;
        /// <summary>
        /// EmptyWidth and EmptyHeight are only stored. Width and Height in this class do not read
        /// them.
        /// </summary>
        private int emptyWidth = 0;
        private int emptyHeight = 0;
        private bool visible = true;

        internal SlicerDimensionalityCollection SlicerDimensionalityStructure 
        {
            get { return slicerStructure; }
        }

        internal SlicerContainer AvailableSlicers
        {
            get{ return slicers; }
        }

        /// <summary>
        /// Runs the body-only constructor first, so the sections, header and footer already exist
        /// when the rank is set.
        /// </summary>
        public ReportPanel(ReportBody body, int rank) : this(body) 
        {
            this.rank = rank;
        }

        /// <summary>
        /// The sections collection starts empty, so IsEmpty stays true until a slicer change
        /// produces at least one permutation.
        /// </summary>
        public ReportPanel(ReportBody body): base(body) 
        {
            this.parent = body;
            this.report = body.Report;
            this.sections = new ReportSectionsCollection(this);
            this.header = new ReportLayoutElement(this);
            this.footer = new ReportLayoutElement(this);
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }

        public ReportSectionsCollection Sections
        {
            get
            {
                return this.sections;
            }
        }

        public ReportSection CurrentSection 
        {
            get
            {
                return currentSection;
            }
            set
            {
                currentSection = value;
            }
        }
        
        public ReportSection PrevSection 
        {
            get
            {
                return prevSection;
            }
            set
            {
                prevSection = value;
            }
        }

        public Report Report
        {
            get
            {
                return report;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return sections.Count == 0;
            }
        }

        /// <summary>
        /// With sections present, returns the widest section's TotalWidth. For example, sections of
        /// 120, 80 and 150 give 150. With no sections, it returns the stored width. A width set
        /// through the setter therefore only shows while the panel has no sections.
        /// </summary>
        public override int Width
        {
            get
            {
                if (sections.Count == 0)
                    return width;  

                int maxWidth = 0;
                int tempWidth = 0;
                for (int i = 0; i < sections.Count; i++)
                {
                    tempWidth = sections[i].TotalWidth;
                    if (maxWidth < tempWidth)
                        maxWidth = tempWidth;
                }

                return maxWidth;
            }
            set
            {
                base.Width = value;
            }
        }
        
        /// <summary>
        /// Mirrors Width. It uses the largest section TotalHeight, or the stored height when there
        /// are no sections.
        /// </summary>
        public override int Height
        {
            get
            {
                if (sections.Count == 0)
                    return height;

                int maxHeight = 0;
                int tempHeight = 0;

                for (int i = 0; i < sections.Count; i++)
                {
                    tempHeight = sections[i].TotalHeight;
                    if (maxHeight < tempHeight)
                        maxHeight = tempHeight;
                }

                return maxHeight;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// In vertical direction the header and footer sit above and below, so they add no width.
        /// Otherwise they sit left and right, so a header of 10, sections at most 100 wide and a
        /// footer of 5 give 115.
        /// </summary>
        public override int TotalWidth
        {
            get
            {
                if (direction == LayoutDirection.vertical)
                {
                    return Width;
                }
                else
                {
                    return header.Width + Width + footer.Width;
                }
            }
        }

        /// <summary>
        /// The counterpart of TotalWidth. Header and footer heights are added only when the
        /// sections are stacked vertically.
        /// </summary>
        public override int TotalHeight
        {
            get
            {
                if (direction == LayoutDirection.vertical)
                {
                    return header.Height + Height + footer.Height;                    
                }
                else
                {
                    return Height;
                }
            }
        }

        public int EmptyWidth
        {
            get
            {
                return emptyWidth;
            }
            set
            {
                emptyWidth = value;
            }
        }

        public int EmptyHeight
        {
            get
            {
                return emptyHeight;
            }
            set
            {
                emptyHeight = value;
            }
        }

        public int Rank
        {
            get
            {
                return rank;
            }
        }

        public int MaximumDimensionCount
        {
            get
            {
                return maximumDimensionCount;
            }
            set
            {
                maximumDimensionCount = value;
            }
        }

        /// <summary>
        /// Sections are rebuilt from scratch after every slicer change. Any per-section state, such
        /// as CurrentRecordValue and record values, therefore starts over.
        /// </summary>
        internal void AddSlicer(ISlicer slicer) 
        {
            slicers.Add(slicer);
            slicerStructure.AddSlicer(slicer);
            slicerStructure.Refresh();

            RefreshSections();
            RefreshPanel();
        }

        /// <summary>
        /// Behaves exactly like ReplaceSlicer.
        /// </summary>
        public void ExpandSlicer(ISlicer newSlicer, ISlicer existingSlicer) 
        {
            ReplaceSlicer(newSlicer, existingSlicer);
        }

        public void ReplaceSlicer(ISlicer newSlicer, ISlicer existingSlicer) 
        {
            slicers.Replace(newSlicer, existingSlicer);
            slicerStructure.ReplaceSlicer(newSlicer, existingSlicer);
            slicerStructure.Refresh();

            RefreshSections();
            RefreshPanel();
        }

        public void InsertSlicerIntoNewSection(ISlicer newSlicer, ISlicer existingSlicer,
            SlicerInsertMode insertMode) 
        {
            // With list-style insertion and slicers [A,B,C] around existing slicer B: After
            // inserts at index 2, giving [A,B,N,C]. Before inserts at index 1, giving [A,N,B,C].
            if (insertMode == SlicerInsertMode.After)
                slicers.Insert(slicers.IndexOf(existingSlicer) + 1, newSlicer);
            else
                slicers.Insert(slicers.IndexOf(existingSlicer), newSlicer);

            // Passes the existing slicer itself to the structure. The other insert method passes
            // only its dimensionality.
            slicerStructure.InsertSlicerIntoExistingContainer(
                newSlicer, existingSlicer, insertMode);
            slicerStructure.Refresh();

            RefreshSections();
            RefreshPanel();
        }

        public void InsertSlicerIntoExistingSection(ISlicer newSlicer, ISlicer existingSlicer,
            SlicerInsertMode insertMode)
        {
            if (insertMode == SlicerInsertMode.After)
                slicers.Insert(slicers.IndexOf(existingSlicer) + 1, newSlicer);
            else
                slicers.Insert(slicers.IndexOf(existingSlicer), newSlicer);

            // Hands over existingSlicer.Dimensionality rather than the slicer, so the structure
            // places the new slicer by dimension.
            slicerStructure.InsertSlicerIntoNewContainer(
                newSlicer, existingSlicer.Dimensionality, insertMode);
            slicerStructure.Refresh();

            RefreshSections();
            RefreshPanel();
        }
        
        /// <summary>
        /// Does nothing when the slicer is not in the list, so no rebuild or relayout happens.
        /// </summary>
        internal void RemoveSlicer(ISlicer slicer) 
        {
            if (slicers.Contains(slicer)) 
            {
                slicers.Remove(slicer);
                slicerStructure.RemoveSlicer(slicer);
                slicerStructure.Refresh();
                
                RefreshSections();
                RefreshPanel();
            }
        }

        public bool ContainsDimensionality(IDimension dimension)
        {
            return sections.ContainsDimensionality(dimension);
        }

        /// <summary>
        /// Discards all current sections and creates one per permutation, named after the panel
        /// plus "section" and the index. For a panel named "p", the results are "psection0",
        /// "psection1" and so on. Each section copies the panel's direction so that nested layout
        /// follows the same axis.
        /// </summary>
        private void RefreshSections() 
        {
            sections.Clear();

            for (int i = 0 ; i < slicerStructure.AvailablePermutations.Count; i++) 
            {
                ReportSection section = new ReportSection(this.name + "section" + i,
                    this, slicerStructure.AvailablePermutations[i] as SlicerContainer);
                section.Name = this.name + "section" + i;
                section.Direction = this.direction;
                
                sections.Add(section);
            }
        }

        private void RefreshPanel() 
        {
            // With no sections, returns early and leaves currentSection unchanged.
            if (Sections.Count == 0)
                return;
            
            ReportSection nextSection = (ReportSection) sections[0];
            // This local hides the prevSection field, so RefreshPanel never changes the panel's
            // PrevSection. It only links each section to its predecessor.
            ReportSection prevSection = null;

            currentSection = nextSection;
            // The first section starts at the panel's own location. Its layout is restarted before
            // the loop so that its TotalHeight or TotalWidth is current when the next section is
            // placed from it.
            nextSection.Location.X = this.location.X;
            nextSection.Location.Y = this.location.Y;
            nextSection.CurrentRecordValue = null;
            nextSection.RestartLayout();

            if (this.direction == LayoutDirection.vertical)
            {
                // Each section keeps the previous X and starts below it. A first section at
                // (10,20) with TotalHeight 30 puts the second at (10,50). Each RestartLayout must
                // finish before the next iteration reads that section's size.
                for (int i = 1; i < sections.Count; i++)
                {
                    prevSection = (ReportSection)sections[i - 1];
                    nextSection = (ReportSection)sections[i];

                    nextSection.Location.X = prevSection.Location.X;
                    nextSection.Location.Y = prevSection.Location.Y + prevSection.TotalHeight;

                    nextSection.PrevSection = prevSection;
                    nextSection.CurrentRecordValue = null;

                    nextSection.RestartLayout();
                }
            }
            else
            {
                // Each section keeps the previous Y and starts to its right. A first section at
                // (10,20) with TotalWidth 40 puts the second at (50,20).
                for (int i = 1; i < sections.Count; i++)
                {
                    prevSection = (ReportSection)sections[i - 1];
                    nextSection = (ReportSection)sections[i];

                    nextSection.Location.X = prevSection.Location.X + prevSection.TotalWidth;
                    nextSection.Location.Y = prevSection.Location.Y;

                    nextSection.PrevSection = prevSection;
                    nextSection.CurrentRecordValue = null;

                    nextSection.RestartLayout();
                }
            }

        }

        /// <summary>
        /// The anchor offsets add the far edge of the anchor elements: the right edge of XAnchor
        /// and the bottom edge of YAnchor. With parent X 0, offset.X 5 and an X anchor at 10 that
        /// is 100 wide, the panel's X becomes 115. The parent must be a ReportLayoutElement for the
        /// location reads to work.
        /// </summary>
        public override void RestartLayout()
        {
            int offsetX = 0;
            int offsetY = 0;

            if (offset.XAnchor != null)
                offsetX = offset.XAnchor.Location.X + offset.XAnchor.TotalWidth;

            if (offset.YAnchor != null)
                offsetY = offset.YAnchor.Location.Y + offset.YAnchor.TotalHeight;

            this.location.X = 
                (this.parent as ReportLayoutElement).Location.X + offset.X + offsetX;

            // When stacking vertically below a Y anchor, and both this panel and the anchor have
            // sections, the panel moves up by one so that the two edges overlap by one unit. This
            // branch requires the Y anchor to be a ReportPanel, because the as-cast is
            // dereferenced.
            if (this.offset.YAnchor != null && this.Direction == LayoutDirection.vertical
                && this.IsEmpty == false && (this.offset.YAnchor as ReportPanel).IsEmpty == false)
            {
                offsetY = offsetY - 1;
                this.location.Y =
                    (this.parent as ReportLayoutElement).Location.Y + offset.Y + offsetY;
            }
            else
            {
                this.location.Y =
                    (this.parent as ReportLayoutElement).Location.Y + offset.Y + offsetY;
            }

            // Runs after the panel's own location is final, because section placement starts from
            // it.
            RefreshPanel();
        }
	}
}
