/*
 * Edits one text-match criterion in a filter editor through three parts: a caption naming the
 * dimension, a dropdown of eight match kinds, and a text box for the search term. Assign reads an
 * operator from the criteria document, maps its function and equals flag onto a dropdown item, and
 * fills the text box. Changes flow back the other way. A new selection builds a fresh
 * EqualsToOperator and passes it to FireUpdateCriteria, and edited text goes through
 * FireSetCriteriaParameter when the text box loses focus. RecalcCriteriaElements places the combo
 * and the text box under the caption, and Dispose detaches the event handlers.
 */
using System;
using System.Drawing;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;

using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;


namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class LabelCriteria : CriteriaElementBase
	{
		/// <summary>
		/// Fixed combo width; ElementWidth and the text box x position of 112 (8 + 100 + 4) are
		/// both derived from it.
		/// </summary>
		const int ComboWidth = 100;

		SITextElement _caption;
		SIList _dropdown;
		SIComboContainer _combo;
		SITextBox _textbox;

		bool _freezed = false;
		/// <summary>
		/// Text captured when the text box gains focus; FocusLost compares against it so an
		/// unchanged text sends no update.
		/// </summary>
		string _textPrevValue;

		/// <summary>
		/// Each item pairs a display string with a function instance. A negated kind uses the same
		/// function type as its positive kind, and the two differ only in the equals flag that
		/// InvokeUpdateExpression sets.
		/// </summary>
		TextualListItem _startsWithNode;
		TextualListItem _endsWithNode;
		TextualListItem _containsNode;
		TextualListItem _equalsNode;
		TextualListItem _notEqualsNode;
		TextualListItem _notStartsWithNode;
		TextualListItem _notEndsWithNode;
		TextualListItem _notContainsNode;

		public LabelCriteria(Visualization.Canvas.Canvas canvas, OperatorBase op, CriteriaGroup parent)
			: base(canvas, op, parent)
		{
			ComboContainerMultiLineView view = new ComboContainerMultiLineView(canvas);
			view.LineCreator = new TextLineCreator(view);
			
			_combo = new SIComboContainer(canvas);
			_combo.Size = new Size(ComboWidth, 22);
			_combo.AutoScale = false;
			_combo.View = view;
			_combo.FocusedBackColor = _combo.BackColor = GraphicEditorBase.cElementsBackColor;
			_combo.MouseOverBackColor = GraphicEditorBase.cElementHoverColor;
			_combo.ClearDropDownElementWhenComboClosed = false;
			// Both handlers are detached again in Dispose.
			_combo.SelectionChanged += Combo_SelectionChanged;
			_combo.AfterDraw += Combo_AfterDraw;

			_dropdown = new SIList(canvas);
			_dropdown.HighLightItems = true;
			_dropdown.DisplaySelection = false;
			_dropdown.ShowImages = false;
			_dropdown.ShowHorizontalScrollBar = false;
			_combo.DroppedDownElement = _dropdown;

			_containsNode = new TextualListItem(TextSearchType.Contains.GetDisplayString(), new ContainsFunction());
			_notContainsNode = new TextualListItem(TextSearchType.NotContains.GetDisplayString(), new ContainsFunction());
			_notEndsWithNode = new TextualListItem(TextSearchType.NotEndsWith.GetDisplayString(), new EndsWithFunction());
			_notStartsWithNode = new TextualListItem(TextSearchType.NotStartsWith.GetDisplayString(), new BeginsWithFunction());
			_endsWithNode = new TextualListItem(TextSearchType.EndsWith.GetDisplayString(), new EndsWithFunction());
			_equalsNode = new TextualListItem(TextSearchType.Equals.GetDisplayString(), new EqualsFunction());
			_notEqualsNode = new TextualListItem(TextSearchType.NotEquals.GetDisplayString(), new EqualsFunction());
			_startsWithNode = new TextualListItem(TextSearchType.StartsWith.GetDisplayString(), new BeginsWithFunction());
			

			_dropdown.Items.Add(_containsNode);
			_dropdown.Items.Add(_notContainsNode);
			_dropdown.Items.Add(_notEndsWithNode);
			_dropdown.Items.Add(_notStartsWithNode);
			_dropdown.Items.Add(_endsWithNode);
			_dropdown.Items.Add(_equalsNode);
			_dropdown.Items.Add(_notEqualsNode);
			_dropdown.Items.Add(_startsWithNode);

			this.Add(_combo);
			
			_combo.ResetSelection(_containsNode);

			_textbox = new SITextBox(canvas);
			_textbox.VerticalPadding = 3;
			_textbox.BackColor = GraphicEditorBase.cElementsBackColor;
			_textbox.MouseOverBackColor = _textbox.FocusedBackColor = ThemedColors.Office2007GroupHighlightColors[3];
			_textbox.FocusGained += Textbox_FocusGained;
			_textbox.FocusLost += Textbox_FocusLost;

			this.Add(_textbox);

			_caption = new SITextElement(canvas);
			_caption.Location = new Point(8, 8);
			_caption.Highlight = false;
			_caption.DrawShadow = false;
			_caption.AutoScale = true;
			_caption.VerticalPadding = 0;
			_caption.HorizontalPadding = 0;
			_caption.Text = "...";
			this.Add(_caption);

			// The layout is an 8 top margin, then the caption, a 4 gap, the 22-high combo and an 8
			// bottom margin. With a 13-high caption: 13 + 22 + 16 + 4 = 55.
			this.Height = this._caption.Height + 22 + 16 + 4;

			// Runs last because it writes into _combo and _textbox and triggers layout, which
			// needs both to exist.
			Assign(op);
		}

		private Point CaptionPosition
		{
			get { return new Point(8, 8); }
		}

		private int ElementWidth
		{
			// At the 160 minimum width: 160 - 16 - 100 - 4 = 40. The box then spans x 112 to 152,
			// leaving 8 pixels on the right.
			get { return Width - 16 - ComboWidth - 4; }
		}

		private Point ElementPosition
		{
			get { return new Point(112, 4 + this._caption.Bottom); }
		}

		private Point ComboPosition
		{
			get { return new Point(8, 4 + this._caption.Bottom); }
		}

		/// <summary>
		/// The equals flag selects the positive or the negated group, and the function type selects
		/// the item within it. For example, BeginsWithFunction with false returns
		/// _notStartsWithNode. Any other function type throws NotSupportedException.
		/// </summary>
		private SIComboContainerItem ExpressionToComboSelection(OperatorBase op)
		{
			IFunction func = CriteriaDocument.GetFunction(op);
			bool isEquals = (bool)CriteriaDocument.GetEquationValue(op);

			if (isEquals)
			{
				if (func is ContainsFunction)
				{
					return _containsNode;
				}
				else if (func is BeginsWithFunction)
				{
					return _startsWithNode;
				}
				else if (func is EndsWithFunction)
				{
					return _endsWithNode;
				}
				else if (func is EqualsFunction)
				{
					return _equalsNode;
				}
			}
			else
			{
				if (func is ContainsFunction)
				{
					return _notContainsNode;
				}
				else if (func is BeginsWithFunction)
				{
					return _notStartsWithNode;
				}
				else if (func is EndsWithFunction)
				{
					return _notEndsWithNode;
				}
				else if (func is EqualsFunction)
				{
					return _notEqualsNode;
				}
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Builds a new operator instead of editing the current one. Parameter 1 gets the equals
		/// flag, and parameter 0 gets a new instance of the selection Tag's type, which needs a
		/// parameterless constructor. Negation is decided by comparing item identity, not display
		/// text.
		/// </summary>
		private void InvokeUpdateExpression(SIComboContainerItem selection)
		{
			EqualsToOperator op = new EqualsToOperator();
			bool equals = true;

			if (selection.OriginalItem == _notEqualsNode ||
				selection.OriginalItem == _notContainsNode ||
				selection.OriginalItem == _notStartsWithNode ||
				selection.OriginalItem == _notEndsWithNode)
			{
				equals = false;
			}

			op.Parameters[1].Assign(new IAssignable[] { (StaticBoolean)equals });
			IAssignable func = Activator.CreateInstance(selection.Tag.GetType()) as IAssignable;
			op.Parameters[0].Assign(func);

			ParentFilterEditor.FireUpdateCriteria(CriteriaDocument, op);
		}

		/// <summary>
		/// Text recognized as a placeholder link becomes a placeholder assignable; anything else is
		/// stored as a static string in parameter 0, tagged with this element's EID.
		/// </summary>
		private void InvokeUpdateText(string text)
		{
			IAssignable value = null;
			if (CriteriaDocument.IsAssignablesPlceholderLink(text))
			{
				value = CriteriaDocument.CreateAssignablePlceholder(text);
			}
			else
			{
				value = (StaticString)text;
			}

			ParentFilterEditor.FireSetCriteriaParameter(CriteriaDocument, 0, value, this.EID);
		}

		/// <summary>
		/// The Disposed guard makes repeated calls harmless. Handlers are removed before base
		/// disposal so the children no longer call back into this element.
		/// </summary>
		public override void Dispose()
		{
			if (this.Disposed)
			{ return; }

			if (_combo != null)
			{
				_combo.AfterDraw -= Combo_AfterDraw;
				_combo.SelectionChanged -= Combo_SelectionChanged;
			}
 
			if (_textbox != null)
			{
				_textbox.FocusGained -= Textbox_FocusGained;
				_textbox.FocusLost -= Textbox_FocusLost;
			}

			base.Dispose();
		}

		#region Overriden Methods

		public override int Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				// Clamps to CriteriaMinWidth: setting 120 yields 160. The base setter runs only
				// when the clamped value differs from oSize.Width.
				int newValue = Math.Max(value, this.CriteriaMinWidth);

				if (newValue != this.oSize.Width)
				{
					base.Width = newValue;
				}
			}
		}

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			// The text box path is drawn relative to the box, so the transform is moved to the
			// box's location and the cloned original is restored afterwards.
			System.Drawing.Drawing2D.Matrix oldTransform = eg.Graphics.Transform.Clone();
			eg.Graphics.TranslateTransform(this._textbox.X, this._textbox.Y);
			eg.Graphics.DrawPath(this.ParentFilterEditor.ParentElement.Scheme.LineDark1, this._textbox.GraphicsPath);
			eg.Graphics.Transform = oldTransform;
		}

		protected override void OnEnableChanged(EventArgs e)
		{
			base.OnEnableChanged(e);
			// Keeps both child controls in step with this element's enabled state.
			this._combo.Enabled = this._textbox.Enabled = this.Enabled;
		}

		/// <summary>
		/// A null dimension resets the caption to "...". Otherwise the dimension is assigned to the
		/// current function's "Dimension Expression" parameter and the caption becomes
		/// "&lt;caption&gt; Label". Both cases repaint.
		/// </summary>
		internal override void InvokeDimensionalityAssigned(IDimension dimension)
		{
			if (dimension == null)
			{
				_caption.Text = "...";
			}
			else
			{
				EqualsToOperator eto = CriteriaDocument.Operator as EqualsToOperator;
				IFunction func = eto.Parameters[0].Value.AsIAssignable as IFunction;
				((IParameterized)func).Parameters["Dimension Expression"].Assign(dimension);

				_caption.Text = dimension.Caption +" Label";
			}

			this.Invalidate();
		}

		#endregion

		#region ICriteriaElementBase Members

		internal override int CriteriaMinWidth
		{
            get
            {
                return 160;
            }
		}

		/// <summary>
		/// Adopts the operator's UniqueID as EID when it differs, then syncs the combo and
		/// afterwards the text box from the same operator.
		/// </summary>
		internal override void Assign(Libraries.QuestionComposition.Data.Expressions.OperatorBase val)
		{
			if (!this.EID.Equals(val.UniqueID))
			{
				this.EID = val.UniqueID;
			}

			_combo.ResetSelection(ExpressionToComboSelection(val));

			Assign(1, CriteriaDocument.GetLabelCriteriaTermParameterValue(val));
		}

		internal override void Assign(int index, IAssignable val)
		{
			// Whatever index is passed, the value lands in the text box, followed by relayout and
			// repaint.
			_textbox.Text = val.ToString();

			this.RecalcCriteriaElements();
			this.Invalidate();
		}

		/// <summary>
		/// Returns false when nothing is selected. Otherwise it matches only if the selected item
		/// is the one val maps to and the text equals val's term text, which counts as empty when
		/// val has none.
		/// </summary>
		internal override bool Equals(OperatorBase val)
		{
			if (_combo.SelectedItems.IsEmpty)
			{
				return false;
			}

			string textStr = String.Empty;
			IAssignable textCompValue = CriteriaDocument.GetLabelCriteriaTermParameterValue(val);
			if (textCompValue != null)
			{
				textStr = textCompValue.ToString();
			}

			return _combo.SelectedItems[0] == ExpressionToComboSelection(val) &&
				_textbox.Text == textStr;
		}
		#endregion

		protected override void RecalcCriteriaElements()
		{
			// Returns early while either child has not been created yet.
			if (this._textbox == null || this._combo == null)
			{ return; }

			this._combo.Location = ComboPosition;
			this._textbox.Location = ElementPosition;
            this._textbox.Width = ElementWidth;
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
		}

		#region Events and Handlers

		private void Combo_AfterDraw(GraphicElementBase sender, ExtendedGraphics eg)
		{
			// Outlines the combo after it paints itself, using the same scheme pen as the text box
			// border.
			eg.Graphics.DrawPath(this.ParentFilterEditor.ParentElement.Scheme.LineDark1, this._combo.GraphicsPath);
		}

		private void Combo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
		{
			// Only the first selected item is used.
			InvokeUpdateExpression(e.Items[0]);
		}

		private void Textbox_FocusLost(object sender, EventArgs e)
		{
			if (this._textPrevValue == this._textbox.Text)
			{ return; }

			InvokeUpdateText(this._textbox.Text);
		}

		private void Textbox_FocusGained(object sender, EventArgs e)
		{
			this._textPrevValue = this._textbox.Text;
		}

		#endregion
	}
}
