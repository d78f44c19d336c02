/*
 * Provides a hidden, inert editor for the From parameter. It starts invisible, reports no
 * component height, and its Bottom sits 4 pixels above its Y, so it takes up no vertical space in
 * the slicer layout. Assign and InitEditorElement do nothing. UnAssign always throws
 * ApplicationException, so callers must not unassign this editor.
 */
using System;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Tools;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Expressions;

namespace LanveRel.InformationSharing.Views.SlicerView.Editors
{
    using System.Linq;
	/// <summary>
	/// Summary description for FromEditor.
	/// </summary>
	public class FromEditor: SlicerEditorBase
	{
		private const int cMaxMembersLength = 512;

		/// <summary>
		/// The string argument is ignored, and the caption is empty.
		/// </summary>
		public FromEditor(Canvas canvas, SlicerView s, Parameter param, string NOT_USED, object defaultValue, ParameterDocument pDoc)
			:base(canvas, s, param, param.Name, string.Empty, defaultValue, pDoc)
		{
			Visible = false;
		}

		public override int Bottom
		{
			// A Y of 100 gives a Bottom of 96, so whatever is laid out from this Bottom starts
			// above this editor.
			get{return Y - 4;}
		}

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
            base.OnSizeChanged(e);
        }

		protected override int EditorComponentHeight
		{
			get{return 0;}
		}

		public override IntelliValueType SelectorWidgetType
		{
			get 
			{
				return IntelliValueType.Undefined;
			}
		}
		
		public override EditorTypes EditorType
		{
			get
			{
				return EditorTypes.From;
			}
		}

		public override void UnAssign()
		{
			// Unassigning is rejected outright instead of being treated as a no-op.
			throw new ApplicationException("Cannot unassign from editor in SlicerView!");
		}

		public override void Assign()
		{
		}

		protected override void InitEditorElement()
		{
		}
	}
}
