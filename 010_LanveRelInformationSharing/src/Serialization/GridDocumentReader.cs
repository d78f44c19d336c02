/*
 * Rebuilds a grid document from an XML stream that can only be read forwards. ReadElement handles
 * the outer Grid element: it picks a Pivot, ListBox or Table reader from the first child's name,
 * lets that reader do the work, and then takes over the document it produced. Deserialize first
 * reads header flags into the shared values table under "doc:" keys. It then creates the document
 * and reads each later section in stream order, consulting those flags. For example, the sorting
 * sections are read only when the header marked them as supported. Reading sets or sorting
 * requires the data source DID to be registered in the environment's RDT; otherwise an
 * ApplicationException is thrown.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Prism.Runtime.Base;
using LanveRel.Repository;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Sorting;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.GridServices;
using LanveRel.GridServices.Serialization;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.GridServices.Serialization.Sorting;
using Prism.Runtime.AES.Host;
using System.Windows.Media;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data;
using LanveRel.GridServices.Sorting;
using Prism.Libraries.QuestionComposition.UalClient;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
	/// <summary>
	/// Summary description for GridDocumentReader.
	/// </summary>
	public class GridDocumentReader : ElementWithHeaderDocumentReader
	{
		#region Fields
		/// <summary>
		/// The document under construction. CreateDocument sets it, and every later step of
		/// Deserialize reads it, so those steps must run after CreateDocument.
		/// </summary>
		protected GridDocument gridDoc;
		protected GridLayoutReader layoutReader;
		#endregion
		#region Constructors
        
        /// <summary>
		/// Creates a new instance of the GridDocumentReader class with a known parent
		/// </summary>
		/// <param name="ssid">The SSID to use</param>
		/// <param name="environment">The environment to use</param>
        /// <param name="parentDocument">The parent document</param>
		public GridDocumentReader(string ssid,Environment environment,IContext parentDocument) : base(ssid,environment,parentDocument)
		{
		}

        /// <summary>
        /// Creates a new instance of the GridDocumentReader class with a known parent and said if history should be deserialized
        /// </summary>
        /// <param name="ssid">The SSID to use</param>
        /// <param name="environment">The environment to use</param>
        /// <param name="parentDocument">The parent document</param>
        /// <param name="shouldDeserializeHistory">Determines it deserialize history</param>
        public GridDocumentReader(string ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        /// <summary>
		/// Creates a new instance of the GridDocumentReader class
		/// </summary>
		/// <param name="ssid">The SSID to use</param>
		/// <param name="environment">The environment to use</param>
		public GridDocumentReader(string ssid,Environment environment) : base(ssid,environment)
		{
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the Layout reader
		/// </summary>
		protected virtual ILayoutReader LayoutReader 
		{ 
			// Returns null at this level. It is virtual so that a derived reader can supply the
			// layout reader that Deserialize passes on to DeserializeLayout.
			get{return null;}
		}
		#endregion

		#region Methods


        #region UpdateXSLTemplate

       
        /// <summary>
		/// Deserializes the required values to create a Grid object
		/// </summary>
		/// <param name="reader">The <see cref="XmlTextReader"/> containing the XML to deserialize values from</param>
		protected override void DeserializeRequiredValues(XmlTextReader reader)
		{
			//Deserialize common values
			base.DeserializeRequiredValues(reader);

			//Deserialize Widget values
			WidgetSerializator.Deserialize(reader,values);

		    //Deserialize the data source DID
			// Skips forward over any intervening nodes; if the tag is absent this stops at
			// the end of the stream, so the element is effectively required.
			SkipTo(reader, "DataSourceDID");
			// dsDID stays empty when the tag is missing or has no text. In that case no data
			// deserialization starts and no "doc:datasourcedid" entry is added, which later makes
			// DeserializeSets skip all set reading.
			string dsDID = string.Empty;
			if (reader.Name.Equals("DataSourceDID")) 
			{
				// Read steps onto the text node so that Value is the DID. For an empty element,
				// the next node is not text and its Value is empty, so nothing is registered.
				reader.Read();
				dsDID = reader.Value;
				if (dsDID.Equals(string.Empty)==false) 
				{
					// The nested reader started here is ended by the EndDataDeserialization call
					// in ReadElement's finally block.
					BeginDataDeserialization(dsDID);	
					values.Add("doc:datasourcedid", dsDID);
				}
			}

			//Deserialize the auto size
			SkipTo(reader, "AutoSize");
			if (reader.Name.Equals("AutoSize")) 
			{
				// autosize falls back to 0 when the State attribute is missing or not an integer;
				// for example, State="abc" gives 0. Deserialize later casts the number to
				// AutoSizeTypes.
				int autosize=0;
				if(reader.HasAttributes)
				{
					while(reader.MoveToNextAttribute()) // Read the attributes.
					{
						if(reader.Name.Equals("State"))
						{
							if(!int.TryParse(reader.Value,out autosize))
							{
								autosize = 0;
							}
						}
					}
				}
				// Deserialize unboxes "doc:autoSize" without checking for it, so this element has
				// to be present in the stream.
				values.Add("doc:autoSize", autosize);
			}

			//Deserialize is freeformed Property
			SkipTo(reader, "IsFreeFormed");
			if (reader.Name.Equals("IsFreeFormed")) 
			{
				bool isFreeFormed=false;
				if(reader.HasAttributes)
				{
					while(reader.MoveToNextAttribute()) // Read the attributes.
					{
						if(reader.Name.Equals("State"))
						{
							// bool.Parse accepts "True" or "false" in any letter case, but throws
							// on other text such as "1". This differs from the TryParse fallback
							// used for AutoSize and row-based sorting.
							isFreeFormed= bool.Parse(reader.Value);
						}
					}
				}
				// Like AutoSize, this key is unboxed unconditionally in Deserialize.
				values.Add("doc:IsFreeFormed", isFreeFormed);
			}

			//Deserialize Another value
			SkipTo(reader, "FormulaCounter");
			// No name check follows SkipTo here, so the Value attribute is taken from whatever
			// node the reader stopped on. formulaCounter stays 0 when that node has no such
			// attribute.
			int formulaCounter = 0;
			if (reader.HasAttributes) 
			{
				while (reader.MoveToNextAttribute()) // Read the attributes.
				{
					if (reader.Name.Equals("Value")) 
					{
						// int.Parse throws a FormatException on non-numeric text.
						formulaCounter = int.Parse(reader.Value); 
					}
				}
			}
			// This key is always added, which lets CreateDocument unbox it as an int.
			values.Add("doc:FormulaCounter", formulaCounter);


            //Deserialize Populate empty value
			SkipTo(reader, "NonEmpty");

			// Defaults to true, so a NonEmpty element without a Value attribute is recorded as 1.
			bool populateEmptyValue=true;
			if (reader.HasAttributes) 
			{
				while (reader.MoveToNextAttribute()) // Read the attributes.
				{
					if (reader.Name.Equals("Value")) 
					{
						populateEmptyValue= bool.Parse(reader.Value); 
					}
				}
			}
			// Stored as 1 or 0 rather than as a bool. Deserialize turns it back into a bool by
			// comparing it with 0.
			values.Add("doc:NonEmpty", (populateEmptyValue ? 1 : 0));

			// Sorting
			reader.Read();
			// A single Read steps off NonEmpty. No Read happens between this check and the
			// multi-sorting check, so at most one of the two sorting flags can match. Only the
			// element's presence matters: it makes Deserialize read the matching sorting section
			// later.
			if (reader.Name.Equals("SupportSorting")) 
			{
				values.Add("doc:supportSorting", true);
			}

			// Multi Level Sorting
			if(reader.Name.Equals("SupportMultiSorting"))
			{
				// Presence alone sets the flag; its value is never read, only tested with
				// ContainsKey.
				values.Add("doc:supportMultiSorting", true);
			}

            // Moves past the sorting flag node, so SupportRowBasedSorting is expected as the very
            // next node.
            reader.Read();

            //Row Based Sorting
            if (reader.Name.Equals("SupportRowBasedSorting"))
            {
                // state stays 0 when State is missing or not numeric. Deserialize turns row
                // sorting on only for 1, so State="2" leaves it off.
                int state = 0;
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute()) // Read the attributes.
                    {
                        if (reader.Name.Equals("State"))
                        {
                            if (!int.TryParse(reader.Value, out state))
                            {
                                state = 0;
                            }
                        }
                    }
                }
                values.Add("doc:supportRowBasedSorting", state);
            }

		}

        /// <summary>
        /// Sets the attributes
        /// </summary>
        /// <param name="atts">The attributes to use</param>
        /// <param name="doc">The document to use</param>
        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            // Base attributes are applied first, and the grid-specific ones follow.
            base.SetAttributes(atts, doc);

            // Scope settings apply only to documents implementing ISelectionWidget; all other
            // documents skip this block.
            ISelectionWidget selWidg = doc as ISelectionWidget;

            if (selWidg != null)
            {
                if (atts.ContainsKey("IsInScopeHierarchy"))
                {
                    selWidg.IsInScopeHierarchy = (atts["IsInScopeHierarchy"] == "1");
                }

                if (atts.ContainsKey("IsSelectionAppliedToScopeHierarchy"))
                {
                    selWidg.ScopeBinding = atts["IsSelectionAppliedToScopeHierarchy"] == "1" ? ScopeBindings.AffectsScope : ScopeBindings.None;
                }

                // ScopeBinding is assigned after the older IsSelectionAppliedToScopeHierarchy
                // flag, so it wins when both are present. For example, flag "1" with ScopeBinding
                // "0" ends as (ScopeBindings)0.
                if (atts.ContainsKey("ScopeBinding"))
                {
                    // Any integer is cast to the enum, even one without a named member;
                    // non-numeric text throws.
                    selWidg.ScopeBinding = (ScopeBindings)int.Parse(atts["ScopeBinding"]);
                }
            }
            
            // The remaining attributes are applied through gd, which is the same document viewed
            // as a GridDocument.
            GridDocument gd = doc as GridDocument;
			// Data-bound numeric formatting is switched off when "iudbnf" is absent or "0". Any
			// other value leaves the document's current setting unchanged.
			if (!atts.ContainsKey("iudbnf") || atts["iudbnf"] == "0")
			{
				gd._isUsingDataBoundNumericFormatting = false;
			}
			if (atts.ContainsKey("LeftColumnsWidth")) 
			{
				// Both widths use int.Parse and are applied only when their key is present.
				gd.LeftColumnsWidth =  int.Parse(atts["LeftColumnsWidth"]);
			}

			if (atts.ContainsKey("RightColumnsWidth")) 
			{
				gd.RightColumnsWidth =  int.Parse(atts["RightColumnsWidth"]);
			}
			// Only the exact value "1" marks the result set as empty; other values leave the flag
			// as it is.
			if (atts.ContainsKey("isempty") && atts["isempty"] == "1") 
			{
				gd.Report.IsEmptyResultSet = true;
			}
        }
		
		

		/// <summary>
		/// Always builds a PivotDocument from the "title", "did" and "doc:FormulaCounter" values,
		/// so DeserializeRequiredValues must run first. It uses the parent-aware constructor when a
		/// parent exists. Both branches point gridDoc and ObjectToRead at the same object, which
		/// Deserialize then takes as newDocument.
		/// </summary>
		protected virtual void CreateDocument() 
		{
			int formulaCounter=0;
			// The header phase always stores this key as an int, so the unbox matches.
			formulaCounter = (int)values["doc:FormulaCounter"];
			GridDocument doc;
			if (this.parentDocument != null) 
			{
				doc = new PivotDocument(values["title"] as string, (IDocument)this.parentDocument, values["did"] as string, formulaCounter);
				this.gridDoc = (PivotDocument)doc;
				this.ObjectToRead = doc as object;
			} 
			else 
			{
				doc = new PivotDocument(environment, values["did"] as string, values["title"] as string, formulaCounter);
				this.gridDoc = (PivotDocument)doc;
				this.ObjectToRead = doc as object;
			}
		}
		#endregion

        #region Serialization/Deserialization methods

        /// <summary>
		/// Deserializes a Xml element and create a Grid document.
		/// </summary>
		/// <param name="reader">The <see cref="XmlTextReader"/> containing the XML to deserialize values from</param>
		public override void ReadElement(XmlTextReader reader)
		{
			// Only a Grid element is handled; any other name leaves the reader and this object
			// untouched.
			if (reader.Name.Equals("Grid")) 
			{
				GridDocumentReader gridReader = null;
				try 
				{
					// The first child names the concrete grid kind. Each branch builds the
					// matching reader, passing the parent and the history flag when a parent
					// exists; otherwise it sets the history flag afterwards.
					reader.Read(); //We enter into the <Pivot id=""> or <Olap id=""> element					
		
					if (reader.Name.Equals("Pivot")) 
					{
						if (this.parentDocument != null) 
						{
							gridReader = new PivotDocumentReader(this.SSID,this.environment,this.parentDocument,this.IsDeserializeHistory); 
						} 
						else 
						{
							gridReader = new PivotDocumentReader(this.SSID,this.environment);
							gridReader.IsDeserializeHistory = this.IsDeserializeHistory;
						}
					}
					else if (reader.Name.Equals("ListBox")) 
					{
						if (this.parentDocument != null) 
						{
							// ListBox and Table readers cast the parent to PageDocument, so a
							// parent of any other type throws InvalidCastException here.
							gridReader = new ListBoxDocumentReader(this.SSID,this.environment,(PageDocument)this.parentDocument, this.IsDeserializeHistory);
						} 
						else 
						{
							gridReader = new ListBoxDocumentReader(this.SSID,this.environment);
							gridReader.IsDeserializeHistory = this.IsDeserializeHistory;
						}
					}
					else if (reader.Name.Equals("Table")) 
					{
						if (this.parentDocument != null) 
						{
							gridReader = new TableDocumentReader(this.SSID,this.environment,(PageDocument)this.parentDocument, this.IsDeserializeHistory);
						} 
						else 
						{
							gridReader = new TableDocumentReader(this.SSID,this.environment);
							gridReader.IsDeserializeHistory = this.IsDeserializeHistory;
						}
					}

					// The nested reader inherits the DID policy and does all the actual
					// deserialization. Its origin DID and resulting document are then copied onto
					// this reader.
					gridReader.CreateNewDID = CreateNewDID;
					gridReader.ReadElement(reader);
					this._originDid = gridReader.OriginDID;
					this.ObjectToRead = this.newDocument = gridReader.ObjectToRead as IDocument;
					ReadAfter(reader,"Grid",XmlNodeType.EndElement);
					((Document)this.newDocument).IsInitializing = true;
					// IsInitializing stays true while the nested reader's values are applied as
					// widget data; the finally block resets it.
					WidgetSerializator.SetWidgetData(gridReader.values, this.newDocument as GridDocument);
				} 
				finally 
				{
					if (gridReader != null) 
					{
						// If the try stopped before the document was adopted, the nested reader's
						// object is still taken over here.
						if (this.objectToRead == null) 
						{
							this.ObjectToRead = this.newDocument = gridReader.ObjectToRead as IDocument;
						}
						// Runs even after an exception, closing the data deserialization the
						// nested reader opened when it read DataSourceDID.
						gridReader.EndDataDeserialization();
					}

					
					// newDocument is null when the nested reader produced no document, and then
					// there is nothing to reset.
					if (this.newDocument != null) 
					{
						((Document)this.newDocument).IsInitializing = false;
					}
				}
			}
		}

		/// <summary>
		/// Deserializes a Xml element and a set of values needed to create a Grid document.
		/// </summary>
		/// <param name="reader">The <see cref="XmlTextReader"/> containing the XML to deserialize values from</param>
		protected virtual void Deserialize(XmlTextReader reader)
		{
			// The order is fixed: header values first, then CreateDocument, which depends on them,
			// then each section in the order it appears, because the XmlTextReader only moves
			// forward.
			this.DeserializeRequiredValues(reader);

			// Cleared so that the document in use is the one CreateDocument produces next.
			gridDoc = null;

			this.CreateDocument();

			// newDocument must be set before DeserializeSets, which assigns sets to it directly.
			this.newDocument = this.ObjectToRead as IDocument;
            
			((GridDocument)this.gridDoc).AutoSize = (AutoSizeTypes)((int)values["doc:autoSize"]);

			((GridDocument)this.gridDoc).IsFreeFormed = (bool)values["doc:IsFreeFormed"];
			
			// A stored 1 becomes true and a stored 0 becomes false before being applied to
			// IgnoreEmptyValues.
			bool populateEmptyValue = (int)values["doc:NonEmpty"] == 0 ? false : true;
			((GridDocument)this.gridDoc).IgnoreEmptyValues = populateEmptyValue;

			((GridDocument)this.gridDoc).IsInitializing = true;

			// True only when the header held a non-empty DataSourceDID.
			bool containsDataSource = values.ContainsKey("doc:datasourcedid");
			if	(containsDataSource) 
			{
				((IDatasourceConsumer)gridDoc).DataSourceDID = (string) values["doc:datasourcedid"];
			}

			// Pivot parts are read into the report's PivotParts table only for free-formed grids.
			if (gridDoc.IsFreeFormed) 
			{
				this.DeserializePivotParts(gridDoc.Report.PivotParts, reader);
			}

			this.SetDocumentValues();
			// DeserializeSets leaves "doc:sets", "doc:originalSets" and "doc:filteredSets" in
			// values for the assignment below.
			this.DeserializeSets(reader);
			this.DeserializeLayout(reader, this.LayoutReader);
            			
			// The matrix is read right after the layout, into the report's existing Matrix.
			MatrixReader matrixReader = new MatrixReader(((GridDocument)this.gridDoc).Report.Matrix);
			matrixReader.ReadElement(reader);

			this.DeserializeBackgroundSets(reader);

			// Sets are assigned again here, together with the original and filtered sets, once the
			// matrix and background sets are in place. DeserializeSets had assigned only the plain
			// sets.
			if (containsDataSource && values.ContainsKey("doc:sets")) 
			{
				((GridDocument)this.gridDoc).AssignSetsFromDeserialization(
					values["doc:sets"] as AssignableDictionary,
					values["doc:originalSets"] as AssignableDictionary,
					values["doc:filteredSets"] as AssignableDictionary);
			}

			AppearanceReader appearanceReader = new AppearanceReader(((GridDocument)this.gridDoc).Report.Appearance);
			appearanceReader.ReadElement(reader);

			// The data bar colour comes from the GridTheme body's main colour. It is set after the
			// appearance is read, so it replaces whatever the appearance held.
			CanvasViews.GridThemeDefinition gtb = ((GridDocument)this.gridDoc).Theme.GetCustomDef("GridTheme") as CanvasViews.GridThemeDefinition;
			((GridDocument)this.gridDoc).Report.Appearance.DefaultDataBarFormat.Style.DataBarColor = gtb.TmpBody.MainColor;

			if(values.ContainsKey("doc:supportSorting"))
			{ 
				// Each sorting section is read only when the header flag for it was present.
				this.DeserializeSortInformationSingleSortItem(reader);
			}

			if (values.ContainsKey("doc:supportMultiSorting")) 
			{ 
				this.DeserializeMultiSortInformation(reader);
			}

			if (values.ContainsKey("doc:supportRowBasedSorting")) 
			{ 
                ((GridDocument)this.gridDoc).Report.Matrix.ApplyNumericRowSorting = ((int)values["doc:supportRowBasedSorting"] == 1);
			}
            
			// A single Read, so WorkerState, when present, must be the very next node.
			reader.Read();
			if (reader.Name.Equals("WorkerState")) 
			{
				// TotalPages, PageSize and PagesPerCall are required, and int.Parse throws when
				// one is missing. MaxRows is optional and defaults to 0.
				int totalPages = int.Parse(reader.GetAttribute("TotalPages"));
				int pageSize = int.Parse(reader.GetAttribute("PageSize"));
				int numPagesPerCall = int.Parse(reader.GetAttribute("PagesPerCall"));
				string maxRows = reader.GetAttribute("MaxRows");
				int maxRowsValue = 0;
				if (maxRows != null) 
				{
					maxRowsValue = int.Parse(reader.GetAttribute("MaxRows"));
				}
            
				((GridDocument)this.gridDoc).Report.WorkerState = new ReportWorkerState();
				((GridDocument)this.gridDoc).Report.WorkerState.TotalPages = totalPages;
				((GridDocument)this.gridDoc).Report.WorkerState.PageSize = pageSize;
				((GridDocument)this.gridDoc).Report.WorkerState.NumberOfPopulatedPagesPerCall = numPagesPerCall;
				((GridDocument)this.gridDoc).Report.WorkerState.MaxRows = maxRowsValue;
				// Steps past WorkerState so that the Selector check sees the following node.
				reader.Read();
			}

			if (reader.Name.Equals("Selector")) 
			{
				((GridDocument)this.gridDoc).Selector.Deserialize(reader);
			}
            
			// A WidgetData object at this position is built with the grid document as its
			// constructor argument; otherwise the older format is set up from the document itself.
			if (Prism.Runtime.AES.Tools.IobjectTools.IsAt(reader, typeof(WidgetData)))
			{
				WidgetData wd = (WidgetData)Prism.Runtime.AES.Tools.IobjectTools.Create(reader, this.SSID, new object[] { this.gridDoc });
				((GridDocument)this.gridDoc).SetWidgetDataFromDeserialization(wd);
				if (wd.QueryBuilder.GetType() == typeof(QueryBuilder))//used to make sure it is not a subclass
				{
					// Only a plain QueryBuilder is replaced by a PivotQueryBuilder bound to the
					// same widget data; derived builders are kept.
					wd.QueryBuilder = new PivotQueryBuilder(wd);
				}
			}
			else
			{
                 ((GridDocument)this.gridDoc).SetWidgetDataFromOldDeserialization();
            
            }
			

			// A hook for derived readers; it does nothing at this level.
			this.ReadAdditionalInfo(reader);

			if (reader.Name.Equals("TextWrappedColumns")) 
			{
				// count gives the number of child elements. Each child holds the column key in its
				// first attribute and a flag in its second, where only "1" means wrapped. For
				// example, count="2" with ("A","1") and ("B","0") wraps A but not B.
				int textWrappedColumnsCount = int.Parse((String)reader.GetAttribute("count"));
				if (textWrappedColumnsCount > 0) 
				{
					reader.Read();
					for (int i = 0; i < textWrappedColumnsCount; i++)
					{
						((GridDocument)this.gridDoc).TextWrappedColumns[reader.GetAttribute(0)] = (string)reader.GetAttribute(1) == "1";
						reader.Read();
					}
				}
				// Moves past the last node handled; with count 0 this simply leaves the
				// TextWrappedColumns element.
				reader.Read();
			}

			// The report is executed immediately only under Headless and Excel hosts; other hosts
			// do not execute it here.
			HostApplicationType appType = this.gridDoc.GetEnvironment().ApplicationInstance.ApplicationType;
			if (appType == HostApplicationType.Headless 
                || appType == HostApplicationType.Excel) 
			{
                this.gridDoc.Report.Execute(false);
            }
		
			// Custom nodes are read while the document is still marked as initializing, and
			// history is read afterwards.
			DeserializeCustomNodes(reader, this.gridDoc);

			((GridDocument)this.gridDoc).IsInitializing = false;
			if(IsDeserializeHistory)
				DeserializeHistory(reader);
        }

		/// <summary>
		/// Reads Collections
		/// </summary>
		/// <param name="reader"></param>
		protected virtual void ReadAdditionalInfo(XmlTextReader reader)
		{
		}


        /// <summary>
        /// Reads nodes until the closing sorting-collection tag, or to the end of the stream if
        /// that tag is missing. Each opening collection tag is read by a collection reader bound to
        /// the report, the UAL session, the data source and the serialization context. The items
        /// are appended in order to the matrix's SortingInfoCollection.
        /// </summary>
        protected virtual void DeserializeMultiSortInformation(XmlTextReader reader) 
		{
            string dsId = (string)this.values["doc:datasourcedid"];
			UalSession session = null;
			SerializationContext sc = null;
			DataSourceDocument dsDoc = null;
			if (dsId != null) 
			{
				// The DID must already be registered in the RDT, and the grid is rebound to the
				// data source document's DID.
				if (this.environment.RDT.ContainsDocument(dsId))
				{
					dsDoc = (DataSourceDocument)InformationSourceManagerDocument.GetManager().GetDataSource(dsId);
					session = dsDoc.Parent.UalSession;
					string datasource = dsDoc.DataSource.Name;
					sc = this.SerializationContext;
					((IDatasourceConsumer)this.gridDoc).DataSourceDID = dsDoc.DID;
				} 
				else 
				{
					throw new ApplicationException("Failed to read Sets. XML content might be corrupt");
				}

				while (reader.Read()) 
				{
					if (reader.Name.Equals(SortingInformationCollectionWriter.SORTINGINFOCOLLECTION_TAG) && reader.NodeType ==  XmlNodeType.EndElement) 
					{
						break;
					} 
					else if (reader.Name.Equals(SortingInformationCollectionWriter.SORTINGINFOCOLLECTION_TAG) && reader.NodeType == XmlNodeType.Element) 
					{
						SortingInformationTag tag = new SortingInformationTag(this.gridDoc.Report, session, dsDoc.DataSource, sc);
					
						SortingInformationCollectionReader sortinginfoCollectionReader = new SortingInformationCollectionReader(tag);
						sortinginfoCollectionReader.ReadElement(reader);
						for (int i = 0; i < sortinginfoCollectionReader.Items.Count; i++) 
						{
							this.gridDoc.Report.Matrix.SortingInfoCollection.Add(sortinginfoCollectionReader.Items[i] as SortingInformation);
						}
					}
				}
			}
		}

		/// <summary>
		/// Deserializes SortingInformation
		/// </summary>
		/// <param name="reader"></param>
		protected virtual void DeserializeSortInformationSingleSortItem(XmlTextReader reader) 
		{
			// Handles the older single-sort layout. Each opening Sorting element gives a
			// SortingInformation whose Type is parsed by name, with Enum.Parse, which is
			// case-sensitive and throws on unknown names. An optional textual-sort dimension comes
			// from the next node, and numeric sort members are mapped to matrix member ranges.
			string dsId = (string)this.values["doc:datasourcedid"];
			UalSession session = null;
			string datasource = null;
			SerializationContext sc = null;
			DataSourceDocument dsDoc = null;
			if (dsId != null) 
			{
				if (this.environment.RDT.ContainsDocument(dsId))
				{
					dsDoc = (DataSourceDocument)InformationSourceManagerDocument.GetManager().GetDataSource(dsId);
					session = dsDoc.Parent.UalSession;
					datasource = dsDoc.DataSource.Name;
					sc = this.SerializationContext;
					((IDatasourceConsumer)this.gridDoc).DataSourceDID = dsDoc.DID;
				} 
				else 
				{
					throw new ApplicationException("Failed to read Sets. XML content might be corrupt");
				}
				// The loop stops on the closing Sorting tag, whether it is found by the condition
				// or by the check after each Read.
				while (reader.Name != "Sorting" || reader.NodeType != XmlNodeType.EndElement) 
				{
					reader.Read();
					if (reader.Name.Equals("Sorting") && reader.NodeType ==  XmlNodeType.EndElement) 
					{
						break;
					} 
					else if (reader.Name.Equals("Sorting") && reader.NodeType == XmlNodeType.Element) 
					{
						// MoveToAttribute leaves the reader on the element when Type is absent,
						// and Enum.Parse then throws.
						reader.MoveToAttribute("Type");
						SortingInformation sortInfo = new SortingInformation();
						sortInfo.Type = (SortingType)Enum.Parse(typeof(SortingType), reader.Value);
						reader.Read();
						reader.MoveToAttribute("Dimension");
						// The name check confirms that the attribute exists; an empty value means
						// no textual sort dimension.
						if (reader.Name.Equals("Dimension") && reader.Value != "") 
						{
							DimensionRange range = this.gridDoc.Report.Matrix.DimensionRanges[reader.Value] as DimensionRange;
							sortInfo.DimensionForTextualSort = range.Dimensionality;
						}
						reader.Read();
						if (reader.Name.Equals("NumericSortTuple")) 
						{                        
							reader.Read();
							if (reader.Name.Equals("AssignableDictionary")) 
							{
								AssignableCollectionReader acr = new AssignableCollectionReader(session, datasource);
								// This local dictionary is separate from the reader's values
								// field.
								AssignableDictionary values = (AssignableDictionary)acr.Read(reader, sc);
								IMember member = null;
								MemberRange range2 = null;
								MatrixRangeCollection col = new MatrixRangeCollection(values.Count);
								for (int j = 0; j < values.Count; j++) 
								{
									member = values[j] as IMember;
									// Each member is found under the slicer range for its parent
									// dimension, keyed by its unique name, and the tuple keeps the
									// members in order.
									range2 = this.gridDoc.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(member.ParentDimension.UniqueName).Children[member.UniqueName] as MemberRange;
									col.Add(range2);
								}
								sortInfo.ValuesTuple = col;
							}
                        
							// Only a Sorting element followed by NumericSortTuple is added to the
							// collection.
							this.gridDoc.Report.Matrix.SortingInfoCollection.Add(sortInfo);
						}
					}
				}
			}
		}

		protected virtual void DeserializeBackgroundSets(XmlTextReader reader)
		{
			UalSession session = null;
			string observedDatasource = null;
			SerializationContext sc = null;
			string dsId = (string)this.values["doc:datasourcedid"];
			DataSourceDocument dsDoc = null;
			if (dsId != null) 
			{
				if (this.environment.RDT.ContainsDocument(dsId))
				{
					dsDoc = (DataSourceDocument)InformationSourceManagerDocument.GetManager().GetDataSource(dsId);
					session = dsDoc.Parent.UalSession;
					observedDatasource = dsDoc.DataSource.Name;
					((IDatasourceConsumer)this.gridDoc).DataSourceDID = dsDoc.DID;
				}
				else
				{
					throw new ApplicationException("Failed to read Sets. XML content might be corrupt");
				}
				sc = this.SerializationContext;

				// Starts empty, so when no BackgroundSets element follows,
				// AddDeserializedBackgroundSets receives an empty array.
				AssignableDictionary values = new AssignableDictionary();
				
				// One Read moves onto the node expected to open BackgroundSets.
				reader.Read();
				
				// The loop never calls Read itself; it relies on the collection reader to advance,
				// and ends on the closing BackgroundSets tag or on any node that does not open one.
				while (!(reader.Name.Equals("BackgroundSets") && reader.NodeType == XmlNodeType.EndElement))//make sure that we do not read the whole xml
				{
					if (reader.Name.Equals("BackgroundSets") && reader.NodeType == XmlNodeType.EndElement)
					{
						break;
					}

					if (reader.Name.Equals("BackgroundSets") && reader.NodeType == XmlNodeType.Element)
					{
						reader.ReadStartElement();
						AssignableCollectionReader acr = new AssignableCollectionReader(session, observedDatasource);
						values = (AssignableDictionary)acr.Read(reader, sc);
						this.values.Add("doc:backgroundSets", values);
					}
					else
					{
						break;
					}
					
				}
				
				// Copies the entries in order; an entry that is not a Set becomes null in the
				// array.
				Set[] sets = new Set[values.Count];
				for(int i=0;i<values.Count;i++)
				{
					sets[i] = values[i] as Set;
				}
				((GridDocument)this.gridDoc).Report.AddDeserializedBackgroundSets(sets);
			}
		}

		protected virtual void DeserializeSets(XmlTextReader reader)
		{
			// Without a data source DID nothing is read, and the reader stays where it is.
			string dsId = string.Empty;
			if(this.values.ContainsKey("doc:datasourcedid"))
				dsId = (string)this.values["doc:datasourcedid"];
			if (dsId.Equals(string.Empty)==false) 
			{
				// The empty body works because the condition tests the current node before
				// reading. The reader stops on DimensionSets, or at the end of the stream, without
				// moving if it is already there.
				do 
				{
				} 
				while (reader.Name!= "DimensionSets" && reader.Read());
				UalSession session = null;
				string observedDatasource = null;
				SerializationContext sc = null;
				DataSourceDocument dsDoc = null;
				if (this.environment.RDT.ContainsDocument(dsId))
				{
					dsDoc = (DataSourceDocument)InformationSourceManagerDocument.GetManager().GetDataSource(dsId);
					session = dsDoc.Parent.UalSession;
					observedDatasource = dsDoc.DataSource.Name;
					((IDatasourceConsumer)this.gridDoc).DataSourceDID = dsDoc.DID;
				} 
				else 
				{
					throw new ApplicationException("Failed to read Sets. XML content might be corrupt");
				}
				sc = this.SerializationContext;
				// DimensionSets is optional and is kept under "doc:dimensionSets".
				if (reader.Name.Equals("DimensionSets")) 
				{
					reader.ReadStartElement();
					AssignableCollectionReader acr = new AssignableCollectionReader(session, observedDatasource);
					AssignableDictionary values = (AssignableDictionary)acr.Read(reader, sc) as AssignableDictionary;
					reader.ReadEndElement();
                            
					this.values.Add("doc:dimensionSets", values);
				}
				// Nodes are skipped until one named Sets is reached.
				while (reader.Name!="Sets") 
				{
					reader.Read();
				}
				if (reader.Name.Equals("Sets")) 
				{
					reader.ReadStartElement();
					AssignableCollectionReader acr = new AssignableCollectionReader(session, observedDatasource);
					AssignableDictionary values = acr.Read(reader, sc) as AssignableDictionary;
					reader.ReadEndElement();
					if (values != null) 
					{
						((GridDocument)this.newDocument).AssignSetsFromDeserialization(values);
						this.values.Add("doc:sets", values);
					}
				}
				// ReadEndElement has already moved past Sets, so OriginalSets and then FilterSets
				// must follow immediately to be read.
				if (reader.Name.Equals("OriginalSets")) 
				{
					reader.ReadStartElement();
					AssignableCollectionReader acr = new AssignableCollectionReader(session, observedDatasource);
					AssignableDictionary values = acr.Read(reader, sc) as AssignableDictionary;
					reader.ReadEndElement();
					if (values != null) 
					{
						this.values.Add("doc:originalSets", values);
					}
				}
				if (reader.Name.Equals("FilterSets")) 
				{
					reader.ReadStartElement();
					AssignableCollectionReader acr = new AssignableCollectionReader(session, observedDatasource);
					AssignableDictionary values = acr.Read(reader, sc) as AssignableDictionary;
					reader.ReadEndElement();
					if (values != null) 
					{
						this.values.Add("doc:filteredSets", values);
					}
				}
			}
		}

		/// <summary>
		/// Moves into Layout and then advances to either a Panel or the given layout reader's own
		/// tag. Only that specific tag is handed to the layout reader. AssignSlicersIntoLayout runs
		/// in both cases, and the same reader is returned.
		/// </summary>
		protected virtual ILayoutReader DeserializeLayout(XmlTextReader reader, ILayoutReader layoutReader) 
		{
			SkipTo(reader, "Layout"); //We enter into the <Layout> element
			while (reader.Name.Equals("Panel")==false && reader.Name.Equals(layoutReader.Tag)==false) 
			{
				reader.Read(); //We enter into the <Panel> element or any specific layout <{reader.Tag}> element.
			}
			if (reader.Name.Equals(layoutReader.Tag)) 
			{
				layoutReader.ReadElement(reader);
			}
			this.AssignSlicersIntoLayout();
			return layoutReader;
		}
        

		/// <summary>
		/// A hook for derived readers; it does nothing at this level.
		/// </summary>
		protected virtual void AssignSlicersIntoLayout() 
		{
		}

		

		protected virtual void DeserializeValueRanges(Hashtable values, XmlTextReader reader)
		{
			// Moves to the values tag and reads value ranges into the grid's report.
			SkipTo(reader, ValueRangesWriter.VALUES_TAG);//Go to VALUES tag
			ValueRangesReader valueRangesReader = new ValueRangesReader(this.gridDoc.Report);
			valueRangesReader.ReadElement(reader);
		}

		protected virtual void DeserializePivotParts(Hashtable values, XmlTextReader reader) 
		{	
			// The pivot parts reader fills the table passed in as values.
			PivotPartsReader pivotpartReader = new PivotPartsReader(values);
			pivotpartReader.ReadElement(reader);
		}

		/// <summary>
		/// For each member in the slicer's first parameter, this finds the level range under the
		/// slicer's dimension range, keyed by the member's parent level, and adds a member range
		/// there. Each new range copies the slicer's direction, so three members yield three member
		/// ranges sharing one direction.
		/// </summary>
		protected virtual void FillSlicerRangeWithMembers(SlicerRange sRange, MemberSlicer membersSlicer) 
		{
			LevelRange lRange = null;
			MemberRange mRange = null;

			for (int i = 0; i < membersSlicer.Parameters[0].Value.Count; i++) 
			{
				lRange = ((MatrixRangeBase)sRange.DimensionRange).Children[((IMetadataElement)((IMemberExpression)((IMember)membersSlicer.Parameters[0].Value[i])).ParentLevel).UniqueName] as LevelRange;
				mRange = sRange.AddNewMember((IMember)membersSlicer.Parameters[0].Value[i], lRange);
				((MatrixRangeBase)mRange).Direction = ((MatrixRangeBase)sRange).Direction;
			}
		}
		#endregion
		#endregion
	}
}
