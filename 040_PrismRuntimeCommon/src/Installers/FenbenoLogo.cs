/*
 * Draws a logo as a vector picture: four paths, each with its own linear gradient fill, are
 * grouped around the drawing centre, and all of them share one "Borders" style with a zero-width
 * stroke.
 */
namespace Prism.Runtime.Common.Installers
{
    public class FenbenoLogo : Prodige.Drawing.Picture
    {
        private Prodige.Drawing.Path path1;
        private Prodige.Drawing.Path path2;
        private Prodige.Drawing.Path path3;
        private Prodige.Drawing.Group TriangleGroup;
        private Prodige.Drawing.Path path4;

        public FenbenoLogo()
        {
            this.InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill5 = new Prodige.Drawing.Styles.LinearGradientFill();
            this.path1 = new Prodige.Drawing.Path();
            this.path2 = new Prodige.Drawing.Path();
            this.path3 = new Prodige.Drawing.Path();
            this.path4 = new Prodige.Drawing.Path();
            this.TriangleGroup = new Prodige.Drawing.Group();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // path1
            // 
            linearGradientFill1.Angle = 122F;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(83)))), ((int)(((byte)(50)))));
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(107)))), ((int)(((byte)(79)))));
            this.path1.Fill = linearGradientFill1;
            this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(-0.0439207F, -13.28724F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(0.009718776F, 0.01956153F),
            new Prodige.Drawing.PathPoint(-12.6448F, 7.560972F, Prodige.Drawing.PointType.Bezier, true),
            new Prodige.Drawing.PathPoint(-1.760939F, -8.458169F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(-8.897251F, 3.453561F),
            new Prodige.Drawing.PathPoint(-1.760939F, -0.7852948F, Prodige.Drawing.PointType.Bezier, true)});
            this.path1.Style = "Borders";
            // 
            // path2
            // 
            linearGradientFill2.Angle = 359F;
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(122)))), ((int)(((byte)(50)))));
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(155)))), ((int)(((byte)(57)))));
            this.path2.Fill = linearGradientFill2;
            this.path2.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(-0.04391551F, -13.23359F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(0.009735644F, 0.01955521F),
            new Prodige.Drawing.PathPoint(12.40438F, 7.531448F, Prodige.Drawing.PointType.Bezier, true),
            new Prodige.Drawing.PathPoint(1.565761F, -8.297186F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(1.458457F, -0.7316406F),
            new Prodige.Drawing.PathPoint(8.541109F, 3.399899F, Prodige.Drawing.PointType.Bezier, true)});
            this.path2.Style = "Borders";
            // 
            // path3
            // 
            linearGradientFill3.Angle = 360F;
            linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(146)))), ((int)(((byte)(202)))));
            linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(116)))), ((int)(((byte)(189)))));
            this.path3.Fill = linearGradientFill3;
            this.path3.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(-12.65676F, 7.585109F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(0.01397127F, -0.004880488F),
            new Prodige.Drawing.PathPoint(12.51167F, 7.585109F, Prodige.Drawing.PointType.Bezier, true),
            new Prodige.Drawing.PathPoint(0.1170365F, 2.058485F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(7.253344F, 6.404668F),
            new Prodige.Drawing.PathPoint(-7.019265F, 6.458327F, Prodige.Drawing.PointType.Bezier, true)});
            this.path3.Style = "Borders";
            // 
            // path4
            // 
            linearGradientFill4.Angle = 252F;
            linearGradientFill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(233)))), ((int)(((byte)(143)))));
            linearGradientFill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(184)))), ((int)(((byte)(55)))));
            this.path4.Fill = linearGradientFill4;
            this.path4.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(-12.17386F, 7.373479F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(12.1862F, 7.477788F),
            new Prodige.Drawing.PathPoint(0.03236806F, -12.96531F, Prodige.Drawing.PointType.Bezier, true),
            new Prodige.Drawing.PathPoint(-0.07239467F, -6.811522F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(6.947458F, 4.713782F),
            new Prodige.Drawing.PathPoint(-7.144669F, 4.713782F, Prodige.Drawing.PointType.Bezier, true)});
            this.path4.Style = "Borders";
            // 
            // TriangleGroup
            // 
            this.TriangleGroup.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.path4,
            this.path1,
            this.path2,
            this.path3});
            this.TriangleGroup.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.DrawingCenter, 0F, 0F);
            // 
            // this
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.TriangleGroup});

            stroke1.TransformWidth = false;
            stroke1.Width = 0F;
            linearGradientFill5.EndColor = System.Drawing.Color.White;
            linearGradientFill5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Borders", stroke1, linearGradientFill5, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }
}
