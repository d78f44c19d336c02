/*
 * Shows a caption and one text box that edits a numeric parameter of the parent document on the
 * canvas. Parameter changes come in through Assign, which either shows the number or, when a
 * variable is bound, a read-only label with an icon. User edits go out when the text box loses
 * focus: the text is clamped to MinValue..MaxValue and written through an undoable AssignParameter
 * command. Every switch between the editable and read-only modes moves the box back to the right
 * edge and reports a new minimum width to the parent element. UnAssign resets both the box and the
 * parameter to 10.
 */
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using System;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    /// <summary>
    /// An editor for display and edit a <see cref="LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements.FilterElement"/> count property.
    /// </summary>
    public class CountEditor : GraphicEditorBase
    {
        #region Constants

        /// <summary>
        /// Value written to both the text box and the parameter by UnAssign.
        /// </summary>
        private const int cDefaultValue = 10;

        #endregion Constants

        #region Fields

        internal static string cCountCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "COUNT_EDITOR_CAPTION");
        internal static string cPercentileCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "PERCENTILE_EDITOR_CAPTION");

        private EditorTypes _editorType = EditorTypes.Count;
        private TextBoxEditor oTextBox;

        /// <summary>
        /// Fixed width restored whenever the box leaves read-only variable mode; only in that mode
        /// does the width grow with the text.
        /// </summary>
        private int oTextWidth = 60;

        /// <summary>
        /// Bounds used only by the focus-lost clamping, not by the keystroke validator, which
        /// separately rejects anything below 1.
        /// </summary>
        private int _maxValue = int.MaxValue;
        private int _minValue = 1;

        #endregion Fields

        /// <summary>
        /// Internal constructor (created form the <see cref="LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements.FilterControlPanel/"/> object).
        /// </summary>
        /// <param name="canvas">The canvas in which this editor is going to be dislayed.</param>
        /// <param name="slicer">The slicer to which this editor belongs.</param>
        /// <param name="EID">The associated document EID.</param>
        /// <param name="env">The envorinment.</param>
        /// <param name="paramName">The name of the parameter that this editor is going to represent.</param>
        /// <param name="caption">The caption of this editor.</param>
        public CountEditor(Canvas canvas, ParameterizedElementBase slicer, string EID, Prism.Runtime.AES.Host.Environment env, string paramName, string caption)
            : base(canvas, slicer, EID, env, paramName)
        {
            // UpdateMinWidth returns at once while oFreezed is set, so the width is computed once,
            // by the explicit call after unfreezing, with the caption already in place.
            oFreezed = true;
            oCaption.Text = caption;
            oSingleLine = true;
            oFreezed = false;
            UpdateMinWidth();
            // A new editor on an unassigned parameter starts by writing the default 10 into it.
            if (!slicer.ParentDocument.Parameters[paramName].IsAssigned)
                UnAssign();
        }

        #region Props

        /// <summary>
        /// X coordinate for _textBox.
        /// </summary>
        protected int TextBoxXCoordinate
        {
            get
            {
                // The box sits 4 pixels from the left edge in right-to-left layouts, otherwise 4
                // pixels from the right edge; e.g. Width 200 and box width 60 give X = 136.
                if (IsRightToLeft())
                    return 4;
                return Width - oTextBox.Width - 4;
            }
        }

        internal int MinValue
        {
            get
            {
                return this._minValue;
            }
            set
            {
                this._minValue = value;
            }
        }

        internal int MaxValue
        {
            get
            {
                return this._maxValue;
            }
            set
            {
                this._maxValue = value;
            }
        }

        internal TextBoxType TextType
        {
            get
            {
                return oTextBox.Type;
            }
            set
            {
                oTextBox.Type = value;
            }
        }
        #endregion Props

        #region Funs

        protected override void OnMouseUpOnContainer(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUpOnContainer(e);
        }

        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
        }

        /// <summary>
        /// Keeps the text box right-aligned after a resize; returns when no text box exists yet.
        /// </summary>
        protected override void OnSizeChanged(Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            if (oTextBox == null)
                return;
            oTextBox.X = TextBoxXCoordinate;
        }

        #endregion funs

        #region Methods

        /// <summary>
        /// See base.
        /// </summary>
        public override ItemsCollection ContextMenu
        {
            get
            {
                // A new empty collection is built on each call, so this editor offers no menu
                // items.
                ItemsCollection ctxMenu = new ItemsCollection();
                return ctxMenu;
            }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override EditorTypes EditorType
        {
            get
            {
                return _editorType;
            }
        }

        /// <summary>
        /// Changes only the value EditorType reports; layout and behaviour stay the same.
        /// </summary>
        internal void SetEditorType(EditorTypes editorType)
        {
            this._editorType = editorType;
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override bool IsAssigned
        {
            get
            {
                return oTextBox.Text.Equals(cDefaultValue.ToString());
            }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override void UnAssign()
        {
            // A read-only box means a variable label is showing; it is first turned back into an
            // editable plain-text box of the fixed width and repositioned, and the minimum width
            // is recomputed.
            if (oTextBox.ReadOnly)
            {
                oTextBox.Type = TextBoxType.Text;
                oTextBox.ReadOnly = false;
                oTextBox.Image = null;
                oTextBox.AutoUpdateWidth = false;
                oTextBox.Width = oTextWidth;
                oTextBox.X = TextBoxXCoordinate;
                UpdateMinWidth();
            }
            oTextBox.Text = cDefaultValue.ToString();
            ParameterDocument doc = ParentDocument;
            AssignableCollection assignableCollection = new AssignableCollection();
            assignableCollection.Add((StaticNumber)cDefaultValue);
            // The command runs silently with undo disabled, so a reset is not recorded as a user
            // edit.
            AssignParameterCommand cmd = doc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
            cmd.SupportUndo = false;
            cmd.SilentExecute(assignableCollection);
        }

        /// <summary>
        /// See base.
        /// </summary>
        /// <param name="values">The new values.</param>
        /// <param name="cmd">The command that caused the change. Null means some internal operation caused the change.</param>
        public override void Assign(object[] values, ICommand cmd)
        {
            if (values == null)
                throw new NullReferenceException();
            // At most one value is accepted; an empty array means reset to the default.
            if (values.Length > 1)
                throw new ArgumentException();

            Libraries.QuestionComposition.Data.Parameterization.Parameter parameter = ParentDocument.Parameter;

            // A bound variable takes precedence over values: its caption is shown instead of any
            // number passed in.
            if (parameter.Value.IsVariableAssigned)
            {
                IVariable variable = parameter.Value.GetVariables[0];

                oTextBox.Type = TextBoxType.TextInvalidable;
                oTextBox.Image = InformationSharingImages.GetImage(InformationSharingImageTypes.ParameterSmall);
                oTextBox.AutoUpdateWidth = true;
                // The label is the first variable's caption followed by cParameterCaption;
                // AutoUpdateWidth lets the box grow to fit it, so it is moved and the minimum
                // width recomputed.
                oTextBox.Text = variable.Caption + " " + cParameterCaption;
                oTextBox.ReadOnly = true;
                oTextBox.X = TextBoxXCoordinate;
                UpdateMinWidth();
            }
            else
            {
                if (values.Length == 0)
                {
                    UnAssign();
                    return;
                }
                // Leaving variable mode restores numeric typing, editability, the icon-free look
                // and the fixed width before the number is shown.
                if (oTextBox.ReadOnly)
                {   // In case that variable value was assigned before.
                    oTextBox.Type = TextBoxType.TextNumeric;
                    oTextBox.ReadOnly = false;
                    oTextBox.Image = null;
                    oTextBox.AutoUpdateWidth = false;
                    oTextBox.Width = oTextWidth;
                    oTextBox.X = TextBoxXCoordinate;
                    UpdateMinWidth();
                }
                oTextBox.Text = values[0].ToString();
            }

            Invalidate();
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InitEditorElement(ParameterizedElementBase parent)
        {
            oTextBox = new TextBoxEditor(oCanvas);
            // Accepts positive integers or assignable placeholder links: "5" passes, "0", "-3" and
            // "2.5" fail unless the text is a placeholder link.
            oTextBox.TextValidationHandler = (string s) =>
            {
                int parsedInt;
                return (int.TryParse(s, out parsedInt) && parsedInt > 0 || CriteriaDocument.IsAssignablesPlceholderLink(s));
            };
            oTextBox.BorderPen = oTextBox.MouseOverPen = CPens.XPPanelBorder;
            oTextBox.BackColor = cElementsBackColor;
            oTextBox.FocusedBackColor = ThemedColors.Office2007GroupHighlightColors[3];
            oTextBox.MouseOverBackColor = ThemedColors.Office2007GroupHighlightColors[3];
            Add(oTextBox as Visualization.Canvas.Interfaces.Ilmnt);
            // The row is 8 pixels taller than the box; centring then gives Ceiling(8 / 2) = 4
            // pixels above it.
            Height = oTextBox.Height + 8;
            // The width must be set before Location because TextBoxXCoordinate subtracts it from
            // the editor width.
            oTextBox.Width = oTextWidth;
            oTextBox.Location = new System.Drawing.Point(TextBoxXCoordinate, (int)Math.Ceiling((float)(Height - oTextBox.Height) / 2));
            oTextBox.Type = TextBoxType.TextNumeric;
            oTextBox.DrawTextWhenDisabled = false;
            oTextBox.FocusLost += new EventHandler(oTextBox_FocusLost);
            // Caption is centred the same way; e.g. Height 28 and caption height 15 give Y =
            // Ceiling(6.5) = 7.
            oCaption.Y = (int)Math.Ceiling((float)(Height - oCaption.Height) / 2);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override void UpdateMinWidth()
        {
            if (oFreezed)
                return;
            // Caption start and width, a 16-pixel gap, the box and a 4-pixel right margin; e.g. 4
            // + 50 + 16 + 60 + 4 = 134.
            int minWidth = this.oCaption.X + this.oCaptionWidth + 16 + this.oTextBox.Width + 4;
            // The parent is told only when the value actually changes.
            if (minWidth != oMinWidth)
            {
                oMinWidth = minWidth;
                ParentElement.UpdateMinimalWidth(minWidth, this);
            }
        }

        private void oTextBox_FocusLost(object sender, EventArgs e)
        {
            // The document is looked up fresh by EID; if it is no longer a ParameterDocument the
            // edit is dropped.
            ParameterDocument doc = oEnv.RDT.GetDocument(EID) as ParameterDocument;
            if (doc == null)
                return;
            double val = 0;
            bool valueChanged = false;
            IAssignable assignable = null;
            // Numeric text is clamped into range; e.g. "0" with MinValue 1 becomes 1 and the box
            // is rewritten to "1". Text that parses but is not an integer, such as "2.5", stays as
            // 2.5.
            if (double.TryParse(oTextBox.Text, out val))
            {
                if (val < _minValue)
                {
                    val = _minValue;
                    valueChanged = true;
                }
                if (val > _maxValue)
                {
                    val = _maxValue;
                    valueChanged = true;
                }
                if (valueChanged)
                    oTextBox.Text = val.ToString();
                assignable = (StaticNumber)val;
            }
            else
            {
                // Non-numeric text becomes a placeholder when it is a placeholder link, otherwise
                // the number 1, while the box text is left as typed.
                if (CriteriaDocument.IsAssignablesPlceholderLink(oTextBox.Text))
                    assignable = CriteriaDocument.CreateAssignablePlceholder(oTextBox.Text);
                else
                    assignable = (StaticNumber)1;
            }

            // Only integer-typed parameters are written back from here.
            if (doc.Parameter.ValueType == Parameter.DependencyWrapperValueType.Integer)
            {
                // A command runs only when the parameter is unassigned or its first value differs,
                // so losing focus without a change adds no undo step. The parent element is frozen
                // for the duration of the undoable command.
                if (!doc.Parameter.IsAssigned || doc.Parameter.Value[0] != assignable)
                {
                    ((MovableGraphicElement)ParentElement).Freezed = true;
                    AssignParameterCommand cmd = doc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
                    cmd.SupportUndo = true;
                    AssignableCollection assignableCollection = new AssignableCollection();
                    assignableCollection.Add(assignable);
                    cmd.Execute(assignableCollection);
                    ((MovableGraphicElement)ParentElement).Freezed = false;
                }
            }
        }

        #endregion Methods
    }
}
