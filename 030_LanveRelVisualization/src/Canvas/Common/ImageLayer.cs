/*
 * Pairs an image with a required key string and a location. Disposing the layer disposes the
 * image, so the layer owns it. Draw produces no output.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas;

namespace LanveRel.Visualization.Canvas.Common
{
	public class ImageLayer : IDisposable, IDrawable
	{
		public ImageLayer(Image image, string key, Point location)
		{
			PrismNullArgumentException.VerifyNotNull(image, "image");
			PrismNullArgumentException.VerifyNotNull(key, "key");
			_image = image;
			_key = key;
			_location = location;
		}

		public Point Location
		{
			get { return _location; }
		}
		
		public Image Image
		{
			get {return _image;}
		}
		
		public string Key
		{
			get {return _key;}
		}
		
		#region IDispose Members
		/// <summary>
		/// Any other holder of the same Image instance also loses it here.
		/// </summary>
		public void Dispose()
		{
			_image.Dispose();
			_image = null;
			_key = null;
		}
		#endregion

		public void Draw(ExtendedGraphics eg)
		{ 
		}
		private Image _image;
		private string _key;
		private Point _location;
	}
}
