using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;

namespace LanveRel.Visualization.Canvas
{
    /// <summary>
    /// Represents a canvas highlight manager that is attached to a Canvas.
    /// </summary>
    public class CanvasHighlight
    {
        #region Fields (5)

        /// <summary>
        /// Owning canvas; every highlight change outside an update batch invalidates it so the next
        /// paint shows the change.
        /// </summary>
        private Canvas _canvas;
        private GraphicElementsCollection _elementsToHighlight;
        /// <summary>
        /// While true, Add and Remove skip Invalidate so a batch of changes costs one repaint in
        /// EndUpdate.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// A single free-form path highlight; kept apart from the element list and never combined
        /// with it.
        /// </summary>
        private GraphicsPath _highlightedPath;

        /// <summary>
        /// Defaults to the shared stock pen; a replacement set through Pen is used as given.
        /// </summary>
        private Pen _pen = Pens.Navy;

        #endregion Fields

        #region Private Methods (1)

        /// <summary>
        /// Fills the path with a gradient sized to its bounds, then outlines it, so the outline
        /// stays on top of the fill.
        /// </summary>
        private void DrawHighlight(ExtendedGraphics eg, GraphicsPath path)
        {
            // A null path is rejected here before any drawing state is touched.
            if (path == null)
                throw new NullReferenceException("Non null GraphicsPath");
       

            // The brush is built from the rounded bounds, so a path under one pixel wide or high
            // gives an empty rectangle; HighlightPath refuses such paths for this reason.
            using (Brush brush = MouseSelection.CreateGradientBrush(Rectangle.Round(path.GetBounds())))
            {
                eg.Graphics.FillPath(brush, path);
            }
            eg.Graphics.DrawPath(_pen, path);
        }

        #endregion Private Methods

        #region Internal Methods (2)

        internal CanvasHighlight(Canvas canvas)
        {
            if (canvas == null)
                throw new NullReferenceException("Non null params");
            _canvas = canvas;
            _elementsToHighlight = new GraphicElementsCollection();
        }

        /// <summary>
        /// Draws element highlights first and the single path last, so the path appears above them.
        /// </summary>
        internal void Draw(ExtendedGraphics eg)
        {
            if (IsEmpty)
                return;

            // Highlight the elements first.
            for (Int32 i = 0; i < _elementsToHighlight.Count; i++)
            {
                // Element paths are in element-local coordinates, so the graphics origin is moved
                // to the element before drawing and moved back afterwards.
                Point canvasElementLocation = _elementsToHighlight[i].CanvasWorldLocation;

                eg.Graphics.TranslateTransform(canvasElementLocation.X, canvasElementLocation.Y);
                // The path is disposed after drawing, which assumes GraphicsPath hands out a new
                // path on each read.
                using (GraphicsPath path = _elementsToHighlight[i].GraphicsPath)
                {
                    DrawHighlight(eg, path);
                }

                // Its bad to recreate matricies but there is no way to
                // reset the transform without destroying existing ones.
                eg.Graphics.TranslateTransform(-canvasElementLocation.X, -canvasElementLocation.Y);
            }

            // Highlight the path.
            if (HasSinglePath)
            {
                DrawHighlight(eg, _highlightedPath);
            }
        }

        #endregion Internal Methods

        #region Public Methods

        /// <summary>
        /// Adds an element to the highlight context.
        /// </summary>
        /// <param name="e">A GraphicElementBase object.</param>
        public void Add(GraphicElementBase e)
        {
            if (e == null)
                throw new NullReferenceException("Non null Element");

            // Adding an element already present does nothing and causes no repaint.
            if (_elementsToHighlight.Contains(e)) return;

            _elementsToHighlight.Add(e);
            if (!_isUpdating)
            {
                _canvas.Invalidate();
            }
        }

        /// <summary>
        /// Adds an element to the highlight context.
        /// </summary>
        /// <param name="eid">A unique control id.</param>
        public void Add(string eid)
        {
            if (eid == null)
                throw new NullReferenceException("Non null Element");

            // An id that is not on the canvas is an error rather than ignored, unlike a duplicate,
            // which is ignored.
            if (!_canvas.Elements.Contains(eid))
                throw new InvalidOperationException("Element does not exists on canvas");

            GraphicElementBase element = _canvas.Elements[eid];
            if (_elementsToHighlight.Contains(element)) return;

            _elementsToHighlight.Add(element);
            if (!_isUpdating)
            {
                _canvas.Invalidate();
            }
        }

        /// <summary>
        /// Sets a single path as the highlight context.
        /// </summary>
        /// <param name="path">The path to highlight.</param>
        public void HighlightPath(GraphicsPath path)
        {
            // Setting a path replaces all current highlights, elements included.
            if (path == null)
                throw new NullReferenceException("Non null path");

            // Interactions are very difficult with single path.
            // Like negation, union, intersection and it is not necessary.
            if (!IsEmpty)
            {
                Clear();
            }

            // The path might be empty, in that case the canvas draw highlight
            // method would throw an exception during its Fill phase.
            Rectangle rect = Rectangle.Round(path.GetBounds());
            // A path that rounds to zero width or height leaves the highlight cleared and does not
            // invalidate, so a repaint is needed elsewhere to remove the old highlight from
            // screen.
            if (rect.Height == 0 || rect.Width == 0)
            {
                return;
            }
            _highlightedPath = path;
            _canvas.Invalidate();
        }

        /// <summary>
        /// Removes an element from highlight context.
        /// </summary>
        /// <param name="e">A GraphicElementBase object.</param>
        public void Remove(GraphicElementBase e)
        {
            if (e == null)
                throw new NullReferenceException("Non null Element");

            // Removing an element that is not highlighted does nothing and causes no repaint.
            if (!_elementsToHighlight.Contains(e)) return;

            _elementsToHighlight.Remove(e);
            if (!_isUpdating)
            {
                _canvas.Invalidate();
            }
        }

        /// <summary>
        /// Clears the highlight context.
        /// </summary>
        public void Clear()
        {
            // Clear never invalidates, even outside an update batch; the caller must cause a
            // repaint.
            _elementsToHighlight.Clear();
            _highlightedPath = null;
        }

        /// <summary>
        /// Checks whether an element is being highlighted.
        /// </summary>
        public bool Contains(GraphicElementBase e)
        {
            return (_elementsToHighlight.Contains(e));
        }

        /// <summary>
        /// Gets the number of existing highlighted elements. 0 if none.
        /// </summary>
        public int Count
        {
            get { return _elementsToHighlight.Count; }
        }

        /// <summary>
        /// Gets whether any elements or path are slated for highlight.
        /// </summary>
        public bool IsEmpty
        {
            // Empty only when there are no elements and no path.
            get { return (_elementsToHighlight.Count == 0 && !HasSinglePath); }
        }

        /// <summary>
        /// Check whether a single path exists in the highlight context.
        /// </summary>
        public bool HasSinglePath
        {
            get { return (_highlightedPath != null); }
        }

        /// <summary>
        /// Used to add ranges of items and paths with one Invalidate call.
        /// </summary>
        /// <param name="clear">Whether to clear the HighlightContext.</param>
        public void BeginUpdate(bool clear)
        {
            // Clearing here needs no repaint of its own, as EndUpdate always invalidates.
            if (clear)
            {
                Clear();
            }
            _isUpdating = true;
        }

        /// <summary>
        /// Used in conjunction with the update pattern.
        /// </summary>
        public void EndUpdate()
        {
            // Always invalidates, even if nothing changed during the batch.
            _isUpdating = false;
            _canvas.Invalidate();
        }

        #endregion Public Methods

        #region Properties (1)

        /// <summary>
        /// Represents the pen with which to highlight the selected element.
        /// </summary>
        public Pen Pen
        {
            get { return _pen; }
            set
            {
                // Null is rejected so Draw always has a pen.
                if (value == null)
                {
                    throw new NullReferenceException();
                }
                _pen = value;
            }
        }

        #endregion Properties
    }
}
