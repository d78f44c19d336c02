/*
 * Shows one value criterion: a caption naming the dimension's value, a combo of six comparison
 * glyphs, and a textbox for a number or a placeholder link. Assign copies the operator's type into
 * the combo and its parameter 1 into the textbox. Choosing a glyph sends a new operator of the
 * matching type to the parent filter editor through FireUpdateCriteria. Edited text is sent as
 * parameter 1 when the textbox loses focus, and only if it changed since focus was gained. The
 * combo sits at the left under the caption, and the textbox fills the rest of the width.
 */
using System;
using System.Linq;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.Repository;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;

using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;

using Prism.Runtime.AES;
namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public class ValueCriteria : CriteriaElementBase
    {
        SITextElement _caption;
        SIGraphicCombo _combo;
        SITextBox _textbox;
        bool _freezed=false;
        /// <summary>
        /// Holds the textbox text captured on focus gain, so focus loss can tell whether the user
        /// changed it.
        /// </summary>
        string _textPrevValue;

        /// <summary>
        /// These six instances are the combo items; ExpressionToComboSelection and
        /// InvokeUpdateExpression map operators to them and back by identity.
        /// </summary>
        IGraphicalComboElement _equal = new Equal();
        IGraphicalComboElement _notequal = new NotEqual();
        IGraphicalComboElement _smaller = new Smaller();
        IGraphicalComboElement _smallerOrEqual = new SmallerOrEqual();
        IGraphicalComboElement _larger = new Larger();
        IGraphicalComboElement _largerOrEqual = new LargerOrEqual();

        public ValueCriteria(Canvas canvas, OperatorBase op,CriteriaGroup parent)
            : base(canvas,op,parent)
        {
            // The combo and textbox exist before the caption; RecalcCriteriaElements checks for
            // both, so size changes that arrive earlier are ignored.
            _combo = new SIGraphicCombo(oCanvas);
            _combo.Height = cSingleLineEditorHeight;
            _combo.FocusedBackColor = _combo.BackColor = QuestionComposition.Editors.GraphicEditorBase.cElementsBackColor;
            _combo.MouseOverBackColor = QuestionComposition.Editors.GraphicEditorBase.cElementHoverColor;
            _combo.AutoVerticalScale = false;
            _combo.AutoHorizontalScale = true;
            // A new selection becomes a new operator through InvokeUpdateExpression.
            _combo.SelectionChanged += new GraphicComboElementHandler(Combo_SelectionChanged);
            _combo.AfterDraw += new DrawHandler(Combo_AfterDraw);
            _combo.DropDownElement.Add(_equal);
            _combo.DropDownElement.Add(_notequal);
            _combo.DropDownElement.Add(_smaller);
            _combo.DropDownElement.Add(_smallerOrEqual);
            _combo.DropDownElement.Add(_larger);
            _combo.DropDownElement.Add(_largerOrEqual);
            this.Add(_combo);
            _textbox = new SITextBox(canvas);
            _textbox.VerticalPadding = 3;
            _textbox.BackColor = QuestionComposition.Editors.GraphicEditorBase.cElementsBackColor;
            
            // The textbox uses the double validator, and the handler below decides which text
            // counts as valid.
            _textbox.Type = TextBoxType.DoubleValidator;
            _textbox.MouseOverBackColor= _textbox.FocusedBackColor = Prism.Runtime.Common.Drawing.ThemedColors.Office2007GroupHighlightColors[3];
            _textbox.FocusGained += new EventHandler(Textbox_FocusGained);
            _textbox.FocusLost += new EventHandler(Textbox_FocusLost);
            // Text is valid when it parses as a double or when CriteriaDocument accepts it as a
            // placeholder link.
            _textbox.TextValidationHandler = new GenericArgReturnCallback<string, bool>(s => {
                    Double d;
                    return Double.TryParse(s, out d) || CriteriaDocument.IsAssignablesPlceholderLink(s);
                }
            );
            this.Add(_textbox);
            _caption = new SITextElement(canvas);
            _caption.Location = new Point(cHMargin, cVMargin);
            _caption.Highlight = false;
            _caption.DrawShadow = false;
            _caption.AutoScale = true;
            _caption.VerticalPadding = 0;
            _caption.HorizontalPadding = 0;
            _caption.Text = "...";
            this.Add(_caption);
            // Caption, one editor row, margins and inner gap; e.g. caption 14 gives 14 + 22 + 8*2
            // + 4 = 56.
            Height = _caption.Height+cSingleLineEditorHeight+cVMargin*2+cInnerHMargin;
            // Runs last because Assign sets both the combo and the textbox.
            Assign(op);
        }

        Point CaptionPosition
        {
            get
            {
                return new Point(cHMargin, cVMargin);
            }
        }
        /// <summary>
        /// Width left for the textbox to the right of the combo; Width 200 with a combo 30 wide
        /// gives 200 - 16 - 30 - 4 = 150.
        /// </summary>
        int ElementWidth { get { return Width - cHMargin * 2-_combo.Width-cInnerHMargin; } }
        /// <summary>
        /// The textbox starts right after the combo and its gap, on the same row under the caption.
        /// </summary>
        Point ElementPosition { get { return new Point(cHMargin+_combo.Width+cInnerHMargin, cInnerHMargin+_caption.Bottom); } }
        Point ComboPosition { get { return new Point(cHMargin, cInnerHMargin+_caption.Bottom); } }

        /// <summary>
        /// Maps the operator's type to its combo item; any other operator type throws
        /// NotImplementedException.
        /// </summary>
        internal IGraphicalComboElement ExpressionToComboSelection(OperatorBase op)
        {
            if (op is LessThanOperator)
                return _smaller;
            if (op is GreaterThanOperator)
                return _larger;
            if (op is GreaterThanOrEqualToOperator)
                return _largerOrEqual;
            if (op is LessThanOrEqualToOperator)
                return _smallerOrEqual;
            if (op is EqualsToOperator)
                return _equal;
            if (op is NotEqualsToOperator)
                return _notequal;
            throw new NotImplementedException();
        }

        internal void InvokeUpdateExpression(IGraphicalComboElement selection)
        {
            OperatorBase newval = null;
            // The reverse of ExpressionToComboSelection; an item that is none of the six leaves
            // newval null, and it is still passed on.
            if (selection == _smaller)
                newval = new LessThanOperator();
            else if (selection == _larger)
                newval = new GreaterThanOperator();
            else if (selection == _largerOrEqual)
                newval = new GreaterThanOrEqualToOperator();
            else if (selection == _smallerOrEqual)
                newval = new LessThanOrEqualToOperator();
            else if (selection == _notequal)
                newval = new NotEqualsToOperator();
            else if (selection == _equal)
                newval = new EqualsToOperator();
            ParentFilterEditor.FireUpdateCriteria(CriteriaDocument, newval);
        }

        internal void InvokeUpdateText(String text)
        {
            Double dtext = 0d;
            // The placeholder check and the number parse run on their own; text that matches
            // neither sends nothing and stays in the textbox.
            if (CriteriaDocument.IsAssignablesPlceholderLink(text))
                ParentFilterEditor.FireSetCriteriaParameter(CriteriaDocument, 1, CriteriaDocument.CreateAssignablePlceholder(text), EID);
            if (Double.TryParse(text, out dtext))
                ParentFilterEditor.FireSetCriteriaParameter(CriteriaDocument, 1,(StaticNumber)dtext, EID);

        }

        public override void Dispose()
        {
            if (Disposed)
                return;
            if (_combo != null)
            {
                _combo.SelectionChanged -= new GraphicComboElementHandler(Combo_SelectionChanged);
                _combo.AfterDraw -= new DrawHandler(Combo_AfterDraw);
            }
            if (_textbox!=null)
            {
                // Clears the validation handler, since its lambda reaches CriteriaDocument through
                // this element.
                _textbox.TextValidationHandler = null;
                _textbox.FocusGained -= new EventHandler(Textbox_FocusGained);
                _textbox.FocusLost -= new EventHandler(Textbox_FocusLost);
            }
            base.Dispose();
        }

        public override int Width
        {
            get { return base.Width; }
            set {
                // Clamps to CriteriaMinWidth, which grows with the combo; a combo 30 wide gives a
                // minimum of 16 + 4 + 30 + 40 = 90.
                int width = Math.Max(value, CriteriaMinWidth);
                if (width != oSize.Width)
                    base.Width = width;
            }
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            //Paint tb border
            System.Drawing.Drawing2D.Matrix trm = eg.Graphics.Transform.Clone();
            // The textbox path is local to the textbox, so the graphics is shifted to its location
            // and then restored to the saved transform.
            eg.Graphics.TranslateTransform(_textbox.X, _textbox.Y);
            eg.Graphics.DrawPath(ParentFilterEditor.ParentElement.Scheme.LineDark1, _textbox.GraphicsPath);
            eg.Graphics.Transform = trm;
        }

        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            _combo.Enabled = _textbox.Enabled = Enabled;
        }

        internal override void InvokeDimensionalityAssigned(IDimension dimension)
        {
            if (dimension == null)
                _caption.Text = "...";
            else
            {
                // Besides the caption, this writes the dimension into the MemberValueFunction in
                // operator parameter 0, which changes the document.
                OperatorBase op = CriteriaDocument.Operator;
                MemberValueFunction mv = op.Parameters[0].Value.AsIAssignable as MemberValueFunction;
                mv.Parameters[0].Assign(dimension);
                _caption.Text = dimension.Caption + " Value";
            }
            Invalidate();
        }

        internal override int CriteriaMinWidth
        {
            get
            {
                // Margins, gap, the combo's current width and the smallest textbox width, so the
                // textbox keeps at least 40 pixels.
                return cHMargin*2+cInnerHMargin+_combo.Width+cTextBoxWidth;
            }
        }

        internal override void Assign(OperatorBase val)
        {
            if (!EID.Equals(val.UniqueID))
                EID = val.UniqueID;
            // The combo gets the item matching the operator's type, and the textbox gets parameter
            // 1.
            _combo.SelectedElement = ExpressionToComboSelection(val);
            Assign(1, val.Parameters[1].Value.AsIAssignable);
        }

        internal override void Assign(int index, IAssignable val)
        {
            // The index is ignored; any value is shown as its ToString text.
            _textbox.Text = val.ToString();
            RecalcCriteriaElements();
            Invalidate();
        }

        internal override bool Equals(OperatorBase val)
        {
            // With no glyph selected, no operator counts as equal.
            if (_combo.SelectedElement == null)
                return false;

            string assignedText = string.Empty;

            // A null parameter value is compared as the empty string.
            IAssignable assignable = CriteriaDocument.GetValueCriteriaTermParameterValue(val);

            if (assignable != null)
            {
                assignedText = assignable.ToString();
            }

            // Combo items are compared by type, and the text by exact string match, so "1" and
            // "1.0" differ.
            return _combo.SelectedElement.GetType() == ExpressionToComboSelection(val).GetType() && _textbox.Text == assignedText;
        }

        protected override void RecalcCriteriaElements()
        {
            if (_textbox == null || _combo==null)
                return;
            // Places the combo under the caption and the textbox beside it, then stretches the
            // textbox to ElementWidth.
            _combo.Location = ComboPosition;
            _textbox.Location = ElementPosition;
            _textbox.Width = ElementWidth;
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
        }

        void Combo_AfterDraw(GraphicElementBase sender, ExtendedGraphics eg)
        {
            // Outlines the combo after it has drawn itself, with the scheme's dark line pen.
            eg.Graphics.DrawPath(ParentFilterEditor.ParentElement.Scheme.LineDark1, _combo.GraphicsPath);
        }

        void Combo_SelectionChanged(object sender, GraphicComboElementArgs e)
        {
            InvokeUpdateExpression(e.Item);
        }

        void Textbox_FocusLost(object sender, EventArgs e)
        {
            // Focus loss without an edit since focus was gained sends nothing.
            if (_textPrevValue == _textbox.Text)
                return;
            InvokeUpdateText(_textbox.Text);
        }

        void Textbox_FocusGained(object sender, EventArgs e)
        {
            _textPrevValue = _textbox.Text;
        }
    }
    /// <summary>
    /// Draws the combo glyph for GreaterThanOperator as an open angle pointing right.
    /// </summary>
    public class Larger : IGraphicalComboElement
    {
        #region IDrawable Members

        public System.Drawing.Size Size
        {
            // The fixed 12 by 10 area that Draw uses.
            get { return new Size(12,10); }
        }

        #endregion

        #region IDrawable Members

        /// <summary>
        /// Both lines start at the left edge (y 1 and y 9) and meet at x 12, y 5, the middle of the
        /// right edge.
        /// </summary>
        public void Draw(ExtendedGraphics eg)
        {
            int y1 = 1;
            int y2 = 5;
            int y3 = 9;
            int x1 = 0;
            int x2 = Size.Width;
            eg.Graphics.DrawLine(System.Drawing.Pens.Black, x1, y1, x2, y2);
            eg.Graphics.DrawLine(System.Drawing.Pens.Black, x1, y3, x2, y2);
        }
        #endregion
    }
}
