#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Common;

#endregion

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Removes members from the matrix
    /// fields, members, or horizontal measures
    /// </summary>
    [CommandSettings("RemoveMember", true, true)]
    public class RemoveMemberCommand : ManipulateDataCommand
    {
        public const string Key = "RemoveMember";

		bool axisRemoved;

        public RemoveMemberCommand(IContext document) : base(document)
        {
            // Undo is on; the original panels are recorded on each run so that the change can be
            // reversed.
            SupportUndo = true; 
        }

        public RemoveMemberCommand(IContext document, object[] args) : base(document, args)
        {
            SupportUndo = true; 
        }    

        public override void ExecutionBody()
        {
            GridDocument document = _document as GridDocument;
            WidgetPanel myPanel = null;
			// Both arrays copy the panel references, so removing a set from a panel changes the
			// same panel object seen through document.Panels and originalPanels.
			WidgetPanel[] myPanels = new WidgetPanel[document.Panels.Length];
			originalPanels = new WidgetPanel[myPanels.Length];
		    axisRemoved = false;

			document.Panels.CopyTo(myPanels, 0);			
			document.Panels.CopyTo(originalPanels, 0);
			System.Collections.ArrayList[] savedSets = new System.Collections.ArrayList[myPanels.Length];
			for (int k = 0; k < myPanels.Length; k++)
			{
				savedSets[k] = myPanels[k].Sets.Clone() as System.Collections.ArrayList;
			}

            // Field Ranges
            if (document.MembersDocument.FieldRanges.Count > 0)
            {   
                // Keys and values are both the dimension's unique ID, so the dictionary acts as a
                // set; two field ranges on the same dimension share one entry.
                Dictionary<string, string> fieldDimensions = new Dictionary<string, string>();
    
                // Create a list of dimensions to remove, one for each panel.  Here, we are removing all members corresponding to chosen field ranges.

                for (int i = 0; i < document.MembersDocument.FieldRanges.Count; i++)
                {
                    // The fieldRange key and the dimension key corresponding to this fieldRange, for adding to our dimensions to remove.
                    FieldRange field = document.MembersDocument.FieldRanges[i] as FieldRange;

                    IDimension dimension = document.Report.Matrix.FindDimensionFromFieldRange(field);
                    fieldDimensions[dimension.UniqueID] = dimension.UniqueID;
                }
           
                // Remove the members
                // This extra loop is to deal with the crappy memory model at the moment, where dimensions from one panel can make their 
                // way into other panels.

                WidgetPanel horzMeasure = null;
                // Every non-body panel is scanned because a dimension can show up in more than one
                // panel.
                for (int j = 0; j < myPanels.Length; j++)
                {
                    myPanel = myPanels[j];
                    // We can never remove from the body panel!
                    if (myPanel.Type == PanelType.Body)
                    {
                        continue;
                    }

                    // Backwards loop here using i
                    for (int i = myPanel.Sets.Count - 1; i >= 0; i--)
                    {
                        // The loop runs backwards so that RemoveAt does not shift the indexes that
                        // are still to be checked.
                        if (fieldDimensions.ContainsKey((myPanel.Sets[i] as Set).Dimensionality.UniqueID))
                        {
                            myPanel.Sets.RemoveAt(i);
							// Only the last panel that lost a set is kept, and only that panel is
							// checked for being empty.
							horzMeasure = myPanel;
                        }
                    }
                }

			    // When no panel held a matching set, horzMeasure is null here.
			    if (horzMeasure != null && horzMeasure.Sets.Count == 0)
			    {
				    axisRemoved = true;
			    }
            }

            // One Field, Members underneath
            else if (document.MembersDocument.FieldRanges.Count == 0 && document.MembersDocument.MemberRanges.Count > 0)
            {
				// Only the first selected member range picks the dimension; all selected members
				// are then looked up by unique name within that dimension's slicer.
				MemberRange r = document.MembersDocument.MemberRanges[0] as MemberRange;
	            IDimension dimension = r.Member.ParentDimension;

	            Set matchingSet = document.Report.FindSetByDimensionality(dimension);
				ISlicer slicer = matchingSet.Slicer;
				
				if (!(slicer is MemberSlicer))
				{
					MessageBox.Show("Members can only be removed from member slicers.", "Pivot Widget");
					return;
				}
				
				MemberSlicer memberSlicer = slicer as MemberSlicer;
				
				// Create a new memberSlicer that will replace the existing slicer.
				MemberSlicer newSlicer = new MemberSlicer(dimension, memberSlicer.GetLevels());
				newSlicer.Caption = memberSlicer.Caption;
				
				// Copy the non-removed members to the new memberslicer
				MemberReadOnlyCollection members = memberSlicer.Members;
				
				for (int i = 0; i < members.Count; i++)
				{
					bool isMemberRemoved = document.MembersDocument.MemberRanges.ContainsKey(members[i].UniqueName);
					// Aggregating calculations that appear in the member list and in either
					// calculation list are dropped from the members, since the calculation lists
					// are copied over separately below.
					bool isCalculationPartOfAggregation = ((members[i]) is CalculatedMember) && 
					(
						(members[i]) as CalculatedMember).IsAggregation &&
						(
						slicer.CalculationsBelow.Contains((members[i]) as CalculatedMember) ||
						slicer.CalculationsAbove.Contains((members[i]) as CalculatedMember)
						);

					if (!isMemberRemoved && !isCalculationPartOfAggregation)
					{
						newSlicer.AddUAL(members[i]);
					}
				}
				
				// Copy over all calculations and levels as well;
				for (int i = 0; i < memberSlicer.CalculationsAbove.Count; i++)
				{
					newSlicer.CalculationsAbove.Add(memberSlicer.CalculationsAbove[i]);
				}
				
				for (int i = 0; i < memberSlicer.CalculationsBelow.Count; i++)
				{
					newSlicer.CalculationsBelow.Add(memberSlicer.CalculationsBelow[i]);
				}
				
				// Replace the set located in one of our panels!
				bool replaced = false;
				Set oldSet = null;
				Set newSet = null;
				for (int i = 0; i < myPanels.Length; i++)
				{
					myPanel = myPanels[i];
					if (myPanel.Type == PanelType.Body)
					{
						// Go ahead and continue as we cannot remove from the body!
						continue;
					}

					// Start backwards
					for (int j = myPanel.Sets.Count - 1; j >= 0; j--)
					{
						// Sets are matched by reference equality on the dimension, and only the
						// first match across all panels is replaced.
						if ((myPanel.Sets[j] as Set).Dimensionality == dimension)
						{
							// Replace the set with a new one containing this new slicer!
							replaced = true;
							// Record these attributes for reversal
							oldSet = myPanel.Sets[j] as Set;
							myPanel.Sets.RemoveAt(j);
							newSet = new Set(newSlicer);
							newSet.IsCustomGroup = oldSet.IsCustomGroup;
							// The new set takes the old set's index in the panel's set list.
							myPanel.Sets.Insert(j, newSet);
							break;
						}
					}

					if (replaced)
					{
						break;
					}
				}

				// Check if this slicer is devoid of members, in which case we want to obliterate this axis altogether
				if (newSlicer.Members.Count == 0)
				{
					axisRemoved = true; 
				}
			}
            
            // The changed panels are recorded before the empty-axis check, so Redo has them even
            // when the removal is refused.
            modifiedPanels = new WidgetPanel[myPanels.Length];
			myPanels.CopyTo(modifiedPanels, 0);

			// The panel edits made above are rolled back on refusal and the batch update is
			// skipped.
			if (axisRemoved)
			{
				for (int k = 0; k < myPanels.Length; k++)
				{
					myPanels[k].Sets.Clear();
					myPanels[k].Sets.AddRange(savedSets[k]);
				}
				MessageBox.Show("The current removal was cancelled. A Pivot Widget must have both rows and columns populated with members.", "Pivot Widget");
				return;
			}

			// Undoable/Redoable Command Execution
            BatchUpdateWidgetDataCommand cmBatch = document.CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
			// The batch command holds the undo entry for the panel change.
			cmBatch.SupportUndo = true;
            cmBatch.Execute(myPanels, document.DataSourceDID);

			this.TriggerExecutionFinished();
        }

        public override void Redo()
        {
			// Redo reapplies the recorded panels with undo off, so replaying does not push a new
			// undo entry.
			new BatchUpdateWidgetDataCommand(this.Document) { SupportUndo = false }.Execute(modifiedPanels, (_document as GridDocument).DataSourceDID);
        }

        public override object Clone()
        {
            RemoveMemberCommand cmd = new RemoveMemberCommand(this._document);

            return cmd;
        }
    }
}
