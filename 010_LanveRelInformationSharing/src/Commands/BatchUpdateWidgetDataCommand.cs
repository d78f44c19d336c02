/*
 * Replaces a widget's panels in one step, along with its data source DID when that differs, and
 * can write both the new and the previous state to XML and read them back. The Execute overloads
 * store the new panels and DID and then run the base execution. During that run, ExecutionBody
 * captures the widget's current panels and DID before overwriting them. Undo and Redo do not touch
 * the document directly; each creates a fresh command of this key and executes it with the
 * captured old or new state. SerializeCustomData and DeserializeCustomData share one element
 * layout, so their element order must change together.
 */
using System.Collections.Generic;
using System.Xml;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Views.WidgetDataEditor;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(key, true, true)]
    public class BatchUpdateWidgetDataCommand : DocCommand
    {
        public const string key = "BatchUpdateWidgetData";
        /// <summary>
        /// The new pair is what ExecutionBody applies; the old pair is what the widget held before,
        /// and what Undo restores.
        /// </summary>
        private WidgetPanel[] oNewWidgetEditorPanels;
        private WidgetPanel[] oOldWidgetEditorPanels;
        private bool _dataChanged;
        private string oOldExcutedOnDataSourceDid = string.Empty;
        private string oNewExcutedOnDataSourceDid = string.Empty;
        public BatchUpdateWidgetDataCommand(IContext document) : base(document)
		{
            this.SupportUndo = false;
            // Every new command reports DataChanged as true until a caller clears it.
            DataChanged = true;

		}
        
        public BatchUpdateWidgetDataCommand(IContext document, object[] args) : base(document, args)
		{
            this.SupportUndo = false;
            DataChanged = true;
		}
        public string NewDatasourceDID
        {
            get { return this.oNewExcutedOnDataSourceDid; }
            set { this.oNewExcutedOnDataSourceDid = value; }
        }
        public bool DataChanged
        {
            get { return _dataChanged; }
            set { _dataChanged = value; }
        }
        /// <summary>
        /// The target state is stored first because ExecutionBody runs inside base.Execute and
        /// reads these fields.
        /// </summary>
        public void Execute(WidgetPanel[] panels,AssignableDictionary newSets,string dataSourceDID)
        {
            this.oNewExcutedOnDataSourceDid = dataSourceDID;
            this.oNewWidgetEditorPanels = panels;
            base.Execute();

        }
        public void Execute(WidgetPanel[] panels, string dataSourceDID)
        {
            this.oNewWidgetEditorPanels = panels;
            this.oNewExcutedOnDataSourceDid = dataSourceDID;
            base.Execute();
        }
        public override void ExecutionBody()
        {

            // The current state is captured before anything is written, because Undo replays
            // exactly these values.
            oOldExcutedOnDataSourceDid = (_document as IWidget).DataSourceDID;
            try
            {
                oOldWidgetEditorPanels = (_document as IWidget).Panels;
            }
            catch (System.Exception ex)
            {
                // If the current panels cannot be read, both panel arrays are cleared, undo is
                // turned off and the error is reported; the widget is left unchanged.
                oOldWidgetEditorPanels = null;
                oNewWidgetEditorPanels = null;
                SupportUndo = false;
                ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex, true, "Command." + this.GetType().Name));
                return;
            }
            (base.Document as IWidget).Panels = oNewWidgetEditorPanels;
            // The DID is written only when it differs, through the IDatasourceConsumer view of the
            // same document; reapplying panels on the same data source leaves DataSourceDID
            // untouched.
            if ((base.Document as IWidget).DataSourceDID != oNewExcutedOnDataSourceDid)
            {

                (base.Document as IDatasourceConsumer).DataSourceDID = oNewExcutedOnDataSourceDid;

            }
        }
        internal bool TotalsModified { get; set; }
        /// <summary>
        /// Returns the panels this command applies, which after deserialization are the ones read
        /// from the NewSets element.
        /// </summary>
        public WidgetPanel[] Panels
        {
            get { return oNewWidgetEditorPanels; }
        }
        public override void Undo()
        {
            // Undo replays the captured previous panels and DID through a new command of the same
            // key, with undo support turned off.
            BatchUpdateWidgetDataCommand batchCommand = this._document.CreateContextCommand(BatchUpdateWidgetDataCommand.key) as BatchUpdateWidgetDataCommand;
            batchCommand.SupportUndo = false;
            
            batchCommand.Execute(oOldWidgetEditorPanels, oOldExcutedOnDataSourceDid);

        }
        public override void Redo()
        {
            // Redo replays the stored new panels and DID the same way.
            BatchUpdateWidgetDataCommand batchCommand = this._document.CreateContextCommand(BatchUpdateWidgetDataCommand.key) as BatchUpdateWidgetDataCommand;
            batchCommand.SupportUndo = false;
            batchCommand.Execute(oNewWidgetEditorPanels, oNewExcutedOnDataSourceDid);
        }
        
        /// <summary>
        /// Reads the layout written by SerializeCustomData: an optional DataSourceDID element
        /// carrying both DIDs, then NewSets, then OldSets, each holding Panel elements with a
        /// numeric Type attribute and SetNode children.
        /// </summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
          

            // If the reader is not on a DataSourceDID element, both DIDs keep their current
            // values.
            if (reader.Name.Equals("DataSourceDID") && reader.NodeType == XmlNodeType.Element)
            {
                // read previous data source id
                if (reader.HasAttributes)
                {
                    oNewExcutedOnDataSourceDid = reader.GetAttribute("NewDataSourceDID");
                    oOldExcutedOnDataSourceDid = reader.GetAttribute("OldDataSourceDID");
                }

                reader.Read();


            }

            List<WidgetPanel> panels = new List<WidgetPanel>();
            WidgetPanel panel = null;

            SerializationContext sc = null;
            DataSourceDocument dsd = null;
            // The data source and serialization context are looked up only when the new DID is
            // set; SetNode elements are parsed only under the same condition.
            if (!string.IsNullOrEmpty(oNewExcutedOnDataSourceDid))
            {
                dsd = InformationSourceManagerDocument.GetManager().GetDataSource(oNewExcutedOnDataSourceDid);
                sc = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            }
            // The loop moves forward one node at a time until the closing NewSets tag. A
            // self-closing NewSets element has no end tag, so it ends the walk at once.
            while (!(reader.Name.Equals("NewSets") && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("NewSets") && reader.IsEmptyElement)
                    break;
                
                // read the panel 
                if (reader.HasAttributes && reader.Name.Equals("Panel") && reader.NodeType == XmlNodeType.Element)
                {
                    // Type holds the integer written by SerializeCustomData and is narrowed to a
                    // byte before the PanelType cast; for example Type="3" gives (PanelType)3.
                    int type = int.Parse(reader.GetAttribute("Type"));
                    panel = new WidgetPanel((PanelType)(byte)type);

                    panels.Add(panel);
                }
                // Each set is added to the most recently created panel, so a SetNode belongs to
                // the Panel element before it. The extra Read moves from the SetNode onto the
                // set's own content for SetReader.
                if (reader.Name.Equals("SetNode") && reader.NodeType != XmlNodeType.EndElement && !string.IsNullOrEmpty(oNewExcutedOnDataSourceDid))
                {
                    reader.Read();
                    SetReader setReader = new SetReader(dsd.Parent.UalSession, dsd.DataSource.Name);
                    Set set = setReader.Read(reader, sc) as Set;
                    panel.Sets.Add(set);
                }

                // goto next element
                reader.Read();
            }

            // change the list of panels to array
            this.oNewWidgetEditorPanels = new WidgetPanel[panels.Count];
            int j = 0;
            foreach (WidgetPanel pl in panels)
                this.oNewWidgetEditorPanels[j++] = pl;
            List<WidgetPanel> oldpanels = new List<WidgetPanel>();
            panel = null;
          
            // This read moves past the NewSets end tag, or past the empty NewSets element, towards
            // OldSets.
            reader.Read();
            DataSourceDocument dsdx=null;
            // The old DID's data source and a fresh serialization context serve the OldSets pass,
            // replacing the context used for NewSets.
            if (!string.IsNullOrEmpty(oOldExcutedOnDataSourceDid))
            {
                dsdx = InformationSourceManagerDocument.GetManager().GetDataSource(oOldExcutedOnDataSourceDid);
                sc = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            }
            while (!(reader.Name.Equals("OldSets") && reader.NodeType == XmlNodeType.EndElement))
            {
                // An empty OldSets element is read past before the loop is left, so the reader
                // ends beyond it.
                if (reader.Name.Equals("OldSets") && reader.IsEmptyElement)
                {
                    reader.Read();
                    break;
                }
                // read the panel 
                if (reader.HasAttributes && reader.Name.Equals("Panel") && reader.NodeType == XmlNodeType.Element)
                {
                    int type = int.Parse(reader.GetAttribute("Type"));
                    panel = new WidgetPanel((PanelType)(byte)type);

                    oldpanels.Add(panel);
                }
                if (reader.Name.Equals("SetNode") && reader.NodeType != XmlNodeType.EndElement && !string.IsNullOrEmpty(oOldExcutedOnDataSourceDid))
                {
                    reader.Read();
                    SetReader setReader = new SetReader(dsdx.Parent.UalSession, dsdx.DataSource.Name);
                    Set set = setReader.Read(reader, sc) as Set;
                    panel.Sets.Add(set);
                }

                // goto next element
                reader.Read();
            }

            // change the list of panels to array
            this.oOldWidgetEditorPanels = new WidgetPanel[oldpanels.Count];
            j = 0;
            foreach (WidgetPanel pl in oldpanels)
                this.oOldWidgetEditorPanels[j++] = pl;


        }

        /// <summary>
        /// Writes the DIDs first, then the new and old panels. When a DID is empty, its Sets
        /// element gets no panels and is written as an empty element, which DeserializeCustomData
        /// reads as an empty panel array.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            writer.WriteStartElement("DataSourceDID");
            writer.WriteAttributeString("NewDataSourceDID", this.oNewExcutedOnDataSourceDid);
            writer.WriteAttributeString("OldDataSourceDID", this.oOldExcutedOnDataSourceDid);
            writer.WriteEndElement();
            
            writer.WriteStartElement("NewSets");
            if (!string.IsNullOrEmpty(this.oNewExcutedOnDataSourceDid))
            {
                InformationSourceManagerDocument.GetManager().GetDataSource(this.oNewExcutedOnDataSourceDid);
                // One serialization context per Sets element is shared by all its SetWriter calls,
                // just as the reader uses one context per section.
                SerializationContext scont = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
                foreach (WidgetPanel panel in oNewWidgetEditorPanels)
                {
                    writer.WriteStartElement("Panel");
                    // The panel type is written as its integer value, which is the form
                    // DeserializeCustomData parses back.
                    writer.WriteAttributeString("Type", ((int)panel.Type).ToString());
                    foreach (Set set in panel.Sets)
                    {
                        // Each set gets its own SetNode wrapper, which the reader uses to find
                        // where a set starts.
                        writer.WriteStartElement("SetNode");
        

                        SetWriter setWriter = new SetWriter();
                        setWriter.Write(set, writer, scont, SerializationType.Net);

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("OldSets");
            if (!string.IsNullOrEmpty(this.oOldExcutedOnDataSourceDid))
            {
                InformationSourceManagerDocument.GetManager().GetDataSource(this.oOldExcutedOnDataSourceDid);
                SerializationContext scont = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
                foreach (WidgetPanel panel in oOldWidgetEditorPanels)
                {
                    writer.WriteStartElement("Panel");
                    writer.WriteAttributeString("Type", ((int)panel.Type).ToString());
                    foreach (Set set in panel.Sets)
                    {
                        writer.WriteStartElement("SetNode");


                        SetWriter setWriter = new SetWriter();
                        setWriter.Write(set, writer, scont, SerializationType.Net);

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        public override object Clone()
        {
            // A clone starts with no panels and empty DIDs.
            return new BatchUpdateWidgetDataCommand(_document);
        }
    }
}
