using System;
using System.Drawing;
using System.Drawing.Printing;

using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Printing
{
	/// <summary>
	/// Class representing a generic iterated renderer.
	/// </summary>
	public abstract class IteratedRendererBase: IIteratedRenderer
	{		
	    /// <summary>
	    /// Set once in the constructor and never null afterwards.
	    /// </summary>
	    IPrintingSystem _ps;
        IRenderable _renderable;
        bool _initialized;

        #region IBaseRenderer Members

        /// <summary>
        /// Renders the current portion of an object in a given Graphics.
        /// </summary>
        /// <param name="g">Graphics to draw into.(Graphics)</param>
        public abstract void Render(Graphics g);

        /// <summary>
        /// Iterates between different parts of the object.
        /// </summary>
        /// <returns>A value indicating whether there's more parts after the fist one.</returns>
        public abstract bool MoveNext();

        /// <summary>
        /// Gets a value indicating whether the <see cref="IBaseRenderer.Render"/> method may spark in a following call.
        /// </summary>
        /// <value>Whether or not more, value indicating whether more render iterations on the object will take place.</value>
        public abstract bool HasMore
        {
            get;
        }

        #endregion IBaseRenderer Members

        /// <summary>
        /// Initializes a new instance of the <see cref="IteratedRendererBase"/> class.
        /// </summary>
        /// <param name="printingSystem">The printing system.</param>
        /// <param name="renderable">The renderable.</param>
        public IteratedRendererBase(IPrintingSystem printingSystem, IRenderable renderable)
        {
            // Both arguments are checked here, so PrintingSystem and Renderable never return null.
            if (printingSystem == null)
            {
                throw Exceptions.NullReference("printingSystem");
            }
            if (renderable == null)
            {
                throw Exceptions.NullReference("renderable");
            }

            this._ps = printingSystem;
            this._renderable = renderable;
            // Reset is virtual and runs before a derived constructor body, so an override must not
            // rely on fields that constructor sets.
            this.Reset();
        }

        /// <summary>
        /// Scale that fits realSize inside pageSize keeping the aspect ratio: the smaller of the
        /// two ratios. Example: real 2000x1000 and page 800x600 give 0.4 and 0.6, so 0.4. A zero
        /// dimension in realSize gives Infinity on that axis, and the other axis decides.
        /// </summary>
        public float FitTo(Size realSize, Size pageSize)
        {
            float hResize, vResize;

            hResize = (float)pageSize.Width / (float)realSize.Width;
            vResize = (float)pageSize.Height / (float)realSize.Height;

            return Math.Min(vResize, hResize);
        }

        /// <summary>
        /// Gets the page size.
        /// </summary>
        /// <value>The page size.</value>
        protected Size PageSize
        {
            get
            {
                Size mult = PrintingSystem.PageSize;

                // Landscape swaps the axes, e.g. 850x1100 becomes 1100x850.
                if (PrintingSystem.IsLandscape)
                {
                    mult = new Size(mult.Height, mult.Width);
                }

                return mult;
            }
        }

        /// <summary>
        /// Gets the useful printable region size on a page.
        /// </summary>
        /// <value>The net size.</value>
        protected Size NetSize
        {
            get
            {
                // Same landscape swap as PageSize, applied to the printable area.
                Size mult = PrintingSystem.PrintableSize;

                if (PrintingSystem.IsLandscape)
                {
                    mult = new Size(mult.Height, mult.Width);
                }

                return mult;
            }
        }

        /// <summary>
        /// Gets the top margin.
        /// </summary>
        /// <value>The top margin.</value>
        protected int TopMargin
        {
            get
            {
                return PrintingSystem.TopMargin;
            }
        }

        /// <summary>
        /// Gets the bottom margin.
        /// </summary>
        /// <value>The bottom margin.</value>
        protected int BottomMargin
        {
            get
            {
                return PrintingSystem.BottomMargin;
            }
        }

        /// <summary>
        /// Gets the left margin.
        /// </summary>
        /// <value>The left margin.</value>
        protected int LeftMargin
        {
            get
            {
                return PrintingSystem.LeftMargin;
            }
        }

        /// <summary>
        /// Gets the right margin.
        /// </summary>
        /// <value>The right margin.</value>
        protected int RightMargin
        {
            get
            {
                return PrintingSystem.RightMargin;
            }
        }

        /// <summary>
        /// Resets to the beginning.
        /// </summary>
        public virtual void Reset()
        {
            // The flag is only ever set to true here.
            _initialized = true;
        }
        /// <summary>
        /// Gets the inner object.
        /// </summary>
        /// <value>The renderable.</value>
        public IRenderable Renderable
        {
            get { return _renderable; }
        }

        /// <summary>
        /// Gets the parent printing system.
        /// </summary>
        /// <value>The printing system.</value>
        public IPrintingSystem PrintingSystem
        {
            get { return _ps; }
        }

        /// <summary>
        /// Gets a value indicating whether the iterate object has been resetted or initialized.
        /// </summary>
        /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
        public bool Initialized
        {
            get
            {
                return _initialized;
            }
        }
    }
}
