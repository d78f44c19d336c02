/*
 * Models a named perspective that holds a list of items, with an optional hierarchy object that
 * supplies its parent and children. Parent, Children, Ancestors, IsRoot and IsLeaf all read
 * through that hierarchy object, so a perspective without one is both a root and a leaf. GetItems
 * flattens the item tree and adds the perspective itself when it matches the requested type. A
 * lookup type can widen that search upward through parents or downward through children. The item
 * list is saved under a PerspectiveBase.Items element next to the base XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using System.Linq;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Perspective class, represents a subset of actual objects contained in the original datasource 
    /// which should also contain a list of other perspectives referenced in it
    /// </summary>
    public class Perspective : PerspectiveItem
    {
        #region Data Members

        private string _name;
        private string _desc;
        private PerspectiveItems _items;
        /// <summary>
        /// Source of Parent and Children; while it is null the perspective has no parent and no
        /// children.
        /// </summary>
        private IPerspectiveHeirarchy _heirarchy;
        #endregion

        #region Constructors
        /// <summary>
        /// Default ctor
        /// </summary>
        public Perspective()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the name of the perspective
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set
            {
                UpdateOnChangeAndRaise(ref _name, value, "Name");
            }
        }
        /// <summary>
        /// Gets/sets the description of the perspective
        /// </summary>
        [XmlAttribute]
        public string Description
        {
            get { return _desc; }
            set
            {
                UpdateOnChangeAndRaise(ref _desc, value, "Description");
            }
        }
        /// <summary>
        /// Gets the collection of perspective items
        /// </summary>
        public PerspectiveItems Items
        {
            get
            {
                // Created on first read, so Items never returns null; IsEmpty, GetXml and GetItems
                // test the field directly so they do not create an empty list.
                if (_items == null)
                    _items = new PerspectiveItems();
                return _items;
            }
        }
        /// <summary>
        /// Determines whether this perspective is the root perspective
        /// </summary>
        public bool IsRoot
        {
            get { return Parent == null; }
        }

        /// <summary>
        /// Determines whether this perspective is a leaf in the perspective hierarchy
        /// </summary>
        public bool IsLeaf
        {
            get
            {
                IEnumerable<Perspective> children = Children;
                // Only the first child is fetched, so a lazy child sequence is not walked in full
                // just to test whether it is empty.
                return children == null || children.FirstOrDefault() == null;
            }
        }

        /// <summary>
        /// Determines whether this perspectie is empty
        /// </summary>
        public bool IsEmpty
        {
            get { return _items == null || _items.Count == 0; }
        }

        public IPerspectiveHeirarchy Heirarchy
        {
            get { return _heirarchy; }
            set
            {
                // Parent and Children have no setters of their own, so replacing this object is
                // the only way shown here to move the perspective in a hierarchy.
                UpdateOnChangeAndRaise(ref _heirarchy, value, "Heirarchy");
            }
        }


        public Perspective Parent
        {
            get
            {
                if (_heirarchy == null)
                    return null;
                return _heirarchy.Parent;
            }
        }

        public IEnumerable<Perspective> Ancestors
        {
            get
            {
                Perspective parent = Parent;
                if (parent == null)
                    return Enumerable.Empty<Perspective>();

                // Recurses one level per call: for a chain where A is the parent of B and B the
                // parent of C, C.Ancestors yields B and then A. Union drops duplicates.
                return Enumerable.Union(new Perspective[] { parent }, parent.Ancestors);
            }
        }

        public IEnumerable<Perspective> Children
        {
            get
            {
                if (_heirarchy == null)
                    return Enumerable.Empty<Perspective>();
                return _heirarchy.Children;
            }
        }

        protected internal override IEnumerable<TItemType> GetItems<TItemType>(Perspective context, Predicate<TItemType> predicate) 
        {
            // An empty perspective returns nothing, not even itself, even when it is of the
            // requested type.
            if (_items == null || _items.Count == 0)
                return Enumerable.Empty<TItemType>();

            // Each item expands through its own override, and the original context is passed
            // along. A nested Perspective recurses, and a PerspectiveRef resolves its name upward
            // from that context.
            var items = _items.SelectMany(item=>item.GetItems<TItemType>(context, predicate));

            // The perspective adds itself last when it is of the requested type and passes the
            // predicate.
            if (this is TItemType)
            {
                TItemType item = this as TItemType;
                if (predicate == null || predicate(item))
                    items = Enumerable.Union(items, new TItemType[] { item });
            }

            return items;
        }

        public IEnumerable<TItemType> GetItems<TItemType>(PerspectiveItemsLookupType lookupType, Predicate<TItemType> predicate) where TItemType : PerspectiveItem
        {
            // Starts from this perspective's own items, with itself as the context for resolving
            // references.
            IEnumerable<TItemType> items = GetItems<TItemType>(this, predicate);
            // Up follows Parent one step per call, and Down recurses into every child's subtree.
            // Any other lookup type returns only the local items.
            if (lookupType == PerspectiveItemsLookupType.Up)
            {
                Perspective parent = Parent;
                if (parent != null)
                    items = items.Union(parent.GetItems(lookupType, predicate));
            }
            else if (lookupType == PerspectiveItemsLookupType.Down)
            {
                IEnumerable<Perspective> children = Children;
                if (children != null)
                    items = items.Union(children.SelectMany(child => child.GetItems(lookupType, predicate)));
            }
            
            // The result is a lazy LINQ sequence, so the items and the hierarchy are read when it
            // is enumerated, not when this method returns.
            return items;
        }

        public IEnumerable<PerspectiveItem> GetItems(PerspectiveItemsLookupType lookupType, Predicate<PerspectiveItem> predicate)
        {
            return GetItems<PerspectiveItem>(lookupType, predicate);
        }

        public IEnumerable<PerspectiveItem> GetItems(PerspectiveItemsLookupType lookupType)
        {
            // A null predicate accepts every item.
            return GetItems(lookupType, null);
        }

        #endregion

        #region Methods


        public override XElement GetXml()
        {
            XElement root = base.GetXml();
            if (_items != null && _items.Count > 0)
                root.Add(new XElement("PerspectiveBase.Items",Items.GetXml()));
            return root;
        }

        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);
            // Without a PerspectiveBase.Items element the current Items are left as they are;
            // otherwise its first child is handed to PerspectiveItems.LoadXml, which clears and
            // refills the list.
            XElement items = root.Element("PerspectiveBase.Items");
            if (items != null)
                Items.LoadXml(items.Elements().FirstOrDefault());
        }
        #endregion

    }
}
