using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Snapping;


namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Handles scaling of scalable objects 
	/// </summary>
	public class Scaler : IDisposable, IAutoScrollOwner
	{
		#region Consts

		/// <summary>
		/// Minimum scale size
		/// </summary>
		protected const int cMinScaleSize = 16;

		#endregion

		#region Member Variables

		/// <summary>
		/// Used to maintain size a element will be scaled to
		/// based on cursor movement
		/// </summary>
		private ScaleType oScaleFromCursor;
		/// <summary>
		/// Current cursor
		/// </summary>
		private Cursor oCurrCusror;
		/// <summary>
		/// Current scale type fired from an element
		/// </summary>
		private ScaleType oCurrScaleType;
		/// <summary>
		/// Is the scaler currently scaling an element
		/// </summary>
		private bool oScaling;
		/// <summary>
		/// The element that the scaler is currently scaling
		/// </summary>
		private IScalableElement oOwner;
		/// <summary>
		/// Used to automatically scroll past an elements
		/// boundries
		/// </summary>
		private AutoScrollTimer oScaleOnEdgesTimer;
		/// <summary>
		/// Whether or not the owner is moved off its original location
		/// </summary>
		private bool oRelocated;
		/// <summary>
		/// The canvas this scaler is associated with
		/// </summary>
		private Canvas oCanvas;
		/// <summary>
		/// Direction of the last auto scroll tick
		/// </summary>
		private Directions oLastTick;

		/// <summary>
		/// Tells all listeners, the canvas is scaling an owner
		/// </summary>
		public event MouseEventHandler Scaling;
		/// <summary>
		/// Tells all listeners, the canvas has ended scaling an owner
		/// </summary>
		public event EventHandler ScaleEnd;
		/// <summary>
		/// Tells all listeners, the canvas has started scaling an owner
		/// </summary>
		public event ScaleEventHandler ScaleStart;

		#endregion

		#region Initialization

		/// <summary>
		/// Constructor, accepts a caller
		/// </summary>
		/// <param name="canvas"></param>
		public Scaler( Canvas canvas )
		{
			oCanvas = canvas;

			oScaleOnEdgesTimer = new AutoScrollTimer( this.Canvas, this );
			oScaleOnEdgesTimer.Tick += new AutoScrollHandler( ScaleTick );
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Performs the scaling operation on an element
		/// </summary>

		private void DoScale()
		{
			if( Owner.ProportionalResize )
			{
				// A proportional resize derives one dimension from the other, so both axes must be
				// scalable. Otherwise this throws on every scaling move.
				if( !Owner.AllowHorizontalScale || !Owner.AllowVerticalScale )
				{
					throw new InvalidOperationException( "Cannot perform proportional resize when vertical/ horizontal scaling not allowed!" );
				}
			}

			Rectangle current = new Rectangle
				(
					Owner.X,
					Owner.Y,
					Owner.Width,
					Owner.Height
				);
			Rectangle scaled = GetScaledRectangle( current );

			// Skips the owner callback and the repaint when nothing changed, for example when the
			// size is clamped at a bound or the cursor has not moved.
			if( !scaled.Equals( current ) )
			{
				Owner.OnScaled( scaled.Location, scaled.Size );

				scaled.Size = Owner.Size;

				// Selection handles are recomputed from the owner's new bounds before the repaint.
				// Update forces a synchronous paint so the resize follows the mouse closely.
				this.Canvas.Selections.ReCalculatePoints();
				this.Canvas.Invalidate();
				this.Canvas.Update();
			}
		}
		/// <summary>
		/// Size to consider the minimum for this owner size
		/// </summary>
		private Size MinSize
		{
			get
			{
				Size ss = Size.Empty;
				if( oOwner == null )
					return ss;

				ss = oOwner.MinSize;
				// For proportional titled owners, the title height is added to the height bounds
				// because GetProportionalHeight includes the title bar in its result.
				// Non-proportional bounds are used unchanged.
				if( oOwner.ProportionalResize )
				{
					if( this.Owner is ITitled )
						ss += new Size( 0, ( Owner as ITitled ).TitleHeight );
				}

				return ss;
			}
		}
		/// <summary>
		/// Size to consider maximum for this owner size
		/// </summary>
		private Size MaxSize
		{
			get
			{
				Size ss = Size.Empty;
				if( oOwner == null )
					return ss;

				ss = oOwner.MaxSize;
				if( oOwner.ProportionalResize )
				{
					if( this.Owner is ITitled && ss.Height != 0 )
						ss += new Size( 0, ( Owner as ITitled ).TitleHeight );
				}

				return ss;
			}
		}
		/// <summary>
		/// Verifies a value is within a provided range
		/// </summary>
		/// <param name="minValue">Minimum value range</param>
		/// <param name="maxValue">Maximum value range</param>
		/// <param name="currValue">Current value to verify</param>
		/// <returns>Current value unmodified if within range, otherwise the min or max value in range is returned if the current value exceeds it</returns>
		private int FitInBounds( int minValue, int maxValue, int currValue )
		{
			//if max size given, keep size within bounds
			if( maxValue != 0 )
				currValue = Math.Min( currValue, maxValue );

			//minimum size given, keep within bounds
			if( minValue != 0 )
				currValue = Math.Max( minValue, currValue );

			return currValue;
		}
		/// <summary>
		/// Gets the proper scaled size based on size min and max requirements
		/// </summary>
		/// <param name="currSize">Current size requested</param>
		/// <returns>Size adjust by min and max sizes</returns>
		private Size GetScaleSize( Size currSize )
		{
			Size minSize = oOwner.MinSize;
			Size maxSize = oOwner.MaxSize;

			// Same title-bar adjustment as MinSize and MaxSize, so the auto-scroll ticks clamp
			// against the same bounds as mouse dragging.
			if( this.Owner is ITitled && this.Owner.ProportionalResize )
			{
				minSize += new Size( 0, ( Owner as ITitled ).TitleHeight );
				if( maxSize.Height != 0 )
					maxSize += new Size( 0, ( Owner as ITitled ).TitleHeight );
			}

			return new Size
			(
				FitInBounds( minSize.Width, maxSize.Width, currSize.Width ),
				FitInBounds( minSize.Height, maxSize.Height, currSize.Height )
			);
		}
		/// <summary>
		/// Gets the actual rectangle scaled
		/// </summary>
		/// <param name="rec">rectangle to retrieve what it would look like if scaled</param>
		/// <returns>Rectangle of the prior scaled rectangle</returns>
		private Rectangle GetScaledRectangle( Rectangle rec )
		{
			// Get the location of the mouse in relation to the canvas
			Point cursorLocation = this.Canvas.ConvertAbsoluteToCanvas( this.Canvas.PointToClient( Control.MousePosition ) );

			Size minSize = MinSize;
			Size maxSize = MaxSize;

			ScaleType scaleSet = ScaleType.None;
			Rectangle newRect = new Rectangle( rec.X, rec.Y, rec.Width, rec.Height );

			if( this.Owner.ProportionalResize )
			{
				if( ( oCurrScaleType & ScaleType.Left ) != 0 &&
					this.Owner.AllowHorizontalScale )
				{
					// Left edge in proportional mode: the width is the distance from the fixed
					// right edge to the cursor, clamped by FitInBounds. Example: Right = 300 and
					// cursor X = 180 give a requested width of 120.
					newRect.Width = FitInBounds( minSize.Width, maxSize.Width, rec.Right - cursorLocation.X );
					scaleSet |= ScaleType.Left;

					if( newRect.Width != rec.Width )
					{
						// Moves X by the growth so the right edge stays put. Example: width 100 to
						// 120 moves X from 200 to 180, keeping Right at 300.
						newRect.X -= newRect.Width - rec.Width;
						// Height follows the width through the ratio, and the bottom edge moves.
						// Bottom is added to scaleSet so the snapper knows that edge changed as
						// well.
						newRect.Height = GetProportionalHeight( this.oOwner, newRect.Width );
						scaleSet |= ScaleType.Bottom;
					}
				}
				else if( ( oCurrScaleType & ScaleType.Top ) != 0 &&
					this.Owner.AllowVerticalScale )
				{
					newRect.Height = FitInBounds( minSize.Height, maxSize.Height, rec.Bottom - cursorLocation.Y );
					scaleSet |= ScaleType.Top;

					if( newRect.Height != rec.Height )
					{
						// Moves Y by the growth in height so the bottom edge stays fixed while the
						// top follows the cursor.
						newRect.Y -= newRect.Height - rec.Height;
						// Width follows the height, and the right edge moves. Right is added to
						// scaleSet so snapping treats that edge as moving too.
						newRect.Width = GetProportionalWidth( this.oOwner, newRect.Height );
						scaleSet |= ScaleType.Right;
					}
				}
				else if( ( oCurrScaleType & ScaleType.Bottom ) != 0 &&
					this.Owner.AllowVerticalScale )
				{
					newRect.Height = FitInBounds( minSize.Height, maxSize.Height, cursorLocation.Y - rec.Y );
					scaleSet |= ScaleType.Bottom;

					if( newRect.Height != rec.Height )
					{
						newRect.Width = GetProportionalWidth( this.oOwner, newRect.Height );
						scaleSet |= ScaleType.Right;
					}
				}
				else if( ( oCurrScaleType & ScaleType.Right ) != 0 &&
					this.Owner.AllowHorizontalScale )
				{
					newRect.Width = FitInBounds( minSize.Width, maxSize.Width, cursorLocation.X - rec.X );
					scaleSet |= ScaleType.Right;

					if( newRect.Width != rec.Width )
					{
						newRect.Height = GetProportionalHeight( this.oOwner, newRect.Width );
						scaleSet |= ScaleType.Bottom;
					}
				}
			}
			else
			{
				//scale vertically
				if( ( oCurrScaleType & ScaleType.Top ) != 0 &&
					this.Owner.AllowVerticalScale )
				{
					newRect.Height = FitInBounds( minSize.Height, maxSize.Height, rec.Bottom - cursorLocation.Y );
					newRect.Y -= newRect.Height - rec.Height;
					scaleSet |= ScaleType.Top;
				}
				else if( ( oCurrScaleType & ScaleType.Bottom ) != 0 &&
					this.Owner.AllowVerticalScale )
				{
					newRect.Height = FitInBounds( minSize.Height, maxSize.Height, cursorLocation.Y - rec.Y );
					scaleSet |= ScaleType.Bottom;
				}

				//scale horizontally
				if( ( oCurrScaleType & ScaleType.Left ) != 0 &&
					this.Owner.AllowHorizontalScale )
				{
					newRect.Width = FitInBounds( minSize.Width, maxSize.Width, rec.Right - cursorLocation.X );
					newRect.X -= newRect.Width - rec.Width;
					scaleSet |= ScaleType.Left;
				}
				else if( ( oCurrScaleType & ScaleType.Right ) != 0 &&
					this.Owner.AllowHorizontalScale )
				{
					newRect.Width = FitInBounds( minSize.Width, maxSize.Width, cursorLocation.X - rec.X );
					scaleSet |= ScaleType.Right;
				}
			}

			//if we are snapping, perform a snap on the new rect
			if( oCanvas.Snapper.IsSnapping )
			{
				// Holding Alt alone, or an auto-scroll tick in progress, turns snapping off for
				// this move. Stale snaps are cleared so none are drawn or applied.
				if( ( Control.ModifierKeys == Keys.Alt ) ||
					( oScaleOnEdgesTimer.Enabled && oScaleOnEdgesTimer.Ticking ) )
				{
					oCanvas.Snapper.Snaps.Clear();
				}
				else
				{
					// scaleSet carries exactly the edges that moved, cast to AnchorType, so the
					// snapper adjusts only those edges.
					oCanvas.Snapper.ApplySnap( newRect, (AnchorType)scaleSet );

					if( !oCanvas.Snapper.Snaps.IsEmpy )
						newRect = oCanvas.Snapper.Snaps.SuggestedRectangle;
				}
			}

			// The flag is sticky for the whole session: once any step moves X or Y, it stays true
			// until OnScaleEnd resets it. It is reported to the canvas when scaling ends.
			this.oRelocated |= ( newRect.Y != rec.Y || newRect.X != rec.X );

			return newRect;
		}
		/// <summary>
		/// Gets the width the object need to have for the height
		/// passed if we were to vertically scale the object
		/// </summary>
		/// <param name="scalable">The scalable object</param>
		/// <param name="height">Height to change</param>
		/// <returns>New width</returns>
		public static int GetProportionalWidth( IScalableElement scalable, int height )
		{
			// Removes the title bar before applying the ratio, because the ratio covers only the
			// content area. Example: height 130, title 30, ratio 1.5 gives Round(100 × 1.5) = 150.
			PrismNullArgumentException.VerifyNotNull( scalable, "scalable" );

			//remove the titlebar height
			//so it doesn't affect the calculation
			if( scalable is ITitled )
				height -= ( scalable as ITitled ).TitleHeight;

			int result = (int)Math.Round( height * scalable.ProportionalRatio );
			return result;
		}
		/// <summary>
		/// Gets the height the object need to have for the width
		/// passed if we were to horizontal scale the object
		/// </summary>
		/// <param name="scalable">The scalable object</param>
		/// <param name="width">Width to change</param>
		/// <returns>New height</returns>
		public static int GetProportionalHeight( IScalableElement scalable, int width )
		{
			PrismNullArgumentException.VerifyNotNull( scalable, "scalable" );

			// This is the reverse of GetProportionalWidth: the title bar is added back after
			// dividing. Example: width 150, ratio 1.5, title 30 gives 100 + 30 = 130. A ratio of
			// zero would make the division unusable.
			int result = (int)Math.Round( width / scalable.ProportionalRatio );

			//add the titlebar height
			if( scalable is ITitled )
				result += ( scalable as ITitled ).TitleHeight;

			return result;
		}
		#endregion

		/// <summary>
		/// Called when the canvas is scaling an element
		/// </summary>
		/// <param name="e">Mouse arguments for the action</param>
		internal virtual void OnScaling( MouseEventArgs e )
		{
			if( null == Owner )
				return;

			//set the cursor first so the right cursor shows during scale
			this.Canvas.Cursor = oCurrCusror;
			//make the scale
			this.DoScale();

			//notify others
			if( Scaling != null )
				Scaling( this, e );
		}
		/// <summary>
		/// Called when the canvas has ended scaling an element
		/// </summary>
		internal virtual void OnScaleEnd()
		{
			if( Owner == null )
				return;

			// The timer is stopped first so no tick runs against an owner that is being cleared.
			// The state reset below must come last, because Owner and Relocated are read above.
			oScaleOnEdgesTimer.Stop();
			if( ScaleEnd != null )
				ScaleEnd( this, new EventArgs() );

			Owner.OnScaleEnded();

			this.Canvas.Snapper.EndSnapSession();
			this.Canvas.Cursor = Cursors.Default;
			if( this.Owner is MovableGraphicElement )
				this.Canvas.OnElementsScaleEnded( new GraphicElementsEventArgs( new GraphicElementsCollection( new GraphicElementBase[] { this.Owner as MovableGraphicElement } ) ), this.Relocated );

			oOwner = null;
			this.oRelocated = false;
			oScaling = false;
			oCurrScaleType = ScaleType.None;
			oScaleFromCursor = ScaleType.None;
		}
		/// <summary>
		/// Called when the canvas is starting to scale an element
		/// </summary>
		/// <param name="e">Arguments holder, which contains the type of scale about to occur</param>
		internal virtual void OnScaleStart( IScalableElement owner, ScaleArgs e )
		{
			//if the object is locked return
			if( owner.Locked )
				return;

			//verify that drag scalin is enabled
			if( !oCanvas.AllowResizeDrag )
				return;

			//set the owner
			oOwner = owner;

			// oOwner is already assigned at this point, so returning here leaves an owner set even
			// though no scaling session started.
			if( !AllowScaling )
				return;

			//assign snapper here, prior to notifying the owner
			this.Canvas.Snapper.BeingSnapSession( new ResizeSnaps( this.oOwner, Rectangle.Empty, this.MinSize, this.MaxSize ), null );

			//tell the owner we are starting
			oOwner.OnScaleStarted( e );

			//if we are not supposed to change anything, return
			if( e.ScaleBoxType == ScaleType.None )
				return;

			//reset boolean value
			this.oRelocated = false;
			//flag that we are scaling
			oScaling = true;
			//reset the scale type
			oCurrScaleType = ScaleType.None;
			//set the scale type
			oCurrScaleType = e.ScaleBoxType;

			// Reuses the cursor chosen by the last SetMouseCursor call for the hovered handle.
			this.Canvas.Cursor = oCurrCusror;

			//tell others we are scaling
			if( ScaleStart != null )
				ScaleStart( this, e );

			// The timer starts only after the state is set, because AllowScroll and ScaleTick read
			// IsScaling and oCurrScaleType.
			oScaleOnEdgesTimer.Start();
		}
		/// <summary>
		/// Verifies that this object owner is allowed to be scaled
		/// </summary>
		public bool AllowScaling
		{
			get
			{
				//no owner is not allowed
				if( null == Owner )
					return false;

				//if the owner has both min and max size empty, and current size is not equal to min size.. then is it still scalable
				Size minE = this.Owner.MinSize;
				// An owner is not scalable only when both bounds are empty and its size equals
				// both the empty max and min, which means its own size is empty. In every other
				// case, scaling is allowed.
				if( minE.Equals( Size.Empty ) )
				{
					Size maxE = this.Owner.MaxSize;
					if( maxE.Equals( Size.Empty ) )
					{
						Size curE = this.Owner.Size;
						if( curE.Equals( this.Owner.MaxSize ) )
						{
							return !this.Owner.Size.Equals( this.Owner.MinSize );
						}
					}
				}

				return true;
			}
		}
		/// <summary>
		/// Gets the element currently being scaled
		/// </summary>
		public IScalableElement Owner
		{
			get { return oOwner; }
		}
		/// <summary>
		/// Gets the canvas this scaler is associated with
		/// </summary>
		public Canvas Canvas
		{
			get { return oCanvas; }
		}
		/// <summary>
		/// Size element will be scaled to based on cursor move
		/// </summary>
		internal ScaleType ScaleFromCursor
		{
			get { return oScaleFromCursor; }
		}
		/// <summary>
		/// Gets the current scale type being fired
		/// </summary>
		internal ScaleType CurrentScaleType
		{
			get { return oCurrScaleType; }
		}

		internal bool Relocated
		{
			get { return this.oRelocated; }
		}

		/// <summary>
		/// Verifies the scaler is currently scaling
		/// </summary>
		public bool IsScaling
		{
			get { return oScaling; }
		}

		/// <summary>
		/// Sets the mouse cursor based on the scale type current hover
		/// </summary>
		/// <param name="scaleType">Type of scale hover at</param>
		internal bool SetMouseCursor( ScaleType scaleType, IScalableElement element )
		{
			Size sourceSize = element.Size;
			Size maxSize = element.MaxSize;
			Size minSize = element.MinSize;

			oScaleFromCursor = ScaleType.None;

			//if the item is locked return
			if( element.Locked )
				return false;

			//verify that drag scalin is enabled
			if( !oCanvas.AllowResizeDrag )
				return false;

			bool cursorSet = false;

			//bottom scale
			if( ( scaleType & ScaleType.Bottom ) == ScaleType.Bottom )
			{
				//if the max is not the source size
				if( sourceSize.Height != maxSize.Height || sourceSize.Height != minSize.Height )
				{
					if( element.AllowVerticalScale )
					{
						if( ( scaleType & ScaleType.Left ) == ScaleType.Left &&
							( sourceSize.Width != maxSize.Width || sourceSize.Width != minSize.Width ) )
						{
							this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeNESW;
							oScaleFromCursor |= ScaleType.Left;
						}
						else if( ( scaleType & ScaleType.Right ) == ScaleType.Right &&
							( sourceSize.Width != maxSize.Width || sourceSize.Width != minSize.Width ) )
						{
							this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
							// On proportional owners the corner handles record only their vertical
							// edge, except bottom-left, which also records Left.
							if( !element.ProportionalResize )
								oScaleFromCursor |= ScaleType.Right;
						}
						else
							this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeNS;
						oScaleFromCursor |= ScaleType.Bottom;
						cursorSet = true;
					}
				}
			}

			//top scale
			if( !cursorSet && ( scaleType & ScaleType.Top ) == ScaleType.Top )
			{
				//if the max is not the source size
				if( sourceSize.Height != maxSize.Height || sourceSize.Height != minSize.Height )
				{
					if( element.AllowVerticalScale )
					{
						if( ( scaleType & ScaleType.Left ) == ScaleType.Left &&
							( sourceSize.Width != maxSize.Width || sourceSize.Width != minSize.Width ) )
						{
							this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
							if( !element.ProportionalResize )
								oScaleFromCursor |= ScaleType.Left;
						}
						else if( ( scaleType & ScaleType.Right ) == ScaleType.Right &&
							( sourceSize.Width != maxSize.Width || sourceSize.Width != minSize.Width ) )
						{
							this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeNESW;
							if( !element.ProportionalResize )
								oScaleFromCursor |= ScaleType.Right;
						}
						else
							this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeNS;
						oScaleFromCursor |= ScaleType.Top;
						cursorSet = true;
					}
				}
			}

			//left or right scale
			if( !cursorSet )
			{
				//verify the width can change and that horizontal scaling is allowed
				if( ( scaleType & ScaleType.Left ) == ScaleType.Left &&
					( sourceSize.Width != maxSize.Width || sourceSize.Width != minSize.Width ) &&
					element.AllowHorizontalScale )
				{
					this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeWE;
					oScaleFromCursor |= ScaleType.Left;
				}
				else if( ( scaleType & ScaleType.Right ) == ScaleType.Right &&
					( sourceSize.Width != maxSize.Width || sourceSize.Width != minSize.Width ) &&
					element.AllowHorizontalScale )
				{
					this.Canvas.Cursor = System.Windows.Forms.Cursors.SizeWE;
					oScaleFromCursor |= ScaleType.Right;
				}
				else
					this.Canvas.Cursor = Cursors.Default;
			}

			// Remembers the chosen cursor so OnScaleStart and OnScaling can restore it while
			// dragging.
			oCurrCusror = this.Canvas.Cursor;
			// Returns true for any handle other than None, even when no resize cursor was set.
			return ( scaleType != ScaleType.None );
		}

		/// <summary>
		/// Cleans up event handler(s)
		/// </summary>
		public void Dispose()
		{
			oScaleOnEdgesTimer.Dispose();
			oScaleOnEdgesTimer.Tick -= new AutoScrollHandler( ScaleTick );
			oScaleOnEdgesTimer = null;
		}

		#region IAutoScrollOwner Members

		public bool AllowScroll( Directions type )
		{
			//if we are not caling, then never allow to scroll
			if( !IsScaling )
				return false;

			//verify size bounds
			bool minCheck, maxCheck;
			Size maxSize, minSize;

			//verify the element is not already at its max or min size
			Size s = this.Owner.MinSize;
			// An empty bound means unlimited, so the matching check is skipped. Bounds include the
			// title height for proportional titled owners, to match FitInBounds.
			minCheck = !s.Equals( Size.Empty );
			maxCheck = !this.Owner.MaxSize.Equals( Size.Empty );
			maxSize = Size.Empty;
			minSize = Size.Empty;
			if( maxCheck )
			{
				maxSize = this.Owner.MaxSize;
				if( this.Owner is ITitled && this.Owner.ProportionalResize )
					maxSize = maxSize + new Size( 0, ( Owner as ITitled ).TitleHeight );
			}

			if( minCheck )
			{
				minSize = this.Owner.MinSize;
				if( this.Owner is ITitled && this.Owner.ProportionalResize )
					minSize = minSize + new Size( 0, ( Owner as ITitled ).TitleHeight );
			}

			//if we are top/bottom, make sure the
			//current scale is akin to the same
			//and that its height is not max or min
			if( ( type & Directions.Bottom ) == Directions.Bottom )
			{
				// Vertical scrolling is allowed only while a top or bottom edge is being dragged,
				// and it stops once the height reaches a bound.
				if( ( oCurrScaleType & ScaleType.Bottom ) == 0 && ( oCurrScaleType & ScaleType.Top ) == 0 )
					return false;

				if( this.Owner.Height >= maxSize.Height )
				{
					if( maxCheck )
						return false;
				}
				if( this.Owner.Height <= minSize.Height )
				{
					if( minCheck )
						return false;
				}
			}
			if( ( type & Directions.Top ) == Directions.Top )
			{
				if( ( oCurrScaleType & ScaleType.Bottom ) == 0 && ( oCurrScaleType & ScaleType.Top ) == 0 )
					return false;

				if( this.Owner.Height >= maxSize.Height )
				{
					if( maxCheck )
						return false;
				}
				if( this.Owner.Height <= minSize.Height )
				{
					if( minCheck )
						return false;
				}
			}
			if( ( type & Directions.Right ) == Directions.Right )
			{
				if( ( oCurrScaleType & ScaleType.Right ) == 0 && ( oCurrScaleType & ScaleType.Left ) == 0 )
					return false;

				if( this.Owner.Width >= maxSize.Width )
				{
					if( maxCheck )
						return false;
				}
				if( this.Owner.Width <= minSize.Width )
				{
					if( minCheck )
						return false;
				}
			}
			if( ( type & Directions.Left ) == Directions.Left )
			{
				if( ( oCurrScaleType & ScaleType.Right ) == 0 && ( oCurrScaleType & ScaleType.Left ) == 0 )
					return false;

				if( this.Owner.Width >= maxSize.Width )
				{
					if( maxCheck )
						return false;
				}
				if( this.Owner.Width <= minSize.Width )
				{
					if( minCheck )
						return false;
				}
			}

			return true;
		}

		private void PerformProportionalTick( object sender, AutoScrollEventArgs e )
		{
			if( ( e.ScrollType & Directions.Bottom ) == Directions.Bottom )
			{
				int delta = this.oScaleOnEdgesTimer.LastVerticalDelta;

				//scale bottom
				if( ( oCurrScaleType & ScaleType.Bottom ) == ScaleType.Bottom )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( 0, delta ) );

					if( fitSize.Height != this.Owner.Height )
					{
						// The height is clamped first and the width is derived from it afterwards,
						// so the width itself is never checked against MaxSize or MinSize.
						fitSize.Width = GetProportionalWidth( this.oOwner, fitSize.Height );

						this.Owner.OnScaled( this.Owner.Location, fitSize );
					}
				}
				//scale from top
				if( ( oCurrScaleType & ScaleType.Top ) == ScaleType.Top )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( 0, delta ) );

					if( fitSize.Height != this.Owner.Height )
					{
						fitSize.Width = GetProportionalWidth( this.oOwner, fitSize.Height );

						// Scaling from the top keeps the bottom fixed by shifting Y by the height
						// change. Example: Y 100, height 80 to 90 gives Y 90.
						Point offset = new Point( this.Owner.X, this.Owner.Y + ( this.Owner.Height - fitSize.Height ) );

						this.Owner.OnScaled( offset, fitSize );
					}
				}

			}
			//scaling top
			else if( ( e.ScrollType & Directions.Top ) == Directions.Top )
			{
				// Scrolling up is negated so that a positive delta means growth at the top edge.
				int delta = -this.oScaleOnEdgesTimer.LastVerticalDelta;

				//scale top
				if( ( oCurrScaleType & ScaleType.Top ) == ScaleType.Top )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( 0, delta ) );

					if( fitSize.Height != this.Owner.Height )
					{
						fitSize.Width = GetProportionalWidth( this.oOwner, fitSize.Height );

						Point offset = new Point( this.Owner.X, this.Owner.Y + ( this.Owner.Height - fitSize.Height ) );

						this.Owner.OnScaled( offset, fitSize );
					}
				}

				//scale bottom
				if( ( oCurrScaleType & ScaleType.Bottom ) == ScaleType.Bottom )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( 0, delta ) );

					if( fitSize.Height != this.Owner.Height )
					{
						fitSize.Width = GetProportionalWidth( this.oOwner, fitSize.Height );
						this.Owner.OnScaled( this.Owner.Location, fitSize );
					}
				}
			}
			//scaling left
			else if( ( e.ScrollType & Directions.Left ) == Directions.Left )
			{
				int delta = -this.oScaleOnEdgesTimer.LastHorizontalDelta;

				//scale left
				if( ( oCurrScaleType & ScaleType.Left ) == ScaleType.Left )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( delta, 0 ) );

					if( fitSize.Width != this.Owner.Width )
					{
						fitSize.Height = GetProportionalHeight( this.oOwner, fitSize.Width );

						Point offset = new Point( this.Owner.X + ( this.Owner.Width - fitSize.Width ), this.Owner.Y );

						this.Owner.OnScaled( offset, fitSize );
					}
				}
				//scale right
				if( ( oCurrScaleType & ScaleType.Right ) == ScaleType.Right )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( delta, 0 ) );

					if( fitSize.Width != this.Owner.Width )
					{
						fitSize.Height = GetProportionalHeight( this.oOwner, fitSize.Width );
						this.Owner.OnScaled( this.Owner.Location, fitSize );
					}
				}

			}
			//scaling right
			else if( ( e.ScrollType & Directions.Right ) == Directions.Right )
			{
				int delta = this.oScaleOnEdgesTimer.LastHorizontalDelta;

				//scale right
				if( ( oCurrScaleType & ScaleType.Right ) == ScaleType.Right )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( delta, 0 ) );

					if( fitSize.Width != this.Owner.Width )
					{
						fitSize.Height = GetProportionalHeight( this.oOwner, fitSize.Width );
						this.Owner.OnScaled( this.Owner.Location, fitSize );

					}
				}
				//scale left
				if( ( oCurrScaleType & ScaleType.Left ) == ScaleType.Left )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( delta, 0 ) );

					if( fitSize.Width != this.Owner.Width )
					{
						fitSize.Height = GetProportionalHeight( this.oOwner, fitSize.Width );
						Point offset = new Point( this.Owner.X + ( this.Owner.Width - fitSize.Width ), this.Owner.Y );
						this.Owner.OnScaled( offset, fitSize );
					}
				}
			}

			this.Canvas.Selections.ReCalculatePoints();
			this.Canvas.Invalidate();
		}

		/// <summary>
		/// This sets an element at a specified offset
		/// relative to the offset of scroll
		/// </summary>
		/// <param name="sender">The auto scroll timer</param>
		/// <param name="e">How the element is being scrolled</param>
		internal void ScaleTick( object sender, AutoScrollEventArgs e )
		{
			// Timer ticks may arrive off the UI thread. Re-dispatching keeps every owner and
			// canvas access on the control's thread.
			if( oCanvas.InvokeRequired )
			{
				oCanvas.Invoke( new AutoScrollHandler( this.ScaleTick ), new object[] { sender, e } );
				return;
			}

			oLastTick = e.ScrollType;

			if( this.Owner.ProportionalResize )
			{
				PerformProportionalTick( sender, e );
				return;
			}

			//scaling bottom
			if( ( e.ScrollType & Directions.Bottom ) == Directions.Bottom )
			{
				int delta = this.oScaleOnEdgesTimer.LastVerticalDelta;

				//scale bottom
				if( ( oCurrScaleType & ScaleType.Bottom ) == ScaleType.Bottom )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( 0, delta ) );
					this.Owner.OnScaled( this.Owner.Location, fitSize );
				}
				//scale from top
				if( ( oCurrScaleType & ScaleType.Top ) == ScaleType.Top )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( 0, delta ) );

					Point offset = new Point( this.Owner.X, this.Owner.Y + ( this.Owner.Height - fitSize.Height ) );

					this.Owner.OnScaled( offset, fitSize );
				}

			}
			//scaling top
			if( ( e.ScrollType & Directions.Top ) == Directions.Top )
			{
				int delta = -this.oScaleOnEdgesTimer.LastVerticalDelta;

				//scale top
				if( ( oCurrScaleType & ScaleType.Top ) == ScaleType.Top )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( 0, delta ) );
					Point offset = new Point( this.Owner.X, this.Owner.Y + ( this.Owner.Height - fitSize.Height ) );
					this.Owner.OnScaled( offset, fitSize );
				}

				//scale bottom
				if( ( oCurrScaleType & ScaleType.Bottom ) == ScaleType.Bottom )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( 0, delta ) );
					this.Owner.OnScaled( this.Owner.Location, fitSize );
				}
			}
			//scaling left
			if( ( e.ScrollType & Directions.Left ) == Directions.Left )
			{
				int delta = -this.oScaleOnEdgesTimer.LastHorizontalDelta;

				//scale left
				if( ( oCurrScaleType & ScaleType.Left ) == ScaleType.Left )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( delta, 0 ) );

					Point offset = new Point( this.Owner.X + ( this.Owner.Width - fitSize.Width ), this.Owner.Y );

					this.Owner.OnScaled( offset, fitSize );
				}
				//scale right
				if( ( oCurrScaleType & ScaleType.Right ) == ScaleType.Right )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( delta, 0 ) );

					this.Owner.OnScaled( this.Owner.Location, fitSize );
				}

			}
			//scaling right
			if( ( e.ScrollType & Directions.Right ) == Directions.Right )
			{
				int delta = this.oScaleOnEdgesTimer.LastHorizontalDelta;

				//scale right
				if( ( oCurrScaleType & ScaleType.Right ) == ScaleType.Right )
				{
					Size fitSize = GetScaleSize( Owner.Size + new Size( delta, 0 ) );
					this.Owner.OnScaled( this.Owner.Location, fitSize );
				}
				//scale left
				if( ( oCurrScaleType & ScaleType.Left ) == ScaleType.Left )
				{
					Size fitSize = GetScaleSize( Owner.Size - new Size( delta, 0 ) );
					Point offset = new Point( this.Owner.X + ( this.Owner.Width - fitSize.Width ), this.Owner.Y );
					this.Owner.OnScaled( offset, fitSize );
				}
			}

			this.Canvas.Selections.ReCalculatePoints();
			this.Canvas.Invalidate();
			this.Canvas.Update();
		}
		#endregion
	}
}
