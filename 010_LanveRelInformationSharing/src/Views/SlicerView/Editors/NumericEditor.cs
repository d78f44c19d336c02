/*
 * A slicer editor that edits a numeric parameter through one canvas text box. InitEditorElement
 * builds the box in numeric mode and gives it a validator that accepts positive integers or
 * placeholder links. When the box loses focus, oTextBox_FocusLost parses the text, clamps it to
 * MinValue..MaxValue, assigns it to the Parameter and asks the parent view to refresh slicer
 * validity. Going the other way, Assign shows the parameter's current value in the box; if the
 * parameter is unassigned, UnAssign assigns the integer default and calls Assign again. EditorType
 * reports whatever SetEditorType last stored.
 */
namespace LanveRel.InformationSharing.Views.SlicerView.Editors
{
    #region Using Directives

    using System;
    using System.Drawing;
    using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
    using LanveRel.InformationSourceManager;
    using LanveRel.Visualization.Canvas.Common;
    using LanveRel.Visualization.Canvas.GraphicElements;
    using LanveRel.InformationSharing.Documents.Slicers;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common.Drawing;

    #endregion Using Directives

    /// <summary>
    /// This is the data editor class.
    /// </summary>
    public class NumericEditor : SlicerEditorBase
    {
        #region Control
        /// <summary>
        /// Created only in InitEditorElement; TextType, OnSizeChanged and EditorComponentHeight
        /// dereference it, so they depend on that method having run.
        /// </summary>
        LanveRel.Visualization.Canvas.GraphicElements.SITextBox oTextBox = null;
        /// <summary>
        /// Stays Count until SetEditorType replaces it.
        /// </summary>
        private EditorTypes _editorType = EditorTypes.Count;
        /// <summary>
        /// With _minValue, this bounds the clamping in oTextBox_FocusLost; the validator separately
        /// rejects numbers of zero or less.
        /// </summary>
        private int _maxValue = int.MaxValue;
        private int _minValue = 1;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public NumericEditor(LanveRel.Visualization.Canvas.Canvas canvas, SlicerView s, Parameter param, string caption
                                        , object defaultValue, ParameterDocument pDoc)
            : base(canvas, s, param, param.Name, caption, defaultValue, pDoc)
        {
        }

        #region Properties


        /// <summary>
        /// Type of the text box
        /// </summary>
        internal TextBoxType TextType
        {
            get { return oTextBox.Type; }
            set { oTextBox.Type = value; }
        }

        internal int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        internal int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        #endregion Properties

        #region IDisposable Implementation

        /// <summary>
        /// Dispose implementation for disposing of system resources
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribe from event
            if (oTextBox != null)
            {
                // The handler is detached before the box is disposed, so no later focus event
                // reaches this editor.
                oTextBox.FocusLost -= new EventHandler(oTextBox_FocusLost);
                oTextBox.Dispose();
                oTextBox = null;
            }

            base.Dispose();
        }

        #endregion

        #region SlicerEditorBase overrides

        protected override Point EditorComponenetLocation()
        {
            // Fixed x of 128 and a 4-pixel gap below the caption, so the box sits under the
            // caption text.
            return new Point(128, oCaption.Bottom + 4);
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // Location and width are set again after every size change, because the width comes
            // from EditorComponentWidth.
            oTextBox.Location = EditorComponenetLocation();
            oTextBox.Width = EditorComponentWidth;
        }

        /// <summary>
        /// What the internal selector control will expect in terms of assigned value
        /// </summary>
        public override LanveRel.IntelliAppServices.Parameters.IntelliValueType SelectorWidgetType
        {
            get
            {
                return LanveRel.IntelliAppServices.Parameters.IntelliValueType.Numeric;
            }
        }

        /// <summary>
        /// The height of the Editor in the description pane
        /// </summary>
        protected override int EditorComponentHeight
        {
            get
            {
                return oTextBox.Height;
            }
        }

        /// <summary>
        /// The enumerated editor type
        /// </summary>
        public override EditorTypes EditorType
        {
            get
            {
                return _editorType;
            }
        }

        internal void SetEditorType(EditorTypes editorType)
        {
            _editorType = editorType;
        }

        /// <summary>
        /// Set the Selector Widget state and the Parameter State to unassigned by binding to the default value.
        /// </summary>
        public override void UnAssign()
        {
            // A default value is required. It must be a boxed int, because the unboxing cast below
            // throws InvalidCastException for any other boxed type, such as a long.
            if (oDefaultValue == null)
            {
                throw new ApplicationException("Numeric Editor has no default value set!");
            }

            int defaultValue = (int)oDefaultValue;
            // After the default is stored, Assign reads the parameter back to fill the text box.
            Parameter.Assign(new IAssignable[] { (StaticNumber)defaultValue });

            Assign();
        }

        /// <summary>
        /// Set the Slicer Parameter to the value of the Selector Widget.
        /// </summary>
        public override void Assign()
        {
            Parameter param = Parameter;

            // A variable-bound parameter is left alone, and the box keeps its text.
            if (param.Value.IsVariableAssigned)
                return;

            if (param.IsAssigned)
            {
                // Only the first value of the parameter is shown.
                oTextBox.Text = param.Value[0].ToString();
            }
            else
            {
                // UnAssign assigns the default and then re-enters this method.
                UnAssign();
            }
        }

        /// <summary>
        /// Method for initializing the editor component.
        /// </summary>
        protected override void InitEditorElement()
        {
            oTextBox = new SITextBox(oCanvas);
            oTextBox.VerticalPadding = 3;
            oTextBox.BorderPen = oTextBox.MouseOverPen = ParentView.Scheme.LineDark1;
            oTextBox.BackColor = cElementBackColor;
            oTextBox.FocusedBackColor = oTextBox.MouseOverBackColor = ThemedColors.Office2007GroupHighlightColors[3];
            oTextBox.Location = EditorComponenetLocation();
            oTextBox.Type = TextBoxType.Numeric;
            oTextBox.DrawTextWhenDisabled = false;
            // && binds tighter than ||, so the rule is (parses as int and is above 0) or is a
            // placeholder link. For example, "5" passes, while "0", "-3" and "2.5" fail.
            oTextBox.TextValidationHandler = new GenericArgReturnCallback<string, bool>(text =>
            {
                int number;
                return int.TryParse(text, out number) && number > 0 || CriteriaDocument.IsAssignablesPlceholderLink(text);
            });
            Add(oTextBox);

            // Subscribe to events
            oTextBox.FocusLost += new EventHandler(oTextBox_FocusLost);
        }

        private void oTextBox_FocusLost(object sender, EventArgs e)
        {
            Parameter param = Parameter;

            if (param == null)
                return;

            double value = 0d;
            bool clamped = false;
            IAssignable assignable = null;

            // Parsing here uses double, so the clamped value can have a fraction. It goes to the
            // StaticNumber conversion without any rounding in this method. For example, "0"
            // becomes 1, and the box text is rewritten to "1".
            if (double.TryParse(oTextBox.Text, out value))
            {
                if (value < _minValue)
                {
                    value = _minValue;
                    clamped = true;
                }

                if (value > _maxValue)
                {
                    value = _maxValue;
                    clamped = true;
                }

                // The text is rewritten only after clamping, so the box shows the value that is
                // actually stored.
                if (clamped)
                    oTextBox.Text = value.ToString();

                assignable = (StaticNumber)value;
            }
            else if (CriteriaDocument.IsAssignablesPlceholderLink(oTextBox.Text))
            {
                // Placeholder-link text is stored as a placeholder assignable instead of a number.
                assignable = CriteriaDocument.CreateAssignablePlceholder(oTextBox.Text);
            }
            else
            {
                // Any other text, including empty text, is stored as 1, but the box keeps the text
                // it had.
                assignable = (StaticNumber)1;
            }

            param.Assign(new IAssignable[] { assignable });
            // Validity is refreshed only after the new value is assigned.
            ParentView.ParentAESView.UpdateSlicerValidity();
        }

        #endregion
    }


}
