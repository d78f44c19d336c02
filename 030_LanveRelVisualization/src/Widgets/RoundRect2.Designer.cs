using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Serialization;

namespace LanveRel.Visualization.Widgets
{
	public class RoundRect2 : Prodige.Drawing.Picture
	{
		private static Prodige.Drawing.PathPointCollection _templatePoints = null;
		private static Prodige.Drawing.FSize _templateSize;

		private Prodige.Drawing.Path _sideTemplate;
		private Prodige.Drawing.Path path1;

		private Prodige.Drawing.FRectangle _bounds;

		public RoundRect2()
		{
			InitializeComponent();

			if (_templatePoints == null)
			{
				_templatePoints = new Prodige.Drawing.PathPointCollection();
				this._sideTemplate.PathPoints.CopyTo(_templatePoints);
				_templateSize = _templatePoints.GetBounds().Size;
			}

			_bounds = this._sideTemplate.Bounds;
			
			this.ComputePoints();			
		}

		protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
		{
			if (newBounds.Width < _templateSize.Width)
				newBounds.Width = _templateSize.Width;

			newBounds.Height = _templateSize.Height;

			if (newBounds == _bounds)
				return false;
			
			_bounds = newBounds;

			this.ComputePoints();

			return true;
		}

		private void ComputePoints()
		{
			Prodige.Drawing.PathPointCollection points = this._sideTemplate.PathPoints;
			points.Clear();
			_templatePoints.CopyTo(points);

			float dx = _bounds.Width - _templateSize.Width;
			
			points.Translate(new Prodige.Drawing.Vector(_bounds.Location.X + dx, _bounds.Location.Y));

			points.Add(new Prodige.Drawing.PathPoint(_bounds.LeftBottom));
			points.Add(new Prodige.Drawing.PathPoint(_bounds.Location));
			
			this._sideTemplate.Closed = true;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._sideTemplate = new Prodige.Drawing.Path();
			this.path1 = new Prodige.Drawing.Path();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// _sideTemplate
			// 
			this._sideTemplate.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																new Prodige.Drawing.PathPoint(0, 0, Prodige.Drawing.PointType.Start),
																new Prodige.Drawing.PathPoint(3.866053f, 0, Prodige.Drawing.PointType.StartBezier),
																new Prodige.Drawing.PathPoint(7, 4.477156f, Prodige.Drawing.PointType.EndBezier),
																new Prodige.Drawing.PathPoint(7, 10),
																new Prodige.Drawing.PathPoint(7, 43),
																new Prodige.Drawing.PathPoint(7, 48.52286f, Prodige.Drawing.PointType.StartBezier),
																new Prodige.Drawing.PathPoint(3.865692f, 53, Prodige.Drawing.PointType.EndBezier),
																new Prodige.Drawing.PathPoint(0, 53)});
			// 
			// path1
			// 
			this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																new Prodige.Drawing.PathPoint(518.0001f, 99.00002f, Prodige.Drawing.PointType.Start),
																new Prodige.Drawing.PathPoint(518.0001f, 99.00001f, Prodige.Drawing.PointType.StartBezier),
																new Prodige.Drawing.PathPoint(518.0001f, 103.4771f, Prodige.Drawing.PointType.EndBezier),
																new Prodige.Drawing.PathPoint(518.0001f, 109),
																new Prodige.Drawing.PathPoint(518.0001f, 128),
																new Prodige.Drawing.PathPoint(518.0001f, 133.5229f, Prodige.Drawing.PointType.StartBezier),
																new Prodige.Drawing.PathPoint(518.0001f, 138, Prodige.Drawing.PointType.EndBezier),
																new Prodige.Drawing.PathPoint(518.0001f, 138),
																new Prodige.Drawing.PathPoint(419.487f, 138),
																new Prodige.Drawing.PathPoint(419.487f, 138, Prodige.Drawing.PointType.StartBezier),
																new Prodige.Drawing.PathPoint(324.0524f, 125.5229f, Prodige.Drawing.PointType.EndBezier),
																new Prodige.Drawing.PathPoint(324.0524f, 120),
																new Prodige.Drawing.PathPoint(322.0001f, 109, Prodige.Drawing.PointType.StartBezier),
																new Prodige.Drawing.PathPoint(419.487f, 99.00002f, Prodige.Drawing.PointType.EndBezier),
																new Prodige.Drawing.PathPoint(419.487f, 99.00001f, Prodige.Drawing.PointType.Line, true)});
			((Prodige.Drawing.Element)(this.path1)).Shearing = -0.01347128F;
			// 
			// RoundRect2
			// 
			((Prodige.Drawing.ElementCollection)(this.Elements)).AddRange(new Prodige.Drawing.Element[] {
				this._sideTemplate,
				this.path1});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion
	}
}
