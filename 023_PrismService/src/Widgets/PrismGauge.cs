using Prism.Runtime.Common.ValueMasks;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System;

namespace Prism.Service.Widgets
{
	/// <summary>
	/// Factor for types of gauges.
	/// </summary>
	[DataContract(Namespace = "http://fenbeno.com/")]
	public class PrismGauge
	{
		/// <summary>
		/// Creates new PrismGauge instance.
		/// </summary>
		public PrismGauge()
		{
			// Defaults: range 0 to 100 with value 50 and multiplier 1; thresholds start empty.
			this.Kind = PrismGaugeKind.Circular;
			this.NumericSkin = PrismNumericGaugeSkin.Simple;
			this.Theme = "Default";
			this.MinValue = 0;
			this.MaxValue = 100;
			this.Value = 50;
			this.Multiplier = 1;
			this.ShowThreshold = false;
			this.ThresholdAutoRangeValues = false;
			this.StartThresholdIncrement = 1;
			this.EndThresholdIncrement = 1;
			this.BackColor = Color.White;
			this.ForeColor = Color.Black;
			this.ThemeColor = Color.Blue;
			// The "0.##" format gives at most two decimals, so 12.345 shows as 12.35 and 12 shows
			// as 12.
			this.NumericFormattingString = "0.##";
			// Starts as an empty list so callers can add items without a null check.
			// Deserialization can still replace it.
			this.Thresholds = new List<PrismGaugeThreshold>();
		}

		/// <summary>
		/// Gets/sets gauge kind
		/// </summary>
		[DataMember(Name = "Kind")]
		public PrismGaugeKind Kind { get; set; }

		/// <summary>
		/// Gets/sets gauge numeric skin kind
		/// </summary>
		[DataMember(Name = "NumericSkin")]
		public PrismNumericGaugeSkin NumericSkin { get; set; }

		/// <summary>
		/// Gets/sets gauge theme
		/// </summary>
		[DataMember(Name = "Theme")]
		public string Theme { get; set; }

		/// <summary>
		/// Gets/sets gauge style (json string)
		/// </summary>
		[DataMember(Name = "Style")]
		public string Style { get; set; }

		/// <summary>
		/// Gets/sets indicator type - PointerIndicator or NotchIndicator
		/// </summary>
		[DataMember(Name = "Type")]
		public string IndicatorType { get; set; }

		/// <summary>
		/// Gets/sets minimum number of immediate display
		/// </summary>
		[DataMember(Name = "MinValue")]
		public double MinValue { get; set; }

		/// <summary>
		/// Gets/sets maximum number of immediate display
		/// </summary>
		[DataMember(Name = "MaxValue")]
		public double MaxValue { get; set; }

		/// <summary>
		/// Gets/sets gauge value
		/// </summary>
		[DataMember(Name = "Value")]
		public double Value { get; set; }

		/// <summary>
		/// Gets/sets factor ton number of gauge value 
		/// </summary>
		[DataMember(Name = "Multiplier")]
		public double Multiplier { get; set; }

		/// <summary>
		/// Gets/sets if show gauge thresholds
		/// </summary>
		[DataMember(Name = "ShowThreshold")]
		public bool ShowThreshold { get; set; }

		/// <summary>
		/// Gets/sets if use automatic calculation for thresholds
		/// </summary>
		[DataMember(Name = "ThresholdAutoRangeValues")]
		public bool ThresholdAutoRangeValues { get; set; }

		/// <summary>
		/// Gets/sets step size for thresholds start value
		/// </summary>
		[DataMember(Name = "StartThresholdIncrement")]
		public double StartThresholdIncrement { get; set; }

		/// <summary>
		/// Gets/sets step size for thresholds end value
		/// </summary>
		[DataMember(Name = "EndThresholdIncrement")]
		public double EndThresholdIncrement { get; set; }

		/// <summary>
		/// Gets/sets gauge thresholds
		/// </summary>
		[DataMember(Name = "Thresholds")]
		public List<PrismGaugeThreshold> Thresholds { get; set; }

		/// <summary>
		/// Gets/sets background color
		/// </summary>
		[DataMember(Name = "BackColor")]
		public Color BackColor { get; set; }

		/// <summary>
		/// Gets/sets gauge color
		/// </summary>
		[DataMember(Name = "ForeColor")]
		public Color ForeColor { get; set; }

		/// <summary>
		/// Gets/sets border color
		/// </summary>
		[DataMember(Name = "BorderColor")]
		public Color BorderColor { get; set; }

		/// <summary>
		/// Gets/sets theme color
		/// </summary>
		[DataMember(Name = "ThemeColor")]
		public Color ThemeColor { get; set; }

		/// <summary>
		/// Gets/sets value for decimal counter 
		/// </summary>
		[DataMember(Name = "ValueMaskDecimalPoints")]
		public string ValueMaskDecimalPoints { get; set; }

		/// <summary>
		/// Gets/sets if usage of thousand separator
		/// </summary>
		[DataMember(Name = "ValueMaskUseThousandSep")]
		public string ValueMaskUseThousandSep { get; set; }

		/// <summary>
		/// Gets/sets value for negative result representation
		/// </summary>
		[DataMember(Name = "ValueMaskNegativePattern")]
		public string ValueMaskNegativePattern { get; set; }

		/// <summary>
		/// Gets/sets value for value mask category
		/// </summary>
		[DataMember(Name = "ValueMaskCategory")]
		public string ValueMaskCategory { get; set; }

		/// <summary>
		/// Gets/sets number mask instance
		/// </summary>
		[DataMember(Name = "NumberMask")]
		public NumberMask NumberMask { get; set; }

		/// <summary>
		/// Gets/sets formatting string
		/// </summary>
		[DataMember(Name = "NumericFormattingString")]
		public string NumericFormattingString { get; set; }

		/// <summary>
		/// change gauge style by gauge group kind (all widgets in same group - have same appearance)
		/// </summary>
		/// <param name="newKind">New gauge style kind</param>
		public void ChageMainStyle(PrismGaugeKind newKind)
		{
			// Changes only Kind; the other style settings stay as they are.
			this.Kind = newKind;
		}

		/// <summary>
		/// Serializes gauge in to JSON.
		/// </summary>
		/// <param name="gauge">Gauge instance to serialize.</param>
		/// <returns>Gauge representation using JSON.</returns>
		public static string Serialize(PrismGauge gauge)
		{
			// Known types for the serializer. This list must match the one in Deserialize, or
			// round trips fail for these types.
			List<Type> types = new List<Type>(
				new[]{
					typeof(PrismGauge),
					typeof(PrismGaugeKind),
					typeof(PrismGaugeThreshold),
					typeof (NumberMask),
					typeof(FontStyle),
					typeof(GraphicsUnit),
					typeof(Color),
					typeof(Font),
					typeof(DateTime)});

			// The output is DataContract XML, not JSON, despite the method's doc comment.
			DataContractSerializer serializer = new DataContractSerializer(gauge.GetType(), types);

			string result = null;

			using (var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, gauge);
				// The UTF-8 text matches the encoding that Deserialize uses.
				result = Encoding.UTF8.GetString(stream.ToArray());
			}

			return result;
		}

		/// <summary>
		/// Deserializes gauge from json string.
		/// </summary>
		/// <param name="json">JSON string to deserialize.</param>
		/// <returns>Deserialized PrismGauge instance.</returns>
		public static PrismGauge Deserialize(string json)
		{
			// This instance is used only for its type; ReadObject replaces it with the result.
			PrismGauge result = new PrismGauge();

			List<Type> types = new List<Type>(
				new[]{
					typeof(PrismGauge),
					typeof(PrismGaugeKind),
					typeof(PrismGaugeThreshold),
					typeof (NumberMask),
					typeof(FontStyle),
					typeof(GraphicsUnit),
					typeof(Color),
					typeof(Font),
					typeof(DateTime)});

			using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
			{
				DataContractSerializer deserializer = new DataContractSerializer(result.GetType(), types);
				// DataContractSerializer does not run constructors, so members missing from the
				// input keep CLR defaults (0, null), not the constructor's defaults.
				result = (PrismGauge)deserializer.ReadObject(ms);
			}

			return result;
		}
	}
}
