#region

using System;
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
    /// Replaces an existing set in the matrix with a new set
    /// </summary>
    [CommandSettings("ReplaceSet", true, true)]
    public class ReplaceSetCommand : ManipulateDataCommand
    {
        #region === Fields ===

        /// <summary>
        /// The new set's dimension
        /// </summary>
        IDimension newSetDimension = null;

        /// <summary>
        /// The dimension of the set to replace
        /// </summary>
        IDimension existingSetDimension = null;

        /// <summary>
        /// The set that will be added to the document
        /// </summary>
        Set newSet = null;

        /// <summary>
        /// The set that is currently on the document, and will now be removed.
        /// </summary>
        Set existingSet = null;

        #region === Undo / Redo ===

        Set existingSetForUndo = null;
        Set newSetForRedo = null;

        #endregion

        #endregion

        public ReplaceSetCommand(IContext document) : base(document)
        {
            // Undo is not driven by the base class; Undo and Redo below swap the two sets directly
            // through ReplaceAndBatchUpdate.
            this.SupportUndo = false; 
        }

        public ReplaceSetCommand(IContext document, object[] args) : base(document, args)
        {
            this.SupportUndo = false; 
        }

		#region === Public Methods ===

		/// <summary>
		/// This records the two sets for later replay or undo without touching the report.
		/// </summary>
		public void SilentExecute(Set existingSet, Set newSet)
	    {
			// Clone is used here while Execute uses DeepClone.
			this.existingSet = existingSet.Clone();
			this.newSet = newSet.Clone();
	    }

		/// <summary>
		/// Executes this command, with the existing set and the set that replaces it.
		/// </summary>
		public void Execute(Set existingSet, Set newSet)
        {
			this.existingSet = existingSet.DeepClone(true) as Set;
			// The new set is deep-cloned twice, giving a copy that does not share state with the
			// caller's set.
			this.newSet = newSet.DeepClone(true).DeepClone() as Set;
            base.Execute();
        }

        /// <summary>
        /// Where our code goes!
        /// </summary>
        public override void ExecutionBody()
        {
	        // The data source is looked up from the existing slicer.
	        Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer existingSlicer = existingSet.Slicer;
			DataSourceDocument dataSourceDocument = InformationSourceManagerDocument.GetManager().GetDataSource(existingSlicer.DataSource);

			// Set our dimensions
			this.newSetDimension = this.newSet.Dimensionality;
			// The dimensions are captured here because serialization writes their unique names and
			// fails if Execute has not run first.
			this.existingSetDimension = this.existingSet.Dimensionality;
			this.existingSetForUndo = this.existingSet;
			this.newSetForRedo = this.newSet;

			// Replace the existing set with the new one
			 this.ReplaceAndBatchUpdate(existingSet, newSet);
	    }


		public override void Undo()
		{
			base.Undo();
			// Undo swaps the roles, putting the original set back in place of the new one.
			this.ReplaceAndBatchUpdate(this.newSet, this.existingSet);
		}

		public override void Redo()
		{
			base.Redo();
			// Redo repeats the original direction of the replacement.
			this.ReplaceAndBatchUpdate(this.existingSet, this.newSet);
		}

        ///<summary>
        /// Serializes the custom data surrounding this command
        ///</summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            IntelliAppServices.IWidget wgt = this.Document as IWidget;
            DataSourceDocument docSource = InformationSourceManagerDocument.GetManager().GetDataSource(wgt.DataSourceDID);
            SerializationContext cntxt = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();

            // Undo/Redo batching
            writer.WriteStartElement("existingSetForUndo");
            Prism.Libraries.QuestionComposition.Serialization.SetWriter setWriter = new Prism.Libraries.QuestionComposition.Serialization.SetWriter();
            setWriter.Write(existingSetForUndo, writer, cntxt, SerializationType.Full);
            writer.WriteEndElement();

            writer.WriteStartElement("newSetForRedo");
            setWriter = new Prism.Libraries.QuestionComposition.Serialization.SetWriter();
            setWriter.Write(newSetForRedo, writer, cntxt, SerializationType.Full);
            writer.WriteEndElement();

            writer.WriteStartElement("Attributes");
            // Dimension keys are stored by unique name and looked up on load in the matrix's
            // dimension ranges, so that matrix must hold both keys.
            writer.WriteAttributeString("existingSetDimensionKey", this.existingSetDimension.UniqueName);
            writer.WriteAttributeString("newSetDimensionKey", this.newSetDimension.UniqueName);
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
            SerializationContext cntxt = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();

            // Read "existingSetForUndo"
            while ((!reader.Name.Equals("existingSetForUndo")) || (reader.NodeType != XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("existingSetForUndo") && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    // Use of constructor with two args is a bit of a hack to prevent registration of a duplicate csManager
                    Prism.Libraries.QuestionComposition.Serialization.SetReader setReader = new Prism.Libraries.QuestionComposition.Serialization.SetReader(datasource.Parent.UalSession, datasource.DataSource.Name);
                    // This reader is given the serialization context, unlike the one in the insert
                    // command.
                    this.existingSetForUndo = (Set)setReader.Read(reader, cntxt);
                    this.existingSet = this.existingSetForUndo;
                }
                else
                {
                    reader.Read();
                }
            }

            // Read "newSetForRedo"
            while ((!reader.Name.Equals("newSetForRedo")) || (reader.NodeType != XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("newSetForRedo") && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    // Use of constructor with two args is a bit of a hack to prevent registration of a duplicate csManager
                    Prism.Libraries.QuestionComposition.Serialization.SetReader setReader = new Prism.Libraries.QuestionComposition.Serialization.SetReader(datasource.Parent.UalSession, datasource.DataSource.Name);
                    this.newSetForRedo = (Set)setReader.Read(reader, cntxt);
                    this.newSet = this.newSetForRedo;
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
                    string existingSetDimensionKey = reader.GetAttribute("existingSetDimensionKey");
                    string newSetDimensionKey = reader.GetAttribute("newSetDimensionKey");

                    // Get our dimension corresponding to this key
                    IDimension existingSetDimension = (gridDocument.Report.Matrix.DimensionRanges[existingSetDimensionKey] as DimensionRange).Dimensionality;
                    IDimension newSetDimension = (gridDocument.Report.Matrix.DimensionRanges[newSetDimensionKey] as DimensionRange).Dimensionality;
                    
                    this.existingSetDimension = existingSetDimension;
                    this.newSetDimension = newSetDimension;
                    if (reader.IsEmptyElement)
                        break;
                }
                reader.Read();
            }
        }    

        /// <summary>
        /// New set for this command
        /// </summary>
        public Set NewSet
        {
            get
            {
                return this.newSet;
            }
	        set
	        {
		        newSet = value;
	        }
        }

		/// <summary>
		/// The existing set being replaced
		/// </summary>
		public Set ExistingSet
		{
			get
			{
				return this.existingSet;
			}
			set
			{
				this.existingSet = value;
			}
		}

        /// <summary>
        /// Clone us
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The clone carries only the document; the sets and dimensions are not copied.
            ReplaceSetCommand cmd = new ReplaceSetCommand(this._document);
            return cmd;
        }

        #endregion
    }
}
