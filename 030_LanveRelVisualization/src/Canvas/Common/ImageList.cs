/*
 * Holds an ordered list of images and makes pixels of one colour transparent in each Bitmap. This
 * happens when a bitmap is added and again for every image whenever the colour changes. Images
 * that are not bitmaps are stored unchanged. The indexer returns null out of range instead of
 * throwing, and null images are ignored by Add and Remove.
 */
using System;
using System.Drawing;
using System.Collections;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas;

namespace LanveRel.Visualization.Canvas.Common
{

	public class ImageList : ICollection
	{
		public ImageList()
		{
			oList = new ArrayList();
		}
		
		public Image this[int index]
		{
			get
			{
				if (index < 0 || index >= oList.Count) return null;
				return oList[index] as Image;
			}
		}
		
		public Color ImageTransparencyColor
		{
			get { return oImageTransparency; }
			// Bitmaps are changed in place, so pixels cleared for an earlier colour stay
			// transparent after the colour changes.
			set
			{
				oImageTransparency = value;
				for (int i = 0; i < oList.Count; i++)
					MakeTransparent(oList[i] as Image);
			}
		}
		
		public void Clear()
		{
			oList.Clear();
		}
		
		public void Add(Image image)
		{
			if (image == null) return;
			oList.Add(image);
			MakeTransparent(image);
		}
		
		public void Remove(Image image)
		{
			if (image == null) return;
			oList.Remove(image);
		}
		private void MakeTransparent(Image image)
		{
			if (image == null) return;
			if (image is Bitmap) (image as Bitmap).MakeTransparent(oImageTransparency);
		}
		
		#region ICollection Members
		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return oList.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			for (int i = 0; i < Math.Min(Count, (array.Length - index)); i++)
				array.SetValue(oList[i], index + i);
		}

		public object SyncRoot
		{
			get { return oList.SyncRoot; }
		}
		#endregion
		#region IEnumerable Members
		public IEnumerator GetEnumerator()
		{
			return oList.GetEnumerator();
		}
		#endregion
		
		private ArrayList oList;
		/// <summary>
		/// Light grey is the colour treated as transparent until set otherwise.
		/// </summary>
		private Color oImageTransparency = Color.FromArgb(192,192,192);
	}
}
