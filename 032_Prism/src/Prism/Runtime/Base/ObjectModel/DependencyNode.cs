/*
 * Models one node of a dependency graph that links to other nodes in both directions: each
 * dependency added here is also recorded as a dependant on the other node. AddDependency and
 * RemoveDependency first update the collections on both sides and then fire the overridable hooks
 * on both nodes. A link whose target already depends on this node, directly or through others, is
 * refused unless AllowCircularity is set. That check flattens the target's dependencies through
 * the generic Traverse walk, which also backs FlattenDependencies and FlattenDependants. The graph
 * sets Graph on Add and clears it on Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.ObjectModel
{
    public class DependencyNode
    {
        #region Fields

        private bool _allowCircularity;
        /// <summary>
        /// Serialises edits to this node's dependency list; only this node's lock is taken, not the
        /// lock of the other node.
        /// </summary>
        private readonly object _lock;
        private DependencyGraph _graph;
        /// <summary>
        /// Both collections are created on first use, so nodes without links allocate nothing; the
        /// Has* properties read the fields directly to avoid that allocation.
        /// </summary>
        private DependencyNodeCollection _dependants;
        private DependencyNodeCollection _dependncies;
        
        #endregion Fields

        #region Ctor

        public DependencyNode(object tag)
        {
            _lock = new object();
            // Tag is required because ToString and the graph's tag map both use it.
            PrismNullArgumentException.VerifyNotNull(tag, "tag");
            Tag = tag;
        } 
        
        #endregion Ctor

        #region Virtual Methods

         protected virtual void RemoveDependencyCore(DependencyNode node)
        {
            this.DependenciesCore.Remove(node);
        }

        protected virtual void RemoveDependantCore(DependencyNode node)
        {
            this.DependantsCore.Remove(node);
        }

        protected virtual void AddDependencyCore(DependencyNode node)
        {
            this.DependenciesCore.Add(node);
        }

        protected virtual void AddDependantCore(DependencyNode node)
        {
            this.DependantsCore.Add(node);
        }

        #endregion Virtual Methods

        #region Public Properties

        public object Tag { get; protected set; }

        public DependencyGraph Graph
        {
            get { return _graph; }
            internal set
            {
                // Assigning the same graph again does nothing, and moving straight from one graph
                // to another throws, so a node must first be removed (Graph set to null).
                if (_graph == value)
                {
                    return;
                }
                if (_graph != null && value != null)
                {
                    throw new InvalidOperationException("Node cannot be added to a graph. disconnect from graph first.");
                }

                // The old value is kept so the disconnect hook is told which graph the node left.
                var oldGraph = _graph;
                _graph = value;
                if (value != null)
                {
                    this.OnConnectedToGraph(value);
                }
                else
                {
                    this.OnDisconnectedFromGraph(oldGraph);
                }
            }
        }

        /// <summary>
        /// When false, AddDependency refuses any link that would close a loop; the flag is read on
        /// the node that gains the dependency.
        /// </summary>
        public bool AllowCircularity
        {
            get { return _allowCircularity; }
            set { _allowCircularity = value; }
        }

        public bool IsHosted
        {
            get { return (this.Graph != null); }
        }

        public bool HasDependencies
        {
            get
            {
                return (_dependncies != null && _dependncies.Count > 0);
            }
        }

        public bool HasDependants
        {
            get
            {
                return (this._dependants != null && this._dependants.Count > 0);
            }
        }

        public IEnumerable<DependencyNode> Dependencies
        {
            get 
            {
                // Reading this creates the backing collection if it does not exist yet.
                return this.DependenciesCore.AsEnumerable();
            }
        }        

        public IEnumerable<DependencyNode> Dependants
        {
            get
            {
                return this.DependantsCore.AsEnumerable();
            }
        }

        #endregion Public Properties

        #region Private Properties

        private DependencyNodeCollection DependenciesCore
        {
            get
            {
                if (_dependncies == null)
                {
                    _dependncies = new DependencyNodeCollection();
                }
                return _dependncies;
            }
        }

        private DependencyNodeCollection DependantsCore
        {
            get
            {
                if (_dependants == null)
                {
                    _dependants = new DependencyNodeCollection();
                }
                return _dependants;
            }
        }

        #endregion Private Properties

        #region Public Methods

        public void AddDependency(DependencyNode node)
        {
            PrismNullArgumentException.VerifyNotNull(node, "node");
            lock (_lock)
            {
                // Example: with A depending on B, B.AddDependency(A) finds B among A's flattened
                // dependencies and throws, because B would then depend on itself through A.
                if (!this.AllowCircularity)
                {
                    if (node.FlattenDependencies().Contains(this))
                    {
                        throw new CircularReferenceException(
                            string.Format("A dependency to {0} by {1} cannot be constructed because reversed one already defined and a circular reference is not permitted", node, this));
                    }
                }
                // Both sides are linked before any hook runs, so the hooks see a consistent pair;
                // adding the same node twice throws from DependencyNodeCollection.
                this.AddDependencyCore(node);
                node.AddDependantCore(this);

                OnDependencyAdded(node);
                node.OnDependantAdded(this);
            }
        }

        public bool RemoveDependency(DependencyNode node)
        {
            if (node == null)
            {
                return false;
            }
            lock (_lock)
            {
                // Collection.Remove is silent for an absent node, so the method returns true and
                // fires the hooks for any non-null node.
                this.RemoveDependencyCore(node);
                node.RemoveDependantCore(this);

                OnDependencyRemoved(node);
                node.OnDependantRemoved(this);
            }

            return true;
        }

        public void ClearDependencies()
        {
            DependencyNode[] nesteds;
            lock (_lock)
            {
                // The list is copied first because the loop below still needs the removed nodes
                // after Clear empties the collection.
                nesteds = this.DependenciesCore.ToArray();
                this.DependenciesCore.Clear();
                foreach (var nested in nesteds)
                {
                    nested.RemoveDependantCore(this);
                    OnDependencyRemoved(nested);
                    nested.OnDependantRemoved(this);
                }
            }
        }

        public bool HasDirectDependency(DependencyNode node)
        {
            if (!this.HasDependencies)
            {
                return false;
            }
            // This is a hash lookup, so it stays constant time, unlike searching the Dependencies
            // sequence.
            return this.DependenciesCore.ContainsHashed(node);
        }

        public bool HasDirectDependant(DependencyNode node)
        {
            if (!this.HasDependants)
            {
                return false;
            }
            return this.DependantsCore.ContainsHashed(node);
        }

        public IEnumerable<DependencyNode> FlattenDependencies()
        {
            // A node that never had dependencies returns an empty list without walking; an emptied
            // collection still runs the walk and yields nothing once this node is filtered out.
            if (_dependncies == null)
            {
                return new List<DependencyNode>(0);
            }

            // The marker inside Traverse visits each node only once, so Add here cannot hit a
            // duplicate key even when there are cycles. Example: with A→B→C and A→C, the basket
            // holds C, B and A, and the result is B and C.
            var basket = new Dictionary<DependencyNode, DependencyNode>();
            this.Traverse(
                (DependencyNode d, TraversalPath p) => { basket.Add(d, d); }, 
                (DependencyNode d, TraversalPath p) => d.Dependencies,
                TraversalMode.NestedNodesFirst);

            // Filtering is deferred, so the Where clause runs again each time the result is
            // enumerated.
            return basket.Keys.Where(n => n != this);
        }

        public IEnumerable<DependencyNode> FlattenDependants()
        {
            // Mirrors FlattenDependencies but walks Dependants instead of Dependencies.
            if (_dependants == null)
            {
                return new List<DependencyNode>(0);
            }
                        
            var basket = new Dictionary<DependencyNode, DependencyNode>();
            this.Traverse(
                (DependencyNode d, TraversalPath p) => { basket.Add(d, d); },
                (DependencyNode d, TraversalPath p) => d.Dependants,
                TraversalMode.NestedNodesFirst);
            return basket.Keys.Where(n => n != this);
        }

        /// <summary>
        /// Traverse this node or the node graph and traverse nested nodes 
        /// using supplied conditions.
        /// 
        /// circular references are supported.
        /// </summary>
        public bool Traverse(Action<DependencyNode, TraversalPath> nodeAction, Func<DependencyNode, TraversalPath, IEnumerable<DependencyNode>> nodeFunction, TraversalMode traversalMode)
        {   
            return this.Traverse(null, nodeAction, nodeFunction, traversalMode);
        }

        /// <summary>
        /// Traverse this node or the node graph and traverse nested nodes 
        /// using supplied conditions.
        /// 
        /// circular references are supported.
        /// </summary>
        public bool Traverse(Func<DependencyNode, TraversalPath, bool> nodeValidation, Action<DependencyNode, TraversalPath> nodeAction, Func<DependencyNode, TraversalPath, IEnumerable<DependencyNode>> nodeFunction, TraversalMode traversalMode)
        {
            PrismNullArgumentException.VerifyNotNull(nodeAction, "nodeAction");
            PrismNullArgumentException.VerifyNotNull(nodeFunction, "nodeFunction");

            // Marker and path are fresh for each call, so separate walks never share visited
            // state.
            var marker = new Dictionary<DependencyNode, DependencyNode>();
            var path = new TraversalPath();
            return TraverseCore(nodeValidation, path, marker, nodeAction, nodeFunction, traversalMode);
        }

        private bool TraverseCore(
            Func<DependencyNode, TraversalPath, bool> nodeValidation,
            TraversalPath path,
            Dictionary<DependencyNode, DependencyNode> marker,
            Action<DependencyNode, TraversalPath> nodeAction,
            Func<DependencyNode, TraversalPath, IEnumerable<DependencyNode>> nodeFunction,
            TraversalMode traversalMode)
        {
            // A node that was already visited ends this branch, which is what lets cycles
            // terminate.
            if (marker.ContainsKey(this))
            {
                return true;
            }
            // Validation runs before marking, so a rejected node and everything below it are
            // skipped on this branch, but the node may be tried again when it is reached along
            // another path.
            if (nodeValidation != null)
            {
                if (!nodeValidation(this, path))
                {
                    return false;
                }
            }

            (marker).Add(this, this);
            var qualified = false;
            // While nodeAction runs, path holds the chain from the root to this node; the node is
            // popped once it and its nested nodes are done.
            path.Push(this);
            switch (traversalMode)
            {
                // CurrentFirst acts on a node before its nested nodes (pre-order), and
                // NestedNodesFirst acts after them (post-order).
                case TraversalMode.CurrentFirst:
                    nodeAction(this, path);
                    this.TraverseCore_Drill(nodeValidation, path, marker, nodeAction, nodeFunction, traversalMode);
                    break;
                case TraversalMode.NestedNodesFirst:
                    this.TraverseCore_Drill(nodeValidation, path, marker, nodeAction, nodeFunction, traversalMode);
                    nodeAction(this, path);
                    break;
                default:
                    // Any other TraversalMode value throws.
                    throw new NotImplementedException(String.Format("Unsupported traversal mode - {0}.", traversalMode));
            }
            path.Pop();
            return qualified;
        }

        private bool TraverseCore_Drill(
            Func<DependencyNode, TraversalPath, bool> nodeValidation,
            TraversalPath path,
            Dictionary<DependencyNode, DependencyNode> marker,
            Action<DependencyNode, TraversalPath> nodeAction,
            Func<DependencyNode, TraversalPath, IEnumerable<DependencyNode>> nodeFunction,
            TraversalMode traversalMode)
        {
            // nodeFunction chooses the next nodes, so the same walk can follow dependencies,
            // dependants or any other relation; null means there are no nested nodes.
            var nestedNodes = nodeFunction(this, path);
            if (nestedNodes == null)
            {
                return false;
            }

            var qualified = false;
            foreach (var nestedNode in nestedNodes)
            {
                // All nested nodes share one marker, so a node reachable by two routes is visited
                // only on the first route.
                qualified |= nestedNode.TraverseCore(nodeValidation, path, marker, nodeAction, nodeFunction, traversalMode);
            }
            return qualified;
        }          

        #endregion Public Methods

        #region Internals

        private void TriggerConnectedToGraph(DependencyGraph newGraph)
        {
            this.OnConnectedToGraph(newGraph);
        }

        private void TriggerDisconnectedFromGraph(DependencyGraph previousGraph)
        {
            this.OnDisconnectedFromGraph(previousGraph);
        }

        #endregion

        #region Event Triggers

        protected virtual void OnDependencyConnectedToGraph(LinkedList<DependencyNode> nodes)
        {
            // The chain grows by this node, and each dependant gets its own copy so sibling
            // branches do not see each other's entries. Example: a chain [X] arriving at A becomes
            // [X, A], and each dependant of A starts from a separate [X, A].
            nodes.AddLast(this);

            foreach (var node in DependantsCore)
            {
                node.OnDependencyConnectedToGraph(new LinkedList<DependencyNode>(nodes));
            }
        }

        protected virtual void OnDependencyDisconnectedFromGraph(LinkedList<DependencyNode> nodes)
        {
            nodes.AddLast(this);

            foreach (var node in DependantsCore)
            {
                node.OnDependencyDisconnectedFromGraph(new LinkedList<DependencyNode>(nodes));
            }
        }   

        protected virtual void OnConnectedToGraph(DependencyGraph graph)
        {

        }

        protected virtual void OnDisconnectedFromGraph(DependencyGraph graph)
        {

        }        

        protected virtual void OnDependencyAdded(DependencyNode node)
        {

        }

        protected virtual void OnDependencyRemoved(DependencyNode node)
        {

        }

        protected virtual void OnDependantAdded(DependencyNode node)
        {

        }

        protected virtual void OnDependantRemoved(DependencyNode node)
        {

        }        

        #endregion Event Triggers

        #region Overridden

        public override string ToString()
        {
            // Tag is non-null after construction unless a subclass sets it to null.
            return "DependencyNode: " + this.Tag.ToString();
        }

        #endregion
    }
}
