using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Expressions;

using Prism.Runtime.AES.Documents;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Interfaces;


using LanveRel.InformationSharing.DimensionColorMapper;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Layers;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;

using LanveRel.InformationSourceManager.Tools;

using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using Menus = Prism.Runtime.Common.Resources.Menus;


namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements {
    public class CriteriaGroup : GraphicElementContainer, IMinimizableElement, ILayersOwner,
        IDimensionColorConsumer, IContextMenuOwner {

        #region Constants, private members and initialization

        internal const int cHDistance = 8;
        internal const int cVDistance = 14;

        /// <summary>
        /// This enum is used to tag the filter add menu
        /// and is used to determine the type of element to be added
        /// depending on the button selected to add it was an "and" or an "or"
        /// </summary>
        private enum CriteriaAdditionType : byte { And, Or }

        #region Criteria Add Menu

        /// <summary>
        /// The popup menu used to add new criteria to the group.
        /// </summary>
        private PrismCustomContextMenuItems oAddCriteriaMenu;
        /// <summary>
        /// The elements on the add criteria popup menu.
        /// </summary>
        private PrismContextMenuItem oAddCriteriaPopupLabel;
        private PrismContextMenuItem oMeasureCriteriaPopupItem;
        private PrismContextMenuItem oValueCriteriaPopupItem;
        private PrismContextMenuItem oLabelCriteriaPopupItem;
        private PrismContextMenuItem oAttributeCriteriaPopupItem;

        #endregion

        /// <summary>
        /// The button to add new criteria to the group when they are "or"ed
        /// </summary>
        private SITextElement oOrButton;
        /// <summary>
        /// The button to add new criteria to the group when they are "and"ed
        /// </summary>
        private SITextElement oAndButton;

        /// <summary>
        /// The gradient brush used to draw the group border
        /// </summary>
        private LinearGradientBrush oBorderBrush;
        /// <summary>
        /// This is the list of subgroups and criteria that are in this group
        /// </summary>
        private GraphicElementsCollection oCriterias;

        /// <summary>
        /// This is the cached min width of the group that is updated when the children state or size changes
        /// </summary>
        private int oMinWidth;
        /// <summary>
        /// This is the criteria that matters to define the group minimum width
        /// </summary>
        private IMinimizableElement oCurrentMinWidthElement;

        private CriteriaElementBase oContextMenuElement;
        #endregion

        public CriteriaGroup(Canvas canvas, AndOperator andOperator, IFilterEditor parent)
            : base(canvas, andOperator.UniqueID) {
            // The parent must be set before Assign, because adding criteria reads
            // ParentFilterEditor for the dimensionality.
            oParent = parent as GraphicElementContainer;
            oCriterias = new GraphicElementsCollection();

            oBorderPen = oMouseOverPen = CPens.ElementBorder;
            Assign(andOperator);
            // Assign has normally filled oCriterias here, but it may leave it empty. The extra 16
            // is the two cHDistance margins.
            oSize.Width = (oCriterias.IsEmpty ? 0 : oCriterias.FirstElement.Width) + 16;

            oAndButton = new SITextElement(canvas);
            oAndButton.Text = "And";
            oAndButton.MouseClickOnGE += new MouseEventHandler(AndButton_Clicked);
            oAndButton.AutoScale = true;
            oAndButton.Font = DrawingConstants.DefaultHyperlinkFont;
            oAndButton.ForeColor = CColors.HyperLinkColor;
            oAndButton.FocusedBackColor = oAndButton.MouseOverBackColor = oAndButton.BackColor = Color.Transparent;
            oAndButton.VerticalPadding = 0;
            oAndButton.MouseOverPen = oAndButton.BorderPen = null;
            oAndButton.Cursor = Cursors.Hand;
            oAndButton.HorizontalPadding = 0;

            oOrButton = new SITextElement(canvas);
            oOrButton.Text = "Or";
            oOrButton.AutoScale = true;
            oOrButton.MouseClickOnGE += new MouseEventHandler(OrButton_Clicked);
            oOrButton.Font = DrawingConstants.DefaultHyperlinkFont;
            oOrButton.ForeColor = CColors.HyperLinkColor;
            oOrButton.FocusedBackColor = oOrButton.MouseOverBackColor = oOrButton.BackColor = Color.Transparent;
            oOrButton.VerticalPadding = 0;
            oOrButton.HorizontalPadding = 0;
            oOrButton.MouseOverPen = oOrButton.BorderPen = null;
            oOrButton.Cursor = Cursors.Hand;

            // The buttons go into the drawn children but not into oCriterias, so layout, min width
            // and the "and" labels ignore them.
            Add(oOrButton);
            Add(oAndButton);
        }

        private void UpdateAddCriteriaMenu(CriteriaAdditionType criteriaAdditionType) {
            // The menu is built once and reused. Only its enabled state and Tag are refreshed each
            // time it opens.
            if (oAddCriteriaMenu == null) {
                oAddCriteriaMenu = new PrismCustomContextMenuItems("Group_AddCriteria", "Group_AddCriteria");
                oAddCriteriaPopupLabel = new PrismLabelItem("Select Criteria Type to Add");
                oMeasureCriteriaPopupItem = new PrismContextMenuItem("Measure Criteria");
                oMeasureCriteriaPopupItem.AutoCollapsOnClick = true;
                oMeasureCriteriaPopupItem.Tooltip = "Add new Measure Criteria";
                oMeasureCriteriaPopupItem.GetFromToolbarsManager = false;
                oMeasureCriteriaPopupItem.ExecutionCallback = delegate(object sender, EventArgs e) {
                    // The menu is shared by both links, so the Tag set when it opened decides the
                    // action. "And" appends a criteria to the end of this group. "Or" asks the
                    // editor for a whole new group.
                    if ((CriteriaAdditionType)oAddCriteriaMenu.Tag == CriteriaAdditionType.And) {
                        ParentFilterEditor.FireAddCriteria(FilterTools.DefaultMeasureCriteria, this.EID, oCriterias.Count);
                    } else {
                        ParentFilterEditor.FireAddGroup(FilterTools.DefaultMeasureGroup);
                    }
                };

                oLabelCriteriaPopupItem = new PrismContextMenuItem("Label Criteria");
                oLabelCriteriaPopupItem.AutoCollapsOnClick = true;
                oLabelCriteriaPopupItem.Tooltip = "Add new Label Criteria";
                oLabelCriteriaPopupItem.GetFromToolbarsManager = false;
                oLabelCriteriaPopupItem.ExecutionCallback = delegate(object sender, EventArgs e) {
                    if ((CriteriaAdditionType)oAddCriteriaMenu.Tag == CriteriaAdditionType.And) {
                        ParentFilterEditor.FireAddCriteria(FilterTools.DefaultLabelCriteria, this.EID, oCriterias.Count);
                    } else {
                        ParentFilterEditor.FireAddGroup(FilterTools.DefaultLabelGroup);
                    }
                };

                oValueCriteriaPopupItem = new PrismContextMenuItem("Value Criteria");
                oValueCriteriaPopupItem.AutoCollapsOnClick = true;
                oValueCriteriaPopupItem.Tooltip = "Add new Value Criteria";
                oValueCriteriaPopupItem.GetFromToolbarsManager = false;
                oValueCriteriaPopupItem.ExecutionCallback = delegate(object sender, EventArgs e) {
                    if ((CriteriaAdditionType)oAddCriteriaMenu.Tag == CriteriaAdditionType.And) {
                        ParentFilterEditor.FireAddCriteria(FilterTools.DefaultValueCriteria, this.EID, oCriterias.Count);
                    } else {
                        ParentFilterEditor.FireAddGroup(FilterTools.DefaultValueGroup);
                    }
                };

                oAttributeCriteriaPopupItem = new PrismContextMenuItem("Attribute Criteria");
                oAttributeCriteriaPopupItem.AutoCollapsOnClick = true;
                oAttributeCriteriaPopupItem.Tooltip = "Add new Attribute Criteria";
                oAttributeCriteriaPopupItem.GetFromToolbarsManager = false;
                oAttributeCriteriaPopupItem.ExecutionCallback = delegate(object sender, EventArgs e) {
                    if ((CriteriaAdditionType)oAddCriteriaMenu.Tag == CriteriaAdditionType.And) {
                        ParentFilterEditor.FireAddCriteria(FilterTools.DefaultAttributeCriteria, this.EID, oCriterias.Count);
                    } else {
                        ParentFilterEditor.FireAddGroup(FilterTools.DefaultAttributeGroup);
                    }
                };

                oAddCriteriaMenu.Add(oAddCriteriaPopupLabel);
                oAddCriteriaMenu.Add(oMeasureCriteriaPopupItem);
                oAddCriteriaMenu.Add(oLabelCriteriaPopupItem);
                oAddCriteriaMenu.Add(oValueCriteriaPopupItem);
                oAddCriteriaMenu.Add(oAttributeCriteriaPopupItem);
            }

            // This is re-evaluated on every open because the document dimensionality can change
            // between openings.
            oValueCriteriaPopupItem.Enabled = FilterTools.CanApplyNumericValueCriteria(ParentFilterEditor.ParentSlicerDocument.Dimensionality);
            oLabelCriteriaPopupItem.Enabled = FilterTools.CanApplyLabelCriteria(ParentFilterEditor.ParentSlicerDocument.Dimensionality);

            // The Tag is read later by the item callbacks, so it must be set before the menu is
            // shown.
            oAddCriteriaMenu.Tag = criteriaAdditionType;
        }

        /// <summary>
        /// This methos recalculates the group border brushes depending on dimensions and colors.
        /// </summary>
        protected void RecalcBrushes() {
            // Zero width or height is skipped because a LinearGradientBrush cannot be built on an
            // empty rectangle. The old brush is disposed before it is replaced.
            if (Width == 0 || Height == 0) return;
            if (oBorderBrush != null) oBorderBrush.Dispose();
            oBorderBrush = new LinearGradientBrush(LocalRectangle, Color.White, Color.White, 0f);
            ColorBlend blend = new ColorBlend();
            // Dark at both ends and transparent in the middle, so only the ends of the border show
            // the scheme colour.
            blend.Colors = new Color[] { ParentFilterEditor.ParentElement.Scheme.LineDarkColor, Color.Transparent, Color.Transparent, ParentFilterEditor.ParentElement.Scheme.LineDarkColor };
            // This is the fraction of the gradient at each end that fades from the line colour to
            // transparent. Because (Height + Width) / 2 is integer division, a group of 200 x 120
            // gives 320 / 2 = 160, then 160 / 32 = 5, 100 / 5 = 20, and 20 / 100 = 0.2. So the
            // colour fades over the outer 20% on both sides.
            float posit = 100f / ((Height + Width) / 2 / 32f) / 100f;
            blend.Positions = new float[] { 0.0f, posit, 1f - posit, 1.0f };
            oBorderBrush.InterpolationColors = blend;
        }

        /// <summary>
        /// This method is called by children elements to update this group's minimum width
        /// </summary>
        internal void UpdateMinWidth() {
            // A full rescan over all children, so that the widest remaining child takes over after
            // a removal or shrink.
            oMinWidth = 0;
            for (int i = 0; i < oCriterias.Count; i++) {
                IMinimizableElement elem = oCriterias[i] as IMinimizableElement;
                if (elem.MinWidth > oMinWidth) {
                    oMinWidth = elem.MinWidth;
                    oCurrentMinWidthElement = elem;
                }
            }
            // Adds the left and right margins of cHDistance each: 2 * 8 = 16.
            oMinWidth += cHDistance * 2;
            ParentFilterEditor.UpdateMinWidth(oMinWidth, this);
        }

        /// <summary>
        /// This method is called by children elements to update this group's minimum width
        /// </summary>
        internal bool UpdateMinWidth(int newMinWidth, IMinimizableElement caller) {
            newMinWidth += cHDistance * 2;    // The width takes into account the margins
            // Only the child that currently sets the minimum width, or a child that needs at least
            // that much, is passed up to the editor. Narrower children that do not set the width
            // stop here and return false. For example, a child minimum of 100 becomes 116 once the
            // margins are added.
            if (newMinWidth < oMinWidth && caller != oCurrentMinWidthElement) {
                // This is not the criteria that sets the minimum width. Do not call the group!
                return false;
            }
            oMinWidth = newMinWidth;
            oCurrentMinWidthElement = caller;
            return ParentFilterEditor.UpdateMinWidth(oMinWidth, this);
        }

        /// <summary>
        /// This method is called to update width of a children element.
        /// </summary>
        protected void UpdateCriteriaWidth(int index, int newWidth) {
            if (oCriterias[index].Width != newWidth)
                oCriterias[index].Width = newWidth;
        }

        /// <summary>
        /// This method returns the position of the first children that is calculated
        /// automatically considering the elements margin and the VDistance between the
        /// elements.
        /// </summary>
        protected int FirstCriteriaPosition { get { return CriteriaGroup.cVDistance; } }

        /// <summary>
        /// This method updates the positions and sizes of the children elements.
        /// </summary>
        protected void RecalcCriterias() {
            if (oCriterias.IsEmpty) {
                return;
            }

            // Every child spans the group width minus cHDistance on each side.
            int ChildWidth = this.Width - 2 * cHDistance;
            if (oCriterias.FirstElement.Y != this.FirstCriteriaPosition) {
                oCriterias.FirstElement.Y = this.FirstCriteriaPosition;
            }
            UpdateCriteriaWidth(0, ChildWidth);

            // Children are stacked top to bottom, each cVDistance below the previous one's bottom.
            // That gap holds the "and" label drawn in DrawObjectBorder.
            for (int i = 1; i < oCriterias.Count; i++) {
                oCriterias[i].Y = oCriterias[i - 1].Bottom + cVDistance;
                UpdateCriteriaWidth(i, ChildWidth);
            }

            SetHeight();
        }

        /// <summary>
        /// This method sets the height occupied by this element.
        /// </summary>
        protected void SetHeight() {
            if (oCriterias.IsEmpty) {
                // An empty group keeps a fixed height of 15.
                this.Height = 15;
            } else {
                // The bottom margin matches the gap between children.
                this.Height = oCriterias.LastElement.Bottom + cVDistance;
            }
        }

        /// <summary>
        /// This method removes the selected criteria from the group
        /// </summary>
        /// <param name="id">id of the element to be removed</param>
        internal void RemoveCriteria(string id) {
            RemoveCriteria(oCriterias[id] as CriteriaElementBase);
        }
        /// <summary>
        /// This method removes the selected criteria from the group
        /// </summary>
        /// <param name="criteria">criteria to be removed</param>
        internal void RemoveCriteria(CriteriaElementBase criteria) {
            // Handlers are detached before Dispose so that the disposed element cannot call back
            // into this group.
            criteria.SizeChanged -= new SizeChangedHandler(criteria_SizeChanged);
            criteria.EIDChanged -= new EIDChangedHandler(criteria_EIDChanged);
            criteria.MouseDownOnContainer -= new MouseEventHandler(criteria_MouseDownOnContainer);

            oCriterias.Remove(criteria);
            Remove(criteria);

            criteria.Dispose();
            // The min width is recomputed before layout, in case the removed criteria was the one
            // setting it.
            UpdateMinWidth();
            RecalcCriterias();
        }
        /// <summary>
        /// This method inserts the criteria defined by the operator specified at the selected index
        /// </summary>
        /// <param name="index">Index where to insert this criteria</param>
        /// <param name="op">Operator defining the type of criteria</param>
        internal void InsertCriteria(int index, OperatorBase op) {
            // Clamps the index into 0..Count, so out-of-range values insert at the start or the
            // end.
            index = Math.Max(0, Math.Min(index, oCriterias.Count));

            int pos = FirstCriteriaPosition;
            // This is a provisional Y below the last child. RecalcCriterias repositions every
            // child afterwards anyway.
            if (!oCriterias.IsEmpty) pos = oCriterias.LastElement.Bottom + cVDistance;

            CriteriaElementBase ge = CriteriaElementBase.CreateCriteria(this, op);
            // A new criteria gets the current dimensionality only when one exists.
            if (ParentFilterEditor.ParentSlicerDocument.Dimensionality != null)
                ge.InvokeDimensionalityAssigned(ParentFilterEditor.ParentSlicerDocument.Dimensionality);
            ge.X = CriteriaGroup.cHDistance;
            ge.Y = pos;
            oCriterias.Insert(index, ge);

            Add(ge);
            // Handlers are attached after the element is added. They are detached again in
            // RemoveCriteria and Dispose.
            ge.SizeChanged += new SizeChangedHandler(criteria_SizeChanged);
            ge.EIDChanged += new EIDChangedHandler(criteria_EIDChanged);
            ge.MouseDownOnContainer += new MouseEventHandler(criteria_MouseDownOnContainer);
            RecalcCriterias();
        }

        /// <summary>
        /// This method adds the criteria defined by the specified operator at the end of the criterias list
        /// </summary>
        /// <param name="op">Operator defining the type of criteria to be added</param>
        internal void AddCriteria(OperatorBase op) {
            InsertCriteria(oCriterias.Count, op);
        }

        #region Property Accessors

        /// <summary>
        /// The list of elements in this group. Can be other subgroups or criterias.
        /// </summary>
        internal GraphicElementsCollection Criterias {
            get { return oCriterias; }
        }

        /// <summary>
        /// Get the minimum width of this element.
        /// </summary>
        public int MinWidth {
            get { return oMinWidth; }
        }

        /// <summary>
        /// The parent filter editor document
        /// </summary>
        public IFilterEditor ParentFilterEditor {
            get { return oParent as IFilterEditor; }
        }

        #endregion

        #region IAssignable Members

        /// <summary>
        /// Unassigns all the children of this group
        /// </summary>
        public virtual void UnAssign() {
            // Children are only removed from the display and the list here. They are not disposed,
            // and their handlers stay attached.
            while (Criterias.Count > 0) {
                Remove(oCriterias[0]);
                oCriterias.RemoveAt(0);
            }
            RecalcCriterias();
        }

        /// <summary>
        /// Assigns the group based on a passed Expression
        /// </summary>
        /// <param name="val">Value holding the information to be assigned to the element</param>
        public void Assign(AndOperator val) {
            // If the first parameter is unassigned, the current children are left unchanged.
            if (!val.Parameters[0].IsAssigned) return;
            IAssignable[] tList = val.Parameters[0].Value.AsIAssignableArray;
            UnAssign();

            for (int i = 0; i < tList.Length; i++) {
                AddCriteria(tList[i] as OperatorBase);
            }
        }

        public bool Equals(AndOperator val) {
            // Criteria are matched by UniqueID rather than position, so only count and content are
            // compared, not order.
            if (val.Parameters[0].Value.Count != oCriterias.Count) {
                return false;
            }
            for (int i = 0; i < val.Parameters[0].Value.Count; i++) {
                OperatorBase op = val.Parameters[0].Value[i] as OperatorBase;
                CriteriaElementBase criteria = oCriterias[op.UniqueID] as CriteriaElementBase;
                if (criteria == null || !criteria.Equals(op)) return false;
            }
            return true;
        }

        /// <summary>
        /// This method gets the criteria with whether the new or the old ID
        /// </summary>
        /// <param name="newEID">New EID</param>
        /// <param name="prevEID">Previous EID</param>
        /// <returns>The desired criteria</returns>
        internal CriteriaElementBase GetCriteria(string newEID, string prevEID) {
            // The new EID is tried first, then the previous one, so lookups succeed during an EID
            // change.
            if (oCriterias.Contains(newEID)) return oCriterias[newEID] as CriteriaElementBase;
            if (oCriterias.Contains(prevEID)) return oCriterias[prevEID] as CriteriaElementBase;
            throw new ArgumentException("Criteria not found!");
        }
        /// <summary>
        /// This method gets the criteria depending on the passed id
        /// </summary>
        /// <param name="eid">ElementID of the requested criteria</param>
        /// <returns></returns>
        internal CriteriaElementBase GetCriteria(string eid) {
            if (oCriterias.Contains(eid)) return oCriterias[eid] as CriteriaElementBase;
            throw new ArgumentException("Criteria not found!");
        }

        #endregion

        public override void Dispose() {
            if (Disposed) return;

            if (oAndButton != null) oAndButton.MouseClickOnGE -= new MouseEventHandler(AndButton_Clicked);
            if (oAndButton != null) oOrButton.MouseClickOnGE -= new MouseEventHandler(OrButton_Clicked);
            if (oCriterias != null) {
                for (int i = 0; i < oCriterias.Count; i++) {
                    CriteriaElementBase ge = oCriterias[i] as CriteriaElementBase;
                    if (ge != null) {
                        ge.SizeChanged -= new SizeChangedHandler(criteria_SizeChanged);
                        ge.EIDChanged -= new EIDChangedHandler(criteria_EIDChanged);
                        ge.MouseDownOnContainer -= new MouseEventHandler(criteria_MouseDownOnContainer);
                    }
                }
                // Only the handlers are detached here. Disposing the children themselves is left
                // to base.Dispose.
                oCriterias.Clear();
                oCriterias = null;
            }

            base.Dispose();
            if (oBorderBrush != null) oBorderBrush.Dispose();
        }

        #region event handlers

        protected override void OnEnableChanged(EventArgs e) {
            base.OnEnableChanged(e);

            // The enabled state is pushed down to every child, and the links are greyed out when
            // disabled.
            for (int i = 0; i < oCriterias.Count; i++) {
                oCriterias[i].Enabled = this.Enabled;
            }
            oAndButton.ForeColor = oOrButton.ForeColor = (this.Enabled ? CColors.HyperLinkColor : CColors.ControlDarkDark);
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e) {
            base.OnSizeChanged(e);
            // Layout runs first because the buttons are anchored to the final Width and Height.
            RecalcCriterias();
            // Or sits 4 px from the right and 2 px from the bottom. And sits 2 px to its left on
            // the same row.
            if (oOrButton != null) oOrButton.Location = new Point(this.Width - oOrButton.Width - 4, this.Height - oOrButton.Height - 2);
            if (oAndButton != null) oAndButton.Location = new Point(oOrButton.X - oAndButton.Width - 2, oOrButton.Y);
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg) {
            if (oBorderPen == null) return;
            // A pen width of 1 / ZoomFactor keeps the border about one screen pixel wide at any
            // zoom.
            using (Pen drawPen = new Pen(oBorderBrush, 1f / this.ZoomFactor)) {
                eg.Graphics.DrawPath(drawPen, oGraphicsPath);
            }
            // Draws Count - 1 "and" labels, one under each criteria except the last, at X = 12 and
            // 1 px below its bottom.
            for (int i = 0; i < oCriterias.Count - 1; i++) {
                eg.Graphics.DrawString(FilterEditor.AndText, FilterEditor.AndOrFont, Brushes.Black, 12f, oCriterias[i].Bottom + 1);
            }
        }

        /// <summary>
        /// This event handler listens for position and size change
        /// in children elements. When a positino or size change occurs, 
        /// recacl the positions and sizes of all the children elements
        /// </summary>
        private void criteria_SizeChanged(object sender, SizeChangedEventArgs e) {
            Size oldSize = e.PreviousSize;
            // Only height changes matter here, because widths are set by this group itself.
            if (oldSize.Height != e.NewSize.Height) {
                oIsResizing = false;
                if (TopLevelElement != null) {
                    // Inside a top-level element, the height delta is forwarded so that every
                    // ancestor resizes. Otherwise only this group is relaid out.
                    TopLevelElement.InternalResize(Parents, 0, e.NewSize.Height - e.PreviousSize.Height);
                } else {
                    RecalcCriterias();
                }
            }
        }

        private void criteria_EIDChanged(object sender, EIDChangedEventArgs e) {
            // Both collections are keyed by EID, so both must be rekeyed or later lookups by the
            // new id fail.
            oObjects.UpdateElementEID(sender as CriteriaElementBase, e.PreviousEID);
            oCriterias.UpdateElementEID(sender as CriteriaElementBase, e.PreviousEID);
        }

        /// <summary>
        /// This method catches all click events from elements within the group to set
        /// the appropriate context for all element children
        /// </summary>
        private void criteria_MouseDownOnContainer(object sender, MouseEventArgs e) {
            // Context is passed to the clicked criteria's document only when the editor allows it.
            if (ParentFilterEditor.GiveContextToCriterias) {
                ParentFilterEditor.Env.RDT.GiveContext((sender as CriteriaElementBase).CriteriaDocument.DID);
            }
        }

        /// <summary>
        /// This method recalculates the gradient brush used for drawing the border
        /// based on the dimension colors
        /// </summary>
        /// <param name="mapper"></param>
        public void RefershDimensionColor(DimensionColorMapperDocument mapper) {
            RecalcBrushes();
        }

        /// <summary>
        /// This method adds new elements depending on the button that was clicked.
        /// it displays a popup menu with the different options for elements
        /// </summary>
        private void AndButton_Clicked(object sender, MouseEventArgs e) {
            UpdateAddCriteriaMenu(CriteriaAdditionType.And);
            Point location = oAndButton.CanvasWorldLocation;
            // Positions the menu just below the link, 1 px to the right.
            location.Y += oAndButton.Height;
            location.X += 1;
            ParentFilterEditor.Env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(oAddCriteriaMenu, null,
                Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(location)));
        }

        /// <summary>
        /// This method adds new elements depending on the button that was clicked.
        /// it displays a popup menu with the different options for elements
        /// </summary>
        private void OrButton_Clicked(object sender, MouseEventArgs e) {
            UpdateAddCriteriaMenu(CriteriaAdditionType.Or);
            Point location = oOrButton.CanvasWorldLocation;
            location.Y += oOrButton.Height;
            location.X += 1;
            ParentFilterEditor.Env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(oAddCriteriaMenu, null,
                Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(location)));
        }

        protected override void DrawElements(ExtendedGraphics eg) {
            Rectangle rect = eg.ClipRectangle;
            Matrix origmatrix = eg.Graphics.Transform;
            for (int index = 0; index < oObjects.Count; index++) {
                Rectangle rectGE = oObjects[index].GetInvalidationRectangle();
                // Children outside the clip rectangle are skipped unless rendering, in which case
                // all are drawn.
                if (IsRendering || !(rectGE.Bottom < rect.Top || rectGE.Top > rect.Bottom || rectGE.Left > rect.Right || rectGE.Right < rect.Left)) {
                    eg.Graphics.TranslateTransform(oObjects[index].X, oObjects[index].Y);
                    oObjects[index].Draw(eg);
                    // The transform is restored after each child, so the offsets do not
                    // accumulate.
                    eg.Graphics.Transform = origmatrix;
                }
            }
        }

        protected override void RecalcGraphicsPath() {
            if (oGraphicsPath != null) oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            // The border uses four 4 x 4 arcs, one at each corner. They are traced clockwise from
            // the top-left, and CloseFigure joins them with straight edges.
            int RoundCorner = 4;

            Rectangle rect = new Rectangle(0, 0, RoundCorner, RoundCorner);
            oGraphicsPath.AddArc(rect, 180, 90);
            rect.X = this.Width - RoundCorner;
            oGraphicsPath.AddArc(rect, 270, 90);
            rect.Y = this.Height - RoundCorner;
            oGraphicsPath.AddArc(rect, 0, 90);
            rect.X = 0;
            oGraphicsPath.AddArc(rect, 90, 90);
            oGraphicsPath.CloseFigure();
            oPathBounds = oGraphicsPath.GetBounds();

            // The brush depends on the size, so it is rebuilt whenever the path is.
            RecalcBrushes();
        }

        protected override void DrawObjectBody(ExtendedGraphics eg) {
        }

        #region IContextMenuOwner Members

        public bool OnMenuItemExecuted(object sender, EventArgs args) {
            string key = (string)(sender as PrismContextMenuItem).Key;
            bool ret = false;
            // Removal is handled here and returns true. Any other item is forwarded to the
            // criteria that was under the mouse.
            if (key.Equals(Menus.IS_QuestionComposition.FilterEditor_RemoveCriteria)) {
                if (oContextMenuElement != null) {
                    ParentFilterEditor.FireRemoveCriteria(oContextMenuElement, EID);
                }
                return true;
            }

            if (!ret && oContextMenuElement != null) {
                ret = oContextMenuElement.OnMenuItemExecuted(sender, args);
            }
            // The remembered element is only valid for one menu execution.
            oContextMenuElement = null;
            return ret;
        }

        public ItemsCollection ContextMenu {
            get {
                // The remembered element is reset on every menu request, so a stale target is
                // never used.
                oContextMenuElement = null;
                ItemsCollection items = new ItemsCollection(); if (CurrentObject != null && CurrentObject is CriteriaElementBase)
                    oContextMenuElement = CurrentObject as CriteriaElementBase;

                // Remove is offered only when more than one criteria exists, so the menu cannot
                // empty the group.
                if (oCriterias.Count > 1 && oContextMenuElement != null) {
                    items.Add(new PrismContextMenuItem(Menus.IS_QuestionComposition.FilterEditor_RemoveCriteria, Menus.IS_QuestionComposition.FilterEditor_RemoveCriteria));
                }

                return items;
            }
        }
        #endregion
        #endregion
    }
}
