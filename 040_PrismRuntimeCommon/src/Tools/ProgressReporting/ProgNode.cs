/*
 * Models one step in a tree of progress steps. CreateChild adds children, sets their parent link
 * and gives each child its position in the list as its index; the list is created only when first
 * needed. Progress share, progress so far, the following sibling and the root are found by
 * recursing through the parent. The chain therefore has to end at a node that overrides these
 * virtual members, and a node with a null parent throws from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace Prism.Runtime.Common.Tools.ProgressReporting
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProgNode
    {
        private int _index;
        private string _caption;
        private object _tag;

        private ProgNode _parent;

        private List<ProgNode> _children;

        public ProgNode(string caption, string modelName, string type, int index)
        {
            _index = index;

            _caption = caption;
            ModelName = modelName;
            Type = type;
        }

        /// <summary>
        /// A node that stands alone, first of its siblings.
        /// </summary>
        public ProgNode(string caption, string modelName, string type)
            : this(caption, modelName, type, 0)
        {
        }

        public ProgNode CreateChild(string caption, string modelName, string type, object tag)
        {
            var ret = CreateChild(caption, modelName, type);
            ret.Tag = tag;
            return ret;
        }

        public ProgNode CreateChild(string caption, string modelName, string type)
        {
            var ret = new ProgNode(caption, modelName, type, Children.Count);
            ret.Parent = this;
            Children.Add(ret);
            return ret;
        }

        /// <summary>
        /// Share of one child: the parent's share divided by the parent's child count plus one.
        /// With a parent share of 1 and three children, each child gets 0.25.
        /// </summary>
        internal virtual float GetPercentile()
        {
            return (1f / (_parent.Children.Count + 1) * _parent.GetPercentile());
        }

        /// <summary>
        /// Progress once this node is done: (index + 1) shares plus the parent's own result. In the
        /// example above, the child at index 2 adds 0.75.
        /// </summary>
        internal virtual float GetProgressTillMe()
        {
            return (_index + 1) * GetPercentile() + _parent.GetProgressTillMe();
        }

        /// <summary>
        /// Captions are inserted at the front while walking up, so the root's caption comes first;
        /// a child "Load" under "Model" gives "Model Load ". Empty captions add nothing, and a node
        /// that is its own parent stops the walk.
        /// </summary>
        internal void BuildProgressMessage(StringBuilder msg)
        {
            if (!string.IsNullOrEmpty(_caption))
            {
                msg.Insert(0, ' ');
                msg.Insert(0, _caption);
            }
            if ((_parent == null) || (_parent == this))
            {
                return;
            }
            _parent.BuildProgressMessage(msg);
        }
        
        /// <summary>
        /// Depth-first order: the first child if there is one, otherwise the next sibling, climbing
        /// to the parent's next sibling when this node is the last child.
        /// </summary>
        public virtual ProgNode NextNode()
        {
            if (HasChildren)
            {
                return Children[0];
            }
            return NextSigbling();
        }

        public virtual ProgNode NextSigbling()
        {
            int nextIndex = _index + 1;
            if (nextIndex < _parent.Children.Count)
            {
                return _parent.Children[nextIndex];
            }
            return _parent.NextSigbling();
        }

        public string Type
        {
            get;
            private set;
        }

        public string ModelName
        {
            get;
            set;
        }

        public virtual ProgTree Root
        {
            get { return _parent.Root; }
        }

        public ProgNode Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }

        public int Index
        {
            get { return _index; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public bool HasChildren
        {
            get { return (_children != null) && (_children.Count > 0); }
        }

        protected internal List<ProgNode> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = new List<ProgNode>();
                }
                return _children;
            }
        }

        public int CountChildren
        {
            get
            {
                if (_children == null)
                {
                    return 0;
                }
                return _children.Count;
            }
        }

        /// <summary>
        /// Builds a new node on each access, so two reads never return the same instance.
        /// </summary>
        public static ProgNode Empty
        {
            get { return new ProgNode(string.Empty, string.Empty, string.Empty, 0); }
        }

        public override string ToString()
        {
            return String.Format("Progress Node -- #{0:000} -- Type: {1}, ModelName: {2}, Caption: {3}",
                Index, Type, ModelName, Caption);
        }

    }
}
