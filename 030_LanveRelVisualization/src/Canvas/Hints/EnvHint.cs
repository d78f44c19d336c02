/*
 * Abstract base for hints drawn on the canvas inside an EnvHintContainer. Each instance passes a
 * null canvas and a new GUID string to the base, and has no shadow, border or hover pen. Its hit
 * path is a plain rectangle over its local bounds. Opacity comes from the parent container, or 1
 * without one. DefaultTextBrush turns that opacity into black with alpha ceil(255 × opacity), so
 * 0.5 gives 128. HandleShown and HandleHidden are empty hooks for subclasses.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.Hints
{
    public abstract class EnvHint : LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase
    {
        protected const int _ShadowMargin = 2;
        protected bool _fitToHost = false;

        public EnvHint()
            : base(null, Guid.NewGuid().ToString())
        {
            base.DrawShadow = false;
            base.BorderPen = base.MouseOverPen = null;
        }

        protected internal virtual void HandleHidden()
        { }

        protected internal virtual void HandleShown()
        { }

        public bool FitToHost
        {
            get { return _fitToHost; }
            set
            {
                _fitToHost = value;
                EnvHintContainer c = this.ParentContainer;
                // Only setting true with an existing container triggers FitToCanvasWidth; setting
                // false leaves the container's width unchanged.
                if (value && c != null) c.FitToCanvasWidth();
            }
        }

        public EnvHintContainer ParentContainer
        {
            get { return Parent as EnvHintContainer; }
        }

        public float Opacity
        {
            get
            {
                var c = ParentContainer;
                return (c == null) ? 1f : c.Opacity;
            }
        }

        public Brush DefaultTextBrush { get { return CBrushes.GetSolidBrush(Color.FromArgb((int)Math.Ceiling(255 * Opacity), Color.Black)); } }

        #region Protected overrides
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        public override void Dispose()
        {
            if (this.Disposed) return;
            base.Dispose();
        } 
        #endregion

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
        }
    }
}
