/*
 * Lets the user pick the filter type for a slicer in the view. A caption and a combo box sit on
 * the canvas, and the combo's drop-down list holds one item for each filter template from
 * FilterTools. Setting InputWrapper or InputSlicer rebuilds that list and selects the measure
 * filter. Choosing an item calls ApplySlicer, which links the chosen slicer to the current input
 * and loads it into the parent SlicerView. Deep clones are cached per template in _slicers, so
 * returning to a filter type reuses the same clone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Libraries.QuestionComposition.Data.Slicers;


namespace LanveRel.InformationSharing.Views.SlicerView
{
    public class SlicerPicker : GraphicElementContainer
    {
        /// <summary>
        /// Top and bottom margin around the row, also used twice as the right-hand gap of the
        /// combo.
        /// </summary>
        private const int cVMargin  = 4;
        private const int cComboWidth = 254;

        #region Fields
        /// <summary>
        /// Localized text read from the metadata view resources under the SlicerPicker.EmptySlicers
        /// key.
        /// </summary>
        public static readonly string cEmptySlicers = Prism.Runtime.Common.Resources.ResourceExtractor.GetString(
            "Prism.Runtime.Common.Resources.UI.MetaDataView", "SlicerPicker.EmptySlicers");

        private Libraries.QuestionComposition.Data.Slicers.ISlicer oInputSlicer;
        private bool _readOnly;
        private Libraries.QuestionComposition.Data.Parameterization.IAssignableWrapper oInputWrapper;
        private SITextElement oCaption;
        private SIComboContainer oCombo;

        /// <summary>
        /// Maps each template slicer held by a list item to its working deep clone, so every
        /// template is cloned at most once per picker.
        /// </summary>
        private Dictionary<ISlicer, ISlicer> _slicers;

        /// <summary>
        /// One list item for each filter template, created once in the constructor and re-added to
        /// the drop-down list whenever the input changes.
        /// </summary>
        private TextualListItem _filterByMeasure;
        private TextualListItem _filterByLabel;
        private TextualListItem _filterByValue;
        private TextualListItem _filterByAttribute;
        private TextualListItem _topRanking;
        private TextualListItem _bottomRanking;
        private TextualListItem _bottomPercentile;
        private TextualListItem _topPercentile;
        private TextualListItem _exception;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates the caption, the drop-down list, the template items and the combo, lays them out
        /// and adds the picker to the given parent view.
        /// </summary>
        public SlicerPicker(LanveRel.Visualization.Canvas.Canvas canvas, SlicerView parent) : base(canvas)
        {
            oCaption = new SITextElement(canvas);
            oCaption.Text = "Select filter type:";
            oCaption.AutoScale = true;
            oCaption.ForeColor= Prism.Runtime.Common.Drawing.CColors.LabelCaptionTextColor;
            this.Add(oCaption);
            // The list's Items are filled only in the InputSlicer setter, so the combo shows no
            // choices until an input is set.
            SIList sitList = new SIList(canvas);            
            sitList.RowHeight = 24;
            sitList.ImageSize = new Size(16,16);
            sitList.AllowDragDrop = false;
            sitList.AllowMultipleSelection = false;
            sitList.AllowRemoval = false;

            _filterByMeasure = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.FilterByMeasure);
            _filterByLabel = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.FilterByLabel);
            _filterByValue = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.FilterByValue);
            _filterByAttribute = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.FilterByAttribute);
            _topRanking = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.TopRanking);
            _bottomRanking = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.BottomRanking);
            _topPercentile = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.TopPercentile);
            _bottomPercentile = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.BottomPercentile);
            _exception = CreateEmptySlicerItem(Core.InformationSourceManager.Tools.FilterTools.Exception);

            oCombo = new SIComboContainer(canvas);
            oCombo.VerticalPadding = 2;
            oCombo.AutoScale = false;
            oCombo.Width = cComboWidth;
            oCombo.DefaultSelection = _filterByMeasure;
            oCombo.DroppedDownElement = sitList;
            oCombo.MouseOverPen = oCombo.BorderPen = Prism.Runtime.Common.Drawing.CPens.XPPanelBorder;
            oCombo.MouseOverBackColor = oCombo.FocusedBackColor = Prism.Runtime.Common.Drawing.CColors.HoverColor;
            
            // Keeps the drop-down element as configured when the combo closes, so the items added
            // by InputSlicer stay in it.
            oCombo.ClearDropDownElementWhenComboClosed = false;
            oCombo.SelectionChanged += oCombo_SelectionChanged;

            ComboContainerMultiLineView view = new ComboContainerMultiLineView(canvas);
            TextAndImageLineCreator textAndImageLineCreator = new TextAndImageLineCreator(view);
            textAndImageLineCreator.ImageSize = new Size(18, 18);
            textAndImageLineCreator.RowHeight = 20;
            view.LineCreator = textAndImageLineCreator;
            oCombo.View = view;
            this.Add(oCombo);            

            oCombo.Location = ComboLocation;
            oCaption.Location = CaptionLocation;
            // Clears the container's own border pens, so only the caption and the combo show.
            oBorderPen = oMouseOverPen = null;
            // Row height is the combo height plus the top and bottom margins, e.g. a 20-pixel
            // combo gives 28.
            this.Height = oCombo.Height + 2 * cVMargin;
            // After this the Parent property resolves to the SlicerView that ApplySlicer relies
            // on.
            parent.Add(this);
            _slicers = new Dictionary<Libraries.QuestionComposition.Data.Slicers.ISlicer, ISlicer>();
        }
        #endregion


        private Point CaptionLocation
        {
            get
            {
                return new Point(0,cVMargin);
            }
        }

        /// <summary>
        /// Right-aligns the combo, e.g. Width 400 gives x = 400 - 254 - 8 = 138.
        /// </summary>
        private Point ComboLocation
        {
            get
            {
                return new Point(Width - oCombo.Width - 2 * cVMargin, cVMargin);
            }
        }

        /// <summary>
        /// Wraps a template slicer in a list item whose Tag is the template. Type 1 marks the item
        /// as a template entry for oCombo_SelectionChanged.
        /// </summary>
        private TextualListItem CreateEmptySlicerItem(ISlicer slicer)
        {
            return new TextualListItem(
                slicer.Caption, 
                Core.InformationSourceManager.Tools.SlicerTools.GetSlicerImageSmall(slicer), 
                slicer)
                   {
                       Type = 1
                   };
        }

        /// <summary>
        /// Connects the slicer to the picker's input and loads it into the parent view. If the
        /// input parameter is unassigned, the wrapper wins over the bare input slicer. If it is
        /// already assigned, the picker adopts that assigned value as its input slicer instead.
        /// </summary>
        public void ApplySlicer(ISlicer slicer)
        {
            if (slicer.InputParameter.IsAssigned == false)
            {                
                if (oInputWrapper != null)
                {
                    slicer.InputParameter.AssignWrappers(new[] { oInputWrapper });
                }
                else if (oInputSlicer != null)
                {
                    slicer.InputParameter.Assign(new[] { oInputSlicer });
                }
            }
            else
            {
                oInputSlicer = slicer.InputParameter.Value.AsIAssignable as ISlicer;
            }
            // Loading happens after assignment so the parent gets a slicer that already has its
            // input. The validity check and resize follow the load.
            Parent.LoadSlicer(slicer);                            
            slicer.Invalidate();
            if (ReadOnly)
            {
                // In read-only mode the combo displays the loaded slicer's initial title and image
                // instead of a list item.
                oCombo.ResetSelection(Core.InformationSourceManager.Tools.SlicerTools.GetSlicerInitTitle(slicer), Core.InformationSourceManager.Tools.SlicerTools.GetSlicerImageSmall(slicer));
            }
            Parent.ParentAESView.UpdateSlicerValidity();
            Parent.ParentAESView.RecalcSize();
        }

        internal ISlicer InputSlicer 
        {
            get
            {
                return oInputSlicer;
            }
            // Setting null only stores it and leaves the list and the loaded slicer unchanged.
            set
            {
                oInputSlicer = value;
                if (oInputSlicer == null)
                    return;
                
                // Rebuilds the list. Label and value filters are offered only when the input has a
                // Dimensionality that FilterTools accepts for those criteria, and every other
                // template is always listed.
                SIList pnl = oCombo.DroppedDownElement as SIList;
                pnl.BeginUpdate();
                pnl.Items.Clear();
                pnl.Items.Add(_filterByMeasure);
                if (value.Dimensionality != null && Core.InformationSourceManager.Tools.FilterTools.CanApplyLabelCriteria(value.Dimensionality))
                {
                    pnl.Items.Add(_filterByLabel);
                }
                if (value.Dimensionality != null && Core.InformationSourceManager.Tools.FilterTools.CanApplyNumericValueCriteria(value.Dimensionality))
                {
                    pnl.Items.Add(_filterByValue);
                }
                pnl.Items.Add(_filterByAttribute);
                pnl.Items.Add(_topRanking);
                pnl.Items.Add(_bottomRanking);              
                pnl.Items.Add(_topPercentile);
                pnl.Items.Add(_bottomPercentile);
                pnl.Items.Add(_exception);
                pnl.EndUpdate();

                // Forces the measure filter as the selection, so SelectedItems[0] is that item and
                // its Tag is the measure template.
                oCombo.ResetSelection(_filterByMeasure);                 
                ISlicer slicer = oCombo.SelectedItems[0].Tag as ISlicer;                
                if (_slicers.ContainsKey(slicer) == false)
                {
                    // A clone already cached for the template is reused as it stands, keeping its
                    // earlier settings.
                    _slicers.Add(slicer, (slicer as Libraries.QuestionComposition.Data.Slicers.SlicerBase).DeepClone(true));
                }
                ApplySlicer(_slicers[slicer]);
            }
        }

        /// <summary>
        /// Setting a wrapper also sets InputSlicer to its Assignable, which rebuilds the list and
        /// applies the measure filter. Null only clears the stored wrapper.
        /// </summary>
        internal Libraries.QuestionComposition.Data.Parameterization.IAssignableWrapper InputWrapper
        {
            get
            {
                return oInputWrapper;
            }
            set
            {
                oInputWrapper = value;
                if (oInputWrapper == null)
                    return;

                InputSlicer = oInputWrapper.Assignable as ISlicer;                
            }
        }

        /// <summary>
        /// Switches the caption text and the combo colours between the editable and read-only look
        /// and passes the flag on to the combo.
        /// </summary>
        internal bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                if (this._readOnly)
                {
                    oCaption.Text = "Filter type:";
                    oCombo.BackColor = oCombo.MouseOverBackColor = oCombo.FocusedBackColor = Prism.Runtime.Common.Drawing.CColors.ControlLight;
                }
                else
                {
                    oCaption.Text = "Select filter type:";
                    oCombo.BackColor = Color.White;
                    oCombo.MouseOverBackColor = oCombo.FocusedBackColor = Prism.Runtime.Common.Drawing.CColors.HoverColor;
                }
                oCombo.ReadOnly = this._readOnly;
            }
        }

        /// <summary>
        /// Caption and combo positions depend on Width, so both are recomputed on every resize.
        /// </summary>
        protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            oCaption.Location = CaptionLocation;
            oCombo.Location = ComboLocation;
        }

        public SlicerView Parent
        {
            get
            {
                return base.Parent as SlicerView;
            }
        }

        /// <summary>
        /// After the base disposal, the drop-down list assigned in the constructor is disposed as
        /// well.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (oCombo.DroppedDownElement != null)
            {
                oCombo.DroppedDownElement.Dispose();
            }
        }

        /// <summary>
        /// The hit and draw path is just the local rectangle. Any previous path is disposed before
        /// it is replaced.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
            {
                oGraphicsPath.Dispose();
            }
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(this.LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        /// <summary>
        /// Draws nothing itself. Only the caption and the combo render.
        /// </summary>
        protected override void DrawObjectBody(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
        {
        }

        /// <summary>
        /// Handles a choice in the combo by loading a clone of the chosen template, unless that
        /// template is already the parent's slicer.
        /// </summary>
        private void oCombo_SelectionChanged(object sender, LanveRel.Visualization.Canvas.Common.SIComboSelectionChangedEventArgs e)
        {            
            (oCombo.DroppedDownElement as SIList).ClearSelection();
            ISlicer slicer = e.Items[0].Tag as ISlicer;
            if (slicer.Equals(Parent.Slicer))
            {
                return;
            }
            // Only template items created by CreateEmptySlicerItem are acted on. Items of any
            // other type are ignored.
            if (e.Items[0].Type == 1)
            {
                if (_slicers.ContainsKey(slicer) == false)
                {
                    _slicers.Add(slicer, slicer.DeepClone(false));
                }

                // Keeps a caption the user has changed: if the parent's current slicer is named
                // "Sales filter" rather than its initial title, the new clone is renamed "Sales
                // filter" too.
                if (Parent.Slicer != null && 
                    Parent.Slicer.Caption.Equals(Core.InformationSourceManager.Tools.SlicerTools.GetSlicerInitTitle(Parent.Slicer)) == false)
                {
                    _slicers[slicer].Caption = Parent.Slicer.Caption;                    
                }
                ApplySlicer(_slicers[slicer]);
            }
        }
    }
}
