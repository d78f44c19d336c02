/*
 * Keeps a set of dependency nodes, each found either by the node itself or by its Tag, and sets
 * each node's Graph when the node is added or removed. The list keeps insertion order for Nodes,
 * the node map answers membership, and the tag map serves the lookups. Add and Remove update all
 * three and then call an overridable hook. Tags must be unique within a graph because they key the
 * tag map.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.ObjectModel
{
    public class DependencyGraph
    {
        #region Fields

        private List<DependencyNode> _nodeList;
        private Dictionary<DependencyNode, DependencyNode> _nodeMap;
        private Dictionary<object, DependencyNode> _nodeTagMap;        
        
        #endregion Fields      
  
        #region Ctor

        public DependencyGraph()
        {
            _nodeList = new List<DependencyNode>();
            _nodeMap = new Dictionary<DependencyNode, DependencyNode>();
            _nodeTagMap = new Dictionary<object, DependencyNode>();
        } 

        #endregion Ctor

        #region Public Properties

        public IEnumerable<DependencyNode> Nodes
        {
            // Yields the live list, so adding or removing nodes during enumeration makes the
            // enumerator throw.
            get { return _nodeList.AsEnumerable(); }
        }
            
        #endregion Public Properties

        #region Public Methods
        
        public bool TryGetValue(object tag, out DependencyNode node)
        {
            return _nodeTagMap.TryGetValue(tag, out node);
        }

        public bool TryGetValue<TNode>(object tag, out TNode node) where TNode : DependencyNode
        {
            node = null;
            DependencyNode basenode = null;
            if (!_nodeTagMap.TryGetValue(tag, out basenode))
            {
                return false;
            }
            // If the node stored under the tag is of another type, the method returns false and
            // node stays null.
            node = basenode as TNode;
            return node != null;
        }

        public bool Contains(DependencyNode node)
        {
            return _nodeMap.ContainsKey(node);
        }

        public bool Contains(object tag)
        {
            return _nodeTagMap.ContainsKey(tag);
        }        

        public DependencyNode this[object tag]
        {
            get
            {
                DependencyNode node;
                // A missing tag yields null rather than throwing.
                _nodeTagMap.TryGetValue(tag, out node);
                return node;
            }
        }

        public DependencyNode<T> Get<T>(T tag)
        {
            DependencyNode node;
            _nodeTagMap.TryGetValue(tag, out node);
            // A missing tag casts through as null, but a node not created as DependencyNode<T>
            // throws InvalidCastException.
            return (DependencyNode<T>)node;
        }
        
        #endregion Public Methods

        #region Event Triggers

        protected virtual void OnNodeAdded(DependencyNode node)
        {
            
        }

        protected virtual void OnNodeRemoved(DependencyNode node)
        {
            
        }

        #endregion Event Triggers

        #region Public Methods

        public void Remove(DependencyNode node)
        {
            // Null is ignored rather than rejected.
            if (node == null)
            {
                return;
            }
            _nodeList.Remove(node);
            _nodeMap.Remove(node);
            _nodeTagMap.Remove(node.Tag);
            // Clearing Graph fires the node's disconnect hook, if it was hosted, before the
            // graph's own OnNodeRemoved hook runs.
            node.Graph = null;
            this.OnNodeRemoved(node);
        }

        public void Add(DependencyNode node)
        {
            PrismNullArgumentException.VerifyNotNull(node, "node");
            // Adding a node that is already present throws here, before the list or the tag map is
            // touched.
            _nodeMap.Add(node, node);
            _nodeList.Add(node);
            _nodeTagMap.Add(node.Tag, node);
            node.Graph = this;
            this.OnNodeAdded(node);
        } 
        
        #endregion
    }
}
