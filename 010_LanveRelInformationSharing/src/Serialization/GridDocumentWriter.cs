/*
 * Writes grid, list box, pivot and table report documents to XML and reads list box, pivot and
 * table documents back into live objects. Each writer's serializeObject brackets its output
 * between BeginDataSerialization and EndDataSerialization, and the subclasses wrap the shared grid
 * content in a "ListBox", "Pivot" or "Table" element. GridDocumentWriter.serializeRequiredValues
 * does most of the work, writing settings, set collections, layout, matrix, appearance, sorting,
 * paging state, selection, widget data and wrapped columns in a fixed order, with a
 * SerializeAdditionalInfo hook in the middle. Each reader accepts only its own root element name
 * and creates its layout reader lazily once the document exists. It then rebuilds the slicers from
 * the "doc:dimensionSets" value and places them into the layout panels in the order the layout
 * reader lists their names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.GridServices;
using LanveRel.GridServices.Serialization;
using LanveRel.GridServices.Serialization.Sorting;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    //--------------------------------
    public class GridDocumentWriter : ElementWithHeaderDocumentWriter
        //--------------------------------
    {
        /// <summary>
        /// Stores "Grid" as StartElement for the base writer to use as the element name.
        /// </summary>
        public GridDocumentWriter(string ssid, GridDocument document)
            : base(ssid, document)
        {
            StartElement = "Grid";
        }
        //--------------------------------
        public GridDocumentWriter(string ssid, GridDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "Grid";
        }

        //--------------------------------
        protected override void serializeObject(XmlTextWriter xtw)
        //--------------------------------
        {
            // Begin and End are paired through the finally block, so EndDataSerialization still
            // runs if any write below throws partway through.
            BeginDataSerialization();
            try
            {
                // Order of output is fixed: required values, then custom data, then history only
                // when the flag was set.
                serializeRequiredValues(xtw);
                SerializeCustomData(xtw);
                if (ShouldSerializeHistory)
                {
                    serializeHistory(xtw);
                }
            }
            finally
            {
                EndDataSerialization();
            }
        }

        //--------------------------------
        protected override void GetAttributes(Dictionary<string, string> attributes)
        //--------------------------------
        {
            // The base attributes are added first, so the four indexer assignments below replace
            // any same-named base entry, while the two Add calls throw ArgumentException if the
            // base already added that key.
            base.GetAttributes(attributes);
            // The as cast yields null for anything that is not a GridDocument, and the first
            // property access below would then throw NullReferenceException.
            GridDocument document = objectToWrite as GridDocument;
            attributes["LeftColumnsWidth"] = document.LeftColumnsWidth.ToString();
            attributes["RightColumnsWidth"] = document.RightColumnsWidth.ToString();
            // Booleans in these attributes are encoded as "1" or "0" rather than as bool text.
            attributes["iudbnf"] = document._isUsingDataBoundNumericFormatting ? "1" : "0";
            attributes["isempty"] = document.Report.IsEmptyResultSet ? "1" : "0";
            // The enum is written as its underlying integer, not its name.
            attributes.Add("ScopeBinding", ((int)document.ScopeBinding).ToString());
            attributes.Add("IsInScopeHierarchy", document.IsInScopeHierarchy ? "1" : "0");
        }

        //--------------------------------
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        //--------------------------------
        {
            // Both the document and its report are read from ObjectToWrite; everything below
            // writes through the same xtw in sequence.
            GridDocument layout = ObjectToWrite as GridDocument;
            Report report = layout.Report;

            // Base values go first so the grid-specific elements follow them in the output.
            base.serializeRequiredValues(xtw);

            // widget data
            WidgetSerializator.Serialize(layout, xtw);

            // The data source id is reached through the IDatasourceConsumer interface cast rather
            // than a GridDocument member.
            xtw.WriteElementString("DataSourceDID", ((IDatasourceConsumer)layout).DataSourceDID);

            xtw.WriteStartElement("AutoSize");
            // AutoSize is written as the integer value of its enum.
            xtw.WriteAttributeString("State", ((int)layout.AutoSize).ToString());
            xtw.WriteEndElement();

            xtw.WriteStartElement("IsFreeFormed");
            // bool.ToString gives "True" or "False" here, unlike the "1"/"0" form used for other
            // flags.
            xtw.WriteAttributeString("State", layout.IsFreeFormed.ToString());
            xtw.WriteEndElement();
            // Pivot parts are written only for free-formed layouts, as a pre-serialized XML string
            // inserted into the stream.
            if (layout.IsFreeFormed)
            {
                PivotPartsWriter pivotWriter = new PivotPartsWriter(layout.Report.PivotParts);

                AddSerializedXmlString(pivotWriter.Serialize(), xtw);
            }

            xtw.WriteStartElement("ElementType");
            // The element type is written as the constant "0" by every writer in this file, since
            // they all go through this method.
            xtw.WriteAttributeString("Value", "0");
            xtw.WriteEndElement();


            xtw.WriteStartElement("FormulaCounter");
            // The current formula counter is stored as text.
            xtw.WriteAttributeString("Value", layout.CurrentFormulaCounter.ToString());
            xtw.WriteEndElement();

            xtw.WriteStartElement("NonEmpty");
            // IgnoreEmptyValues is also written with bool.ToString, giving "True" or "False".
            xtw.WriteAttributeString("NonEmpty", layout.Report.Matrix.IgnoreEmptyValues.ToString());
            xtw.WriteEndElement();

            xtw.WriteStartElement("SupportMultiSorting");
            // Multi-sorting support is always declared as "1", whatever the document holds.
            xtw.WriteAttributeString("SupportMultiSorting", "1");
            xtw.WriteEndElement();
            xtw.WriteStartElement("SupportRowBasedSorting");
            // Numeric row sorting goes out as "1" or "0".
            xtw.WriteAttributeString("State", layout.Report.Matrix.ApplyNumericRowSorting ? "1" : "0");
            xtw.WriteEndElement();

            //---------
            AssignableCollectionWriter writer = null;

            // Reused as the temporary Set for each slicer range in the loop below.
            Set dm;
            // only declarative attributes are serialized, runtime attributes are assigned default value.
            AssignableDictionary dimSets = new AssignableDictionary(layout.Report.Matrix.SlicerRanges.Count);

            // going to do here the serialization for document sets... assignables.. 
            if (layout.DataSourceDocument != null)
            {
                // Wraps each slicer range's slicer in a Set named "memberSlicer" plus its index,
                // so with three ranges the names are memberSlicer0, memberSlicer1 and
                // memberSlicer2.
                for (int i = 0; i < layout.Report.Matrix.SlicerRanges.Count; i++)
                {
                    dm = new Set(layout.Report.Matrix.SlicerRanges[i].Slicer, "memberSlicer" + i);
                    dimSets.Add(dm);
                }
                // This group and the three after it are written only when a data source document
                // is present; without one, none of these elements appear, not even empty.
                xtw.WriteStartElement("DimensionSets");
                writer = new AssignableCollectionWriter();
                // This Write overload writes straight into xtw, inside the element just opened.
                writer.Write(dimSets, xtw, SerializationContext, SerializationType.Declaration);
                xtw.WriteEndElement();
                // the sets...
                xtw.WriteStartElement("Sets");
                // A fresh writer is created for each collection rather than reusing the previous
                // one.
                writer = new AssignableCollectionWriter();
                writer.Write(layout.Report.Matrix.Sets, xtw, SerializationContext, SerializationType.Declaration);
                xtw.WriteEndElement();

                xtw.WriteStartElement("OriginalSets");
                AssignableDictionary originalSets = new AssignableDictionary();
                // Original sets are copied item by item into a new AssignableDictionary, and that
                // copy is what gets written.
                for (int i = 0; i < layout.Report.Matrix.OriginalSets.Count; i++)
                {
                    originalSets.Add(layout.Report.Matrix.OriginalSets[i]);
                }
                writer = new AssignableCollectionWriter();
                writer.Write(originalSets, xtw, SerializationContext, SerializationType.Declaration);
                xtw.WriteEndElement();

                xtw.WriteStartElement("FilterSets");
                AssignableDictionary filterSets = new AssignableDictionary();
                // Filter sets are copied the same way into their own dictionary before writing.
                for (int i = 0; i < layout.Report.Matrix.FilterSets.Count; i++)
                {
                    filterSets.Add(layout.Report.Matrix.FilterSets[i]);
                }
                writer = new AssignableCollectionWriter();
                writer.Write(filterSets, xtw, SerializationContext, SerializationType.Declaration);
                xtw.WriteEndElement();
            }
            // serialize layout.
            this.AddSerializedXmlString(layout.Report.Layout.Serialize(), xtw);

            // serialize adapter ( needed for querying if loaded in service and for designer too )
            MatrixWriter adapterWriter = new MatrixWriter(report.Matrix);
            // Service mode is on for a normal save and off when only a query result is being
            // saved.
            adapterWriter.IsInServiceMode = !IsSavingQueryResult;
            adapterWriter.Serialize(xtw);
            // serialize runtime data
            if (layout.DataSourceDocument != null)
            {
                // Runtime background sets are written only with a data source document, like the
                // set groups above.
                xtw.WriteStartElement("BackgroundSets");
                writer = new AssignableCollectionWriter();
                System.Collections.ArrayList sets = layout.Report.BackgroundSets;
                // Capacity is sized from the ArrayList count; an item that is not a Set reaches
                // Add as null because of the as cast.
                AssignableDictionary setAssignableCollection = new AssignableDictionary(sets.Count);
                for (int i = 0; i < sets.Count; i++)
                {
                    setAssignableCollection.Add(sets[i] as Set);
                }
                // Unlike the earlier groups, this Write overload returns a string, which is
                // inserted inside the open BackgroundSets element.
                AddSerializedXmlString(writer.Write(setAssignableCollection, SerializationContext, SerializationType.Declaration), xtw);
                xtw.WriteEndElement();
            }

            // Appearance is written for every document, with or without a data source.
            AddSerializedXmlString(report.Appearance.Serialize(), xtw);

            if (layout.DataSourceDocument != null)
            {
                // Sorting information needs the data source document as well, so it is skipped
                // when there is none.
                SortingInformationCollectionWriter sortWriter = new SortingInformationCollectionWriter(report.Matrix.SortingInfoCollection, SerializationContext);
                sortWriter.Serialize(xtw);
            }
            // worker state
            if (layout.Report.WorkerState != null)
            {
                // Paging state is written only when a worker state exists, as four numeric
                // attributes on one element.
                xtw.WriteStartElement("WorkerState");
                xtw.WriteAttributeString("TotalPages", layout.Report.WorkerState.TotalPages.ToString());
                xtw.WriteAttributeString("PageSize", layout.Report.WorkerState.PageSize.ToString());
                xtw.WriteAttributeString("PagesPerCall", layout.Report.WorkerState.NumberOfPopulatedPagesPerCall.ToString());
                xtw.WriteAttributeString("MaxRows", layout.Report.WorkerState.MaxRows.ToString());
                xtw.WriteEndElement(); 
            }
            // griidselection
            layout.Selector.Serialize(xtw);
            // cross filtering
            WidgetData data = layout.GetWidgetData();
            // Widget data is saved only when GetWidgetData returns something, and it is saved with
            // this writer's SSID.
            if (data != null)
            {
                IobjectTools.Save(data, xtw, SSID);
            }

            // Hook for subclasses; it is empty here, and the list box writer uses it for selected
            // members, which therefore land after the widget data and before the wrapped columns.
            SerializeAdditionalInfo(xtw);
            // serialize text wrapped columns.
            xtw.WriteStartElement("TextWrappedColumns");
            // The count attribute gives the number of Col children, so two wrapped entries produce
            // count="2" followed by two Col elements.
            xtw.WriteAttributeString("count", layout.TextWrappedColumns.Count.ToString());
            foreach (KeyValuePair<string, bool> pair in layout.TextWrappedColumns)
            {
                xtw.WriteStartElement("Col");
                xtw.WriteAttributeString("id", pair.Key);
                // Each column id carries its wrap flag as "1" or "0".
                xtw.WriteAttributeString("v", pair.Value ? "1" : "0");
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();// text wrapped columns
        }

        //--------------------------------
        protected virtual void SerializeAdditionalInfo(XmlTextWriter xtw)
        //--------------------------------
        {

        }
    }

    //--------------------------------
    public class ListBoxDocumentReader : GridDocumentReader
        //--------------------------------
    {
        //--------------------------------
        public ListBoxDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment,
            Prism.Runtime.AES.Documents.IContext parentDocument)
            : base(ssid, environment, parentDocument)
        //--------------------------------
        {
        }

        //--------------------------------
        public ListBoxDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment,
            Prism.Runtime.AES.Documents.IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        //--------------------------------
        {
        }

        //--------------------------------
        public ListBoxDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment)
            : base(ssid, environment)
        //--------------------------------
        {
        }

        //--------------------------------
        //--------------------------------
        protected override ILayoutReader LayoutReader
        //--------------------------------
        {
            // Creates the ListBoxLayoutReader once, and only after gridDoc exists; before that it
            // returns null. AssignSlicersIntoLayout reads the layoutReader field directly, so it
            // relies on this getter having run after the document was created.
            get
            {
                if (gridDoc != null && layoutReader == null)
                {
                    layoutReader = new ListBoxLayoutReader(gridDoc.Report.Layout);
                }
                return layoutReader;
            }
        }
        //--------------------------------
        protected override void CreateDocument()
        //--------------------------------
        {
            // Unboxing to int throws if the stored value is null or not a boxed int.
            int formulaCount = 0;
            formulaCount = (int)values["doc:FormulaCounter"];
            // The two ListBoxDocument constructors take their arguments in different orders:
            // title, parent, did with a parent context, and environment, did, title without one.
            if (this.parentDocument != null)
            {
                // Assigning both ObjectToRead and gridDoc lets the later steps, such as
                // LayoutReader and slicer assignment, see the new document.
                ObjectToRead = gridDoc = new ListBoxDocument(values["title"] as string,
                    this.parentDocument, values["did"] as string, formulaCount);
            }
            else
            {
                ObjectToRead = gridDoc = new ListBoxDocument(environment, values["did"] as string,
                values["title"] as string, formulaCount);
            }
        }
        //--------------------------------
        protected override void ReadAdditionalInfo(XmlTextReader reader)
        //--------------------------------
        {
            // For list boxes the extra information consists of the selected members.
            DeserializeSelectedMembers(reader);
        }

        //---------------------------------------
        public override void ReadElement(XmlTextReader reader)
        //---------------------------------------
        {
            // Only an element named "ListBox" starts deserialization; any other element is ignored
            // without error.
            if (reader.Name.Equals("ListBox"))
            {
                Deserialize(reader);
            }
        }

        //---------------------------------------
        protected virtual void DeserializeSelectedMembers(XmlTextReader reader)
        //---------------------------------------
        {
            // Reads forward until the MemberRanges end tag; if that tag never appears, the loop
            // consumes the rest of the input.
            while (reader.Read())
            {
                if (reader.Name.Equals("MemberRanges") && reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                if (reader.Name.Equals("SelectedMembers") && reader.NodeType == XmlNodeType.Element)
                {
                    // Selected ranges are resolved against the data source of the report's query.
                    MemberRangesReader selectedRangesReader = new MemberRangesReader(gridDoc.Report.Query.DataSource);
                    selectedRangesReader.ReadElement(reader);
                    // add selected ranges to the grid
                    if (selectedRangesReader.Items != null && selectedRangesReader.Items.Count > 0)
                    {
                        // Selection is applied only when at least one range was read, so an empty
                        // SelectedMembers element leaves the matrix unchanged.
                        gridDoc.Report.Matrix.SelectRangesFromDeserialization(selectedRangesReader.Items);
                    }
                }
            }
        }

        //---------------------------------------
        //---------------------------------------
        protected override void AssignSlicersIntoLayout()
        //---------------------------------------
        {
            // Builds a SlicerCollection from the slicers of the deserialized dimension sets, then
            // places the row slicers in the layout reader's order. The first slicer is added to
            // the panel and each later one is inserted after the one before, so names A, B, C end
            // up in that order. If the dimension sets are null or empty, nothing is placed.
            ISlicer slicer, prev = null;

            // For a list box, panel 0 of the layout body is the rows panel.
            ReportPanel rowsPanel = gridDoc.Report.Layout.Body.Panels[0] as ReportPanel;
            // One slot per row slicer name; ranges counts how many have been filled.
            SlicerRange[] addedSlicerRanges = new SlicerRange[((ListBoxLayoutReader)layoutReader).RowSlicerNames.Count];
            int ranges = 0;

            SlicerCollection slicers = new SlicerCollection();
            // Null passes this cast, but a value of any other type throws InvalidCastException.
            AssignableDictionary dimSets = (AssignableDictionary)values["doc:dimensionSets"];
            if (dimSets != null && dimSets.Count > 0)
            {
                for (int i = 0; i < dimSets.Count; i++)
                {
                    slicers.Add(((Set)dimSets[i]).Slicer);
                }
                // first the slicer for rows
                for (int i = 0; i < ((ListBoxLayoutReader)layoutReader).RowSlicerNames.Count; i++)
                {
                    // Slicers are looked up by the name recorded in the layout, not by position in
                    // the dimension sets.
                    slicer = slicers[(string)((ListBoxLayoutReader)layoutReader).RowSlicerNames[i]];
                    if (i == 0)
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.AddDeserializedSlicer(slicer, rowsPanel);
                        prev = slicer;
                    }
                    else
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.InsertDeserializedSlicer(rowsPanel, slicer, null, prev, SlicerInsertMode.After);
                        prev = slicer;
                    }
                }
            }        
        }
    }

    //--------------------------------
    public class ListBoxDocumentWriter : GridDocumentWriter
        //--------------------------------
    {
        //--------------------------------------------------------------
        public ListBoxDocumentWriter(string ssid, ListBoxDocument document)
            : base(ssid, document)
        //--------------------------------------------------------------
        {
        }
        //--------------------------------------------------------------
        public ListBoxDocumentWriter(string ssid, ListBoxDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        //--------------------------------------------------------------
        {
        }

        //--------------------------------
        protected override void serializeObject(XmlTextWriter xtw)
        //--------------------------------
        {
            // Output is wrapped in a "ListBox" element; unlike the grid and pivot writers, no
            // SerializeCustomData call is made here.
            BeginDataSerialization();
            try
            {
                xtw.WriteStartElement("ListBox");
                serializeRequiredValues(xtw);
                if (ShouldSerializeHistory)
                {
                    serializeHistory(xtw);
                }
                xtw.WriteEndElement();
            }
            finally
            {
                EndDataSerialization();
            }
        }

        //--------------------------------
        protected override void SerializeAdditionalInfo(XmlTextWriter xtw)
        //--------------------------------
        {
            GridDocument doc = ObjectToWrite as GridDocument;
            // Selected members are written only when the matrix has at least one selected range.
            if (doc.Report.Matrix.SelectedRanges.Count > 0)
            {
                xtw.WriteStartElement("SelectedMembers");
                MemberRangesWriter selectedRangesWriter = null;
                selectedRangesWriter = new MemberRangesWriter(doc.Report.Matrix.SelectedRanges);
                // WriteRaw inserts the string without escaping, so it must already be well-formed
                // XML for the output to stay valid.
                xtw.WriteRaw(selectedRangesWriter.Serialize());
                xtw.WriteEndElement();
            }
        }
    }

    //--------------------------------
    public class PivotDocumentReader : GridDocumentReader
        //--------------------------------
    {
        //--------------------------------
        public PivotDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment,
            Prism.Runtime.AES.Documents.IContext parentDocument)
            : base(ssid, environment, parentDocument)
        //--------------------------------
        {
        }

        //--------------------------------
        public PivotDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment,
            Prism.Runtime.AES.Documents.IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        //--------------------------------
        {
        }

        //--------------------------------
        public PivotDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment)
            : base(ssid, environment)
        //--------------------------------
        {
        }

        //--------------------------------
        //--------------------------------
        protected override ILayoutReader LayoutReader
        //--------------------------------
        {
            get
            {
                // Creates a PivotLayoutReader once, after the document exists;
                // AssignSlicersIntoLayout then reads the layoutReader field directly.
                if (gridDoc != null && layoutReader == null)
                {
                    layoutReader = new PivotLayoutReader(gridDoc.Report.Layout);
                }
                return layoutReader;
            }
        }

        //--------------------------------
        public override void ReadElement(XmlTextReader reader)
        //--------------------------------
        {
            // Only a "Pivot" element is deserialized; other names are ignored.
            if (reader.Name.Equals("Pivot"))
            {
                Deserialize(reader);
            }
        }

        //--------------------------------
        //--------------------------------
        protected override void AssignSlicersIntoLayout()
        //--------------------------------
        {
            // Places row slicers into panel 0 and column slicers into panel 1, each list in the
            // layout reader's name order. The first slicer of each list is added and the rest are
            // inserted after their predecessor. For example, rows A, B and columns C produce A
            // then B in rows, and C alone in columns.
            ISlicer slicer, prev = null;

            ReportPanel rowsPanel = gridDoc.Report.Layout.Body.Panels[0] as ReportPanel;
            ReportPanel columsPanel = gridDoc.Report.Layout.Body.Panels[1] as ReportPanel;

            // Sized to hold both lists, so two row names and three column names give five slots.
            SlicerRange[] addedSlicerRanges = new SlicerRange[((PivotLayoutReader)layoutReader).RowSlicerNames.Count + ((PivotLayoutReader)layoutReader).ColumnSlicerNames.Count];
            SlicerCollection slicers = new SlicerCollection();
            int ranges = 0;

            // Nothing is placed when this value is null or empty.
            AssignableDictionary dimSets = (AssignableDictionary)values["doc:dimensionSets"];
            if (dimSets != null && dimSets.Count > 0)
            {

                for (int i = 0; i < dimSets.Count; i++)
                {
                    slicers.Add(((Set)dimSets[i]).Slicer);
                }
                // first the slicer for rows
                for (int i = 0; i < ((PivotLayoutReader)layoutReader).RowSlicerNames.Count; i++)
                {
                    slicer = slicers[((PivotLayoutReader)layoutReader).RowSlicerNames[i] as string];
                    if (i == 0)
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.AddDeserializedSlicer(slicer, rowsPanel);
                        prev = slicer;
                    }
                    else
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.InsertDeserializedSlicer(rowsPanel, slicer, null, prev, SlicerInsertMode.After);
                        prev = slicer;
                    }
                }
                // slicers columns
                for (int i = 0; i < ((PivotLayoutReader)layoutReader).ColumnSlicerNames.Count; i++)
                {
                    // prev still holds the last row slicer here, but i == 0 uses Add, so the
                    // column chain starts fresh in the columns panel.
                    slicer = slicers[((PivotLayoutReader)layoutReader).ColumnSlicerNames[i] as string];
                    if (i == 0)
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.AddDeserializedSlicer(slicer, columsPanel);
                        prev = slicer;
                    }
                    else
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.InsertDeserializedSlicer(columsPanel, slicer, null, prev, SlicerInsertMode.After);
                        prev = slicer;
                    }
                }
            }
        }
    }

    //--------------------------------
    public class PivotDocumentWriter : GridDocumentWriter
        //--------------------------------
    {
        //--------------------------------
        public PivotDocumentWriter(string ssid, PivotDocument document)
            : base(ssid, document)
        //--------------------------------
        {
        }

        //--------------------------------
        public PivotDocumentWriter(string ssid, PivotDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        //--------------------------------
        {
        }

        //-----------------------------------------------
        protected override void serializeObject(XmlTextWriter xtw)
        //------------------------------------------------
        {
            // Same sequence as the grid writer, including custom data, but wrapped in a "Pivot"
            // element.
            BeginDataSerialization();
            try
            {
                xtw.WriteStartElement("Pivot");
                serializeRequiredValues(xtw);
                SerializeCustomData(xtw);
                if (ShouldSerializeHistory)
                {
                    serializeHistory(xtw);
                }
                xtw.WriteEndElement();
            }
            finally
            {
                EndDataSerialization();
            }
        }
    }

    //--------------------------------
    public class TableDocumentReader : GridDocumentReader
        //--------------------------------
    {
        //--------------------------------
        public TableDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment,
            Prism.Runtime.AES.Documents.IContext parentDocument)
            : base(ssid, environment, parentDocument)
        //--------------------------------
        {
        }

        //--------------------------------
        public TableDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment,
            Prism.Runtime.AES.Documents.IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        //--------------------------------
        {
        }

        //--------------------------------
        public TableDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment)
            : base(ssid, environment)
        //--------------------------------
        {
        }

        //--------------------------------
        //--------------------------------
        protected override ILayoutReader LayoutReader
        //--------------------------------
        {
            get
            {
                // Creates a TableLayoutReader once, after the document exists;
                // AssignSlicersIntoLayout uses the field directly.
                if (gridDoc != null && layoutReader == null)
                {
                    layoutReader = new TableLayoutReader(gridDoc.Report.Layout);
                }
                return layoutReader;
            }
        }
        //--------------------------------
        protected override void CreateDocument()
        //--------------------------------
        {
            int formulaCount = 0;
            // Throws if the formula counter value is missing or not a boxed int.
            formulaCount = (int)values["doc:FormulaCounter"];
            // As with list boxes, the TableDocument constructor's argument order depends on
            // whether a parent context exists.
            if (this.parentDocument != null)
            {
                ObjectToRead = gridDoc = new TableDocument(values["title"] as string,
                    this.parentDocument, values["did"] as string, formulaCount);
            }
            else
            {
                ObjectToRead = gridDoc = new TableDocument(environment, values["did"] as string,
                values["title"] as string, formulaCount);
            }
        }
        //--------------------------------
        public override void ReadElement(XmlTextReader reader)
        //--------------------------------
        {
            // Only a "Table" element starts deserialization.
            if (reader.Name.Equals("Table"))
            {
                Deserialize(reader);
            }
        }

        //--------------------------------
        //--------------------------------
        protected override void AssignSlicersIntoLayout()
        //--------------------------------
        {
            // Tables place row slicers only, into panel 0, in the layout reader's name order,
            // chaining each one after the previous. Nothing is placed when the dimension sets are
            // null or empty.
            ISlicer slicer, prev = null;
            ReportPanel rowsPanel = gridDoc.Report.Layout.Body.Panels[0] as ReportPanel;
            SlicerRange[] addedSlicerRanges = new SlicerRange[((TableLayoutReader)layoutReader).RowSlicerNames.Count];
            int ranges = 0;

            SlicerCollection slicers = new SlicerCollection();
            AssignableDictionary dimSets = (AssignableDictionary)values["doc:dimensionSets"];
            if (dimSets != null && dimSets.Count > 0)
            {

                for (int i = 0; i < dimSets.Count; i++)
                {
                    slicers.Add(((Set)dimSets[i]).Slicer);
                }
                // first the slicer for rows
                for (int i = 0; i < ((TableLayoutReader)layoutReader).RowSlicerNames.Count; i++)
                {
                    // Slicers are looked up by the names the table layout recorded for its rows.
                    slicer = slicers[((TableLayoutReader)layoutReader).RowSlicerNames[i] as string];
                    if (i == 0)
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.AddDeserializedSlicer(slicer, rowsPanel);
                        prev = slicer;
                    }
                    else
                    {
                        addedSlicerRanges[ranges++] = gridDoc.Report.InsertDeserializedSlicer(rowsPanel, slicer, null, prev, SlicerInsertMode.After);
                        prev = slicer;
                    }
                }
            }
        }
    }

    //--------------------------------
    public class TableDocumentWriter : GridDocumentWriter
        //--------------------------------
    {
        //--------------------------------
        public TableDocumentWriter(string ssid, TableDocument document)
            : base(ssid, document)
        //--------------------------------
        {
        }

        //--------------------------------
        public TableDocumentWriter(string ssid, TableDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        //--------------------------------
        {
        }

        //--------------------------------
        protected override void serializeObject(XmlTextWriter xtw)
        //--------------------------------
        {
            // Output is wrapped in a "Table" element and, like the list box writer, makes no
            // SerializeCustomData call.
            BeginDataSerialization();
            try
            {
                xtw.WriteStartElement("Table");
                serializeRequiredValues(xtw);
                if (ShouldSerializeHistory)
                {
                    serializeHistory(xtw);
                }
                xtw.WriteEndElement();
            }
            finally
            {
                EndDataSerialization();
            }
        }
    }
    //--------------------------------
}
