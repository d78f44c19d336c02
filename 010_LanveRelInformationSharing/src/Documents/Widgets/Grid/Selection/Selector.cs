/*
 * Keeps the grid widget's list of selections and drives it from mouse events, XML persistence and
 * selections pushed in from outside. A mouse down creates or toggles a selection. Mouse moves then
 * stretch the newest selection's End, and mouse up fixes it and pushes it to the matrix through
 * SelectRangesCommand. In Data orientation, changes are also announced to the host through
 * ChangeWidgetDataCommand. BackupSelection and RestoreSelection carry the selected members across
 * a grid rebuild by way of _backup. The last entry of _selections is the one being dragged, and
 * _isActive and _isXoring hold the drag state between the three mouse handlers.
 */
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Commands;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Base.Exceptions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace LanveRel.InformationSharing.Documents.Widgets.Grid.Selection
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
	/// <summary>
	/// Owned by one GridDocument. Most methods reach the report, matrix and members document
	/// through that host, so they assume the host is set up.
	/// </summary>
	public class Selector
	{
		internal const int Span_Drawing_Padding = 5;
		internal const int Span_Drawing_Size	= 4;
		internal const int Span_Mouse_Size		= 6;

		/// <summary>
		/// Element and attribute names shared by Serialize and Deserialize; renaming them stops
		/// already saved documents from loading.
		/// </summary>
		internal const string XmlRoot = "Selector";
		internal const string XmlSelectionsNode = "Selections";
		internal const string XmlOrientationAtt = "Orientation";

		private GridDocument _host;	
		/// <summary>
		/// Set when a Ctrl+click toggled exclusion on existing selections instead of adding one;
		/// mouse move and mouse up then leave End alone.
		/// </summary>
		private bool _isXoring;
		/// <summary>
		/// True from mouse down until mouse up or Clear; IsActive also requires at least one
		/// selection.
		/// </summary>
		private bool _isActive;

		/// <summary>
		/// Both span flags are passed to SelectionBase.GetSelectionType on every mouse down and
		/// hover.
		/// </summary>
		private bool _allowRowSpanSelection;
		private bool _allowColumnSpanSelection;

		private SelectionOrientation _selectionOrientation;

		/// <summary>
		/// Order matters: the last element is CurrentSelection, the one that mouse moves resize.
		/// </summary>
		private List<SelectionBase> _selections;
		
		/// <summary>
		/// Last hover result from TryMouseMoveOnRange, reset to None by Clear.
		/// </summary>
		private SelectionBase.SelectionType _possibleSelection;
		/// <summary>
		/// Member sets saved by BackupSelection. RestoreSelection consumes them, and Add,
		/// ClearBackup or a pending scope selection drop them. While the backup holds sets,
		/// GetSelectedMembers reads from it instead of the live selections.
		/// </summary>
		private SetCollection _backup;

		#region Public Methods

		#region Constructors

		/// <summary>
		/// Orientation stays at the enum's default value until the setter or Deserialize changes
		/// it.
		/// </summary>
		internal Selector(GridDocument grid)
		{
			_host	= grid;
			_selections = new List<SelectionBase>();
			_allowRowSpanSelection = true;
			_allowColumnSpanSelection = true;
		}

		#endregion

		#endregion
		#region Public Properties


		#region AllowValueSelection

		public bool AllowValueSelection
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region IsDataSelection

		public bool IsDataSelection
		{
			get
			{
				return _selectionOrientation == SelectionOrientation.Data;
			}
		}

		#endregion

		#region SelectionOrientation

		/// <summary>
		/// A read-only host always reports Data here, but IsDataSelection and the methods below
		/// read the stored field, so they can still act in Layout mode.
		/// </summary>
		public SelectionOrientation SelectionOrientation
		{
			get
			{
				if (_host.ReadOnly)
				{
					return SelectionOrientation.Data;
				}
				return _selectionOrientation;
			}
			set
			{
				if (value == _selectionOrientation)
				{
					return;
				}

				// Outside initialization, switching to Layout first clears the host's selection;
				// switching to Data keeps it.
				if (!_host.IsInitializing && value == SelectionOrientation.Layout)
				{
					_host.ClearSelection(SelectionChangedSources.Creation,
						true, true, true);
				}
				_selectionOrientation = value;

				// Nothing is announced during initialization; after it, entering Data runs
				// ChangeWidgetDataCommand on the host, but only when Root is available.
				if (!_host.IsInitializing)
				{
					IIntelliApp iApp = _host.Root;
					if (iApp != null && value == SelectionOrientation.Data)
					{
						ChangeWidgetDataCommand command = (ChangeWidgetDataCommand)iApp.IntelliApp.CreateContextCommand(ChangeWidgetDataCommand.CommandName);
						command.Execute(_host);
					}
				}
			}
		}

		#endregion
		#region PossibleSelection

		public SelectionBase.SelectionType PossibleSelection
		{
			get
			{
				return _possibleSelection;
			}
		}

		#endregion

		#region IsEmpty

		public bool IsEmpty
		{
			get
			{
				return _selections.Count == 0;
			}
		}

		#endregion
		#region IsActive

		public bool IsActive
		{
			get
			{
				return !IsEmpty && _isActive;
			}
		}

		#endregion
		#region SelectionType

		/// <summary>
		/// Bitwise OR of every selection's Type; for example, one RowMembers and one Values
		/// selection yield RowMembers | Values. An empty list gives None.
		/// </summary>
		public SelectionBase.SelectionType SelectionType
		{
			get
			{
				if (_selections.Count == 0)
				{
					return SelectionBase.SelectionType.None;
				}
				SelectionBase.SelectionType selectionType = SelectionBase.SelectionType.None;
				for (int i = 0; i < _selections.Count; i++)
				{
					selectionType |= _selections[i].Type;
				}
				return selectionType;
			}
		}

		#endregion

		#region CurrentSelection

		/// <summary>
		/// Returns the newest selection, and only while a mouse drag is in progress.
		/// </summary>
		public SelectionBase CurrentSelection
		{
			get
			{
				if (!IsActive)
				{
					return null;
				}
				if (_selections.Count == 0)
				{
					return null;
				}
				return _selections[_selections.Count - 1];
			}
		}

		#endregion

		#region AllowColumnSpanSelection

		public bool AllowColumnSpanSelection
		{
			get
			{
				return _allowColumnSpanSelection;
			}
			set
			{
				_allowColumnSpanSelection = value;
			}
		}

		#endregion
		#region AllowRowSpanSelection

		public bool AllowRowSpanSelection
		{
			get
			{
				return _allowRowSpanSelection;
			}
			set
			{
				_allowRowSpanSelection = value;
			}
		}

		#endregion

		#region Selections

		/// <summary>
		/// AsReadOnly wraps the live list, so later adds and clears show through the returned
		/// collection.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<SelectionBase> Selections
		{
			get
			{
				return _selections.AsReadOnly();
			}
		}

		#endregion

		#endregion
		#region Public Methods

		/// <summary>
		/// Orientation is stored as its integer value. Selections are written only in Data
		/// orientation, under a Selections node whose count attribute Deserialize relies on.
		/// </summary>
		public void Serialize(XmlTextWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");
			writer.WriteStartElement(XmlRoot);
			writer.WriteAttributeString(XmlOrientationAtt, 
				((int)_selectionOrientation).ToString());
			if (IsDataSelection)
			{
				writer.WriteStartElement(XmlSelectionsNode);
				writer.WriteAttributeString("count", _selections.Count.ToString());
				for (int index = 0; index < _selections.Count; index++)
				{
					_selections[index].Serialize(writer);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		/// <summary>
		/// Assigns the field directly, bypassing the property setter, so no clearing or command
		/// runs. The reader must sit on the Selector element. Selections are appended to the
		/// existing list, not replacing it.
		/// </summary>
		public void Deserialize(XmlTextReader reader)
		{
			PrismNullArgumentException.VerifyNotNull(reader, "reader");
			DeserializationException.VerifyNode(reader, Selector.XmlRoot);

			_selectionOrientation = (SelectionOrientation)int.Parse(reader.GetAttribute(XmlOrientationAtt));
			if (IsDataSelection)
			{
				// Steps from Selector onto the Selections node, whose count tells how many
				// SelectionBase.Deserialize calls follow; each call must leave the reader at the
				// next item.
				reader.Read();
				int count = int.Parse(reader.GetAttribute("count"));
				if (count > 0)
				{
					reader.Read();
					for (int index = 0; index < count; index++)
					{
						_selections.Add(SelectionBase.Deserialize(reader, _host.Report));
					}
				}
				// These reads advance the reader past the Selections node and then past Selector.
				reader.Read();
			}
			reader.Read();
		}
		/// <summary>
		/// Gathers members from all selections into one list and groups them into sets. With no
		/// members, the old _backup is left unchanged rather than cleared.
		/// </summary>
		public void BackupSelection()
		{
			List<IMember> allMembers = new List<IMember>();

			#region Colectar todos los miembros de las selecciones

			for (int i = 0; i < _selections.Count; i++)
			{
				_selections[i].CollectMembers(allMembers);
			}

			#endregion

			if (allMembers.Count > 0)
			{
				_backup = SetTools.CreateGroups(allMembers, true);
			}
		}
		/// <summary>
		/// Replaces the selection with the members of the given sets, each member selected on its
		/// range like RestoreSelection does; members not shown in the grid are skipped. Used by
		/// GridDocument.SetSelection (selection pushed from other widgets or the scope).
		/// </summary>
		internal bool SelectMembers(SetCollection sets)
		{
			// Clears without notifying; the caller uses the returned flag to decide what to
			// announce.
			Clear(false);
			foreach (Set set in sets)
			{
				DimensionRange dReport = _host.Report.Matrix.GetDimensionRange(set.Dimensionality);
				if (dReport == null)
					continue;
				foreach (IMember member in set.Members.Members)
				{
					IMatrixRange range;
					// Members are looked up only under the dimension's first slicer range; hits
					// that are not MemberRange are skipped.
					if (!dReport.SlicerRanges[0].Children.TryGetValue(member.UniqueID, out range) || !(range is MemberRange))
						continue;
					MemberRange mr = range as MemberRange;
					// A member on a horizontal dimension becomes a column-member selection; any
					// other direction becomes a row-member selection.
					SelectionBase.SelectionType selectionType = (mr.SlicerRange.DimensionRange.Direction == LayoutDirection.horizontal) ?
						SelectionBase.SelectionType.SingleDimensionColumnMembersOnly : SelectionBase.SelectionType.SingleDimensionRowMembersOnly;
					// Each selection is anchored on the rectangle of the member's first cell, so
					// one member gives one single-cell selection.
					SelectionBase selection = SelectionBase.CreateSelection(selectionType, _host.Report, new Range(mr.Cells.FirstCell.GetRectangle()));
					if (selection != null)
						_selections.Add(selection);
				}
			}
			return _selections.Count > 0;
		}

		/// <summary>
		/// Rebuilds selections from _backup after the grid changed. It first collects the
		/// MemberRanges still present, then clears, then recreates one selection per range. A
		/// pending scope selection wins, and the backup is discarded unused.
		/// </summary>
		public void RestoreSelection()
		{
			if (_backup == null)
			{
				return;
			}

			if (ScopeContainerBehaviors.HasPendingSelection(_host))
			{
				_backup = null;
				return;
			}

			List<MemberRange> ranges = new List<MemberRange>();
			// Set when a dimension or member from the backup no longer appears in the grid, so the
			// restored selection is smaller than the saved one.
			bool missingRanges = false;
			foreach (Set set in _backup)
			{
				#region Recolectar los MemberRange para los miembros del set

				DimensionRange dReport = _host.Report.Matrix.GetDimensionRange(set.Dimensionality);
				if (dReport == null)
				{
					missingRanges = true;
					continue;
				}

				IMatrixRange range;

				foreach (IMember member in set.Members.Members)
				{
					if (!dReport.SlicerRanges[0].Children.TryGetValue(member.UniqueID, out range))
					{
						missingRanges = true;
						continue;
					}

					// A range that is found but is not a MemberRange is dropped silently and does
					// not count as missing.
					if (range is MemberRange)
					{
						ranges.Add(range as MemberRange);
					}
				}
				#endregion
			}

			// Clearing happens only after collection, because Clear deselects matrix ranges;
			// Clear(false) keeps the intermediate empty state from being announced.
			Clear(false);

			#region Recrear las selecciones

			foreach (MemberRange mr in ranges)
			{
				SelectionBase.SelectionType selectionType = (mr.SlicerRange.DimensionRange.Direction == LayoutDirection.horizontal) ?
				SelectionBase.SelectionType.SingleDimensionColumnMembersOnly : SelectionBase.SelectionType.SingleDimensionRowMembersOnly;

				SelectionBase selection = SelectionBase.CreateSelection(selectionType, _host.Report, new Range(mr.Cells.FirstCell.GetRectangle()));

				if (selection != null)
				{
					_selections.Add(selection);
				}
			}

			#endregion

			// Only a shrunken restore is announced; this runs in either orientation and assumes
			// Root is set.
			if (missingRanges)
			{
				ChangeWidgetDataCommand command = _host.Root.IntelliApp.CreateContextCommand(ChangeWidgetDataCommand.CommandName) as ChangeWidgetDataCommand;
				command.Execute(_host);
			}

			// The backup is single use; a second RestoreSelection call returns at once.
			_backup = null;
			
		}
		public void ClearBackup()
		{
			_backup = null;
		}
		/// <summary>
		/// Throws ObjectDisposedException once the host is disposed, even when nothing is selected.
		/// With no selections it returns without touching _isActive, _possibleSelection or the
		/// matrix.
		/// </summary>
		public void Clear(bool executeIntelliApp)
		{
			if (_host.Disposed)
			{
				throw new System.ObjectDisposedException("GridDocument");
			}

			if (_selections.Count == 0)
			{
				return;
			}

			_isActive = false;
			_possibleSelection = SelectionBase.SelectionType.None;
			_selections.Clear();
			// Clears the members document's ranges and the matrix selection so the views stop
			// showing the old state.
			_host.MembersDocument.ClearSelectedRanges();

			_host.MembersDocument.RefreshCommandsState();
			_host.Report.Matrix.DeselectRanges();

			// The data-change command runs only in Data orientation and only when the caller asks
			// for it.
			if (IsDataSelection)
			{
				if (executeIntelliApp)
				{
					ChangeWidgetDataCommand command = _host.Root.IntelliApp.CreateContextCommand(ChangeWidgetDataCommand.CommandName) as ChangeWidgetDataCommand;					
					command.Execute(_host);
				}
			}
		}
		/// <summary>
		/// Dropping _backup makes GetSelectedMembers read the new live selections. Passing !clear
		/// to SelectRangesCommand makes an added selection extend the matrix selection, while a
		/// replacing one starts it afresh.
		/// </summary>
		internal void Add(SelectionBase selection, bool clear, bool notifyIntelliApp, bool executeSelectRanges)
		{
			PrismNullArgumentException.VerifyNotNull(selection, "selection");
			_backup = null;
			if (clear)
			{
				Clear(false);
			}
			_selections.Add(selection);
			if (executeSelectRanges)
			{
				SelectRangesCommand.ExecuteFromSelection(_host, selection, !clear);
			}

			if (notifyIntelliApp)
			{
				if (IsDataSelection)
				{
					ChangeWidgetDataCommand command = (ChangeWidgetDataCommand)_host.Root.IntelliApp.CreateContextCommand(ChangeWidgetDataCommand.CommandName);
					command.Execute(_host);
				}
			}
		}

		/// <summary>
		/// Public entry point; it always notifies (Data orientation only).
		/// </summary>
		public void Add(SelectionBase selection, bool clear, bool executeSelectRanges)
		{
			Add(selection, clear, true, executeSelectRanges);
		}
		/// <summary>
		/// Returns members from _backup when present, else from the live selections. Measure and
		/// calculated members are removed unless includeMeasures is true. When selectedSet is
		/// given, it gets one set per non-measure RowsAvailable dimension the selection does not
		/// touch.
		/// </summary>
		public IEnumerable<IMember> GetSelectedMembers(bool includeMeasures, bool allDimension, SetCollection selectedSet)
		{
			List<IMember> measures;
			IEnumerable<IMember> filtered;

			measures = new List<IMember>();
			filtered = measures;
			
			#region Getting all the selection members

			if (_backup != null && _backup.Count > 0)
			{
				// Reads each backed-up set's first slicer parameter as the member list; this cast
				// assumes every set's Members is a SlicerBase.
				measures.AddRange(
					from set in _backup.OfType<Set>()
					from member in ((System.Collections.IEnumerable)((SlicerBase)set.Members).Parameters[0].Value).OfType<IMember>()
					select member);
			}
			else
			{
				foreach (SelectionBase selection in Selections)
				{
					selection.CollectMembers(measures);
				}
			}

			#endregion

			if (!includeMeasures)
			{
				filtered = measures.Where(m => m.ParentDimension.DimensionType != DimensionTypes.Measure &&
					!(m is CalculatedMember));
			}

			// Built from the unfiltered list, so dimensions of dropped calculated members still
			// count as covered.
			Dictionary<string, bool> selectionDimensions =
				measures.Select(m => m.ParentDimension).Distinct().ToDictionary(
				d => d.UniqueID,
				d => true);

			if (selectedSet != null)
			{
				DimensionDictionary reportDims = _host.GetDimensions(PanelType.RowsAvailable);
				// Example: members from Product only, with Product, Time and Measures available,
				// add one set for Time: all its members when allDimension is true, else the
				// report's existing set for Time.
				foreach (IDimension dimension in reportDims.Where(d =>
					d.DimensionType != DimensionTypes.Measure &&
					!selectionDimensions.ContainsKey(d.UniqueID)))
				{
					if (allDimension)
					{
						selectedSet.Add(SetTools.CreateAllMembersSet(dimension));
					}
					else
					{
						selectedSet.Add(_host.Report.FindSetByDimensionality(dimension));
					}
				}
			}

			// The filter is deferred and runs each time the result is enumerated.
			return filtered;
		}
		/// <summary>
		/// A selection counts as a span if its flag says so or if its class derives from
		/// SpanSelectionBase.
		/// </summary>
		public bool HasSpanSelection()
		{
			for (int i = 0; i < _selections.Count; i++)
			{
				if (_selections[i].IsSpanSelection)
				{
					return true;
				}
				if (_selections[i] is SpanSelectionBase)
				{
					return true;
				}
			}
			return false;
		}
		public RangeTypes GetSelectedRangeTypes()
		{
			// Combines the range-type flags of all selections; 0 when empty.
			RangeTypes rangeTypes = 0;
			for (int i = 0; i < _selections.Count; i++)
			{
				rangeTypes |= _selections[i].GetMatrixRanges().GenerateRangeTypes();
			}
			return rangeTypes;
		}
		/// <summary>
		/// A MemberRange matches by its member being among a selection's members; any other range
		/// matches by key in the selection's matrix ranges.
		/// </summary>
		public List<SelectionBase> GetSelections(IMatrixRange range)
		{
			PrismNullArgumentException.VerifyNotNull(range, "range");
			List<SelectionBase> selections = new List<SelectionBase>();
			for (int i = 0; i < _selections.Count; i++)
			{
				if (range is MemberRange)
				{
					List<IMember> members = new List<IMember>();
					_selections[i].CollectMembers(members);
					if (!members.Contains((range as MemberRange).Member))
					{
						continue;
					}
				}
				else
				{
					MatrixRangeCollection matrixRanges = _selections[i].GetMatrixRanges();
					if (matrixRanges == null || !matrixRanges.ContainsKey(range.Key))
					{
						continue;
					}
				}
				selections.Add(_selections[i]);
			}
			return selections;
		}
		/// <summary>
		/// Union of all selections' matrix ranges, with each range kept once, in order of first
		/// appearance.
		/// </summary>
		public MatrixRangeCollection GetSelectedRanges()
		{
			MatrixRangeCollection result = new MatrixRangeCollection();
			for (int i = 0; i < _selections.Count; i++)
			{
				MatrixRangeCollection matrixRanges = _selections[i].GetMatrixRanges();
				if (matrixRanges == null)
				{
					continue;
				}
				for (int j = 0; j < matrixRanges.Count; j++)
				{
					if (!result.Contains(matrixRanges[j]))
					{
						result.Add(matrixRanges[j]);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Sums per-selection counts without removing duplicates, so it can exceed
		/// GetSelectedRanges().Count when selections overlap.
		/// </summary>
		public int GetCountSelectedRanges()
		{
			int count = 0;
			for (int i = 0; i < _selections.Count; i++)
			{
				count += _selections[i].CountMatrixRanges();
			}
			return count;
		}
		/// <summary>
		/// The orientation flag is passed through so each selection can test containment in data or
		/// layout terms.
		/// </summary>
		public bool IsSelected(LanveRel.Visualization.SIGrid.Position position)
		{
			for (int i = 0; i < _selections.Count; i++)
			{
				if (_selections[i].Contains(position, IsDataSelection))
				{
					return true;
				}
			}
			return false;
		}
		public bool IsSelected(IMatrixRange range, LanveRel.Visualization.SIGrid.Position position)
		{
			return IsSelected(position);
		}

		/// <summary>
		/// Maps span types to the grid's spanned cursors and whole-grid types to Arrow. Any type
		/// not listed gets Default.
		/// </summary>
		public static System.Windows.Forms.Cursor CursorFromSelectionType(SelectionBase.SelectionType selectionType)
		{
			System.Windows.Forms.Cursor cursor = System.Windows.Forms.Cursors.Default;
			switch (selectionType)
			{
			case SelectionBase.SelectionType.All:
			case SelectionBase.SelectionType.AllTopHeaders:
			case SelectionBase.SelectionType.AllHeaders:
				cursor = System.Windows.Forms.Cursors.Arrow;
				break;
			case SelectionBase.SelectionType.SpannedColumn:
			case SelectionBase.SelectionType.SpannedColumnMembers:
			case SelectionBase.SelectionType.SpannedColumnValues:
				cursor = GridView.GetHorizontalSpannedSelectionCursor();
				break;
			case SelectionBase.SelectionType.SpannedRow:
				cursor = GridView.GetVerticalSpannedSelectionCursor();
				break;
			case SelectionBase.SelectionType.Values:
			case SelectionBase.SelectionType.TopHeaders:
			case SelectionBase.SelectionType.RowMembers:
				cursor = System.Windows.Forms.Cursors.Default;
				break;
			}
			return cursor;
		}

		#region GetEndPosition

		/// <summary>
		/// Clamps the mouse range into the bounds allowed for the selection's type. By default the
		/// bounds are the whole grid. Rows below FixedRows and columns below RowSets.Count are the
		/// fixed rows and member columns that each case includes or excludes. Returns Range.Empty
		/// when there is no selection type or no start.
		/// </summary>
		private Range GetEndPoisition(GridMouseEvent e,
			SelectionBase selection,
			Range startPosition)
		{
			if (selection == null || selection.Type == SelectionBase.SelectionType.None)
			{
				return Range.Empty;
			}

			if (startPosition.IsEmpty())
			{
				return Range.Empty;
			}

			int minLeft = 0;
			int maxRight = e.Grid.Columns.Count - 1;

			int minTop = 0;
			int maxBottom = e.Grid.Rows.Count - 1;

			int lastFixedRow = e.Grid.FixedRows - 1;
			int membersCount = _host.Report.RowSets.Count;

			switch (selection.Type)
			{
				#region SelectionType.RowMembers

				case SelectionBase.SelectionType.RowMembers:
				minTop = e.Grid.FixedRows;
				maxRight = membersCount - 1;
				break;

				#endregion

				#region SelectionType.SpannedColumn

				case SelectionBase.SelectionType.SpannedColumn:
				minTop = startPosition.Top;
				maxBottom = lastFixedRow;
				break;

				#endregion

				#region SelectionType.SpannedRow

				case SelectionBase.SelectionType.SpannedRow:
				minLeft = startPosition.Left;
				maxRight = startPosition.Right;
				minTop = e.Grid.FixedRows;
				break;

				#endregion

				#region SelectionType.SpannedColumnMembers

				case SelectionBase.SelectionType.SpannedColumnMembers:
				maxRight = membersCount - 1;
				minTop = lastFixedRow + 1;
				break;

				#endregion

				#region SelectionType.TopHeaders

				case SelectionBase.SelectionType.TopHeaders:
				maxBottom = lastFixedRow;
				break;

				#endregion

				#region SelectionType.Values

				// Example: FixedRows 2 and 3 row sets give minTop 2 and minLeft 3, so a mouse
				// range at row 0, column 1 is clamped to row 2, column 3.
				case SelectionBase.SelectionType.Values:
				minTop = lastFixedRow + 1;
				minLeft = membersCount;
				break;

				#endregion

				#region SelectionType.SpannedColumnValues

				case SelectionBase.SelectionType.SpannedColumnValues:
				minLeft = membersCount;
				minTop = lastFixedRow + 1;
				break;

				#endregion

				#region SelectionType.SingleDimensionRowMembersOnly

				// Single-dimension and single-value types lock the column, the row or both to the
				// start cell, so dragging can move only along the free axis.
				case SelectionBase.SelectionType.SingleDimensionRowMembersOnly:
				minTop = lastFixedRow + 1;
				Position spos = startPosition.Start;
				minLeft = maxRight =  spos.Column;
				break;

				#endregion

				#region SelectionType.SingleDimensionColumnMembersOnly

				case SelectionBase.SelectionType.SingleDimensionColumnMembersOnly:
				minLeft = membersCount;
				Position gos = startPosition.Start;
				maxBottom = minTop = gos.Row;
				break;

				#endregion

				#region SelectionType.SingleValue

				case SelectionBase.SelectionType.SingleValue:
				Position pos = startPosition.Start;
				minLeft = maxRight = pos.Column;
				maxBottom = minTop = startPosition.Start.Row;
				break;

				#endregion
			}

			// Every edge is clamped the same way: first raised to the minimum, then cut to the
			// maximum.
			int top = System.Math.Min(maxBottom, System.Math.Max(minTop, e.Range.Top));
			int bottom = System.Math.Min(maxBottom, System.Math.Max(minTop, e.Range.Bottom));
			int left = System.Math.Min(maxRight, System.Math.Max(minLeft, e.Range.Left));
			int right = System.Math.Min(maxRight, System.Math.Max(minLeft, e.Range.Right));

			return new Range(top, left, bottom, right);
		}

		#endregion
		#endregion
		#region Internal Methods

		/// <summary>
		/// Starts a selection on press. In Data orientation, clicks on empty or subtotal ranges and
		/// None types are ignored. The selection type is computed before the null-range check.
		/// </summary>
		internal void InvokeMouseDown(GridMouseEvent e)
		{
			this._isXoring = false;


			SelectionBase.SelectionType selectionType = SelectionBase.GetSelectionType(
					_host,
					e.MatrixRange,
					e.Position,
					e.SelectionCellPosition,
					e.Grid.CustomScrollIndex.Y,
					_allowColumnSpanSelection,
					_allowRowSpanSelection);

			if (e.MatrixRange == null)
			{
				return;
			}
			if (IsDataSelection)
			{
				if (e.IsEmptyRangeEvent || e.IsSubTotalEvent)
				{
					return;
				}
			}
			if (IsDataSelection && selectionType == SelectionBase.SelectionType.None)
			{
				return;
			}
			// A non-left click on an existing selection keeps it and does nothing more; elsewhere
			// it clears and starts anew.
			if (e.Button != MouseButtons.Left)
			{
				if (!IsSelected(e.MatrixRange, e.Position))
				{
					Clear(false);
				}
				else
				{
					return;
				}
			}
			// Only a plain Ctrl (an exact ModifierKeys match) in Data orientation keeps the
			// earlier selections; every other case starts over.
			if (Control.ModifierKeys != Keys.Control || !IsDataSelection)
			{
				Clear(false);
			}
			_isActive = true;
			
			// Ctrl+click inside existing selections toggles exclusion of the clicked range on each
			// one and creates nothing new.
			if (Control.ModifierKeys == Keys.Control && IsDataSelection)
			{
				var itemsToDelete = Selections
					.Where(s => s.Contains(e.Position, true));

				if (itemsToDelete.Count() > 0)
				{
					foreach (var item in itemsToDelete)
					{
						item.ToggleExclusion(e.Range);
					}
					this._isXoring = true;
					e.Handled = true;
				}
			}

			if (!e.Handled)
			{
				SelectionBase selection = SelectionBase.CreateSelection(selectionType, _host.Report, e.Range);
				e.Cursor = Selector.CursorFromSelectionType(selectionType);
				_selections.Add(selection);
				// Layout orientation pushes ranges to the matrix at once. Data orientation only
				// records the column tuple of the start column and defers range selection to mouse
				// up.
				if (!IsDataSelection)
				{
					SelectRangesCommand.ExecuteFromSelection(_host, selection, false);
				}
				else
				{
					_host.Report.Matrix.SelectedColumnTuple =
						_host.Report.Matrix.GetRangeTupleByColumn(selection.Start.Start.Column, RangeTypes.HorizontalMembers);
				}
				e.Handled = true;
			}
		}

		

		/// <summary>
		/// Stretches the newest selection while dragging, but not after a Ctrl toggle.
		/// </summary>
		internal void InvokeMouseMoveWhenActive(GridMouseEvent e)
		{
			if (!IsActive)
			{
				return;
			}
			if (_isXoring)
			{
				return;
			}
			SelectionBase currentSelection = CurrentSelection;
			e.Cursor = Selector.CursorFromSelectionType(currentSelection.Type);
			// Within the same range only the cursor is refreshed.
			if (!e.IsNewRange)
			{
				e.Handled = true;
				return;
			}
			// Invalidates the old area before changing End and the new area after it, so both
			// shrinking and growing are repainted.
			List<Range> allRanges = currentSelection.GetAllRanges();
			for (int i = 0; i < allRanges.Count; i++)
			{
				e.UnionInvalidationRange(allRanges[i]);
			}
			currentSelection.End = GetEndPoisition(e, currentSelection, currentSelection.Start);
			e.Handled = true;

			if (!IsDataSelection)
			{
				SelectRangesCommand.ExecuteFromSelection(_host, currentSelection, false);
			}

			allRanges = currentSelection.GetAllRanges();
			for (int i = 0; i < allRanges.Count; i++)
			{
				e.UnionInvalidationRange(allRanges[i]);
			}
		}

		/// <summary>
		/// Ends the drag: it fixes End (unless toggling) and pushes the selection to the matrix. In
		/// Data orientation it also runs ChangeWidgetDataCommand.
		/// </summary>
		internal void InvokeMouseUp(GridMouseEvent e)
		{
			if (!IsActive)
			{
				return;
			}
			SelectionBase currentSelection = CurrentSelection;
			if (!_isXoring)
			{
				currentSelection.End = GetEndPoisition(e, currentSelection, currentSelection.Start);
			}

			e.Handled = true;
			_isActive = false;

			if (IsDataSelection)
			{
				SelectRangesCommand.ExecuteFromSelection(_host, currentSelection, false);
				ChangeWidgetDataCommand command = _host.Root.IntelliApp.CreateContextCommand(ChangeWidgetDataCommand.CommandName) as ChangeWidgetDataCommand;					
				command.Execute(_host);
			}
			else
			{
				SelectRangesCommand.ExecuteFromSelection(_host, currentSelection, false);
			}
		}

		/// <summary>
		/// Hover handling: records what a click here would select and shows the matching cursor;
		/// the event counts as handled only when a selection is possible.
		/// </summary>
		internal void TryMouseMoveOnRange(GridMouseEvent e)
		{
			_possibleSelection = SelectionBase.GetSelectionType(
				_host,
					e.MatrixRange,
					e.Position,
					e.SelectionCellPosition,
					e.Grid.CustomScrollIndex.Y,
					_allowColumnSpanSelection,
					_allowRowSpanSelection);
			e.Cursor = Selector.CursorFromSelectionType(_possibleSelection);
			e.Handled = !(_possibleSelection == SelectionBase.SelectionType.None);
		}

		#endregion
		#region DrawCurrentSelection

		internal void DrawCurrentSelection(Graphics g, Range clipRange)
		{
		}
		#endregion
	}
}
