using System.Drawing;
using System.Runtime.Serialization;

namespace Prism.Service.Widgets
{
	/// <summary>
	/// Factor for types of gauges.
	/// </summary>
	[DataContract(Namespace = "http://fenbeno.com/")]
	public class PrismGaugeThreshold
	{
		/// <summary>
		/// Creates new PrismGaugeThreshold instance.
		/// </summary>
		public PrismGaugeThreshold()
		{
		}

		/// <summary>
		/// Creates new PrismGaugeThreshold instance.
		/// </summary>
		/// <param name="startWidth">start width as percent of whole width</param>
		/// <param name="endWidth">end width as percent of whole width</param>
		/// <param name="value">threshold value</param>
		/// <param name="color">color of threshold</param>
		public PrismGaugeThreshold(int startWidth, int endWidth, double value, Color color)
		{
			// Widths are given as percent of the whole width.
			this.StartWidth = startWidth;
			this.EndWidth = endWidth;
			// One value and one color are used for both ends, giving a flat band.
			this.StartValue = this.EndValue = value;
			this.StartColor = this.EndColor = color;
		}

		/// <summary>
		/// Gets/sets start width as percent of whole width
		/// </summary>
		[DataMember(Name = "StartWidth")]
		public double StartWidth { get; set; }

		/// <summary>
		/// Gets/sets end width as percent of whole width
		/// </summary>
		[DataMember(Name = "EndWidth")]
		public double EndWidth { get; set; }

		/// <summary>
		/// Gets/sets threshold start value
		/// </summary>
		[DataMember(Name = "StartValue")]
		public double StartValue { get; set; }

		/// <summary>
		/// Gets/sets threshold end value
		/// </summary>
		[DataMember(Name = "EndValue")]
		public double EndValue { get; set; }

		/// <summary>
		/// Gets/sets threshold start color
		/// </summary>
		[DataMember(Name = "StartColor")]
		public Color StartColor { get; set; }

		/// <summary>
		/// Gets/sets threshold end color
		/// </summary>
		[DataMember(Name = "EndColor")]
		public Color EndColor { get; set; }

		/// <summary>
		/// Gets/sets if automatic value should be used of <see cref="PrismGauge.MinValue"/>
		/// </summary>
		[DataMember(Name = "AutoValue")]
		public bool AutoValue { get; set; }
	}
}
