/*
 * Builds a drawable item from a rounded rectangle and two closed polylines, one of them
 * gradient-filled. It switches the rectangle between three named styles, and HoverAppearance and
 * IsWidget together pick Button, Widget or ButtonHover.
 */
using System;
using System.Collections.Generic;
using Prod = Prodige.Drawing;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    public class WidgetDataEditorTreeItem : Prod.Picture
    {
        private Prod.Polyline DownArrow;
        private Prod.Polyline Star;
        private Prod.Rectangle rectangle1;
        bool oIsWidget;

        public WidgetDataEditorTreeItem()
        {
            InitializeComponent();
        }

        public bool StarVisible { get { return Star.Visible; } set { Star.Visible = value; } }

        /// <summary>
        /// Turning hover off restores Widget or Button according to IsWidget, so set IsWidget
        /// first; changing IsWidget alone does not restyle the rectangle.
        /// </summary>
        public bool HoverAppearance
        {
            get { return rectangle1.Style.Equals("ButtonHover"); }
            set 
            {
                if (value)
                {
                    rectangle1.Style = "ButtonHover";
                }
                else 
                {
                    if (oIsWidget)
                    {
                        rectangle1.Style = "Widget"; 
                    }
                    else
                    {
                        rectangle1.Style = "Button";
                    }
                
                }
            }

        }

        public bool IsWidget { get { return oIsWidget; } set { oIsWidget = value; } }

        /// <summary>
        /// ButtonHover and Widget refer to Button by name and are added to Styles after it.
        /// </summary>
        private void InitializeComponent()
        {
            Prod.Styles.Stroke stroke1 = new Prod.Styles.Stroke(new Prod.Styles.SolidFill(0.2235294f));
            Prod.Styles.PathGradientFill pathGradientFill1 = new Prod.Styles.PathGradientFill();
            Prod.Styles.LinearGradientFill linearGradientFill2 = new Prod.Styles.LinearGradientFill();
            Prod.Styles.LinearGradientFill linearGradientFill3 = new Prod.Styles.LinearGradientFill();
            Prod.Styles.LinearGradientFill linearGradientFill1 = new Prod.Styles.LinearGradientFill();
            Prod.Styles.LinearGradientFill linearGradientFill4 = new Prod.Styles.LinearGradientFill();
            this.rectangle1 = new Prod.Rectangle();
            this.DownArrow = new Prod.Polyline();
            this.Star = new Prod.Polyline();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prod.Radii(3F, 3F);
            this.rectangle1.Location = new Prod.Vector(0.25F, 0.25F);
            this.rectangle1.Size = new Prod.FSize(99.75F, 15.5F);
            stroke1.Width = 0F;
            this.rectangle1.Stroke = stroke1;
            this.rectangle1.Style = "Button";
            this.rectangle1.TransformationReference = new Prod.TransformationReference(Prod.TransformationReferenceType.Local);
            // 
            // DownArrow
            // 
            this.DownArrow.Closed = true;
            this.DownArrow.Points.AddRange(new Prod.Vector[] {
            new Prod.Vector(95.25F, 6F),
            new Prod.Vector(87.75F, 6F),
            new Prod.Vector(91.5F, 11.5F)});
            this.DownArrow.Stroke = new Prod.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
            this.DownArrow.TransformationReference = new Prod.TransformationReference(Prod.TransformationReferenceType.Local);
            // 
            // Star
            // 
            this.Star.Closed = true;
            pathGradientFill1.EndColor = System.Drawing.Color.Yellow;
            pathGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.Star.Fill = pathGradientFill1;
            this.Star.Points.AddRange(new Prod.Vector[] {
            new Prod.Vector(10.65187F, 6.289799F),
            new Prod.Vector(7.29643F, 6.2898F),
            new Prod.Vector(6.457569F, 3.353786F),
            new Prod.Vector(5.450937F, 6.457571F),
            new Prod.Vector(2.263266F, 6.457571F),
            new Prod.Vector(4.779848F, 8.63861F),
            new Prod.Vector(3.269899F, 11.49074F),
            new Prod.Vector(6.289797F, 9.309698F),
            new Prod.Vector(9.813012F, 11.49074F),
            new Prod.Vector(8.13529F, 8.596667F)});
            // 
            // WidgetDataEditorTreeItem
            // 
            this.Elements.AddRange(new Prod.Element[] {
            this.rectangle1,
            this.DownArrow,
            this.Star});
            linearGradientFill2.Angle = 90F;
            linearGradientFill2.GammaCorrection = true;
            this.Fill = linearGradientFill2;
            linearGradientFill3.Angle = 84F;
            linearGradientFill3.AngleType = Prod.Styles.GradientAngleType.AngleType;
            linearGradientFill3.BlendFactors.AddRange(new Prod.Styles.BlendFactor[] {
            new Prod.Styles.BlendFactor(0F, 0F),
            new Prod.Styles.BlendFactor(1F, 0.94F)});
            linearGradientFill3.EndOpacity = 0.6431373F;
            linearGradientFill3.GammaCorrection = true;
            linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(233)))), ((int)(((byte)(194)))));
            linearGradientFill3.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipY;
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            linearGradientFill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(255)))));
            this.Styles.Add(new Prod.Styles.Style("Button", new Prod.Styles.Stroke(System.Drawing.Color.Black), linearGradientFill3, null, null));
            this.Styles.Add(new Prod.Styles.Style("ButtonHover", null, linearGradientFill1, null, null, "Button", Prod.Styles.StylePrecedence.Self));
            this.Styles.Add(new Prod.Styles.Style("Widget", null, linearGradientFill4, null, null, "Button", Prod.Styles.StylePrecedence.Self));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        /// <summary>
        /// Returns the live rectangle; setting its Style directly bypasses the Widget or Button
        /// choice made by HoverAppearance.
        /// </summary>
        public Prod.Rectangle Rect() { return rectangle1; }

        public Prod.Polyline GetDownArrow()  { return DownArrow; }
	
    }
}
