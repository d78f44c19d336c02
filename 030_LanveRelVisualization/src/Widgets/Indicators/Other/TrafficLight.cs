/*
 * Draws a three-lamp traffic-light gauge whose lit lamp shows which value range the gauge's first
 * value falls into, and supplies the theme definition used to recolor it. The constructor builds
 * the frame, header strip and three designer lamps, then sets three ranges. UpdateView later
 * discards the designer lamps and lays out one new TrafficLightElement per range, lighting only
 * the first range that contains the value. BackColor, BorderColor, ShowBackHighlight and
 * ErrorState write straight into the Face style, the frame stroke and the lamps currently in
 * Elements. TrafficLightDefenition reads its default colors from a separate TrafficLight instance.
 */
using System;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Widgets.CommonElements;

namespace LanveRel.Visualization.Widgets.Indicators.Other
{
    /// <summary>
    /// The TrafficLight class represents a traffic light for red, yellow green values
    /// </summary>
    public class TrafficLight : Gauge { 
        /// <summary>
        /// Designer lamps; they stay in the element list only until UpdateView runs with at least
        /// one range, which clears Elements and adds fresh lamps.
        /// </summary>
        private TrafficLightElement trafficLightElement1;
        private TrafficLightElement trafficLightElement2;

        /// <summary>
        /// Outer frame; its stroke color backs BorderColor, and its width (98) centres the lamps
        /// horizontally in UpdateView.
        /// </summary>
        private Prodige.Drawing.Rectangle Frame;
        /// <summary>
        /// Header strip filled with the HeaderBackColor style; its height sets the lamp size in
        /// UpdateView and its visibility follows ShowBackHighlight.
        /// </summary>
        private Prodige.Drawing.Rectangle rectangle1;
        private TrafficLightElement trafficLightElement3;


        /// <summary>
        /// Initializes a new instance of the TrafficLight class
        /// </summary>
        public TrafficLight() {
            InitializeComponent();

            // Ranges run from Areas[0] (green, top lamp) to Areas[2] (red, bottom lamp) because
            // UpdateView stacks lamps downward by index. Neighbouring ranges share their boundary,
            // so a value of exactly 33.333 matches both yellow and red; the lamp loop tests the
            // lower index first, so yellow wins.
            Areas = new RangeArea[3];
            Areas[2].Min = 0.0f;
            Areas[2].Max = 33.333f;
            Areas[2].StartColor = Color.Red;
            Areas[2].EndColor = Color.Red;

            Areas[1].Min = 33.333f;
            Areas[1].Max = 66.666f;
            Areas[1].StartColor = Color.Yellow;
            Areas[1].EndColor = Color.Yellow;
            
            Areas[0].Min = 66.666f;
            Areas[0].Max = 100.0f;
            Areas[0].StartColor = Color.Green;
            Areas[0].EndColor = Color.Green;
        }

        #region Designer generated code
        //-------------------------------------------------------------------
        /// <summary>
        /// Method is called from the constructor to initialize the styles, patterns and containing elements.
        /// </summary>
        private void InitializeComponent() {
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0))));
            Prodige.Drawing.Styles.PathGradientFill pathgradientfill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Reflected);
            Prodige.Drawing.Styles.LinearGradientFill lineargradientfill1 = new Prodige.Drawing.Styles.LinearGradientFill(0f, 0f, 1.04f, 1f, Prodige.Drawing.Styles.FillCoordinateType.RelativeToBounds, Prodige.Drawing.Styles.GradientType.Linear);
            Prodige.Drawing.Styles.LinearGradientFill lineargradientfill2 = new Prodige.Drawing.Styles.LinearGradientFill();
            this.Frame = new Prodige.Drawing.Rectangle();
            this.trafficLightElement1 = new LanveRel.Visualization.Widgets.Indicators.Other.TrafficLightElement();
            this.trafficLightElement2 = new LanveRel.Visualization.Widgets.Indicators.Other.TrafficLightElement();
            this.trafficLightElement3 = new LanveRel.Visualization.Widgets.Indicators.Other.TrafficLightElement();
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this.trafficLightElement1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trafficLightElement2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trafficLightElement3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // Frame
            this.Frame.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
            this.Frame.Location = new Prodige.Drawing.Vector(0f, 0f);
            this.Frame.Size = new Prodige.Drawing.FSize(98f, 247f);
            stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke1.Width = 1f;
            this.Frame.Stroke = stroke1;
            this.Frame.Style = "Face";
            // trafficLightElement1
            this.trafficLightElement1.BorderColor = System.Drawing.Color.Silver;
            this.trafficLightElement1.LigthColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.trafficLightElement1.Location = new Prodige.Drawing.Vector(15f, 18f);
            this.trafficLightElement1.Size = new Prodige.Drawing.FSize(70f, 70f);
            // trafficLightElement2
            this.trafficLightElement2.BorderColor = System.Drawing.Color.Silver;
            this.trafficLightElement2.LigthColor = System.Drawing.Color.Yellow;
            this.trafficLightElement2.Location = new Prodige.Drawing.Vector(15f, 91f);
            this.trafficLightElement2.Size = new Prodige.Drawing.FSize(70f, 70f);
            // trafficLightElement3
            this.trafficLightElement3.BorderColor = System.Drawing.Color.Silver;
            this.trafficLightElement3.LigthColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.trafficLightElement3.Location = new Prodige.Drawing.Vector(15f, 164f);
            this.trafficLightElement3.Size = new Prodige.Drawing.FSize(70f, 70f);
            // rectangle1
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(2f, 0f);
            this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.rectangle1.Location = new Prodige.Drawing.Vector(1.376257f, 1.638399f);
            this.rectangle1.Size = new Prodige.Drawing.FSize(49.69108f, 244.4587f);
            this.rectangle1.Style = "HeaderBackColor";
            // Indicator
            Elements.AddRange(new Prodige.Drawing.Element[] {
            this.Frame,
            this.rectangle1,
            this.trafficLightElement1,
            this.trafficLightElement2,
            this.trafficLightElement3});
            pathgradientfill1.BlendFocus = 0f;
            pathgradientfill1.BlendFocusScale = 1f;
            pathgradientfill1.Bounds = new Prodige.Drawing.FRectangle(-0.01f, -0.01f, 1.02f, 1.02f);
            pathgradientfill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(18)))), ((int)(((byte)(46)))));
            pathgradientfill1.FocusPoint = new Prodige.Drawing.Vector(0.556314f, 0.5328467f);
            pathgradientfill1.FocusScaling = new Prodige.Drawing.Scaling(0.8f, 0.8f);
            pathgradientfill1.PathType = Prodige.Drawing.Styles.PathType.ByPoints;
            pathgradientfill1.Quality = Prodige.Drawing.Styles.PathGradientQuality.HighQuality;
            pathgradientfill1.StartColor = System.Drawing.Color.Silver;
            lineargradientfill1.Angle = 0f;
            lineargradientfill1.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
            new Prodige.Drawing.Styles.BlendFactor(0f, 0f),
            new Prodige.Drawing.Styles.BlendFactor(0.48f, 0f),
            new Prodige.Drawing.Styles.BlendFactor(0.889f, 0.359f),
            new Prodige.Drawing.Styles.BlendFactor(0.96f, 0.915f),
            new Prodige.Drawing.Styles.BlendFactor(1f, 0f)});
            lineargradientfill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            lineargradientfill1.EndOpacity = 0.2117647f;
            lineargradientfill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            lineargradientfill1.StartOpacity = 0.4941176f;
            lineargradientfill2.Angle = 270f;
            lineargradientfill2.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
            new Prodige.Drawing.Styles.BlendFactor(0f, 0.65f),
            new Prodige.Drawing.Styles.BlendFactor(1f, 1f)});
            lineargradientfill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(140)))), ((int)(((byte)(191)))));
            lineargradientfill2.StartColor = System.Drawing.Color.White;
            // Static
            Styles.Add(new Prodige.Drawing.Styles.Style("Rim", null, pathgradientfill1, null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("HeaderBackColor", null, lineargradientfill1, null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("Face", null, lineargradientfill2, null, null));
            ((System.ComponentModel.ISupportInitialize)(this.trafficLightElement1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trafficLightElement2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trafficLightElement3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether to show the highlight on the control background
        /// </summary>
        public override bool ShowBackHighlight
        {
            get
            {
                return base.ShowBackHighlight;
            }
            set
            {
                base.ShowBackHighlight = value;

                // Hides the header strip together with every lamp's highlight arc; lamps built
                // later by UpdateView copy this flag.
                this.rectangle1.Visible = value;
                for (int i = 0; i < Elements.Count; i++)
                {
                    if (Elements[i] is TrafficLightElement)
                    {
                        (Elements[i] as TrafficLightElement).ShowBackHighlight = value;
                    }
                }                
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show error state, Negative X symbol on the control image
        /// </summary>
        public override bool ErrorState
        {
            get
            {
                return base.ErrorState;
            }
            set
            {
                base.ErrorState = value;
                // Only turning the flag on recolors; setting it false leaves the gray lamps until
                // UpdateView rebuilds them.
                if (value)
                {
                    // These fields refer to the designer lamps, which UpdateView removes and
                    // replaces with new lamps, so the lamps in the element list are turned gray
                    // too.
                    this.trafficLightElement1.LigthColor = Color.Gray;
                    this.trafficLightElement2.LigthColor = Color.Gray;
                    this.trafficLightElement3.LigthColor = Color.Gray;
                    for (int i = 0; i < Elements.Count; i++)
                    {
                        if (Elements[i] is TrafficLightElement)
                        {
                            (Elements[i] as TrafficLightElement).LigthColor = Color.Gray;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Method clears the selection rectangles
        /// </summary>
        public override void ClearSelections()
        {
            // Clearing the flag first keeps a later UpdateView from adding the selection
            // rectangles back.
            this.oSelectedElements = SelectedElements.None;
            ElementCollection selection = new ElementCollection();

            // Matches are gathered into a separate collection before removal, since removing from
            // Elements while indexing through it would skip entries.
            for (int i = 0; i < Elements.Count; i++)
            {
                if (Elements[i] is SelectRectangle && Elements[i].Tag.ToString() == "BackgroundSelection")
                {
                    selection.Add(Elements[i]);
                }
            }

            while (selection.Count > 0)
            {
                selection[0].RemoveFromParent();
                selection.Remove(selection[0]);
            }

            this.RepaintIndicator();
        }

        /// <summary>
        /// Method enables widget to handle the mouse up event when the user clicks anywhere on the widget
        /// It works in conjunction with SelectedElements property in which is sets the
        /// highlight rectangles accordingly.
        /// </summary>
        /// <param name="x">mouse up x Mouse location</param>
        /// <param name="y">mouse up y mouse location</param>
        /// <returns>true if the mouse up was handled; false otherwise</returns>
        public override bool OnMouseUp(int x, int y)
        {
            this.ClearSelections();
            ElementCollection hitRecords = new ElementCollection();

            // Any hit on the widget selects the background and border together; a miss leaves the
            // selections cleared and reports the event as unhandled.
            if (HitTest(new Vector(x, y), hitRecords) && hitRecords.Count > 0)
            {
                this.SelectedElements = SelectedElements.Background | SelectedElements.Border;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method sets the theme on the widget
        /// </summary>
        /// <param name="customDef">The definition to apply to the gauge</param>
        public override void SetTheme(CustomThemeDefinition customDef)
        {
            // Reads the same "fill" key that TrafficLightDefenition registers as its panel color;
            // the border ignores the theme's Border entry and is always dark gray.
            this.BackColor = ((customDef.Definitions["fill"] as ThemeColorDef).MainColor);
            this.BorderColor = Color.DarkGray;
        }

        /// <summary>
        /// Method updates the view of the traffic light, redraws the traffic lights.
        /// </summary>
        public override void UpdateView()
        {
            float lightSpacing = 0;
            float lightWidth;
            float gap;
            float top, left;
            bool gotLit = false;

            // With no ranges the current elements, including any designer lamps, are left
            // untouched and only the selection rectangles are updated below.
            if (this.Areas.Length > 0)
            {
                // Rebuilds the list from scratch, which also drops old lamps and selection
                // rectangles; the frame and header go back first so they stay at the start of the
                // list.
                this.Elements.Clear();
                this.Elements.Add(this.Frame);
                this.Elements.Add(this.rectangle1);
                lightWidth = 70;
                lightSpacing = 5;
                gap = 10;
                // Lamps split the header height minus a 10-unit margin at top and bottom, less 5
                // spacing each. With the designer height 244.4587 and three ranges: (244.4587 -
                // 20) / 3 - 5 ≈ 69.82.
                lightWidth = ((this.rectangle1.Height - (gap * 2)) / this.Areas.Length) - lightSpacing;
                this.rectangle1.Left = 1;
                this.rectangle1.Top = 0.5F;

                this.Frame.Left = 0;
                this.Frame.Top = 0;

                // Centres the lamp column in the frame: 98 / 2 - 69.82 / 2 ≈ 14.09. Lamps start at
                // top 10 and step by lightWidth + 5, giving about 10, 84.8 and 159.6.
                left = (this.Frame.Width / 2) - (lightWidth / 2);
                top = gap;

                gotLit = false;
                for (int i = 0; i < this.Areas.Length; i++)
                {
                    TrafficLightElement light = new TrafficLightElement();
                    light.ShowBackHighlight = this.ShowBackHighlight;
                    light.Size = new FSize(lightWidth, lightWidth);
                    light.Tag = this.Areas[i];
                    light.Location = new Vector(left, top);
                    light.LigthColor = Color.DarkGray;
                    light.BorderColor = this.BorderColor;
                    top = top + lightWidth + lightSpacing;                    
                                        
                    if (this.oValues != null && this.oValues.Length > 0)
                    {
                        // A Multiplier of zero or less is treated as 1. Example: with Multiplier 2
                        // and a first value of 150, green (66.666–100) scales to 133.3–200 and is
                        // lit, while the other lamps stay dark gray.
                        float multiplier = this.Multiplier > 0 ? this.Multiplier : 1.0f;
                        // gotLit stops a second lamp from lighting when the value sits on a shared
                        // boundary.
                        if (this.oValues[0] >= Areas[i].Min * multiplier && this.oValues[0] <= Areas[i].Max * multiplier && !gotLit)
                        {
                            gotLit = true;         
                            light.LigthColor = Areas[i].StartColor;
                        }
                    }
                    this.Elements.Add(light);
                    
                }
            }

            // A selected background gets two selection handles, at the frame's left and right
            // edges and centred vertically; the tag lets ClearSelections and the branch below find
            // them again.
            if ((this.oSelectedElements & SelectedElements.Background) != 0)
            {
                SelectRectangle selectRect = new SelectRectangle();
                selectRect.Location = new Vector(this.Frame.Left, this.Frame.Top + this.Frame.Height / 2 - selectRect.Height / 2);
                selectRect.Visible = true;
                selectRect.Tag = "BackgroundSelection";
                this.Elements.Add(selectRect);

                selectRect = new SelectRectangle();
                selectRect.Location = new Vector(this.Frame.Right - selectRect.Width, this.Frame.Top + this.Frame.Height / 2 - selectRect.Height / 2);
                selectRect.Tag = "BackgroundSelection";
                selectRect.Visible = true;
                this.Elements.Add(selectRect);
            }
            else
            {
                // Otherwise any remaining tagged handles are removed, using the same
                // collect-then-remove pattern as ClearSelections.
                ElementCollection elementsToRemove = new ElementCollection();
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (this.Elements[i] is SelectRectangle && this.Elements[i].Tag.ToString() == "BackgroundSelection")
                    {
                        elementsToRemove.Add(this.Elements[i]);
                    }
                }

                while (elementsToRemove.Count > 0)
                {
                    elementsToRemove[0].RemoveFromParent();
                    elementsToRemove.Remove(elementsToRemove[0]);
                }
            }
            
        }

        /// <summary>
        /// Gets or sets the background color of the Gauge.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                // The background color is the end color of the Face gradient, the style the frame
                // paints with; the base value is not consulted.
                return ((this.Styles["Face"].Fill as LinearGradientFill) as GradientFill).EndColor;
            }
            set
            {
                base.BackColor = value;
                ((this.Styles["Face"].Fill as LinearGradientFill) as GradientFill).EndColor = value;
                this.RepaintIndicator();
            }
        }

        /// <summary>
        ///  Gets or sets the border color around the Gauge
        /// </summary>
        public override Color BorderColor
        {
            get
            {
                return this.Frame.Stroke.Color;
            }
            set
            {
                base.BorderColor = value;
                // Read back from the frame stroke; setting it also recolors the rim of every lamp
                // currently in Elements, and UpdateView copies this value to the lamps it creates.
                this.Frame.Stroke.Color = value;

                foreach (Element e in this.Elements)
                {
                    if (e is TrafficLightElement)
                    {
                        (e as TrafficLightElement).BorderColor = value;
                    }
                }
                RepaintIndicator();
            }
        }

    }

    /// <summary>
    /// The TrafficLightDefenition class is used to manage the theme of the traffic light class
    /// </summary>
    public class TrafficLightDefenition : CustomThemeDefinition
    {
        /// <summary>
        /// Name under which this definition is registered with its base; the other constants are
        /// the keys of its sub-definitions, and "fill" is the key TrafficLight.SetTheme reads.
        /// </summary>
        public const string Key = "TrafficLightDefenition";

        public const string oBorder = "Border";
        public const string oInnerCircleColor = "InnerCircle";
        public const string oFill = "fill";
        
        /// <summary>
        /// A default TrafficLight whose colors seed the definitions built by the first constructor.
        /// </summary>
        private TrafficLight oTrafficLight = new TrafficLight();

        /// <summary>
        /// Creates an instance of the TrafficLightDefenition class with all options empty
        /// </summary>
        /// <param name="theme">A reference to the current theme</param>
        public TrafficLightDefenition(Theme theme)
            : base(theme, Key)
        {
            ThemeBorderDef borderDef = new ThemeBorderDef(theme, oBorder);
            this.Definitions.Add(borderDef);
            borderDef.Color = oTrafficLight.BorderColor;

            ThemeColorDef panelDef = new ThemeColorDef(theme, oFill);
            this.Definitions.Add(panelDef);
            panelDef.MainColor = oTrafficLight.BackColor;

            ThemeColorDef levelDef = new ThemeColorDef(theme, oInnerCircleColor);
            this.Definitions.Add(levelDef);
            // InnerCircle takes the rim start color of the first lamp found, which is that lamp's
            // BorderColor; the frame and header are skipped by the type test.
            for (int i = 0; i < oTrafficLight.Elements.Count; i++)
            {
                if (oTrafficLight.Elements[i] is TrafficLightElement)
                {
                    levelDef.MainColor = (((oTrafficLight.Elements[i] as TrafficLightElement).Styles["Rim"].Fill as PathGradientFill) as GradientFill).StartColor;
                    break;
                }
            }
        }

        /// <summary>
        /// Creates an instance of the TrafficLightDefenition class with the color
        /// </summary>
        /// <param name="theme">A reference to the current theme</param>
        /// <param name="reader">The reader containing the definition to parse</param>
        public TrafficLightDefenition(Theme theme, System.Xml.XmlTextReader reader)
            : base(theme, Key, reader)
        {

        }

        /// <summary>
        ///  Method produces a theme template based on the supplied background color
        /// </summary>
        /// <param name="origin">The new background color to produce a theme from</param>
        public override void UpdateDefinition(System.Drawing.Color origin)
        {

            // White or blended origins fall back to the white theme's border and panel colors; any
            // other origin becomes both the lamp ring color and the panel fill. The Border
            // definition is not changed here.
            if (CColors.IsWhiteOrBlended(origin))
            {
                (this.Definitions[oInnerCircleColor] as ThemeColorDef).MainColor = Theme.WhiteTheme_DefaultBorder;
                (this.Definitions[oFill] as ThemeColorDef).MainColor = Theme.WhiteTheme_PanelBackground;

            }
            else
            {
                (this.Definitions[oInnerCircleColor] as ThemeColorDef).MainColor = origin;
                (this.Definitions[oFill] as ThemeColorDef).MainColor = origin;
            }

        }
    }
}
