namespace LanveRel.InformationSharing.Views.SlicerView.Editors
{
    #region Using Directives

    using System;
    using System.Drawing;
    using LanveRel.GridServices;
    using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
    using LanveRel.InformationSourceManager;
    using LanveRel.Visualization.Canvas.Common;
    using LanveRel.Visualization.Canvas.GraphicElements;
    using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
    using LanveRel.InformationSharing.Documents.Slicers;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Runtime.Common.Drawing;
    using LanveRel.Visualization.Canvas;

    #endregion

    /// <summary>
    /// This is the class that represents the Levels editor
    /// </summary>
    public class LevelsEditor : SlicerEditorBase
    {
        /// <summary>
        /// Created in InitEditorElement, so OnSizeChanged and EditorComponentHeight assume that has
        /// already run; before that they would dereference null.
        /// </summary>
        private SIComboContainer oCombo = null;

        /// <summary>
        /// CTOR
        /// </summary>
        public LevelsEditor(Canvas canvas, SlicerView s, Parameter param, string id, string caption, object defaultValue, 
                            ParameterDocument pDoc)
            : base(canvas, s, param, id, caption, defaultValue, pDoc)
        {

        }

        #region IDisposable Implementation

        /// <summary>
        /// Dispose implementation for disposing of system resources
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribe from event
            if (oCombo != null)
            {
                // Handlers are removed before disposing so a late selection or drop-down event
                // cannot reach an editor whose combo is gone.
                oCombo.SelectionChanged -= new SIComboSelectionChangedHandler(Combo_SelectionChanged);
                oCombo.BeforeDropDown -= new SIComboBeforeDropDownHandler(Combo_BeforeDropDown);

                oCombo.Dispose();
                oCombo = null;
            }

            // The base is disposed last, after this editor's own combo has been released and
            // cleared.
            base.Dispose();
        }

        #endregion

        #region SlicerEditorBase overrides

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // Location and width are recomputed after the base has resized, because both derive
            // from the editor's new size.
            oCombo.Location = EditorComponenetLocation();
            oCombo.Width = EditorComponentWidth;
        }

        // Implementing abstract interface

        /// <summary>
        /// What the internal selector controll will expect in terms of assigned value
        /// </summary>
        /// <remarks>
        /// For Levels and the Date editor this is IntelliValueType.Enum_Index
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
                return oCombo.Height;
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
            // Unassigning means binding to the default, so without one there is nothing to fall
            // back to.
            if (oDefaultValue == null)
            {
                throw new ApplicationException("Levels editor has no default value set!");
            }

            // The default is passed through as ILevel; anything that is not a level is bound as
            // null.
            Parameter.Assign(new IAssignable[] { oDefaultValue as ILevel });

            // Assign then shows the default level in the combo; since the parameter is now
            // assigned, this does not loop back into UnAssign.
            Assign();
        }

        /// <summary>
        /// Set the Slicer Parameter to the value of the Selector Widget.
        /// </summary>
        public override void Assign()
        {
            Parameter param = Parameter;

            // A placeholder (variable) binding is left untouched and the combo keeps whatever it
            // showed.
            if (param.Value.IsVariableAssigned)
                return;

            if (param.IsAssigned)
            {
                ILevel level = param.Value.AsIAssignable as ILevel;
                // The item's tag is the level's unique name, the same key Combo_SelectionChanged
                // uses to look the level up again.
                oCombo.ResetSelection(new SIComboContainerItem(level.Caption, ISImages.GetLevelImageSmall(level), level.UniqueName));
            }
            else
            {
                // An unassigned parameter falls back to the default value, which throws if no
                // default is set.
                UnAssign();
            }
        }

        /// <summary>
        /// Method for initializing the editor component.
        /// </summary>
        protected override void InitEditorElement()
        {
            oCombo = new SIComboContainer(oCanvas);
            var _listView = new ComboContainerMultiLineView(oCanvas);
            _listView.LineCreator = new TextAndImageLineCreator(_listView);
            oCombo.View = _listView;
            oCombo.BorderPen = oCombo.MouseOverPen = CPens.XPPanelBorder;
            oCombo.AutoScale = false;
            oCombo.ClearDropDownElementWhenComboClosed = true;
            oCombo.BackColor = cElementBackColor;
            oCombo.MouseOverBackColor = oCombo.FocusedBackColor = cElementHoverColor;
            oCombo.Width = EditorComponentWidth;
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

            // The list is built only when the combo has none; since the combo clears it on close,
            // every drop-down rebuilds it from the current dimension.
            if (oCombo.DroppedDownElement == null)
            {
                _levelList = new SIList(oCanvas);
                Image _dimImage = ISImages.GetLevelImageSmall(_dimension);
                _levelList.BeginUpdate();

                // Every level of the dimension is offered, unlike the roll-up editor, which starts
                // past the input's deepest level.
                for (int i = 0; i < _dimension.Levels.Count; i++)
                {
                    ILevel level = _dimension.Levels[i];
                    // The tag is the unique name, which the selection handler uses as the key into
                    // Levels.
                    _levelList.Items.Add(level.Caption, _dimImage, level.UniqueName);
                }

                _levelList.EndUpdate();

                oCombo.DroppedDownElement = _levelList;
            }
        }

        void Combo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
        {
            Invalidate();
            // Only the first selected item is used; its tag must be a unique name present in the
            // slicer's dimension.
            ILevel selectedLevel = ParentView.Slicer.Dimensionality.Levels[(string)e.Items[0].Tag];
            Parameter param = Parameter;
            param.Assign(new IAssignable[] { selectedLevel });

            // Validity is refreshed after the parameter changes so the view reflects the new
            // level.
            ParentView.ParentAESView.UpdateSlicerValidity();

        }

        #endregion
    }
}
