/*
 * Keeps graphic elements in an ordered list and also maps each element's EID to that element in a
 * hash table. The list order is the drawing order, so later entries are drawn over earlier ones.
 * Add, insert, remove and clear update both stores. An element whose EID is null, or whose EID is
 * already taken, still goes into the list but is left out of the table, so only the first element
 * with a given EID can be found by EID. Rendering walks the list from first to last and draws each
 * element's edges right after the element. Hit testing keeps list order, so the last match is the
 * topmost. The reorder methods change only the list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Edges;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.Common
{
	public class GraphicElementsCollection : ICollection, ICloneable, IDisposable
	{
		#region Constructors...
		public GraphicElementsCollection()
		{
			oList = new ArrayList();
			oHashedByID = new Hashtable();
		}

		public GraphicElementsCollection(int cpacity)
		{
			oList = new ArrayList(cpacity);
			oHashedByID = new Hashtable(cpacity);
		}

		/// <summary>
		/// The array must not contain null entries, because each entry's EID is read. When EIDs
		/// repeat, every element stays in the list but only the first one is indexed.
		/// </summary>
		public GraphicElementsCollection(GraphicElementBase[] arr)
		{
			if (arr == null)
				throw new NullReferenceException();
			oList = new ArrayList(arr.Length);
			oHashedByID = new Hashtable(arr.Length);
			foreach (GraphicElementBase ge in arr)
			{
				oList.Add(ge);
				if (ge.EID != null)
				{
					if (!oHashedByID.ContainsKey(ge.EID))
						oHashedByID.Add(ge.EID, ge);
				}
			}
		}

		/// <summary>
		/// The new collection holds the same element instances as c, not copies, and Clone depends
		/// on this.
		/// </summary>
		public GraphicElementsCollection(GraphicElementsCollection c)
		{
			if (c == null)
				throw new NullReferenceException();
			oList = new ArrayList(c.Count);
			oHashedByID = new Hashtable(c.Count);
			AddRange(c);
		}
		#endregion
		/// <summary>
		/// Disposes every element, which also affects any copy made by Clone, since copies share
		/// the instances. Afterwards oList is null, so Count reports 0 and ObjectsAtPoint returns
		/// an empty result.
		/// </summary>
		public void Dispose()
		{
			for (int i = 0; i < oList.Count; i++)
			{
				((GraphicElementBase)oList[i]).Dispose();
				oList[i] = null;
			}
			oHashedByID.Clear();
			oList.Clear();
			oList = null;
		}
		
		public void RenderTo(ExtendedGraphics eg, Dictionary<string, List<Edge>> edges)
		{
			PrismNullArgumentException.VerifyNotNull(eg, "eg");
			
			// Layers points at this collection only while drawing runs and is reset to null after
			// the loop.
			eg.Layers = this;
			
			for (int i = 0; i < Count; i++)
			{
				GraphicElementBase element = this[i];

                bool r = false;
                // An element whose bounds fall outside the visible clip is skipped along with all
                // of its edges.
                if (eg.Graphics.IsVisible(element.Bounds))
                {
                    // Draw runs in the element's local coordinates, and the translation is
                    // reversed before its edges are drawn, so edges use the caller's coordinates.
                    eg.Graphics.TranslateTransform(element.X, element.Y);

                    // r records whether this call started the render, so EndRender only balances a
                    // BeginRender made here and leaves an outer render alone.
                    if (!element.IsRendering)
                    {
                        r = true;
                        element.BeginRender(false);
                    }

                    element.Draw(eg);

                    if (r) element.EndRender();

                    eg.Graphics.TranslateTransform(-element.X, -element.Y);

                    // Edges are looked up by the element's EID and drawn right after it, so the
                    // next element in the list paints over them.
                    if (edges != null && this[i].EID != null)
                    {
                        if (edges.ContainsKey(this[i].EID))
                        {
                            List<Edge> edgeList = edges[this[i].EID];

                            for (int k = 0; k < edgeList.Count; k++)
                            {
                                edgeList[k].Draw(eg);
                            }
                        }
                    }
                }
			}
			
			eg.Layers = null;
		}

		public void RenderTo(Canvas canvas, Graphics g, Theme theme, Dictionary<string, List<Edge>> edges)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");
			// The clip bounds are rounded outward to whole pixels to form the target rectangle.
			RenderTo(ExtendedGraphics.CreateForScreen(g, Rectangle.Ceiling(g.ClipBounds), theme), edges);
		}

		/// <summary>
		/// Returns null for an empty collection, for an area that is too large, or for a
		/// non-positive size. Otherwise the caller owns the returned bitmap.
		/// </summary>
		public Bitmap RenderToBitmap(Canvas canvas, Theme theme, Dictionary<string, List<Edge>> edges)
		{
			if (oList.Count == 0) 
				return null;

			// Позволяем рисовать каждому объекту, если это изображение выйдет за пределы такое,
			// что оно не вмещается в память, то вот такая частная проверка...
			Point topleft = TopLeftMost();
			Point bottomright = BottomRightMost();
			// The + 1 makes the extent inclusive. For example, top-left (10,20) and bottom-right
			// (109,69) give a 100×50 bitmap.
			int width = bottomright.X - topleft.X + 1;
			int height = bottomright.Y - topleft.Y + 1;
			// Caps the bitmap at 25,000,000 pixels: 5000×5000 passes, while 5001×5000 returns
			// null.
			if (width * height > 25000000)
                return null;
			if (width < 1 || height < 1)
				return null;

			Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				if (theme != null)
					graphics.Clear(theme.GetColorDef(ThemeBodyColorDefs.Document).MainColor);
				else
					graphics.Clear(Color.White);
				// Shifts drawing so the top-left-most point lands at the bitmap origin (0,0).
				graphics.TranslateTransform(-topleft.X, -topleft.Y);
				RenderTo(canvas, graphics, theme, edges);
			}
			return bitmap;
		}

		/// <summary>
		/// The ±1000000 starting values are replaced by the first element's coordinates. A visible
		/// state element's Right is relative to its host, so adding the host's Left puts it in
		/// canvas coordinates. Only the right edge is widened by it.
		/// </summary>
		internal Point BottomRightMost()
		{
			int bottom = -1000000;
			int right = -1000000;
			foreach (GraphicElementBase element in oList)
			{
				bottom = Math.Max(bottom, element.Bottom);
				right = Math.Max(right, element.Right);
				if (element is LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost)
				{
					LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost host = (element as LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost);
					if (host.StateElement != null && host.StateElement.Visible)
						right = Math.Max(right, host.StateElement.Right + element.Left);
				}
			}
			return new Point(right, bottom);
		}

		/// <summary>
		/// This mirrors BottomRightMost. A visible state element can only raise the top, using its
		/// Top plus the host's Top.
		/// </summary>
		internal Point TopLeftMost()
		{
			int top = 1000000;
			int left = 1000000;
			foreach (GraphicElementBase element in oList)
			{
				top = Math.Min(top, element.Y);
				left = Math.Min(left, element.X);
				if (element is LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost)
				{
					LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost host = (element as LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost);
					if (host.StateElement != null && host.StateElement.Visible)
						top = Math.Min(top, host.StateElement.Top + element.Top);
				}
			}
			return new Point(left, top);
		}
		/// <summary>
		/// Elements without an EID are skipped, so the result can be shorter than Count, unlike
		/// EIDArray.
		/// </summary>
		public List<string> ToEIDList()
		{
			List<string> tmp = new List<string>();
			for (int i = 0; i < oList.Count; i++)
				if (this[i].EID != null)
					tmp.Add(this[i].EID);
			return tmp;
		}

		// Возвращает верхний в стеке, 
		// т.е. тот который рисовался последним, чтобы с ним можно было работать юзеру

		public GraphicElementBase TopMostAtPoint(Canvas canvas, Point p, MouseStatus reason)
		{
			// Depends on ObjectsAtPoint keeping list order, so the last match is the element drawn
			// last.
			GraphicElementsCollection tmp = ObjectsAtPoint(canvas, p, reason);
			GraphicElementBase res = null;
			if (tmp.Count > 0)
				res = tmp[tmp.Count-1];

            return res;
		}

		/// <summary>
		/// Only elements belonging to the given canvas are tested against the rectangle.
		/// </summary>
		public GraphicElementsCollection ObjectsInRectangle(Canvas canvas, Rectangle r)
		{
			GraphicElementsCollection rez = new GraphicElementsCollection();
			foreach (GraphicElementBase e in oList)
				if (e.Canvas == canvas)
				if (e.IntersectWith(r))
					rez.Add(e);

			return rez;
		}

		/// <summary>
		/// Filters in this order: null entries, other canvases, elements hidden from hit tests, and
		/// elements that opt out on a read-only canvas. Only then is IsOver tested. Matches keep
		/// their list order.
		/// </summary>
		public virtual GraphicElementsCollection ObjectsAtPoint(Canvas canvas, Point p, MouseStatus reason)
		{
			GraphicElementsCollection gec = new GraphicElementsCollection();
			if (oList == null) return gec;

			for (int i = 0; i < oList.Count; i++)
			{
				GraphicElementBase g = this[i];
				if (g == null)
					continue;

				if (g.Canvas != canvas)
					continue;
				if (!g.IsHittestVisible)
					continue;

				if (g.Canvas.ReadOnly &&
					g is LanveRel.Visualization.Canvas.Interfaces.IReadonlyCanvasElement)
				{
					if ((g as LanveRel.Visualization.Canvas.Interfaces.IReadonlyCanvasElement).ReadOnlyWhenCanvasIs == true)
						continue;
				}

				if (g.IsOver(p, reason))
					gec.Add(g);
			}
			
			return gec;
		}

		/// <summary>
		/// The eids array and its entries must not be null, because the Hashtable rejects null
		/// keys. Unknown EIDs are skipped without error.
		/// </summary>
		public GraphicElementsCollection GetElementsByEIDS(string[] eids)
		{
			GraphicElementsCollection gec = new GraphicElementsCollection();
			for (int i = 0; i < eids.Length; i++)
			{
				if (oHashedByID.ContainsKey(eids[i]))
					gec.Add(oHashedByID[eids[i]] as GraphicElementBase);
			}
			return gec;
		}

		#region ICollection Members
		public IEnumerator GetEnumerator()
		{
			return oList.GetEnumerator();
		}

		/// <summary>
		/// Has exactly one entry per element in list order, with null for elements that have no
		/// EID.
		/// </summary>
		public string[] EIDArray
		{
			get
			{
				string[] arr = new string[oList.Count];
				for (int i = 0; i < Count; i++)
					arr[i] = this[i].EID;
				return arr;
			}
		}

		public GraphicElementBase LastElement
		{
			get
			{
				if (Count <= 0) return null;
				return this[Count - 1];
			}
		}
		
		public GraphicElementBase FirstElement
		{
			get
			{
				if (Count <= 0) return null;
				return this[0];
			}
		}

		/// <summary>
		/// In these four scans, strict comparisons mean that on a tie the earlier element in the
		/// list wins.
		/// </summary>
		internal GraphicElementBase BottomMostElement()
		{
			if (IsEmpty) return null;
			GraphicElementBase result = this[0];
			for (int i = 1; i < oList.Count; i++)
				if (this[i].Bottom > result.Bottom)
					result = this[i];
			return result;
		}
		
		internal GraphicElementBase TopMostElement()
		{
			if (IsEmpty) return null;
			GraphicElementBase result = this[0];
			for (int i = 1; i < oList.Count; i++)
				if (this[i].Top < result.Top)
					result = this[i];
			return result;
		}
		
		internal GraphicElementBase LeftMostElement()
		{
			if (IsEmpty) return null;
			GraphicElementBase result = this[0];
			for (int i = 1; i < oList.Count; i++)
				if (this[i].Left < result.Left)
					result = this[i];
			return result;
		}
		
		internal GraphicElementBase RightMostElement()
		{
			if (IsEmpty) return null;
			GraphicElementBase result = this[0];
			for (int i = 1; i < oList.Count; i++)
				if (this[i].Right > result.Right)
					result = this[i];
			return result;
		}

		/// <summary>
		/// A null argument returns this same collection, not a copy. Otherwise the result holds the
		/// elements that intersect the page rectangle in pixels.
		/// </summary>
		public GraphicElementsCollection Clip(PageSizeSettings sizeSettings)
		{
			if (sizeSettings == null) return this;
			GraphicElementsCollection tmp = new GraphicElementsCollection();
			Rectangle r = sizeSettings.RectangleInPixels;
			for (int i = 0; i < Count; i++)
				if (this[i].IntersectWith(r))
					tmp.Add(this[i]);
			return tmp;
		}

		/// <summary>
		/// ArrayList.Sort is not stable, so elements with equal coordinates may swap drawing order.
		/// </summary>
		public void SortByTopCoordinate()
		{
			oList.Sort(new TopCoordinateComparer());
		}

		public void SortByLeftCoordinate()
		{
			oList.Sort(new LeftCoordinateComparer());
		}

		internal class TopCoordinateComparer : IComparer
		{
			internal TopCoordinateComparer()
			{
			}
			/// <summary>
			/// Sorts ascending by Y. Equal Y values, or entries that are not elements, compare as
			/// 0.
			/// </summary>
			public int Compare(object x, object y)
			{
				GraphicElementBase i1 = x as GraphicElementBase;
				GraphicElementBase i2 = y as GraphicElementBase;
				
				if (i1 == null || i2 == null || i1.Y == i2.Y) return 0;
				if (i1.Y >= i2.Y) return 1;
				return -1;
			}
		}
		
		internal class LeftCoordinateComparer : IComparer
		{
			internal LeftCoordinateComparer()
			{
			}
			public int Compare(object x, object y)
			{
				GraphicElementBase i1 = x as GraphicElementBase;
				GraphicElementBase i2 = y as GraphicElementBase;
				if (i1 == null || i2 == null || i1.X == i2.X) return 0;
				if (i1.X >= i2.X) return 1;
				return -1;
			}
		}
		
		public bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Copies at most array.Length - index elements, starting from the first one in the list.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			for (int i = 0; i < Math.Min(Count, (array.Length - index)); i++)
				array.SetValue(oList[i], index + i);
		}

		public object SyncRoot
		{
			get { return null; }
		}
		#endregion
		/// <summary>
		/// A shallow copy. The subclass overrides this so the clone keeps its own type.
		/// </summary>
		public virtual object Clone()
		{
			return new GraphicElementsCollection(this);
		}
		/// <summary>
		/// Moving to the end of the list draws the element last, on top. An element that is already
		/// last, or absent, is left in place.
		/// </summary>
		internal void MoveToFront(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();
			int index = oList.IndexOf(element);
			if (index >= 0 && index < oList.Count - 1)
			{
				oList.Remove(element);
				oList.Insert(oList.Count, element);
			}
		}
		internal void MoveToBack(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();
			int index = oList.IndexOf(element);
			if (index > 0)
			{
				oList.Remove(element);
				oList.Insert(0, element);
			}
		}
		/// <summary>
		/// Swaps the element with its neighbour one step toward the start. MoveForward swaps it
		/// toward the end.
		/// </summary>
		internal void MoveBackward(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();
			int index = oList.IndexOf(element);
			if (index > 0)
			{
				oList[index] = oList[index - 1];
				oList[index - 1] = element;
			}
		}
		internal void MoveForward(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();
			int index = oList.IndexOf(element);
			if (index < oList.Count - 1 && index > -1)
			{
				oList[index] = oList[index + 1];
				oList[index + 1] = element;
			}
		}
		//Перемещает элемент с предыдущего места на newIndex
		public virtual void Move(GraphicElementBase element, int newIndex)
		{
			if (element == null) throw new NullReferenceException();
			if (newIndex < 0 || newIndex > Count) throw new IndexOutOfRangeException();

			int oIndex = oList.IndexOf(element);
			if (oIndex == newIndex) return;
			oList.RemoveAt(oIndex);
			if ((oIndex < newIndex) && (newIndex - oIndex > 1)) newIndex--;
			if (newIndex > Count) newIndex = Count;
			oList.Insert(newIndex, element);
		}

		// Перемещает из индекса в индекс
		public virtual void Move(int prevIndex, int newIndex)
		{
			// prevIndex is range-checked by the int indexer.
			Move(this[prevIndex], newIndex);
		}

		/// <summary>
		/// Called after an element's EID has changed. The old key is dropped. If another element
		/// already holds the new EID, that element is removed from both the list and the table so
		/// the renamed element takes the key. element.EID must be non-null for Hashtable.Add.
		/// </summary>
		public virtual void UpdateElementEID(GraphicElementBase element, string prevEID)
		{
			if (element == null) throw new NullReferenceException();
			if (prevEID == null) throw new NullReferenceException();
			if (oHashedByID.ContainsKey(prevEID))
				oHashedByID.Remove(prevEID);
			if (oHashedByID.ContainsKey(element.EID))
			{
				object o = oHashedByID[element.EID];
				if (oList.Contains(o))
					oList.Remove(o);
				oHashedByID.Remove(element.EID);
			}
			oHashedByID.Add(element.EID, element);
		}
		/// <summary>
		/// Any ICollection is accepted. Items that are not GraphicElementBase are appended to the
		/// list but never indexed.
		/// </summary>
		public virtual void AddRange(ICollection c)
		{
			if (c == null) throw new NullReferenceException();
			IEnumerator enm = c.GetEnumerator();
			while (enm.MoveNext())
			{
				oList.Add(enm.Current);
				GraphicElementBase ge = enm.Current as GraphicElementBase;
				if (ge != null)
				{
					if (ge.EID != null)
						if (!oHashedByID.ContainsKey(ge.EID))
							oHashedByID.Add(ge.EID, ge);
				}
			}
		}
		/// <summary>
		/// A duplicate EID is appended to the list, but the earlier element keeps the table entry.
		/// </summary>
		public virtual void Add(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();
			oList.Add(element);
			if (element.EID != null)
				if (!oHashedByID.ContainsKey(element.EID))
					oHashedByID.Add(element.EID, element);
		}
		/// <summary>
		/// Throws ArgumentException when the EID is not in the table.
		/// </summary>
		public virtual void Remove(string EID)
		{
			if (EID == null) throw new NullReferenceException();
			if (!oHashedByID.ContainsKey(EID)) 
				throw new ArgumentException("Key not found in collection!");
			Remove(oHashedByID[EID] as GraphicElementBase);
		}

		public virtual void Remove(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();

			oList.Remove(element);
			if (element.EID != null)
				if (oHashedByID.ContainsKey(element.EID))
					oHashedByID.Remove(element.EID);
		}
		public virtual void RemoveAt(int index)
		{
			if (index < 0 || index>= Count) throw new ArgumentException();
			GraphicElementBase element = oList[index] as GraphicElementBase;
			oList.RemoveAt(index);
			if (element.EID != null)
				if (oHashedByID.ContainsKey(element.EID))
					oHashedByID.Remove(element.EID);
		}

		/// <summary>
		/// Removes every element from index to the end, always at the same index because the list
		/// shifts down. For example, with Count 5 and index 2, three elements are removed.
		/// </summary>
		public virtual void RemoveFrom(int index)
		{
			if (index < 0 || index>= Count) throw new ArgumentException();
			while (oList.Count > index)
				RemoveAt(index);
		}

		/// <summary>
		/// index equal to Count appends the element.
		/// </summary>
		public virtual void Insert(int index, GraphicElementBase element)
		{
			if (index < 0 || index > Count) throw new ArgumentException();
			if (element == null) throw new NullReferenceException();
			oList.Insert(index, element);
			if (element.EID != null)
				if (!oHashedByID.ContainsKey(element.EID))
					oHashedByID.Add(element.EID, element);
		}
		public virtual void Clear()
		{
			oList.Clear();
			oHashedByID.Clear();
		}
		public bool IsEmpty
		{
			get
			{
				return Count == 0;
			}
		}

		public int Count
		{
			get
			{
				if (oList == null) return 0;
				return oList.Count;
			}
		}

		public virtual int IndexOf(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();
			return oList.IndexOf(element);
		}
		/// <summary>
		/// When the element has an EID, this is true if any indexed element carries that EID, not
		/// only this instance.
		/// </summary>
		public virtual bool Contains(GraphicElementBase element)
		{
			if (element == null) throw new NullReferenceException();
			if (element.EID != null) return Contains(element.EID);
			return oList.Contains(element);
		}
		public virtual GraphicElementBase GetElementByEID(string eid)
		{
			if (eid == null) return null;
			if (!oHashedByID.ContainsKey(eid)) return null;
			return oHashedByID[eid] as GraphicElementBase;
		}
		public virtual bool Contains(string eid)
		{
			if (eid == null) return false;
			return oHashedByID.ContainsKey(eid);
		}

		public virtual GraphicElementBase this[string eid]
		{
			get 
			{
				return GetElementByEID(eid);
			}
		}

		/// <summary>
		/// The setter writes only the list and leaves the EID table untouched.
		/// </summary>
		public virtual GraphicElementBase this[int index]
		{
			get
			{
				if (index < 0 || index>= Count) throw new ArgumentException();
				return (GraphicElementBase)oList[index];
			}
			set
			{
				if (index < 0 || index>= Count) throw new ArgumentException();
				if (value == null) throw new NullReferenceException();
				oList[index] = value;
			}
		}

		#region Fields...
		/// <summary>
		/// Both fields are protected so subclasses can edit the list and the table together.
		/// </summary>
		protected Hashtable oHashedByID;
		protected ArrayList oList;
		#endregion

	}
}
