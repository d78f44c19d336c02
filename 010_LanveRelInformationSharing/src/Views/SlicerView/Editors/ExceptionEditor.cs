/*
 * Wraps an ExceptionSummery child element in a slicer editor and keeps it in step with the
 * editor's Parameter. InitEditorElement creates and places the summary and subscribes to its
 * events. The other members that touch the summary assume InitEditorElement has already run. A
 * selection in the summary is written into the Parameter, and Assign then reads the parameter back
 * into the summary. A change in the summary's height resizes this editor and makes the parent view
 * lay itself out again.
 */
using System;
using System.Drawing;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.Views.SlicerView.Editors
{
	using System.Text;
	using Prism.Libraries.QuestionComposition.Data.Expressions;
	/// <summary>
	/// Summary description for ExceptionEditor.
	/// </summary>
	public class ExceptionEditor: SlicerEditorBase, IExceptionSummeryHost
	{
		/// <summary>
		/// The caption comes from the editors resource set, and the default value passed to the
		/// base is null.
		/// </summary>
		public ExceptionEditor( Canvas canvas, SlicerView s, Parameter param, ParameterDocument pDoc)
			: base(canvas, s, param, param.Name, ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "EXCEPTION_EDITOR_CAPTION"), null, pDoc)
		{		
		}

		/// <summary>
		/// Stays null until InitEditorElement runs and again after Dispose.
		/// </summary>
		private ExceptionSummery _exceptionSummery = null;

		public override void Dispose()
		{
			// The null check lets Dispose run more than once without touching a disposed summary.
			if (_exceptionSummery != null)
			{
				_exceptionSummery.SelectionChanged -= new AssignableHandler(ExceptionSummery_SelectionChanged);
				_exceptionSummery.Dispose();
				_exceptionSummery = null;
			}
			base.Dispose ();			
		}

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged (e);

			// Keeps the summary aligned with the editor's component area whenever the editor is
			// resized.
			_exceptionSummery.Location = EditorComponenetLocation();
			_exceptionSummery.Width = EditorComponentWidth;
		}

		public ISlicer EditedSlicer
		{
			get
			{
				return ParentView.Slicer;
			}
		}

		public override IntelliValueType SelectorWidgetType
		{
			get 
			{
				return IntelliValueType.Undefined;
			}
		}
		
		protected override int EditorComponentHeight
		{
			get
			{
				return _exceptionSummery.Height;
			}
		}

		public override EditorTypes EditorType
		{
			get
			{
				return EditorTypes.Exception;
			}
		}

		public override void UnAssign()
		{
			_exceptionSummery.Clear();
		}

		public override void Assign()
		{
			Parameter param = this.Parameter;
			// An unassigned parameter clears the summary instead of reading Value.
			if (!param.IsAssigned)
			{
				this.UnAssign();
				return;
			}
			// Only the first wrapped value is shown in the summary.
			_exceptionSummery.Update(param.Value.GetValuesWithWrappers[0]);
		}

		protected override void InitEditorElement()
		{
			// The summary gets this editor as its host, plus the parent view's query thread and
			// the canvas.
			_exceptionSummery = new ExceptionSummery(this, this.ParentView.QueryThread, Canvas);

			_exceptionSummery.SizeChanged +=new SizeChangedHandler(_exceptionSummery_SizeChanged);

			_exceptionSummery.Location = EditorComponenetLocation();
			_exceptionSummery.Width = EditorComponentWidth;

			_exceptionSummery.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;

			_exceptionSummery.SelectionChanged += new AssignableHandler(ExceptionSummery_SelectionChanged);

			this.Add(_exceptionSummery);
		}

		private void ExceptionSummery_SelectionChanged(IAssignable assignable)
		{
			Parameter param = this.Parameter;
			// A null selection unassigns the parameter. Any other selection is stored with its
			// wrappers, and Assign then pushes the stored value back into the summary.
			if (assignable == null)
			{
				param.Unassign();
				this.UnAssign();
			}
			else
			{
				param.Value.AssignWithWrappers(assignable);
				this.Assign();
			}
		}

		private void _exceptionSummery_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			Size pS = e.NewSize;
			// Width-only changes are ignored because the anchors already stretch the summary
			// horizontally.
			if (pS.Height != e.PreviousSize.Height)
			{

				Size s = this.Size;
				// The editor's height becomes the summary's bottom plus 4 pixels, so a summary
				// whose bottom is at 60 makes the editor 64 high.
				oSize.Height = _exceptionSummery.Bottom + 4;
				// The slicer element is recalculated before the enclosing AES view recomputes its
				// size.
				ParentView.RecalcElement();
				ParentView.ParentAESView.RecalcSize();
			}
		}	
	}
}
