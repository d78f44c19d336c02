/*
 * Hosts the editing surface for one slicer on a canvas: a caption box and a slicer picker in a top
 * area, with a vertical stack of parameter editors below them. LoadSlicer clears any previous
 * state, wraps the slicer in a temporary SlicerDocument under the host question, and builds one
 * editor per recognised parameter, moving the "From" editor to the front. Layout is derived on
 * demand: TopAreaHeight sizes the header from whichever header controls are visible,
 * GetEditorLocation stacks each editor under the previous visible one, and RecalcElement and
 * OnSizeChanged re-place and stretch editors after changes. Static checks cap filter criteria,
 * "By" values and MVCount at four, and show a message box when a limit is hit. Right-click menus
 * are routed through the ContextMenu getter, which records the element under the cursor, and
 * OnMenuItemExecuted, which forwards one item to that element and then forgets it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.AES.Host;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.DimensionColorMapper;
using LanveRel.InformationSharing.Views.SlicerView.Editors;
using ByEditor = LanveRel.InformationSharing.Views.SlicerView.Editors.ByEditor;
using FilterEditor = LanveRel.InformationSharing.Views.SlicerView.Editors.FilterEditor;
using ExceptionEditor = LanveRel.InformationSharing.Views.SlicerView.Editors.ExceptionEditor;
using FromEditor = LanveRel.InformationSharing.Views.SlicerView.Editors.FromEditor;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.InformationSharing.Views.SlicerView
{
	/// <summary>
	/// Summary description for SlicerView.
	/// </summary>
	public class SlicerView : GraphicElementContainer, ISlicerEditorsHost, IContextMenuOwner
	{
		/// <summary>
		/// Passed as both of the first two arguments when the right-click menu is built in
		/// OnMouseUpOnContainer.
		/// </summary>
		private const string cSlicerMenuKey			= "SlicerView.SlicerMenu";
        /// <summary>
        /// Vertical gap between stacked editors; it is also the inset of the caption box and picker
        /// inside TopRectangle and the bottom gap left under a single editor.
        /// </summary>
        private const int cEditorVDistance			= 4;
        /// <summary>
        /// Left x of every editor; twice this is taken off the view width to get EditorsWidth.
        /// </summary>
        internal const int cEditorHDistance	= 16;
        private const int cTopEditorsMargins			= 4;

        protected SlicerPicker					oSlicerPicker;
        protected GraphicsPath					oInnerPath;
        protected EditorTypes					oEditorTypes;
        /// <summary>
        /// Ordered list of editor elements kept alongside the container's own child list
        /// (oObjects); AddEditor, RemoveEditor and ClearEditors update both, so the two must be
        /// changed together.
        /// </summary>
        protected GraphicElementsCollection		oEditors;
        protected Prism.Runtime.AES.Host.Environment	oEnv;
        protected ISlicer						oSlicer;
        /// <summary>
        /// Temporary document built in LoadSlicer; its Children are read by index in step with the
        /// slicer's Parameters.
        /// </summary>
        protected SlicerDocument				oSlicerDocument;
        protected CaptionEditor					oCaptionBox;
        protected QueryThread					_queryThread;
        /// <summary>
        /// Set as a side effect of reading ContextMenu and consumed, then cleared, by
        /// OnMenuItemExecuted.
        /// </summary>
        private	  IContextMenuOwner				oContextMenuElement;

        #region Constructors

		public SlicerView(SlicerAESView parent , Prism.Runtime.AES.Host.Environment env) :base(parent)
		{
            // The caption box is created and placed before the picker because SlicerPickerLocation
            // reads the caption box's visibility and height.
            oCaptionBox = new CaptionEditor(parent,this);
			oCaptionBox.Location = CaptionBoxLocation;
			oCaptionBox.Size = CaptionBoxSize;
            oSlicerPicker = new SlicerPicker(parent, this);
            oSlicerPicker.Location = this.SlicerPickerLocation;
            oEnv = env;
            oEditors = new GraphicElementsCollection();
			// Built from oEnv, so oEnv has to be assigned before this line.
			_queryThread = new QueryThread(oEnv);
		}
		
		/// <summary>
		/// Drops the references to the environment and the editor list before the base container
		/// disposes itself.
		/// </summary>
		public override void Dispose()
		{
			oEnv = null;
			oEditors = null;
			base.Dispose ();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The returned object is the loaded slicer itself, so the caption from the caption box is
        /// written into it in place rather than into a copy.
        /// </summary>
        public ISlicer GetUpdatedSlicer()
        {
            ISlicer slicer = this.Slicer;
            slicer.Caption = oCaptionBox.Caption;
            return slicer;
        }


        /// <summary>
        /// Returns null when no slicer is loaded; otherwise the lookup is left to the slicer's
        /// Parameters indexer.
        /// </summary>
        public Parameter GetParameter(string parameterName)
        {
            if (oSlicer == null) return null;

            return oSlicer.Parameters[parameterName];
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Setting this only changes visibility; positions that depend on TopAreaHeight are
        /// recomputed on the next RecalcElement or OnSizeChanged.
        /// </summary>
        internal bool CaptionEditorVisiblity
        {
            get
            {
                return oCaptionBox.Visible;
            }
            set
            {
                oCaptionBox.Visible = value;
            }
        }

        /// <summary>
        /// Widest editor MinWidth plus 2 * (16 + 16) = 64 of margins, e.g. editors needing 120 and
        /// 200 give 264. With no editors, or all reporting 0, the result stays 0 and no margin is
        /// added.
        /// </summary>
        public int MinWidth
        {
            get
            {
                int minWidth		= 0;
                                
                for (int i = 0; i < this.Editors.Count; i++)
                {
                    minWidth = Math.Max(minWidth, GetEditor(i).MinWidth);
                }

                if (minWidth != 0)
                    minWidth += 2 * (cEditorHDistance + 16); // Add margins to Width;

                return minWidth;
            }
        }

        public ISlicer InputSlicer
        {
            get
            {
                return oSlicerPicker.InputSlicer;
            }
        }

		/// <summary>
		/// Header panel with an 8-pixel origin, e.g. Width 300 and TopAreaHeight 60 give (8, 8,
		/// 284, 56).
		/// </summary>
		protected Rectangle TopRectangle
		{
			get
			{
				return new Rectangle(8,8,this.Width - cEditorHDistance,TopAreaHeight - 4);
			}
		}

        /// <summary>
        /// Editor panel starting 4 pixels below the header and leaving 46 pixels at the bottom,
        /// e.g. Height 400 and TopAreaHeight 60 give y 64 and height 400 - 4 - 46 - 60 = 290.
        /// </summary>
        protected Rectangle InnerRectangle
        {
            get
            {
                return new Rectangle(8, this.TopAreaHeight + 4, this.Width - cEditorHDistance, this.Height - 4 - 46 - this.TopAreaHeight);
            }
        }

        /// <summary>
        /// Null when the canvas is not a SlicerAESView; LoadSlicer calls its resize bracketing
        /// methods through this property.
        /// </summary>
        public SlicerAESView ParentAESView
        {
            get
            {
                return oCanvas as SlicerAESView;
            }
        }

		/// <summary>
		/// 12 plus height + 4 for each visible editor, plus 46 and the header, e.g. visible editors
		/// of 100 and 50 under a 60 header give 12 + 104 + 54 + 46 + 60 = 276.
		/// </summary>
		public int MaxHeight
        {
			get
			{
                int height = 12;

                for (int i = 0; i < this.Editors.Count; i++)
                {
                    if (this.Editors[i].Visible)
                        height += this.Editors[i].Height + cEditorVDistance;
                }

                return height + 46 + TopAreaHeight;
			}
        }

		/// <summary>
		/// Same sum as MaxHeight, except that hidden editors are counted as well.
		/// </summary>
		public int MinHeight
        {
			get
			{
                int height = 12;

                for (int i = 0; i < this.Editors.Count; i++)
                    height += this.Editors[i].Height + cEditorVDistance;

                return height + 46 + TopAreaHeight;
			}
        }

		public ISlicer Slicer
        {
            get
            {
                return oSlicer;
            }
        }//Slicer

		public Prism.Runtime.AES.Host.Environment Environment
		{
			get
			{
				return oEnv;
			}
        }//Environment

        public EditorTypes GetEditorsTypes
        {
            get
            {
                return oEditorTypes;
            }
        }//GetEditorsTypes
        
		public GraphicElementsCollection Editors
		{
			get
			{
				return oEditors;
			}
        }//Editors
        #endregion
    
        #region Dimensionality Methods
        #region Adding/Removing/Assigning support Methods 
        /// <summary>
        /// A null input is ignored and the picker keeps its current input.
        /// </summary>
        public void LoadInputSlicer(ISlicer inputSlicer)
        {
            if (inputSlicer == null) return;

            this.oSlicerPicker.InputSlicer = inputSlicer;
        }

        /// <summary>
        /// When the wrapper is a Set, its members are cleared on the caller's object before the
        /// picker receives it.
        /// </summary>
        public void LoadInputWrapper(IAssignableWrapper inputWrapper)
        {
            if (inputWrapper == null) return;

            if (inputWrapper is Set)
                (inputWrapper as Set).ClearMembers();

            this.oSlicerPicker.InputWrapper = inputWrapper;
		}

		/// <summary>
		/// The caption is copied first, then the picker is made read-only before ApplySlicer is
		/// called; a null slicer is ignored.
		/// </summary>
		public void LoadSlicerToEdit(ISlicer slicerToEdit)
		{
            if (slicerToEdit == null) return;

			oCaptionBox.Caption = slicerToEdit.Caption;
			
			oSlicerPicker.ReadOnly = true;
			oSlicerPicker.ApplySlicer(slicerToEdit);
        }

        #endregion
        #endregion

        /// <summary>
        /// Removes the editor from both the container children and the editor list, then
        /// RecalcElement closes the gap and renumbers the remaining editors; oEditorTypes is not
        /// changed here.
        /// </summary>
        internal void RemoveEditor(SlicerEditorBase editor)
        {
            if (editor == null) throw new NullReferenceException();

            this.Remove(editor);
            oEditors.Remove(editor);

            RecalcElement();
        }

		/// <summary>
		/// The host question's child documents are cleared only when a temporary slicer document
		/// exists, i.e. after a LoadSlicer; the editors, slicer, document, editor-type flags and
		/// EID are then reset.
		/// </summary>
		public void ClearSlicer()
		{
            if (this.oSlicerDocument != null)
                QuestionHostDocument.GetDocument(this.oEnv).Question.ClearChildDocuments();
			ClearEditors();
			this.oSlicer = null;
			oSlicerDocument = null;
			oEditorTypes = EditorTypes.None;
			this.EID = null;
		}

		/// <summary>
		/// Null throws; otherwise the previous slicer is cleared and the whole rebuild runs between
		/// BeginResizeProcess and EndResizeProcess on the parent view.
		/// </summary>
		public void LoadSlicer(ISlicer s)
		{
            if (s == null) throw new NullReferenceException("Non null reference at LoadSlicer(ISlicer s)");
            
			this.ParentAESView.BeginResizeProcess();
			ClearSlicer();

            EID = s.UniqueID;
			this.oSlicer = s;
			
			oCaptionBox.Caption = s.Caption;
            // The temporary document is attached under the host question, which is why ClearSlicer
            // clears that question's child documents.
            oSlicerDocument = new SlicerDocument("TemporarySlicer", QuestionHostDocument.GetDocument(oEnv).Question);
            oSlicerDocument.SetSlicer(oSlicer, true, true);
			SlicerEditorBase editor;

            for (int i = 0; i < s.Parameters.Count; i++)
            {
                // Assumes Children[i] belongs to Parameters[i]; a child that is not a
                // ParameterDocument is passed as null, and parameters with unrecognised names
                // produce no editor.
                editor = this.CreateEditor(s.Parameters[i], (oSlicerDocument.Children[i] as ParameterDocument));
                if (editor != null)
                {
                    // The editor's assigned state is made to match the parameter's IsAssigned
                    // flag.
                    if (s.Parameters[i].IsAssigned)
                    {
                        editor.Assign();
                    }
                    else
                    {
                        editor.UnAssign();
                    }
                }
            }

            // Moving the "From" editor to index 0 places it first in the stacking order that
            // GetEditorLocation follows.
            SlicerEditorBase fromEditor = GetEditor("From");
			if (fromEditor != null)
				oEditors.Move(fromEditor, 0);

            this.ParentAESView.EndResizeProcess();
		}

        #region Validating Methods
        /// <summary>
        /// Shows a branded message and returns false once CanAddCriteria reports the limit;
        /// otherwise returns true silently.
        /// </summary>
        internal static bool CheckBeforeCriteriaAddition(FilterEditor editor)
        {
            if (!CanAddCriteria(editor))
            {
                editor.Env.FrameManager.ShowMessageBox(BrandStringFormatter.Convert(
                    new string[]{"Cannot add more Criterias to the Filter. \nTo create complext filters please use {0} Question Composition by adding a new Question to your document.\n\nSorry for the inconvenience.",Brand.Brand_prism}
                    ), "Criteria Limit Reached", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as the criteria check, using CanAddMV on the editor's MVCount.
        /// </summary>
        internal static bool CheckBeforeMVAddition(ByEditor editor)
		{
            if (!CanAddMV(editor))
            {
                editor.Env.FrameManager.ShowMessageBox(BrandStringFormatter.Convert(
                    new string[] {"Cannot add more Measured Values. \nTo create complext filters please use {0} Question Composition by adding a new Question to your document.\n\nSorry for the inconvenience.",Brand.Brand_prism}
                    ), "Measured Value Reached", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order: FilterSlicer, then any slicer with a "By" parameter, then
        /// ExceptionSlicer; anything else is refused as unsupported. Null returns false without a
        /// message.
        /// </summary>
        internal static bool CheckBeforeEdit(Prism.Runtime.AES.Host.Environment env, ISlicer slicer)
        {
            if (slicer == null) return false;

            if (slicer is FilterSlicer)
            {
                if (CanEditFilter(slicer as FilterSlicer))
                {
                    return true;
                }
                else
                {
                    env.FrameManager.ShowMessageBox("Cannot edit '" + slicer.Caption + "' because it exceeded the maximum of allowed criterias.\nPlease use Question Composition instead, by dropping the Filter on a Question. \n\nSorry for the inconvenience.", "Criteria Limit Exceeded", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            else if (slicer.Parameters.Contains("By"))
			{
                if (CanEditBySlicer(slicer))
                {
					return true;
                }
                else
                {
                    env.FrameManager.ShowMessageBox("Cannot edit '" + slicer.Caption + "' because it exceeded the maximum of allowed criterias.\nPlease use Question Composition instead, by dropping the Filter on a Question. \n\nSorry for the inconvenience.", "Criteria Limit Exceeded", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return false;
                }
			}
			else if (slicer is ExceptionSlicer)
			{
				return true;
			}
            else
            {
                env.FrameManager.ShowMessageBox("Cannot edit '" + slicer.Caption + "'. Please use Question Composition instead, by dropping the Set on a Question. \n\nSorry for the inconvenience.", "Temporarily Unsupported", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return false;
            }
        }

        /// <summary>
        /// Walks the top-level items of "FilterCriteria" and, for each AndOperator, adds the value
        /// count of its first parameter, failing as soon as the running total passes 4. Groups of 2
        /// and 2 pass; groups of 2 and 3 reach 5 and fail; items that are not AndOperator are not
        /// counted.
        /// </summary>
        internal static bool CanEditFilter(FilterSlicer filter)
        {
            int addedCriterias = 0;

            Parameter criteriaEditor = (filter as SlicerBase).Parameters["FilterCriteria"];

            for (int i = 0; i < criteriaEditor.Value.Count; i++)
            {
                AndOperator orOperator = criteriaEditor.Value[i] as AndOperator;
                if (orOperator != null)
                {
                    addedCriterias += orOperator.Parameters[0].Value.Count;
                    if (addedCriterias > 4)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Same decision order as CheckBeforeEdit but without any message box.
        /// </summary>
        internal static bool CanEditSlicer(ISlicer slicer)
        {
            if (slicer == null)
                return false;

            if (slicer is FilterSlicer)
            {
                FilterSlicer filter = slicer as FilterSlicer;

                return CanEditFilter(filter);
            }
            else if (slicer.Parameters.Contains("By"))
            {
                return CanEditBySlicer(slicer);
            }
            else if (slicer is ExceptionSlicer)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only for fewer than four "By" values: 3 passes, 4 fails.
        /// </summary>
        internal static bool CanEditBySlicer(ISlicer slicer)
        {
            return (slicer.Parameters["By"].Value.Count < 4);
        }
        /// <summary>
        /// Adding is allowed while MVCount is 0 to 3.
        /// </summary>
        internal static bool CanAddMV(ByEditor editor)
        {
            return (editor.MVCount < 4);
        }
        /// <summary>
        /// Counts criteria across all groups and fails as soon as the fourth is counted, so an
        /// addition is allowed only while fewer than four exist, e.g. groups of 1 and 2 give 3 and
        /// pass.
        /// </summary>
        internal static bool CanAddCriteria(FilterEditor editor)
        {
            int criterias = 0;
            for (int i = 0; i < editor.Groups.Count; i++)
            {
                CriteriaGroup group = editor.Groups[i] as CriteriaGroup;
                for (int j = 0; j < group.Criterias.Count; j++)
                {
                    criterias++;
                    if (criterias >= 4)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
        #region Editor handling (Add, Remove, Create) Methods
        /// <summary>
        /// The visible caption box adds its Bottom (its offset included) and the visible picker
        /// adds its height + 4; with exactly one of them visible a further 8 is added. Caption
        /// alone with Y 12 and height 20 gives 32 + 8 = 40; both, with a 24-high picker, give 32 +
        /// 28 = 60; neither gives 0.
        /// </summary>
        internal int TopAreaHeight
        {
            get
            {
                int headers = 0;
                int topHeight = 0;

                if (oCaptionBox != null && oCaptionBox.Visible)
                {
                    headers++;
                    topHeight += this.oCaptionBox.Bottom;
                }

                if (oSlicerPicker != null && oSlicerPicker.Visible)
                {
                    headers++;
                    topHeight += this.oSlicerPicker.Height + cEditorVDistance;
                }

                if (headers == 1)
                    topHeight += 2 * cEditorVDistance;

                return topHeight;
            }
        }//TopAreaHeight

        internal bool IsTopAreaVisible
        {
            get
            {
                return (this.TopAreaHeight > 0);
            }
        }//IsTopAreaVisible

        /// <summary>
        /// Spans TopRectangle less 4 pixels on each side and keeps the caption box's own height.
        /// </summary>
        private Size CaptionBoxSize
        {
            get
            {
                return new Size(this.TopRectangle.Width - 2* cEditorVDistance, oCaptionBox.Height);
            }
        }//CaptionBoxSize

        /// <summary>
        /// TopRectangle's origin inset by 4, i.e. (12, 12).
        /// </summary>
        private Point CaptionBoxLocation
        {
            get
            {
                Point p	= this.TopRectangle.Location;

                return new Point(p.X + cEditorVDistance, p.Y + cEditorVDistance);
            }
        }//CaptionBoxLocation

        /// <summary>
        /// Directly under the caption box when it is visible; when it is hidden the -1 places the
        /// picker at (12, 11).
        /// </summary>
        private Point SlicerPickerLocation
        {
            get
            {
                Point p = this.CaptionBoxLocation;
                int captionBoxHeight = (oCaptionBox != null && oCaptionBox.Visible) ? oCaptionBox.Height : -1;

                return new Point(p.X, p.Y + captionBoxHeight);
            }
        }//SlicerPickerLocation

        private Size SlicerPickerSize
        {
            get
            {
                return new Size(this.TopRectangle.Width - 2 * cEditorVDistance, oSlicerPicker.Height);
            }
        }//SlicerPickerSize

        /// <summary>
        /// View width less 16 on each side, e.g. 300 gives 268.
        /// </summary>
        protected virtual int EditorsWidth
        {
            get
            {
                return (this.Width - 2 * cEditorHDistance);
            }
        }//EditorsWidth

        /// <summary>
        /// Out-of-range indexes give Point.Empty. Index 0 sits at TopAreaHeight + 8; any other
        /// index walks back to the nearest visible earlier editor, stopping at index 0 even if it
        /// is hidden, and sits 4 below its Bottom. With a 60 header and editor 0 at y 68 and 100
        /// high, editor 1 goes to 172. Because this reads earlier editors' current positions,
        /// editors have to be placed in ascending order.
        /// </summary>
        protected virtual Point GetEditorLocation(int index)
        {
            if (index < 0 || index >= oEditors.Count)
                return Point.Empty;

            int y = this.TopAreaHeight + 2 * cEditorVDistance;
            int x = cEditorHDistance;

            if (index > 0)
            {
                int last = index - 1;
                while (!oEditors[last].Visible && last > 0)
                    last--;

                y = oEditors[last].Bottom + cEditorVDistance;
            }

            return new Point(x, y);
        }//GetEditorLocation

        /// <summary>
        /// Maps fixed parameter names to editor types and returns null for any other name. The
        /// editor is not added to the view here.
        /// </summary>
        private SlicerEditorBase CreateEditor(Parameter parameter, ParameterDocument document)
        {
            SlicerEditorBase editor = null;

            if (parameter.Name.Equals("FilterCriteria"))
            {
                editor = new FilterEditor(this.oCanvas, this, parameter, document);                
            }
            if (parameter.Name.Equals("By"))
			{
                editor = new ByEditor(this.oCanvas, this, parameter, document);
                
                // An unassigned "By" parameter receives a MeasuredValue built from the default
                // member of the data source's first measure dimension, so a slicer must already be
                // loaded.
                if (!parameter.IsAssigned)
                {
                    MeasuredValue measuredValue = new MeasuredValue();

                    measuredValue.Parameters["Measured Value Measure"].Assign(
                        this.Slicer.Dimensionality.ParentDataSource.MeasureDimensions[0].DefaultMember);
                    parameter.Assign(measuredValue);
				}
			}
			if (parameter.Name.Equals("Maximum Records To Return"))
			{
				editor = new NumericEditor(this.oCanvas, this, parameter, CountEditor.cCountCaption , 10, document);
			}
			// Percentile editors accept signed floats limited to the range 1 to 100.
			if (parameter.Name.Equals("Percentile"))
			{
				editor = new NumericEditor(this.oCanvas, this, parameter, CountEditor.cPercentileCaption , 100, document);
                (editor as NumericEditor).SetEditorType(EditorTypes.Percentile);
                (editor as NumericEditor).TextType = TextBoxType.SignedFloat;
                (editor as NumericEditor).MinValue = 1;
                (editor as NumericEditor).MaxValue = 100;
			}

            if (parameter.Name.Equals("Exception"))
            {
                editor = new ExceptionEditor(this.oCanvas, this , parameter, document);
            }

            if (parameter.Name.Equals("From"))
            {
                editor = new FromEditor(this.oCanvas, this, parameter, null , null , document);
            }

            // Each created editor's type is OR-ed into the flags that ClearSlicer resets to None.
            if (editor != null)
     			this.oEditorTypes |= editor.EditorType;

			return editor;
        }//CreateEditor

        /// <summary>
        /// A null editor is ignored. The index is the list count before adding, and the Contains
        /// check keeps an editor from being listed twice. RecalcElement then re-places every
        /// editor.
        /// </summary>
        internal void AddEditor(SlicerEditorBase editor)
        {
            if (editor == null)
                return;

            int i						= this.Editors.Count;
			this.Add(editor);
			
            if (!this.Editors.Contains(editor))
				this.Editors.Add(editor);

			editor.SetIndex(i);
			editor.Location				= GetEditorLocation(i);
			editor.Width				= EditorsWidth;
            RecalcElement();
        }//AddEditor
        
        /// <summary>
        /// Removes from the front until the list is empty, taking each editor out of oObjects too;
        /// children of the container that are not in oEditors stay in place.
        /// </summary>
        protected void ClearEditors()
        {
			while (oEditors.Count > 0)
			{
				oObjects.Remove(oEditors[0]);
				oEditors.RemoveAt(0);
			}
			RecalcElement();
        }//ClearEditors

        /// <summary>
        /// Looks the editor up through the collection's string indexer; the as-cast yields null for
        /// an element that is not a SlicerEditorBase.
        /// </summary>
        public SlicerEditorBase GetEditor(string parameterName)
        {
            return (this.Editors[parameterName] as SlicerEditorBase);
        }//GetEditor

        public SlicerEditorBase GetEditor(int index)
        {
            return (this.Editors[index] as SlicerEditorBase);
        }//GetEditor

        #endregion 

        #region RecalcElement
        /// <summary>
        /// Runs in ascending order because each location is taken from the already-updated Bottom
        /// of an earlier editor. Each editor's Index is corrected to match its list position.
        /// </summary>
        internal virtual void RecalcElement()
        {
            if (this.Editors.Count > 0)
            {
                for (int i = 0; i < oEditors.Count; i++)
                {
                    SlicerEditorBase editor = this.Editors[i] as SlicerEditorBase;

                    editor.Location = this.GetEditorLocation(i);
                    if (editor.Index != i)
                        editor.SetIndex(i);
                }
            }
        }//RecalcElement
        #endregion


		#region Drawing and graphics support

        #region RightClicking
        protected override void OnMouseUpOnContainer(MouseEventArgs e)
        {
            base.OnMouseUpOnContainer(e);
            // Only a single right click opens the menu, and only when it has items and the
            // environment window has a context-menu host.
            if (e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                PrismCustomContextMenuItems menu = new PrismCustomContextMenuItems(cSlicerMenuKey, cSlicerMenuKey, new EventHandler(this.MenuItemExecuted));
                menu.Add(this.GetContextMenuItems());

                if (!menu.IsEmpty)
                {
                    if (this.oEnv.GetEnvironmentWindow().ContextMenuHost != null)
                        oEnv.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(menu, null);
                }
            }
        }
        #endregion

        protected override void DrawElements(ExtendedGraphics eg)
		{
			Rectangle clipRectangle		= eg.ClipRectangle;
            // The transform is captured once before the loop so each child is drawn from the same
            // base transform and offsets never accumulate.
            Matrix matrix				= eg.Graphics.Transform;
			
            for (int i = 0; i < oObjects.Count; i++)
            {
                // Check for intersection of the invalidation rectangle of the element with the ClipRectangle
                if (oObjects[i].GetInvalidationRectangle().IntersectsWith(clipRectangle))
                {
                    // Draw the element only if it is Visible
                    if (oObjects[i].Visible)
                    {
                        eg.Graphics.TranslateTransform(
                            oObjects[i].X, oObjects[i].Y
                            );
						
                        // We are drawing the element in proper offset coordinates
                        oObjects[i].Draw(eg);
						
                        // Set back the original transform and continue
                        eg.Graphics.Transform = matrix;
                    }
                } // else optimize: element is out of the clip rectangle
            }//for
		}//DrawElements
		
		/// <summary>
		/// Every editor is stretched to EditorsWidth. A lone editor is also stretched down to the
		/// bottom when the height changes, e.g. Height 400 and Y 68 give 400 - 68 - 4 - 46 = 282.
		/// Header controls are always moved, but resized only when the width changes.
		/// </summary>
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged (e);
			
			int width			= this.EditorsWidth;
			
			for (int i = 0 ; i < oEditors.Count ; i++)
			{
				if (oEditors[i].Width != width)			
					oEditors[i].Width = width;
			}

			if (oEditors.Count == 1)
			{
                if (e.PreviousSize.Height != e.NewSize.Height)
                {
                    int height = this.Height - this.oEditors.FirstElement.Y - cEditorVDistance - 46;
                    if (height != oEditors.FirstElement.Height)
                        oEditors.FirstElement.Height = height;
				}
			}

			this.oCaptionBox.Location	= this.CaptionBoxLocation;
			this.oSlicerPicker.Location	= SlicerPickerLocation;
			
			if (e.NewSize.Width != e.PreviousSize.Width)
			{
				this.oCaptionBox.Size		= this.CaptionBoxSize;
				this.oSlicerPicker.Size		= this.SlicerPickerSize;
			}
        }//OnSizeChanged

		/// <summary>
		/// Left empty so the view draws no shadow.
		/// </summary>
		protected override void DrawObjectShadow(ExtendedGraphics eg)
		{}
		
		/// <summary>
		/// Left empty so the view draws no border.
		/// </summary>
		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{}

		/// <summary>
		/// Zero width or height leaves the old path and bounds as they are; otherwise the old path
		/// is disposed before a rectangle path for LocalRectangle replaces it and its bounds are
		/// cached.
		/// </summary>
		protected override void RecalcGraphicsPath()
		{
			if (this.Width == 0 || this.Height == 0)
				return;
            
			if (this.oGraphicsPath != null)
				this.oGraphicsPath.Dispose();

			this.oGraphicsPath		= new GraphicsPath();
			this.oGraphicsPath.AddRectangle(LocalRectangle);
			
			this.oPathBounds		= oGraphicsPath.GetBounds();
        }//RecalcGraphicsPath

        /// <summary>
        /// The header panel is filled only when TopAreaHeight is positive. The inner panel and
        /// separators appear only with two or more editors, and a line is drawn 2 pixels under
        /// editors 1 to Count - 2, so with three editors only editor 1 gets one.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            if (this.IsTopAreaVisible)
            {
                CommonDrawingFunctions.FillRectangleWithXPPanel(eg.Graphics, TopRectangle );
            }

            if (this.Editors.Count > 1)
            {
                CommonDrawingFunctions.FillRectangleWithXPPanel(eg.Graphics, InnerRectangle);

                int x1 = cEditorHDistance;
                int x2 = this.Width - cEditorHDistance - cEditorVDistance;
                int y = 0;

                for (int i = 1; i < oEditors.Count - 1; i++)
                {
                    y = oEditors[i].Bottom + 2;

                    CommonDrawingFunctions.DrawHorizontalXPLine(eg.Graphics, x1, x2, y);
                }
            }
        }//DrawObjectBody

		#endregion

        #region QuestionHostImplementation

        /// <summary>
        /// Created in the constructor from the environment.
        /// </summary>
        public QueryThread QueryThread
		{
			get
			{
				return this._queryThread;
			}
		}
		
		/// <summary>
		/// Always the XP control scheme unless a subclass overrides it.
		/// </summary>
		public virtual ColorScheme Scheme
		{
			get
			{
				return ColorSchemes.XPControl;
			}
		}

        public SlicerDocument SlicerDocument
        {
            get
            {
                return this.oSlicerDocument;
            }
        }
        #endregion

        #region IContextMenuOwner Members

        /// <summary>
        /// Event-handler form of OnMenuItemExecuted; the boolean result is discarded.
        /// </summary>
        public virtual void MenuItemExecuted(object sender, System.EventArgs args)
        {
            this.OnMenuItemExecuted(sender, args);
        }
        /// <summary>
        /// The sender is cast directly, so a sender of any other type throws InvalidCastException.
        /// The item goes to the element captured by the last ContextMenu read, which is cleared on
        /// every path so a later item never reaches a stale element; the element's result is
        /// returned, or false if no element was captured.
        /// </summary>
        public virtual bool OnMenuItemExecuted(object sender, System.EventArgs args)
        {
            string key = (string)(((PrismContextMenuItem)sender).Key);

            if (this.oContextMenuElement != null)
            {
                if (this.oContextMenuElement.OnMenuItemExecuted(sender, args))
                {
                    this.oContextMenuElement = null;
                    return true;
                }
                else
                {
                    this.oContextMenuElement = null;
                    return false;
                }
            }
            else
            {
                this.oContextMenuElement = null;
                return false;
            }
        }

        /// <summary>
        /// Reading this records the current object, or null if it is not an IContextMenuOwner, for
        /// OnMenuItemExecuted, and returns null instead of a list of items.
        /// </summary>
        public Prism.Runtime.Common.Menus.ItemsCollection ContextMenu
        {
            get
            {
                this.oContextMenuElement = this.CurrentObject as IContextMenuOwner;
                return null;
            }
        }
        #endregion
	}
}
