/*
 * Min-heap kept in an ArrayList: the parent of index p sits at (p-1)/2 and its children at 2p+1
 * and 2p+2. Comparer.Default orders the items through their IComparable.
 */
using System.Collections;

namespace LanveRel.GridServices.Appearance
{
    /// <summary>
    /// Binary heap of IComparable items (range formats, ordered by Rank): Pop returns the lowest
    /// item first, so Appearance merges formats from the lowest rank up.
    /// </summary>
    public class BinaryPriorityQueue
    {
        protected ArrayList innerList;
        protected IComparer comparer;

        public BinaryPriorityQueue() : this(16) { }

        public BinaryPriorityQueue(int capacity)
        {
            innerList = new ArrayList(capacity);
            comparer = Comparer.Default;
        }

        public int Count
        {
            get { return innerList.Count; }
        }

        public int Push(object item)
        {
            // The item is appended and sifted up while smaller than its parent, and the method
            // returns its final index. For example, pushing 1 onto [2,5,3] swaps past 5 and then
            // 2, returning 0.
            int p = innerList.Count;
            innerList.Add(item);
            while (p > 0)
            {
                int parent = (p - 1) / 2;
                if (comparer.Compare(innerList[p], innerList[parent]) >= 0)
                    break;
                Swap(p, parent);
                p = parent;
            }
            return p;
        }

        public object Pop()
        {
            // Count must be above zero. The last item moves to the root and sinks towards its
            // smaller child until neither child is smaller.
            object result = innerList[0];
            int last = innerList.Count - 1;
            innerList[0] = innerList[last];
            innerList.RemoveAt(last);
            int p = 0;
            while (true)
            {
                int smallest = p, l = 2 * p + 1, r = 2 * p + 2;
                if (l < innerList.Count && comparer.Compare(innerList[l], innerList[smallest]) < 0)
                    smallest = l;
                if (r < innerList.Count && comparer.Compare(innerList[r], innerList[smallest]) < 0)
                    smallest = r;
                if (smallest == p)
                    break;
                Swap(p, smallest);
                p = smallest;
            }
            return result;
        }

        protected void Swap(int i, int j)
        {
            object h = innerList[i];
            innerList[i] = innerList[j];
            innerList[j] = h;
        }
    }
}
