/*
 * Draws a gauge scale by cloning template elements and placing the clones along a template path.
 * The templates are a scale shape, major and minor tick shapes, label text and range shapes. Each
 * clone is positioned at a fractional distance (0 to 1) along the scale shape's path; labels run
 * from Min to Max, and optional threshold ranges are added as gradient-filled shapes. Callers set
 * Min, Max, Multiplier and the templates first, then call UpdateScaleShape or
 * UpdateScaleShapeCircular, which rebuild Elements from scratch and invalidate. GetMovmentPosition
 * maps a value onto the same path length, and subclasses steer the layout through GetShapeWidth,
 * IsCircular and SetRangeLayout.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


using System;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prism.Runtime.Base;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Widgets.Elements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prism.Runtime.Common.ValueMasks;
using System.Drawing.Text;

namespace LanveRel.Visualization.Widgets.CommonElements
{
	public class CommonScaleElement : Picture, IIndicatorElement
	{
		#region Fields

		/// <summary>
		/// Assigned as the Tag of every major and minor tick clone made by the update methods.
		/// </summary>
		public const string GAP_SHAPE = "Gap Shape";

		/// <summary>
		/// Template path that ticks, labels and selection rectangles are moved along; a clone of it
		/// is the first child added on each rebuild.
		/// </summary>
		Shape oScaleShape;
		/// <summary>
		/// Only the Tag of each entry is used; a non-null Tag is cast to RangeArea, and the entries
		/// themselves are never added to Elements.
		/// </summary>
		Shape[] oRangeShapes;
		/// <summary>
		/// Template cloned once for each entry of oRangeShapes when thresholds are drawn.
		/// </summary>
		Shape oRangeShape;
		PointText oTextElement;
		PointText oMultiplierTextElement;
		float oMin;
		/// <summary>
		/// With the default Min of 0, the scale starts as 0 to 100.
		/// </summary>
		float oMax = 100;
		/// <summary>
		/// Overwritten with (Max - Min) / 10 by every rebuild and by BuildScale.
		/// </summary>
		float oInterval = 10;

		Element oMajorGap;
		Element oMinorGap;

		bool oScaleSelected;
		bool oNeedleSelected;

		ThemeType oThemeType = ThemeType.Prism;
		float oHeavyLoadValue = 0;
		float oHeavyLoadInterval = 0;

		CommonNeedleElement oNeedle;
		/// <summary>
		/// When greater than zero, values passed to GetMovmentPosition are divided by it, and the
		/// update methods make the multiplier label visible.
		/// </summary>
		float oMultiplier;
		bool oIsTextInside;

		bool oShowThreshold;
		bool oShowTextElements = true;

		SelectRectangle oSelectRectangle;

		/// <summary>
		/// Start and end increments passed to the gradient builder; for tagged ranges they are
		/// interpolated by where the range sits in the combined span of all ranges.
		/// </summary>
		float oStartThresholdIncreament;
		float oEndThresholdIncreament;
		/// <summary>
		/// While false, UpdateScaleShape and UpdateScaleShapeCircular return without rebuilding.
		/// </summary>
		private bool oEnableEvents = true;
		private bool oTransparentMode = false;
		private Prism.Runtime.Common.ValueMasks.IValueMask oMaskValue;

		#endregion


		#region Constructors

		/// <summary>
		/// Events are off during construction so template setup does not trigger a rebuild; the
		/// scale defaults to a Polyline.
		/// </summary>
		public CommonScaleElement()
		{
			oEnableEvents = false;

			oScaleShape = new Polyline();

			InitializeComponent();

			oMajorGap = new RoundMajorGap();
			oMinorGap = new MinorGap();
			oTextElement = new PointText();
			oMultiplierTextElement = new PointText();
			oNeedle = new SharpNeedle();
			oRangeShapes = new Shape[0];

			oEnableEvents = true;
		}

		/// <summary>
		/// Runs the default constructor first, then replaces the Polyline template with the given
		/// shape.
		/// </summary>
		public CommonScaleElement(Shape shape)
			: this()
		{
			oEnableEvents = false;

			oScaleShape = shape;

			oEnableEvents = true;
		}

		#endregion

		#region Properties

		internal bool ShowTextElements
		{
			get
			{
				return oShowTextElements;
			}
			set
			{
				oShowTextElements = value;
			}
		}

		public virtual bool TransparentMode
		{
			get
			{
				return oTransparentMode;
			}
			set
			{
				oTransparentMode = value;
			}
		}

		/// <summary>
		/// The getter reads the major tick's path-gradient end colour when it is a RoundMajorGap,
		/// otherwise the minor tick's "Prism" style linear-gradient end colour, otherwise White.
		/// The setter writes to both when their types match; the fills must be of the cast types or
		/// an InvalidCastException is thrown.
		/// </summary>
		internal System.Drawing.Color GapColor
		{
			get
			{
				if (oMajorGap is RoundMajorGap)
				{
					return ((PathGradientFill)((oMajorGap as RoundMajorGap).MajorGap.Fill)).EndColor;
				}
				else if (oMinorGap is MinorGap)
				{
					return ((LinearGradientFill)((oMinorGap as MinorGap).Styles["Prism"].Fill)).EndColor;
				}
				return Color.White;
			}

			set
			{
				if (oMajorGap is RoundMajorGap)
				{
					((PathGradientFill)((oMajorGap as RoundMajorGap).MajorGap.Fill)).EndColor = value;
				}
				if (oMinorGap is MinorGap)
				{
					((LinearGradientFill)((oMinorGap as MinorGap).Styles["Prism"].Fill)).EndColor = value;
				}
			}
		}

		/// <summary>
		/// Matching elements are collected first and removed in a second loop, because removing
		/// while indexing forward would shift the next element into the current index and skip it.
		/// </summary>
		internal void ClearSelections()
		{
			ElementCollection elements = new ElementCollection();
			for (Int32 index = 0; index < Elements.Count; index++)
			{
				if (Elements[index].Tag != null && Elements[index].Tag.ToString() == "ItemSelection")
				{
					elements.Add(Elements[index]);
				}
			}
			for (Int32 index = 0; index < elements.Count; index++)
			{
				Elements.Remove(elements[index]);
			}
		}

		internal Boolean Selected
		{
			get
			{
				return oScaleSelected;
			}
			set
			{
				oScaleSelected = value;
			}
		}

		internal Boolean NeedleSelected
		{
			get
			{
				return oNeedleSelected;
			}
			set
			{
				oNeedleSelected = value;
			}
		}

		internal Boolean EnableEvents
		{
			get
			{
				return oEnableEvents;
			}
			set
			{
				oEnableEvents = value;
			}
		}

		public Boolean ShowThreshold
		{
			get
			{
				return oShowThreshold;
			}
			set
			{
				if (oShowThreshold != value)
				{
					oShowThreshold = value;
				}
			}
		}

		/// <summary>
		/// Negative values are ignored and the previous value is kept.
		/// </summary>
		public float StartThresholdIncreament
		{
			get
			{
				return oStartThresholdIncreament;
			}
			set
			{
				if (oStartThresholdIncreament != value && value >= 0)
				{
					oStartThresholdIncreament = value;
				}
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
				if (oEndThresholdIncreament != value && value >= 0)
				{
					oEndThresholdIncreament = value;
				}
			}
		}

		public CommonNeedleElement Needle
		{
			get
			{
				return oNeedle;
			}
			set
			{
				if (value != null)
				{
					oNeedle = value;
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
				oMultiplier = value;
			}
		}

		public Boolean IsTextInside
		{
			get
			{
				return oIsTextInside;
			}
			set
			{
				oIsTextInside = value;
			}
		}

		/// <summary>
		/// Only accepted when below the current Max. To move 0..100 to 200..300, set Max = 300
		/// first; setting Min = 200 first is rejected.
		/// </summary>
		public float Min
		{
			get
			{
				return oMin;
			}
			set
			{
				if (value < oMax)
				{
					oMin = value;
				}
			}
		}

		/// <summary>
		/// Only accepted when above the current Min, so Min and Max can never be equal.
		/// </summary>
		public float Max
		{
			get
			{
				return oMax;
			}
			set
			{
				if (oMin < value)
				{
					oMax = value;
				}
			}
		}

		public PointText TextElement
		{
			get
			{
				return oTextElement;
			}
			set
			{
				if (value != null)
				{
					oTextElement = value;
				}
			}
		}

		public PointText MultiplierTextElement
		{
			get
			{
				return oMultiplierTextElement;
			}
			set
			{
				if (value != null)
				{
					oMultiplierTextElement = value;
				}
			}
		}

		public SelectRectangle SelectRectangle
		{
			get
			{
				return oSelectRectangle;
			}
			set
			{
				if (value != null)
				{
					oSelectRectangle = value;
				}
			}
		}

		public float HeavyLoadValue
		{
			get
			{
				return oHeavyLoadValue;
			}
			set
			{
				oHeavyLoadValue = value;
			}
		}

		public float HeavyLoadInterval
		{
			get
			{
				return oHeavyLoadInterval;
			}
			set
			{
				oHeavyLoadInterval = value;
			}
		}

		public Element MajorGap
		{
			get
			{
				return oMajorGap;
			}
			set
			{
				if (value != null)
				{
					oMajorGap = value;
				}
			}
		}

		public Element MinorGap
		{
			get
			{
				return oMinorGap;
			}
			set
			{
				if (value != null)
				{
					oMinorGap = value;
				}
			}
		}

		/// <summary>
		/// Any value set here is overwritten by the next rebuild.
		/// </summary>
		public float Interval
		{
			get
			{
				return oInterval;
			}
			set
			{
				oInterval = value;
			}
		}
		public Shape ScaleShape
		{
			get
			{
				return oScaleShape;
			}
			set
			{
				if (value != null)
				{
					oScaleShape = value;
				}
			}
		}

		public Shape RangeShape
		{
			get
			{
				return oRangeShape;
			}
			set
			{
				if (value != null)
				{
					oRangeShape = value;
				}
			}
		}

		public Shape[] RangeShapes
		{
			get
			{
				return oRangeShapes;
			}
			set
			{
				if (value != null)
				{
					oRangeShapes = value;
				}
			}
		}
		#endregion

		/// <summary>
		/// When set, label text is formatted through it; it must be a ValueMask, because the update
		/// methods cast to that type.
		/// </summary>
		internal Prism.Runtime.Common.ValueMasks.IValueMask MaskValue
		{
			get
			{
				return oMaskValue;
			}
			set
			{
				oMaskValue = value;
			}
		}

		void Display_Updating(object sender, EventArgs e)
		{
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public void SetNeedleValue(float val)
		{
			GetMovmentPosition(val);
			if (oScaleShape is Arc)
			{
				Arc pie = oScaleShape as Arc;
				Vector point = pie.PathInterpolator.PositionAtLength(GetMovmentPosition(val));
			}
		}

		/// <summary>
		/// Returns the full path length of the scale shape, whatever its type.
		/// </summary>
		internal float GetArcLength()
		{
			return oScaleShape.GetLength();
		}

		/// <summary>
		/// Converts a value to a distance along the scale path, clamped to [0, length]. Example:
		/// Min 0, Max 100, length 200, Multiplier 10 and val 500 give value 50, so the result is
		/// 200 / 100 * 50 = 100.
		/// </summary>
		internal float GetMovmentPosition(float val)
		{
			float value = oMultiplier > 0 ? val / oMultiplier : val;
			float scaleLength = oScaleShape.GetLength();

			if (value <= oMin)
			{
				return 0;
			}
			else if (value >= oMax)
			{
				return scaleLength;
			}
			return (scaleLength / (oMax - oMin)) * (value - oMin);
		}

		/// <summary>
		/// Circular rebuild. It clears Elements, adds the scale clone, then adds major ticks with
		/// labels, minor ticks, selection rectangles and threshold gradients, then the multiplier
		/// label, and applies transparency.
		/// </summary>
		internal void UpdateScaleShapeCircular()
		{
			if (oEnableEvents == false)
			{
				return;
			}

			// Every rebuild starts empty, so selection rectangles and threshold gradients from the
			// previous pass are dropped and recreated.
			Elements.Clear();

			Shape scale = (Shape)oScaleShape.Clone();

			PointText multiplierText = (PointText)oMultiplierTextElement.Clone();
			multiplierText.Text = "x" + Common.GetMultiplierReperesentation(Multiplier);
			multiplierText.Visible = Multiplier > 0;

			Elements.AddRange(new Element[] { scale });

			// Because the interval is a tenth of the span, steps is 10 (up to float rounding), so
			// the loop places 11 major ticks at i = 0..10.
			oInterval = (Max - Min) / 10;
			float scaleLength = oScaleShape.GetLength() ;
			float steps = (oMax - oMin) / oInterval;
			// This equals 1 / steps, the path fraction per interval. Example: 10 steps give 0.1,
			// so ticks sit at fractions 0, 0.1, …, 1.
			float spacings = scaleLength / steps / scaleLength;
			float pos = oMin;

			float showPos = 0;
				for (int i = 0; i <= steps; i++)
				{

					// Accumulated float error can push the last fraction past 1; it is snapped to
					// the path end, and its label is forced to Max.
					if (showPos >= 1)
					{
						showPos = 1;
						pos = oMax;
					}

					Element gap = oMajorGap.Clone();
					gap.Tag = GAP_SHAPE;
					PointText text = null;
					if (oShowTextElements)
					{

		
						text = (PointText)oTextElement.Clone();
						text.TextAppearance.RenderingHint = TextRenderingHint.AntiAlias;
						text.Visible = true;
						text.PathRelativeMove(oScaleShape, showPos, IsCircular());
					}

					gap.Visible = true;

					gap.PathRelativeMove(oScaleShape, showPos, true);
					

					#region Minor Gaps

					// The i < steps test leaves no minor ticks after the last major tick. Four
					// minors sit at fifths of the interval: with spacings 0.1 and showPos 0.3,
					// they land at 0.32, 0.34, 0.36 and 0.38.
					if (oMinorGap != null && i < steps)
					{
						float gapPosition = spacings / 5;
						for (int j = 0; j < 4; j++)
						{
							Element minorGap = oMinorGap.Clone();
							minorGap.Tag = GAP_SHAPE;
							// Circular minors are 2 wide and as tall as the scale stroke minus 2;
							// linear minors are 1 wide and half the major tick's height, never
							// negative.
							minorGap.Width = IsCircular() ? 2 : 1;
							if (IsCircular())
							{
								minorGap.Height = Math.Max(0, oScaleShape.Stroke.Width - 2);
							}
							else
							{
								minorGap.Height = Math.Max(0, gap.Height / 2);
							}
							minorGap.Visible = true;
							minorGap.PathRelativeMove(oScaleShape, showPos + (gapPosition * (j + 1)), IsCircular());
							Elements.Add(minorGap);
						}
					} 
					#endregion

					float dist = 0;

					if (IsCircular())
					{
						// The sign moves labels inward when IsTextInside is true and outward
						// otherwise. With the base GetShapeWidth of -1, the circular offset is (-1
						// + 2) = ±1.
						dist = (GetShapeWidth() + 2) * ((oIsTextInside ? 1 : -1));
					}
					else
					{
						dist = (GetShapeWidth() / 2.0F + 6) * (oIsTextInside ? 1 : -1);
					}

					if (oShowTextElements)
					{
						// The transform pivot is the text centre, and rotation is zeroed so the
						// offset is applied along the unrotated Y axis before the original
						// rotation is restored.
						text.TransformationReference = TransformationReference.CreateAbsolute(text.Center);
						float oldRot = text.Rotation;
						text.Rotation = 0;
						text.Location = new Vector(text.Location.X, text.Location.Y + dist);
						text.Rotation = oldRot;

						if (oMaskValue != null)
						{
							// The value is formatted with the serialization culture before the
							// mask is applied; without a mask, the current culture's ToString is
							// used.
							text.Text = ((ValueMask)oMaskValue).GetValue(pos.ToString(CommonConstants.Serialization_Culture));
						}
						else
						{
							text.Text = pos.ToString();
						}

						// pos advances only inside the text branch.
						pos += oInterval;
						Elements.Add(text);

					}
					Elements.Add(gap);

					// Selection rectangles are tagged "ItemSelection" so ClearSelections can find
					// and remove them.
					if (oScaleSelected && oSelectRectangle != null)
					{
						Element selectRectangle = SelectRectangle.Clone();
						selectRectangle.PathRelativeMove(oScaleShape, showPos, true);
						selectRectangle.Visible = true;
						selectRectangle.Tag = "ItemSelection";
						Elements.Add(selectRectangle);
					}

				showPos += spacings;
			}
			// Each tagged range gets increments scaled by its position. Example: start 2, end 10,
			// ranges spanning 0..100 and an area of 25..75 give perStart 0.25 and perEnd 0.75, so
			// the increments are 4 and 8.
			if (this.oShowThreshold)
			{
				float incr = (oEndThresholdIncreament - oStartThresholdIncreament) / this.oRangeShapes.Length;
				float opacity = -1;
				float min, max;
				GetMinMaxFromRanges(out min, out max);
				for (Int32 i = 0; i < oRangeShapes.Length; i++)
				{
					// The clone is added to Elements before SetRangeLayout runs and removed at the
					// end of the pass, so only the elements returned by AddGradiantToShap remain.
					Shape rShape = (Shape)oRangeShape.Clone();
					Elements.Add(rShape);
					rShape.Tag = oRangeShapes[i].Tag;
					SetRangeLayout();
					Boolean draw = true;
					// Arcs with zero or negative sweep produce no gradient.
					if ((rShape is Arc) && (rShape as Arc).SweepAngle <= 0)
					{
						draw = false;
					}

					if (draw)
					{
						if (oRangeShapes[i].Tag != null)
						{
						RangeArea area = (RangeArea)oRangeShapes[i].Tag;
							// An area whose Min is not below its Max draws nothing.
							if (area.Min < area.Max)
							{
								float perStart = (area.Min - min) / (max - min);
								float perEnd = (area.Max - min) / (max - min);
								float startIncr = oStartThresholdIncreament + (oEndThresholdIncreament - oStartThresholdIncreament) * perStart;
								float endIncr = oStartThresholdIncreament + (oEndThresholdIncreament - oStartThresholdIncreament) * perEnd;
									Elements.AddRange(Common.AddGradiantToShap(rShape, area.StartColor, area.EndColor, startIncr, endIncr, out opacity, false));
							}

						}
						else
						{
							// Untagged range shapes use a fixed semi-transparent green-to-red
							// gradient across the full increment range.
							Elements.AddRange(Common.AddGradiantToShap(rShape, Color.FromArgb(200, 0, 192, 0), Color.FromArgb(200, Color.Red), oStartThresholdIncreament,
						   oEndThresholdIncreament, out opacity, false));
						} 
					}
					Elements.Remove(rShape);
				}

			}
			if (oShowTextElements)
			{
				Elements.AddRange(new Element[] { multiplierText });
			}

			// In transparent mode, arc strokes and text colours become transparent and every other
			// element is hidden; arc strokes and text appearances must be FillParent instances for
			// the casts.
			if (TransparentMode)
			{
				for (int i = 0; i < Elements.Count; i++)
				{
					if (Elements[i] is Arc)
					{
						((FillParent)(Elements[i] as Arc).Stroke).Color = Color.Transparent;
					}
					else if (Elements[i] is PointText)
					{
						((FillParent)(Elements[i] as PointText).TextAppearance).Color = Color.Transparent;
					}
					else
					{
						Elements[i].Visible = false;
					}
				}
			}
			// Requests a repaint once the element list is complete.
			Invalidate();
		}

		/// <summary>
		/// Circular scales delegate to UpdateScaleShapeCircular. Otherwise the argument is
		/// overwritten to true, so linear ticks run from path fraction 1 down to 0, with the label
		/// Min at the path end.
		/// </summary>
		internal void UpdateScaleShape(Boolean oposite)
		{
			if (IsCircular())
			{
				UpdateScaleShapeCircular();
				return;
			}
			oposite = true;

			if (oEnableEvents == false)
			{
				return;
			}

			Elements.Clear();

			Shape scale = (Shape)oScaleShape.Clone();

			PointText multiplierText = (PointText)oMultiplierTextElement.Clone();
			multiplierText.Text = "x" + Common.GetMultiplierReperesentation(Multiplier);
			multiplierText.Visible = Multiplier > 0;

			Elements.AddRange(new Element[] { scale });
			oInterval = (Max - Min) / 10;
			float scaleLength = oScaleShape.GetLength();
			float steps = (oMax - oMin) / oInterval;

			float spacings = scaleLength / steps / scaleLength;
			float pos = oMin;

			float showPos = oposite ? 1 : 0;
			for (int i = 0; i <= steps; i++)
			{

				if (oposite == false)
				{
					if (showPos >= 1)
					{
						showPos = 1;
						pos = oMax;
					}
				}
				else
				{
					// This mirrors the forward clamp: when the descending fraction reaches or
					// passes 0, it is snapped to 0 and labelled Max.
					if (showPos <= 0)
					{
						showPos = 0;
						pos = oMax;
					}
				}

				Element gap = oMajorGap.Clone();
				gap.Tag = GAP_SHAPE;
				PointText text = null;

				// Unlike the circular method, labels are created here regardless of
				// ShowTextElements.
				text = (PointText)oTextElement.Clone();
				text.TextAppearance.RenderingHint = TextRenderingHint.AntiAlias;

				gap.Visible = true;
				text.Visible = true;

				gap.PathRelativeMove(oScaleShape, showPos, true);
				text.PathRelativeMove(oScaleShape, showPos, IsCircular());

					#region Minor Gaps

				if (oMinorGap != null && i < steps)
				{
					float gapPosition = spacings / 5;
					for (int j = 0; j < 4; j++)
					{
						Element minorGap = oMinorGap.Clone();
						minorGap.Tag = GAP_SHAPE;
						minorGap.Width = IsCircular() ? 2 : 1;
						if (IsCircular())
						{
							minorGap.Height = Math.Max(0, oScaleShape.Stroke.Width - 2);
						}
						else
						{
							minorGap.Height = Math.Max(0, gap.Height / 2);
						}
						minorGap.Visible = true;
						if (oposite == false)
						{
							minorGap.PathRelativeMove(oScaleShape, showPos + (gapPosition * (j + 1)), IsCircular());
						}
						else
						{
							// When reversed, minor ticks are placed behind the current fraction so
							// they fall between this major tick and the next one.
							minorGap.PathRelativeMove(oScaleShape, showPos - (gapPosition * (j + 1)), IsCircular());
						}
						Elements.Add(minorGap);
					}
				}

					#endregion

				float dist = 0;

				if (IsCircular())
				{
					dist = (GetShapeWidth() + 2) * ((oIsTextInside ? 1 : -1));
				}
				else
				{
					// The linear offset here is half the shape width, without the extra 6 used in
					// the circular method's linear branch.
					dist = GetShapeWidth() / 2.0F * (oIsTextInside ? 1 : -1);
				}
				text.TransformationReference = TransformationReference.CreateAbsolute(text.Center);
				float oldrot = text.Rotation;
				text.Rotation = 0;
				text.Location = new Vector(text.Location.X, text.Location.Y + dist);
				text.Rotation = oldrot;

				if (oMaskValue != null)
				{
					text.Text = ((ValueMask)oMaskValue).GetValue(pos.ToString(CommonConstants.Serialization_Culture));
				}
				else
				{
					text.Text = pos.ToString();
				}

				pos += oInterval;
				Elements.Add(gap);
				Elements.Add(text);

				if (oScaleSelected && oSelectRectangle != null)
				{
					Element selectRectangle = SelectRectangle.Clone();
					selectRectangle.PathRelativeMove(oScaleShape, showPos, true);
					selectRectangle.Visible = true;
					selectRectangle.Tag = "ItemSelection";
					Elements.Add(selectRectangle);
				}

				if (oposite == false)
				{
					showPos += spacings;
				}
				else
				{
					showPos -= spacings;
				}
			}
			if (this.oShowThreshold)
			{
				float incr = (oEndThresholdIncreament - oStartThresholdIncreament) / this.oRangeShapes.Length;
				float opacity = -1;
				float min, max;
				GetMinMaxFromRanges(out min, out max);
				for (Int32 i = 0; i < oRangeShapes.Length; i++)
				{
					Shape rShape = (Shape)oRangeShape.Clone();
					Elements.Add(rShape);
					rShape.Tag = oRangeShapes[i].Tag;
					SetRangeLayout();
					Boolean draw = true;
					if ((rShape is Arc) && (rShape as Arc).SweepAngle <= 0)
					{
						draw = false;
					}
					if (draw)
					{
						if (oRangeShapes[i].Tag != null)
						{
							RangeArea area = (RangeArea)oRangeShapes[i].Tag;
							if (area.Min < area.Max)
							{
								float perStart = (area.Min - min) / (max - min);
								float perEnd = (area.Max - min) / (max - min);
								float startIncr = oStartThresholdIncreament + (oEndThresholdIncreament - oStartThresholdIncreament) * perStart;
								float endIncr = oStartThresholdIncreament + (oEndThresholdIncreament - oStartThresholdIncreament) * perEnd;
								// The direction flag is passed through so the gradient follows the
								// reversed scale.
								Elements.AddRange(Common.AddGradiantToShap(rShape, area.StartColor, area.EndColor, startIncr, endIncr, out opacity, oposite));
							}

						}
						else
						{
							Elements.AddRange(Common.AddGradiantToShap(rShape, Color.FromArgb(200, 0, 192, 0), Color.FromArgb(200, Color.Red), oStartThresholdIncreament,
						   oEndThresholdIncreament, out opacity, oposite));
						} 
					}
					Elements.Remove(rShape);
				}

			}

			// The multiplier label is always added here; its visibility was already set from
			// Multiplier > 0.
			Elements.AddRange(new Element[] { multiplierText });

			if (TransparentMode)
			{
				for (int i = 0; i < Elements.Count; i++)
				{
					if (Elements[i] is Arc)
					{
						((FillParent)(Elements[i] as Arc).Stroke).Color = Color.Transparent;
					}
					else if (Elements[i] is PointText)
					{
						((FillParent)(Elements[i] as PointText).TextAppearance).Color = Color.Transparent;
					}
					else
					{
						Elements[i].Visible = false;
					}
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Range shapes without a tag are skipped. With no tagged ranges, min stays at
		/// Single.MaxValue and max at Single.MinValue.
		/// </summary>
		internal void GetMinMaxFromRanges(out float min, out float max)
		{
			min = Single.MaxValue;
			max = Single.MinValue;
			// Example: tagged ranges 20..50 and 40..90 yield min 20 and max 90.
			for (Int32 i = 0; i < oRangeShapes.Length; i++)
			{
				if (oRangeShapes[i].Tag == null)
				{
					continue;
				}
				RangeArea area = (RangeArea)oRangeShapes[i].Tag;
				if (area.Max > max)
				{
					max = area.Max;
				}
				if (area.Min < min)
				{
					min = area.Min;
				}
			}
		}

		/// <summary>
		/// Builds a scale into a new collection without touching Elements, though it still
		/// overwrites oInterval. Labels use plain ToString and are always created. Ticks get no
		/// tag, and no minor ticks or selection rectangles are added.
		/// </summary>
		internal ElementCollection BuildScale()
		{
			ElementCollection elements = new ElementCollection();

			Shape scale = (Shape)oScaleShape.Clone();

			PointText multiplierText = (PointText)oMultiplierTextElement.Clone();
			// The raw multiplier is shown, and the label is always visible, even when Multiplier
			// is 0.
			multiplierText.Text = "x" + Multiplier.ToString();
			multiplierText.Visible = true;

			elements.AddRange(new Element[] { scale });
			oInterval = (Max - Min) / 10;
			float scaleLength = oScaleShape.GetLength();
			float steps = (oMax - oMin) / oInterval;

			float spacings = scaleLength / steps / scaleLength;
			float pos = oMin;

			float showPos = 0;
			for (int i = 0; i <= steps; i++)
			{
				if (showPos >= 1)
				{
					showPos = 1;
					pos = oMax;
				}

				Element gap = oMajorGap.Clone();
				PointText text = (PointText)oTextElement.Clone();
				text.TextAppearance = oTextElement.TextAppearance;

				gap.Visible = true;
				text.Visible = true;

				gap.PathRelativeMove(oScaleShape, showPos, true);
				text.PathRelativeMove(oScaleShape, showPos, IsCircular());

				// The circular offset formula is used whether or not the scale is circular.
				float dist = (GetShapeWidth() + 2) * (oIsTextInside ? 1 : -1);

				text.TransformationReference = TransformationReference.CreateAbsolute(text.Center);
				float oldRot = text.Rotation;
				text.Rotation = 0;
				text.Location = new Vector(text.Location.X, text.Location.Y + dist);
				text.Rotation = oldRot;

				text.Text = pos.ToString();

				pos += oInterval;
				elements.Add(gap);
				elements.Add(text);

				showPos += spacings;
			}
			if (this.oShowThreshold)
			{
				float opacity = -1;
				for (Int32 i = 0; i < oRangeShapes.Length; i++)
				{
					Shape rShape = (Shape)oRangeShape.Clone();
					elements.Add(rShape);
					rShape.Tag = oRangeShapes[i].Tag;
					SetRangeLayout();
					Boolean draw = true;
					if ((rShape is Arc) && (rShape as Arc).SweepAngle <= 0)
					{
						draw = false;
					}
					if (draw)
					{
						if (oRangeShapes[i].Tag != null)
						{
							RangeArea area = (RangeArea)oRangeShapes[i].Tag;
							// Tagged ranges get the full start and end increments, without the
							// per-range interpolation used by the update methods.
							elements.AddRange(Common.AddGradiantToShap(rShape, area.StartColor, area.EndColor, oStartThresholdIncreament,
								oEndThresholdIncreament, out opacity, false));
						}
						else
						{
							elements.AddRange(Common.AddGradiantToShap(rShape, Color.FromArgb(200, 0, 192, 0), Color.FromArgb(200, Color.Red), oStartThresholdIncreament,
								oEndThresholdIncreament, out opacity, false));
						}
					}
					elements.Remove(rShape);
				}
			}

			elements.AddRange(new Element[] { multiplierText });
			return elements;
		}

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		#region IIndicatorElement Members

		/// <summary>
		/// The setter stores the theme and applies its name as the scale template's style; the
		/// getter returns Prism regardless of what was set.
		/// </summary>
		public ThemeType Theme
		{
			get
			{
				return ThemeType.Prism;
			}
			set
			{
				oThemeType = value;
				oScaleShape.Style = value.ToString();
			}
		}

		/// <summary>
		/// Always reports false.
		/// </summary>
		public bool UpdateElementDisplay()
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Width of the scale used to offset labels from the path; the base returns -1 for
		/// subclasses to override.
		/// </summary>
		public virtual float GetShapeWidth()
		{
			return -1;
		}

		/// <summary>
		/// Chooses the circular or linear layout in UpdateScaleShape and the label and minor-tick
		/// sizing; the base is circular.
		/// </summary>
		public virtual bool IsCircular()
		{
			return true;
		}

		/// <summary>
		/// Hook called once for each range clone while thresholds are drawn; the base does nothing.
		/// </summary>
		public virtual void SetRangeLayout()
		{
			
		}
	}
}
