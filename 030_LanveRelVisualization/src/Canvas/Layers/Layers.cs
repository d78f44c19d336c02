using System;
using System.Collections;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Layers
{
    /// <summary>
    /// Represents collection of ILayers object
    /// </summary>
    public class Layers : IDisposable
    {
        /// <summary>
        /// Internal array to hold the ILayers
        /// </summary>
        private ArrayList oLayers;

        /// <summary>
        /// Layers are kept in insertion order and drawn in that order, so later layers paint over
        /// earlier ones.
        /// </summary>
        public Layers()
        {
            oLayers = new ArrayList();
        }
        
        /// <summary>
        /// Interface IDisposable - disposes recources
        /// </summary>
        public void Dispose()
        {
            // This only empties the list; the layers themselves are not disposed.
            oLayers.Clear();
        }

        /// <summary>
        /// Gets a layer at certain position
        /// </summary>
        /// <param name="index">Position starting from zero</param>
        /// <returns>ILayer specified</returns>
        public ILayer this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                {
                    throw (new IndexOutOfRangeException());
                }
                return oLayers[index] as ILayer;
            }
        }
        
        /// <summary>
        /// Readonly property - gets the count
        /// </summary>
        public int Count
        {
            get
            {
                return oLayers.Count;
            }
        }

        /// <summary>
        /// Adds a layer at the end of the collection
        /// </summary>
        /// <param name="layer">ILayer object to be added</param>
        public void Add(ILayer layer)
        {
            // Inserting at Count appends, which passes the range check.
            Insert(Count, layer);
        }

        /// <summary>
        /// Insert layer at particular position
        /// </summary>
        /// <param name="index">Position where object is to be inserted</param>
        /// <param name="layer">Object to be inserted</param>
        public void Insert(int index, ILayer layer)
        {
            if (index < 0 || index > Count)
            {
                throw (new IndexOutOfRangeException());
            }
            if (layer == null)
            {
                throw (new NullReferenceException());
            }
            oLayers.Insert(index, layer);
        }

        /// <summary>
        /// Draws the collection
        /// </summary>
        /// <param name="eg">ExtendedGraphics object used as interface to draw</param>
        public void Draw(ExtendedGraphics eg)
        {
            for (int k = 0; k < Count; k++)
            {
                // Drawing goes through the indexer, so each slot is checked against the range
                // again.
                this[k].Draw(eg);
            }
        }
    }
}
