using System;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Images shown on top of a canvas (for example the snapshot of a header button while its
	/// menu is open), kept by key in the order they were added.
	/// </summary>
	public class CanvasImageLayers : IDisposable
	{
		private Canvas _canvas;
		private readonly List<ImageLayer> _layers = new List<ImageLayer>();

		public CanvasImageLayers(Canvas canvas)
		{
			_canvas = canvas;
		}

		public int Count
		{
			get { return _layers.Count; }
		}

		public ImageLayer this[string key]
		{
			get { return _layers.Find(l => l.Key == key); }
		}

		/// <summary>
		/// Adds the layer; a layer with the same key is replaced.
		/// </summary>
		public void Add(ImageLayer layer)
		{
			if (layer == null)
				return;
			Remove(layer.Key, false);
			_layers.Add(layer);
			InvalidateLayer(layer);
		}

		/// <summary>
		/// Removes the layer with the key and optionally disposes it.
		/// </summary>
		public void Remove(string key, bool dispose)
		{
			ImageLayer layer = this[key];
			if (layer == null)
				return;
			_layers.Remove(layer);
			InvalidateLayer(layer);
			if (dispose)
				layer.Dispose();
		}

		private void InvalidateLayer(ImageLayer layer)
		{
			if (_canvas == null || layer.Image == null)
				return;
			_canvas.Invalidate(new Rectangle(layer.Location, layer.Image.Size));
		}

		public void Dispose()
		{
			foreach (ImageLayer l in _layers)
				l.Dispose();
			_layers.Clear();
			_canvas = null;
		}
	}
}
