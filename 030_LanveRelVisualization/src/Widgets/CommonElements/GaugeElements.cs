using System;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prism.Runtime.Common.ValueMasks;
using Prodige.Drawing;

namespace LanveRel.Visualization.Widgets.CommonElements
{
	#region ScaleElement
	public class CommonScaleElement:Composite,IIndicatorElement
	{
		/// <summary>
		/// Represents scale's back color
		/// </summary>
		protected System.Drawing.Color oScaleBackColor;

		/// <summary>
		/// Represents scale's color
		/// </summary>
		protected System.Drawing.Color oScaleForeColor;

		/// <summary>
		/// Font attribute applicable for scale
		/// </summary>
		protected System.Drawing.Font oScaleFont;

		/// <summary>
		/// Represents color of scale
		/// </summary>
		protected System.Drawing.Color oScaleColor;

		/// <summary>
		/// Represents min tick interval of scale
		/// </summary>
		protected int oMinTickInterval;

		/// <summary>
		/// Represents max tick interval of scale
		/// </summary>
		protected int oMaxTickInterval;

		/// <summary>
		/// Represents min value of scale
		/// </summary>
		protected float oMinScale;

		/// <summary>
		/// Represents max value of scale
		/// </summary>
		protected float oMaxScale;

		/// <summary>
		/// Represents needle color of scale
		/// </summary>
		protected System.Drawing.Color oNiddleColor;
		/// <summary>
		/// Represents scale tick's type
		/// </summary>
		protected TickType oTickType;
		/// <summary>
		/// Represents scale tick's length
		/// </summary>
		protected ScaleLength oScaleLength = ScaleLength.Middle;
		/// <summary>
		/// Holds the refernce of the path arc/line to be used to place the elements
		/// </summary>
		PathShape oScaleShape = null;
		/// <summary>
		/// Gets or sets the scale shape to be used in the gauge
		/// </summary>
		public PathShape ScaleShape
		{
			get
			{
				return oScaleShape;
			}
			set
			{
				oScaleShape = value;
			}
		}

		protected IValueMask maskValue;

		public IValueMask MaskValue
		{
			set
			{
				maskValue = value;
			}
		}
		
		/// <summary>
		/// Represents scale tick's height
		/// </summary>
		protected int oScaleTickHeight;
		/// <summary>
		/// Gets or Sets back color of scale
		/// </summary>
		public System.Drawing.Color ScaleBackColor
		{
			get
			{
				return oScaleBackColor;
			}
			set
			{
				oScaleBackColor = value;
			}

		}

		/// <summary>
		/// Gets or Sets forecolor of scale
		/// </summary>
		public System.Drawing.Color ScaleForeColor
		{
			get
			{
				return oScaleForeColor;
			}
			set
			{
				oScaleForeColor = value;
			}

		}

		/// <summary>
		/// Gets or Sets font of scale
		/// </summary>
		public System.Drawing.Font ScaleFont
		{
			get
			{
				return oScaleFont;
			}
			set
			{
				if(value != null)
					oScaleFont = value;
			}

		}

		/// <summary>
		/// Gets or Sets color of different parts of scale
		/// </summary>
		public System.Drawing.Color ScaleColor
		{
			get
			{
				return oScaleColor;
			}
			set
			{
				oScaleColor = value;
			}

		}

		/// <summary>
		/// Gets or Sets minimum tick interval
		/// </summary>
		public int MinTickInterval
		{
			get
			{
				return oMinTickInterval;
			}
			set
			{
				oMinTickInterval = value;
			}

		}

		/// <summary>
		/// Gets or Sets maximum tick interval
		/// </summary>
		public int MaxTickInterval
		{
			get
			{
				return oMaxTickInterval;
			}
			set
			{
				oMaxTickInterval = value;
			}

		}

		/// <summary>
		/// Gets or Sets minimum scale's value
		/// </summary>
		public float MinScale
		{
			get
			{
				return oMinScale;
			}
			set
			{
				if(value < MaxScale)
					oMinScale = value;
			}

		}

		/// <summary>
		/// Gets or Sets maximum scale's value
		/// </summary>
		public float MaxScale
		{
			get
			{
				return oMaxScale;
			}
			set
			{
				if(value > MinScale)
					oMaxScale = value;
			}
		}

		/// <summary>
		/// Gets or Sets color of mini tick
		/// </summary>
		public System.Drawing.Color NiddleColor
		{
			get
			{
				return oNiddleColor;
			}
			set
			{
				oNiddleColor = value;
			}

		}

		/// <summary>
		/// Gets or Sets length of scale tick
		/// </summary>
		public ScaleLength ScaleLength
		{
			get
			{
				return oScaleLength;
			}
			set
			{
				oScaleLength = value;
			}

		}


		/// <summary>
		/// Gets or Sets height/length of scale's tick
		/// </summary>
		public int TickHeight
		{
			get
			{
				return oScaleTickHeight;
			}
			set
			{
				oScaleTickHeight = value;
			}

		}

		/// <summary>
		/// Only a bound that falls outside the current range is replaced. A new value inside the
		/// range leaves that bound unchanged, so the range can widen here but never narrow.
		/// </summary>
		public void SetMinMaxScale(float newMinValue,float newMaxValue)
		{
			if(newMinValue < newMaxValue)
			{
				if(!(oMinScale <= newMinValue && oMaxScale >= newMinValue))
					oMinScale = newMinValue;
				if(!(oMinScale <= newMaxValue && oMaxScale >= newMaxValue))
					oMaxScale = newMaxValue;
			}
		}

		#region IGaugeElement Members
		public float oMultiplier;
		public float Multiplier
		{
			get
			{
				return oMultiplier;
			}
			set
			{
				oMultiplier = value;
			}
		}

		public TickType TickType
		{
			get
			{
				return oTickType;
			}
			set
			{
				oTickType = value;
			}
		}

		/// <summary>
		/// Gets the distance corressponding to the given value
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float GetMovmentPosition(float value)
		{
			float maxyrange = MaxScale * Multiplier;
			float minyrange = MinScale * Multiplier;
			float ydiff =maxyrange - minyrange;
			float ydah =oScaleShape.PathInterpolator.Length;
			return ((value - minyrange) * ydah )/ ydiff;
			
		}




		#endregion
	}
	#endregion


	#region NeedleElement
	public class CommonNeedleElement:Composite,IIndicatorElement
	{
		CommonScaleElement oCommonScaleElement;

		#region IGaugeElement Members

		/// <summary>
		/// Gets the distance corressponding to the given value
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float GetMovmentPosition(float value)
		{
			if(oCommonScaleElement == null)
				oCommonScaleElement = Parent as CommonScaleElement;
			
			return ((value - oCommonScaleElement.MinScale) * oCommonScaleElement.ScaleShape.PathInterpolator.Length)/(oCommonScaleElement.MaxScale - oCommonScaleElement.MinScale);
		}

		public float GetCorrossPondingValue( int distanceX, int distanceY)
		{
			return 0f;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// The clone shares its vertex shapes with the original rather than copying them. Tag,
		/// Visible and position are not carried over.
		/// </summary>
		public override Element Clone()
		{
			CommonNeedleElement oNeedle = new CommonNeedleElement();
			for(int i =0;i<this.RootVertices.Count;i++)
			{
				oNeedle.RootVertices.Add(this.RootVertices[i] as Shape);
			}
			oNeedle.Type = this.Type;
			oNeedle.Rotation = this.Rotation;
			oNeedle.Width = this.Width;
			oNeedle.Height = this.Height;
			return oNeedle;
		}

		#endregion
	}
	#endregion
}
