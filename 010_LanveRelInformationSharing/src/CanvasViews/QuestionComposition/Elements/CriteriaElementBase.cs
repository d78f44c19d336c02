/*
 * Serves as the abstract base for the criteria elements inside a CriteriaGroup: it holds the
 * layout constants, draws a transparent rounded shape, and finds the element's CriteriaDocument
 * through the parent filter editor by group EID and the element's own EID. CreateCriteria picks
 * the subclass for an operator. Size changes trigger the subclass's RecalcCriteriaElements.
 * Context menu commands are passed on to the child that was under the pointer when the menu was
 * requested.
 */
using System;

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
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public abstract class CriteriaElementBase : GraphicElementContainer,IMinimizableElement,IContextMenuOwner
    {
        /// <summary>
        /// Shared by the subclasses for margins and editor heights when they size and place their
        /// children.
        /// </summary>
        internal const int cSingleLineEditorHeight = 22;
        protected const int cInnerHMargin = 4;
        protected const int cHMargin = 8;
        protected const int cVMargin = 8;


        protected const int cDeafultHeight = 18;
        protected const int cTextBoxWidth = 40;

        /// <summary>
        /// Set by the ContextMenu getter and cleared after each menu command.
        /// </summary>
        IContextMenuOwner oContextMenuElement;

        public CriteriaElementBase(Canvas canvas, OperatorBase op, CriteriaGroup parent)
            : base(canvas,op.UniqueID)
        {
            // The group is stored as oParent; ParentGroup and ParentFilterEditor both derive from
            // it.
            oParent = parent;
            oBorderPen = oMouseOverPen = null;
            oFocusedBackColor = oBackColor = Color.Transparent;
        }
        public CriteriaDocument CriteriaDocument
        {
            get {
                // The lookup goes through the group's EID and then this element's EID, so both
                // must match the filter document.
                FilterDocument fd = ParentFilterEditor.ParentFilterDocument;
                    return fd.GetGroup(ParentGroup.EID).GetCriteriaDocument(EID);
            }
        }
        public CriteriaGroup ParentGroup
        {
            get
            {
                return oParent as CriteriaGroup;
            }
        }
        public IFilterEditor ParentFilterEditor
        {
            get {
                // The group's own parent is expected to be the filter editor; otherwise this
                // yields null.
                return oParent.Parent as IFilterEditor;
            }
        }
        internal abstract void InvokeDimensionalityAssigned(IDimension dimension);

        internal static CriteriaElementBase CreateCriteria(CriteriaGroup parentGroup, OperatorBase op)
        {
            // The checks run in this order and the first match wins; an operator matching none
            // throws NotImplementedException.
            if (FilterTools.IsMeasureCriteria(op))
                return new MeasureCriteria(parentGroup.Canvas,op,parentGroup);
            else if (FilterTools.IsLabelCriteria(op))
                return new LabelCriteria(parentGroup.Canvas, op, parentGroup);
            else if (FilterTools.IsValueCriteria(op))
                return new ValueCriteria(parentGroup.Canvas, op, parentGroup);
            else if (FilterTools.IsAttributeCriteria(op))
                return new AttributeCriteria(parentGroup.Canvas, op, parentGroup);
            else
                throw new NotImplementedException();
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // Subclasses relayout only when the size really changed.
            if (e.NewSize!=e.PreviousSize)
                RecalcCriteriaElements();
        }

        /// <summary>
        /// Recalculates graphics path
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();
            // Rebuilds the outline as a rectangle rounded with a corner radius of cInnerHMargin
            // (4), replacing and disposing the old path.
            oGraphicsPath = Prism.Runtime.Common.Drawing.CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, cInnerHMargin);
            oPathBounds = oGraphicsPath.GetBounds();
        }


        public int MinWidth
        {
            get { return CriteriaMinWidth; }
        }

        public bool OnMenuItemExecuted(object sender, EventArgs args)
        {
            bool bRes=false;
            // The command goes to the child recorded by ContextMenu; the field is cleared
            // afterwards, so a later command never reaches that child.
            if (!bRes&&oContextMenuElement!=null)
                bRes = oContextMenuElement.OnMenuItemExecuted(sender, args);
            oContextMenuElement = null;
            return bRes;
        }

        public ItemsCollection ContextMenu
        {
            get {
                // Records the current child as the menu owner when it can own one; this element
                // adds no menu items of its own.
                if (this.CurrentObject != null && this.CurrentObject is IContextMenuOwner)
                    oContextMenuElement = this.CurrentObject as IContextMenuOwner;
                return null ;
            }
        }

        /// <summary>
        /// Subclasses also use this as the lower bound in their Width setters.
        /// </summary>
        internal abstract int CriteriaMinWidth { get; }

        protected abstract void RecalcCriteriaElements();

        internal abstract void Assign(OperatorBase val);

        internal abstract void Assign(int index, IAssignable val);

        internal abstract bool Equals(OperatorBase val);

       
    }

}
