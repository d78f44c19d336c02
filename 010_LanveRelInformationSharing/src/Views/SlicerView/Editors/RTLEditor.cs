/*
 * A slicer editor for an optional roll-up to a deeper level: a checkbox turns the option on or
 * off, and a combo lists the levels of the slicer's dimension that come after the input slicer's
 * last level. The constructor builds the checkbox and InitEditorElement builds the combo. Checking
 * the box assigns the level right after the input slicer's last level and shows the combo;
 * unchecking it unassigns the parameter and hides the combo. Both paths then refresh slicer
 * validity and recalculate the height. RecalcEditor brings the checkbox, caption and combo in line
 * with the parameter and the input slicer. It also removes the editor from the parent view when
 * there is no deeper level, when the dimension has one level, or when the editor is disabled.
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
    using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
    using LanveRel.InformationSharing.Documents.Slicers;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Runtime.Common.Collections;
    using Prism.Runtime.Common.Drawing;

    #endregion Using Directives

    /// <summary>
    /// This class implements the Roll-up-to-level editor.
    /// </summary>
    public class RTLEditor : SlicerEditorBase
    {
        #region Control
        /// <summary>
        /// Created in InitEditorElement and hidden at first; RecalcEditor, OnSizeChanged and
        /// EditorComponentHeight dereference it.
        /// </summary>
        private SIComboContainer oCombo;
        private SICheckBox oCheckBox;
        #endregion Control

        /// <summary>
        /// CTOR
        /// </summary>
        public RTLEditor(LanveRel.Visualization.Canvas.Canvas canvas, SlicerView s, Parameter param, string id, string caption, object defaultValue,
                        ParameterDocument pDoc)
            : base(canvas, s, param, id, caption, defaultValue, pDoc)
        {
            // CheckBoxLocation (4,4) and CaptionLocation (20,4) leave 16 pixels for the box to the
            // left of the caption.
            oCheckBox = new SICheckBox(oCanvas);
            oCheckBox.Location = CheckBoxLocation;
            oCheckBox.CheckChanged += new EventHandler(oCheckBox_CheckChanged);
            Add(oCheckBox);
        }

        /// <summary>
        /// Recalculates editor component enabled state, visibility and checkbox state, dependant on its parameter's state
        /// </summary>
        internal void RecalcEditor()
        {
            // A variable-bound parameter forces the option on, locks the checkbox and makes the
            // combo read-only.
            if (Parameter.Value.IsVariableAssigned)
            {
                oCheckBox.Checked = true;
                oCheckBox.Enabled = false;
                oCombo.ReadOnly = true;
            }
            else
            {
                oCombo.ReadOnly = false;
                ISlicer _slicer = ParentView.InputSlicer;

                if (_slicer != null && _slicer.IsValid)
                {
                    LevelReadOnlyCollection _levels = _slicer.GetLevels();
                    // The level ordinal is used as an index into the dimension's Levels. For
                    // example, if the input slicer ends at ordinal 2, the first candidate level is
                    // index 3.
                    long _nextLevel = _levels[_levels.Count - 1].Ordinal + 1;

                    // No deeper level exists when the next ordinal equals the level count. For
                    // example, if the dimension has 4 levels and the input ends at ordinal 3, the
                    // next ordinal is 4, which equals the count, so the editor is disabled and
                    // removed.
                    if (_slicer.Dimensionality.Levels.Count == _nextLevel || _slicer.Dimensionality.Levels.Count == 1 || !this.Enabled)
                    {
                        oCheckBox.Checked = false;
                        oCheckBox.Enabled = false;
                        oCaption.Enabled = false;
                        oCombo.Enabled = false;
                        this.Enabled = false;
                        ParentView.RemoveEditor(this);
                    }
                    else
                    {
                        oCheckBox.Enabled = true;
                        oCaption.Enabled = true;
                        oCombo.Enabled = true;
                        // When a deeper level exists, the checkbox mirrors whether the parameter
                        // holds a level.
                        oCheckBox.Checked = Parameter.IsAssigned;
                    }
                }
                else
                {
                    // With no valid input slicer, the option is turned off and the combo hidden,
                    // and the height is recalculated without the combo.
                    oCheckBox.Checked = false;
                    oCheckBox.Enabled = false;
                    oCombo.Enabled = false;
                    oCombo.Visible = false;
                    this.Height = CalculateHeight();
                }

            }
        }

        protected override Point CaptionLocation
        {
            get
            {
                return new Point(20, 4);
            }
        }

        protected Point CheckBoxLocation
        {
            get
            {
                return new Point(4, 4);
            }
        }


        #region SlicerEditorBase overrides

        // Override
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            oCombo.Location = EditorComponenetLocation();
            oCombo.Width = EditorComponentWidth;
        }

        // Implementing abstract methods
        protected override Point EditorComponenetLocation()
        {
            // Fixed x of 128, but placed 4 pixels above the caption's bottom, not below it.
            return new Point(128, oCaption.Bottom - 4);
        }

        /// <summary>
        /// What the internal selector control will expect in terms of assigned value
        /// </summary>
        /// <remarks>
        /// For Levels editor this is IntelliValueType.Enum_Index
        /// </remarks>
        public override LanveRel.IntelliAppServices.Parameters.IntelliValueType SelectorWidgetType
        {
            get
            {
                return LanveRel.IntelliAppServices.Parameters.IntelliValueType.Enum_Index;
            }
        }

        /// <summary>
        /// The height of the Editor day in the description pane
        /// </summary>
        protected override int EditorComponentHeight
        {
            get
            {
                return oCombo.Height - 8;
            }
        }

        /// <summary>
        /// The enumerated editor type
        /// </summary>
        /// <remarks>
        /// For Levels Editor this is EditorTypes.Levels
        /// </remarks>
        public override EditorTypes EditorType
        {
            get
            {
                return EditorTypes.Levels;
            }
        }

        /// <summary>
        /// Set the Selector Wigdet state and the Parameter State to unassigned by binding to the default value.
        /// </summary>
        public override void UnAssign()
        {
            // The parameter is cleared outright instead of being bound to a default. The combo
            // selection is cleared and the control states are recomputed.
            Parameter.Unassign();
            oCombo.ClearSelection();
            RecalcEditor();
        }

        /// <summary>
        /// Set the Slicer Parameter to the value of the Selector Widget.
        /// </summary>
        public override void Assign()
        {
            Parameter param = Parameter;

            if (!param.Value.IsVariableAssigned)
            {
                if (param.IsAssigned)
                {
                    ILevel level = param.Value.AsIAssignable as ILevel;
                    oCombo.ResetSelection(new SIComboContainerItem(level.Caption, ISImages.GetLevelImageSmall(level), level.UniqueName));

                    // The combo is shown on first assignment, and the height grows to include it.
                    if (!oCombo.Visible)
                    {
                        oCombo.Visible = true;
                        this.Height = CalculateHeight();
                    }
                }
                else
                {
                    // UnAssign runs RecalcEditor, and so does the line below, so on this path it
                    // runs twice.
                    UnAssign();
                }
            }

            // This also runs in the variable-bound case, where RecalcEditor locks the controls.
            RecalcEditor();
        }

        /// <summary>
        /// initialize EditorElement
        /// </summary>
        protected override void InitEditorElement()
        {
            oCombo = new SIComboContainer(oCanvas);
            ComboContainerMultiLineView _listView = new ComboContainerMultiLineView(oCanvas);
            _listView.LineCreator = new TextAndImageLineCreator(_listView);   
            oCombo.View = _listView;
            oCombo.BorderPen = oCombo.MouseOverPen = ParentView.Scheme.LineDark1;
            oCombo.AutoScale = false;
            oCombo.ClearDropDownElementWhenComboClosed = true;
            oCombo.BackColor = cElementBackColor;
            oCombo.MouseOverBackColor = oCombo.FocusedBackColor = cElementHoverColor;
            oCombo.Width = EditorComponentWidth;
            oCombo.Visible = false;
            oCombo.Location = EditorComponenetLocation();

            // Subscribe to events
            oCombo.SelectionChanged += new SIComboSelectionChangedHandler(Combo_SelectionChanged);
            oCombo.BeforeDropDown += new SIComboBeforeDropDownHandler(Combo_BeforeDropDown);
            Add(oCombo);
        }

        /// <summary>
        /// Update Dropped Down Object
        /// </summary>
        /// <param name="sender">
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void Combo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e)
        {
            IDimension _dimension = ParentView.Slicer.Dimensionality;
            SIList _levelList = null;

            // The level list is built only when the combo has no dropped-down element.
            if (oCombo.DroppedDownElement == null)
            {
                _levelList = new SIList(oCanvas);
                Image _dimImage = ISImages.GetLevelImageSmall(_dimension);
                _levelList.BeginUpdate();

                LevelReadOnlyCollection _levels = ParentView.InputSlicer.GetLevels();
                int _nextLevel = (int)_levels[_levels.Count - 1].Ordinal + 1;

                // The list starts after the input slicer's last level. For example, if the input
                // ends at ordinal 1 in a 4-level dimension, the list holds indexes 2 and 3. Each
                // item's tag is the level's UniqueName.
                for (int i = _nextLevel; i < _dimension.Levels.Count; i++)
                {
                    ILevel level = _dimension.Levels[i];
                    _levelList.Items.Add(level.Caption, _dimImage, level.UniqueName);
                }
                _levelList.EndUpdate();

                oCombo.DroppedDownElement = _levelList;
            }
        }

        void Combo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
        {
            // The item's tag holds the level's UniqueName, which is used to look the level up in
            // the dimension.
            ILevel selectedLevel = ParentView.Slicer.Dimensionality.Levels[(string)e.Items[0].Tag];
            Parameter param = Parameter;
            param.Assign(new IAssignable[] { selectedLevel });
            ParentView.ParentAESView.UpdateSlicerValidity();

            // RecalcEditor runs here only while the checkbox is unchecked.
            if (!oCheckBox.Checked)
                RecalcEditor();

            Invalidate();
        }

        private void oCheckBox_CheckChanged(object sender, EventArgs e)
        {
            Parameter param = Parameter;

            if (oCheckBox.Checked)
            {
                LevelReadOnlyCollection _levels = ParentView.InputSlicer.GetLevels();
                // The default is the level just past the input slicer's last ordinal; for example,
                // a last ordinal of 2 selects Levels[3]. Assign then shows that level in the
                // combo.
                param.Assign(new IAssignable[] { ParentView.Slicer.Dimensionality.Levels[_levels[_levels.Count - 1].Ordinal + 1] });
                Assign();
                ParentView.ParentAESView.UpdateSlicerValidity();
                oCombo.Visible = true;
                this.Height = CalculateHeight();
            }
            else
            {
                // UnAssign clears both the parameter and the combo selection before the combo is
                // hidden.
                UnAssign();
                ParentView.ParentAESView.UpdateSlicerValidity();
                oCombo.Visible = false;
                this.Height = CalculateHeight();
            }
        }

        #endregion
    }
}
