using System;
using System.Collections;
using System.Drawing;

namespace LanveRel.GridServices
{
    public class RangeSizesHashtable : Hashtable
    {
        /// <summary>
        /// X = -1 marks that no size has been added yet; the first Add replaces it.
        /// </summary>
        private Rectangle firstRangeSize = new Rectangle(new Point(-1, 0), new Size(0, 0));
        private Rectangle lastRangeSize = new  Rectangle (new Point(-1, 0), new Size(0, 0));
        /// <summary>
        /// Sentinel set after Clear, or after removing the entry equal to FirstRangeSize; the next
        /// Add then becomes the first again.
        /// </summary>
        private static Rectangle EmptyRangeSize = new System.Drawing.Rectangle(new System.Drawing.Point(-1, -1), new System.Drawing.Size(0, 0));
      

        public RangeSizesHashtable()
        {
        }

        public Rectangle FirstRangeSize
        {
            get { return firstRangeSize; }
        }
        public Rectangle LastRangeSize
        {
            get { return lastRangeSize; }
        }

        public void Add(object key, Rectangle value)
        {
            //Support manually adding first and last range member sizes that are different than the normal add
            if (firstRangeSize.X == -1)
                firstRangeSize = value;

            // After Clear or Remove the first size is EmptyRangeSize, whose X is also -1, so the
            // check above already catches it; this compare handles the same state explicitly.
            if (firstRangeSize.Equals(EmptyRangeSize))
                firstRangeSize = value;
            
            // Every Add overwrites the last size, and Remove never resets it, so LastRangeSize can
            // refer to a removed entry.
            lastRangeSize = value;


            // This is a new overload, not an override, so calls through a Hashtable reference skip
            // the first and last tracking.
            base.Add(key, value);
        }

        public override void Remove(object key)
        {
            //If we are removing the rangeSize that correstponds to the first range then set the FirstRangeSize to be empty
            if (ContainsKey(key))
            {
                Rectangle _value = (Rectangle)this[key];
                // Compared by value, so removing any entry whose rectangle equals the first size
                // also empties FirstRangeSize.
                if (firstRangeSize.Equals(_value))
                    firstRangeSize = EmptyRangeSize;
            }

            base.Remove(key);
        }

        public override void Clear()
        {
            firstRangeSize = EmptyRangeSize;
            lastRangeSize = EmptyRangeSize;
            base.Clear();
        }
    }
}
