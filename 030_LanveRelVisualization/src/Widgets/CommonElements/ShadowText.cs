using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prodige.Drawing.Styles;
using Prodige.Drawing;

namespace LanveRel.Visualization.Widgets.CommonElements
{
	/// <summary>
	/// Primitive text element with shadow.
	/// </summary>
	public class ShadowText: Picture
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ShadowText()
		{
			InitializeComponent();

			//To get the Text Boundaries
			oText = new PointText();
			oShadowText = new PointText();
			
			this.oText.Visible = true;
			this.oShadowText.Visible = true;

			oText.Text = "TextHere";
			// UpdateView copies the text location to the shadow again on every change, so this
			// initial copy is only a starting value.
			this.oShadowText.Location = this.oText.Location;

			this.oText.RenderAppearance = new RenderAppearance(SmoothingMode.AntiAlias);
			this.oShadowColor = Color.Black;

			// Shadow is added before the text so the text is drawn over it.
			this.Elements.Add(this.oShadowText);
			this.Elements.Add(this.oText);

			PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ShadowText_PropertyChanged);
			// Runs once here so the shadow takes the default colour, text and 0.5 offset before
			// any property is set.
			UpdateView();
		}

		/// <summary>
		/// Initialize all elements.
		/// </summary>
		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Shadow color.
		/// </summary>
		public Color ShadowColor
		{
			get
			{
				return oShadowColor;
			}
			set
			{
				oShadowColor = value;
				UpdateView();
			}
		}

		/// <summary>
		/// Text.
		/// </summary>
		public string Text
		{
			get
			{
				return oText.Text;
			}
			set
			{
				// Null is ignored and the previous text kept; the same holds for TextStyle.
				if (value != null)
				{
					oText.Text = value;
					UpdateView();
				}
			}
		}

		/// <summary>
		/// Shadow distance (in pixels).
		/// </summary>
		public float ShadowDistance
		{
			get
			{
				return oShadowDistance;
			}
			set
			{
				oShadowDistance = value;
				UpdateView();
			}
		}

		/// <summary>
		/// Returns rectangle characterizing text boundaries in pixels.
		/// </summary>
		/// <returns>Text boundaries.</returns>
		public System.Drawing.Rectangle GetTextPixelBounds()
		{
			return oText.GetTextPixelBounds();
		}


		/// <summary>
		/// Gets or sets the style of text
		/// </summary>
		public string TextStyle
		{
			get
			{
				return oText.Style;
			}
			set
			{
				if (value != null)
				{
					oText.Style = value;
					UpdateView();
				}
			}
		}

		/// <summary>
		/// Appearance of the text; the shadow takes a copy of it in the shadow colour.
		/// </summary>
		public TextAppearance TextAppearance
		{
			get { return oText.TextAppearance; }
			set
			{
				oText.TextAppearance = value;
				UpdateView();
			}
		}

		#region Private Code

		private void UpdateView()
		{
			if (oText.TextAppearance != null)
			{
				// The shadow shares the text's appearance object and then recolours it, so the
				// colour is set on that shared object.
				this.oShadowText.TextAppearance = oText.TextAppearance;
				((FillParent)oShadowText.TextAppearance).Color = oShadowColor;
			}
			else
				oShadowText.TextAppearance = new TextAppearance(oShadowColor);
			oShadowText.Text = oText.Text;
			oShadowText.Location = oText.Location;
			// The shadow is offset by the same distance on both axes, e.g. 0.5 moves it half a
			// unit right and down.
			oShadowText.TranslationX = oShadowDistance;
			oShadowText.TranslationY = oShadowDistance;
		} // UpdateView()

		private void ShadowText_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only TextAppearance changes resync the shadow; other property changes do not.
			if (e.PropertyName.Equals("TextAppearance")) UpdateView();

		} // ShadowText_PropertyChanged()

		#endregion


		private PointText oText;
		private PointText oShadowText;
		private Color oShadowColor;
		private float oShadowDistance = 0.5F;

		/// <summary>
		/// Creates a new widget in the "Normal" style with the same shadow settings
		/// </summary>
		/// <returns>New widget</returns>
		public ShadowText Clone()
		{
			// Text and TextStyle are not copied, so the clone starts with the default text.
			return new ShadowText()
			{
				Style = "Normal",
				ShadowColor = this.oShadowColor,
				ShadowDistance = this.oShadowDistance,
			};
		}
	} // class ShadowText
} // namespace LanveRel.Visualization.Widgets.CommonElements
