/*
 * Lets the user pick, through a drop-down combo, which sibling slicer of the same question feeds
 * the "From" parameter of a slicer element on the canvas. Opening the combo builds a fresh tree of
 * candidate slicer documents, filtered by dimensionality and by the filter types of the element's
 * own slicer. Picking an entry replaces the element's incoming edges with one edge from the chosen
 * slicer; clearing the selection runs an undoable UnAssignParameter command. Assign and UnAssign
 * copy the parameter's current value back into the combo, caption and dimension colour, with
 * oAssigning marking the point where Assign borrows UnAssign's clearing steps.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Tools;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Drawing;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;

using LanveRel.InformationSharing.DimensionColorMapper;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    public class FromEditor : GraphicEditorBase
    {
        #region Static Fields

        /// <summary>
        /// Localized captions are read once per process from the editors' resource table;
        /// cMembersFrom is appended to the caption base whenever the "From" parameter is assigned.
        /// </summary>
        internal static string cMembersFrom = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "RESTRICT_TO_LEVELS_MEMBERS");
        internal static string cDescendantsOf = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "RESTRICT_TO_LEVELS_DESCENDANTS");
        internal static string cNoInput = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "FROM_NO_INPUT");
        internal static string cFromCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "FROM_FILTER");
        internal static string cSetCreatorFromCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "SET_CREATOR_FROM_CAPTION");
        #endregion

        #region Protected Instance Fields

        /// <summary>
        /// Stored in TreeNode.Type for tree entries; CreateSlicersTree tags every slicer row with
        /// Slicer.
        /// </summary>
        protected enum NodeTypes
        {
            Question,
            Slicer,
            Dimension,
            Level
        }

        #endregion

        #region Private Instance Fields

        /// <summary>
        /// Caption passed to the constructor; UpdateCaption prefixes it to cMembersFrom once the
        /// parameter is assigned.
        /// </summary>
        private string oCaptionBase;
        private SIComboContainer oCombo;
        /// <summary>
        /// Backs IsAssigned: the non-variable branch of Assign sets it to true, and the end of
        /// UnAssign sets it to false.
        /// </summary>
        private bool oIsAssigned;
        /// <summary>
        /// True only while Assign calls UnAssign, so UnAssign clears the combo and then returns
        /// before its refresh steps and before resetting oIsAssigned.
        /// </summary>
        private bool oAssigning;
        /// <summary>
        /// Starting width of the combo and the lower bound that UpdateMinWidth reserves for it.
        /// </summary>
        private int cComboWidth = 80;
        
        #endregion
        #region Protected Constructors

        public FromEditor(Canvas canvas, ConnectableElementBase element, string EID, Prism.Runtime.AES.Host.Environment env, string paramName, string caption)
		: base(canvas, element, EID, env, paramName, 0)
		{
			// While oFreezed is true, UpdateMinWidth and Assign return at once, so nothing is
			// measured or assigned before the caption text and position are set; unfreezing is
			// followed by one explicit width update.
			oFreezed = true;
            oParent = element;
            oCaption.Text = cNoInput;
            oCaptionBase = caption;

            //re-center the caption elemnt height according to the height of the editor
			oCaption.Y = (int)Math.Ceiling((Height - oCaption.Height) / 2.0f);
            
            oFreezed = false;
            
            UpdateMinWidth();
		}

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Only the given slicer's own UniqueID is recorded, so the table excludes just the
        /// editor's own slicer from the candidates; a null slicer adds nothing.
        /// </summary>
        private void SearchSlicerGraph(ISlicer slicer, Hashtable hash)
        {
            if (slicer == null)
                return;

            hash.Add(slicer.UniqueID, slicer.UniqueID);
        }  

        /// <summary>
        /// Builds the drop-down content anew on every call from the children of the question
        /// document that owns the element's document. Each row carries the slicer document's DID,
        /// which oCombo_SelectionChanged resolves back through the RDT.
        /// </summary>
        private SITree CreateSlicersTree()
        {
            SITree tree = new SITree(oCanvas);
            tree.DisableHorizontalScrolling = true;
            tree.HostedWithinComboContainer = true;
            tree.ShowExpansionIndicator = false;
            tree.NodeDistance = 0;
            
            SlicerDocument selfSlicerDocument = ParentSlicerDocument;
            QuestionDocument questionDoc = ((IDocument)(oEnv.RDT.GetDocument(oParent.EID) as IContext)).Parent as QuestionDocument;
            ISlicer slicer = null;

            if (selfSlicerDocument != null)
            {
                slicer = selfSlicerDocument.Slicer;
            }
            
            string selfSlicerDimensionName = null;

			if (slicer != null && slicer.Dimensionality != null)
			{
				selfSlicerDimensionName = slicer.Dimensionality.UniqueName;
			}
            
            SlicerDocument childSlicerDocument;
            ISlicer childSlicer;

            Hashtable slicerGraph = new Hashtable();
            SearchSlicerGraph(slicer, slicerGraph);

            // The list is filled only when the question has more than one child; otherwise an
            // empty tree with no placeholder rows is returned.
            if (questionDoc.Children.Count > 1)
            {
                tree.BeginUpdate();

                for (int _i = 0; _i < questionDoc.Children.Count; _i++)
                {
                    childSlicerDocument = questionDoc.Children[_i] as SlicerDocument;

                    if (childSlicerDocument != null)
                    {
                        childSlicer = childSlicerDocument.Slicer;

                        // Filtering out irrelevant slicers (in slicer chains, etc)
                        if (!slicerGraph.ContainsKey(childSlicer.UniqueID))
                        {
                            if (childSlicer.IsValid)
                            {
                                // A candidate must share the editor's dimensionality, unless the
                                // editor's slicer document has none, in which case any
                                // dimensionality is accepted.
                                if (selfSlicerDocument.Dimensionality == null ||
                                    childSlicerDocument.Dimensionality == selfSlicerDocument.Dimensionality)
                                {
                                    // If the own slicer filters on numeric element values, the
                                    // candidate's dimensionality must allow numeric criteria; the
                                    // next check applies the same rule to element-name (label)
                                    // filtering.
                                    if (((FilterTools.GetFilterType(slicer as FilterSlicer) & FilterTypes.ElementNumericValue) == 0) ||
                                        FilterTools.CanApplyNumericValueCriteria(childSlicer.Dimensionality))
                                    {
                                        if (((FilterTools.GetFilterType(slicer as FilterSlicer) & FilterTypes.ElementName) == 0) ||
                                            FilterTools.CanApplyLabelCriteria(childSlicer.Dimensionality))
                                        {
                                            TreeNode node = new TreeNode(childSlicerDocument.Title, SlicerTools.GetSlicerImageSmall(childSlicer), childSlicerDocument.DID);
                                            node.Type = (int)NodeTypes.Slicer;
                                            tree.Nodes.Add(node);
                                        }
                                    }
                                }
                            }
                        }    
                    }
                }
                
                // When every child was filtered out, a blank row and a "No Available Inputs" row
                // are shown instead; both are unselectable, and the image column is hidden.
                if (tree.Nodes.Count == 0)
                {
                    TreeNode empty = new TreeNode(string.Empty);
                    empty.Selectable = false;
                    TreeNode noInput = new TreeNode("No Available Inputs");
                    noInput.Selectable = false;
                    tree.Nodes.Add(empty);
                    tree.Nodes.Add(noInput);
                    tree.ImageSize = Size.Empty;
                }

                tree.EndUpdate();
                // Width is recalculated after EndUpdate so it is measured over the final set of
                // rows.
                tree.RecalcWidth();
            }
            
            return tree;             
        }        

        #endregion

        #region Internal Instance Methods

        /// <summary>
        /// When not assigned, the combo's default entry becomes the parent dimension, tagged with
        /// its unique name, and the current selection is cleared so that default is shown; when
        /// assigned, only the caption is repainted.
        /// </summary>
        internal void TriggerLevelAssignment(IDimension parentDimension)
        {
            UpdateCaption();
            
            if (!IsAssigned)
            {
                oCombo.DefaultSelection = new SIComboContainerItem(parentDimension.Caption, ISImages.GetImage(ISImageTypes.Dimension), parentDimension.UniqueName); 
                oCombo.ClearSelection();
            }
            else
            {
                oCaption.Invalidate();                
            }   
        }

        internal void TriggerLevelUnAssignment()
        {
            UpdateCaption();
        }               

        #endregion

        #region Protected Instance Methods

        /// <summary>
        /// Only slicer documents change the text: "From" assigned gives the caption base plus
        /// cMembersFrom, otherwise cNoInput. For any other document type the text is left as it is.
        /// </summary>
        protected void UpdateCaption()
        {
            IParameterizedDocument doc = ParentIParameterizedDocument;

            // Also when there's an error (the slicer based on dimension is erroneous), the From text should be changed.            
            if (doc is SlicerDocument)
            {
                bool fromFilter = doc.Parameters["From"].IsAssigned;

                if (fromFilter)
                {
                    oCaption.Text = oCaptionBase + " " + cMembersFrom;
                }
                else
                {
                    oCaption.Text = cNoInput;
                }
            }
        }

        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            
            oCombo.Enabled = this.Enabled;
        }
        
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            // The combo is created in InitEditorElement; a size change that arrives before that
            // has nothing to position.
            if (oCombo == null)
            {
                return;
            }

            // Keeps the combo 4 pixels from the right edge after a resize (2 from the left in right-to-left mode).
            int w = EdgeAlignedX(oCombo.Width);
            oCombo.X = w;
        }

        /// <summary>
        /// Creates and wires the combo. The editor height is the combo height plus 8, so a 20-pixel
        /// combo gives a 28-pixel editor with the combo at Y = ceil((28 - 20) / 2) = 4. The combo
        /// sits 2 pixels from the left in right-to-left mode, otherwise 4 pixels from the right,
        /// and is anchored on both sides so it stretches with the editor.
        /// </summary>
        protected override void InitEditorElement(ParameterizedElementBase parent)
        {
            oCombo = new SIComboContainer(oCanvas);
            oCombo.BorderPen = oCombo.MouseOverPen = CPens.XPPanelBorder;
            oCombo.VerticalPadding = 1;
            oCombo.ClearDropDownElementWhenComboClosed = true;
            oCombo.MouseOverBackColor = cElementHoverColor;

            ComboContainerMultiLineView comboView = new ComboContainerMultiLineView(oCanvas);
            comboView.LineCreator = new TextAndImageLineCreator(comboView);

            oCombo.BackColor = cElementsBackColor;

            oCombo.View = comboView;
            
            Height = oCombo.Height + 8;
                                    
			oCombo.Width = cComboWidth;

            if(IsRightToLeft())
			{
				oCombo.X = 2; 
			}
			else
			{
				oCombo.X = Width - oCombo.Width - 4;
			}
			
			oCombo.Y = (int)Math.Ceiling((Height - oCombo.Height) / 2.0f); // Center vertical
			oCombo.Anchor = AnchorType.Left | AnchorType.Right;
			
			oCombo.BeforeSelect += new SIComboBeforeSelectHandler(oCombo_BeforeSelect);
			oCombo.BeforeDropDown += new SIComboBeforeDropDownHandler(oCombo_BeforeDropDown);
			oCombo.SelectionChanged += new SIComboSelectionChangedHandler(oCombo_SelectionChanged);
			oCombo.SizeChanged += new SizeChangedHandler(oCombo_SizeChanged);			
			
			Add(oCombo);
		}

        public override void UpdateMinWidth()
        {
            if (oFreezed)
            {
                return;
            }

            // Minimum width is the caption's right edge, a 16-pixel gap, the wider of the combo's
            // minimum and cComboWidth, and a 4-pixel margin. For example, caption X 4, caption
            // width 100 and combo minimum 60 give 4 + 100 + 16 + 80 + 4 = 204.
            int w = oCaption.X + oCaptionWidth + 16 + Math.Max(oCombo.MinWidth, cComboWidth) + 4;

            // The parent element is notified only on a real change, which avoids repeated layout
            // passes.
            if (w != oMinWidth)
            {
                oMinWidth = w;
                ParentElement.UpdateMinimalWidth(oMinWidth, this);
            }
        }

		#endregion

		#region Events
		
		void oCombo_BeforeSelect(object sender, SIComboBeforeSelectArgs e)
		{
			// Entries without a Tag carry no document ID for SelectionChanged to resolve, so
			// selecting them is cancelled.
			if (e.Tag == null)
			{
				e.Cancel = true;
			}
		}
		
		void oCombo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
		{
			ParameterDocument document = ParentDocument;
			
			// An empty selection means the user cleared the combo; the parameter is unassigned
			// through an undoable command.
			if(e.Items.Length == 0)
			{
				UnAssignParameterCommand cmd = document.CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
				cmd.SupportUndo = true;
				cmd.Execute();
			}
			else
			{
				// The tag is the slicer document's DID, set in CreateSlicersTree.
				SlicerDocument slicerDocument = oEnv.RDT.GetDocument((string)e.Items[0].Tag) as SlicerDocument;
				ISlicer slicer = slicerDocument.Slicer;
				
				if(slicer != null)
				{
					// Picking the slicer that is already assigned is a no-op, so its edge is not
					// removed and re-added.
					if(document.Parameter.IsAssigned &&
					   slicer.UniqueID.Equals(document.Parameter.Value.AsIAssignable.UniqueID))
					{
						return;
					}
				
					//Remove all incoming connections in edges manager
					oCanvas.Edges.RemoveIncommingEdges(ParentElement.ConnectionsManager, true);

					//Connect the slicer with its paremeter
					ConnectableElementBase slicerConnectableElement = (ConnectableElementBase)oCanvas.Elements[slicerDocument.DID];

					// The new edge runs from any hot spot of the chosen slicer's view to any hot
					// spot of this editor's parent element.
					Edge edge = new Edge(oCanvas, new EndPoint(EndPointTypes.Source, slicerDocument.View.ConnectionsManager.GetAnyHotSpot()), new EndPoint(EndPointTypes.Dest, ParentElement.ConnectionsManager.GetAnyHotSpot()));
					oCanvas.Edges.Add(edge, true);
				}
			}
		}
	
		void oCombo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e)
		{
			// The tree is rebuilt on each drop-down so it reflects the question's current slicers
			// and their validity.
			oCombo.DroppedDownElement = CreateSlicersTree();
		}

        void oCombo_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height-only changes leave both the horizontal position and the minimum width
            // unchanged.
            if (e.NewSize.Width == e.PreviousSize.Width)
            {
                return;
            }

            int w = EdgeAlignedX(oCombo.Width);
            oCombo.X = w;

            UpdateMinWidth();
        }

		#endregion
		
        #region Public Instance Properties

        /// <summary>
        /// Each of these lookups queries the RDT or casts afresh; an `as` cast gives null when the
        /// document or element is of another type.
        /// </summary>
        internal ConnectableElementBase ParentElement
        {
            get
            {
                return oParent as ConnectableElementBase;
            }
        }
        
        internal SlicerDocument ParentSlicerDocument
        {
            get
            {
                return oEnv.RDT.GetDocument(oParent.EID) as SlicerDocument;
            }
        }


        internal IParameterizedDocument ParentIParameterizedDocument
        {
            get
            {
                return oEnv.RDT.GetDocument(oParent.EID) as IParameterizedDocument;
            }
        }

        public override ItemsCollection ContextMenu
        {
            get
            {
                // A new, empty collection on each call, so the editor adds no context menu items.
                ItemsCollection editorContextMenu = new ItemsCollection();
                
                return editorContextMenu;
            }
        }
        
        #endregion Public Instance Properties

        #region Overridden Public Instance Properties

        public override EditorTypes EditorType
		{
			get
			{
				return EditorTypes.From; // FROM editor
			}
		}

		public override bool IsAssigned
		{
			get
			{
				return oIsAssigned;
			}
		}

		#endregion Overridden Public Instance Properties

		#region Overridden Public Instance Methods

		public override void UnAssign()
		{
			// The clearing steps run before the oAssigning check, so Assign gets a cleared,
			// editable combo without triggering the refresh below.
			ConnectableElementBase canvasElement = ParentElement;
			IContext parentDoc = (IContext)((IDocument)(oEnv.RDT.GetDocument(oParent.EID) as IContext)).Parent;
			
			// Allow editing of TextBox when in UnAssigned mode
			oCombo.ReadOnly = false;
			
			if (oCombo.SelectedItems.Count > 0)
			{
				oCombo.ClearSelection();
			}
			
			if(oAssigning)
			{
				return;
			}

			// if pulling the "From Slicers" (=GraphicElementDistributionSlicer)
			if ((canvasElement is SlicerElementBase))
			{
				IDimension pulledDimension = ParentSlicerDocument.Slicer.Dimensionality;

				// if pulled slicer has dimension
				if (pulledDimension != null)
				{
					SlicerDocument childSlicerDocument = ParentSlicerDocument;
					ParentElement.UpdateEditors(childSlicerDocument);
				}
			}
			
			// Update caption
			UpdateCaption();
			
			// Update Color
			if(canvasElement is SlicerElementBase)
			{
				(canvasElement as SlicerElementBase).RefershDimensionColor(DimensionColorMapperDocument.GetInstance());
			}

            // Once the view is refreshed, the editor is marked unassigned and its minimum width is
            // recomputed for the shorter caption.
            oCanvas.Invalidate();

            oIsAssigned = false;

            UpdateMinWidth();
        }

		public override void Assign(object[] values, ICommand cmd)
		{
			// While frozen (during construction), assignment is skipped without error.
			if (oFreezed)
			{
				return;
			}
		
			// The values array must be non-null and hold at most one entry, and this editor's EID
			// must be in the RDT; otherwise an exception is thrown.
			if (values == null)
			{
				throw new NullReferenceException();
			}
			
			if (values.Length > 1)
			{
				throw new ArgumentException();
			}
			
			if(!(oEnv.RDT.ContainsDocument(this.EID)))
			{
                throw new ArgumentException(string.Format("{0} not found in RDT!", this.EID));
			}

			ParameterDocument baseDocument = ParentDocument;
			// The question document is two levels above the parameter document.
			QuestionDocument questionDocument = baseDocument.Parent.Parent as QuestionDocument;
			
			// A parameter bound to a variable shows the variable's caption with the parameter
			// suffix and becomes read-only; this branch leaves oIsAssigned unchanged.
			if(baseDocument.Parameter.Value.IsVariableAssigned)
			{
				SlicerVariable variable = baseDocument.Parameter.Value.GetActualValues[0] as SlicerVariable;
				
				oCombo.ResetSelection(new SIComboContainerItem(variable.Caption + " " + cParameterCaption, InformationSharingImages.GetImage(InformationSharingImageTypes.ParameterSmall)));
				oCombo.ReadOnly = true;
				
				UpdateCaption();

                if (oParent is SlicerElementBase)
				{
					(oParent as SlicerElementBase).RefershDimensionColor(DimensionColorMapperDocument.GetInstance());
			    }
			}
			else
			{
				// UnAssign is called with oAssigning set, so it only resets the combo; the flag is
				// cleared again before oIsAssigned is set.
				oAssigning = true;
				UnAssign();
				
				SlicerDocument document = questionDocument.GetSlicer(baseDocument.Parameter.Value.AsIAssignable.UniqueID);
				ISlicer slicer = baseDocument.Parameter.Value.AsIAssignable as ISlicer;

                // The document title is used when the slicer has no caption of its own.
                string slicerCaption = slicer.Caption;
                if (slicerCaption == null)
                    slicerCaption = document.Title;

                oCombo.ResetSelection(new SIComboContainerItem(slicerCaption, SlicerDocument.ImageSmall));
				oCombo.ReadOnly = false;
			
				UpdateCaption();
				
				oAssigning = false;
				oIsAssigned = true;
				
				if(oParent is SlicerElementBase)
				{
					SlicerDocument doc = ParentSlicerDocument;
					(oParent as SlicerElementBase).RefershDimensionColor(DimensionColorMapperDocument.GetInstance());
				}

                // The parent is put into the question's context only when the canvas is active,
                // still holds the parent element, and the question's context documents do not
                // already contain the parent's EID.
                if (oCanvas != null && 
                    !oCanvas.IsSuspended &&
                    oCanvas.Elements.Contains(this.Parent) && 
                    !(questionDocument.ContextDocuments.ContainsKey(this.Parent.EID)))
                {
                    SetChildrenInContextCommand setInContextCmd = questionDocument.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
                    setInContextCmd.SetDocumentIDInContext(this.Parent.EID);
                    setInContextCmd.Execute();
                }
            }
		}

    	#endregion Overridden Public Instance Methods
    }
}
