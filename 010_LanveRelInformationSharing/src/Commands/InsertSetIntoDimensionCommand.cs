#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Common;

#endregion

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Inserts a member range into the matrix mid-way through an existing slicer range
    /// </summary>
    [CommandSettings("InsertSetIntoDimension", true, true)]
    public class InsertSetIntoDimensionCommand : ManipulateDataCommand
    {
        /// <summary>
        /// The new set to insert
        /// </summary>
        Set iSet = null;

        /// <summary>
        /// The existing member range to insert this member range above or below
        /// </summary>
        MemberRange existingMemberRange = null;

        /// <summary>
        /// Defines where this new member range will be inserted
        /// </summary>
        SlicerInsertMode insertMode;

        /// <summary>
        /// For use in undo() to reset to original values
        /// </summary>
        Set undoSet = null;

        /// <summary>
        /// Undo stays off for this command; the change is pushed through ReplaceAndBatchUpdate,
        /// which does the set replacement itself.
        /// </summary>
        public InsertSetIntoDimensionCommand(IContext document) : base(document)
        {
            this.SupportUndo = false; 
        }

        public InsertSetIntoDimensionCommand(IContext document, object[] args) : base(document, args)
        {
            this.SupportUndo = false; 
        }       
        
        /// <summary>
        /// Executes this command, with the one instance
        /// </summary>
        public void Execute(Set iSet, MemberRange existingMemberRange, SlicerInsertMode insertMode)
        {
            // The incoming set is deep-cloned so that later edits by the caller cannot change what
            // this command inserts or serializes.
            this.iSet = iSet.DeepClone(true) as Set;
            this.existingMemberRange = existingMemberRange;
            this.insertMode = insertMode;

            base.Execute();
        }
    
        /// <summary>
        /// Where our code goes!
        /// </summary>
        public override void ExecutionBody()
        {
            // Get our document and our Report
            GridDocument gridDocument = _document as GridDocument;
            // The grid document is assumed to be a GridDocument with a report; any other document
            // type makes this cast yield null and fails on first use.
            LanveRel.GridServices.Report report = gridDocument.Report;

            // Find the set corresponding to the current dimension
            Set set = gridDocument.Report.FindSetByDimensionality(existingMemberRange.Member.ParentDimension);

            // Get the new slicer and the existing slicer from our report
            MemberSlicer existingSlicer = set.Slicer as MemberSlicer;
            // The existing slicer is cloned and the clone is edited, so the set currently on the
            // report stays untouched until the replacement is made.
            MemberSlicer newSlicer = existingSlicer.DeepClone(true) as MemberSlicer;

            // Get the new members
            AssignableReadOnlyDictionary newSlicerMembers = NewSlicer.Parameters[0].Value.AsReadOnlyDictionary;

            // Find our existing location
            int sortOrder = -1;

            // Special case in which we are working with a calculated measure
            if (existingMemberRange.Member is CalculatedMember)
            {
                // either in calculations below or above
                sortOrder = existingSlicer.CalculationsBelow.IndexOf(existingMemberRange.Member as CalculatedMember);
                // A calculated member is searched for first in the below list and then in the
                // above list.
                if (sortOrder == -1)
                {
                    sortOrder = existingSlicer.CalculationsAbove.IndexOf(existingMemberRange.Member as CalculatedMember);
                }
                // A calculated member found in either list is treated as sitting after every plain
                // member, so the insert point becomes the end of the member list.
                if (sortOrder >= 0)
                {
                    // Example: with 5 plain members, a hit on any calculation gives sortOrder 5,
                    // so InsertBefore and InsertAfter both land at 5.
                    sortOrder = existingSlicer.Members.Count;
                }
            }
            else
            {
                sortOrder = existingSlicer.Members.IndexOf(existingMemberRange.Member);
            }

            // A member found in neither the member list nor the calculation lists ends the command
            // with no change to the report.
            if (sortOrder == -1)
            {
                return;
            }

            // Any insert mode other than before or after leaves the start at 0, so the new members
            // go to the front.
            int startingPosition = 0;

            // Insert before
            if (insertMode == SlicerInsertMode.Before)
            {
                startingPosition = sortOrder;
            }
            // Insert after
            else if (insertMode == SlicerInsertMode.After)
            {
                // Example: an anchor at index 2 gives a start of 3 for InsertAfter and 2 for
                // InsertBefore.
                startingPosition = Math.Min(sortOrder + 1, existingSlicer.Members.Count);
            }

            // Do the insert
            for (int i = 0; i < newSlicerMembers.Count; i++)
            {
                // A member whose unique name is already in the slicer is skipped and does not
                // advance the position, so duplicates are never inserted and the remaining members
                // stay contiguous.
                if (!newSlicer.Members.Contains(((newSlicerMembers[i] as IMember).UniqueName)))
                {
                    // The position advances only after each actual insert, which keeps the
                    // inserted members in their source order.
                    newSlicer.InsertUAL(startingPosition++, (newSlicerMembers[i] as IMember));
                }
            }

            // Create the new set
            Set newDataSourceSet = new Set(newSlicer);            
            // The custom-group flag is carried over because a set built from a slicer does not
            // take it from the old set.
            newDataSourceSet.IsCustomGroup = set.IsCustomGroup;

            // Undoable Command Execution
            this.ReplaceAndBatchUpdate(gridDocument.Report.FindSetByDimensionality(existingMemberRange.Member.ParentDimension), newDataSourceSet);
        }

        ///<summary>
        /// Serializes the custom data surrounding this command
        ///</summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            IntelliAppServices.IWidget wgt = this.Document as IWidget;
            DataSourceDocument docSource = InformationSourceManagerDocument.GetManager().GetDataSource(wgt.DataSourceDID);
            SerializationContext cntxt = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
       
            // Write our iSet object
            writer.WriteStartElement("iSet");
            Prism.Libraries.QuestionComposition.Serialization.SetWriter setWriter = new Prism.Libraries.QuestionComposition.Serialization.SetWriter();
            setWriter.Write(iSet, writer, cntxt, SerializationType.Full);
            writer.WriteEndElement();
            
            // Write our undo set
            writer.WriteStartElement("undoSet");
            setWriter = new Prism.Libraries.QuestionComposition.Serialization.SetWriter();
            setWriter.Write(undoSet, writer, cntxt, SerializationType.Full);
            writer.WriteEndElement();

            // Write our attributes
            writer.WriteStartElement("Attributes");
            // The dimension and member-range keys are written as strings and resolved back against
            // the matrix on load, so replay depends on the same keys existing there.
            writer.WriteAttributeString("existingMemberRangeDimension", existingMemberRange.Member.ParentDimension.ToString());
            writer.WriteAttributeString("existingMemberRangeKey", existingMemberRange.Key);
            writer.WriteAttributeString("insertMode", insertMode.ToString());
            writer.WriteEndElement();
        }

        ///<summary>
        /// Deserializes the custom data surrounding this command
        ///</summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            // Get our DataSource, Gridview, and dimensionRange
            DataSourceDocument datasource = InformationSourceManagerDocument.GetManager().GetDataSource((this.Document as IWidget).DataSourceDID);
            GridDocument gridDocument = _document as GridDocument;

            // Read ISet
            while ((!reader.Name.Equals("iSet")) || (reader.NodeType != XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("iSet") && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    // Use of constructor with two args is a bit of a hack to prevent registration of a duplicate csManager
                    Prism.Libraries.QuestionComposition.Serialization.SetReader setReader = new Prism.Libraries.QuestionComposition.Serialization.SetReader(datasource.Parent.UalSession, datasource.DataSource.Name);
                    iSet = (Set)setReader.Read(reader);
                }
                else
                {
                    reader.Read();
                }
            }

            // Read undoSet
            while ((!reader.Name.Equals("undoSet")) || (reader.NodeType != XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("undoSet") && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    // Use of constructor with two args is a bit of a hack to prevent registration of a duplicate csManager
                    Prism.Libraries.QuestionComposition.Serialization.SetReader setReader = new Prism.Libraries.QuestionComposition.Serialization.SetReader(datasource.Parent.UalSession, datasource.DataSource.Name);
                    undoSet = (Set)setReader.Read(reader);
                }
                else
                {
                    reader.Read();
                }
            }

			// Attributes
			while ((!reader.Name.Equals("Attributes")) || (reader.NodeType != XmlNodeType.EndElement))
			{
				if (reader.Name.Equals("Attributes") && reader.NodeType == XmlNodeType.Element && reader.HasAttributes)
				{
					// The dimension key resolves through the matrix's dimension ranges and then to
					// the slicer range for that dimension, where the member range is found by key.
					string keyOfDimensionToInsertInto = reader.GetAttribute("existingMemberRangeDimension");
					// Get our dimension corresponding to this key
					IDimension dimension = (gridDocument.Report.Matrix.DimensionRanges[keyOfDimensionToInsertInto] as DimensionRange).Dimensionality;

					// Get our matching member range in this slicer range
					string memberRangeKey = reader.GetAttribute("existingMemberRangeKey");
					SlicerRange slicerRange = gridDocument.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(dimension);
					existingMemberRange = slicerRange.Children[memberRangeKey] as MemberRange;

					// Get our insert mode and convert it to the appropriate slicer insert mode so all goes well
					insertMode = (SlicerInsertMode) Enum.Parse(typeof (SlicerInsertMode), reader.GetAttribute("insertMode"));
					if (reader.IsEmptyElement)
						break;
				}
				reader.Read();
			}
		}   
              
        /// <summary>
        /// New slicer for this command
        /// </summary>
        public ISlicer NewSlicer
        {
            get
            {
                return this.iSet.Slicer;
            }
        }

        /// <summary>
        /// The member that was right clicked
        /// </summary>
        public MemberRange ExistingMemberRange
        {
            get
            {
                return this.existingMemberRange;
            }
	        set
	        {
		        existingMemberRange = value;
	        }
        }

		/// <summary>
		/// Defines where this new member range will be inserted
		/// </summary>
		public SlicerInsertMode InsertMode
        {
            get
            {
                return this.insertMode;
            }
	        set
	        {
		        insertMode = value;
	        }
        }

        /// <summary>
        /// Clone us
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The clone carries only the document; the set, anchor and insert mode are not copied.
            InsertSetIntoDimensionCommand cmd = new InsertSetIntoDimensionCommand(this._document);
            return cmd;
        }
    }
}
