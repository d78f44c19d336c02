/*
 * Shows a clickable, bordered text summary of one assignable value for an edited slicer, and lets
 * the user replace that value either through a drop-down member picker or by drag and drop. Update
 * turns the current value into label text, and the element's height follows the wrapped label's
 * height. A left click builds a popup matching the dimension's shape; its Apply raises
 * SelectionChanged, wrapping multi-item picks in a tagged MemberSlicer that Update later lists
 * member by member. Drag and drop runs AllowDrop, then DragEnter, then DragDrop or DragLeave:
 * AllowDrop picks the candidate, DragEnter previews it after backing up the current value, and
 * DragLeave restores the backup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.DragAndDrop;
using Environment=Prism.Runtime.AES.Host.Environment;
using Prism.Runtime.Common.Collections;
using MVMemberEntryDropDownElement=LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements.MVMemberEntryDropDownElement;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public class ExceptionSummery : GraphicElementContainer, IPopupOwner, IDropable, MVMemberEntryDropDownElement.Host
    {
        /// <summary>
        /// Upper limit for the label's width; longer text wraps onto more lines instead, and the
        /// element grows in height.
        /// </summary>
        internal const int cMaxLabelWidth = 256 ;
        protected const int  cVMargin = 2;
        protected const int  cHMargin = 2;

        internal const int  cMinWidth = 250;
        protected const int cRowHeight = 21;
        /// <summary>
        /// Starting height of the element before any text has been measured.
        /// </summary>
        protected const int cEmptyElementHeight = 22;
        /// <summary>
        /// default entry color
        /// </summary>
        protected static Color cDefaultEntryColor = Color.Black;
        /// <summary>
        /// color for a newly selected entry (dragged from somewhere else)
        /// </summary>
        protected static Color cNewEntryColor = Color.Navy;
        /// <summary>
        /// Non-null only while the drop-down picker is open; DrawObjectBody uses that to draw the
        /// pressed highlight and arrow state.
        /// </summary>
        private MVMemberEntryDropDownElement _popup;

        private QueryThread _queryThread;


        private SITextElement _textElement;
        /// <summary>
        /// Value currently shown; null means the empty placeholder text is displayed and IsAssigned
        /// is false.
        /// </summary>
        private IAssignable _assignable;
        private IExceptionSummeryHost _host;

        // last selected destination location (for dnd)
        private IAssignable _draggedAssignable = null;
        // backup for Drop selection
        private IAssignable _assignableBackup = null;
        internal static string  _EmptyText = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "EXCEPTION_EDITOR_EMPTY");
        internal static string _PopupTitle = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "EXCEPTION_EDITOR_POPUP");

        public event AssignableHandler SelectionChanged;

        /// <summary>
        /// The query thread is required and checked; the host is stored unchecked, and most later
        /// members read its EditedSlicer.
        /// </summary>
        internal ExceptionSummery(IExceptionSummeryHost host, QueryThread queryThread,LanveRel.Visualization.Canvas.Canvas  canvas):base(canvas )
        {
            PrismNullArgumentException.VerifyNotNull(queryThread, "queryThread");
            _queryThread = queryThread;
            _host = host ;
            // This runs before _textElement exists, so OnSizeChanged returns early here instead of
            // touching the label.
            Height = cEmptyElementHeight ;
            Cursor  = System.Windows.Forms.Cursors.Hand ;
            _textElement  = new SITextElement(canvas);
            _textElement.Cursor = Cursor;
            _textElement .MaxWidth = cMaxLabelWidth;
            _textElement .Location = new Point(cHMargin, cVMargin);
            _textElement.AutoScale = false;
            _textElement.AutoScaleHeight  = true ;
            _textElement.WrapText  =true;   
            _textElement.Text =_EmptyText ;
            // Keeps the element's height in step with the label whenever wrapping changes the
            // label's height.
            _textElement.SizeChanged  +=new SizeChangedHandler(TextElement_SizeChanged );
            Add (_textElement );
            // allow mouse events only
            AllowFocus = false;
            // The border pens are cleared; DrawObjectBorder below chooses its own pen on each
            // draw.
            this.oMouseOverPen = this.oBorderPen = null;
        }
        
        public void Clear()
        {
            _textElement.Text = _EmptyText;
            _assignable = null;
        }

        /// <summary>
        /// The value is stored before the type checks, so a type matched by none of the branches is
        /// still recorded as assigned while the label keeps its previous text.
        /// </summary>
        public void Update(IAssignable assignable)
        {
            _assignable = assignable;
            if(assignable == null )
            {
                Clear();
                return;
            }

            if( assignable is  IMemberExpression )
            {
                _textElement.Text =  (assignable as IMemberExpression).Caption;
            }
            else if( assignable is  MemberSlicer && (assignable as MemberSlicer ).Caption .Equals ("MEASURED_VALUE_MEMBERSLICER"))
            {
                this._textElement.Text = GetMembersText ( assignable as MemberSlicer );
            } 
            else if( assignable is ISlicer)
            {
                _textElement.Text =  (assignable as ISlicer ).Caption;
            }
            else if( assignable is Set && (assignable as Set).IsCustomGroup )
            {
                _textElement.Text =  GetMembersText( (assignable as Set).Members);
                
            }
            else if( assignable is Set )
            {
                _textElement.Text =  (assignable as Set).Caption;
            }
        }


        internal ExceptionEditor ParentEditor
        {
            get { return Parent as ExceptionEditor; }
        }


        public bool IsAssigned
        {
            get { return _assignable != null; }
        }



        /// <summary>
        /// Joins the captions of the first parameter's values with ", " and trims the trailing
        /// separator; for members A and B the builder holds "A, B, " and becomes "A, B". With no
        /// values the result is an empty string.
        /// </summary>
        protected string GetMembersText( MemberSlicer  ms)
        {
            StringBuilder sb = new StringBuilder();
            for(int i =0; i< ms.Parameters[ 0].Value .Count ; i++)
            {
                sb.Append( (ms.Parameters [0 ].Value [i] as IMember ).Caption );
                sb.Append (", ");
            }
            if (sb.Length >= 2)
                sb.Remove(sb.Length-2, 2 );
            return sb.ToString();
        }

        /// <summary>
        /// The disposed guard makes a second call harmless; the handler is detached before the
        /// label is dropped, and OnSizeChanged's null check then ignores later resizes.
        /// </summary>
        public override void Dispose()
        {
            if (Disposed)
                return;
            _textElement.SizeChanged  -=new SizeChangedHandler(TextElement_SizeChanged );
            _textElement = null;
            _queryThread = null ;
            if (_popup != null)
            {
                _popup.Dispose();
                _popup = null;
            }
            base.Dispose ();
        }


        /// <summary>
        /// Pen choice: a 2-pixel black border while a dragged candidate is being previewed,
        /// otherwise the parent editor's scheme colour, falling back to the standard panel border
        /// when there is no parent editor.
        /// </summary>
        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            Pen p = CPens .XPPanelBorder;
            if(_draggedAssignable != null )
                p = CPens.GetPen (2, Color.Black );
            else if (ParentEditor != null)
                p = ParentEditor.ParentElement.Scheme.LineDark1;

            eg.Graphics.DrawPath(p, oGraphicsPath);
        }
        /// <summary>
        /// True when the pointer is over this element itself, false while rendering or with no
        /// canvas, otherwise whether it is over the container.
        /// </summary>
        public override bool  MouseOver
        {
            get
            {
                if (oMouseOver)
                    return oMouseOver;
                if (IsRendering)
                    return false ;
                if (oCanvas == null)
                    return false;
                return MouseOverContainer;
            }
        }

        /// <summary>
        /// The label fills the inner area inside the margins, then the element's height is reset to
        /// the label's height plus both vertical margins. Example: a label wrapped to 30 pixels
        /// gives 34; oSize is set directly and the handler called again, which finds 34 equal to
        /// Height and stops.
        /// </summary>
        protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            if(_textElement == null)
                return;
            _textElement.Size  = Size - new Size(cHMargin *2, cVMargin*2);
            int nheight = _textElement.Height  + cVMargin *2;
            if(nheight != Height )
            {
                Size s = Size;
                oSize.Height = nheight;
                OnSizeChanged(new SizeChangedEventArgs(s, Size));
            }
        }

        public override bool AllowDropOnChildren
        {
            get
            {
                // here drop management is performed by ExceptionSummery
                return false;
            }
        }


        /// <summary>
        /// Only the left button opens the picker; other buttons just get the base handling.
        /// </summary>
        protected override void OnMouseDownOnContainer(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDownOnContainer (e);
            if (e.Button  == System.Windows.Forms.MouseButtons.Left )
            {
                // open the member selection panel
                // -------------------------
                DataSourceDocument ds = InformationSourceManagerDocument.GetManager().GetDataSource(_host.EditedSlicer.DataSource);
                _popup = null;
                // Single-level dimensions get the value list, restricted to the dimension's first
                // level when the data source uses an OLAP provider; multi-level dimensions get the
                // multi-level picker.
                if (!DimensionSettings.IsMultiLevelDimension(_host.EditedSlicer.Dimensionality))
                {
                    // show value selection
                    _popup = new MVMemberEntryDropDownElement(this, base.Canvas, false);
                    if (ProvidersService.ISOlapProvider(ds.DataSource))
                        _popup.LevelToShowInOLAP = _host.EditedSlicer.GetLevels()[0];
                }
                else
                {
                    // show multi level selection 
                    _popup = new MultiLevelMemberEntryDropDownElement(this, base.Canvas, false);
                }

                _popup.AllowAllMemberSelection = false;
                _popup.MultiLevelSupport = false;
                _popup.ApplyClicked += new EventHandler(_popup_ApplyClicked);
                _popup.LoadTree();
                _popup .InitSelection(_assignable);
                // The popup is placed one pixel below the element's bottom edge, in canvas world
                // coordinates.
                Point p = CanvasWorldLocation;
                p.Y += this.Height + 1;
                // Repaints now that _popup is set, so the body draws in its pressed state while
                // the picker is open.
                Invalidate();
                LanveRel.Visualization.Canvas.ElementContainer cnt = new LanveRel.Visualization.Canvas.ElementContainer(_popup);
                cnt.BackColor = Color.White;
                cnt.BorderPen = null;
                oCanvas.ShowSubCanvas(cnt, p, this, _PopupTitle);
            }
        } 
        /// <summary>
        /// Reached through the grandparent, which must be an ISlicerEditorsHost; any other
        /// grandparent makes this throw.
        /// </summary>
        public SlicerDocument SlicerDocument
        {
            get { return (this.Parent.Parent as ISlicerEditorsHost).SlicerDocument ; }
        }
        /// <summary>
        /// Sets are refused when IsDefinedWith reports the edited slicer against the set's slicer;
        /// every other kind of value may be selected.
        /// </summary>
        public bool CanSelect(IAssignable assignable)
        {
            if(assignable is Set)
                return !DataSourceDocument.IsDefinedWith(_host.EditedSlicer, (assignable as Set).Slicer);
            return true;
        }
        public DataSourceDocument Datasource
        {
            get
            {
                return InformationSourceManagerDocument.GetManager().GetDataSource(_host.EditedSlicer.DataSource);
            }
        }


     

        #region IPopupOwner Members

        public IDimension  Dimensionality
        {
            get
            {
                return  _host.EditedSlicer.Dimensionality ;
            }
        }
        

        public Environment Env
        {
            get { return _queryThread.Environment  ; }
        }
        public QueryThread QueryThread
        {
            get
            {
                return _queryThread;
            }
        }

        public Rectangle PopupBounds
        {
            get { return Bounds; }
        }
        /// <summary>
        /// Unhooks and disposes the picker before invoking the callback, so _popup is already null
        /// and the element draws as not pressed when the callback runs.
        /// </summary>
        public void PopupClosed( EventHandler afterUpdateCallback)
        {
            _popup.ApplyClicked -= new EventHandler(_popup_ApplyClicked);
           
           
            _popup.Dispose();
            _popup = null;
            if (afterUpdateCallback != null)
                afterUpdateCallback(this, EventArgs.Empty);
        }
        #endregion

        #region IDropable Members

        /// <summary>
        /// Only a drag that was previewed restores the backed-up value; both drag fields are then
        /// cleared.
        /// </summary>
        public void DragLeave()
        {
            // restore last state 
            if (_draggedAssignable != null)
                Update(_assignableBackup);
            _draggedAssignable = null;
            _assignableBackup = null;
        }

        /// <summary>
        /// The candidate is reset on every call, so a payload of another type or from another
        /// dimension leaves nothing to preview and the drop is refused.
        /// </summary>
        public bool AllowDrop(DragData dd, Point mousePos)
        {
            _draggedAssignable = null;
            // check the allow drop conditions
            if (dd.Data is Set)
            {
                // if source is a set
                Set s = dd.Data as Set;
                if (s.Dimensionality  == _host.EditedSlicer.Dimensionality )
                {
                    if( s.IsCustomGroup )
                    {
                        // A custom group is offered as its slicer; DragDrop tags it so Update
                        // shows its member list and the drop is reported as a slicer rather
                        // than a set.
                        _draggedAssignable = s.Slicer ;
                    }
                    else
                          _draggedAssignable = s; 
                }
            }
            else if (dd.Data is ISlicer)
            {
                // if source is a slicer
                ISlicer s = dd.Data as ISlicer ;
                if (s.Dimensionality   == _host.EditedSlicer .Dimensionality  )
                    _draggedAssignable = s; 
            }
            else if (dd.Data is IMember)
            {
                IMember m = dd.Data as IMember;
                if (m.ParentDimension  == _host.EditedSlicer.Dimensionality )
                    _draggedAssignable = m; 
            }
            if (_draggedAssignable != null)
                return true;
            return false;
        }

        public void DragOver(DragData dd, Point mousePos)
        {

        }

        /// <summary>
        /// Clearing the backup before raising SelectionChanged means no later DragLeave can restore
        /// the earlier value.
        /// </summary>
        public void DragDrop(DragData dd, Point mousePos)
        {
            // The preview already set _assignable in DragEnter; a custom group's slicer is tagged
            // here, then the drop clears the drag state and reports the current assignment.
            Set s = dd.Data as Set;
            if (s != null && s.IsCustomGroup && _assignable == s.Slicer)
            {
                // Tagging the slicer makes Update list its members, matching what the popup's
                // Apply path produces for several picks.
                s.Slicer.Caption = "MEASURED_VALUE_MEMBERSLICER";
                Update(_assignable);
            }
            _assignableBackup = null;
            _draggedAssignable = null;
            if (SelectionChanged != null)
                SelectionChanged(_assignable );
        }
        /// <summary>
        /// The backup is taken on every enter, but the label only changes when AllowDrop accepted a
        /// candidate.
        /// </summary>
        public void DragEnter(DragData dd)
        {
            _assignableBackup = _assignable;
           
            if (_draggedAssignable != null)
            {
                 Update (_draggedAssignable);
            }
        }

        #endregion
        /// <summary>
        /// Nothing is built unless someone listens. An empty or null selection reports null; one
        /// plain item is passed as is; several items, or a single member expression, are wrapped in
        /// a new MemberSlicer tagged so Update shows them, e.g. picks A and B display as "A, B".
        /// </summary>
        void _popup_ApplyClicked(object sender, EventArgs e)
        {
            if (SelectionChanged != null)
            {
                IAssignable slce = null;
                if (_popup.Selection != null && _popup.Selection.Count> 0)
                {
                    if ((_popup.Selection.Count== 1) && !(_popup.Selection[0] is IMemberExpression))
                        slce = _popup.Selection[0];
                    else
                    {                        
                        MemberSlicer ms = new MemberSlicer();
                        ms.Caption  = "MEASURED_VALUE_MEMBERSLICER";
                        ms.Parameters[0].Assign(_popup.Selection );
                        slce = ms;
                    }
                }
                SelectionChanged(slce);
            }

        }
        /// <summary>
        /// The previous path is disposed before being replaced; the new one is a rounded rectangle
        /// whose corner size is the 2-pixel horizontal margin.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();
            oGraphicsPath = Prism.Runtime.Common.Drawing.CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, (int)cHMargin);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        /// <summary>
        /// The transform is cloned first because the arrow is drawn after translating to near the
        /// bottom-right corner, 8 pixels in from the right and 5 up from the bottom; restoring it
        /// keeps later drawing unshifted.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            System.Drawing.Drawing2D.Matrix oldM = eg.Graphics.Transform.Clone();
            MouseStatus ms = MouseStatus.Normal;
            eg.Graphics.FillPath(GraphicEditorBase.cElementsBackBrush, oGraphicsPath);
            if (Enabled)
            {
                if (_popup != null || MouseOver)
                {
                    CommonDrawingFunctions.FillGroupHighlightPathOffice2007(eg.Graphics, oGraphicsPath);
                    // The arrow shows pressed while the picker is open and hover state otherwise;
                    // disabled elements keep the normal arrow and no highlight.
                    ms = _popup != null ? MouseStatus.Down : MouseStatus.Over;
                }
            }
            eg.Graphics.TranslateTransform(Width - 8, Height - 5);
            ExtendedGraphics.DrawDropDownArrow(oCanvas, eg, ms);
            eg.Graphics.Transform = oldM;
        }


     
      

       
        /// <summary>
        /// Only a change in height matters here; width changes from wrapping leave the element's
        /// height untouched.
        /// </summary>
        private void TextElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size s = e.NewSize;
            if (s.Height != e.PreviousSize.Height)
                Height = _textElement.Height + cVMargin * 2;
        }
    }
}
