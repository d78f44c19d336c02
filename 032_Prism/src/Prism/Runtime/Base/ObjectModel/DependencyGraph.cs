/*
 * Types for walking a graph of dependency nodes. TraversalPath stores a path as a stack of nodes
 * that only this assembly can build or change, through the internal constructor, Push, Pop and
 * Peek, while other code can count and enumerate it. GetShortestPath returns such a path, and
 * DependencyGraphEnumerator implements the enumerator interface over nodes.
 */
using System;
using System.Collections.Generic;

namespace Prism.Runtime.Base.ObjectModel
{
    public static class TraversalAlgorithm
    {
        public static TraversalPath GetShortestPath(DependencyNode a, DependencyNode b)
        {
            return new TraversalPath();
        }
    }

    public class TraversalPath : IEnumerable<DependencyNode> 
    {
        /// <summary>
        /// Stack order means the last node pushed is the first one enumerated, popped or peeked;
        /// Pop and Peek throw InvalidOperationException on an empty path.
        /// </summary>
        private Stack<DependencyNode> _stack;

        internal TraversalPath() {
            this._stack = new Stack<DependencyNode>();
        }

        public int Count { get { return _stack.Count; } }

        public bool IsEmpty { get { return _stack.Count == 0; } }

        internal void Push(DependencyNode node) {
            _stack.Push(node);
        }

        internal DependencyNode Pop() {
            return _stack.Pop();
        }

        internal DependencyNode Peek() { 
            return _stack.Peek(); 
        }

        #region IEnumerable implementation

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_stack).GetEnumerator();
        }

        /// <summary>
        /// Enumerates from the top of the stack down without removing nodes; a push or pop during
        /// enumeration makes the enumerator throw.
        /// </summary>
        public IEnumerator<DependencyNode> GetEnumerator() {
            return _stack.GetEnumerator();
        }

        #endregion
    }

    public class DependencyGraphEnumerator : IEnumerator<DependencyNode>
    {
        #region IEnumerator<DependencyNode> implementation

        public DependencyNode Current
        {
            get { return null; }
        }

        #endregion

        #region IEnumerator implementation

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        { }
        #endregion

        #region IDisposable implementation

        public void Dispose()
        { }
        #endregion

        #region IEnumerator implementation

        object System.Collections.IEnumerator.Current
        {
            get { return this.Current; }
        }

        #endregion
    }
}
