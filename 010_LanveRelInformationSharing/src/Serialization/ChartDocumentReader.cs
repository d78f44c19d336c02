/*
 * Rebuilds a chart document from a Chart element in the child order the chart writer emits.
 * ReadElement drives the work: DeserializeRequiredValues reads the elements into the shared values
 * table, the chart is created from the stored id, and custom nodes are read. SetDocumentValues
 * then copies the table onto the chart, and the linked grid is attached last. A standalone chart
 * carries its grid inside the stream and reads it with a nested grid reader. Any other chart takes
 * its grid from the document table by id, or registers for that grid's creation when the table
 * does not hold it yet.
 */
using System;
using System.Collections.Specialized;
using System.Xml;

using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.InformationSharing.Serialization
{
	public class ChartDocumentReader : ElementWithHeaderDocumentReader
	{
		#region Fields 

		private HybridDictionary seriesColors;

		/// <summary>
		/// Indicates wether the chart should register on grid creation so
		/// the grid can get he chart's sereis colors
		/// </summary>
		bool oShouldRegisterGridCreation = false;
		
		/// <summary>
		/// Indicates that the serialization of the deserialization of the grid failed and we should skip it
		/// </summary>
		bool oGridSerizalizationFaild = false;

		/// <summary>
		/// The exception that was thrown while the serialization/deserialization.
		/// </summary>
		Exception oGridSerizalizationException = null;
		#endregion Fields 

		#region Constructors

		public ChartDocumentReader(string ssid, Runtime.AES.Host.Environment environment, IContext parentDocument) : base(ssid, environment, parentDocument)
		{
		}

		public ChartDocumentReader(string ssid, Runtime.AES.Host.Environment environment, IContext parentDocument, bool shouldDeserializeHistory) : base(ssid, environment, parentDocument, shouldDeserializeHistory)
		{
		}

		public ChartDocumentReader(string ssid, Runtime.AES.Host.Environment environment): base(ssid, environment)
		{
		}

		#endregion Constructors

		#region Methods 

		#region Deserialization

		/// <summary>
		/// Acts only when the reader is on a Chart element. With a parent document, the chart is
		/// created with its title and parent; without one, it is created as a top-level document in
		/// the environment. Both paths use the did value read by the base class.
		/// </summary>
		public override void ReadElement(XmlTextReader reader)
		{
			if (reader.Name.Equals("Chart"))
			{
				DeserializeRequiredValues(reader);

				if (parentDocument != null)
				{
					ObjectToRead = new ChartDocument((string)values["title"], (IDocument)parentDocument, (string)values["did"]);
				}
				else
				{
					ObjectToRead = new ChartDocument(environment, (string)values["did"]);
				}

				newDocument = (IDocument)ObjectToRead;
				((Document)newDocument).IsInitializing = true;
				DeserializeCustomNodes(reader, newDocument as ChartDocument);

				// The flag is set only for a non-standalone chart whose GridID was not found in
				// the document table. In that case the chart's GridCreated handler is registered
				// with the table under the chart id and that grid id.
				if (oShouldRegisterGridCreation && values["chart:GridID"] != null)
				{
					ChartDocument chart = ObjectToRead as ChartDocument;

					environment.RDT.RegisterDocumentAddition(chart.DID, (string)values["chart:GridID"], chart.GridCreated);
				}

				// SetDocumentValues is what sets IsStandAlone on the chart, so this call must come
				// before the standalone check below.
				SetDocumentValues();
				// This is the grid read from the stream for a standalone chart, or the grid found
				// in the document table otherwise. It is null when neither exists.
				GridDocument linked = values["chart:LinkedGrid"] as GridDocument;

				if ((ObjectToRead as ChartDocument).IsStandAlone)
				{
					// A standalone chart owns its embedded grid, so the grid is parented to the
					// chart and its report is executed before it is linked; a chart bound to no
					// data has nothing to execute.
					linked.SetParent(newDocument as ContextDocument);
					if (linked.Report.Query.DataSource != null)
						linked.Report.Execute(false);

					(ObjectToRead as ChartDocument).LinkedGridDocument = linked;
				}
				else if (values["chart:LinkedGrid"] != null)
				{
					(ObjectToRead as ChartDocument).LinkedGridDocument = values["chart:LinkedGrid"] as GridDocument;
				}

				if (IsDeserializeHistory)
				{
					DeserializeHistory(reader);
				}

				// Reads on to the closing Chart tag before the initializing flag is cleared.
				ReadAfter(reader, "Chart", XmlNodeType.EndElement);
				((Document)newDocument).IsInitializing = false;
			}
		}

		/// <summary>
		/// Each optional element is tested by name, so an absent one is passed over, but an element
		/// that appears out of the expected order is not read.
		/// </summary>
		protected override void DeserializeRequiredValues(XmlTextReader reader)
		{
			base.DeserializeRequiredValues(reader);

			if (reader.Name.Equals("SO"))
			{
				// Simple text elements are consumed with three reads: onto the text, onto the end
				// tag, and onto the next element.
				reader.Read();
				values.Add("SO", reader.Value);
				reader.Read();
				reader.Read();
			}

			WidgetSerializator.Deserialize(reader, values);

			bool standalone = false;

			// Skips forward over any unread nodes until IsStandAlone. If that element is absent,
			// the reader stops at the end of the stream.
			SkipTo(reader, "IsStandAlone");
			
			if (reader.Name.Equals("IsStandAlone"))
			{
				reader.Read();
				// bool.Parse accepts True or False in any letter case, which matches what
				// bool.ToString writes; any other text throws FormatException.
				values.Add("chart:IsStandAlone", bool.Parse(reader.Value));
				standalone = bool.Parse(reader.Value);
				
				GridDocumentReader linkedGridReader = null;
				
				try
				{
					// For a standalone chart, two reads step from the text node past the end tag
					// onto the embedded grid element. A nested GridDocumentReader then consumes
					// that element using this reader's new-DID and history settings.
					if (standalone)
					{
						reader.Read();
						reader.Read();

						linkedGridReader = new GridDocumentReader(SSID, environment);
						linkedGridReader.CreateNewDID = CreateNewDID;
						linkedGridReader.IsDeserializeHistory = IsDeserializeHistory;
						linkedGridReader.ReadElement(reader);
					}
				}
				catch (Exception exception)
				{
					// The failure is recorded rather than rethrown here so that GridID can still
					// be read. It is raised further down, after any grid under that id has been
					// deleted.
					oGridSerizalizationFaild = true;
					oGridSerizalizationException = exception;
				}

				// Only a grid that the nested reader actually produced is stored for linking.
				if (linkedGridReader != null && linkedGridReader.ObjectToRead != null)
				{
					values.Add("chart:LinkedGrid", linkedGridReader.ObjectToRead);
				}
			}

			SkipTo(reader, "GridID");

			if (reader.Name.Equals("GridID"))
			{
				reader.Read();
				values.Add("chart:GridID", reader.Value);

				// When CreateNewDID is set, the embedded grid's own DID replaces the GridID value
				// read from the stream, so the chart points at the grid that was just read.
				if (CreateNewDID && values.ContainsKey("chart:LinkedGrid"))
				{
					values["chart:GridID"] = ((IDocument)values["chart:LinkedGrid"]).DID;
				}

				// A non-standalone chart takes an existing grid from the document table. If the
				// grid is not there, ReadElement registers for its creation instead.
				if (!standalone)
				{
					if (environment.RDT.ContainsDocument(reader.Value))
					{
						values.Add("chart:LinkedGrid", environment.RDT.GetDocument(reader.Value));
					}
					else
					{
						oShouldRegisterGridCreation = true;
					}
				}
			}

			// The error is thrown only after GridID has been read, because that id is needed to
			// find and delete the grid before throwing.
			if (oGridSerizalizationFaild)
			{
				if (values["chart:GridID"] != null)
				{
					GridDocument gridDocument = environment.RDT.GetDocument(values["chart:GridID"].ToString()) as GridDocument;

					if (gridDocument != null)
					{
						gridDocument.Delete();
					}
				}

				throw new Prism.Runtime.Base.Exceptions.DeserializationException("Error deserializing embedded pivot", oGridSerizalizationException);
			}

			// Skips forward to the first of these names, or to the end of the stream. ColorScheme,
			// HasCustomColors and IsDummyData are not stop names, so they are read only when
			// AutoFitText comes directly before them.
			while (!reader.Name.Equals("ComponentsSerialization") && !reader.Name.Equals("AutoFitText") && !reader.Name.Equals("ChartType") && !reader.Name.Equals("IsStandAlone"))
			{
				if (!reader.Read())
					break;
			}

			if (reader.Name.Equals("AutoFitText"))
			{
				reader.Read();
				values.Add("chart:AutoFitText", reader.Value);
				reader.Read();
				reader.Read();
			}

			if (reader.Name.Equals("ColorScheme"))
			{
				reader.Read();
				values.Add("chart:ColorScheme", reader.Value);
				reader.Read();
				reader.Read();
			}

			if (reader.Name.Equals("HasCustomColors"))
			{
				reader.Read();
				values.Add("chart:HasCustomColors", reader.Value);
				reader.Read();
				reader.Read();
			}

			if (reader.Name.Equals("IsDummyData"))
			{
				reader.Read();
				values.Add("chart:IsDummyData", reader.Value);
				reader.Read();
				reader.Read();
			}

			if (reader.Name.Equals("ChartType"))
			{
				reader.Read();
				values.Add("chart:ChartType", reader.Value);
				reader.Read();
				reader.Read();
			}

			// With no mask, the writer emits an empty ValueMaskYAxis element, which one read steps
			// over. Otherwise a ValueMaskReader reads the mask, and two more reads move past the
			// end tag.
			if (reader.Name.Equals("ValueMaskYAxis"))
			{
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					ValueMaskReader valueMaskReader = new ValueMaskReader(SSID);
					valueMaskReader.ReadElement(reader);
					values.Add("chart:ValueMaskYAxis", valueMaskReader.Mask);
					reader.Read();
				}
				
				reader.Read();
			}

			if (reader.Name.Equals("ValueMaskY2Axis"))
			{
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					ValueMaskReader valueMaskReader = new ValueMaskReader(SSID);
					valueMaskReader.ReadElement(reader);
					values.Add("chart:ValueMaskY2Axis", valueMaskReader.Mask);
					reader.Read();
				}
				
				reader.Read();
			}

			if (reader.Name.Equals("IsNullViewUpdated"))
			{
				reader.Read();
				values.Add("chart:IsNullViewUpdated", reader.Value);
				reader.Read();
				reader.Read();
			}

			if (reader.Name.Equals("ComponentsSerialization"))
			{
				// ReadInnerXml returns the element's content as text and leaves the reader on the
				// following sibling, which the checks below test.
				string componentsSerialization = reader.ReadInnerXml();
				values.Add("chart:ComponentsSerialization", componentsSerialization);
			}

			if (reader.Name.Equals("ClonedAppearanceSerialization"))
			{
				values.Add("chart:ClonedAppearanceSerialization", reader.ReadInnerXml());
			}

			if (reader.Name.Equals("ChartSelection"))
			{
				// The selection is built directly from the reader while it is positioned on this
				// element.
				values.Add("ChartSelection", new ChartDataSelection(reader));
			}
		}

		/// <summary>
		/// Settings absent from the stream get defaults: AutoFitText is true, ChartElementType is
		/// 8, ColorScheme is Iridescent, and the remaining flags are false.
		/// </summary>
		protected override void SetDocumentValues()
		{
			base.SetDocumentValues();
			ChartDocument chartDocument = newDocument as ChartDocument;

			chartDocument.GridID = (string)values["chart:GridID"];
			
			if (values.ContainsKey("chart:AutoFitText"))
			{
				chartDocument.AutoFitText = bool.Parse(values["chart:AutoFitText"].ToString());
			}
			else
			{
				chartDocument.AutoFitText = true;
			}

			if (values.ContainsKey("chart:ChartType"))
			{
				chartDocument.ChartElementType = int.Parse(values["chart:ChartType"].ToString());
			}
			else
			{
				chartDocument.ChartElementType = 8;
			}

			// Unlike the settings around it, IsStandAlone has no default, so its element must be
			// present in the stream.
			chartDocument.IsStandAlone = (bool)values["chart:IsStandAlone"];

			if (values.ContainsKey("chart:ColorScheme"))
			{
				// The color scheme is stored as the integer value of the palette enum, as the
				// writer emits it.
				chartDocument.ColorScheme = (PrismChartColorPalette)int.Parse(values["chart:ColorScheme"].ToString());
			}
			else
			{
				chartDocument.ColorScheme = PrismChartColorPalette.Iridescent;
			}

			if (values.ContainsKey("chart:HasCustomColors"))
			{
				chartDocument.HasCustomColors = bool.Parse(values["chart:HasCustomColors"].ToString());
			}
			else
			{
				chartDocument.HasCustomColors = false;
			}

			if (values.ContainsKey("chart:IsDummyData"))
			{
				chartDocument.IsDummyData = bool.Parse(values["chart:IsDummyData"].ToString());
			}
			else
			{
				chartDocument.IsDummyData = false;
			}

			if (values.ContainsKey("chart:IsNullViewUpdated"))
			{
				chartDocument.IsNullViewUpdated = bool.Parse(values["chart:IsNullViewUpdated"].ToString());
			}
			else
			{
				chartDocument.IsNullViewUpdated = false;
			}

			if (values.ContainsKey("chart:ValueMaskYAxis"))
			{
				chartDocument.oValueMask = (IValueMask)values["chart:ValueMaskYAxis"];
			}

			if (values.ContainsKey("chart:ValueMaskY2Axis"))
			{
				chartDocument.oValueMaskY2 = (IValueMask)values["chart:ValueMaskY2Axis"];
			}

			if (values.Contains("SO"))
			{
				// SO holds the integer value of the selection orientation, written by the writer
				// under the same tag.
				chartDocument.SelectionOrientation = (Core.InformationSharing.CanvasViews.HeaderButtons.SelectionOrientation)int.Parse((string)values["SO"]);
			}

			WidgetSerializator.SetWidgetData(values, chartDocument);

			// The component XML is kept as text prefixed with COMPONENT_XML_TAG. The writer strips
			// that same prefix when it writes this content back unchanged.
			chartDocument.SerializationContent = new System.Text.StringBuilder(chartDocument.COMPONENT_XML_TAG + (string)values["chart:ComponentsSerialization"]);

			if (values.ContainsKey("chart:ClonedAppearanceSerialization"))
			{
				CanvasViews.Sheet.ChartView.LoadClonedSeriesAppearance(new System.Text.StringBuilder(chartDocument.COMPONENT_XML_TAG + values["chart:ClonedAppearanceSerialization"].ToString()), chartDocument);
			}

			if (values.Contains("ChartSelection"))
			{
				chartDocument.DataSelection = (ChartDataSelection)values["ChartSelection"];
			}
			else
			{
				// Without a ChartSelection element, a new selection bound to this chart is
				// created.
				chartDocument.DataSelection = new ChartDataSelection(chartDocument);
			}
		}

		/// <summary>
		/// The five attributes are read by position, not by name, in the order AssignFont writes
		/// them: Name, Size, Bold, Italic, Underline. The style flags are combined with OR; for
		/// example, Bold True and Underline True give Bold | Underline.
		/// </summary>
		private System.Drawing.Font GetFontFromReader(XmlTextReader reader)
		{
			reader.MoveToNextAttribute();
			string name = reader.Value;
			reader.MoveToNextAttribute();
			float size = float.Parse(reader.Value);
			reader.MoveToNextAttribute();
			bool bold = bool.Parse(reader.Value);
			reader.MoveToNextAttribute();
			bool italic = bool.Parse(reader.Value);
			reader.MoveToNextAttribute();
			bool underline = bool.Parse(reader.Value);

			return new System.Drawing.Font(name, size, (bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular) | (italic ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular) | (underline ? System.Drawing.FontStyle.Underline : System.Drawing.FontStyle.Regular));
		}

		/// <summary>
		/// R, G and B are read by position, as AssignColor writes them. FromArgb with three values
		/// gives an opaque color and throws if a part lies outside 0 to 255.
		/// </summary>
		private System.Drawing.Color GetColorFromReader(XmlTextReader reader)
		{
			reader.MoveToNextAttribute();
			int r = int.Parse(reader.Value);
			reader.MoveToNextAttribute();
			int g = int.Parse(reader.Value);
			reader.MoveToNextAttribute();
			int b = int.Parse(reader.Value);

			return System.Drawing.Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Flags are compared with 1, so any other value reads as false. When both scope attributes
		/// are present, ScopeBinding wins because it is applied last.
		/// </summary>
		protected override void SetAttributes(System.Collections.Generic.Dictionary<string, string> atts, IDocument doc)
		{
			base.SetAttributes(atts, doc);
			Core.InformationSharing.Documents.ChartDocument document = (Core.InformationSharing.Documents.ChartDocument)doc;

			if (document != null)
			{
				if (atts.ContainsKey("NT"))
				{
					document.IsNewTemplateChart = (atts["NT"] == "1");
				}

				if (atts.ContainsKey("SCS"))
				{
					document.IsSeriesColorSet = (atts["SCS"] == "1");
				}

				if (atts.ContainsKey("OC"))
				{
					document.IsOrderingChanged = (atts["OC"] == "1");
				}

				if (atts.ContainsKey("IsInScopeHierarchy"))
				{
					document.IsInScopeHierarchy = (atts["IsInScopeHierarchy"] == "1");
				}

				//Old scope properties, keeped for deprecation
				if (atts.ContainsKey("IsSelectionAppliedToScopeHierarchy"))
				{
					document.ScopeBinding = atts["IsSelectionAppliedToScopeHierarchy"] == "1" ? ScopeBindings.AffectsScope : ScopeBindings.None;
				}

                if (atts.ContainsKey("ScopeBinding"))
				{
					document.ScopeBinding = (ScopeBindings)int.Parse(atts["ScopeBinding"]);
				}

				if (atts.ContainsKey("IsShowingTooltip"))
				{
					document.IsShowingTooltip = (atts["IsShowingTooltip"] == "1");
				}
			}
		}

		#endregion Deserialization
		
		#endregion Methods 
	}
}
