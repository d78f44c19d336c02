/*
 * Writes a chart document as a Chart element, in the child order the chart reader depends on. That
 * order is SO, widget data, IsStandAlone, an embedded pivot for standalone charts, GridID, display
 * settings, both value masks, component XML, cloned appearance and the data selection.
 * GetAttributes supplies the element's flags as 1 or 0 strings. serializeObject writes the
 * required values, then custom data, then history when it is requested.
 */
using System;
using System.Xml;

using Dundas.Charting.WinControl;

using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.InformationSharing.Serialization
{
	public class ChartDocumentWriter : ElementWithHeaderDocumentWriter
	{
        #region Fields
		/// <summary>
		/// This tag must match the literal SO that the reader checks for.
		/// </summary>
		internal const string _XmlSelectionOrientationNode = "SO";
		SerializationContext oSerializationContext;
        #endregion

		#region Constructors

		public ChartDocumentWriter(string ssid, ChartDocument document) : base(ssid, document)
		{
			StartElement = "Chart";
		}

		public ChartDocumentWriter(string ssid, ChartDocument document, bool shouldSerializeHistory) : base(ssid, document, shouldSerializeHistory)
		{
			StartElement = "Chart";
		}

		#endregion Constructors

        #region Methods 

        #region Serialization
		
		/// <summary>
		/// The attribute order matters because the reader takes these attributes by position, not
		/// by name.
		/// </summary>
		private void AssignFont(string Header, XmlTextWriter xtw, System.Drawing.Font font)
		{
			xtw.WriteStartElement(Header);
			xtw.WriteAttributeString("Name", font.Name);
			xtw.WriteAttributeString("Size", font.Size.ToString());
			xtw.WriteAttributeString("Bold", font.Bold.ToString());
			xtw.WriteAttributeString("Italic", font.Italic.ToString());
			xtw.WriteAttributeString("Underline", font.Underline.ToString());
			xtw.WriteEndElement();
		}

		/// <summary>
		/// The reader takes R, G and B back by position, so this order must be kept.
		/// </summary>
		private void AssignColor(string Header, XmlTextWriter xtw, System.Drawing.Color color)
		{
			xtw.WriteStartElement(Header);
			xtw.WriteAttributeString("R", color.R.ToString());
			xtw.WriteAttributeString("G", color.G.ToString());
			xtw.WriteAttributeString("B", color.B.ToString());
			xtw.WriteEndElement();
		}

		/// <summary>
		/// Booleans are written as 1 or 0, which the reader compares with 1. ScopeBinding is
		/// written as the enum's integer value.
		/// </summary>
		protected override void GetAttributes(System.Collections.Generic.Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);
			ChartDocument document = ObjectToWrite as ChartDocument;
			attributes.Add("ScopeBinding", ((int)document.ScopeBinding).ToString());
			attributes.Add("IsInScopeHierarchy", (document.IsInScopeHierarchy ? "1" : "0"));

			attributes.Add("NT", (document.IsNewTemplateChart ? "1" : "0"));
			attributes.Add("OC", (document.IsOrderingChanged ? "1" : "0"));
			attributes.Add("SCS", (document.IsSeriesColorSet ? "1" : "0"));

			attributes.Add("IsShowingTooltip", (document.IsShowingTooltip ? "1" : "0"));
		}

		protected override void serializeRequiredValues(XmlTextWriter xtw)
		{
            base.serializeRequiredValues(xtw);
            ChartDocument oChartDocument = ObjectToWrite as ChartDocument;
            // The orientation is written as its integer value, which the reader parses and casts
            // back.
            xtw.WriteElementString(_XmlSelectionOrientationNode, ((int)oChartDocument.SelectionOrientation).ToString());
            WidgetSerializator.Serialize(oChartDocument, xtw);
			bool isStandalone = oChartDocument.IsStandAlone;
			xtw.WriteElementString("IsStandAlone", isStandalone.ToString());

			if (isStandalone)
			{
                // The embedded grid must come right after IsStandAlone, where the reader expects
                // it. Its history follows this writer's setting.
                new PivotDocumentWriter(SSID, oChartDocument.LinkedGridDocument as PivotDocument) { ShouldSerializeHistory = ShouldSerializeHistory }.Serialize(xtw);
            }
			
			// An empty GridID is written when the chart has no linked grid.
			xtw.WriteElementString("GridID", oChartDocument.LinkedGridDocument != null ? oChartDocument.LinkedGridDocument.DID : "");
			xtw.WriteElementString("AutoFitText", oChartDocument.AutoFitText.ToString());
			xtw.WriteElementString("ColorScheme", ((int)oChartDocument.ColorScheme).ToString());
			xtw.WriteElementString("HasCustomColors", oChartDocument.HasCustomColors.ToString());
			xtw.WriteElementString("IsDummyData", oChartDocument.IsDummyData.ToString());
			xtw.WriteElementString("ChartType", oChartDocument.ChartElementType.ToString());
			ValueMaskWriter valueMaskWriter;
			valueMaskWriter = new ValueMaskWriter();
			// Both mask elements are always written, even when empty, because the reader steps
			// over an empty element with a single read.
			xtw.WriteStartElement("ValueMaskYAxis");

			if (oChartDocument.oValueMask != null)
			{
                valueMaskWriter.Serialize(oChartDocument.oValueMask, xtw);
			}

			xtw.WriteEndElement();

			valueMaskWriter = new ValueMaskWriter();
			xtw.WriteStartElement("ValueMaskY2Axis");

			if (oChartDocument.oValueMaskY2 != null)
			{
                valueMaskWriter.Serialize(oChartDocument.oValueMaskY2, xtw);
			}

			xtw.WriteEndElement();

			xtw.WriteElementString("IsNullViewUpdated", oChartDocument.IsNullViewUpdated.ToString());

			//Serializing components
			xtw.WriteStartElement("ComponentsSerialization");

			// A live chart element is saved in full through its serializer, and the view's host is
			// then passed MakeDirty(false). Without a live element, the XML held from reading is
			// written back with the COMPONENT_XML_TAG prefix the reader added removed.
			if (oChartDocument.ChartElement != null)
			{
                oChartDocument.ChartElement.Serializer.Content = SerializationContent.All;
                oChartDocument.ChartElement.Serializer.NonSerializableContent = "";

                oChartDocument.ChartElement.Serializer.Save(xtw);

				if (oChartDocument.View != null)
				{
					(oChartDocument.View.Host as GraphicElementBase).MakeDirty(false);
				}
			}
			else if (oChartDocument.SerializationContent != null && oChartDocument.SerializationContent.Length > 0)
			{
                AddSerializedXmlString(oChartDocument.SerializationContent.ToString().Replace(oChartDocument.COMPONENT_XML_TAG, ""), xtw);
			}

			xtw.WriteEndElement();

			xtw.WriteStartElement("ClonedAppearanceSerialization");
			LanveRel.InformationSharing.CanvasViews.Sheet.ChartView.SaveClonedSeriesAppearance(xtw, oChartDocument);
			xtw.WriteEndElement();

            // The selection is written last, because the reader checks for it only after
            // ClonedAppearanceSerialization.
            oChartDocument.DataSelection.Serialize(xtw);
		}

		/// <summary>
		/// This order mirrors the reader: required values, then custom nodes, then history.
		/// </summary>
		protected override void serializeObject(XmlTextWriter xtw)
		{
			serializeRequiredValues(xtw);
			SerializeCustomData(xtw);

			if (ShouldSerializeHistory)
			{
				serializeHistory(xtw);
			}
		}

		#endregion Serialization

        #endregion Methods

        #region Properties

		public SerializationContext Context
		{
			get { return oSerializationContext; }
			set { oSerializationContext = value; }
		}

		#endregion Properties
	}
}
