/*
 * Collects the snaps found for one element, keeping one list per edge, and turns the surviving
 * snaps into an adjusted suggested rectangle. Each UpdateSnaps call first syncs the new snap's
 * Point1 with the current suggestion. It then weighs the snap against those already kept on the
 * same and opposite edges. If the snap survives, the call applies its relocation (Snaps) or resize
 * (ResizeSnaps) and pushes the changed value into every kept snap's Point1. Update or Clear resets
 * the lists and the SnappedVertically/SnappedHorizontally flags; without them, kept snaps carry
 * into later calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Prism.Dravovex.Managers.Scaling;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Managers.Snapping
{
	public class Snaps : IDisposable
	{
		/// <summary>
		/// Created on the first read of Top, Right, Bottom or Left. The Has* properties test these
		/// fields without creating them, which is why the loops below check HasXSnaps before
		/// touching them.
		/// </summary>
		protected List<Snap> _top;
		protected List<Snap> _right;
		protected List<Snap> _bottom;
		protected List<Snap> _left;

		protected bool _snappedVertically;
		protected bool _snappedHorizontally;

		protected object _snapable;
		
		/// <summary>
		/// the specific rectangle the snaps where produced by
		/// </summary>
		protected Rect _suggestedRectangle = Rect.Empty;
		
		/// <summary>
		/// Anchor flags combined with |. ResizeSnaps tests the Right and Bottom bits when resizing
		/// proportionally.
		/// </summary>
		protected SnapType _supportedAnchors;
		
		#region .Properties
		
		public object Snapable
		{
			get {return _snapable;}
		}

		public SnapType SupportedAnchors
		{
			get {return _supportedAnchors;}
		}
		public bool SnappedVertically
		{	
			get {return _snappedVertically;}
		}
		public bool SnappedHorizontally
		{	
			get {return _snappedHorizontally;}
		}

		public bool IsEmpy
		{
			// True when no list holds a snap, whether the lists are null or just empty.
			get {return !HasTopSnaps && !HasBottomSnaps && !HasLeftSnaps && !HasRightSnaps;}
		}

		public bool HasTopSnaps
		{
			get {return _top!=null && _top.Count>0;}
		}

		public bool HasBottomSnaps
		{
			get {return _bottom!=null && _bottom.Count>0;}
		}

		public bool HasLeftSnaps
		{
			get {return _left!=null && _left.Count>0;}
		}

		public bool HasRightSnaps
		{
			get {return _right!=null && _right.Count>0;}
		}

		public List<Snap> Top
		{
			get 
			{
				if (_top == null)
					_top = new List<Snap>();
				return _top;
			}
		}

		public List<Snap> Right
		{
			get 
			{
				if (_right == null)
					_right = new List<Snap>();
				return _right;
			}
		}

		public List<Snap> Bottom
		{
			get 
			{
				if (_bottom == null)
					_bottom = new List<Snap>();
				return _bottom;
			}
		}

		public List<Snap> Left
		{
			get 
			{
				if (_left == null)
					_left = new List<Snap>();
				return _left;
			}
		}

		/// <summary>
		/// gets the rectangle which the snap was constructed
		/// for. this rectangle might not be the rectangle which would result from
		/// this snap other snaps can still interfere 
		/// </summary>
		public Rect SuggestedRectangle
		{
			get {return _suggestedRectangle;}
		}
		#endregion
		
		internal Snaps(object snapable, Rect initRect, SnapType supportedAnchors)
		{
			// snapable must not be null. initRect becomes the starting suggestion that every
			// accepted snap then adjusts.
			PrismNullArgumentException.VerifyNotNull(snapable, "snapable");
			
			_snapable = snapable;
			_suggestedRectangle = initRect;
			_supportedAnchors = supportedAnchors;
		}

		internal Snaps(object snapable, Rect initRect) : this(snapable, initRect, SnapType.Top | SnapType.Bottom | SnapType.Left | SnapType.Right)
		{
		}

		/// <summary>
		/// Decides whether newSnap may join snaps, removing existing entries it beats, and returns
		/// false as soon as an existing snap wins. Entries removed before a rejection stay removed.
		/// Example: kept distances 8 and 2 with a new distance of 5: 8 is removed, then 2 &lt; 5
		/// rejects the new snap, leaving only 2.
		/// </summary>
		protected bool RemoveContradictingSnaps(List<Snap> snaps, Snap newSnap)
		{
			bool retVal = true;

			for (int i = 0; i < snaps.Count;)
			{
				// snap is first! remove existing
				if (snaps[i].AbsAxisDistance > newSnap.AbsAxisDistance)
				{	
					snaps.RemoveAt(i);
				} 
				// newSnap is an InnerSnap and snap is not 
				else if (newSnap is InnerSnap && !(snaps[i] is InnerSnap))
				{
					snaps.RemoveAt(i);
				}
				// existing snap is an InnerSnap and new is not
				// snap will wins, do not add the new snap
				else if (!(newSnap is InnerSnap) && snaps[i] is InnerSnap)
				{
					retVal = false;
					break;
				}
				// snap is the inverted on the same distance as snap
				else if (newSnap.AxisDistance != 0 && snaps[i].AxisDistance ==
					-1*newSnap.AxisDistance)	
				{
					retVal = false;
					break;
				}
				// {Point1, Point1}, Point2 -> not added
				else if (snaps[i].AbsAxisDistance < newSnap.AbsAxisDistance)	
				{
					retVal = false;
					break;
				}
				else 
				{						
					// Reached only at an equal absolute distance that is not a sign flip, for
					// example both zero; both snaps are kept.
					i++;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Moves the suggestion and every kept snap's Point1 to x, so their distances and later
		/// relocations read the new position.
		/// </summary>
		protected void UpdateXCoord(double x)
		{	
			_suggestedRectangle.X = x;
			
			if (HasTopSnaps)
			{
				for (int i = 0; i < _top.Count; i++)
				{
					_top[i].Point1.UpdateX(x);
				}
			}

			if (HasBottomSnaps)
			{
				for (int i = 0; i < _bottom.Count; i++)
				{
					_bottom[i].Point1.UpdateX(x);
				}
			}
			
			if (HasLeftSnaps)
			{
				for (int i = 0; i < _left.Count; i++)
				{
					_left[i].Point1.UpdateX(x);
				}
			}

			if (HasRightSnaps)
			{
				for (int i = 0; i < _right.Count; i++)
				{
					_right[i].Point1.UpdateX(x);
				}
			}
		}

		protected void UpdateYCoord(double y)
		{	
			// Vertical counterpart of UpdateXCoord.
			_suggestedRectangle.Y = y;
			
			if (HasTopSnaps)
			{
				for (int i = 0; i < _top.Count; i++)
				{
					_top[i].Point1.UpdateY(y);
				}
			}

			if (HasBottomSnaps)
			{
				for (int i = 0; i < _bottom.Count; i++)
				{
					_bottom[i].Point1.UpdateY(y);
				}
			}
			
			if (HasLeftSnaps)
			{
				for (int i = 0; i < _left.Count; i++)
				{
					_left[i].Point1.UpdateY(y);
				}
			}

			if (HasRightSnaps)
			{
				for (int i = 0; i < _right.Count; i++)
				{
					_right[i].Point1.UpdateY(y);
				}
			}
		}

		internal virtual void Update(Rect rect, SnapType anchor)
		{
			// Starts a new pass: the rectangle and anchors are replaced, and Clear drops the kept
			// snaps and both flags while keeping the emptied lists.
			_suggestedRectangle = rect;
			_supportedAnchors = anchor;

			Clear();
		}

		internal void Clear()
		{
			_snappedVertically = false;
			_snappedHorizontally = false;

			if (_top != null)
				_top.Clear();

			if (_right != null)
				_right.Clear();

			if (_bottom != null)
				_bottom.Clear();

			if (_left != null)
				_left.Clear();
		}

		internal virtual void UpdateSnaps(Snap snap)
		{
			if (snap == null)
				return;

			bool addSnap = true;

			// Point1 is synced to the current suggestion first, so its distances reflect every
			// snap accepted earlier.
			snap.Point1.UpdateX(_suggestedRectangle.X);
			snap.Point1.UpdateY(_suggestedRectangle.Y);

			// Reading the list creates it for a single-edge anchor, so the Add below always has a
			// list to use.
			List<Snap> snaps = GetSnaps(snap.Point1.Anchor);

			if (HasSnaps(snap.Point1.Anchor))
				addSnap &= RemoveContradictingSnaps(snaps, snap);

			// The &= evaluates this call even after the first check rejected the snap, so
			// opposite-edge snaps it beats are removed either way.
			if (HasOppositeSnaps(snap.Point1.Anchor))
				addSnap &= RemoveContradictingSnaps(GetOppositeSnaps(snap.Point1.Anchor), snap);

			if (addSnap)
			{
				snaps.Add(snap);

				// Example: a plain Snap, Vertical, with Point1 anchored at Top and Point2's top at
				// 100 gives 100. UpdateYCoord then moves the suggestion and every kept Point1 to Y
				// = 100.
				double x = snap.SuggestRelocationOnPoint1();
				
				if (snap.AxisType == AxisOrientation.Vertical)
				{
					UpdateYCoord(x);
					_snappedVertically = true;
				}
				else
				{
					UpdateXCoord(x);
					_snappedHorizontally = true;
				}
			}
		}

		public List<Snap> GetOppositeSnaps(SnapType anchor)
		{
			// Maps an edge to the list of the facing edge. Any anchor that is not exactly one
			// edge, such as combined flags, gets null.
			switch(anchor)
			{
				case (SnapType.Top):	
					return this.Bottom;
				case (SnapType.Bottom):
					return this.Top;
				case (SnapType.Left):
					return this.Right;
				case (SnapType.Right):
					return this.Left;
				default:	
					return null;
			}
		}

		public List<Snap> GetSnaps(SnapType anchor)
		{
			switch(anchor)
			{
				case (SnapType.Top):	
					return this.Top;
				case (SnapType.Bottom):
					return this.Bottom;
				case (SnapType.Left):
					return this.Left;
				case (SnapType.Right):
					return this.Right;
				default:	
					return null;
			}
		}

		public bool HasOppositeSnaps(SnapType anchor)
		{
			// False for anything but a single edge, so UpdateSnaps skips this check for combined
			// anchors.
			switch(anchor)
			{
				case (SnapType.Top):	
					return this.HasBottomSnaps;
				case (SnapType.Bottom):
					return this.HasTopSnaps;
				case (SnapType.Left):
					return this.HasRightSnaps;
				case (SnapType.Right):
					return this.HasLeftSnaps;
				default:	
					return false;
			}
		}

		public bool HasSnaps(SnapType anchor)
		{
			switch(anchor)
			{
				case (SnapType.Top):	
					return this.HasTopSnaps;
				case (SnapType.Bottom):
					return this.HasBottomSnaps;
				case (SnapType.Left):
					return this.HasLeftSnaps;
				case (SnapType.Right):
					return this.HasRightSnaps;
				default:	
					return false;
			}
		}

		/// <summary>
		/// Copies the items of the different snaps into one single list.
		/// This method has no specific order.
		/// </summary>
		/// <returns>a single list of all snaps.</returns>
		public List<Snap> ToList()
		{
			// Only references are copied; the Snap objects are shared with the edge lists.
			List<Snap> retVal = new List<Snap>();

			if (_top != null)
				for (int i = 0; i < _top.Count; i++)
				{
					retVal.Add(_top[i]);
				}

			if (_right != null)
				for (int i = 0; i < _right.Count; i++)
				{
					retVal.Add(_right[i]);
				}

			if (_bottom != null)
				for (int i = 0; i < _bottom.Count; i++)
				{
					retVal.Add(_bottom[i]);
				}

			if (_left != null)
				for (int i = 0; i < _left.Count; i++)
				{
					retVal.Add(_left[i]);
				}

			return retVal;
		}
				
		#region IDisposable Members

		/// <summary>
		/// Clears and drops the four lists. Reading Top, Right, Bottom or Left afterwards creates
		/// fresh empty ones.
		/// </summary>
		public void Dispose()
		{
			if (_top != null)
			{
				_top.Clear();
				_top = null;
			}

			if (_right != null)
			{
				_right.Clear();
				_right = null;
			}

			if (_bottom != null)
			{
				_bottom.Clear();
				_bottom = null;
			}

			if (_left != null)
			{
				_left.Clear();
				_left = null;
			}
		}

		#endregion
	}

	/// <summary>
	/// Turns accepted snaps into a new width or height bounded by the minimum and maximum sizes,
	/// and can keep the element's proportions.
	/// </summary>
	public class ResizeSnaps : Snaps
	{
		private Size _minsize;
		private Size _maxsize;
		private bool _isProportionalSnap;

		public ResizeSnaps(IScalable snapable, Rect initRect, SnapType supportedAnchors, Size minSize, Size maxSize)	: base(snapable, initRect, supportedAnchors)
		{
			_minsize = minSize;
			_maxsize = maxSize;
			// Proportional mode is read once, when the instance is constructed.
			_isProportionalSnap = Scaler.GetIsProportionalResize(snapable as DependencyObject);
		}

		public ResizeSnaps(IScalable snapable, Rect initRect, Size minSize, Size maxSize) : this(snapable, initRect, SnapType.Top | SnapType.Bottom | SnapType.Left | SnapType.Right, minSize, maxSize)
		{
		}

		public IScalable Scalable
		{
			get {return _snapable as IScalable;}
		}

		/// <summary>
		/// Width counterpart of UpdateXCoord, so kept snaps measure from the resized rectangle.
		/// </summary>
		private void UpdateWidth(double w)
		{	
			_suggestedRectangle.Width = w;
			
			if (HasTopSnaps)
			{
				for (int i = 0; i < _top.Count; i++)
				{
					_top[i].Point1.UpdateWidth(w);
				}
			}

			if (HasBottomSnaps)
			{
				for (int i = 0; i < _bottom.Count; i++)
				{
					_bottom[i].Point1.UpdateWidth(w);
				}
			}
			
			if (HasLeftSnaps)
			{
				for (int i = 0; i < _left.Count; i++)
				{
					_left[i].Point1.UpdateWidth(w);
				}
			}

			if (HasRightSnaps)
			{
				for (int i = 0; i < _right.Count; i++)
				{
					_right[i].Point1.UpdateWidth(w);
				}
			}
		}

		private void UpdateHeight(double h)
		{	
			_suggestedRectangle.Height = h;
			
			if (HasTopSnaps)
			{
				for (int i = 0; i < _top.Count; i++)
				{
					_top[i].Point1.UpdateHeight(h);
				}
			}

			if (HasBottomSnaps)
			{
				for (int i = 0; i < _bottom.Count; i++)
				{
					_bottom[i].Point1.UpdateHeight(h);
				}
			}
			
			if (HasLeftSnaps)
			{
				for (int i = 0; i < _left.Count; i++)
				{
					_left[i].Point1.UpdateHeight(h);
				}
			}

			if (HasRightSnaps)
			{
				for (int i = 0; i < _right.Count; i++)
				{
					_right[i].Point1.UpdateHeight(h);
				}
			}
		}

		/// <summary>
		/// Both bounds are inclusive; Vertical snaps test the height and Horizontal snaps test the
		/// width. Example: with a minimum height of 20 and a maximum of 400, 20 passes and 401
		/// fails.
		/// </summary>
		private bool IsWithinLegalBounds(Snap snap, double size)
		{
			bool retVal = false;

			if (snap.AxisType == AxisOrientation.Vertical)
			{
				retVal = size >= _minsize.Height && size <= _maxsize.Height;
			}
			else
			{
				retVal =  size >= _minsize.Width && size <= _maxsize.Width;
			}

			return retVal;
		}

		internal override void UpdateSnaps(Snap snap)
		{
			if (snap == null)
				return;

			bool addSnap = true;

			snap.Point1.UpdateX(_suggestedRectangle.X);
			snap.Point1.UpdateY(_suggestedRectangle.Y);
			
			// Size is synced as well as position, because SuggestResizeOnPoint1 reads Point1's
			// bottom and right edges.
			snap.Point1.UpdateWidth(_suggestedRectangle.Width);
			snap.Point1.UpdateHeight(_suggestedRectangle.Height);

			if (HasSnaps(snap.Point1.Anchor))
				addSnap &= RemoveContradictingSnaps(GetSnaps(snap.Point1.Anchor), snap);

			if (HasOppositeSnaps(snap.Point1.Anchor))
				addSnap &= RemoveContradictingSnaps(GetOppositeSnaps(snap.Point1.Anchor), snap);

			// A proportional resize along one axis also changes the other, so the snap is also
			// weighed against the perpendicular edges' snaps. GetSnaps creates those lists if
			// missing, and an empty list lets the snap through.
			if (_isProportionalSnap)
			{
				if (snap.AxisType == AxisOrientation.Vertical)
				{
					addSnap &= RemoveContradictingSnaps(GetSnaps(SnapType.Left), snap);
					addSnap &= RemoveContradictingSnaps(GetSnaps(SnapType.Right), snap);
				}
				else
				{
					addSnap &= RemoveContradictingSnaps(GetSnaps(SnapType.Top), snap);
					addSnap &= RemoveContradictingSnaps(GetSnaps(SnapType.Bottom), snap);
				}
			}

			if (addSnap)
			{	
				// A snap rejected by the size check is not added, but any removals made above stay
				// done.
				double size = snap.SuggestResizeOnPoint1();

				// check min and max size
				if (!IsWithinLegalBounds(snap, size)) 
					return;
				
				GetSnaps(snap.Point1.Anchor).Add(snap);
				
				if (snap.AxisType == AxisOrientation.Vertical)
				{
					_snappedVertically = true;

					double x1;
					double width;
					
					// x is the old height and y the new one.
					double x = _suggestedRectangle.Height;
					double y = size;
					
					UpdateHeight(y);

					// resize proportional
					if (_isProportionalSnap)
					{
						width = _suggestedRectangle.Width;

						// Example: X 10, width 100 and a proportional width of 80. With Right
						// among the anchors, X becomes 10 + 100 - 80 = 30, so the right edge stays
						// at 110.
						x1 = Scaler.GetProportionalWidth(Scalable as FrameworkElement, y);
						
						// move for right-middle a corner move.
						if ((_supportedAnchors & SnapType.Right) != 0)
							UpdateXCoord(_suggestedRectangle.X + width - x1);
						
						UpdateWidth(x1);
					}

					// With a Bottom anchor, Y shifts by the height change so the bottom edge stays
					// put. Example: Y 0 and a height change from 100 to 60 give Y = 40, so the
					// bottom stays at 100.
					if ((snap.Point1.Anchor & SnapType.Bottom) != 0)
						UpdateYCoord(_suggestedRectangle.Y + x -y);
				}
				else
				{
					_snappedHorizontally = true;

					double y1;
					double height;
					
					double x = _suggestedRectangle.Width;
					double y = size;

					UpdateWidth(y);
					
					// resize proportional
					if (_isProportionalSnap)
					{
						height = _suggestedRectangle.Height;

						// Mirror of the vertical branch: with Bottom among the anchors, Y shifts
						// so the bottom edge stays put as the height changes to match.
						y1 = Scaler.GetProportionalHeight(Scalable as FrameworkElement, y);
						
						// move for middle-down a corner move.
						if ((_supportedAnchors & SnapType.Bottom) != 0)
							UpdateYCoord(_suggestedRectangle.Y + height - y1);
						
						UpdateHeight(y1);
					}
					// With a Right anchor, X shifts by the width change, keeping the right edge in
					// place.
					if ((snap.Point1.Anchor & SnapType.Right) != 0)
						UpdateXCoord(_suggestedRectangle.X + x -y);
				}
			}
		}
	}
}
