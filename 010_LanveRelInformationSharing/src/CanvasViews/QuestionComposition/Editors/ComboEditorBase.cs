using System;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.Common.Resources;

using LanveRel.InformationSharing.Documents.Slicers;

using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    /// <summary>
    /// Serves as a base class for all <see cref="LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors.GraphicEditorBase"/> implementations using a combo for selecting value.
    /// </summary>
    public abstract class ComboEditorBase : GraphicEditorBase
    {
        /// <summary>
        /// An instance of <see cref="LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainer"/> object.
        /// </summary>
        protected SIComboContainer oCombo;
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboEditorBase"/> class.
        /// </summary>
        /// <param name="canvas">The <see cref="LanveRel.Visualization.Canvas.Canvas"/> which will contain the <see cref="ComboEditorBase"/></param>
        /// <param name="parent">The <see cref="ParameterizedElementBase"/> element representing the parent <see cref="SlicerElementBase"/> instance.</param>
        /// <param name="EID">The element ID of the <see cref="ComboEditorBase"/></param>
        public ComboEditorBase(Canvas canvas, ParameterizedElementBase parent, string EID, Prism.Runtime.AES.Host.Environment env, string paramName, string caption)
            : base(canvas, parent, EID, env, paramName)
        {
            // The freeze makes the caption change skip UpdateMinWidth until the caption is placed.
            // The caption is centred vertically in the height set by InitEditorElement.
            oFreezed = true;
            oCaption.Text = caption;
            // Example: an editor 30 high with a caption 15 high gives Y = ceil(7.5) = 8.
            oCaption.Y = (int)Math.Ceiling(((float)this.Height - oCaption.Height) / 2);
            oFreezed = false;
            UpdateMinWidth();
        }
        /// <summary>
        /// May be overridden for specifying the behavior of the current instance when <see cref="Prism.Runtime.AES.IDs.InstanceElementBase.Enabled"/> changes.
        /// </summary>
        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            oCombo.ReadOnly = !Enabled;
        }
        /// <summary>
        /// May be overridden for specifying the behavior of the current instance when <see cref="LanveRel.Visualization.Canvas.Common.SizedElement.Size"/> changes.
        /// </summary>
        /// <param name="e">The event infornation structure</param>
        protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // This check is needed because a size change can arrive before InitEditorElement has
            // created the combo.
            if (oCombo == null) return;
            // The combo is kept 4 pixels from the right edge. In right-to-left mode it keeps
            // the X of 2 set at creation.
            int x = EdgeAlignedX(oCombo.Width);
            oCombo.X = x;
            oCaption.Width = this.Width;
        }
        /// <summary>
        /// Gets called by the <see cref="GraphicEditorBase"/> base class for it to create and attach its elements needed for this <see cref="ComboEditorBase"/> instance specific implementation.
        /// </summary>
        /// <param name="parent">Slicer this editor corresponds to.</param>
        protected override void InitEditorElement(ParameterizedElementBase parent)
        {            
            oCombo = new SIComboContainer( oCanvas);
            oCombo.VerticalPadding = 1;
            oCombo.ClearDropDownElementWhenComboClosed = true;
            oCombo.BackColor = cElementsBackColor;
            oCombo.MouseOverBackColor = cElementHoverColor;
            oCombo.MouseOverPen = oCombo.BorderPen = CPens.XPPanelBorder;
            ComboContainerMultiLineView view = new ComboContainerMultiLineView(oCanvas);
            view.LineCreator = new TextAndImageLineCreator(view);
            oCombo.View = view;
            // The editor height is taken from the combo height plus 4 pixels above and below. The
            // combo is then centred in it.
            this.Height = oCombo.Height + 8;
            oCombo.Width = cComboWidth; //combo width
            if (IsRightToLeft())
                oCombo.X = 2;
            else
                oCombo.X = this.Width - cComboWidth - 4;
            oCombo.Y = (int)Math.Ceiling(((float)this.Height - oCombo.Height) / 2);
            oCombo.Anchor = AnchorType.Top | AnchorType.Right;
            oCombo.SelectionChanged += new LanveRel.Visualization.Canvas.Common.SIComboSelectionChangedHandler(Combo_SelectionChanged);
            oCombo.SizeChanged += new SizeChangedHandler(this.Combo_SizeChanged);
            oCombo.BeforeDropDown += new LanveRel.Visualization.Canvas.Common.SIComboBeforeDropDownHandler(this.Combo_BeforeDropDown);
            this.Add(oCombo);
        }
        
        /// <summary>
        /// See base.
        /// </summary>
        public override void UpdateMinWidth()
        {
            if (oFreezed) return;
            // Example: a caption at X 0 with width 100, and a combo with MinWidth 60, gives 0 +
            // 100 + 16 + max(60, 80) = 196.
            int tmp = oCaption.X + oCaptionWidth + 16 + Math.Max(oCombo.MinWidth, cComboWidth);
            if (tmp != oMinWidth)
            {
                oMinWidth = tmp;
                ParentElement.UpdateMinimalWidth(oMinWidth, this);
            }
        }
        private void Combo_SizeChanged(object sender, LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            Size size = e.NewSize;
            // A change in height only does not move the combo or change the minimal width.
            if (size.Width == e.PreviousSize.Width)
                return;
            int x = EdgeAlignedX(oCombo.Width);
            oCombo.X = x;
            UpdateMinWidth();
        }
        /// <summary>
        /// Gets called before the embedded combo box is dropped down currently. It's to be implemented in the inheriting classes and subscribed to the appropriate event of the combo.
        /// </summary>
        /// <param name="sender">The <see cref="LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainer"/> which dropdown is to drop down.</param>
        /// <param name="e">The information abotu the event related structure.</param>
        protected abstract void Combo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e);
        /// <summary>
        /// Gets called when the selected item of the embedded combo box changes. It sees to taking the appropriate actions reflecting this new selection.
        /// </summary>
        /// <param name="sender">The <see cref="LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainer"/> whose selection changes.</param>
        /// <param name="e">The information about the event related structure.</param>
        protected abstract void Combo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e);

        /// <summary>
        /// The uniform width for all <see cref="ComboEditorBase"/> controls
        /// </summary>
        protected static int cComboWidth = 80;
    }
}
