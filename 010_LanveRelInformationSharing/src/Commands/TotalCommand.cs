/*
 * Adds or removes one aggregation row on the set of a chosen dimension and pushes the change to
 * the grid's widget panels; the aggregation type and title come from the subclass constructors.
 * ExecutionBody takes the dimension from the Dimension property or, on a first run, from the
 * user's current selection. It decides from State and the undo/redo state whether to add or
 * remove, edits a deep clone of that dimension's set, swaps the clone into the first panel that
 * holds the set, and hands the panels to a BatchUpdateWidgetData command. originalPanels and
 * modifiedPanels keep the panel array before and after the change.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Wrapper for single aggregation operations.
	/// </summary>
	[CommandSettings("Total", true, true)]
	public class TotalCommand : StateCommand
	{
        #region Members

		protected Set iSet;
	  
		/// <summary>
		/// Set by each subclass constructor together with title. The pair decides which aggregation
		/// Aggregate creates and which existing calculation is matched for removal.
		/// </summary>
		protected AggregationTypes aggType;      

		protected CalculatedMember calcMember;

		/// <summary>
		/// Reset to false at the start of every run.
		/// </summary>
		protected bool newTotalCreated = false;

        /// <summary>
        /// Records the dimension found from the selection on a first run.
        /// </summary>
        protected IDimension undoDimension;

        /// <summary>
        /// Set through the Dimension property. When it is non-null, it replaces the selection-based
        /// lookup in ExecutionBody.
        /// </summary>
        protected IDimension dimensionality;

        protected WidgetPanel [] originalPanels;
        protected WidgetPanel [] modifiedPanels;

        //String of the average type
        protected string title = "";
        #endregion
        #region Constructors

        public TotalCommand(IContext document) : base(document) {
		  SupportUI = true;
		  SupportUndo = false;
		  CustomExecutionFinished = true;
        }

        public TotalCommand(IContext document, object[] args)
			: base(document, args) {
		  SupportUI = true;
		  SupportUndo = false;
		  CustomExecutionFinished = true;
        }
        #endregion
        #region Accessors
        public AggregationTypes AggregationType {
            get {
                return aggType;
            }
        }

        public Set Set {
            get {
                return iSet;
            }
        }

        public CalculatedMember Aggregation {
            get {
                return calcMember;
            }
        }

        public bool NewTotalCreated{
            get {
                return newTotalCreated;
            }
        }

        #endregion

        #region Executors

        public override void ExecutionBody() {
            GridDocument gridDoc = _document as GridDocument;

            IDimension activeDim = null;
            ISlicer activeSlicer = null;
            bool isChecked = false;
            
            newTotalCreated = false;
            
            WidgetPanel[] panels = new WidgetPanel[gridDoc.Panels.Length];
            gridDoc.Panels.CopyTo(panels,0);
			
			// Store the Panels for Undo
			originalPanels = new WidgetPanel[panels.Length];
			panels.CopyTo(originalPanels,0);
			
            if ( dimensionality != null ) {
                activeDim = dimensionality;
                
                // On undo the meaning of State is inverted. With State true, a normal run adds the
                // total, while undo gives isChecked false and so removes it.
                if (this.UndoRedoState == UndoRedoState.Undo)
                {
                    isChecked = !State;//without !, added instead of removed on Undo
                }else if (this.UndoRedoState == UndoRedoState.Redo)
                {
                    isChecked = State;
                }else {
                    isChecked = State;
                }
            }
            else {

                //if not set by the menu, then determine the first dimension of 
                //what the user clicked
                if( this.UndoRedoState == UndoRedoState.Undefined ) {
                    if ( gridDoc.MembersDocument.FieldRanges.Count > 0 ) {
                        activeDim = gridDoc.Report.Matrix.FindDimensionFromFieldRange(
                            gridDoc.MembersDocument.FieldRanges[0] as GridServices.FieldRange);
                    }
                    else if( gridDoc.MembersDocument.MemberRanges[0] is MemberRange ) {
                        activeDim = ( gridDoc.MembersDocument.MemberRanges[0] as
                            MemberRange ).Member.ParentDimension;
                    }

                    undoDimension = activeDim;
                    
                    isChecked = State;
                }
            }
            
            //the panels are used to update the Widget Content refs right below 

            gridDoc.Panels.CopyTo(panels,0);
            
            GridServices.Report report = gridDoc.Report;
            
            // Works on a deep copy, so the document's own set stays unchanged until the panels are
            // swapped and the batch update runs.
            iSet = report.FindSetByDimensionality(activeDim).DeepClone()
                as Set;

            //Performing the aggregation and getting a new "CalculatedMember" back
            calcMember = iSet.Slicer.Aggregate(aggType, title);

            // Adding appends the new row to CalculationsBelow only.
            if ( isChecked ) {
                iSet.CalculationsBelow.Add( calcMember );
            } else {
                bool above=false;
                // The first CalculationsAbove entry of the same type is taken, then replaced by
                // the first matching CalculationsBelow entry if there is one, so a match below
                // wins.
                for ( int i=0; i<iSet.CalculationsAbove.Count; i++ ) {
                    if ( iSet.CalculationsAbove[i].AggregationType.Equals ( this.aggType ) ) 
                    {
                        calcMember = iSet.CalculationsAbove[i];
                        above=false;
                        break;
                    }
                }
                for ( int i = 0; i < iSet.CalculationsBelow.Count; i++ ) {
                    if ( iSet.CalculationsBelow[i].AggregationType.Equals( this.aggType ) ) {
                        calcMember = iSet.CalculationsBelow[i];
                        break;
                    }
                }
                // Remove from either the Above or Below
                if( above ){
                    iSet.CalculationsBelow.Remove(calcMember);
                }
                else{
                    iSet.CalculationsAbove.Remove(calcMember);
                }
                //removes the calcmember from the slicer, which previously added it on the aggregate above	
                if ( activeSlicer is MemberSlicer && activeSlicer.Parameters[0].Value.AsReadOnlyDictionary.Contains(
                        calcMember.UniqueName
                        ) )
                    activeSlicer.Parameters[0].Value.Remove( calcMember );
                
                // Removal from the slicer is guarded by a lookup on UniqueName, so a calculation
                // the slicer does not list is left alone.
                if ( iSet.Slicer is MemberSlicer && iSet.Slicer.Parameters[0].Value.AsReadOnlyDictionary.Contains(
                        calcMember.UniqueName
                        ) )
                    iSet.Slicer.Parameters[0].Value.Remove( calcMember );

                iSet.CalculationsBelow.Remove( calcMember );
            }

            bool found = false;

            WidgetPanel panel;
            // Only the first non-image panel that holds a set of the active dimension is changed.
            // Within that panel the sets are scanned from last to first, and the last matching set
            // is replaced at the same position.
            for ( int p = 0; p < panels.Length; p++)
            {
                panel = panels[p];
                
                if ( panel.Type != PanelType.Image ) {
                    for ( int k = panel.Sets.Count - 1; k >= 0; k-- ) {
                        if ( (panel.Sets[k] as Set).Dimensionality == activeDim ) {
                            found = true;
                            panel.Sets.RemoveAt(k);
                            
                            panel.Sets.Insert(k, iSet);
                            
                            break;
                        }
                    }
                }

                if(found){
                    break;
                }
            }

			// Snapshot of the panel array after the swap, sized from originalPanels.
			modifiedPanels = new WidgetPanel[originalPanels.Length];
			panels.CopyTo(modifiedPanels,0);
            
            BatchUpdateWidgetDataCommand bCmd =
                gridDoc.CreateContextCommand("BatchUpdateWidgetData") as
                BatchUpdateWidgetDataCommand;

            // Undo is enabled on the batch command, unlike on this command, and TotalsModified is
            // set before it receives the edited panel array and the document's data source id.
            bCmd.SupportUI = true;
            bCmd.SupportUndo = true;
            bCmd.TotalsModified = true;
            bCmd.Execute( panels, gridDoc.DataSourceDID);
        }

        private void bCmd_OnExecutionFinished(ICommand source, CommandEventArgs e) {
        }

		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone()
		{
            return null;
		}

        #endregion

        #region Helpers

        public override void Dispose()
		{
            base.Dispose();
		}
		
		#endregion
		
		#region Accessors


        /// <summary>
        /// Set this before executing to aim the command at a given dimension; leave it null to use
        /// the grid selection.
        /// </summary>
        public IDimension Dimension {
            get {
                return dimensionality;
            }
            set {
                dimensionality = value;
            }
        }
		#endregion
	}
}
