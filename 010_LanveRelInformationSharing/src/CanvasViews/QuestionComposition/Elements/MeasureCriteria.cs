/*
 * Shows one filter criterion on the canvas: a measured value on the left, an operator combo in the
 * middle, and on the right either a second measured value or a signed-number text box that also
 * accepts placeholder links. Assign(OperatorBase) brings the visuals in line with a stored
 * operator. It compares the combo, the left side and the right side separately and rebuilds only
 * the parts that differ, then lays them out again. User edits do not change the local elements.
 * Combo selection, measure or member changes, text box focus loss and the right-side popup menu
 * are all sent to ParentFilterEditor as FireUpdateCriteria or FireSetCriteriaParameter requests.
 * Layout runs left to right, mirrored for right-to-left. The oFreezed flag stops child resizes
 * made during layout from starting another layout pass.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.Documents.Slicers;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.Base;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    /// <summary>
    /// Slicer's criteria that allows comparing Measured Value with other Measured Value or Numeric Value
    /// </summary>
    /// <remarks>
    /// This is a criteria control that allows comparing a measured value on the left side with a numeric value or a measured value on the right side.
    /// </remarks>
    public class MeasureCriteria : CriteriaElementBase
    {
	#region Fields
	
        /// <summary>
        /// Stays null until an assigned MeasuredValue reaches Param0ToLeftElement.
        /// RecalcCriteriaElements does nothing while it is null.
        /// </summary>
        private MeasuredValueSummeryElement oLeftElement;
        /// <summary>
        /// Holds either a MeasuredValueSummeryElement or a SignedNumber SITextBox, or null. The
        /// RightAs* accessors throw ArgumentException when it holds the other type.
        /// </summary>
        private GraphicElementBase oRightElement;
        /// <summary>
        /// Its selected item mirrors the operator type. ExpressionMatchVisualExpression and
        /// ExpressionToVisualElement convert between the two.
        /// </summary>
        private SIGraphicCombo oEquationCombo;

        /// <summary>
        /// A small clickable square near the right element's top-right corner. OnMouseMoveOnGE
        /// hit-tests it, DrawObjectBody draws a drop-down triangle in it, and a left click there
        /// opens the right-side menu.
        /// </summary>
        private Rectangle oRightElementPopupArea;
        /// <summary>
        /// Set only by mouse-move hit-testing and cleared on mouse leave. It decides the cursor,
        /// the redraws, and whether a left click opens the menu.
        /// </summary>
        private bool oIsOverRightElementPopupArea;
        /// <summary>
        /// True only while RecalcCriteriaElements sets a child's height, so that mve_SizeChanged
        /// ignores resizes this element causes itself.
        /// </summary>
        private bool oFreezed;

        /// <summary>
        /// These menu objects are built once, on the first call to UpdateRightElementMenu, and
        /// reused after that.
        /// </summary>
        private PrismLabelItem oRightElementPopupLabel;
        private PrismContextMenuItem oRightElementNumericPopupItem;
        private PrismContextMenuItem oRightElementMVPopupItem;
        private PrismCustomContextMenuItems oRightElementMenu;

        /// <summary>
        /// Text captured when the numeric box gains focus. On focus loss it is compared with the
        /// current text to decide whether to report a change, then reset to null.
        /// </summary>
        private string oTextPrevValue;

	#endregion
	
	#region Constructors and Destructor

	/// <summary>
	/// Initialize a new instance of <see cref="MeasureCriteria" />
	/// </summary>
	/// <param name="canvas">Canvas control on which this criteria element will be drawn</param>
	/// <param name="op">A data operator used to carry the values of the element</param>
	/// <param name="parent">Criteria collection containing this criteria element</param>
	public MeasureCriteria(Canvas canvas, OperatorBase op, CriteriaGroup parent) 
		: base(canvas, op, parent)
	{
            // Height 22 matches the text box height set in CreateTextBox, so the middle and right
            // parts line up.
            oEquationCombo = new SIGraphicCombo(oCanvas);
            oEquationCombo.Height = 22;
            oEquationCombo.FocusedBackColor = oEquationCombo.BackColor = GraphicEditorBase.cElementsBackColor;
            oEquationCombo.MouseOverBackColor = GraphicEditorBase.cElementHoverColor;
            oEquationCombo.AutoVerticalScale = false;
            oEquationCombo.AutoHorizontalScale = true;
            oEquationCombo.SelectionChanged += oEquationCombo_SelectionChanged;
            oEquationCombo.AfterDraw += oEquationCombo_AfterDraw;
            // Six operator items, one for each operator type handled by the mapping methods below.
            oEquationCombo.DropDownElement.Add(new Equal());
            oEquationCombo.DropDownElement.Add(new NotEqual());
            oEquationCombo.DropDownElement.Add(new Smaller());
            oEquationCombo.DropDownElement.Add(new SmallerOrEqual());
            oEquationCombo.DropDownElement.Add(new Larger());
            oEquationCombo.DropDownElement.Add(new LargerOrEqual());
            Add(oEquationCombo);

            // Starts at the origin. OnSizeChanged moves it once a right element exists.
            oRightElementPopupArea = new Rectangle(Point.Empty, new Size(8, 8));

            // Assign runs before the width report because CriteriaMinWidth depends on which kind
            // of right element Assign creates.
            Assign(op);
            ParentGroup.UpdateMinWidth(this.CriteriaMinWidth, this);
	}

	#endregion

	#region Private Methods

        /// <summary>
        /// The labels and items are created only on the first call. Each call then refreshes the
        /// caption and the check marks from the current state, so the menu always reflects the
        /// element as it is when opened.
        /// </summary>
        private void UpdateRightElementMenu()
        {
            if (oRightElementMenu == null)
            {
                oRightElementMenu = new PrismCustomContextMenuItems("MVCriteria_RightElement", "MVCriteria_RightElement");

                oRightElementPopupLabel = new PrismLabelItem("Compare Measured Value With");

                oRightElementMVPopupItem = new PrismContextMenuItem("Measured Value");
                oRightElementMVPopupItem.AutoCollapsOnClick = true;
                oRightElementMVPopupItem.Tooltip = "Compare with a Measured Value";
                oRightElementMVPopupItem.IsStateControl = true;
                oRightElementMVPopupItem.GetFromToolbarsManager = false;
                // Picking Measured Value sends an empty MeasuredValue as parameter 1.
                // Param1ToRightElement swaps the right element only when that value is assigned
                // back through Assign.
                oRightElementMVPopupItem.ExecutionCallback = (sender, e) =>
                    {
                        UpdateEquationExpression(1, new MeasuredValue());
                        // Disposed is checked after the request, so the width update below only
                        // runs on an element that is still live.
                        if (Disposed)
                            return;
                        ParentGroup.UpdateMinWidth(this.MinWidth, this);
                    };

                oRightElementNumericPopupItem = new PrismContextMenuItem("Numeric Value");
                oRightElementNumericPopupItem.AutoCollapsOnClick = true;
                oRightElementNumericPopupItem.Tooltip = "Compare with a Numeric Value";
                oRightElementNumericPopupItem.IsStateControl = true;
                oRightElementNumericPopupItem.GetFromToolbarsManager = false;
                oRightElementNumericPopupItem.ExecutionCallback = (sender, e) =>
                    {
                        // Switching to a numeric comparison starts the right side at zero.
                        UpdateEquationExpression(1, (StaticNumber)0);
                        if (Disposed)
                            return;
                        ParentGroup.UpdateMinWidth(this.MinWidth, this);
                    };

                oRightElementMenu.Add(oRightElementPopupLabel);
                oRightElementMenu.Add(oRightElementMVPopupItem);
                oRightElementMenu.Add(oRightElementNumericPopupItem);
            }

            // Reads the measure caption from the left element's first parameter, so this needs a
            // left element whose first parameter holds an IMember.
            oRightElementPopupLabel.Caption = "Compare <b>" + ((oLeftElement.MeasuredValue.Parameters[0].Value.AsIAssignable as IMember).Caption) + "</b> With";
            // The two check marks mirror the current right element type, so at most one of them is
            // set.
            oRightElementNumericPopupItem.Checked = oRightElement is SITextBox;
            oRightElementMVPopupItem.Checked = oRightElement is MeasuredValueSummeryElement;
        }

        /// <summary>
        /// Half of the space left after the outer 8px margins (16) and the 4px gaps beside the
        /// combo (8), but never under 180. With Width 600 and a 60px combo: (600-16-60-8)/2 = 258.
        /// With Width 400 it would be 158, so 180 is used.
        /// </summary>
        private int LeftElementWidth
        {
            get
            {
                int width = (this.Width - 16 - oEquationCombo.Width - 8) / 2;
                return Math.Max(180, width);
            }
        }

        /// <summary>
        /// Takes whatever remains after the left element, so only the left side gets the 180 floor.
        /// With Width 600 and a 60px combo: 600-258-16-60-8 = 258. With Width 400: 400-180-84 =
        /// 136.
        /// </summary>
        private int RightElementWidth
        {
            get
            {
                return (this.Width - LeftElementWidth - 16 - oEquationCombo.Width - 8);
            }
        }

        /// <summary>
        /// Left to right, the element sits 8px in from the left. Right to left, it sits 8px in from
        /// the right edge.
        /// </summary>
        private Point LeftElementPosition
        {
            get
            {
                int coord = IsRightToLeft() ? this.Width - oLeftElement.Width - 8 : 8;
                return new Point(coord, 8);
            }
        }

        /// <summary>
        /// Placed 4px after the left element, or 4px before it when right to left.
        /// </summary>
        private Point EquationComboPosition
        {
            get
            {
                int coord = IsRightToLeft() ?
                    LeftElementPosition.X - oEquationCombo.Width - 4 :
                    oLeftElement.Right + 4;

                return new Point(coord, 8);
            }
        }

        private Point RightElementPosition
        {
            get
            {
                // With no right element there is nothing to offset past, so the combo's position
                // is returned.
                if (oRightElement == null)
                    return EquationComboPosition;

                int coord = IsRightToLeft() ?
                    EquationComboPosition.X - oRightElement.Width - 4 :
                    oEquationCombo.Right + 4;

                return new Point(coord, 8);
            }
        }

        /// <summary>
        /// Returns false when the existing right element can show the new value in place: a
        /// MeasuredValue in a summary element, or a number or placeholder in a SignedNumber text
        /// box. The `is SITextBox` test must come first, because RightAsTextBox throws for any
        /// other type.
        /// </summary>
        private bool RecreateRightParam(IAssignable val)
        {
            if (val is MeasuredValue && oRightElement is MeasuredValueSummeryElement)
                return false;
            else if (val is StaticNumber && oRightElement is SITextBox && RightAsTextBox.Type == TextBoxType.SignedNumber)
                return false;
            else if (val is AssignablesPlaceholder && oRightElement is SITextBox && RightAsTextBox.Type == TextBoxType.SignedNumber)
                return false;
            return true;
        }

        /// <summary>
        /// The left side is kept only when a MeasuredValue arrives and a left element already
        /// exists. Any other value clears the left side.
        /// </summary>
        private bool RecreateLeftParam(IAssignable val)
        {
            if ((val is MeasuredValue && oLeftElement != null))
                return false;
            return true;
        }

        /// <summary>
        /// Maps a combo item to a new operator instance. An unknown item gives null.
        /// </summary>
        private OperatorBase CreateExpressionFromVisualElement(IGraphicalComboElement element)
        {
            if (element is Smaller)
                return new LessThanOperator();
            else if (element is Larger)
                return new GreaterThanOperator();
            else if (element is LargerOrEqual)
                return new GreaterThanOrEqualToOperator();
            else if (element is SmallerOrEqual)
                return new LessThanOrEqualToOperator();
            else if (element is NotEqual)
                return new NotEqualsToOperator();
            else if (element is Equal)
                return new EqualsToOperator();
            return null;
        }

        /// <summary>
        /// The reverse of CreateExpressionFromVisualElement. An unhandled operator gives null,
        /// which clears the combo selection.
        /// </summary>
        private IGraphicalComboElement ExpressionToVisualElement(OperatorBase op)
        {
            if (op is LessThanOperator)
                return new Smaller();
            else if (op is GreaterThanOperator)
                return new Larger();
            else if (op is GreaterThanOrEqualToOperator)
                return new LargerOrEqual();
            else if (op is LessThanOrEqualToOperator)
                return new SmallerOrEqual();
            else if (op is EqualsToOperator)
                return new Equal();
            else if (op is NotEqualsToOperator)
                return new NotEqual();

            return null;
        }

        private void Param0ToLeftElement(OperatorBase op)
        {
            // An unassigned parameter leaves the current left element as it is.
            if (!op.Parameters[0].IsAssigned)
                return;

            Param0ToLeftElement(op.Parameters[0].Value.AsIAssignable);
        }

        /// <summary>
        /// First the old element is detached and removed if it has to be replaced, then one is
        /// created or updated in place. A value that is not a MeasuredValue leaves oLeftElement
        /// null.
        /// </summary>
        private void Param0ToLeftElement(IAssignable val)
        {
            //Left Element should be a placeholder for Measured value
            if (RecreateLeftParam(val))
            {
                if (oLeftElement != null)
                {
                    MeasuredValueSummeryElement left = this.LeftAsMeasuredValue;
                    // Handlers are unhooked before removal so that a discarded element can no
                    // longer send changes for this criterion.
                    left.MeasureChanged -= CriteriaElement_LeftMeasureChanged;
                    left.MembersChanged -= CriteriaElement_LeftMembersChanged;
                }
                if (oLeftElement != null)
                    Remove(oLeftElement);
                oLeftElement = null;
            }

            if (val is MeasuredValue)
            {
                if (oLeftElement == null)
                {
                    MeasuredValueSummeryElement mve = CreateMeasuredValue(val as MeasuredValue);
                    mve.MeasureChanged += CriteriaElement_LeftMeasureChanged;
                    mve.MembersChanged += CriteriaElement_LeftMembersChanged;
                    oLeftElement = mve;
                    // The element starts at its minimum width. RecalcCriteriaElements later sets
                    // the real width from LeftElementWidth.
                    oLeftElement.Width = mve.MinWidth;
                    Add(oLeftElement);
                }
                else
                {
                    this.LeftAsMeasuredValue.AssignMeasuredValue(val as MeasuredValue);
                }
            }
        }

        private void Param1ToRightElement(IAssignable val)
        {

            // Follows the same detach, remove, then rebuild sequence as the left side, but the
            // right side may switch between a summary element and a text box.
            if (RecreateRightParam(val))
            {
                if (oRightElement is MeasuredValueSummeryElement)
                {
                    MeasuredValueSummeryElement right = this.RightAsMeasuredValue;
                    right.MeasureChanged -= CriteriaElement_RightMeasureChanged;
                    right.MembersChanged -= CriteriaElement_RightMembersChanged;
                }
                else if (oRightElement is SITextBox)
                {
                    // Clearing the validator and the FocusLost handler stops the discarded text
                    // box from reporting through this criterion. Its FocusGained handler is not
                    // removed here.
                    RightAsTextBox.TextValidationHandler = null;
                    RightAsTextBox.FocusLost -= RightNumericBox_Changed;
                }
                if (oRightElement != null)
                    Remove(oRightElement);
                oRightElement = null;
            }

            if (val is MeasuredValue)
            {
                if (oRightElement == null)
                {
                    MeasuredValueSummeryElement mve = CreateMeasuredValue(val as MeasuredValue);

                    mve.MeasureChanged += CriteriaElement_RightMeasureChanged;
                    mve.MembersChanged += CriteriaElement_RightMembersChanged;

                    oRightElement = mve;
                    // The new summary element is added to the children by the shared check at the
                    // end of this method.
                    oRightElement.Width = mve.MinWidth;
                }
                else
                    this.RightAsMeasuredValue.AssignMeasuredValue(val as MeasuredValue);
            }
            else if (val is StaticNumber || val is AssignablesPlaceholder)
            {
                SITextBox tb = null;
                if (oRightElement == null)
                {
                    tb = CreateTextBox(TextBoxType.SignedNumber);
                    tb.FocusGained += RightNumericBox_FocusGained;
                    tb.FocusLost += RightNumericBox_Changed;
                    // Accepts any text that parses as a double or is a placeholder link, the same
                    // two forms RightNumericBox_Changed turns into a value.
                    tb.TextValidationHandler = new GenericArgReturnCallback<string, bool>((s) =>
                    {
                        double dummy;
                        return double.TryParse(s, out dummy) || CriteriaDocument.IsAssignablesPlceholderLink(s);
                    });
                }
                else
                    tb = this.RightAsTextBox;

                // The text comes from the value's ToString(), which is what
                // RightElementMatchParam1 compares against for placeholders.
                tb.Text = val.ToString();
                oRightElement = tb;
            }

            // A reused text box or summary element is already a child, so it is added only when it
            // is not yet in the collection.
            if (!oObjects.Contains(oRightElement))
                Add(oRightElement);

        }
        
        private void Param1ToRightElement(OperatorBase op)
        {
            // An unassigned right parameter leaves the current right element unchanged.
            if (!op.Parameters[1].IsAssigned)
                return;

            Param1ToRightElement(op.Parameters[1].Value.AsIAssignable);
        }

        /// <summary>
        /// Only reports the new operator type. The combo already shows it, so nothing local changes
        /// here.
        /// </summary>
        private void UpdateEquationExpression(IGraphicalComboElement newExp)
        {
            ParentFilterEditor.FireUpdateCriteria(this.CriteriaDocument, CreateExpressionFromVisualElement(newExp));
        }

        /// <summary>
        /// EID tells the editor which criterion the parameter at this index belongs to.
        /// </summary>
        private void UpdateEquationExpression(int index, IAssignable val)
        {
            ParentFilterEditor.FireSetCriteriaParameter(this.CriteriaDocument, index, val, EID);
        }

        private MeasuredValueSummeryElement CreateMeasuredValue(MeasuredValue mv)
        {
            // Left and right summary elements are built the same way. Both subscribe to the width
            // and size events, which Dispose unhooks.
            MeasuredValueSummeryElement mve = new MeasuredValueSummeryElement(this.oCanvas, this.ParentFilterEditor.ParentElement, mv, 
                                                                              ParentFilterEditor.ParentSlicerDocument, this, ParentGroup.ParentFilterEditor.Env);

            // No border or hover outline on the summary element itself, and it sits 4px from the
            // top.
            mve.BorderPen = mve.MouseOverPen = null;
            mve.Y = 4;
            mve.MinimalWidthChanged += mve_MinimalWidthChanged;
            mve.SizeChanged += mve_SizeChanged;
            return mve;
        }

        private SITextBox CreateTextBox(TextBoxType type)
        {
            SITextBox textbox = new SITextBox(oCanvas);
            textbox.Type = type;
            // The starting width of 40 is the same 40 that CriteriaMinWidth reserves for a numeric
            // right side.
            textbox.Width = 40;
            textbox.BorderPen = textbox.MouseOverPen = null;
            textbox.MouseOverGradient = true;
            textbox.BackColor = GraphicEditorBase.cElementsBackColor;
            textbox.FocusedBackColor = ThemedColors.Office2007GroupHighlightColors[3];
            textbox.MouseOverBackColor = ThemedColors.Office2007GroupHighlightColors[3];

            int textHeight = textbox.Font.Height;
            textbox.Height = 22;
            // Centres the text vertically in the 22px box. With a 13px font: (22-13)/2-1 = 4-1 =
            // 3, using integer division.
            textbox.VerticalPadding = (22 - textHeight) / 2 - 1;
            return textbox;
        }

        /// <summary>
        /// A null measure or null members leaves that part of the new MeasuredValue unassigned.
        /// </summary>
        private void UpdateMeasuredValue(MeasuredValue mv, IMember measure, IAssignableEnumerator members)
        {
            if (measure != null)
                mv.Parameters[0].Assign(measure);
            if (members != null)
                mv.Parameters[1].Value.AppendWithWrappers(members);
        }

        /// <summary>
        /// Builds the new value from the changed measure, taken from the first item of data if
        /// there is one, plus the members of the previous value. Empty data leaves the measure
        /// unassigned.
        /// </summary>
        private void MeasuredValueMeasureChanged(MeasuredValue prevMV, MeasuredValue newMV, IAssignableEnumerator data)
        {
            IMember measure = null;
            if (data.Count > 0)
                measure = data[0] as IMember;

            UpdateMeasuredValue(newMV, measure, prevMV.Parameters[1].Value.GetValuesWithWrappers);
        }

        /// <summary>
        /// The reverse of MeasuredValueMeasureChanged: keeps the previous measure and takes the new
        /// members from data.
        /// </summary>
        private void MeasuredValueMembersChanged(MeasuredValue prevMV, MeasuredValue newMV, IAssignableEnumerator data)
        {
            UpdateMeasuredValue(newMV, prevMV.Parameters[0].Value.AsIAssignable as IMember, data);
        }

        /// <summary>
        /// Reads from the criterion's stored document, not from the visual element, so change
        /// handlers build on the last committed state.
        /// </summary>
        private IAssignable GetRightData()
        {
            return this.CriteriaDocument.RightParameter.Value.AsIAssignable;
        }

        private IAssignable GetLeftData()
        {
            return this.CriteriaDocument.LeftParameter.Value.AsIAssignable;
        }

        /// <summary>
        /// Matches by type only: true when the combo's selected item corresponds to the operator's
        /// class.
        /// </summary>
        private bool ExpressionMatchVisualExpression(OperatorBase op)
        {
            IGraphicalComboElement visualOp = oEquationCombo.SelectedElement;
            if ((op is EqualsToOperator) && (visualOp is Equal)) return true;
            if ((op is GreaterThanOperator) && (visualOp is Larger)) return true;
            if ((op is LessThanOperator) && (visualOp is Smaller)) return true;
            if ((op is GreaterThanOrEqualToOperator) && (visualOp is LargerOrEqual)) return true;
            if ((op is LessThanOrEqualToOperator) && (visualOp is SmallerOrEqual)) return true;
            if ((op is NotEqualsToOperator) && (visualOp is NotEqual)) return true;

            return false;
        }

        private bool LeftElementMatchParam0(OperatorBase op)
        {
            IAssignable param0Value = op.Parameters[0].Value.AsIAssignable;
            ParameterValueTypes param0Type = op.Parameters[0].ValueType;

            // Matches only when parameter 0 is a MeasuredValue equal to the one the left element
            // already shows.
            if ((param0Value is MeasuredValue) && (oLeftElement != null) && oLeftElement.MeasuredValue.Equals(param0Value as MeasuredValue))
            {
                return true;
            }

            return false;
        }

        private bool RightElementMatchParam1(OperatorBase op)
        {

            // A number matches only if the box text parses and equals the StaticNumber. A
            // placeholder matches by exact string. An empty box never matches, so it is rebuilt.
            IAssignable param1Value = op.Parameters[1].Value.AsIAssignable;
               ParameterValueTypes param1Type = op.Parameters[1].ValueType;

            if ((param1Value is MeasuredValue) && (oRightElement is MeasuredValueSummeryElement))
            {
                if ((oRightElement as MeasuredValueSummeryElement).MeasuredValue.Equals(param1Value as MeasuredValue))
                {
                    return true;
                }
            } 
            else if ((param1Value is StaticNumber) && (oRightElement is SITextBox) && (RightAsTextBox.Type == TextBoxType.SignedNumber))
            {

                if ((oRightElement as SITextBox).Text == null || RightAsTextBox.Text.Equals(string.Empty))
                {
                    return false;
                }

                double rightNumber;
                if (double.TryParse(RightAsTextBox.Text, out rightNumber) && ((StaticNumber)param1Value).Equals(rightNumber))
                {
                    return true;
                }
            }
            else if ((param1Value is AssignablesPlaceholder) && (oRightElement is SITextBox) && (RightAsTextBox.Type == TextBoxType.SignedNumber))
            {

                if (RightAsTextBox.Text == null || RightAsTextBox.Text.Equals(string.Empty))
                {
                    return false;
                }
                if (param1Value.ToString().Equals(RightAsTextBox.Text))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Typed view of the right element. It throws ArgumentException unless a text box is
        /// present, so callers test the type first.
        /// </summary>
        private SITextBox RightAsTextBox
        {
            get
            {
                if (!(oRightElement is SITextBox))
                    throw new ArgumentException();
                return oRightElement as SITextBox;
            }
        }

        private MeasuredValueSummeryElement RightAsMeasuredValue
        {
            get
            {
                if (!(oRightElement is MeasuredValueSummeryElement))
                    throw new ArgumentException();
                return oRightElement as MeasuredValueSummeryElement;
            }
        }

        /// <summary>
        /// Throws ArgumentException when there is no left element.
        /// </summary>
        private MeasuredValueSummeryElement LeftAsMeasuredValue
        {
            get
            {
                if (oLeftElement == null)
                    throw new ArgumentException();
                return oLeftElement;
            }
        }

	#endregion
	
	#region Overrides

        public override Size Size
        {
            get
            {
                return base.Size;
            }
            // The width part of the value is ignored and the current Width is kept. Height is
            // raised to the tallest child plus 16 for the 8px top and bottom margins. A request of
            // 30 with a 40px left child gives 56.
            set
            {
                int height = value.Height;
                if (oLeftElement != null)
                    height = Math.Max(oLeftElement.Height + 16, height);
                if (oRightElement != null)
                    height = Math.Max(oRightElement.Height + 16, height);

                Size s = new Size(Width, height);
                if (s.Equals(oSize))
                    return;
                base.Size = s;
            }
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            // The same height rule as Size. The early return means the base setter runs only on a
            // real change.
            set
            {
                int height = value;
                if (oLeftElement != null)
                    height = Math.Max(oLeftElement.Height + 16, height);
                if (oRightElement != null)
                    height = Math.Max(oRightElement.Height + 16, height);

                if (height == oSize.Height)
                    return;
                base.Height = height;
            }
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            // Width is never below CriteriaMinWidth, so the layout always has room for the 180px
            // left minimum and the right side's share.
            set
            {
                int width = Math.Max(value, CriteriaMinWidth);

                if (width == oSize.Width)
                    return;
                base.Width = width;
            }
        }

        /// <summary>
        /// Every handler this element attached to its children is removed before base.Dispose, so a
        /// child event arriving later cannot reach a disposed criterion.
        /// </summary>
        public override void Dispose()
        {
            if (Disposed)
                return;

            if (oEquationCombo != null)
            {
                oEquationCombo.SelectionChanged -= oEquationCombo_SelectionChanged;
                oEquationCombo.AfterDraw -= oEquationCombo_AfterDraw;
            }

            if (oLeftElement != null)
            {
                MeasuredValueSummeryElement left = oLeftElement;
                left.MeasureChanged -= CriteriaElement_LeftMeasureChanged;
                left.MembersChanged -= CriteriaElement_LeftMembersChanged;
                left.MinimalWidthChanged -= mve_MinimalWidthChanged;
                left.SizeChanged -= mve_SizeChanged;
            }
            if (oRightElement is MeasuredValueSummeryElement)
            {
                MeasuredValueSummeryElement right = oRightElement as MeasuredValueSummeryElement;
                right.MeasureChanged -= CriteriaElement_RightMeasureChanged;
                right.MembersChanged -= CriteriaElement_RightMembersChanged;
                right.MinimalWidthChanged -= mve_MinimalWidthChanged;
                right.SizeChanged -= mve_SizeChanged;
            }
            else if (oRightElement is SITextBox)
            {
                (oRightElement as SITextBox).TextValidationHandler = null;
                oRightElement.FocusGained -= RightNumericBox_FocusGained;
                oRightElement.FocusLost -= RightNumericBox_Changed;
            }

            base.Dispose();
        }

        protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // The popup sits 2px beyond the right element's top-right corner. With Right 500, Top
            // 8 and an 8x8 area, it is placed at (490, -2). With no right element yet, the popup
            // area is left where it is.
            if (oRightElement == null)
                return;
            oRightElementPopupArea.Location = new Point(
                            oRightElement.Right - 2 - oRightElementPopupArea.Width,
                            oRightElement.Top - 2 - oRightElementPopupArea.Height);
        }

        /// <summary>
        /// Only a text box on the right gets an outline, since summary elements have their borders
        /// removed. The transform is moved to the box's origin to draw its path, then restored.
        /// </summary>
        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            if (!(oRightElement is SITextBox))
                return;

            Matrix curMatrix = eg.Graphics.Transform.Clone();
            eg.Graphics.TranslateTransform(oRightElement.X, oRightElement.Y);
            eg.Graphics.DrawPath(ParentFilterEditor.ParentElement.Scheme.LineDark1, oRightElement.GraphicsPath);
            eg.Graphics.Transform = curMatrix;
        }

        /// <summary>
        /// The enabled state is pushed to the combo and to whichever side elements exist.
        /// </summary>
        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            oEquationCombo.Enabled = this.Enabled;
            if (oRightElement != null)
                oRightElement.Enabled = this.Enabled;
            if (oLeftElement != null)
                oLeftElement.Enabled = this.Enabled;
        }

        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE(e);

            // A redraw is requested only when the pointer crosses the area's edge, not on every
            // move inside or outside it.
            bool curIsOver = oRightElementPopupArea.Contains(e.X, e.Y);
            bool shouldRedraw = curIsOver != oIsOverRightElementPopupArea;
            if (curIsOver)
            {
                this.Cursor = Cursors.Hand;
                oIsOverRightElementPopupArea = true;
            }
            else
            {
                this.Cursor = Cursors.Default;
                oIsOverRightElementPopupArea = false;
            }
            if (shouldRedraw)
                this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clearing the flag keeps a later click from opening the menu after the pointer has
            // left.
            oIsOverRightElementPopupArea = false;
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);
            if (e.Button != MouseButtons.Left)
                return;

            if (oIsOverRightElementPopupArea)
            {
                UpdateRightElementMenu();
                // The menu opens 1px below the popup area's bottom-left corner. Canvas coordinates
                // are converted to absolute and then to screen coordinates.
                Point location = this.CanvasWorldLocation;
                location.X += oRightElementPopupArea.X + 1;
                location.Y += oRightElementPopupArea.Bottom + 1;
                ParentFilterEditor.Env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(oRightElementMenu, null, oCanvas.PointToScreen(oCanvas.ConvertCanvasToAbsolute(location)));
            }
        }

        /// <summary>
        /// This criterion does nothing when a dimension is assigned.
        /// </summary>
        internal override void InvokeDimensionalityAssigned(IDimension dimension)
        {
        }

        /// <summary>
        /// 204 is the 180px left minimum plus 16 for the margins and 8 for the combo gaps. Then 180
        /// is added for a measured-value right side, otherwise 40. With a 60px combo: 444 or 304.
        /// At 304, RightElementWidth gives 304-180-16-60-8 = 40, the text box width.
        /// </summary>
        internal override int CriteriaMinWidth
        {
            get
            {
                int w = 204 + oEquationCombo.Width;

                if (oRightElement is MeasuredValueSummeryElement)
                    w += 180;
                else
                    w += 40;
                return w;
            }
        }

        /// <summary>
        /// Each part is rebuilt only when it no longer matches the operator, so unchanged children
        /// and their handlers are kept. Layout follows all updates.
        /// </summary>
        internal override void Assign(OperatorBase val)
        {
            if (!EID.Equals(val.UniqueID))
                this.EID = val.UniqueID;
            if (!this.ExpressionMatchVisualExpression(val))
                oEquationCombo.SelectedElement = ExpressionToVisualElement(val);
            if (!this.LeftElementMatchParam0(val))
                Param0ToLeftElement(val);
            if (!this.RightElementMatchParam1(val))
                Param1ToRightElement(val);
            this.RecalcCriteriaElements();
        }

        /// <summary>
        /// Only indexes 0 (left) and 1 (right) are valid. Anything else throws.
        /// </summary>
        internal override void Assign(int index, IAssignable val)
        {
            if (index == 0)
                Param0ToLeftElement(val);
            else if (index == 1)
                Param1ToRightElement(val);
            else
                throw new ArgumentException("Invalid index!");

            this.RecalcCriteriaElements();
            this.Invalidate();
        }

        internal override bool Equals(OperatorBase val)
        {
            // True only when the operator type, the left value and the right value all match what
            // is shown.
            return ExpressionMatchVisualExpression(val) &&
                    LeftElementMatchParam0(val) &&
                    RightElementMatchParam1(val);
        }

        protected override void RecalcCriteriaElements()
        {
            // Layout needs both sides, so nothing moves until both exist.
            if (oRightElement == null || oLeftElement == null)
                return;
            const int margin = 8;
            // Setting Height to 0 goes through the override, which raises it to the tallest child
            // plus 16. Subtracting the margins below then gives that child's height, so the other
            // side is stretched to match. With a 40px left side and a text box, Height becomes 56
            // and height 40.
            Height = 0;

            int height = Height - margin * 2;

            if (oLeftElement != null)
            {
                oLeftElement.Location = LeftElementPosition;
                oLeftElement.Width = LeftElementWidth;

                if (oLeftElement.Height != height)
                {
                    // oFreezed keeps this height change from calling back into layout through
                    // mve_SizeChanged.
                    oFreezed = true;
                    oLeftElement.Height = height;
                    oFreezed = false;
                }
            }

            oEquationCombo.Location = EquationComboPosition;

            if (oRightElement != null)
            {
                oRightElement.Location = RightElementPosition;
                oRightElement.Width = RightElementWidth;

                // The text box keeps its fixed 22px height and only summary elements are
                // stretched.
                if (!(oRightElement is SITextBox) && oRightElement.Height != height)
                {
                    oFreezed = true;
                    oRightElement.Height = height;
                    oFreezed = false;
                }
            }
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // The drop-down triangle is drawn in the popup area and highlighted while the pointer
            // is over it.
            CommonDrawingFunctions.DrawTriangularDropDown(eg.Graphics, oRightElementPopupArea.Location, ParentFilterEditor.ParentElement.Scheme.LineDarkColor, oIsOverRightElementPopupArea);
        }
	
	#endregion

	#region Event Handles

        private void oEquationCombo_AfterDraw(GraphicElementBase sender, ExtendedGraphics eg)
        {
            // Draws the outline around the combo after it paints, since the combo has no border of
            // its own here.
            eg.Graphics.DrawPath(ParentFilterEditor.ParentElement.Scheme.LineDark1, oEquationCombo.GraphicsPath);
        }
	    
        private void oEquationCombo_SelectionChanged(object sender, GraphicComboElementArgs e)
        {
            UpdateEquationExpression(e.Item);
        }


        /// <summary>
        /// Each of the four handlers below builds a fresh MeasuredValue from the stored document
        /// value plus the change, then requests it as parameter 0 or 1 without touching the element
        /// directly.
        /// </summary>
        private void CriteriaElement_LeftMeasureChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {
            MeasuredValue newMV = new MeasuredValue();
            MeasuredValueMeasureChanged(GetLeftData() as MeasuredValue, newMV, data);

            UpdateEquationExpression(0, newMV);
        }

        private void CriteriaElement_LeftMembersChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {
            MeasuredValue newMV = new MeasuredValue();
            MeasuredValueMembersChanged(GetLeftData() as MeasuredValue, newMV, data);
            
            UpdateEquationExpression(0, newMV);
        }

        private void CriteriaElement_RightMeasureChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {
            MeasuredValue newMV = new MeasuredValue();
            MeasuredValueMeasureChanged(GetRightData() as MeasuredValue, newMV, data);            

            UpdateEquationExpression(1, newMV);
        }

        private void CriteriaElement_RightMembersChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {
            MeasuredValue newMV = new MeasuredValue();
            MeasuredValueMembersChanged(GetRightData() as MeasuredValue, newMV, data);

            UpdateEquationExpression(1, newMV);
        }

        /// <summary>
        /// Captures the starting text, with empty counted as "0", so focus loss can tell whether
        /// anything changed.
        /// </summary>
        private void RightNumericBox_FocusGained(object sender, EventArgs e)
        {
            oTextPrevValue = (RightAsTextBox.Text == null) ? string.Empty : RightAsTextBox.Text;

            if (oTextPrevValue == string.Empty) oTextPrevValue = "0";
        }

        /// <summary>
        /// On focus loss, empty text becomes "0". A change is reported only when the text differs
        /// from the captured value. For example, gaining focus with "5" and leaving with "7" sends
        /// StaticNumber 7, while leaving with "5" sends nothing.
        /// </summary>
        private void RightNumericBox_Changed(object sender, EventArgs e)
        {
            string valueText = RightAsTextBox.Text;

            if (string.IsNullOrEmpty(oTextPrevValue)) oTextPrevValue = "0";
            if (String.IsNullOrEmpty(valueText))
            {
                valueText = "0";
                RightAsTextBox.Text = valueText;
            }

            if (!oTextPrevValue.Equals(valueText))
            {
                IAssignable txtVal = null;

                // Placeholder links become placeholder values. Any other text is parsed as a
                // double, which the validation handler already limits to parseable input.
                if (CriteriaDocument.IsAssignablesPlceholderLink(valueText))
                    txtVal = CriteriaDocument.CreateAssignablePlceholder(valueText);
                else
                    txtVal = (StaticNumber)double.Parse(valueText);
                UpdateEquationExpression(1, txtVal);
            }
            // Cleared so that the next focus gain captures the text afresh.
            oTextPrevValue = null;
        }

        private void mve_MinimalWidthChanged(object sender, EventArgs e)
        {
            // Reports this criterion's minimum width again whenever a summary element's minimum
            // width changes.
            ParentGroup.UpdateMinWidth(this.MinWidth, this);
        }

        private void mve_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skips resizes that RecalcCriteriaElements makes while it sets child heights.
            if (oFreezed)
                return;

            Size newSize = e.NewSize;

            // Only height changes trigger a layout pass. Width-only changes are ignored.
            if (newSize.Height != e.PreviousSize.Height)
            {
                oIsResizing = false;
                RecalcCriteriaElements();
            }
        }

	#endregion
    }
}
