/*
 * Draws a side panel from two closed curved paths, a gradient-stroked back shape and a
 * gradient-filled front shape, and registers four named solid-fill styles. The back path selects a
 * style by name, and BackColor reads and writes that style's fill color.
 */
using System.Collections.Generic;
using System.Drawing;

using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing.Drawing2D;

namespace Prism.Runtime.Common.Controls
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class WizardLeftPanel : Picture
	{
		#region Private Variables

        private Path oFrontPanel;
        private Path oBackPanel;          
        
		#endregion

		#region Constructor/Destructor

		public WizardLeftPanel()
		{
			// 
			// Required for designer support
			// 
			InitializeComponent();

            // Apply xp style
            ApplyCurrentTheme();
        }

        private void InitializeComponent()
        {
            this.oBackPanel = new Prodige.Drawing.Path();
            this.oFrontPanel = new Prodige.Drawing.Path();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.oBackPanel.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(179.8492F, 246.3613F, Prodige.Drawing.PointType.Move),
            new Prodige.Drawing.PathPoint(180.5907F, 276.4796F, Prodige.Drawing.PointType.Curve),
            new Prodige.Drawing.PathPoint(185.053F, 449.1121F, Prodige.Drawing.PointType.CurveTo),
            new Prodige.Drawing.PathPoint(119.468F, 499.5289F),
            new Prodige.Drawing.PathPoint(-0.2669678F, 498.9965F),
            new Prodige.Drawing.PathPoint(0.2712033F, -0.843756F),
            new Prodige.Drawing.PathPoint(127.1433F, -0.8713379F),
            new Prodige.Drawing.PathPoint(149.0051F, 43.0401F, Prodige.Drawing.PointType.Curve),
            new Prodige.Drawing.PathPoint(178.2877F, 182.9338F, Prodige.Drawing.PointType.CurveTo),
            new Prodige.Drawing.PathPoint(179.8492F, 246.3613F, Prodige.Drawing.PointType.CurveToClose, true)});
            PathGradientFill pathGradientFill1 = new PathGradientFill();
            pathGradientFill1.EndOpacity = 0.2313726F;
            pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(1.217287F, 0.4671533F);
            pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.94F, 0.94F);
            pathGradientFill1.StartOpacity = 0F;
            Stroke oBackPanelStroke = new Stroke(pathGradientFill1);
            oBackPanelStroke.Alignment = PenAlignment.Center;
            oBackPanelStroke.Width = 4F;
            this.oBackPanel.Stroke = oBackPanelStroke;
            this.oBackPanel.Style = "XpBlue";
            this.oFrontPanel.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            LinearGradientFill linearGradientFill1 = new LinearGradientFill();
            linearGradientFill1.Angle = 276F;
            linearGradientFill1.EndColor = Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill1.EndOpacity = 0.7254902F;
            linearGradientFill1.StartColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill1.StartOpacity = 0F;
            this.oFrontPanel.Fill = linearGradientFill1;
            this.oFrontPanel.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(178.053F, 245.3613F, Prodige.Drawing.PointType.Move),
            new Prodige.Drawing.PathPoint(1.053055F, 172.2455F),
            new Prodige.Drawing.PathPoint(1.26781F, 0.5559863F),
            new Prodige.Drawing.PathPoint(126.1668F, 0.5286713F),
            new Prodige.Drawing.PathPoint(147.6886F, 44.01383F, Prodige.Drawing.PointType.Curve),
            new Prodige.Drawing.PathPoint(176.5158F, 182.5495F, Prodige.Drawing.PointType.CurveTo),
            new Prodige.Drawing.PathPoint(178.053F, 245.3613F, Prodige.Drawing.PointType.CurveToClose, true)});
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.oBackPanel,
            this.oFrontPanel});
            this.Styles.Add(new Prodige.Drawing.Styles.Style("XpBlue", null, new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(113)))), ((int)(((byte)(185)))))), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("XpGreen", null, new Prodige.Drawing.Styles.SolidFill(Color.Gray), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("XpSilver", null, new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(160)))), ((int)(((byte)(210)))))), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Classic", null, new Prodige.Drawing.Styles.SolidFill(Color.Black), null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

	    #region Public Methods

        private void ApplyCurrentTheme()
        {
            oBackPanel.Style = "XpBlue";
        }
    

        #endregion

        #region Properties

       	/// <summary>
       	/// Changes the shared style object, so every element that uses the same style name takes
       	/// the new color.
       	/// </summary>
       	public  Color BackColor 
		{
			get 
			{
				return (Styles[oBackPanel.Style].Fill as SolidFill).Color;				
			}
			set 
			{
                (Styles[oBackPanel.Style].Fill as SolidFill).Color = value;
			}
		}
        
        #endregion

    }
}
