using System;
using System.Drawing;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	/// <summary>
	/// One measured value of a "by" editor or a measure criteria: the measure combo on the left and
	/// the summary of the members that scope the measure on the right. The element shows the
	/// measured value it is given and reports the user's edits through MeasureChanged and
	/// MembersChanged; the host builds the new measured value and assigns it back.
	/// </summary>
	public class MeasuredValueSummeryElement : GraphicElementContainer, IMemberSummeryHost
	{
		public delegate void AssignableCollectionHandler(MeasuredValueSummeryElement sender, AssignableCollection data);

		private const int cHMargin = 2;
		private const int cVMargin = 2;
		private const int cMinMembersWidth = 100;

		private readonly ISlicerEditorsHost _host;
		private readonly SlicerDocument _slicerDocument;
		private readonly Prism.Runtime.AES.Host.Environment _env;
		private readonly MeasuredValueMeasuresCombo _measures;
		private readonly MemberSummery _members;
		private MeasuredValue _measuredValue;
		private bool _assigning;
		private int _lastMinWidth;

		/// <summary>The measure chosen in the combo (a collection of one measure).</summary>
		public event AssignableCollectionHandler MeasureChanged;
		/// <summary>The scope members chosen in the members summary.</summary>
		public event AssignableCollectionHandler MembersChanged;
		/// <summary>MinWidth changed (the measure caption or the members summary grew or shrank).</summary>
		public event EventHandler MinimalWidthChanged;

		public MeasuredValueSummeryElement(Canvas canvas, ISlicerEditorsHost host, MeasuredValue measuredValue, SlicerDocument slicerDocument, object owner, Prism.Runtime.AES.Host.Environment env)
			: base(canvas, measuredValue.UniqueID)
		{
			_host = host;
			_slicerDocument = slicerDocument;
			_env = env;
			Owner = owner;

			_measures = new MeasuredValueMeasuresCombo(canvas);
			_measures.Location = new Point(cHMargin, cVMargin);
			_measures.SelectionChanged += new SIComboSelectionChangedHandler(Measures_SelectionChanged);
			Add(_measures);
			_measures.Parent = this;

			_members = new MemberSummery(this, host.QueryThread, canvas, "All Members...");
			_members.SizeChanged += new SizeChangedHandler(Members_SizeChanged);
			Add(_members);

			SizeChanged += new SizeChangedHandler(This_SizeChanged);
			AssignMeasuredValue(measuredValue);
		}

		#region Public API

		/// <summary>The editor or criteria that holds this element.</summary>
		public object Owner { get; private set; }

		public ISlicerEditorsHost SlicerEditorsHost
		{
			get { return _host; }
		}

		public SlicerDocument ParentSlicerDocument
		{
			get { return _slicerDocument; }
		}

		public ISlicer Slicer
		{
			get { return _slicerDocument.Slicer; }
		}

		/// <summary>The measured value shown. Setting it only records it; AssignMeasuredValue also refreshes the view.</summary>
		public MeasuredValue MeasuredValue
		{
			get { return _measuredValue; }
			set { _measuredValue = value; }
		}

		/// <summary>Width needed to show the measure caption and the members summary side by side.</summary>
		public int MinWidth
		{
			get { return cHMargin * 3 + _measures.MinWidth + Math.Max(cMinMembersWidth, _members.Width); }
		}

		/// <summary>Shows a measured value: its measure (parameter 0) in the combo, its members (parameter 1) in the summary.</summary>
		public void AssignMeasuredValue(MeasuredValue measuredValue)
		{
			_measuredValue = measuredValue;
			_assigning = true;
			try
			{
				IMember measure = measuredValue.Parameters[0].IsAssigned ? measuredValue.Parameters[0].Value.AsIAssignable as IMember : null;
				if (measure != null)
					_measures.ResetSelection(new SIComboContainerItem(measure.Caption, ISImages.GetMemberImageSmall(measure), measure));
				_members.Refresh(MemberSelection);
			}
			finally
			{
				_assigning = false;
			}
			Relayout();
		}

		/// <summary>A measure was chosen (picked in the combo or dropped on it).</summary>
		public void TriggerMeasureUpdated(IMember measure)
		{
			if (measure == null)
				return;
			AssignableCollection data = new AssignableCollection();
			data.Add(measure);
			if (MeasureChanged != null)
				MeasureChanged(this, data);
		}

		/// <summary>
		/// A context menu command the holding editor did not handle. The element adds no menu items
		/// of its own, so it handles none.
		/// </summary>
		public bool OnMenuItemExecuted(object sender, EventArgs args)
		{
			return false;
		}

		public override void Dispose()
		{
			if (Disposed)
				return;
			_measures.SelectionChanged -= new SIComboSelectionChangedHandler(Measures_SelectionChanged);
			_members.SizeChanged -= new SizeChangedHandler(Members_SizeChanged);
			SizeChanged -= new SizeChangedHandler(This_SizeChanged);
			base.Dispose();
		}

		#endregion

		#region IMemberSummeryHost Members

		public bool CanSelect(IAssignable assignable)
		{
			if (assignable is Set)
				return !DataSourceDocument.IsDefinedWith(Slicer, (assignable as Set).Slicer);
			return true;
		}

		public DimensionColorMapper.ColorScheme Scheme
		{
			get { return _host.Scheme; }
		}

		public DataSourceDocument Datasource
		{
			get
			{
				// The slicer document's own data source, else its question's, else the slicer's.
				if (_slicerDocument.DataSourceDocument != null)
					return _slicerDocument.DataSourceDocument;
				LanveRel.InformationSharing.Documents.QuestionDocument question = _slicerDocument.Parent as LanveRel.InformationSharing.Documents.QuestionDocument;
				if (question != null && question.DataSourceDocument != null)
					return question.DataSourceDocument;
				if (Slicer.DataSource != null)
					return InformationSourceManagerDocument.GetManager().GetDataSource(Slicer.DataSource);
				return null;
			}
		}

		public IDimension Dimensionality
		{
			get { return Slicer.Dimensionality; }
		}

		public Prism.Runtime.AES.Host.Environment Environment
		{
			get { return _env; }
		}

		public string MembersPopupCaption
		{
			get { return "Select Members"; }
		}

		public AssignableCollection MemberSelection
		{
			get { return _measuredValue.Parameters[1].Value.GetValuesWithWrappers; }
		}

		public void InvokeMembersUpdated(AssignableCollection newVals)
		{
			_members.Refresh(newVals);
			if (MembersChanged != null)
				MembersChanged(this, newVals);
		}

		#endregion

		#region Drawing and layout

		protected override void RecalcGraphicsPath()
		{
			if (oGraphicsPath != null)
				oGraphicsPath.Dispose();
			oGraphicsPath = Prism.Runtime.Common.Drawing.CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, cHMargin);
			oPathBounds = oGraphicsPath.GetBounds();
		}

		/// <summary>The element's own background; the combo and the summary draw themselves on it.</summary>
		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			eg.Graphics.FillPath(GraphicEditorBase.cElementsBackBrush, oGraphicsPath);
		}

		private void Measures_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
		{
			if (_assigning || _measures.SelectedItems.IsEmpty)
				return;
			TriggerMeasureUpdated(_measures.SelectedItems[0].Tag as IMember);
		}

		private void Members_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			Relayout();
		}

		private void This_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (e.NewSize.Width != e.PreviousSize.Width)
				Relayout();
		}

		/// <summary>The combo takes its minimal width, the summary the rest; the height follows the taller child.</summary>
		private void Relayout()
		{
			_measures.Width = _measures.MinWidth;
			_members.Location = new Point(_measures.Right + cHMargin, cVMargin);
			_members.Width = Math.Max(cMinMembersWidth, Width - _members.Left - cHMargin);
			Height = Math.Max(_measures.Height, _members.Height) + cVMargin * 2;
			int min = MinWidth;
			if (min != _lastMinWidth)
			{
				_lastMinWidth = min;
				if (MinimalWidthChanged != null)
					MinimalWidthChanged(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
