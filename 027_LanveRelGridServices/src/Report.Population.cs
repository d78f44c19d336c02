/*
 * Builds the report grid from records supplied by a matrix iterator. IncrementalRefresh pulls
 * records in batches and hands each one to OnNewRecord. OnNewRecord gives the record a key in the
 * current row and column sections, adds headers when the key is new, and stores the value at a
 * "row_column" key while tracking the minimum and maximum numeric value on each header. When a
 * batch stops after enough pages, OnPagePopulationDone stretches member, field and slicer ranges
 * into merged cells. When the iterator has closed, OnPopulationDone does the same, then refreshes
 * sections and redimensions the matrix. The refresh entry points set a lock flag and pass row,
 * column and background sets to batch insertion.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;

using Prism.Runtime.Base;
using System.Globalization;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.GridServices.Matrix;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.GridServices
{
	#region Report
	public partial class Report
	{
		#region OnPopulationDone
		/// <summary>
		/// Runs after a batch of pages has been populated. It walks the layout body's panels the
		/// same way OnPopulationDone does. It does not clear header MaxRange, call RefreshSection
		/// or call ReDim, so the matrix keeps its current dimensions between pages.
		/// </summary>
		internal void OnPagePopulationDone()
		{
			#region First we check if there are empty panels to post process...
			// Running maxima of the bottom row edge and right column edge (Location plus size)
			// over empty panels and populated sections. For example, a panel at X=2 with Width 5
			// raises the column maximum to 7 if it was lower.
			int maxRowCoordinateChange = 0;
			int maxColumnCoordinateChange = 0;
			string tmp = null;
			#region First we loop on Panels...
			for (int i = 0; i < layout.Body.Panels.Count; i++)
			{
				SlicerRange slicerRange = null;

				ReportPanel panel = layout.Body.Panels[i] as ReportPanel;
				// The PanelRange is found by panel name. A visible non-empty panel with a current
				// section must have one, because its Height and Width are written near the end of
				// the loop without a null check.
				PanelRange panelRange = matrix.PanelRanges[panel.Name] as PanelRange;

				if (panel.IsEmpty && panel.Visible)
				{
					if ((panel.Location.X + panel.Width) > maxColumnCoordinateChange)
					{
						maxColumnCoordinateChange = panel.Location.X + panel.Width;
					}
					if ((panel.Location.Y + panel.Height) > maxRowCoordinateChange)
					{
						maxRowCoordinateChange = panel.Location.Y + panel.Height;
					}

					// An empty visible panel occupies a single matrix slot: its PanelRange goes at
					// its top-left coordinate, indexed row first (Y) and then column (X).
					matrix[panel.Location.Y, panel.Location.X] = panelRange; //Case of an empty panel
				}
				// Only a visible, non-empty panel that has a CurrentSection gets its ranges
				// extended below.
				ReportSection section = (layout.Body.Panels[i] as ReportPanel).CurrentSection;

				if (section != null && !panel.IsEmpty && panel.Visible)
				{
					#region For each panel we loop on their sections...
					// Placeholder rectangle at (-1,-1) with zero size; each branch assigns a real
					// rectangle before using it.
					Rectangle sectionDimensions = new Rectangle(new Point(-1, -1), new Size(0, 0));

					//Dimensions and size of the range in the report...
					MemberRange memberRange = null;
					Point memberRangePosition = new Point(-1, -1);
					#endregion

					if (section.Direction == LayoutDirection.vertical)
					{
						#region We receive horizontal slicer ranges because the section is vertical...
						#region We add header values

						// Vertical section: each member range in CurrentRangeInSlicer, paired by
						// index with CurrentRangeInSlicerPosition, is stretched down to the
						// section's bottom edge. For example, a section with Location.Y 3 and
						// Height 10 and a member at row 5 gives a height of 3+10-5=8, covering
						// rows 5 to 12.
						for (int j = 0; j < section.CurrentRangeInSlicer.Length; j++)
						{
							#region We add cells
							memberRange = section.CurrentRangeInSlicer[j];
							memberRangePosition = section.CurrentRangeInSlicerPosition[j];
							if (memberRange != null)
							{
								// When the member's slicer range is one column wide, the merged
								// rectangle is forced to width 1 instead of taking the member
								// range's own width.
								if (memberRange.SlicerRange.Width == 1)
								{
									//For a horizontal slicer we forget about what's antagonist...
									sectionDimensions = new Rectangle(new Point(memberRangePosition.X, memberRangePosition.Y), new Size(1, (section.Location.Y + section.Height) - memberRangePosition.Y));
								}
								else
								{
									sectionDimensions = new Rectangle(new Point(memberRangePosition.X, memberRangePosition.Y), new Size(memberRange.Width, (section.Location.Y + section.Height) - memberRangePosition.Y));
								}

								// Every covered cell except the top-left anchor gets a pointer key
								// "row_column" that points back to the anchor at
								// (memberRangePosition.Y, memberRangePosition.X). For example, a
								// 2x2 rectangle anchored at column 2, row 5 inserts "5_3", "6_2"
								// and "6_3", all pointing to row 5, column 2.
								for (int k = sectionDimensions.Top; k < (sectionDimensions.Top + sectionDimensions.Height); k++)
								{
									tmp = k.ToString() + "_";
									for (int m = sectionDimensions.Left; m < (sectionDimensions.Left + sectionDimensions.Width); m++)
									{
										if (k != sectionDimensions.Top || m != sectionDimensions.Left)
										{
											matrix.InsertRangePointer(tmp + m.ToString(), memberRangePosition.Y, memberRangePosition.X);
										}
									}
								}
								// In the vertical case member cells are keyed by the starting row.
								// The ContainsKey guard stops a later pass from adding a second
								// cell under the same key.
								if (!memberRange.Cells.ContainsKey(sectionDimensions.Y))
								{
									memberRange.Cells.Add(sectionDimensions.Y, new MergedCell(LayoutDirection.vertical, sectionDimensions));
								}
							}
							#endregion
						}
						#endregion
						#endregion
					}
					else if (section.Direction == LayoutDirection.horizontal)
					{
						#region We receive vertical slicer ranges because the section is horizontal...
						#region We add header values

						// Horizontal section: the member range is stretched right to the section's
						// right edge and keeps the member's own height. For example, a section at
						// X=1 with Width 8 and a member at column 4 gives a width of 1+8-4=5,
						// covering columns 4 to 8.
						for (int j = 0; j < section.CurrentRangeInSlicer.Length; j++)
						{
							#region We add cells
							memberRange = section.CurrentRangeInSlicer[j];
							memberRangePosition = section.CurrentRangeInSlicerPosition[j];
							if (memberRange != null)
							{
								sectionDimensions = new Rectangle(new Point(memberRangePosition.X, memberRangePosition.Y), new Size((section.Location.X + section.Width) - memberRangePosition.X, memberRange.Height));
								for (int k = sectionDimensions.Top; k < (sectionDimensions.Top + sectionDimensions.Height); k++)
								{
									tmp = k.ToString() + "_";
									for (int m = sectionDimensions.Left; m < (sectionDimensions.Left + sectionDimensions.Width); m++)
									{
										if (k != sectionDimensions.Top || m != sectionDimensions.Left)
										{
											matrix.InsertRangePointer(tmp + m.ToString(), memberRangePosition.Y, memberRangePosition.X);
										}
									}
								}
								// Here member cells are keyed by the starting column rather than
								// the starting row.
								if (!memberRange.Cells.ContainsKey(sectionDimensions.X))
								{
									IFormattedCell c = null;
									Point p = Point.Empty;

									// A rectangle larger than 1x1 in either direction becomes a
									// MergedCell; an exactly 1x1 rectangle becomes a
									// SingleSizedCell.
									if (sectionDimensions.Width != 1 || sectionDimensions.Height != 1)
									{
										c = new MergedCell(LayoutDirection.horizontal, sectionDimensions);
										memberRange.Cells.Add(sectionDimensions.X, c);
									}
									else
									{
										c = new SingleSizedCell(LayoutDirection.horizontal, sectionDimensions.X, sectionDimensions.Y);
										memberRange.Cells.Add(sectionDimensions.X, new SingleSizedCell(LayoutDirection.horizontal, sectionDimensions.X, sectionDimensions.Y));
									}

									//handle the last culumn
									if (memberRange.LevelRange != null && memberRange.LevelRange.FieldRange != null)
									{
										// The displayed text goes in the cell's starting column,
										// at a Y one past the field range's Position. For example,
										// a field Position of 2 puts the text at Y=3.
										p = new Point(sectionDimensions.X, memberRange.LevelRange.FieldRange.Position + 1);
										c.DisplayedTextPosition = p;
									}
								}
							}
							#endregion
						}
						#endregion
						#endregion
					}
					#region For both horizontal and vertical sections we extend column/row headers horizontally or vertically...
					//If no slicers on this side we extend the last row/column headers...
					ReportRow row = section.HeaderRows[section.HeaderRows.Count - 1];

					// Fields of the last header row that have no cell yet are stretched over the
					// data area. In a vertical section they run from below the visible header rows
					// to the section bottom, keyed by field Position. In a horizontal section they
					// span the section width, keyed by the section's X.
					if (section.Direction == LayoutDirection.vertical)
					{
						for (int j = 0; j < row.Count; j++)
						{
							FieldRange field = row[j];
							if (field.Visible && !field.Cells.ContainsKey(field.Position))
							{
								// Example: a section at Y=2 with Height 10 and 2 visible header
								// rows gives a rectangle starting at row 4 with height 10-2=8, so
								// it ends at the section's last row, 11.
								sectionDimensions = new Rectangle(new Point(field.Position, section.Location.Y + section.HeaderRows.CountVisibleRows), new Size(field.Width, section.Height - section.HeaderRows.CountVisibleRows));
								field.Cells.Add(sectionDimensions.X, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
					}
					else if (section.Direction == LayoutDirection.horizontal)
					{
						for (int j = 0; j < row.Count; j++)
						{
							FieldRange field = row[j];
							if (field.Visible && !field.Cells.ContainsKey(section.Location.X))
							{
								// The rectangle's row is the field Position offset by the number
								// of visible header rows. For example, Position 1 with 2 visible
								// rows starts at row 3 and spans the section's full Width from its
								// X.
								sectionDimensions = new Rectangle(new Point(section.Location.X, field.Position + section.HeaderRows.CountVisibleRows), new Size(section.Width, field.Height));
								field.Cells.Add(sectionDimensions.X, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
					}
					#endregion

					#region For each section we inject (still) pending slicer ranges...
					for (int j = 0; j < section.Slicers.Count; j++)
					{
						// Each section slicer is cast to IAssignable and its range is found by
						// UniqueID. The entry must exist, because slicerRange is dereferenced
						// below without a null check.
						slicerRange = matrix.SlicerRanges[(section.Slicers[j] as IAssignable).UniqueID] as SlicerRange;
						/*Check if the slicerRange is a customSlicerRange: because then, we need to take really 
						 * the deepestSlicerRange (last of a virtual list of slicers)*/
						if (slicerRange is CustomSlicerRange)
						{
							slicerRange = (slicerRange as CustomSlicerRange).BottomSlicerRange;
						}
						/*Check if the parentSlicerRange is a customSlicerRange: because then, we need to take really 
						 * the deepestSlicerRange (last of a virtual list of slicers)*/
						if (slicerRange.ParentSlicerRange is CustomSlicerRange)
						{
							slicerRange = (slicerRange.ParentSlicerRange as CustomSlicerRange).BottomSlicerRange;
						}
						int position = section.HeaderRows[0].GetFieldByDimensionality(slicerRange.Slicer.Dimensionality).Position;

						if (section.Direction == LayoutDirection.vertical)
						{
							Point p = slicerRange.StartingPoint;
							// Vertical: the slicer range runs from its StartingPoint down to the
							// section bottom, keyed by the starting row. For example,
							// StartingPoint.Y 4 in a section at Y=2 with Height 10 gives a height
							// of 8.
							sectionDimensions = new Rectangle(new Point(p.X, slicerRange.StartingPoint.Y), new Size(slicerRange.Width, section.Location.Y + section.Height - slicerRange.StartingPoint.Y));
							if (!slicerRange.Cells.ContainsKey(slicerRange.StartingPoint.Y))
							{
								slicerRange.Cells.Remove(slicerRange.StartingPoint.Y);
								slicerRange.Cells.Add(slicerRange.StartingPoint.Y, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
						else
						{
							Point p = slicerRange.StartingPoint;
							// Horizontal: the slicer range runs right from its StartingPoint to
							// the section's right edge, keeps its own height, and is keyed by the
							// starting column.
							sectionDimensions = new Rectangle(new Point(p.X, slicerRange.StartingPoint.Y), new Size(section.Location.X + section.Width - slicerRange.StartingPoint.X, slicerRange.Height));
							if (!slicerRange.Cells.ContainsKey(slicerRange.StartingPoint.X))
							{
								slicerRange.Cells.Remove(slicerRange.StartingPoint.X);
								slicerRange.Cells.Add(slicerRange.StartingPoint.X, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
					}
					#endregion

					#region At last we recalculate the maximum coordinates of the report depending on Everything that grew on its grid...
					// The section's right and bottom edges raise the running maxima whenever they
					// are larger.
					if (section.Direction == LayoutDirection.vertical)
					{
						if ((section.Location.Y + section.Height) > maxRowCoordinateChange)
						{
							maxRowCoordinateChange = section.Location.Y + section.Height;
						}
						if ((section.Location.X + section.Width) > maxColumnCoordinateChange)
						{
							maxColumnCoordinateChange = section.Location.X + section.Width;
						}
					}
					if (section.Direction == LayoutDirection.horizontal)
					{
						if ((section.Location.X + section.Width) > maxColumnCoordinateChange)
						{
							maxColumnCoordinateChange = section.Location.X + section.Width;
						}
						if ((section.Location.Y + section.Height) > maxRowCoordinateChange)
						{
							maxRowCoordinateChange = section.Location.Y + section.Height;
						}
					}
					// The panel range height is measured from the panel's top to the section's
					// bottom edge. For example, a panel at Y=1 with a section at Y=3 and Height 10
					// gives 12. The width is copied from the section.
					panelRange.Height = section.Location.Y + section.Height - panel.Location.Y;
					panelRange.Width = section.Width;
					#endregion
				}
			}
			#endregion
			#endregion
		}
		#endregion

		#region OnPopulationDone
		/// <summary>
		/// Final post-processing once the iterator has closed. It repeats the page pass and adds
		/// three steps: the first column or row header's MaxRange is cleared after member
		/// extension, each section is refreshed before its slicer pass, and the matrix is
		/// redimensioned to the largest edges found.
		/// </summary>
		internal void OnPopulationDone()
		{
			#region First we check if there are empty panels to post process...
			int maxRowCoordinateChange = 0;
			int maxColumnCoordinateChange = 0;
			string tmp = null;
			#region First we loop on Panels...
			for (int i = 0; i < layout.Body.Panels.Count; i++)
			{
				SlicerRange slicerRange = null;
				
				ReportPanel panel = layout.Body.Panels[i] as ReportPanel;
				PanelRange panelRange = matrix.PanelRanges[panel.Name] as PanelRange;
				
				if (panel.IsEmpty && panel.Visible)
				{
					if ((panel.Location.X + panel.Width) > maxColumnCoordinateChange)
					{
						maxColumnCoordinateChange = panel.Location.X + panel.Width;
					}
					if ((panel.Location.Y + panel.Height) > maxRowCoordinateChange)
					{
						maxRowCoordinateChange = panel.Location.Y + panel.Height;
					}

					matrix[panel.Location.Y, panel.Location.X] = panelRange; //Case of an empty panel
				}
				ReportSection section = (layout.Body.Panels[i] as ReportPanel).CurrentSection;

				if (section != null && !panel.IsEmpty && panel.Visible)
				{
					#region For each panel we loop on their sections...
					Rectangle sectionDimensions = new Rectangle(new Point(-1, -1), new Size(0, 0));

					//Dimensions and size of the range in the report...
					MemberRange memberRange = null;
					Point memberRangePosition = new Point(-1, -1);
					#endregion
					
					if (section.Direction == LayoutDirection.vertical)
					{
						#region We receive horizontal slicer ranges because the section is vertical...
						#region We add header values

						for (int j = 0; j < section.CurrentRangeInSlicer.Length; j++)
						{
							#region We add cells
							memberRange = section.CurrentRangeInSlicer[j];
							memberRangePosition = section.CurrentRangeInSlicerPosition[j];
							if (memberRange != null)
							{
								if (memberRange.SlicerRange.Width == 1)
								{
									//For a horizontal slicer we forget about what's antagonist...
									sectionDimensions = new Rectangle(new Point(memberRangePosition.X, memberRangePosition.Y), new Size(1, (section.Location.Y + section.Height) - memberRangePosition.Y));
								}
								else
								{
									sectionDimensions = new Rectangle(new Point(memberRangePosition.X, memberRangePosition.Y), new Size(memberRange.Width, (section.Location.Y + section.Height) - memberRangePosition.Y));
								}

								for (int k = sectionDimensions.Top; k < (sectionDimensions.Top + sectionDimensions.Height); k++)
								{
									tmp = k.ToString() + "_";
									for (int m = sectionDimensions.Left; m < (sectionDimensions.Left + sectionDimensions.Width); m++)
									{
										if (k != sectionDimensions.Top || m != sectionDimensions.Left)
										{
											matrix.InsertRangePointer(tmp + m.ToString(), memberRangePosition.Y, memberRangePosition.X);
										}
									}
								}
								if (!memberRange.Cells.ContainsKey(sectionDimensions.Y))
								{
									memberRange.Cells.Add(sectionDimensions.Y, new MergedCell(LayoutDirection.vertical, sectionDimensions));
								}
							}
							#endregion
						}
						#endregion
						#endregion
						// Cleared only after the vertical member ranges have been stretched; the
						// horizontal branch clears the first row header's MaxRange instead.
						matrix.ColumnHeaders[0].MaxRange = null;
					}
					else if (section.Direction == LayoutDirection.horizontal)
					{
						#region We receive vertical slicer ranges because the section is horizontal...
						#region We add header values

						for (int j = 0; j < section.CurrentRangeInSlicer.Length; j++)
						{
							#region We add cells
							memberRange = section.CurrentRangeInSlicer[j];
							memberRangePosition = section.CurrentRangeInSlicerPosition[j];
							if (memberRange != null)
							{
								sectionDimensions = new Rectangle(new Point(memberRangePosition.X, memberRangePosition.Y), new Size((section.Location.X + section.Width) - memberRangePosition.X, memberRange.Height));
								for (int k = sectionDimensions.Top; k < (sectionDimensions.Top + sectionDimensions.Height); k++)
								{
									tmp = k.ToString() + "_";
									for (int m = sectionDimensions.Left; m < (sectionDimensions.Left + sectionDimensions.Width); m++)
									{
										if (k != sectionDimensions.Top || m != sectionDimensions.Left)
										{
											matrix.InsertRangePointer(tmp + m.ToString(), memberRangePosition.Y, memberRangePosition.X);
										}
									}
								}
								if (!memberRange.Cells.ContainsKey(sectionDimensions.X))
								{
									IFormattedCell c = null;
									Point p = Point.Empty;
									
									if (sectionDimensions.Width != 1 || sectionDimensions.Height != 1)
									{
										c = new MergedCell(LayoutDirection.horizontal, sectionDimensions);
										memberRange.Cells.Add(sectionDimensions.X, c);
									}
									else
									{
										c= new SingleSizedCell(LayoutDirection.horizontal, sectionDimensions.X, sectionDimensions.Y);
										memberRange.Cells.Add(sectionDimensions.X, new SingleSizedCell(LayoutDirection.horizontal, sectionDimensions.X, sectionDimensions.Y));
									}
									
									//handle the last culumn
									if(memberRange.LevelRange != null && memberRange.LevelRange.FieldRange != null)
									{
										p = new Point(sectionDimensions.X, memberRange.LevelRange.FieldRange.Position+1);
										c.DisplayedTextPosition = p;
									}
								}
							}
							#endregion
						}
						#endregion
						#endregion
						matrix.RowHeaders[0].MaxRange = null;
					}
					#region For both horizontal and vertical sections we extend column/row headers horizontally or vertically...
					//If no slicers on this side we extend the last row/column headers...
					ReportRow row = section.HeaderRows[section.HeaderRows.Count - 1];

					if (section.Direction == LayoutDirection.vertical)
					{
						for (int j = 0; j < row.Count; j++)
						{
							FieldRange field = row[j];
							if (field.Visible && !field.Cells.ContainsKey(field.Position))
							{
								sectionDimensions = new Rectangle(new Point(field.Position, section.Location.Y + section.HeaderRows.CountVisibleRows), new Size(field.Width, section.Height - section.HeaderRows.CountVisibleRows));
								field.Cells.Add(sectionDimensions.X, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
					}
					else if (section.Direction == LayoutDirection.horizontal)
					{
						for (int j = 0; j < row.Count; j++)
						{
							FieldRange field = row[j];
							if (field.Visible && !field.Cells.ContainsKey(section.Location.X))
							{
								sectionDimensions = new Rectangle(new Point(section.Location.X, field.Position + section.HeaderRows.CountVisibleRows), new Size(section.Width, field.Height));
								field.Cells.Add(sectionDimensions.X, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
					}
					#endregion

					// RefreshSection runs between the header-field extension and the slicer pass.
					// The slicer rectangles, the maxima and the panel range size below therefore
					// use the section's Location and size as they are after this call.
					section.RefreshSection();

					#region For each section we inject (still) pending slicer ranges...
					for (int j = 0; j < section.Slicers.Count; j++)
					{
						slicerRange = matrix.SlicerRanges[(section.Slicers[j] as IAssignable).UniqueID] as SlicerRange;
						/*Check if the slicerRange is a customSlicerRange: because then, we need to take really 
						 * the deepestSlicerRange (last of a virtual list of slicers)*/
						if (slicerRange is CustomSlicerRange)
						{
							slicerRange = (slicerRange as CustomSlicerRange).BottomSlicerRange;
						}
						/*Check if the parentSlicerRange is a customSlicerRange: because then, we need to take really 
						 * the deepestSlicerRange (last of a virtual list of slicers)*/
						if (slicerRange.ParentSlicerRange is CustomSlicerRange)
						{
							slicerRange = (slicerRange.ParentSlicerRange as CustomSlicerRange).BottomSlicerRange;
						}
						int position = section.HeaderRows[0].GetFieldByDimensionality(slicerRange.Slicer.Dimensionality).Position;

						if (section.Direction == LayoutDirection.vertical)
						{
							Point p = slicerRange.StartingPoint;
							sectionDimensions = new Rectangle(new Point(p.X, slicerRange.StartingPoint.Y), new Size(slicerRange.Width, section.Location.Y + section.Height - slicerRange.StartingPoint.Y));
							if (!slicerRange.Cells.ContainsKey(slicerRange.StartingPoint.Y))
							{
								slicerRange.Cells.Remove(slicerRange.StartingPoint.Y);
								slicerRange.Cells.Add(slicerRange.StartingPoint.Y, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
						else
						{
							Point p = slicerRange.StartingPoint;
							sectionDimensions = new Rectangle(new Point(p.X, slicerRange.StartingPoint.Y), new Size(section.Location.X + section.Width - slicerRange.StartingPoint.X, slicerRange.Height));
							if (!slicerRange.Cells.ContainsKey(slicerRange.StartingPoint.X))
							{
								slicerRange.Cells.Remove(slicerRange.StartingPoint.X);
								slicerRange.Cells.Add(slicerRange.StartingPoint.X, new MergedCell(LayoutDirection.vertical, sectionDimensions));
							}
						}
					}
					#endregion
					#region At last we recalculate the maximum coordinates of the report depending on Everything that grew on its grid...
					if (section.Direction == LayoutDirection.vertical)
					{
						if ((section.Location.Y + section.Height) > maxRowCoordinateChange)
						{
							maxRowCoordinateChange = section.Location.Y + section.Height;
						}
						if ((section.Location.X + section.Width) > maxColumnCoordinateChange)
						{
							maxColumnCoordinateChange = section.Location.X + section.Width;
						}
					}
					if (section.Direction == LayoutDirection.horizontal)
					{
						if ((section.Location.X + section.Width) > maxColumnCoordinateChange)
						{
							maxColumnCoordinateChange = section.Location.X + section.Width;
						}
						if ((section.Location.Y + section.Height) > maxRowCoordinateChange)
						{
							maxRowCoordinateChange = section.Location.Y + section.Height;
						}
					}
					panelRange.Height = section.Location.Y + section.Height - panel.Location.Y;
					panelRange.Width = section.Width;
					#endregion
				}
			}
			#endregion
			#endregion

			#region We allow the matrix to send its changed sections...
			// ReDim receives the largest bottom row edge and right column edge found. With no
			// visible panels both values stay 0.
			this.matrix.ReDim(maxRowCoordinateChange, maxColumnCoordinateChange);
			#endregion
		}
		#endregion
		
		#region OnNewRecord & OnNewResult
		/// <summary>
		/// Handles one record. Row members start at rowsIndex and column members at colsIndex in
		/// memberRanges, and valueIndex selects the record's value in matrix.Values. The first
		/// section of each visible panel gets the record's key and is populated when the key is
		/// new, then the value is placed where the row and column indexes of those keys meet.
		/// </summary>
		internal void OnNewRecord(MemberRange[] memberRanges, int valueIndex, bool isEmpty, int rowsIndex, int colsIndex, bool recordHasHiddenRowMembers, bool recordHasHiddenColMembers, PanelRange rowsPanel, PanelRange colsPanel)
		{
			bool pageLimitReached = layout.InitiateNewBodySection != null;

			ReportSection css = null, crs = null;
			#region First we test whether we want to recalculate the current col/row section...
			// A null panel range, a hidden panel or a panel without sections leaves crs or css
			// null, and that axis is skipped in every step below.
			if (rowsPanel != null)
			{
				if (rowsPanel.Panel.Visible && rowsPanel.Panel.Sections.Count > 0)
				{
					crs = rowsPanel.Panel.Sections[0];
				}
			}
			if (colsPanel != null)
			{
				if (colsPanel.Panel.Visible && colsPanel.Panel.Sections.Count > 0)
				{
					css = colsPanel.Panel.Sections[0];
				}
			}
			#endregion
			#region Now we create a matrix of values in the report matching the hierarchy of the record that sent us values...
			// Sections are updated when a value exists or when empty values are not ignored. With
			// IgnoreEmptyValues off, an empty record can still add headers.
			if ((matrix.Values.Length > 0 && matrix.Values[valueIndex] != null) || !matrix.IgnoreEmptyValues)
			{
				#region We manage the current section...
				string s = null;

				if (crs != null)
				{
					//We feed members of the last set of members in the crs slicers of the section...
					if (crs.Slicers.Count == 1)
					{
						// With one slicer the key is the unique name of the member at rowsIndex.
						// With several slicers the unique names are concatenated, so members "[A]"
						// and "[B]" give "[A][B]".
						s = memberRanges[rowsIndex].Member.UniqueName;
					}
					else
					{
						StringBuilder uniqueValue = new StringBuilder(crs.Slicers.Count);
						for (int i = rowsIndex; i < crs.Slicers.Count; i++)
						{
							uniqueValue.Append(memberRanges[i].Member.UniqueName);
						}
						s = uniqueValue.ToString();
					}
					// CurrentRecordValue is set even when the key already exists, because value
					// placement later looks up the row index from it.
					crs.CurrentRecordValue = s;

					// For a new key with no hidden row members, PopulateRecord adds the row. The
					// header at the section's last row (Location.Y + Height - 1) then gets a copy
					// of the CurrentRangeInSlicer array, so later changes to that array do not
					// alter the stored tuple.
					if (!crs.RecordValues.ContainsKey(s) && !recordHasHiddenRowMembers)
					{
						//For each new member we update the attached header...
						crs.PopulateRecord(memberRanges, rowsIndex, colsIndex, s, rowsPanel, colsPanel);

						Header targettedRowHeader = matrix.RowHeaders[crs.Location.Y + crs.Height - 1];
						targettedRowHeader.RangeTuple = crs.CurrentRangeInSlicer.Clone() as MemberRange[];
						targettedRowHeader.HasVerticalGlobalHeight = true;
					}
				}

				if (css != null)
				{
					//We feed members of the last set of members in the css slicers of the section...
					if (css.Slicers.Count == 1)
					{
						// With one column slicer the key is the member at colsIndex. Otherwise
						// every unique name from colsIndex to the end of the record is
						// concatenated.
						s = memberRanges[colsIndex].Member.UniqueName;
					}
					else
					{
						StringBuilder uniqueValue = new StringBuilder(css.Slicers.Count);
						for (int i = colsIndex; i < memberRanges.Length; i++)
						{
							uniqueValue.Append(memberRanges[i].Member.UniqueName);
						}
						s = uniqueValue.ToString();
					}
					css.CurrentRecordValue = s;
					
					if (!css.RecordValues.ContainsKey(s) && !recordHasHiddenColMembers)
					{
						//For each new member we update the attached header...
						css.PopulateRecord(memberRanges, rowsIndex, colsIndex, s, rowsPanel, colsPanel);
						// The column header at the section's last column (Location.X + Width - 1)
						// receives a copy of the current range tuple.
						Header targettedColHeader = matrix.ColumnHeaders[css.Location.X + css.Width - 1];
						targettedColHeader.RangeTuple = css.CurrentRangeInSlicer.Clone() as MemberRange[];
					}
				}
				#endregion
			}
			#endregion

			// This check comes after the header handling, so a record without a value can still
			// create headers but never places a value.
			if (matrix.Values.Length == 0 || matrix.Values[valueIndex] == null)
			{
				return;
			}

			#region At last we generate the ranges to "fill in" our empty report...

			// A value is placed only when neither axis has hidden members and both a row section
			// and a column section exist.
			if (!recordHasHiddenColMembers && !recordHasHiddenRowMembers)
			{
				if (crs != null && css != null)
				{
					Point coord = Point.Empty;
					// Each section converts its current record key to an index; the column section
					// gives X and the row section gives Y.
					coord.X = css.GetIndexFromRecordValue(css.CurrentRecordValue);
					coord.Y = crs.GetIndexFromRecordValue(crs.CurrentRecordValue);
					
					ValueRange newValue = matrix.Values[valueIndex] as ValueRange;
					Header hc = matrix.ColumnHeaders[coord.X];
					Header hr = matrix.RowHeaders[coord.Y];
					double doNumVal = 0;
					// The unmasked text is parsed with the serialization culture's number format,
					// allowing sign, decimal point, exponent, thousands separators and a trailing
					// sign. Non-numeric text skips the min/max update, but the value is still
					// stored.
					bool isNum = double.TryParse(newValue.UnMaskedValue, NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, CommonConstants.Serialization_Culture.NumberFormat, out doNumVal);
					if (isNum)
					{
						double val = doNumVal;
						// At valueIndex 0 both headers' extremes are reset, so the first numeric
						// value becomes both maximum and minimum. For example, 42 sets max and min
						// to 42, and a later 10 lowers only the minimum to 10.
						if (valueIndex == 0)
						{
							hc.MaximumValue = double.MinValue;
							hc.MinimumValue = double.MaxValue;
							hr.MaximumValue = double.MinValue;
							hr.MinimumValue = double.MaxValue;
						}
						if (val > hc.MaximumValue)
						{
							hc.MaximumValue = val;
						}
						if (val < hc.MinimumValue)
						{
							hc.MinimumValue = val;
						}
						if (val > hr.MaximumValue)
						{
							hr.MaximumValue = val;
						}
						if (val < hr.MinimumValue)
						{
							hr.MinimumValue = val;
						}
					}
					// Stored under the same "row_column" key form used for pointer keys, so row 3
					// and column 5 give "3_5". Generation is then reset to 0 and OnNewRange is
					// called directly with the coordinate.
					matrix[coord.Y.ToString() + "_" + coord.X.ToString()] = newValue;
					newValue.Generation = 0;
					//We fake a notification event...
					OnNewRange(newValue, null, coord);
				}
			}
			#endregion
		}

		public void OnNewValue(int backgroundIndex, ResultValue value)
		{
		}
		#endregion

		#region ClearEmptyMembersFromQuery
		/// <summary>
		/// Removes EmptyMember entries from every member slicer in the query's row and column
		/// sections by deleting the same index from the first parameter's value list. Counting k
		/// downward keeps the lower indexes valid after each RemoveAt. The code relies on Members
		/// and Parameters[0].Value sharing indexes.
		/// </summary>
		protected void ClearEmptyMembersFromQuery(Query query)
		{
			QuerySectionCollection rows = query.Rows;
			QuerySectionCollection columns = query.Columns;

			QuerySection section;
			MemberSlicer memberSlicer;

			for (int i = 0; i < rows.Count; i++)
			{
				section = rows[i];
				for (int j = 0; j < section.Slicers.Count; j++)
				{
					if (section.Slicers[j] is MemberSlicer)
					{
						memberSlicer = section.Slicers[j] as MemberSlicer;
						for (int k = memberSlicer.Members.Count - 1; k >= 0; k--)
						{
							if (memberSlicer.Members[k] is EmptyMember)
							{
								memberSlicer.Parameters[0].Value.RemoveAt(k);
							}
						}
					}
				}
			}

			for (int i = 0; i < columns.Count; i++)
			{
				section = columns[i];
				for (int j = 0; j < section.Slicers.Count; j++)
				{
					if (section.Slicers[j] is MemberSlicer)
					{
						memberSlicer = section.Slicers[j] as MemberSlicer;
						for (int k = memberSlicer.Members.Count - 1; k >= 0; k--)
						{
							if (memberSlicer.Members[k] is EmptyMember)
							{
								memberSlicer.Parameters[0].Value.RemoveAt(k);
							}
						}
					}
				}
			}
		}
		#endregion //ClearEmptyMembersFromQuery

		#region Refresh, IncrementalRefresh & InitiateReportExecutionFinished

		#region Refresh

		/// <summary>
		/// In the async path the report is marked locked before the sets are inserted, and it is
		/// not unlocked in this method. The synchronous path inserts from the query's own data
		/// source instead of the one passed in.
		/// </summary>
		public void InitiateAsyncBatchRefresh(DataSource dataSource, ArrayList rowSets, ArrayList colSets, ArrayList backgroundSets)
		{
			//just for test
			asyncBatchRefresh = true;
			if (this.asyncBatchRefresh)
			{
				LockForExecution();

				AsyncBatchInsertSets(dataSource, rowSets, colSets, backgroundSets);
			}
			else
			{
				BatchInsertSets(this.Query.DataSource, rowSets, colSets, backgroundSets);
			}
		}

		/// <summary>
		/// Same as the ArrayList overload, except that after insertion ae is invoked with this
		/// report when it is assigned.
		/// </summary>
		public void InitiateAsyncBatchRefresh(DataSource dataSource, Set[] rowSets, Set[] colSets, Set[] backgroundSets)
		{
			//just for test
			asyncBatchRefresh = true;
			if (this.asyncBatchRefresh)
			{
				LockForExecution();

				AsyncBatchInsertSets(dataSource, rowSets, colSets, backgroundSets);
				
				if (this.ae != null)
					ae(this);
			}
			else
			{
				BatchInsertSets(this.Query.DataSource, rowSets, colSets, backgroundSets);
			}
		}

		/// <summary>
		/// Uses the report's own RowSets, ColumnSets and BackgroundSets with the query's data
		/// source, then invokes ae when it is assigned.
		/// </summary>
		public void InitiateAsyncBatchRefresh()
		{
			//just for test
			asyncBatchRefresh = true;
			if (this.asyncBatchRefresh)
			{
				LockForExecution();

				AsyncBatchInsertSets(this.Query.DataSource, RowSets, ColumnSets, BackgroundSets);

				if (this.ae != null)
					ae(this);
			}
			else
			{
				BatchInsertSets(this.Query.DataSource, RowSets, ColumnSets, BackgroundSets);
			}
		}

		/// <summary>
		/// Synchronous insertion of the report's own sets from the query's data source; it does not
		/// set the lock flag.
		/// </summary>
		public void BatchRefresh()
		{
			BatchInsertSets(this.Query.DataSource, RowSets, ColumnSets, BackgroundSets);
		}

		/// <summary>
		/// Connects the query to the reader's data source first, then stores the reader in
		/// readerFromRemoteExecution before BatchRefresh runs. The lock flag is set only across
		/// these steps.
		/// </summary>
		public void BatchRefreshFromRemoteReader(IUalDataReader reader)
		{
			this.Query.ConnectToDataSource(reader.DataSource);
			
			this.LockForExecution();
			
			this.readerFromRemoteExecution = reader;
			BatchRefresh();
			
			this.UnlockAfterExecution();
		}

		/// <summary>
		/// Only sets a boolean; no waiting or thread coordination happens here.
		/// </summary>
		public void LockForExecution()
		{
			isLockedForExecution = true;
		}

		public void UnlockAfterExecution()
		{
			isLockedForExecution = false;
		}
		#endregion

		#region Incremental refresh
		/// <summary>
		/// Added to the current index at the start of IncrementalRefresh to form endOfIncrement,
		/// which becomes CurrentIncrementIndex once the iterator closes.
		/// </summary>
		public int IncrementSize
		{
			get
			{
				return incrementSize;
			}
			set
			{
				incrementSize = value;
			}
		}

		/// <summary>
		/// Incremented before each record and passed to OnNewRecord as valueIndex. Starting at -1
		/// makes the first record index 0, which resets the header minima and maxima.
		/// </summary>
		public int CurrentIncrementIndex
		{
			get
			{
				return currentIncrementIndex;
			}
			set
			{
				currentIncrementIndex = value;
			}
		}

		/// <summary>
		/// Pulls records from incrementalIterator and feeds them to OnNewRecord. When state
		/// requests a page limit, it returns early after that many pages; when the iterator closes,
		/// it finalises the grid.
		/// </summary>
		public void IncrementalRefresh()
		{
			IMatrixIterator tmpIncrementalIterator = incrementalIterator;
			int endOfIncrement = currentIncrementIndex + incrementSize;
			// The vertical panel range supplies rows and the horizontal one supplies columns. The
			// row panel range must exist, because it is dereferenced without a check.
			PanelRange tmpRowsPanelRange = matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
			PanelRange tmpColsPanelRange = matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
			int rowsIndex = 0, colsIndex = 0;
			// With no row dimensions the record is all columns, so rowsIndex is -1 and colsIndex
			// is 0. Otherwise rows start at 0 and columns follow the row dimensions, so 2 row
			// dimension ranges give colsIndex 2. No column panel or no column dimensions gives
			// colsIndex -1.
			if (tmpRowsPanelRange.DimensionRanges.Count == 0)
			{
				rowsIndex = -1;
				colsIndex = 0;
			}
			else
			{
				rowsIndex = 0;
				if (tmpColsPanelRange == null)
				{
					colsIndex = -1;
				}
				else
				{
					if (tmpColsPanelRange.DimensionRanges.Count == 0)
					{
						colsIndex = -1;
					}
					else
					{
						colsIndex = tmpRowsPanelRange.DimensionRanges.Count;
					}
				}
			}


			if (state != null)
			{
				state.Progress = 0;//puting the progress to zero at the first call
			}

			// popCount counts records that made the row panel taller, which marks a new row. count
			// counts processed records for throttling.
			int popCount = 0;
			int count = 0;


			//si l'etat est vide on resave l'apparence une seul fois.
			if (state != null && state.IsEmpty)
				Appearance.RestoreAlways();//reset all the coordinate , position of the sections

			// Number of pages completed during this call.
			int j = 0;
			while (tmpIncrementalIterator.MoveNext())
			{
				currentIncrementIndex++;

				// Uses the same emptiness rule as OnNewRecord.
				if (tmpIncrementalIterator.CurrentValue != null || !matrix.IgnoreEmptyValues)
				{
					// Because of the ||, a record is skipped only when it has both hidden row
					// members and hidden column members.
					if (!tmpIncrementalIterator.CurrentRecordHasHiddenRowMembers || !tmpIncrementalIterator.CurrentRecordHasHiddenColMembers)
					{
						// The row panel's height before the call is compared with its height
						// afterwards; any growth means the record opened a new row.
						int locationYBeforeChange = tmpRowsPanelRange.Panel.Height;

						
						OnNewRecord(tmpIncrementalIterator.CurrentRecord, currentIncrementIndex, false, rowsIndex, colsIndex, tmpIncrementalIterator.CurrentRecordHasHiddenRowMembers, tmpIncrementalIterator.CurrentRecordHasHiddenColMembers, tmpRowsPanelRange, tmpColsPanelRange);		
						
						count++;
						if (tmpRowsPanelRange.Panel.Height > locationYBeforeChange)
							popCount++;

						//page generated
						//si le nombre de page mis dans l'etat est egale a 0 alors on charge tous les records.
						if (state != null && (state.NumberOfPopulatedPagesPerCall > 0))
						{
							// When paging is active, every 500 processed records the thread sleeps
							// for 50 ms. count is reset only on this path.
							if (count == 500)//500 records are populated (I avoid to call the GC)
							{
								count = 0;
								System.Threading.Thread.Sleep(50);
							}
							//quand le nombre de pagepopulated egale la taille d'une page
							if (popCount == state.PageSize)
							{
								// When the new rows reach PageSize, CurrentPage advances by 1,
								// CurrentRow by PageSize and Progress by 1. Appearance is then
								// restored and progress is reported to the worker when one is set.
								popCount = 0;

								state.CurrentPage ++;
								state.CurrentRow += state.PageSize;
								state.Progress ++;

								//si le rapport est vide , on resave l'apparence. (Reset de toutes les hauteurs,coordonnes...)
								if (state != null && state.IsEmpty)
									Appearance.RestoreAlways();//reset all the coordinate , position of the sections
								else
								{
									Appearance.Restore();
									Appearance.FormattingTemplate.Prepare();
								}

								if (state != null && state.Worker != null)
								{
									state.Worker.ReportProgress(state.Progress, state.EventArgs);
								}

								j ++;
								// After NumberOfPopulatedPagesPerCall pages the call returns early
								// and leaves the iterator position for the next call. For example,
								// PageSize 50 with 2 pages per call returns after 100 new rows,
								// finishing with OnPagePopulationDone and a grid data refresh.
								if (j == state.NumberOfPopulatedPagesPerCall)
								{
									if (currentIncrementIndex == -1)
									{
										Clean();
									}
									else
									{
										OnPagePopulationDone();
										RefreshAttachedGridDataOnly();
									}
									return;
								}
							}
						}
					}
				}
			}
			
			// When the loop ends because the iterator is exhausted, appearance is restored the
			// same way as after a page.
			if (state != null && state.IsEmpty)
				Appearance.RestoreAlways();//reset all the coordinate , position of the sections
			else
			{
				Appearance.Restore();
				Appearance.FormattingTemplate.Prepare();
			}

			// Only a closed iterator finishes population: the page count advances,
			// CurrentIncrementIndex becomes endOfIncrement, and OnPopulationDone runs, or Clean
			// when that value is -1.
			if (tmpIncrementalIterator.IsClosed)
			{
				if (state != null)
					state.CurrentPage ++;

				currentIncrementIndex = endOfIncrement;
				if (currentIncrementIndex == -1)
				{
					Clean();
				}
				else
				{
					OnPopulationDone();
				}
			}
		}
		#endregion

		/// <summary>
		/// When z is assigned it is invoked with a success summary; the attached grid data is
		/// refreshed either way.
		/// </summary>
		public void InitiateReportExecutionFinished()
		{
			if (this.z != null)
			{
				this.z(this, new ReportExecutionFinishedEventArgs(ReportExecutionSummary.ExecutionSuccess));
			}
			RefreshAttachedGridDataOnly();
		}
		#endregion
	}
	#endregion
}
