/*
 * Lays out a section's slicers as member ranges in the report matrix, record by record, along a
 * vertical or horizontal axis. RefreshSection builds the key list from every slicer level and
 * sizes the per-slicer arrays, and RestartLayout reallocates those arrays. PopulateRecord writes
 * the header rows the first time it runs. For each member in a record it then opens a new range,
 * closes the range already open for that slicer into a merged cell, or points the cell back to
 * that open range. Closing can call InsertEmptyRowsCols, which inserts footer space and re-anchors
 * the open ranges. All of these steps share the marker, the section's height or width, and the
 * arrays indexed by slicer position.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.IntelliAppServices;
using LanveRel.GridServices.Matrix;
using LanveRel.GridServices.Appearance;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.GridServices
{
	public class ReportSection : ReportSectionBase
	{
		#region Members
		
		/// <summary>
		/// Exposed through KeyTable and cleared by Dispose. RefreshSection fills it with one
		/// null-valued entry per slicer level and then replaces it with a fresh empty table.
		/// </summary>
		private Hashtable keyTable;
		/// <summary>
		/// One key per slicer level, made by joining the slicer's UniqueID and the level's
		/// UniqueName, ordered by slicer and then by level. ExtractSubRecord and
		/// ContainsCalculation look records up with these keys in this order.
		/// </summary>
		private string[] keyList;
		/// <summary>
		/// The order here matters: index i matches index i in currentRangeInSlicer,
		/// currentRangeInSlicerPosition, populateFromSplit and newMemberRangeInRecord.
		/// </summary>
		private SlicerContainer slicers;

		protected ReportRowCollection headerRows = new ReportRowCollection();
        protected ReportRowCollection footerRows = new ReportRowCollection();

		protected Hashtable dimensionBuckets;
		/// <summary>
		/// Indexed by the running slicer counter j1 in PopulateRecord; holds the unique name of the
		/// last member placed for that slot.
		/// </summary>
		private string[] currentMemberList;
		/// <summary>
		/// Matrix position where that member was placed; RefreshSection sets each slot to (-1,-1).
		/// </summary>
		private Point[] currentMemberListPosition;
		private Hashtable currentMemberRanges;

	    /// <summary>
	    /// Only stored and exposed in this class.
	    /// </summary>
	    private bool newBodyOnUniqueRecord;

		protected ReportSection currentSection;
		protected ReportSection prevSection;
		protected ReportSection nextSection;
		protected ReportPanel panel;
		protected Hashtable memberRangeInstances;
		protected Hashtable memberRangePositions;
		/// <summary>
		/// For each slicer, the member range that is still open, meaning its merged extent is not
		/// yet fixed. It is null until the first member for that slicer is placed after a refresh
		/// or restart.
		/// </summary>
		protected MemberRange[] currentRangeInSlicer;
		/// <summary>
		/// Anchor cell of each open range. When the range is closed, its rectangle runs from here
		/// up to, but not including, the marker along the layout axis.
		/// </summary>
		protected Point[] currentRangeInSlicerPosition;
		protected Point currentMemberRangePosition = new Point(0,0);
        /// <summary>
        /// True when a slicer's open range was just anchored without being closed. The split
        /// methods read it to decide whether the old anchor cell must be removed before
        /// re-anchoring.
        /// </summary>
        protected bool[] populateFromSplit;
		protected MemberRange[] currentRangesInSection;
		/// <summary>
		/// Per-slicer flag, true when the current record needs a new range for that slicer instead
		/// of extending the open one.
		/// </summary>
		protected bool[] newMemberRangeInRecord;

		#endregion

		#region Constructors

		/// <summary>
		/// This constructor does not call RefreshSection, so the key list and per-slicer arrays
		/// stay unset until a slicer is added or the section is refreshed.
		/// </summary>
		public ReportSection(ReportPanel panel) : base(panel)
		{
			this.panel = panel;
			this.report = panel.Report;
			this.slicers = new SlicerContainer(panel.Report);
		}

		/// <summary>
		/// The section gets its own container holding the same slicer objects, so later AddSlicer
		/// or RemoveSlicer calls leave the caller's container unchanged. RefreshSection then builds
		/// the keys and arrays for them.
		/// </summary>
		public ReportSection(string name, ReportPanel panel, SlicerContainer container) : base(panel)
		{
			this.name = name;
			this.panel = panel;
			this.report = panel.Report;
			this.slicers = new SlicerContainer(panel.Report);
			for(int i = 0; i < container.Count; i++)
			{
				slicers.Add(container[i]);
			}
			this.RefreshSection();
		}

		#endregion

		#region Public Properties

		public ReportRowCollection HeaderRows
		{
			get { return this.headerRows; }
		}

	    public ReportRowCollection FooterRows
	    {
            get { return this.footerRows; }
	    }


		public override int Width
		{
			get
			{
				// In a vertical layout each slicer takes columns. A slicer whose dimension has a
				// single field adds 1. The first multi-field dimension switches the result to
				// CountAllLevels, and so does an unknown dimension, which returns at once. For
				// example, three single-field slicers give 3. With no dimension ranges in the
				// matrix the result is CountAllLevels, and with no slicers it is 0.
				if(this.direction == LayoutDirection.vertical)
				{
					int totalChildren = 0;
					for(int i = 0; i < this.slicers.Count; i++)
					{
						if(this.report.Matrix.DimensionRanges.Count > 0)
						{
							DimensionRange d = this.report.Matrix.DimensionRanges[this.slicers[i].Dimensionality.UniqueName] as DimensionRange;
							if(d == null)
							{
								return this.slicers.CountAllLevels();
							}
							else if(!d.MultipleFieldsPerDimension)
							{
								totalChildren++;
							}
							else
							{
								totalChildren = this.slicers.CountAllLevels();
								break;
							}
						}
						else
						{
							totalChildren = this.slicers.CountAllLevels();
						}
					}
					return totalChildren;
				}
				else
				{
					return this.width;
				}
			}
			set
			{
				base.Width = value;
			}
		}

		public override int Height
		{
			get
			{
				if(this.direction == LayoutDirection.vertical)
				{
					return this.height;
				}
				else
				{
					// Along the horizontal axis the first single-field dimension fixes the count
					// at slicers.Count, while a multi-field dimension fixes it at CountAllLevels.
					// An unknown dimension sets CountAllLevels but keeps looping, so a later
					// slicer can still change the count.
					int totalChildren = 0;
					for(int i = 0; i < this.slicers.Count; i++)
					{
						if(this.report.Matrix.DimensionRanges.Count > 0)
						{
							DimensionRange d = this.report.Matrix.DimensionRanges[this.slicers[i].Dimensionality.UniqueName] as DimensionRange;
							if(d == null)
							{
								totalChildren = this.slicers.CountAllLevels();
							}
							else if(!d.MultipleFieldsPerDimension)
							{
								totalChildren = this.slicers.Count;
								break;
							}
							else
							{
								totalChildren = this.slicers.CountAllLevels();
								break;
							}
						}
						else
						{
							totalChildren = this.slicers.Count;
						}
					}
					// A horizontal layout adds one extra row. For example, two single-field
					// slicers give 2 + 1 = 3.
					if(this.Direction == LayoutDirection.horizontal)
					{
						totalChildren++;
					}
					return totalChildren;
				}
			}
			set
			{
				base.Height = value;
			}
		}

		public override int TotalWidth
		{
			get
			{
				// Header and footer extents are added only along the layout axis: widths for
				// horizontal, heights for vertical.
				if(this.direction == LayoutDirection.vertical)
				{
					return this.Width;
				}
				else
				{
					return this.header.Width + this.Width + this.footer.Width;
				}
			}
		}

		public override int TotalHeight
		{
			get
			{
				if(this.direction == LayoutDirection.vertical)
				{
					return this.header.Height + this.Height + this.footer.Height;
				}
				else
				{
					return this.Height;
				}
			}
		}

		public ReportPanel Panel
		{
			get
			{
				return this.panel;
			}
		}

		public SlicerContainer Slicers
		{
			get { return this.slicers; }
		}

		public Hashtable KeyTable
		{
			get { return this.keyTable; }
		}

		public string[] KeyList
		{
			get { return this.keyList; }
		}

	    public bool NewBodyOnUniqueRecord
	    {
	        get { return this.newBodyOnUniqueRecord; }
            set { this.newBodyOnUniqueRecord = value; }
	    }

		#endregion

		#region Internal Properties

		internal ReportSection PrevSection
		{
			get
			{
				return this.prevSection;
			}
			set
			{
				this.prevSection = value;
			}
		}

		internal ReportSection NextSection
		{
			get
			{
				return this.nextSection;
			}
			set
			{
				this.nextSection = value;
			}
		}

		internal Hashtable MemberRangeInstances
		{
			get
			{
				return this.memberRangeInstances;
			}
		}

		internal Hashtable MemberRangePositions
		{
			get
			{
				return this.memberRangePositions;
			}
		}

		internal MemberRange[] CurrentRangeInSlicer
		{
			get
			{
				return this.currentRangeInSlicer;
			}
		}

		internal Point[] CurrentRangeInSlicerPosition
		{
			get
			{
				return this.currentRangeInSlicerPosition;
			}
		}

		/// <summary>
		/// Settable, so a caller can replace the array; it must keep at least one slot per slicer
		/// for PopulateRecord and GenerateNewMemberRangesInRecord.
		/// </summary>
		internal bool[] NewMemberRangesInRecord
		{
			get { return this.newMemberRangeInRecord; }
			set { this.newMemberRangeInRecord = value; }
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Decides, slicer by slicer, whether the incoming names need new ranges. Once one index
		/// asks for a new range, every later index is forced true as well. For example, with open
		/// ranges A,X an incoming A,Y gives [false,true], and B,X gives [true,true]. The array is
		/// read in parallel with the slicer order and must not be longer than
		/// newMemberRangeInRecord.
		/// </summary>
		internal void GenerateNewMemberRangesInRecord(string[] mRangeUniqueNamesArray)
		{
			int i;
			Style s;
			IRangeFormat rf;
			bool requestedNewMemberRange = false;

			for (i = 0; i < mRangeUniqueNamesArray.Length; i++)
			{
				this.newMemberRangeInRecord[i] = false;

                if (requestedNewMemberRange)
                {
					this.newMemberRangeInRecord[i] = true;
                    continue;
                }
                
                // No open range yet for this slicer, so it must start one.
                if (this.currentRangeInSlicer[i] == null)
                {
					this.newMemberRangeInRecord[i] = true;
                    continue;
                }
                
				MemberRange mr = this.currentRangeInSlicer[i];
                
				s = this.report.Appearance.DefaultVerticalMemberRangeFormat.Style;
				// Takes the first format that the appearance returns for this range's dimension
				// under the cached grouping modification.
				rf = (IRangeFormat)this.report.Appearance.GetFormatForRange(mr.SlicerRange.DimensionRange, RangeFormatModificationCache.GetInstance().Grouping)[0];
				s = rf.Style;

				// An ungrouped style never merges repeated members, so this and every later slicer
				// start new ranges.
				if (s != null && !s.Grouped)
				{
					this.newMemberRangeInRecord[i] = true;
					requestedNewMemberRange = true;
					continue;
				}

				// A new range is needed only when the open member's unique name differs from the
				// incoming one.
				this.newMemberRangeInRecord[i] = !((IMetadataElement)this.currentRangeInSlicer[i].Member).UniqueName.Equals(mRangeUniqueNamesArray[i]);
				requestedNewMemberRange = this.newMemberRangeInRecord[i];
			}
		}

		/// <summary>
		/// Places one record's member ranges starting at the section's marker. Header rows come
		/// first, on the first call only. Each member then opens, closes or extends its slicer's
		/// range, and the section's key string is mapped to the row or column it landed on. The
		/// section grows by one row or column when at least one member was placed.
		/// </summary>
		internal void PopulateRecord(MemberRange[] memberRangesToPopulate, int rowsIndex, int colsIndex, string subRecordUniqueNames, PanelRange vPanelRange, PanelRange hPanelRange)
		{
			StringBuilder mStrBuilder = new StringBuilder();
			bool grow = false;

			//Add headers
			if(this.direction == LayoutDirection.vertical)
			{
				// Vertical records stack downward, so the marker starts on the first free row
				// below what this section has laid out.
				this.marker.X = this.location.X;
				this.marker.Y = this.location.Y + this.height;
				// Headers are written only while the section is still empty, so later records
				// never rewrite them.
				if(this.height == 0 && this.headerRows.Count > 0)
				{
					for(int i = 0; i < this.headerRows.Count; i++)
					{
						ReportRow headerRow = this.headerRows[i];
						if(headerRow.Visible)
						{
							for(int j = 0; j < headerRow.Count; j++)
							{
								FieldRange fr = headerRow[j];
								if(fr.Visible)
								{
									// The header anchor row is one below the horizontal panel's
									// location when there is one, otherwise the vertical panel's
									// top row.
									int y = 0;
									if(hPanelRange != null)
									{
										y = hPanelRange.Panel.Location.Y+1;
									}
									else
									{
										y = vPanelRange.Panel.Location.Y;
									}
									this.Report.Matrix[y,this.marker.X+fr.Position] = fr;
									Point p = new Point(this.marker.X+fr.Position,y);
									this.report.OnNewRange(fr,fr,p);
									// The header cell is one column wide and runs from its anchor
									// row down to the marker row. For example, y=0 and marker.Y=2
									// give a 1x3 merged cell covering rows 0 to 2.
									Rectangle rect = new Rectangle(p.X,p.Y,1,this.marker.Y-p.Y+1);
									fr.Cells.Add(y,new MergedCell(this.direction,rect));

									for(int b = rect.Top; b < rect.Top+rect.Height; b++)
									{
										// Grows the row headers 50 past the needed index. For
										// example, b=120 with 100 rows calls ReDimRows(170).
										if(b >= this.report.Matrix.RowHeaders.Count)
										{
											this.Report.Matrix.ReDimRows(b+50);
										}
										this.report.Matrix.RowHeaders[b].HasFields = true;
										for(int a = rect.Left; a < rect.Left+rect.Width; a++)
										{
											//We don't want to wind up pointing to ourselves (base case)
											if(!((b == rect.Top) && (a == rect.Left)))
											{
												// Every other cell of the merged rectangle points
												// back to the anchor, which holds the range itself.
												this.report.Matrix.InsertRangePointer(b,a,p.Y,p.X);
											}
										}
									}
								}
							}
							this.marker.Y++;
							this.height++;
						}
					}
				}
			}
			else if(this.Direction == LayoutDirection.horizontal)
			{
				// Horizontal records advance to the right, so the marker starts at the first free
				// column. Header rows are still stacked downward and counted in height.
				this.marker.X = this.location.X + this.width;
				this.marker.Y = this.location.Y;
				if(this.width == 0 && this.headerRows.Count > 0)
				{
					for(int i = 0; i < this.headerRows.Count; i++)
					{
						ReportRow headerRow = this.headerRows[i];
						if(headerRow.Visible)
						{
							for(int j = 0; j < headerRow.Count; j++)
							{
								FieldRange fr = headerRow[j];
								if(fr.Visible)
								{
									this.Report.Matrix[this.marker.Y,this.marker.X+fr.Position] = fr;
									fr.Cells.Add(this.marker.X,new SingleSizedCell(this.direction,marker.X,marker.Y));
									this.report.OnNewRange(fr,fr,new Point(this.marker.X+fr.Position,this.marker.Y));
									this.report.Matrix.RowHeaders[this.marker.Y].HasFields = true;
								}
							}
							this.marker.Y++;
							this.height++;
						}
					}
				}
			}

			this.currentRangesInSection = new MemberRange[this.slicers.Count];
			int start = 0;
			int stop = 0;
			// Picks the slice of memberRangesToPopulate that belongs to this section. For example,
			// vertically with rowsIndex 0 and colsIndex 2, entries 0 and 1 are used, and colsIndex
			// -1 means up to the end. Horizontally, rowsIndex -1 starts at 0 and any other value
			// starts at colsIndex. The slice must not be longer than the slicer count, because j1
			// indexes the per-slicer arrays.
			if(this.direction == LayoutDirection.vertical)
			{
				start = rowsIndex;
				stop = (colsIndex == -1) ? memberRangesToPopulate.Length : colsIndex;
			}
			else if(this.direction == LayoutDirection.horizontal)
			{
				start = (rowsIndex == -1) ? 0 : colsIndex;
				stop = memberRangesToPopulate.Length;
			}
			//Add Member Ranges
			int j1 = -1;
			bool requestedNewMemberRange = false;
			for(int i = start; i < stop; i++)
			{
				j1++;
				MemberRange mRange = memberRangesToPopulate[i];
				//Initialize member ranges in record to be false, so that we
				//do not duplicate members
				this.newMemberRangeInRecord[j1] = false;

                //Short circuit, repopulate member range next time...
                if (requestedNewMemberRange)
                {
					this.newMemberRangeInRecord[j1] = true;
                }
                else if (this.currentRangeInSlicer[j1] == null)
                {
					this.newMemberRangeInRecord[j1] = true;
                }
                else
                {
					Style s = this.report.Appearance.DefaultVerticalMemberRangeFormat.Style;

					if (s != null && !s.Grouped)
					{
						this.newMemberRangeInRecord[j1] = true;
						requestedNewMemberRange = true;
					}
					else
					{
						this.newMemberRangeInRecord[j1] = mRange == null || !((IMetadataElement)this.currentRangeInSlicer[j1].Member).UniqueName.Equals(((IMetadataElement)mRange.Member).UniqueName);
						requestedNewMemberRange = this.newMemberRangeInRecord[j1];
					}
                }
				
				// Null entries are flagged but not placed.
				if(mRange != null)
				{
					//Something to add to an empty row:
					grow = true;
					mStrBuilder.Append(((IMetadataElement)mRange.Member).UniqueName);
					IDimension dim = mRange.SlicerRange.DimensionRange.Dimensionality;
					ISlicer s2 = this.slicers.SlicerFromDimension(dim);
					SlicerRange parentSlicer = mRange.SlicerRange;
                    //Header handling - this is inefficient, could potentially store the header in the MemberRange...
					ReportRow dimHeaderRow = this.headerRows["DIMENSION_ROW"];
                    FieldRange dimHeader = dimHeaderRow[dim.UniqueName];
					
					FieldRange header = mRange.LevelRange.FieldRange;

					// For a multi-field dimension the range spans from its level's field to the
					// slicer's end. For example, dimension field at 2, slicer width 3 and level
					// field at 3 give width 2 + 3 - 3 = 2. Horizontally the height is the
					// dimension header's visible child count.
					if(mRange.SlicerRange.DimensionRange.MultipleFieldsPerDimension)
					{
						if(this.direction == LayoutDirection.vertical)
						{
							mRange.Width = dimHeader.Position + parentSlicer.Width - header.Position;
						}
						else
						{
							mRange.Height = dimHeader.CountVisibleChildren(false);
						}
						if(this.direction == LayoutDirection.vertical)
						{
							marker.X = dimHeader.Position;
						}
						else
						{
							marker.Y = dimHeader.Position+1;
						}
					}
					else
					{
						// A single-field dimension always takes one cell across.
						if(this.direction == LayoutDirection.vertical)
						{
							mRange.Width = 1;
						}
						else
						{
							mRange.Height = 1;
						}
						if(this.direction == LayoutDirection.vertical)
						{
							marker.X = dimHeader.Position;
						}
						else
						{
							marker.Y = dimHeader.Position+1;
						}
					}

					// (-1,-1) marks a slicer range that has not been placed yet, so its first
					// member fixes the start.
					if(mRange.SlicerRange.StartingPoint.X == -1 && mRange.SlicerRange.StartingPoint.Y == -1)
					{
						mRange.SlicerRange.StartingPoint = new Point(marker.X,marker.Y);
					}

					// Afterwards the start only moves back along the cross axis, so the slicer
					// range covers its leftmost or topmost member.
					if(this.direction == LayoutDirection.vertical)
					{
						if(marker.X < mRange.SlicerRange.StartingPoint.X)
						{
							mRange.SlicerRange.StartingPoint = new Point(marker.X,mRange.SlicerRange.StartingPoint.Y);
						}
					}
					else
					{
						if(marker.Y < mRange.SlicerRange.StartingPoint.Y)
						{
							mRange.SlicerRange.StartingPoint = new Point(mRange.SlicerRange.StartingPoint.X,marker.Y);
						}
					}

					// Indexed by the slicer that owns this dimension, which need not match j1.
					int sRangeIndex = slicers.IndexOf(s2);
					// First member for this slicer since the arrays were reset: the range opens at
					// the marker and there is nothing to close.
					if(currentRangeInSlicer[sRangeIndex] == null)
					{
						mRange.StartingPoint = new Point(marker.X,marker.Y);
						currentRangeInSlicer[sRangeIndex] = mRange;
						currentRangeInSlicerPosition[sRangeIndex] = new Point(marker.X,marker.Y);
						this.populateFromSplit[sRangeIndex] = true;
						this.Report.Matrix[marker.Y,marker.X] = mRange;
						this.newMemberRangeInRecord[sRangeIndex] = false;
					}
					else if(this.newMemberRangeInRecord[sRangeIndex] || this.Report is TableGrid)
					{
						Rectangle old = new Rectangle(new Point(-1,-1),new Size(-1,-1));
						SlicerRange parentSlicerRange = currentRangeInSlicer[sRangeIndex].SlicerRange;
						MemberRange cMemberRange = currentRangeInSlicer[sRangeIndex];
						if(this.direction == LayoutDirection.vertical)
						{
							// The closed rectangle runs from the open anchor down to the row above
							// the marker, at the open range's width. For example, anchor (2,5),
							// marker.Y=8 and width 1 give rows 5 to 7.
							old = new Rectangle(new Point(this.currentRangeInSlicerPosition[sRangeIndex].X,this.currentRangeInSlicerPosition[sRangeIndex].Y),new Size(cMemberRange.Width,marker.Y-this.currentRangeInSlicerPosition[sRangeIndex].Y));

							for(int y = old.Top; y < old.Top+old.Height; y++)
							{
								for(int x = old.Left; x < old.Left+old.Width; x++)
								{
									//We don't want to wind up pointing to ourselves (base case)
									if(!((y == old.Top) && (x == old.Left)))
									{
										this.report.Matrix.InsertRangePointer(y,x,this.currentRangeInSlicerPosition[sRangeIndex].Y,this.currentRangeInSlicerPosition[sRangeIndex].X);
									}
								}
							}

							// The cell is keyed by its top row and replaces any existing cell
							// there. It is merged unless it is 1x1.
							if(!cMemberRange.Cells.ContainsKey(old.Y))
							{
								if(old.Width != 1 || old.Height != 1) cMemberRange.Cells.Add(old.Y,new MergedCell(LayoutDirection.horizontal ,old));
								else cMemberRange.Cells.Add(old.Y,new SingleSizedCell(LayoutDirection.horizontal,old.X,old.Y));
							}
							else
							{
								if(old.Width != 1 || old.Height != 1) cMemberRange.Cells[old.Y] = new MergedCell(LayoutDirection.horizontal,old);
								else cMemberRange.Cells[old.Y] = new SingleSizedCell(LayoutDirection.horizontal,old.X,old.Y);
							}

							this.populateFromSplit[sRangeIndex] = false;
							// The closed range was the first of its slicer block, so the parent
							// slicer range's cell is closed too.
							if(cMemberRange.NewSlicer)
							{
								int width = 0;
								// Under a CustomSlicerRange the width runs to that range's right
								// edge. For example, custom start X=1 and width 5 with slicer
								// start X=3 give 1 + 5 - 3 = 3.
								if(parentSlicerRange.ParentSlicerRange is CustomSlicerRange)
								{
									Point p = parentSlicerRange.ParentSlicerRange.StartingPoint;
									width = p.X + parentSlicerRange.ParentSlicerRange.Width - parentSlicerRange.StartingPoint.X;
								}
								else
								{
									width = parentSlicerRange.Width;
								}
								// The height reaches the bottom of the member's own cell when
								// there is one, otherwise the member's start row inclusive.
								if(cMemberRange.Cells.ContainsKey(cMemberRange.StartingPoint.Y))
								{
									old = new Rectangle(new Point(parentSlicerRange.StartingPoint.X,parentSlicerRange.StartingPoint.Y),new Size(width,cMemberRange.Cells[cMemberRange.StartingPoint.Y].GetRectangle().Y + cMemberRange.Cells[cMemberRange.StartingPoint.Y].GetRectangle().Height - parentSlicerRange.StartingPoint.Y));
								}
								else
								{
									old = new Rectangle(new Point(parentSlicerRange.StartingPoint.X,parentSlicerRange.StartingPoint.Y),new Size(width,cMemberRange.StartingPoint.Y - parentSlicerRange.StartingPoint.Y+1));
								}
								parentSlicerRange.Cells.Remove(parentSlicerRange.StartingPoint.Y);
								parentSlicerRange.Cells.Add(parentSlicerRange.StartingPoint.Y,new MergedCell(cMemberRange.Direction,old));
								parentSlicer.StartingPoint = new Point(marker.X,marker.Y);
								// The flag cleared is the incoming range's, not the closed one's.
								mRange.NewSlicer = false;
							}
						}
						else
						{
							// Horizontal counterpart: the rectangle runs from the anchor column to
							// the column before the marker, at the open range's height. For
							// example, anchor (4,1), marker.X=7 and height 2 give columns 4 to 6.
							old = new Rectangle(new Point(this.currentRangeInSlicerPosition[sRangeIndex].X,this.currentRangeInSlicerPosition[sRangeIndex].Y),new Size(marker.X - this.currentRangeInSlicerPosition[sRangeIndex].X,this.currentRangeInSlicer[sRangeIndex].Height));
							
							for(int y = old.Top; y < old.Top+old.Height; y++)
							{
								for(int x = old.Left; x < old.Left+old.Width; x++)
								{
									//We don't want to wind up pointing to ourselves (base case)
									if(!((y == old.Top) && (x == old.Left)))
									{
										this.report.Matrix.InsertRangePointer(y,x,this.currentRangeInSlicerPosition[sRangeIndex].Y,this.currentRangeInSlicerPosition[sRangeIndex].X);
									}
								}
							}

							// Keyed by the left column. Unlike the vertical case, an existing cell
							// at that key is kept.
							if(!cMemberRange.Cells.ContainsKey(old.X))
							{
								if(old.Width != 1 || old.Height != 1)
								{
									IFormattedCell mergedCell = new MergedCell(this.direction,old);
									// The text is shown on the row just below the level field's
									// position.
									mergedCell.DisplayedTextPosition = new Point(old.X,cMemberRange.LevelRange.FieldRange.Position+1);
									cMemberRange.Cells.Add(old.X,mergedCell);
								}
								else cMemberRange.Cells.Add(old.X,new SingleSizedCell(this.direction,old.X,old.Y));
							}

							this.populateFromSplit[sRangeIndex] = false;
							if(cMemberRange.NewSlicer)
							{
								SlicerRange sRange = cMemberRange.SlicerRange;

								int height = 0;
								if(sRange.ParentSlicerRange is CustomSlicerRange)
								{
									Point p = sRange.ParentSlicerRange.StartingPoint;
									height = p.Y + sRange.ParentSlicerRange.Height - sRange.StartingPoint.Y;
								}
								else
								{
									height = sRange.Height;
								}
								// The width reaches the right edge of the member's cell when there
								// is one, otherwise the member's start column inclusive.
								if(cMemberRange.Cells.ContainsKey(cMemberRange.StartingPoint.X))
								{
									var a = cMemberRange.Cells[cMemberRange.StartingPoint.X].GetRectangle().X;

									var b = cMemberRange.Cells[cMemberRange.StartingPoint.X].GetRectangle().Width;
									
									var c = a + b;

									int width = (c - sRange.StartingPoint.X);

									var x = sRange.StartingPoint.X;

									var y = sRange.StartingPoint.Y;

									old = new Rectangle(new Point(x, y), new Size(width, height));
								}
								else
								{
									var x = sRange.StartingPoint.X;
									
									var y = sRange.StartingPoint.Y;

									var width = (cMemberRange.StartingPoint.X - sRange.StartingPoint.X) + 1; 

									old = new Rectangle(new Point(x, y), new Size(width, height));
								}
								sRange.Cells.Remove(sRange.StartingPoint.X);
								if(old.Width != 1 || old.Height != 1) sRange.Cells.Add(sRange.StartingPoint.X,new MergedCell(sRange.Direction,old));
								else sRange.Cells.Add(sRange.StartingPoint.X,new SingleSizedCell(sRange.Direction,old.X,old.Y));
								parentSlicer.StartingPoint = new Point(marker.X,marker.Y);
								mRange.NewSlicer = false;
							}
						}
						
						// Can insert footer space and move the marker, so the new anchor below is
						// taken after this call.
						InsertEmptyRowsCols(sRangeIndex,old);
						currentRangeInSlicerPosition[sRangeIndex] = new Point(marker.X,marker.Y);

						// The parent slicer range's start is pushed forward to the marker, so it
						// never starts before the new block.
						if(cMemberRange.NewSlicer)
						{
							if(this.direction == LayoutDirection.vertical)
							{
								if(parentSlicerRange.StartingPoint.Y < marker.Y)
								{
									parentSlicerRange.StartingPoint = new Point(parentSlicerRange.StartingPoint.X,marker.Y);
								}
							}
							else
							{
								if(parentSlicerRange.StartingPoint.X < marker.X)
								{
									parentSlicerRange.StartingPoint = new Point(marker.X,parentSlicerRange.StartingPoint.Y);
								}
							}
						}

						// The incoming range becomes the open one, anchored at the marker, and the
						// report is notified.
						currentRangeInSlicer[sRangeIndex] = mRange;
						this.Report.Matrix[marker.Y,marker.X] = mRange;
						mRange.StartingPoint = new Point(marker.X,marker.Y);
						
						this.report.OnNewMemberRange(mRange,header,new Point(marker.X,marker.Y));
					}
					else
					{
						// Same member as the open range: this cell only points back to the open
						// anchor.
						this.Report.Matrix.InsertRangePointer(marker.Y,marker.X,currentRangeInSlicerPosition[sRangeIndex].Y,currentRangeInSlicerPosition[sRangeIndex].X);
					}

					this.currentMemberList[j1] = ((IMetadataElement)mRange.Member).UniqueName;
					this.currentMemberListPosition[j1] = new Point(marker.X,marker.Y);
				}
			}
			// Maps the record's key string to the row (vertical) or column (horizontal) where it
			// was placed. A key placed earlier keeps its first index.
			currentRecordValue = subRecordUniqueNames;
			if(this.direction == LayoutDirection.vertical)
			{
				if(!this.recordValues.ContainsKey(subRecordUniqueNames))
					this.recordValues.Add(subRecordUniqueNames,marker.Y);
			}
			else
			{
				if(!this.recordValues.ContainsKey(subRecordUniqueNames))
					this.recordValues.Add(subRecordUniqueNames,marker.X);
			}

			// The section grows only when at least one non-null member was placed.
			// PopulateEmptyRecord grows it unconditionally.
			if(grow)
			{
				if(this.direction == LayoutDirection.vertical)
				{
					this.height++;
				}
				else
				{
					this.width++;
				}
			}
		}

		/// <summary>
		/// Joins the unique names of the member ranges found under each key in key-list order.
		/// Missing keys and entries that are not MemberRange are skipped. For example, members
		/// named A and B give "AB".
		/// </summary>
		internal string ExtractSubRecord(Hashtable recordTable)
		{
			StringBuilder mStrBuilder = new StringBuilder();
			MemberRange tempMember = null;
			for(int i = 0; i < this.KeyList.Length; i++)
			{
				tempMember = recordTable[this.keyList[i]] as MemberRange;
				if(tempMember != null)
				{
					mStrBuilder.Append(((IMetadataElement)(recordTable[this.keyList[i]] as MemberRange).Member).UniqueName);
				}
			}
			return mStrBuilder.ToString();
		}

		/// <summary>
		/// Also fills the array with those names, packed from index 0 in the same order. A key that
		/// is present must map to a MemberRange, and the array needs a slot for each key found.
		/// </summary>
		internal string ExtractSubRecord(Hashtable recordTable, ref string[] mRangeUniqueNamesArray)
		{
			StringBuilder mStrBuilder = new StringBuilder();
			int j = 0;
			for(int i = 0; i < this.KeyList.Length; i++)
			{
				if (recordTable.ContainsKey(this.keyList[i]))
				{
					mRangeUniqueNamesArray[j] = ((IMetadataElement)(recordTable[this.keyList[i]] as MemberRange).Member).UniqueName;
					mStrBuilder.Append(mRangeUniqueNamesArray[j]);
					j++;
				}
			}
			return mStrBuilder.ToString();
		}

		/// <summary>
		/// True as soon as any key of this section maps to a CalculationRange.
		/// </summary>
		internal bool ContainsCalculation(Hashtable recordTable)
		{
			for(int i = 0; i < this.KeyList.Length; i++)
			{
				if (recordTable.ContainsKey(this.keyList[i]))
				{
					if(recordTable[this.keyList[i]] is CalculationRange) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads back the index stored by PopulateRecord; an unknown key makes the Dictionary
		/// indexer throw KeyNotFoundException.
		/// </summary>
		internal int GetIndexFromRecordValue(string recordValue)
		{
			return this.recordValues[recordValue];
		}

		internal void PopulateEmptyRecord()
		{
			if(this.direction == LayoutDirection.vertical)
			{
				this.height++;
			}
			else
			{
				this.width++;
			}
		}



		/// <summary>
		/// Looks at the slicer after sIndex, or at the only slicer when there is just one. A split
		/// happens only when that slicer's range has footer rows. For example, with three slicers,
		/// sIndex 0 checks slicer 1, and sIndex 2 does nothing.
		/// </summary>
		internal void InsertEmptyRowsCols(int sIndex,Rectangle rect)
		{
			ISlicer s = null;
			if(this.slicers.Count == 1)
			{
				s = this.slicers[0];
			}
			else if(this.slicers.Count > 1)
			{
				if(sIndex+1 < this.slicers.Count)
				{
					s = this.slicers[sIndex+1];
				}
			}
			if(s != null)
			{
				SlicerRange sRange = this.report.Matrix.SlicerRanges[s.UniqueID];
				if(sRange.ContainsFooter)
				{
					if(this.direction == LayoutDirection.vertical)
					{
						InitiateRowsSplit(sIndex,rect,sRange);
					}
					else
					{
						InitiateColsSplit(sIndex,rect,sRange);
					}
				}
			}
		}

		/// <summary>
		/// Every slicer must have an open range here. Each range without a cell at the closed
		/// column is first closed up to the marker, and a range anchored exactly at the marker
		/// loses its populateFromSplit flag.
		/// </summary>
		internal void InitiateColsSplit(int sIndex, Rectangle rect, SlicerRange nextSlicerRange)
		{
			for(int i = 0; i < this.slicers.Count; i++)
			{
				if(!this.currentRangeInSlicer[i].Cells.ContainsKey(rect.X))
				{
					UpdatePreviousMemberRangeSize(this.report.Matrix.SlicerRanges[this.slicers[i].UniqueID],i,this.direction);
				}
				if(this.currentRangeInSlicerPosition[i].X == this.marker.X && this.populateFromSplit[i])
				{
					this.populateFromSplit[i] = false;
				}
			}
			// Reserves one column per footer row of the next slicer. For example, two footer rows
			// move marker.X from 10 to 12.
			this.width += nextSlicerRange.FooterRows.Count;
			this.marker.X += nextSlicerRange.FooterRows.Count;
			// The ranges of slicers before sIndex continue past the footer. A closed anchor left
			// behind has its cell and matrix entry cleared, and the range is re-anchored at the
			// new marker column.
			for(int i = 0; i < sIndex; i++)
			{
				if(this.currentRangeInSlicerPosition[i].X < this.marker.X && !this.populateFromSplit[i])
				{
					((MemberRange)this.Report.Matrix[this.currentRangeInSlicerPosition[i].Y,this.currentRangeInSlicerPosition[i].X]).Cells.Remove(this.currentRangeInSlicerPosition[i].X);
					this.Report.Matrix[this.currentRangeInSlicerPosition[i].Y,this.currentRangeInSlicerPosition[i].X] = null;
				}

				this.currentRangeInSlicerPosition[i] = new Point(this.marker.X,this.currentRangeInSlicerPosition[i].Y);
				this.Report.Matrix[this.currentRangeInSlicerPosition[i].Y,this.marker.X] = this.currentRangeInSlicer[i];
				this.populateFromSplit[i] = true;
			}
		}

		/// <summary>
		/// Vertical counterpart of InitiateColsSplit, working on rows and height instead of columns
		/// and width.
		/// </summary>
		internal void InitiateRowsSplit(int sIndex, Rectangle rect, SlicerRange nextSlicerRange)
		{
			for(int i = 0; i < this.slicers.Count; i++)
			{
				if(!this.currentRangeInSlicer[i].Cells.ContainsKey(rect.Y))
				{
					UpdatePreviousMemberRangeSize(this.report.Matrix.SlicerRanges[this.slicers[i].UniqueID],i,this.direction);
				}
				if(this.currentRangeInSlicerPosition[i].Y == this.marker.Y && this.populateFromSplit[i])
				{
					this.populateFromSplit[i] = false;
				}
			}
			this.height += nextSlicerRange.FooterRows.Count;
			this.marker.Y += nextSlicerRange.FooterRows.Count;
			for(int i = 0; i < sIndex; i++)
			{
				if(this.currentRangeInSlicerPosition[i].Y < this.marker.Y && !this.populateFromSplit[i])
				{
					((MemberRange)this.Report.Matrix[this.currentRangeInSlicerPosition[i].Y,this.currentRangeInSlicerPosition[i].X]).Cells.Remove(this.currentRangeInSlicerPosition[i].Y);
					this.Report.Matrix[this.currentRangeInSlicerPosition[i].Y,this.currentRangeInSlicerPosition[i].X] = null;
				}

				this.currentRangeInSlicerPosition[i] = new Point(this.currentRangeInSlicerPosition[i].X,this.marker.Y);
				this.Report.Matrix[this.marker.Y,currentRangeInSlicerPosition[i].X] = this.currentRangeInSlicer[i];
				this.populateFromSplit[i] = true;
			}
		}

		/// <summary>
		/// Closes a slicer's open range up to the marker without opening a new one. For example,
		/// vertically with the anchor at row 4, marker.Y=7 and a one-wide slicer range, the cell is
		/// a 1x3 rectangle. A cell that already exists at the anchor key is left unchanged.
		/// </summary>
		internal void UpdatePreviousMemberRangeSize(SlicerRange slicerRange, int sIndex, LayoutDirection direction)
		{
			Rectangle rect = new Rectangle(new Point(-1,-1),new Size(-1,-1));
			
			if(direction == LayoutDirection.vertical)
			{
				if(slicerRange.Width == 1)
				{
					rect = new Rectangle(
						new Point(currentRangeInSlicerPosition[sIndex].X,currentRangeInSlicerPosition[sIndex].Y),
						new Size(1,this.marker.Y-currentRangeInSlicerPosition[sIndex].Y));
				}
				else
				{
					rect = new Rectangle(
						new Point(currentRangeInSlicerPosition[sIndex].X,currentRangeInSlicerPosition[sIndex].Y),
						new Size(this.currentRangeInSlicer[sIndex].Width,this.marker.Y-this.currentRangeInSlicerPosition[sIndex].Y));
				}
				if(!currentRangeInSlicer[sIndex].Cells.ContainsKey(rect.Y))
				{
					if(rect.Width != 1 || rect.Height != 1) 
						currentRangeInSlicer[sIndex].Cells.Add(rect.Y,new MergedCell(LayoutDirection.vertical,rect));
					else 
						currentRangeInSlicer[sIndex].Cells.Add(rect.Y,new SingleSizedCell(LayoutDirection.vertical,rect.X,rect.Y));
				}
			}
			else if(direction == LayoutDirection.horizontal)
			{
				if(slicerRange.Height == 1)
				{
					rect = new Rectangle(
						new Point(currentRangeInSlicerPosition[sIndex].X,currentRangeInSlicerPosition[sIndex].Y),
						new Size(this.marker.X - currentRangeInSlicerPosition[sIndex].X,1));
				}
				else
				{
					rect = new Rectangle(
						new Point(currentRangeInSlicerPosition[sIndex].X,currentRangeInSlicerPosition[sIndex].Y),
						new Size(this.marker.X - currentRangeInSlicerPosition[sIndex].X,this.currentRangeInSlicer[sIndex].Height));
				}
				if(!currentRangeInSlicer[sIndex].Cells.ContainsKey(rect.X))
				{
					if(rect.Width != 1 || rect.Height != 1) currentRangeInSlicer[sIndex].Cells.Add(rect.X,new MergedCell(LayoutDirection.horizontal,rect));
					else currentRangeInSlicer[sIndex].Cells.Add(rect.X,new SingleSizedCell(LayoutDirection.horizontal,rect.X,rect.Y));
				}
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// True when every slicer's UniqueID is a key of slicerTable; extra keys do not matter, and
		/// a section with no slicers always fits.
		/// </summary>
		internal bool FitsIntoSection(Hashtable recordTable,Hashtable slicerTable)
		{
			int count = this.slicers.Count;
			for(int i = 0; i < this.slicers.Count; i++)
			{
				if(slicerTable.ContainsKey(this.slicers[i].UniqueID))
				{
					count--;
				}
			}
			return count == 0;
		}

		/// <summary>
		/// True when a record with this key string has already been placed in this section.
		/// </summary>
		internal bool ExistsInSection(string record)
		{
		    return this.recordValues.ContainsKey(record);
		}

		internal void AddSlicer(ISlicer slicer)
		{
			this.slicers.Add(slicer);
			this.RefreshSection();
		}

		/// <summary>
		/// Does not call RefreshSection, so the keys and per-slicer arrays keep their old sizes
		/// until the next refresh.
		/// </summary>
		internal void InsertSlicer(ISlicer slicer, int index)
		{
			this.slicers.Insert(index,slicer);
		}

		internal void RemoveSlicer(ISlicer slicer)
		{
			this.slicers.Remove(slicer);
			this.RefreshSection();
		}

		/// <summary>
		/// Dimensions are matched by UniqueName, not by reference.
		/// </summary>
		public bool ContainsDimensionality(IDimension dimension)
		{
			if(this.slicers.Count == 0)
			{
				return false;
			}
			for (int i = 0; i < this.slicers.Count; i++)
			{
				if(this.slicers[i].Dimensionality.UniqueName == dimension.UniqueName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Clears the open-range state for a new layout pass; keys and recorded positions are kept.
		/// With no slicers the old arrays stay as they are.
		/// </summary>
		public override void RestartLayout()
		{
			base.RestartLayout();
			if(this.slicers.Count > 0)
			{
				this.currentRangeInSlicer = new MemberRange[this.slicers.Count];
				this.currentRangeInSlicerPosition = new Point[this.slicers.Count];
				this.populateFromSplit = new bool[this.slicers.Count];
				this.currentRangesInSection = new MemberRange[this.slicers.Count];
				this.newMemberRangeInRecord = new bool[this.slicers.Count];
			}
		}

		/// <summary>
		/// Rebuilds everything derived from the slicer list and forgets the positions of records
		/// placed so far. Two slicer levels producing the same key make Hashtable.Add throw
		/// ArgumentException.
		/// </summary>
		internal override void RefreshSection()
		{
			this.currentRecordValue = "";
			this.keyTable = new Hashtable();
			ArrayList mAList = new ArrayList();
			for(int i = 0; i < this.slicers.Count; i++)
			{
				for(int j = 0; j < this.slicers[i].Dimensionality.Levels.Count; j++)
				{
					keyTable.Add(this.slicers[i].UniqueID+this.slicers[i].Dimensionality.Levels[j].UniqueName,null);
					mAList.Add(this.slicers[i].UniqueID+this.slicers[i].Dimensionality.Levels[j].UniqueName);
				}
			}

			this.keyList = null;
			this.keyList = new string[mAList.Count];
			for(int i = 0; i < mAList.Count; i++)
			{
				this.keyList[i] = mAList[i] as string;
			}

			this.memberRangeInstances = new Hashtable(this.keyList.Length);
			this.memberRangePositions = new Hashtable(this.keyList.Length);
			this.currentRangeInSlicer = new MemberRange[this.slicers.Count];
			this.currentRangeInSlicerPosition = new Point[this.slicers.Count];
			this.populateFromSplit = new bool[this.slicers.Count];
			this.newMemberRangeInRecord = new bool[this.slicers.Count];
			this.currentRangesInSection = new MemberRange[this.slicers.Count];
			this.currentMemberList = new string[this.keyList.Length];
			this.currentMemberListPosition = new Point[this.keyList.Length];
			this.currentMemberRanges = new Hashtable(keyList.Length);
			for(int i = 0; i < this.keyList.Length; i++)
			{
				this.currentMemberListPosition[i] = new Point(-1,-1);
			}
			this.currentRecordValue = "";
			this.recordValues = new Dictionary<string, int>();
			this.keyTable = new Hashtable();
		}

		/// <summary>
		/// Empties only this section's own slicer container; the slicer objects themselves are not
		/// cleared.
		/// </summary>
		public void Dispose()
		{
			this.keyTable.Clear();
			this.slicers.Clear();
			this.currentMemberList = null;
			this.panel = null;
		}

		#endregion
	}
}
