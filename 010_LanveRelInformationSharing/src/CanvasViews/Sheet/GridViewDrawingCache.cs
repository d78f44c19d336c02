/*
 * Holds a single Hashtable and hands it out through the Cache property. The class itself never
 * adds, reads or clears entries, so the code that uses it decides what the cache holds.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using System.Collections;
    using Prism.Runtime.Common.Drawing;
    using LanveRel.GridServices;

    public class GridViewDrawingCache
    {
        #region Fields
        private Hashtable cache = new Hashtable();
        #endregion

        #region Constructors
        public GridViewDrawingCache()
        {
        }
        #endregion

        #region Properties
        public Hashtable Cache
        {
            get { return cache; }
        }
        #endregion
    }
}
