/*
 * Holds the position and size a layout works on for one visual host of the diagram, and pushes the
 * result back to that host. Edges, centre, size and area are derived from PosX, PosY, Width and
 * Height on each read. Results reach the host either at once, for table hosts only, or through
 * animations added to a caller's storyboard whose completion handlers commit the final position
 * and drop the animation. VirtualVertex is a host-less point at the centre of a border that links
 * itself to every ordinary vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

using LanveRel.Abacus.UI.Diagram.Views.Hosts;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.Diagram.Layout
{
    public class Vertex
    {
        public Vertex(Root visualHost, float posX, float posY, float width, float height)
        {
            VisualHost = visualHost;
            PosX = posX;
            PosY = posY;
            Width = width;
            Height = height;
        }

        public Vertex(Root visualHost, Rect area)
            : this(visualHost, (float)area.X, (float)area.Y, (float)area.Width, (float)area.Height)
        {
        }

        private float _posX;
        private float _posY;
        private int _columnsFactor;
        private Root _visualHost;

        public int ColumnsFactor
        {
            get
            {
                // Never reads below 1, so an unset factor of 0 acts as 1.
                return Math.Max(1, _columnsFactor);
            }
            set
            {
                _columnsFactor = value;
            }
        }

        public bool IsVirtualVertex
        {
            get
            {
                return this is VirtualVertex;
            }
        }

        public Root VisualHost
        {
            get
            {
                return _visualHost;
            }
            set
            {
                _visualHost = value;
                // Only a merged-column host with a non-null column list changes the factor,
                // setting it to that column count; any other host leaves the previous value in
                // place.
                if (value is MergedColumnViewHost && ((value as MergedColumnViewHost).MergedColumn != null && (value as MergedColumnViewHost).MergedColumn.Columns != null))
                {
                    ColumnsFactor = Enumerable.Count((value as MergedColumnViewHost).MergedColumn.Columns);
                }
            }
        }

        public TableViewHost TableHost
        {
            get
            {
                if (IsTableHost)
                {
                    return VisualHost as TableViewHost;
                }
                return null;
            }
        }

        public MergedColumnViewHost MergedColumnHost
        {
            get
            {
                if (IsMergedColumnHost)
                {
                    return VisualHost as MergedColumnViewHost;
                }
                return null;
            }
        }
        public bool IsTableHost
        {
            get
            {
                return VisualHost != null && VisualHost is TableViewHost;
            }
        }

        public bool IsMergedColumnHost
        {
            get
            {
                return VisualHost != null && VisualHost is MergedColumnViewHost;
            }
        }

        public float PosX
		{
			get
			{
				return _posX;
			}
			set
			{
				_posX = value;
			}
		}

		public float PosY
		{
			get
			{
				return _posY;
			}
			set
			{
				_posY = value;
			}
		}
		
		public float Width { get; set; }
		public float Height { get; set; }

        public Point Location
        {
            get
            {
                return new Point(PosX, PosY);
            }
        }

        public float Left
        {
            get
            {
                return PosX;
            }
        }

        public float Top
        {
            get
            {
                return PosY;
            }
        }

        public float Right
        {
            get
            {
                return PosX + Width;
            }
        }

        public float Bottom
        {
            get
            {
                return PosY + Height;
            }
        }

        public Size Size
        {
            get
            {
                return new Size(Width, Height);
            }
        }

        public Rect Area
        {
            get
            {
                return new Rect(Location, Size);
            }
        }

        public Point CG
        {
            get
            {
                return new Point(Left + Width / 2, Top + Height / 2);
            }
        }

        public Storyboard StoryBoard { get; set; }

        // Update all the table host top, left through the model
        public void UpdateVisualHostFromProperties()
        {
            // Only table hosts are moved, at once and without animation; merged-column and
            // host-less vertices return here.
            if (!IsTableHost)
            {
                return;
            }

            TableHost.X = PosX;
            TableHost.Y = PosY;
        }

        // Animate the visual host top, left through the given storyboard from the model
        public void UpdateVisualHostFromProperties(Storyboard storyBoard)
        {
            StoryBoard = storyBoard;

            // A NaN position means no value was computed, so the target falls back to the host's
            // current coordinate and no animation for that axis is added below.
            float posX = float.IsNaN(PosX)? (float)this.VisualHost.X: PosX;
            float posY = float.IsNaN(PosY)? (float)this.VisualHost.Y: PosY;

            Duration duration = new Duration(TimeSpan.FromSeconds(0.5));
            DoubleAnimation xAnimation = new DoubleAnimation(posX, duration);
            DoubleAnimation yAnimation = new DoubleAnimation(posY, duration);
            
            // Animations are only added to the storyboard, which this method does not start; each
            // one moves Canvas.Left or Canvas.Top of the host over half a second.
            if (this.VisualHost.X != posX)
            {
                storyBoard.Children.Add(xAnimation);
                Storyboard.SetTarget(xAnimation, VisualHost);
                Storyboard.SetTargetProperty(xAnimation, new PropertyPath(Canvas.LeftProperty));
                
                xAnimation.Completed += xAnimation_Completed;
            }

            if (this.VisualHost.Y != posY)
            {
                storyBoard.Children.Add(yAnimation);
                Storyboard.SetTarget(yAnimation, VisualHost);
                Storyboard.SetTargetProperty(yAnimation, new PropertyPath(Canvas.TopProperty));

                yAnimation.Completed += yAnimation_Completed;
            }
        }

        void yAnimation_Completed(object sender, EventArgs e)
        {
            // Commits the final position to the host, then clears the Canvas.Top animation so it
            // no longer holds the animated value and the set value takes effect.
            if (!float.IsNaN(PosY))
                VisualHost.Y = PosY;

            VisualHost.BeginAnimation(Canvas.TopProperty, null);
        }

        void xAnimation_Completed(object sender, EventArgs e)
        {
            if (!float.IsNaN(PosX))
                VisualHost.X = PosX;

            VisualHost.BeginAnimation(Canvas.LeftProperty, null);
        }
    }

    internal class VirtualVertex:Vertex
    {
        /// <summary>
        /// Places a 10 by 10 vertex with its origin at the border's centre: a border at (0,0) sized
        /// 200 by 100 gives (100,50). It has no visual host.
        /// </summary>
        public VirtualVertex(Rect border):base(null, (float)border.X + (float)border.Width/2, (float)border.Y + (float)border.Height/2, 10, 10){}

        public void ConnectToAll(List<Vertex> vertices, List<Edge> edges)
        {
            foreach (var v in vertices)
            {
                // Skips itself and merged-column hosts, so each other vertex in the list gets one
                // edge from this vertex.
                if (v != this && !v.IsMergedColumnHost)
                {
                    edges.Add(new Edge(this, v));
                }
            }
        }

    }
}
