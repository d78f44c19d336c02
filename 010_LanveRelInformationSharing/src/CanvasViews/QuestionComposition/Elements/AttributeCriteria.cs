/*
 * Shows one attribute criterion on the canvas as a caption above a member summary, and keeps the
 * summary in step with the member list stored in the criteria document's operator. The constructor
 * builds both children, sizes the element and calls Assign, which reads the members through
 * HostedMeasuredValue and refreshes the summary. When the user changes the members, the summary
 * calls InvokeMembersUpdated, which wraps them in a new MeasuredValue and hands it to the parent
 * filter editor as parameter 1. The element's height follows the summary through its SizeChanged
 * handler.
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

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public class AttributeCriteria : CriteriaElementBase,IMemberSummeryHost
    {
        SITextElement _caption;
        /// <summary>
        /// Owned by this element and unsubscribed in Dispose; its height sets this element's
        /// height.
        /// </summary>
        MemberSummery _memberSummery;
        bool _freezed = false;
        public AttributeCriteria(Canvas canvas, OperatorBase op, CriteriaGroup parent)
            : base(canvas,op,parent)
        {
            // The caption must be added before the summary, because ElementPosition places the
            // summary below _caption.Bottom.
            _caption = new SITextElement(canvas);
            _caption.Location = new Point(cHMargin,cVMargin);
            _caption.Highlight = false;
            _caption.DrawShadow = false;
            _caption.AutoScale = true;
            _caption.VerticalPadding = 0;
            _caption.HorizontalPadding = 0;
            _caption.Text = "...";
            this.Add(_caption);
            // The summary gets this element as its host, so it reads MemberSelection, CanSelect
            // and MembersPopupCaption from here and reports changes through InvokeMembersUpdated.
            _memberSummery = new MemberSummery(this,parent.ParentFilterEditor.ParentElement.QueryThread, canvas, "All Members...");
            _memberSummery.Location = ElementPosition;
            _memberSummery.Width = Width-cHMargin;
            _memberSummery.SizeChanged += new SizeChangedHandler(MemberSummery_SizeChanged);
            Add(_memberSummery);
            // Caption, summary, top and bottom margins and the inner gap; e.g. caption 14 and
            // summary 20 give 14 + 20 + 8*2 + 4 = 54.
            Height = _caption.Height+_memberSummery.Height+cVMargin*2+cInnerHMargin;
            // Runs last because Assign refreshes _memberSummery, which must already exist.
            Assign(op);
        }
        Point CaptionPosition { get { return new Point(cHMargin, cVMargin); } }

        int ElementWidth { get { return Width - cHMargin * 2; } }

        Point ElementPosition { get { return new Point(cHMargin, _caption.Bottom + cInnerHMargin); } }

        /// <summary>
        /// Follows operator parameter 0 as a HasValueFunction, then its "Measured Value" parameter
        /// as a MeasuredValue; if parameter 0 holds anything else, the as cast yields null and the
        /// member access throws.
        /// </summary>
        MeasuredValue HostedMeasuredValue { get { return (((CriteriaDocument.Operator.Parameters[0].Value.AsIAssignable as HasValueFunction).Parameters["Measured Value"].Value.AsIAssignable) as MeasuredValue); } }

        public override void Dispose()
        {
            // A second Dispose returns here, so the handler is not removed twice and base.Dispose
            // runs once.
            if (Disposed)
                return;
            if (_memberSummery != null)
                _memberSummery.SizeChanged -= new SizeChangedHandler(MemberSummery_SizeChanged);
            base.Dispose();
        }

        public override int Width
        {
            get { return base.Width; }
            set {
                // Clamps to CriteriaMinWidth; a request of 120 becomes 180, and setting the
                // current width again changes nothing.
                int width = Math.Max(value, CriteriaMinWidth);
                if (width != oSize.Width)
                    base.Width = width;
            }
        }

        /// <summary>
        /// Draws no border; the base sets no pens and a transparent background, so only the child
        /// elements show.
        /// </summary>
        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
        }

        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            // Keeps the summary's enabled state the same as this element's.
            _memberSummery.Enabled = Enabled;
        }

        internal override void InvokeDimensionalityAssigned(IDimension dimension)
        {
            if (dimension == null)
                _caption.Text = "...";
            else
                _caption.Text = "Members from " + dimension.Caption + " intersecting with:";
            Invalidate();
        }

        internal override int CriteriaMinWidth
        {
            get
            {
                return 180;
            }
        }

        internal override void Assign(OperatorBase val)
        {
            // Keeps the element's EID equal to the operator's UniqueID, since CriteriaDocument is
            // looked up by EID.
            if (!EID.Equals(val.UniqueID))
                EID = val.UniqueID;
            // Parameter 1 of the operator is passed on, but the overload below ignores both
            // arguments and rereads the members from the document.
            Assign(1, val.Parameters[1].Value.AsIAssignable);
        }

        internal override void Assign(int index, IAssignable val)
        {
            AssignableCollection m = MemberSelection;
            // With no members chosen, the measure parameter gets the default member of the first
            // measure dimension; this needs Datasource to be found and to have at least one
            // measure dimension.
            if (m == null || m.Count == 0)
            {
                MeasuredValue mv = HostedMeasuredValue;
                if (!mv.Parameters["Measured Value Measure"].IsAssigned)
                {
                    mv.Parameters["Measured Value Measure"].Assign(Datasource.DataSource.MeasureDimensions[0].DefaultMember);
                }
            }
            // Reads the live selection again, so the default measure assigned above is already in
            // place.
            _memberSummery.Refresh(MemberSelection);
            RecalcCriteriaElements();
            Invalidate();
        }

        internal override bool Equals(OperatorBase val)
        {
            // Reads val's members along the same path HostedMeasuredValue uses for the current
            // operator.
            AssignableCollection valMembers = ((val.Parameters[0].Value.AsIAssignable as HasValueFunction).Parameters["Measured Value"].Value.AsIAssignable as MeasuredValue).Parameters["Measured Value Members"].Value.GetValuesWithWrappers;
            // && binds tighter than ||, so this is false exactly when one side is null and the
            // other is not.
            if (valMembers != null && _memberSummery.MemberSelection == null 
                || valMembers == null && _memberSummery.MemberSelection != null)
                return false;
            if (valMembers == null && _memberSummery.MemberSelection == null)
                return true;
            // Equal counts are then compared position by position, so the same members in a
            // different order compare unequal.
            if (valMembers.Count != _memberSummery.MemberSelection.Count)
                return false;
            for (int i = 0; i < _memberSummery.MemberSelection.Count;i++ )
                    if (_memberSummery.MemberSelection[i] != valMembers[i])
                    return false;
            return true;
        }

        protected override void RecalcCriteriaElements()
        {
            // Base size changes can reach here before the constructor has made the summary.
            if (_memberSummery == null)
                return;
            // Only the summary's width follows this element; its location is set once in the
            // constructor.
            _memberSummery.Width = ElementWidth;
            
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
        }

        #region IMemberSummeryHost Members
        public bool CanSelect(IAssignable assignable)
        {
            // A Set cannot be chosen when DataSourceDocument.IsDefinedWith reports its slicer
            // against the parent slicer; every other assignable can.
            if (assignable is Set)
                return !DataSourceDocument.IsDefinedWith(ParentFilterEditor.ParentSlicerDocument.Slicer, (assignable as Set).Slicer);
            else 
                return true;
        }

        public AssignableCollection MemberSelection
        {
            get 
            {
                // Rereads the document on every call, so callers always see the operator's current
                // members.
                return HostedMeasuredValue.Parameters["Measured Value Members"].Value.GetValuesWithWrappers;
            }
        }

        public string MembersPopupCaption
        {
            get { return "Select Members"; }
        }

        #endregion
        #region IAESQueryHost Members

        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return ParentFilterEditor.Env; }
        }

        #endregion
        public void InvokeMembersUpdated(AssignableCollection newVals)
        {
            // The summary shows the new members at once, before the editor applies them to the
            // document.
            _memberSummery.Refresh(newVals);
            // The new MeasuredValue carries only the members; it goes to parameter 1 under this
            // element's EID.
            MeasuredValue newmv = new MeasuredValue();
            newmv.Parameters["Measured Value Members"].Value.AssignWithWrappers(newVals);
            ParentFilterEditor.FireSetCriteriaParameter(CriteriaDocument, 1,newmv, EID);
        }

        public DimensionColorMapper.ColorScheme Scheme
        {
            get
            {
                return ParentFilterEditor.ParentElement.Scheme;
            }
        }

        public DataSourceDocument Datasource
        {
            get 
            {
                // Tries the slicer document's own data source, then its parent QuestionDocument's,
                // then a manager lookup by the slicer's data source, and returns null when none
                // applies.
                SlicerDocument sd = ParentFilterEditor.ParentSlicerDocument;
                if (sd.DataSourceDocument != null)
                    return sd.DataSourceDocument;
                if (sd.Parent is LanveRel.InformationSharing.Documents.QuestionDocument && (sd.Parent as LanveRel.InformationSharing.Documents.QuestionDocument).DataSourceDocument!=null)
                        return (sd.Parent as LanveRel.InformationSharing.Documents.QuestionDocument).DataSourceDocument;
                if (sd.Slicer.DataSource != null)
                    return InformationSourceManagerDocument.GetManager().GetDataSource(sd.Slicer.DataSource);
                return null;
            }
        }

        public IDimension Dimensionality
        {
            get 
            {
                return ParentFilterEditor.ParentSlicerDocument.Slicer.Dimensionality;
            }
        }
        void MemberSummery_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size newSize = e.NewSize;
            // Only height changes resize this element; width changes of the summary are ignored.
            if (newSize.Height != e.PreviousSize.Height)
                Height = _memberSummery.Height + _caption.Height + cVMargin * 2 + cInnerHMargin;
        }
    }
}
