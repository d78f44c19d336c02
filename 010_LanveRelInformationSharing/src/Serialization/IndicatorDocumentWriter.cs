/*
 * Writes an indicator document to XML under an IndicatorDocument start element. serializeObject
 * wraps the write in a BeginDataSerialization/EndDataSerialization pair. Inside it, it emits the
 * required values, then the custom data, then the history when enabled. serializeRequiredValues
 * adds the widget data and then an IndicatorData element. That element holds the appearance, the
 * optional value mask, the value scopes when SerializeData is on, the scale limits, the gauge
 * ranges and thresholds, and the formatting. For non-gauge indicators, RangeFrom, RangeTo and
 * Multiplier get placeholders of -1, -1 and 1, so those three elements appear for both kinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.Common.ValueMasks;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Serialization
{
	public class IndicatorDocumentWriter : ElementWithHeaderDocumentWriter
	{
		/// <summary>
		/// Defaults to true. When false, DataSourceDiD, PropertiesFormAutoUpdateValues and the
		/// ValueScopes block are left out of the XML.
		/// </summary>
		private bool oSerializeData = true;

		/// <summary>
		/// Serializes history, the same as passing true to the other constructor.
		/// </summary>
		public IndicatorDocumentWriter(string ssid, IndicatorDocument document)
			: base(ssid, document, true)
		{
			StartElement = "IndicatorDocument";
		}

		public IndicatorDocumentWriter(string ssid, IndicatorDocument document, bool shouldSerializeHistory)
			: base(ssid, document, shouldSerializeHistory)
		{
			StartElement = "IndicatorDocument";
		}

#region IInformationElementSerializer Members
       
		protected override void serializeObject(XmlTextWriter xtw)
		{
			BeginDataSerialization();
			// The finally makes EndDataSerialization run even if a write throws, so the Begin/End
			// pair stays balanced.
			try
			{
				serializeRequiredValues(xtw);
				SerializeCustomData(xtw);

				if (ShouldSerializeHistory)
					serializeHistory(xtw);
			}
			finally
			{
				EndDataSerialization();
			}
		}

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
			// The base values are written first, so they come before IndicatorData in the output.
			base.serializeRequiredValues(xtw);
			IndicatorDocument document = ObjectToWrite as IndicatorDocument;

			WidgetSerializator.Serialize(document, xtw);

			// OnSerialization stays true for the whole write and is set back to false at the end
			// of this method.
			document.IndicatorElement.OnSerialization = true;
			xtw.WriteStartElement("IndicatorData");

			xtw.WriteElementString("AppearanceType", document.AppearanceType.ToString());
			xtw.WriteElementString("ValueMaskDecimalPlaces", document.ValueMaskDecimalPlaces.ToString());

			ValueMaskWriter valueMaskWriter = new ValueMaskWriter();
			// The IndicatorValueMask wrapper is written only when a mask exists; otherwise the
			// element is absent.
			if (document.oValueMask != null)
			{
				xtw.WriteStartElement("IndicatorValueMask");
				valueMaskWriter.Serialize(document.oValueMask, xtw);
				xtw.WriteEndElement();
			}

			if (SerializeData)
			{
				IDictionaryEnumerator scopeEnumerator = document.ValueScopes.GetEnumerator();
				SerializationContext sc = null;

				// Without a data source, DataSourceDiD is written empty and sc stays null, so the
				// measured values are serialized with a null context.
				if (document.DataSourceDocument != null)
				{
					xtw.WriteElementString("DataSourceDiD", document.DataSourceDocument.DID);
					sc = SerializationContext;
				}
				else
					xtw.WriteElementString("DataSourceDiD", "");

				xtw.WriteElementString("PropertiesFormAutoUpdateValues", document.PropertiesFormAutoUpdateValues.ToString());

				xtw.WriteStartElement("ValueScopes");
				// Count is written before the entries, so a reader knows how many ValueScope
				// elements follow.
				xtw.WriteElementString("Count", document.ValueScopes.Count.ToString());

				int j = 0;
				while (scopeEnumerator.MoveNext())
				{
					xtw.WriteStartElement("ValueScope");
					xtw.WriteElementString("Description", scopeEnumerator.Key.ToString());
					MeasuredValue measuredValue = null;
					// A scope value is either a MeasuredValue itself or a TimeMeasureStruct that
					// wraps one. The struct is matched by exact type.
					if (scopeEnumerator.Value is MeasuredValue)
					{
						measuredValue = scopeEnumerator.Value as MeasuredValue;
					}
					else if (scopeEnumerator.Value.GetType() == typeof(TimeMeasureStruct))
					{
						measuredValue = ((TimeMeasureStruct)scopeEnumerator.Value).measuredValue;
					}
					xtw.WriteStartElement("MeasuredValue");
					this.AddSerializedXmlString(measuredValue.Serialize(sc, SerializationType.Extended), xtw);
					xtw.WriteEndElement();
					// Values are paired with scopes by position, so the enumerator's nth scope
					// takes Values[n]. When Values is empty, every scope gets "0".
					if (document.IndicatorElement.Values.Length >= 1)
					{
						xtw.WriteElementString("Value", document.IndicatorElement.Values[j++].ToString());
					}
					else
					{
						xtw.WriteElementString("Value", "0");
					}
					
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
			}

			xtw.WriteElementString("MinValue", document.IndicatorElement.MinScale.ToString());
			xtw.WriteElementString("MaxValue", document.IndicatorElement.MaxScale.ToString());

			if (document.IndicatorElement is IGauge)
				xtw.WriteElementString("RangeFrom", (document.IndicatorElement as IGauge).MinRange.ToString());
			else
				xtw.WriteElementString("RangeFrom", "-1");

			if (document.IndicatorElement is IGauge)
				xtw.WriteElementString("RangeTo", (document.IndicatorElement as IGauge).MaxRange.ToString());
			else
				xtw.WriteElementString("RangeTo", "-1");

			if (document.IndicatorElement is IGauge)
				xtw.WriteElementString("Multiplier", (document.IndicatorElement as IGauge).Multiplier.ToString());
			else
				xtw.WriteElementString("Multiplier", "1");

			// Written as "True" or "False" by bool.ToString().
			xtw.WriteElementString("IsGauge", (document.IndicatorElement is IGauge).ToString());
		
			if (document.IndicatorElement is IGauge)
			{
				xtw.WriteStartElement("GaugeData");
				xtw.WriteStartElement("Ranges");
				
				xtw.WriteElementString("RangesSceame", document.RangesSceame);
				// RangesCount comes before the Range entries. Each entry holds one area's Min, Max
				// and two colors, in array order.
				xtw.WriteElementString("RangesCount", (document.IndicatorElement as IGauge).Areas.Length.ToString());
				for (int j = 0; j < (document.IndicatorElement as IGauge).Areas.Length; j++)
				{
					xtw.WriteStartElement("Range");
					xtw.WriteElementString("StartRange", (document.IndicatorElement as IGauge).Areas[j].Min.ToString());
					xtw.WriteElementString("EndRange", (document.IndicatorElement as IGauge).Areas[j].Max.ToString());
					xtw.WriteElementString("StartColor", CommonFunctions.AssignColor("Color", (document.IndicatorElement as IGauge).Areas[j].StartColor));
					xtw.WriteElementString("EndColor", CommonFunctions.AssignColor("Color", (document.IndicatorElement as IGauge).Areas[j].EndColor));
					xtw.WriteEndElement();
				}
				
				xtw.WriteEndElement();

                // The enum is written as its integer value, as AlignText is below.
                xtw.WriteElementString("RangesNumericType", Convert.ToInt32(document.RangesNumericType).ToString());

				xtw.WriteElementString("ShowThreshold", (document.IndicatorElement as IGauge).ShowThreshold.ToString());
				xtw.WriteElementString("StartThresholdIncreament", (document.IndicatorElement as IGauge).StartThresholdIncreament.ToString());
				xtw.WriteElementString("EndThresholdIncreament", (document.IndicatorElement as IGauge).EndThresholdIncreament.ToString());

				xtw.WriteElementString("ThresholdAutoRangeValues", document.ThresholdAutoRangeValues.ToString());
				xtw.WriteEndElement();
			}

			xtw.WriteStartElement("FormatingData");
			xtw.WriteElementString("BackColor", CommonFunctions.AssignColor("Color",document.IndicatorElement.BackColor));
			xtw.WriteElementString("FontColor", CommonFunctions.AssignColor("Color",document.IndicatorElement.IndicatorFontColor));
			xtw.WriteElementString("ValuesFont", CommonFunctions.AssignFont("Font",document.IndicatorElement.IndicatorFont));
			xtw.WriteElementString("BorderColor", CommonFunctions.AssignColor("Color",document.IndicatorElement.BorderColor));
			xtw.WriteElementString("ShowBackHighlight", document.IndicatorElement.ShowBackHighlight.ToString());
			xtw.WriteElementString("AlignText", Convert.ToInt32(document.IndicatorElement.AlignText).ToString());
			// The extra gauge colors and fonts are added inside FormatingData only for gauges.
			if (document.IndicatorElement is IGauge)
			{
				xtw.WriteElementString("MultiplierFontColor",CommonFunctions.AssignColor("Color", (document.IndicatorElement as IGauge).MultiplierFontColor));
				xtw.WriteElementString("MultiplierFont", CommonFunctions.AssignFont("Font", (document.IndicatorElement as IGauge).MultiplierFont));
				xtw.WriteElementString("NiddleColor", CommonFunctions.AssignColor("Color", (document.IndicatorElement as IGauge).NiddleColor));
				xtw.WriteElementString("ScaleBackColor", CommonFunctions.AssignColor("Color", (document.IndicatorElement as IGauge).ScaleBackColor));
				xtw.WriteElementString("ScaleForeColor", CommonFunctions.AssignColor("Color", (document.IndicatorElement as IGauge).ScaleForeColor));
				xtw.WriteElementString("CenterColor", CommonFunctions.AssignColor("Color", (document.IndicatorElement as IGauge).CenterColor));
			}
			// The first call closes FormatingData and the second closes IndicatorData.
			xtw.WriteEndElement();
			xtw.WriteEndElement();
			document.IndicatorElement.OnSerialization = false;
		}

		protected override void GetAttributes(Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);

			IndicatorDocument document = ObjectToWrite as IndicatorDocument;
			// IsInScopeHierarchy is added as "1" or "0" after the base attributes.
			attributes.Add("IsInScopeHierarchy", document.IsInScopeHierarchy ? "1" : "0");

		}

#endregion

		public bool SerializeData
		{
			get { return oSerializeData; }
			set { oSerializeData = value; }
		}

	}
}
