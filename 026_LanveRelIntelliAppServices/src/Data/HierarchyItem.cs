using System;
using System.Collections.Generic;
using System.Xml;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.ObjectModel;
using Set = Prism.Libraries.QuestionComposition.Data.Sets.Set;

namespace LanveRel.IntelliAppServices.Data
{
	/// <summary>
	/// Tree node that wraps a Set and is linked to its parent. Depth, navigation and searches walk
	/// this tree, and Iobject serialization writes it recursively.
	/// </summary>
	public class HierarchyItem : BindableObject, Iobject
	{
		private Set _set;

		private HierarchyItem _parent;

		private HierarchyItems _children;

		#region Properties

		#region Is(Root|Leaf)

		public Boolean IsRoot
		{
			get { return this.Parent == null; }
		}

		public Boolean IsLeaf
		{
			// Reads the field rather than Children, so that checking a leaf does not allocate an
			// empty collection.
			get { return this._children == null || this._children.Count == 0; }
		}

		#endregion

		#region Depth

		/// <summary>
		/// Walks up to the root on each call. For example, a grandchild of the root returns 2.
		/// </summary>
		public Int32 Depth
		{
			get
			{
				if( this.IsRoot )
				{
					return 0;
				}
				return this.Parent.Depth + 1;
			}
		}

		#endregion

		#region DeepestDescendant

		/// <summary>
		/// Returns the absolute depth of the deepest leaf, not a depth relative to this node. For
		/// example, a root whose only chain reaches a grandchild returns 2. Starting at 0 is safe
		/// because every child reports at least Depth + 1.
		/// </summary>
		public Int32 DeepestDescendant
		{
			get
			{
				if( IsLeaf )
					return Depth;

				var deepest = 0;
				foreach( var child in this.Children )
                    deepest = Math.Max( deepest, child.DeepestDescendant );

				return deepest;
			}
		}

		#endregion

		#region Parent

		public HierarchyItem Parent
		{
			get { return this._parent; }

			internal set
			{
				// The equality check stops redundant PropertyChanged events. HierarchyItems sets
				// this property when children are added or removed.
				if( this._parent == value )
				{
					return;
				}
				this._parent = value;
				this.RaisePropertyChanged( "Parent" );
			}
		}

		#endregion

		#region Children

		public HierarchyItems Children
		{
			get
			{
				// Created on first access, with this node as host, so that added items get this
				// node as their parent.
				if( this._children == null )
				{
					this._children = new HierarchyItems( this );
				}
				return this._children;
			}
		}

		#endregion

		#region Dimensionality

		public IDimension Dimensionality
		{
			get
			{
				if( this.Set == null )
					return null;

				return this.Set.Dimensionality;
			}
		}

		#endregion

		#region Caption

		public string Caption
		{
			get
			{
				if( _set == null )
					return string.Empty;

				return _set.Caption;
			}
            set
            {
                if (_set == null)
                    return;

                // Writes the caption to both the set and its slicer so that they stay equal.
                // Nothing is written when there is no set.
                _set.Caption = _set.Slicer.Caption = value;
            }
		}

        #endregion

        #region Set

        public Set Set
		{
			get { return this._set; }

			protected set
			{
				if( this._set == value )
				{
					return;
				}
				this._set = value;
				this.RaisePropertyChanged( "Set" );
			}
        }

		#endregion

        #endregion

        #region ctor

        public HierarchyItem()
			: this( null )
		{ }

		public HierarchyItem( Set set )
            : base(ThreadContextType.None)
        {
            this.Set = set;
        }

		/// <summary>
		/// A non-null child set is wrapped in a new leaf node and attached as the only child.
		/// </summary>
		public HierarchyItem( Set set, Set child )
            : base(ThreadContextType.None)
		{
			this.Set = set;
			if( child != null )
			{
				this.Children.Add( new HierarchyItem( child ) );
			}
		}

		public HierarchyItem( Set set, HierarchyItem child )
            : base(ThreadContextType.None)
		{
			this.Set = set;
			if( child != null )
			{
				this.Children.Add( child );
			}
		}

		#endregion

        #region Methods set

        /// <summary>
        /// Lets a Set be used where a node is expected, creating a new parentless leaf each time.
        /// </summary>
        public static implicit operator HierarchyItem(Set set)
        {
            return new HierarchyItem(set);
        }

        /// <summary>
        /// Pre-order: a node is added before its descendants, and children are visited in
        /// collection order.
        /// </summary>
        internal void FlattenTraversal( List<HierarchyItem> items )
		{
			items.Add( this );

			if( this.IsLeaf )
				return;

			foreach( var child in this.Children )
                child.FlattenTraversal( items );

		}

		/// <summary>
		/// Match the conceptual hierarchy corresponding to the particular set item.<br />
		/// A match means that the path from the leaf to Root conforms.
		/// </summary>
		/// <param name="setItem"></param>
		/// <returns></returns>
		public Boolean IsMatching( SetItem setItem )
		{
			// Compares dimensionality level by level while walking up both chains. A match needs
			// both chains to reach their roots at the same step. If the set item's parent is not a
			// SetItem, the cast yields null and the next level returns false.
			if( setItem == null || setItem.Dimensionality != this.Dimensionality )
				return false;

			if( this.IsRoot && setItem.IsRoot )
				return true;

			return ( this.Parent != null && this.Parent.IsMatching( setItem.Parent as SetItem ) );
		}

		/// <summary>
		/// Returns only the ancestors, ordered root first, and stops at the first ancestor whose
		/// dimensionality equals lastDimension, including that ancestor. For a chain A→B→C, calling
		/// on C with B's dimension gives [B]; with null it gives [A, B].
		/// </summary>
		public LinkedList<HierarchyItem> GetParents( IDimension lastDimension )
		{
			var list = new LinkedList<HierarchyItem>();

			// Threre is only upper parents
			if( !this.IsRoot )
                this.Parent.CollectParents( list, lastDimension );

			return list;
		}

		protected void CollectParents( LinkedList<HierarchyItem> list, IDimension lastDimension )
		{
			// AddFirst while climbing upward is what leaves the root at the front of the list.
			list.AddFirst( this );

			// With this logic 'by' is actual inclusive. Consideration is work!

			if( lastDimension != null && this.Dimensionality == lastDimension )
				return;

			if( IsRoot )
				return;

			this.Parent.CollectParents( list, lastDimension );
		}


		/// <summary>
		/// Follows only the first child at each level, down to a leaf.
		/// </summary>
		protected void FlattenDefaultTraversal( LinkedList<HierarchyItem> list )
		{
			list.AddLast( this );

			if( this.IsLeaf )
				return;

			this.Children[ 0 ].FlattenDefaultTraversal( list );
		}

		public HierarchyItem GetLastLeaf()
		{
			if( this.IsLeaf )
				return this;

			// Takes the last child at each level, so the result is the rightmost leaf.
			return this.Children[ this.Children.Count - 1 ].GetLastLeaf();
		}

		/// <summary>
		/// Default traversal, done with pick first child 
		/// </summary>
		/// <returns></returns>
		public LinkedList<HierarchyItem> FlattenDefault()
		{
			var list = new LinkedList<HierarchyItem>();

			this.FlattenDefaultTraversal( list );

			return list;
		}

		#region Searches

		public HierarchyItem Get( string caption )
		{
			if(string.IsNullOrEmpty(caption))
				return null;

			// The caption is compared ordinally and ignores case. A node without a set is not a
			// match, but its children are still searched. The first pre-order match is returned.
			if( this.Set != null && this.Set.Caption.Equals( caption, StringComparison.OrdinalIgnoreCase ) )
				return this;

			if( this.IsLeaf )
				return null;

			HierarchyItem ret = null;
			foreach( var child in this.Children )
			{
				ret = child.Get( caption );
				if( ret != null )
					break;
			}

			return ret;
		}

		public HierarchyItem Get( IDimension d )
		{
			if( d == null )
				return null;

			// Dimensions are compared with ==, and the first pre-order node whose dimensionality
			// matches is returned.
			if( d == this.Dimensionality )
				return this;

			if( this.IsLeaf )
				return null;

			HierarchyItem ret = null;
			foreach( var child in this.Children )
			{
				ret = child.Get( d );
				if( ret != null )
					break;
			}

			return ret;
		}

		public HierarchyItem Get( Set s )
		{
			if( s == null )
				return null;

			// Sets are matched by UniqueID, not by reference.
			if( Set != null && s.UniqueID == Set.UniqueID )
				return this;

			if( this.IsLeaf )
				return null;

			HierarchyItem ret = null;
			foreach( var child in this.Children )
			{
				ret = child.Get( s );
				if( ret != null )
					break;
			}

			return ret;
		}

		#endregion

		#endregion

		#region Overrides of BindableObject

		public override String ToString()
		{
			if( this.Set == null )
				return ( "{}" );

			return (this.Set.ToString());
		}

		#endregion;

		#region Implementation of Iobject

		public virtual void Deserialize( XmlTextReader reader, Dictionary<string, string> attributes, string ssid )
		{
			// The "dsdid" and "hasChildren" attributes are both required; the dictionary indexer
			// throws if either is missing.
			var id = attributes[ "dsdid" ];

			this.Set = (Set)reader.ReadAssignable( "Set", id, ssid, true );

			if( attributes[ "hasChildren" ].GetBoolValue() )
			{
				// The field is assigned directly, so no change event fires. The collection is
				// built with this node as its constructor argument, so each child it reads gets
				// this node as its parent.
				this._children = ( HierarchyItems )IobjectTools.Create( reader, ssid, new object[] { this } );
			}
		}

		public virtual void GetAttributes( Dictionary<string, string> attributes )
		{
			// Needs a non-null Set, because the data source tag comes from it.
			attributes[ "dsdid" ] = this.Set.ParentDataSource.Tag;
			attributes[ "hasChildren" ] = ( !this.IsLeaf ).GetStringValue();
		}

		public virtual void Serialize( XmlTextWriter writer, string ssid )
		{
			writer.WriteAssignable( "Set", Set, ssid, true );

            // Children are written only when "hasChildren" was recorded as true, which keeps the
            // output in step with what Deserialize reads.
            if (!this.IsLeaf)
            {
                Children.Save( writer, ssid );
            }
		}

		#endregion
	}
}
