/*
 * Holds a gauge's values, scale range and needle elements, and places those needles along the path
 * shape of its CommonScaleElement. Setting Values keeps each previous value as a fraction of full
 * scale (MaxScale × Multiplier) in oOldValues. UpdateElementDisplay then converts each value to a
 * distance along the scale path through GetMovmentPosition. Circular gauges rotate the needle;
 * other gauges place a clone of it on the path. With Animation on, a circular needle moves one
 * degree per call, and the return value reports whether any needle remains unsettled.
 * ResetAllNeedles and UpdateElementDisplay read oCommonScaleElement without a null check, so it
 * must be assigned first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Prodige.Drawing;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.Visualization.Widgets.CommonElements
{
	public class Gauge : Picture,IGauge,IIndicator
	{
		/// <summary>
		/// Starts empty, and the Values setter ignores null, so Values never returns null.
		/// </summary>
		protected double[] oValues = new double[]{};
		protected double[] oOldValues = new double[]{};
		protected SelectedElements oSelectedElements;
		protected string[] oTextValues;
		/// <summary>
		/// Default full scale is 100 with a multiplier of 1.
		/// </summary>
		float oMaxScale=100,oMultiplier=1;
		
		#region Protected Variables
		private bool oAnimate;
		private bool oOnSerialization;
		private bool oShowBackHighlight = true;
		private string oCaption;
		private string oName;
		/// <summary>
		/// Expected to hold CommonNeedleElement instances; entries are cast with 'as', so any other
		/// type becomes null in the loops below.
		/// </summary>
		ArrayList oCommonNeedleElements = new ArrayList();
		#endregion
		
		#region Constructor 
		public Gauge()
		{
		}
		#endregion
		#region Properties


		
		/// <summary>
		/// The getter always reports Bottom, and assignments are ignored.
		/// </summary>
		public Prism.Runtime.Base.TextAlignment AlignText
		{
			get 
			{
				return Prism.Runtime.Base.TextAlignment.Bottom;
			}
			set 
			{
			}
		}

		public bool Animation
		{
			get 
			{
				return oAnimate;
			}
			set 
			{
				oAnimate = value;
			}
		}

		public string Caption
		{
			get 
			{
				return oCaption;
			}
			set 
			{
				oCaption = value;
			}
		}

		public bool OnSerialization
		{
			get 
			{
				return oOnSerialization;
			}
			set 
			{
				oOnSerialization = value;
			}
		}


		public string Name
		{
			get 
			{
				return oName;
			}
			set 
			{
				oName = value;
			}
		}

		

		public string[] TextValues
		{
			set 
			{
				oTextValues = value;
			}
		}


		public double[] Values
		{
			get { return oValues;}
			set 
			{
				// A null assignment is ignored and the previous values stay in place.
				if (value != null)
				{
					{
						// The old array is sized to the new one and indexed by it. Entries beyond
						// the end of the previous oValues start from zero.
						if( oValues != null && oValues.Length > 0 )
						{
							oOldValues = new double[value.Length];
							for (int dloop=0; dloop < oOldValues.Length; dloop++)
							{
								// A multiplier of zero or below is treated as 1 here. Example:
								// MaxScale 100, Multiplier 2 and a previous value of 50 give an
								// old fraction of 50/200 = 0.25.
								float mul = Multiplier > 0 ? Multiplier : 1;
								// When the incoming value exceeds full scale, the old entry is set
								// to 1, whatever the previous value was.
								if( value[dloop] / (oMaxScale * mul) > 1)
								{
									oOldValues[dloop] = 1;
								}
								else
								{
									oOldValues[dloop] = dloop < oValues.Length ? oValues[dloop]/(oMaxScale * mul) : 0;
								}
							}
						}
						else
						{
							// On the first assignment, every old fraction is 0, so animation
							// direction is judged from the bottom of the scale.
							oOldValues = new double[value.Length];
							for (int dloop=0; dloop < oOldValues.Length; dloop++)
							{
								oOldValues[dloop] = 0;
							}
						}
					}
					// Copied into a new array, so later edits to the caller's array do not change
					// the gauge.
					oValues = new double[value.Length];
					value.CopyTo(oValues,0);
				}
			}
		}

		#endregion
		
		public void SetThemeType(ThemeType theme)
		{
		}

		/// <summary>
		/// Repaints this widget
		/// </summary>
		public void RepaintIndicator()
		{
			// Paints only once the base Picture has a canvas; the canvas is assumed to be a
			// VGCanvasWrapper.
			Prodige.Drawing.Canvas canvas = base.GetCanvas();

			if(canvas != null)
				(canvas as VGCanvasWrapper).VGPaint();
		}

		public virtual Color MultiplierFontColor
		{
			get
			{
				return Color.Empty;
			}
			set
			{
			}
		}

		public virtual Font MultiplierFont
		{
			get
			{
				return DrawingConstants.DefaultFont;
			}
			set
			{
			}
		}

		public virtual IValueMask ValueMask
		{
			set
			{
				// The mask is only forwarded to the scale element and is not stored on the gauge.
				if(oCommonScaleElement != null)
					oCommonScaleElement.MaskValue = value;
			}
		}



		public virtual Color CenterColor
		{
			get
			{
				return oCenterColor;
			}
			set
			{
				oCenterColor = value;
			}
		}


		public virtual Color ScaleBackColor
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

		public virtual Color ScaleForeColor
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

		public virtual Color NiddleColor
		{
			get
			{
				return oNiddleColor;
			}
			set
			{
			}
		}

		
		private bool oShowThreshold = true;
		public bool ShowThreshold
		{
			get
			{
				return oShowThreshold;
			}
			set
			{
				oShowThreshold = value;
			}
		}

		bool oAutoThreshold = true;

		/// <summary>
		/// Both setters accept only non-negative values, so the -1 default cannot be assigned back
		/// through the property.
		/// </summary>
		float oStartThresholdIncreament = 10, oEndThresholdIncreament = -1;

		public float StartThresholdIncreament
		{
			get
			{
				return oStartThresholdIncreament;
			}
			set
			{
				if (value >= 0)
					oStartThresholdIncreament = value;
			}
		}


		public float EndThresholdIncreament
		{
			get
			{
				return oEndThresholdIncreament;
			}
			set
			{
				if(value >= 0)
					oEndThresholdIncreament = value;
			}
		}

		private Color oBackColor;
		private Color oFontColor;
		private Color oBorderColor;
		private Font oValuesFont;
		protected Color oNiddleColor;
		protected bool oErrorState = false;
		
		/// <summary>
		/// Represents scale's color
		/// </summary>
		protected Color oScaleForeColor;
		/// <summary>
		/// Represent scale's back color
		/// </summary>
		protected Color oScaleBackColor;
		/// <summary>
		/// Represents center's color of gauge
		/// </summary>
		protected Color oCenterColor;
		/// <summary>
		/// Represents common scale element for the gauge
		/// </summary>
		protected CommonScaleElement oCommonScaleElement;

		#region Protected Event's and Methods

		public void ResetAllNeedles()
		{
			for(int index =0;index<oCommonNeedleElements.Count;index++)
			{
				CommonNeedleElement commonNeedleElement = oCommonNeedleElements[index] as CommonNeedleElement;
				// For circular gauges, the needle is rotated to the path tangent at MinScale, less
				// 90 degrees. Other gauges move the needle along the path by the matching fraction
				// of its length.
				if(this is ICircularGauge)
				{
					// Distance is (value − Min×Mult) × pathLength / ((Max − Min) × Mult). Example:
					// Min 0, Max 100, Mult 1 and path length 200 put a value of 25 at distance 50.
					float position = oCommonScaleElement.GetMovmentPosition(MinScale);
					float angle = (float)oCommonScaleElement.ScaleShape.PathInterpolator.PositionAtLength(position).TangentAngle-90;
					commonNeedleElement.Rotation = angle;
					this.Invalidate();
				}
				else
				{
					float maxposition = oCommonScaleElement.GetMovmentPosition(MinScale);
					// Dividing by the path length gives the 0–1 fraction that PathRelativeMove
					// takes.
					float relativeposition = maxposition / oCommonScaleElement.ScaleShape.PathInterpolator.Length;
					commonNeedleElement.PathRelativeMove(oCommonScaleElement.ScaleShape,relativeposition,false);
				}
			}
		
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets or sets the common scale element of the gauge.
		/// </summary>
		public CommonScaleElement CommonScaleElement
		{
			get
			{
				return oCommonScaleElement;
			}
			set
			{
				// A null assignment is ignored, so once set, the scale element can only be
				// replaced.
				if(value != null)
					oCommonScaleElement = value;
			}
		}

		/// <summary>
		/// Gets or sets the needle element of the widget.
		/// </summary>
		public ArrayList CommonNeedleElements
		{
			get
			{
				return oCommonNeedleElements;
			}
			set
			{
				if(value != null)
					oCommonNeedleElements = value;
			}
		}

		public IIndicatorElement[] IndicatorElements
		{
			get
			{
				// Sized to all child elements, so any child that is not an IIndicatorElement
				// appears as a null entry.
				IIndicatorElement[] elements = new IIndicatorElement[Elements.Count];
				IEnumerator oEn = Elements.GetEnumerator();
				int count = 0;
				while(oEn.MoveNext())
				{
					elements[count++] = oEn.Current as IIndicatorElement;
				}
				return elements;
			}
		}
		
		/// <summary>
		/// Min scale of the gauge
		/// </summary>
		private float oMinScale = 0;
		public virtual float MinScale
		{
			get
			{
				return oMinScale;
			}
			set
			{
				// A new minimum is accepted only if it is below the current maximum. Example: to
				// move from 0–100 to 200–300, set MaxScale to 300 first; setting MinScale to 200
				// first is rejected.
				if(value < oMaxScale)
				{
				oMinScale = value;
				if(DesignMode)
					UpdateView();
			}
			}
		}


		public virtual float MaxScale
		{
			get
			{
				return oMaxScale;
			}
			set
			{
				if (value > oMinScale)
				{
					oMaxScale = value;
					if (DesignMode)
						UpdateView();
				}
			}
		}

		float oMinRange;
		public float MinRange
		{
			get
			{
				return oMinRange;
			}
			set
			{
				// Both range bounds start at 0, so while MaxRange is 0 only a negative MinRange is
				// accepted. Set MaxRange first when raising both. Unlike the scale setters, these
				// refresh the view in all modes.
				if (value < oMaxRange)
				{
					oMinRange = value;
					UpdateView();
				}
			}
		}

		float oMaxRange;
		public float MaxRange
		{
			get
			{
				return oMaxRange;
			}
			set
			{
				if (value > oMinRange)
				{
					oMaxRange = value;
					UpdateView();
				}
			}
		}

		float oMinPin;
		public float MinPin
		{
			get
			{
				return oMinPin;
			}
			set
			{
				oMinPin = value;
			}
		}

		float oMaxPin;
		public float MaxPin
		{
			get
			{
				return oMaxPin;
			}
			set
			{
				oMaxPin = value;
			}
		}


		float oMajorScale;
		public float MajorScale
		{
			get
			{
				return oMajorScale;
			}
			set
			{
				oMajorScale = value;
			}
		}

		float oMinorScale;
		public float MinorScale
		{
			get
			{
				return oMinorScale;
			}
			set
			{
				oMinorScale = value;
			}
		}

		float oMarkerPoint;
		public float MarkerPoint
		{
			get
			{
				return oMarkerPoint;
			}
			set
			{
				oMarkerPoint = value;
			}
		}



		bool oLightIndicator = false;
		public bool LightIndicator
		{
			get
			{
				return oLightIndicator;
			}
			set
			{
				oLightIndicator = value;
			}
		}

		bool oNumericsPlacmentInside = false;
		public bool NumericsPlacmentInside
		{
			get
			{
				return oNumericsPlacmentInside;
			}
			set
			{
				oNumericsPlacmentInside = value;
			}
		}

		bool oRangeAreasPlacmentInside = false;
		public bool RangeAreasPlacmentInside
		{
			get
			{
				return oRangeAreasPlacmentInside;
			}
			set
			{
				oRangeAreasPlacmentInside = value;
			}
		}


		RangeArea[] oRangeAreas = null;
		public RangeArea[] Areas
		{
			get
			{
				return oRangeAreas;
			}
			set
			{
				oRangeAreas = value;
				if (DesignMode)
				{
					UpdateView();
				}
			}
		}

		public float Multiplier
		{
			get
			{
				return oMultiplier;
			}
			set
			{
				// Stored even when zero or negative; the Values setter and UpdateElementDisplay
				// substitute 1 for such values, and the scale element gets the raw value.
				oMultiplier = value;
				if (oCommonScaleElement != null)
				{
					oCommonScaleElement.Multiplier = value;
				}
				if (DesignMode)
				{
					UpdateView();
				}
			}
		}



		#endregion
		/// <summary>
		/// Select the Needle.
		/// </summary>
		protected virtual void SelectNeedle()
		{
			// Each needle gets a selection rectangle centred halfway along a two-point line. The
			// line follows the needle's bottom edge and takes the needle's rotation.
			for(int i=0;i<CommonNeedleElements.Count;i++)
			{
				SelectRectangle selectionRect = new SelectRectangle();
				Element element =(CommonNeedleElements[i] as Element);
				double h = (CommonNeedleElements[i] as Element).Width;
				
				Prodige.Drawing.Polyline line = new Prodige.Drawing.Polyline();
				line.TransformationReference = TransformationReference.LeftTop;
				line.Points.Add(element.LeftBottom);
				line.Points.Add(element.RightBottom);
				
				
				
				selectionRect.Visible = true;
				line.Rotation  = element.Rotation;
				// Shifting by half the rectangle's size centres it on the path point instead of
				// placing its corner there.
				selectionRect.TranslationX = -1 *selectionRect.Width/2;
				selectionRect.TranslationY = -1 *selectionRect.Height/2;
				selectionRect.PathRelativeMove(line,0.50f,true);

				// ClearNeedleSelection matches on this tag to remove the rectangle later.
				selectionRect.Tag = "ItemSelection";

				this.Elements.Add(selectionRect);
			}
		}

		protected void ClearNeedleSelection()
		{
			// Matches are collected first and removed afterwards, so Elements is not changed while
			// it is being indexed.
			ArrayList children = new ArrayList();
			
			for(int i=0;i< Elements.Count;i++)
			{
				if(Elements[i].Tag!= null && Elements[i].Tag.ToString().Equals("ItemSelection"))
				{
					children.Add(Elements[i]);
				}
				
			}
			while(children.Count > 0)
			{
				this.Elements.Remove(children[0] as Element);
				children.RemoveAt(0);
			}
		}

	

		/// <summary>
		/// Elements Display on every fresh data
		/// </summary>
		public virtual bool UpdateElementDisplay()
		{
			// Counts the needles not yet settled; a needle is subtracted when it is placed or has
			// reached its angle. Hidden needles are never subtracted, so any hidden needle makes
			// the method return true.
			int size = oCommonNeedleElements.Count;
			for(int i=0;i<oCommonNeedleElements.Count;i++)
			{
				CommonNeedleElement commonNeedleElement = oCommonNeedleElements[i] as CommonNeedleElement;
				// With no values, the first needle still shows, at the position for value 0. An
				// error state hides every needle.
				if( i >= Math.Max(Values.Length, 1) || oErrorState)

				{
					commonNeedleElement.Visible = false;
				}
				else
				{
					commonNeedleElement.Visible = true;
					if(this is ICircularGauge)
					{
						float position = oCommonScaleElement.GetMovmentPosition(Values.Length >0 ? (float)Values[i] : 0);
						float multiplier = oMultiplier > 0 ? oMultiplier : 1;
						float maxposition = oCommonScaleElement.GetMovmentPosition(MaxScale*multiplier);
						float minposition = oCommonScaleElement.GetMovmentPosition(MinScale*multiplier);
						var pos =oCommonScaleElement.ScaleShape.PathInterpolator.PositionAtLength(position);
						float angle = (float)pos.TangentAngle-90;
						var posmin =oCommonScaleElement.ScaleShape.PathInterpolator.PositionAtLength(minposition);
						var maxtan=oCommonScaleElement.ScaleShape.PathInterpolator.PositionAtLength(maxposition).TangentAngle;
						// Rotation is brought back into the 0–360 range so it can be compared with
						// the target angle.
						if(commonNeedleElement.Rotation>= 360)
						{
							commonNeedleElement.Rotation=0;
						}
						// The target is wrapped into the same range. Example: a tangent of 30
						// gives 30 − 90 = −60, which becomes 300.
						if(angle<0)
						{
							angle +=360;
						}
						if(commonNeedleElement.Rotation == 360)
						{
							commonNeedleElement.Rotation=0;
						}

						// Without animation, the needle jumps straight to the target and counts as
						// settled.
						if(!Animation )
						{
				            
							commonNeedleElement.Rotation = angle;
							size--;
						}
						else if((int)commonNeedleElement.Rotation == (int)angle)
						{
							// Arrival compares whole degrees only. Example: rotations of 300.4 and
							// 300.9 both count as 300.
							size--;
						}
						else
						{
							// The needle steps +1 degree when the old fraction is at or below the
							// new one, and −1 otherwise. Example: full scale 100, old fraction 0.2
							// and a new value of 50 give digit 0.5, so the step is +1.
							float digit ;
							if(Values[i]/(oMaxScale*multiplier) > 1)
							{
								digit = 1;
							}
							else
							{
								digit = (float)Values[i]/(oMaxScale*multiplier);
							}
							float oldval = i < oOldValues.Length ? (float)oOldValues[i] : 0;
							commonNeedleElement.Rotation += oldval <= digit ? 1 : -1;
                             // Keeps rotation non-negative after a backward step from 0.
                             if (commonNeedleElement.Rotation < 0)
                                 commonNeedleElement.Rotation += 360.0f; 
						}
					}
					else
					{
						// The fraction is measured from the path's end. Example: path length 200
						// and distance 50 give 1 − 0.25 = 0.75.
						float position = oCommonScaleElement.GetMovmentPosition(Values.Length>0 ? (float)Values[i] : 0);
						float relativeposition = 1-(position/oCommonScaleElement.ScaleShape.PathInterpolator.Length);

						
						
						// The original needle stays hidden as a template. A tagged clone is placed
						// on the scale, after every existing element tagged "Needle_Tag" has been
						// removed from the scale.
						Element c =  commonNeedleElement.Clone();
						commonNeedleElement.Visible = false;
						c.Visible = true;
						c.Tag = "Needle_Tag";
						c.PathRelativeMove(oCommonScaleElement.ScaleShape,relativeposition,false);
						ArrayList deleteList = new ArrayList();
						for(int dloop =0;dloop<oCommonScaleElement.Elements.Count ;dloop++)
						{
							if(oCommonScaleElement.Elements[dloop].Tag!= null && oCommonScaleElement.Elements[dloop].Tag.ToString().Equals ("Needle_Tag"))
							{
								deleteList.Add(oCommonScaleElement.Elements[dloop]);
							}
							
						}
						for(int l =0;l<deleteList.Count ; l++)
						{
							Element e =deleteList[l] as Element;
							e.RemoveFromParent();
						}
                        
						oCommonScaleElement.Elements.Add(c);
						size--;
					} 
				}
			}
			// False means every needle was placed or reached its target angle.
			if(size == 0)
			{
				return false;
			}
			return true;
		}




		public virtual bool ShowBackHighlight
		{
			get
			{
				return oShowBackHighlight ;
			}
			set
			{
				oShowBackHighlight = value;
			}
		}

		public virtual void SetThemeSelectionColor( ItemSelectionDefinition itemSelectionDefinition)
		{
		}

		#region IIndicator Members

		/// <summary>
		/// Through IIndicator, Caption and Name always read null, independent of the public
		/// properties.
		/// </summary>
		string IIndicator.Caption
		{
			get
			{
				return null;
			}
		}

		string IIndicator.Name
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region IGauge Members

	
		public virtual bool ErrorState
		{
			get
			{
				return this.oErrorState;
			}
			set
			{
				this.oErrorState = value;
			}
		}

		public virtual bool OnMouseUp(int x, int y)
		{
            return false;
		}

		#endregion

		#region IControlColorStyle Members

		public virtual Color BackColor
		{
			get
			{
				return oBackColor;
			}
			set
			{
				oBackColor = value;
			}
		}

		public virtual Color BorderColor
		{
			get
			{
				return oBorderColor;
			}
			set
			{
				oBorderColor = value;
			}
		}

		public virtual Color IndicatorFontColor
		{
			get
			{
				return Color.Empty;
			}
			set
			{
			}
		}

		public virtual Font IndicatorFont
		{
			get
			{
				return DrawingConstants.DefaultFont;
			}
			set
			{
			}
		}

		private Font oScaleFont;

		public virtual Font ScaleFont
		{
			get
			{
				// Falls back to the default font lazily, so the getter does not return null even
				// after null is assigned.
				if (oScaleFont == null)
				{
					oScaleFont = DrawingConstants.DefaultFont;
				}
				return oScaleFont;
			}
			set
			{
				oScaleFont = value;
			}
		}

		#endregion
		

		#region IThemeableItem Members

		public virtual void SetTheme(CustomThemeDefinition def)
		{
		}

		#endregion

		#region ISelectableItem Members

		public virtual void ClearSelections()
		{
		}

		public virtual SelectedElements SelectedElements
		{
			get
			{
				return oSelectedElements;
			}
			set
			{
				oSelectedElements = value;
			}
		}

		#endregion

		/// <summary>
		/// Does nothing here; the scale, range, area and multiplier setters call it.
		/// </summary>
		public virtual void UpdateView()
		{
		}
	}
}
