/*
 * Presents a page document as a page visual with fixed answers. The constructor ignores its
 * document, and queries report no focus, no elements, no mouse and not in sync. Coordinates come
 * back as Point.Empty, and element lookups, rendering and XML export return null. Calls that would
 * change state, such as creating elements, setting z-order, removing a child or loading XML,
 * return without effect, so their order does not matter.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;

using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.ObjectModel;
using System.Xml.Linq;

namespace Prism.Service.Internals
{
    public class PageDocumentVisual : IPageVisual, IXmlAble
    {
        public PageDocumentVisual(PageDocument doc)
        {
        }

        #region Coordinates

        /// <summary>
        /// Both coordinates are ignored. For example, (120, 80) and (0, 0) both map to Point.Empty.
        /// </summary>
        public Point ConvertAbsoluteToCanvas(int x, int y)
        {
			return System.Drawing.Point.Empty;
        }
        #endregion

		public bool HasFocusedTextbox
		{
			get { return false; }
		}
        #region Properties

        /// <summary>
        /// Grid size is fixed at 4 for every instance, whatever page document was passed to the
        /// constructor.
        /// </summary>
        public int GridSize { get { return 4; } }
        public PageDocument Document
        {
            get { return null; }
        }

        public bool IsMouseOver
        {
            get { return false; }
        }

        public Point RelativeMouseCoord
        {
			get { return System.Drawing.Point.Empty; }
        }

		/// <summary>
		/// Virtual, so a subclass can report its own sync state, while this class always answers
		/// false.
		/// </summary>
		public virtual bool IsInSync
		{
			get
			{
				return false;
			}
		}

        #endregion
		
        public bool HasElements
        {
            get { 
				return false; 
			}
        }
		
        #region Dispose
        public void Dispose()
        {
        }
#endregion

        #region Rendering
        /// <summary>
        /// Returns null for any id array, including an empty or null one, so callers must not
        /// assume a bitmap.
        /// </summary>
        virtual public System.Drawing.Bitmap Render(string[] eids)
        {
			return null;
            
        }
        #endregion

        #region implement IPageVisual
        IElementVisual CreateElement(ElementDocument edoc)
        {
            return null;
        }

        public void CreateElements()
        {
        }
		
		public void SetZOrder(string id, int newindex)
		{
		}

		internal void RemoveChild_Internal(string eid)
		{
		}

		public List<IElementVisual> GetElements(Rectangle cliprect)
		{
			return null;
		}
		#endregion

		#region IPlugInDocumentVisual

		public virtual void HandleGainContext()
		{
		}

		public virtual void HandleLostContext()
		{
		} 
		#endregion

        #region IRemoteVisual

		public virtual void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
		{
		}

		public virtual void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
		{
		}
		#endregion

		#region IXmlAble

		public XElement GetXml()
		{
			return null;
		}

        public void LoadXml(XElement root)
        {
        }
		#endregion
    }
}
