using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using System.Xml.Linq;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Media;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.Data.Panels.Items
{

    #region Visual Items

    /// <summary>Defines a specialized Visual Item for dataset definition categories</summary>
    public class DataPanelItem : BindableObject, Iobject
    {
        /// <summary>
        /// Element name under which the assignable is written and read back; Serialize and
        /// Deserialize must use the same name or the assignable cannot be read back.
        /// </summary>
        private const string XmlAssNode = "IASS";

        private string _key;
        private string _caption;
        private DataPanel _host;
        private SortInformation _sortInfo;
        private IAssignable _assignable;

        #region DataFormatter held operations

        private VisualFormats _formats;

        /// <summary>Attaches to format collection</summary>
        private void AttachToFormatsCollection()
        {
            _formats.CollectionChanged += HandleFormatsCollectionChanged;
        }
        /// <summary>Registers a new format instance</summary>
        private void RegisterFormat( VisualFormat format)
        {
            format.PropertyChanged += HandleFormatPropertyChanged;
        }
        /// <summary>Unregisters an old stored format instance</summary>
        private void UnregisterFormat( VisualFormat format)
        {
            format.PropertyChanged -= HandleFormatPropertyChanged;
        }

        /// <summary>Raises the FormatUpdated event handler</summary>
        protected virtual void OnFormatUpdated( VisualFormat format)
        {
            // A sender that is not a VisualFormat is ignored.
            if ( format == null) return;
            Host.Host.HandleDataPanelItemFormattingUpdated( this, format);
        }
        /// <summary>Raises the FormatsAdded event handler</summary>
        protected virtual void OnFormatsAdded( IEnumerable<VisualFormat> formats)
        {
            // Empty batches are dropped so the panel's host is never told about zero formats. The
            // sequence is enumerated again below, once for registering and once for the host.
            if ( formats.Count() == 0) return;
            formats.ForEach( i => RegisterFormat( i));
            Host.Host.HandleDataPanelItemFormattingsAdded( this, formats);
        }
        /// <summary>Raises the FormatsRemoved event handler</summary>
        protected virtual void OnFormatsRemoved( IEnumerable<VisualFormat> formats)
        {
            if ( formats.Count() == 0) return;
            formats.ForEach( i => UnregisterFormat( i));
            Host.Host.HandleDataPanelItemFormattingsRemoved( this, formats);
        }
        
        /// <summary>Gets the visual formats store</summary>
        public VisualFormats Formats
        {
            get
            {
                if ( _formats == null)
                {
                    _formats = new VisualFormats();
                    AttachToFormatsCollection();
                }
                return _formats;
            }
        }
        /// <summary>Gets an instance <see cref="DataFormatter"/> associated to Visual style registered for this item</summary>
        public DataFormatter DataFormatter
        {
            // A new DataFormatter is generated from the current formats on every read, so the
            // result reflects changes made since the last read.
            get { return DataFormatter.Generate( Formats); }
        }
        /// <summary>Checks if there are any <see cref="VisualFormat"/> items hosted</summary>
        public bool HasFormats
        {
            // The check does not touch Formats, so asking it never creates the collection.
            get { return _formats != null && _formats.Count > 0; }
        }

        #region Serialize/Deserialize

        /// <summary>Serializes format information</summary>
        private void SerializeFormats( XmlTextWriter writer, string ssid)
        {
            // Nothing is written for an empty or never-created collection, which is why
            // DeserializeFormats treats the element as optional.
            if ( _formats == null || _formats.Count == 0) return;
            
            writer.WriteStartElement( "DataPanelItem.Formats");
            writer.WriteFrom( _formats.GetXml());
            writer.WriteEndElement();
        }
        /// <summary>Deserializes format information</summary>
        private void DeserializeFormats( XmlTextReader reader, string ssid)
        {
            // The formats section is optional. When no formats were saved, the reader stays on the
            // next element and is left for the sort-info check.
            if ( !reader.Name.Equals( "DataPanelItem.Formats")) return;
            
            // The first Read enters the wrapper element and the last Read moves past its end tag.
            // The loaded collection replaces any existing one and is attached so later changes are
            // reported.
            reader.Read();
            _formats = XmlAble.Create( reader.ReadXElement(), ssid) as VisualFormats;
            if ( _formats != null)
            {
                AttachToFormatsCollection();
                _formats.OfType<VisualFormat>().ForEach( f => RegisterFormat( f));
            }
            reader.Read();
        }

        #endregion

        #region Events handling
        /// <summary>Handles the Formats Collection change event</summary>
        private void HandleFormatsCollectionChanged( object sender, NotifyCollectionChangedEventArgs e)
        {
            switch ( e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if ( e.NewItems != null)
                        OnFormatsAdded( e.NewItems.OfType<VisualFormat>().Where( i => i != null));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if ( e.OldItems != null)
                        OnFormatsRemoved( e.OldItems.OfType<VisualFormat>().Where( i => i != null));
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // A replace is handled as a remove of the old formats followed by an add of
                    // the new ones, so event handlers are moved from the old formats to the new
                    // ones.
                    if ( e.OldItems != null)
                        OnFormatsRemoved( e.OldItems.OfType<VisualFormat>().Where( i => i != null));
                    if ( e.NewItems != null)
                        OnFormatsAdded( e.NewItems.OfType<VisualFormat>().Where( i => i != null));
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // For a reset, only formats listed in OldItems are unregistered.
                    if ( e.OldItems != null)
                        OnFormatsRemoved( e.OldItems.OfType<VisualFormat>().Where( i => i != null));
                    break;
            }
        }
        /// <summary>Handles any format property change</summary>
        private void HandleFormatPropertyChanged( object sender, PropertyChangedEventArgs e)
        {
            OnFormatUpdated( sender as VisualFormat);
        }
        #endregion


        #endregion
        
        /// <summary>An unique value to identify this bindable object</summary>
        private string _guid = System.Guid.NewGuid().ToString();

        #region Constructors
        /// <summary>Constructor</summary>
        /// <param name="host">Data Panel</param>
        /// <param name="key">item key name</param>
        public DataPanelItem( DataPanel host, string key) : base( host)
        {
            PrismNullArgumentException.VerifyNotNull( host, "host");
            PrismNullArgumentException.VerifyNotNullOrEmpty( key, "key");

            // The item is bound to the owning thread of its host panel.
            SetOwningThread( host);
            
            _key = key ;
            _host = host;
        }
        /// <summary>Constructor</summary>
        /// <param name="host">DataPanel</param>
        /// <param name="assignable">dataset variable (cannot be null)</param>
        public DataPanelItem( DataPanel host, IAssignable assignable) : this( host, assignable.UniqueID)
        { 
            _assignable = assignable;
            // The caption comes from AssignableTools first. When that returns null, the metadata
            // caption is used instead.
            if ( ( _caption = AssignableTools.GetCaption( assignable)) == null) _caption = MetadataCaptions.Get( assignable);
        }
        #endregion

        /// <summary>Gets or sets the sort information to be applied over this item</summary>
        public SortInformation SortInfo
        {
            get { return _sortInfo; }
            set { UpdateOnChangeAndRaise( ref _sortInfo, value); }
        }
        /// <summary>Gets or sets a mask to indicate the formatting applied by the domain to this item structure</summary>
        public Mask Mask
        {
            get 
            {
                if ( !HasFormats) return null;
                var m = Formats.OfType<MaskFormat>().FirstOrDefault();
                return m != null ? m.Mask : null;
            }
            set 
            {
                // Every existing MaskFormat is removed before at most one new format is added, so
                // the getter's FirstOrDefault sees only the current mask. Setting null just clears
                // the mask.
                if ( HasFormats) 
                    Formats.RemoveAll( f => f is MaskFormat);   // remove all existing MaskFormatter`s

                if ( value == null) return; // nothing to add

                // add the corresponding visual format holder
                Formats.Add( MaskFormat.CreateDefaultFormat( value)); 
            }
        }
        /// <summary>Gets the culture associated to the mask format provider for this item</summary>
        public IFormatProvider MaskFormatProvider
        {
            get 
            {
                if ( !HasFormats) return null;
                var m = Formats.OfType<MaskFormat>().FirstOrDefault();
                return m != null && m.Mask != null ? m.Mask.Culture : null;
            }
        }
        /// <summary>Gets the mask format string associated to this item</summary>
        public string MaskFormatString { get { var m = Mask; return m != null ? m.MaskString : null; } }

        /// <summary>The Unique ID of this item</summary>
        public string Guid { get { return _guid; } }
        /// <summary>Gets the assignable (dataset item)</summary>
        public IAssignable Assignable { get { return _assignable; } }
        /// <summary>Gets if this item has been linked to an assignable (dataset item)</summary>
        public bool IsAssignableItem { get { return _assignable != null; } }
        /// <summary>Gets if this item has been linked to a datasource</summary>
        public bool HasDatasource { get { return Datasource != null; } }
        /// <summary>Gets the assigned datasource or null</summary>
        public DataSourceDocument Datasource 
        { 
            get
            {
                if ( _assignable == null) return null;
                return DataSourceDocument.GetDatasource( _assignable);
            }
        }
        /// <summary>Returns the assigned dimensionality or null</summary>
        public virtual IDimension Dimensionality
        {
            get
            {
                if ( _assignable == null) return null;
                return DataSourceDocument.GetDimensionality( _assignable);
            }
        }
        /// <summary>Returns the assigned datasource unique ID or null</summary>
        public virtual string DatasourceId
        {
            get
            {
                if ( _assignable == null) return null;
                return DataSourceDocument.GetDatasourceId( _assignable);
            }
        }
        
        /// <summary>Item key (can be use as unique name)</summary>
        public string Key { get { return _key; } }
        /// <summary>Gets the host panel</summary>
        public DataPanel Host
        {
            get { return _host; }
            internal set { _host = value;}
        }

        /// <summary>Clones the item</summary>
        public virtual DataPanelItem Clone( DataPanel panel)
        {
            // The runtime type is recreated through its (DataPanel, IAssignable) constructor, so
            // every subclass needs a public constructor with that signature. The assignable is
            // deep-cloned, so the copy never shares it with this item. A DataPanelItem itself with no
            // assignable is recreated through its (DataPanel, string) constructor with its key.
            var item = Activator.CreateInstance( GetType(), new object[] {panel, _assignable != null ? (object) Assignable.DeepClone() : Key}) as DataPanelItem;
            item.Caption = Caption;
            if ( HasFormats) item.Formats.AddRange( Formats.Clone());
            // Children are cloned recursively into the given panel and attached with AddChild, so
            // each clone is announced to the panel's host.
            if ( !IsLeaf) foreach ( var child in ChildrenCollection)
                    item.AddChild( child.Clone( panel));
            return item;
        }

        /// <summary>Searchs previous dpi replacing it by the new one. This ignores all terminal nodes</summary>
        /// <param name="previtem">previous item to be replaced</param>
        /// <param name="newitem">new item to be inserted</param>
        public bool UpdateItem( DataPanelItem previtem, DataPanelItem newitem)
        {
            PrismNullArgumentException.VerifyNotNull( previtem, "previtem");
            PrismNullArgumentException.VerifyNotNull( newitem, "newitem");
            
            if ( IsLeaf) return false;

            // Only the direct children are checked first. If previtem is not among them, the
            // search moves into each child and stops at the first subtree that makes the
            // replacement.
            var i = ChildrenCollection.IndexOf( previtem);

            if ( i < 0) // not on this children, search recursively into each one
            {
                foreach ( var child in ChildrenCollection)
                    if ( child.UpdateItem( previtem, newitem))
                        return true;

                return false;
            }

            ChildrenCollection[i] = newitem; // updates collection
            Host.Host.HandleDataPanelItemReplaced( previtem, newitem);
            return true;
        }

        /// <summary>Updates any dpi link by the existing assignable inside <paramref name="assignable"/></summary>
        public virtual void UpdateAssignable( IAssignable assignable, bool updateCaption)
        {
            PrismNullArgumentException.VerifyNotNull( assignable, "assignable");

            var aid = DataSourceDocument.GetDatasourceId( assignable);
            
            // The check applies only when both datasource IDs are known. If either ID is empty,
            // any assignable is accepted.
            if ( !String.IsNullOrEmpty( DatasourceId) && !String.IsNullOrEmpty( aid) && aid != DatasourceId)
                throw new InvalidOperationException( "Item must have the same datasource as the Collection hold");

            // The match is made by key, which the second constructor takes from the assignable's
            // UniqueID.
            if ( _key == assignable.UniqueID) // this item should be updated
            {
                _assignable = assignable;
                if ( updateCaption) Caption = AssignableTools.GetCaption( assignable);
                Host.Host.HandleDataPanelItemUpdated( this);
            }
            
            // The recursion continues even after this item matched, so every item in the subtree
            // with the same key gets the new assignable.
            if ( !IsLeaf)  ChildrenCollection.ForEach( item => item.UpdateAssignable( assignable, updateCaption));
        }

        /// <summary>Adds all not null <see cref="IAssignable"/>s into <paramref name="collection"/></summary>
        public virtual void CopyAssignables( IAssignableCollection collection)
        {
            PrismNullArgumentException.VerifyNotNull( collection, "collection");
            if (Assignable != null) collection.Add( Assignable);
            if ( !IsLeaf) _children.CopyAssignables( collection);
        }
        /// <summary>Gets all not null <see cref="IAssignable"/>s bellow this dimension and this item (deep recursive)</summary>
        public virtual IAssignableEnumerator GetAssignables()
        {
            var aAssignable = new AssignableCollection();
            CopyAssignables( aAssignable);
            return aAssignable;
        }
        public virtual IEnumerable<IAssignable> GetAssignables( IDimension dim)
        {
            if ( dim == null) return new List<IAssignable>(0); // empty
            var aCollection = new List<IAssignable>();
            var aInnerCollection = GetAssignables();
            for ( int i = 0; i < aInnerCollection.Count; i++)
            {
                // The filter uses the same == comparison on dimensions as DrillFor(IDimension).
                if ( DataSourceDocument.GetDimensionality( aInnerCollection[i]) == dim) 
                    aCollection.Add( aInnerCollection[i]);
            }
            return aCollection;
        }
        
        /// <summary>Gets all <see cref="IDimension"/>s bellow this item (deep recursive) and this dimension</summary>
        public IDimensionEnumerator GetDimensions()
        {
            var aDimensionCollection = new DimensionDictionary();
            CopyDimensions( aDimensionCollection);
            return aDimensionCollection;
        }
        /// <summary>Updates any dimension into <paramref name="collection"/> if not already exists</summary>
        public void CopyDimensions( DimensionDictionary collection)
        {
            PrismNullArgumentException.VerifyNotNull( collection, "collection");
            // An already present dimension is skipped, so each dimension appears once however many
            // items share it.
            if ( Dimensionality != null && !collection.Contains( Dimensionality)) collection.Add( Dimensionality);
            if ( !IsLeaf) foreach ( var child in Children) child.CopyDimensions( collection);
        }

        /// <summary>Drills for an assignable which correspond with the given one</summary>
        public virtual DataPanelItem DrillFor( IAssignable a)
        {
            if ( a == null) return null;
            // Assignables match by UniqueID, not by reference. The first match in depth-first
            // order wins, and this item is checked before its children.
            if ( Assignable != null && a.UniqueID == Assignable.UniqueID) return this;
            if ( IsLeaf) return null; 

            DataPanelItem item = null; 
            foreach ( var child in Children)
            {
                item = child.DrillFor( a);
                if ( item != null) break;
            }
            return item;
        }
        /// <summary>Drills for a dimension which correspond with the given one</summary>
        public virtual DataPanelItem DrillFor( IDimension d)
        {
            if ( d == null) return null;
            // Dimensions are compared with ==, so they match by reference unless IDimension
            // overloads the operator.
            if (Dimensionality == d ) return this;
            if ( IsLeaf) return null; 

            DataPanelItem item = null; 
            foreach ( var child in Children)
            {
                item = child.DrillFor( d);
                if ( item != null) break;
            }
            return item;
        }
        /// <summary>Drills for a caption which correspond with the given one</summary>
        public virtual DataPanelItem DrillFor( string itemCaption)
        {
            if ( String.IsNullOrEmpty( itemCaption)) return null;
            // Captions match ordinally and without regard to case, for example "Age" matches
            // "AGE". The first match in depth-first order is returned.
            if ( Caption.Equals( itemCaption, StringComparison.OrdinalIgnoreCase)) return this;
            if ( IsLeaf) return null; 

            DataPanelItem item = null; 
            foreach ( var child in Children)
            {
                item = child.DrillFor( itemCaption);
                if ( item != null) break;
            }
            return item;
        }

        /// <summary>String to be displayed to user in DSDFormatter controls</summary>
        public string Caption
        {
            get { return _caption; }
            set 
            {
                _caption = value;

                // The panel's host is notified only when both the host and the host's host exist,
                // so a caption can be set before the item is attached.
                if ( Host != null && Host.Host != null) Host.Host.HandleDataPanelItemRenamed( this);
            }
        }
        /// <summary>Gets a dynamically generated description of this dpi</summary>
        public virtual string Description { get { return String.Empty; } }

        #region Serialize

        /// <summary>Deserializes from stream</summary>
        public virtual void Deserialize( XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            // The reading order below (assignable, formats, sort info, children) must mirror the
            // writing order in Serialize. Each optional section is detected by the reader's
            // current element name, so reordering either side makes sections get skipped or
            // misread.
            _key = attributes["key"];

            var dsid = attributes["dsdid"];
            if ( attributes.ContainsKey( "guid")) _guid = attributes["guid"];

            // "key", "dsdid", "hasAss" and "childrenCount" are indexed directly and must be
            // present. Only "guid" and "caption" are optional.
            if (IobjectTools.GetBoolValue( attributes["hasAss"]) && !String.IsNullOrEmpty( dsid))
                _assignable = AssignableTools.ReadAssignable( reader, XmlAssNode, dsid, ssid);

            DeserializeFormats( reader, ssid);

            if ( reader.Name.Equals( "DataPanelItem.SortInfo"))
            {
                reader.Read();
                _sortInfo = IobjectTools.ReadIobject( reader, ssid) as SortInformation;
                reader.Read();
            }

            var count = IobjectTools.GetIntValue( attributes["childrenCount"]);
            // One Read enters the "Children" element and the closing Read leaves it. Each child is
            // created with this item's Host as its constructor argument and is attached through
            // AddChild, so the panel is told about every child added.
            if ( count > 0)
            {
                reader.Read();
                var parameters = new object[]{ Host};
                for ( int i = 0; i < count; i++)
                    AddChild( IobjectTools.Create( reader, ssid, parameters) as DataPanelItem);
                reader.Read();
            }

            // The caption is resolved last so a missing "caption" attribute can fall back to the
            // assignable read above, and then to the key.
            if ( attributes.ContainsKey( "caption"))
                _caption = attributes["caption"];
            else if ( _assignable != null) 
                _caption = MetadataCaptions.Get( _assignable);
            else _caption = _key;
        }
        /// <summary>Gets the serializable attributes</summary>
        public virtual void GetAttributes( Dictionary<string, string> attributes)
        {
            attributes["key"] = _key;
            attributes["caption"] = _caption;
            attributes["dsdid"] = DatasourceId;
            // Deserialize reads the assignable element only when this flag is true and "dsdid" is
            // not empty. Serialize writes that element only when a datasource ID exists, so both
            // conditions have to stay in step.
            attributes["hasAss"] = IobjectTools.GetStringValue( _assignable != null);
            // Deserialize reads exactly this many child elements, so this count must match what
            // Serialize writes under "Children".
            attributes["childrenCount"] = IobjectTools.GetStringValue( IsLeaf ? 0 : _children.Count);
            attributes["guid"] = _guid;
        }
        /// <summary>Serializes to stream</summary>
        public virtual void Serialize( XmlTextWriter writer, string ssid)
        {
            // The assignable is written only when a datasource ID exists, because reading it back
            // needs that ID.
            if ( _assignable != null && !String.IsNullOrEmpty( DatasourceId))
                AssignableTools.WriteAssignable( writer, XmlAssNode, _assignable, ssid);

            SerializeFormats( writer, ssid);

            if ( _sortInfo != null)
            {
                writer.WriteStartElement( "DataPanelItem.SortInfo");
                _sortInfo.Save( writer, ssid);
                writer.WriteEndElement();
            }

            if ( !IsLeaf)
            {
                writer.WriteStartElement( "Children");
                foreach ( DataPanelItem child in _children)
                     child.Save( writer, ssid);
                writer.WriteEndElement();
            }
        }
        
        #endregion

        /// <summary>Overrides to string conversor</summary>
        public override string ToString()
        {

            return Assignable != null ? String.Format( "{0} (dimensionality: {1})", 
                                        MetadataCaptions.Get( Assignable), DataSourceDocument.GetDimensionality( Assignable)) :
                                        String.Format( "Empty (type: {0})", GetType().Name.ToString());
        }

        #region Properties
        public virtual IEnumerable<DataPanelItem> Enumerate()
        {
            var dj = new DataPanelItem[] { this};
            if ( IsLeaf) return dj;
            // The subtree is returned in post-order: all descendants first, then this item last.
            // For a root R with children A(A1) and B, the result is A1, A, B, R.
            return Children.SelectMany( c => c.Enumerate()).Union( dj);
        }
        private DataPanelItem _parent; // It appears that XmlSerializer, doesn't like too much when the instance has more than 2 references

        /// <summary>Gets the root Data Panel Item</summary>
        public DataPanelItem Root { get { return IsRoot ? this : _parent.Root; } }
        /// <summary>Gets if this IDataPanelItem is rooted</summary>
        public bool IsRoot { get { return _parent == null; } }
        /// <summary>Gets if this IDataPanelItem is leaf</summary>
        public bool IsLeaf { get { return _children == null || _children.Count == 0; } }
        /// <summary>Gets the current ordinal position</summary>
        public int Ordinal { get; private set; }

        /// <summary>Gets the parent object</summary>
        public DataPanelItem Parent
        {
            get { return _parent; }
            protected set
            {
                _parent = value;
                // Ordinal is the depth below the root. The root is 0, its children are 1 and its
                // grandchildren are 2. It is set here from the parent's value at the moment of
                // attaching.
                if ( value == null)
                    Ordinal = 0;
                else Ordinal = Parent.Ordinal + 1;
            }
        }
        /// <summary>Gets the enumerable collection of children</summary>
        public IEnumerable<DataPanelItem> Children { get { return ChildrenCollection; } }
        /// <summary>Private storage</summary>
        private DataPanelItems _children;
        /// <summary>Gets the internal collection of children</summary>
        protected DataPanelItems ChildrenCollection 
        { 
            get
            {
                // The collection is created lazily. An item that never had children keeps a null
                // _children, and IsLeaf treats null and empty the same.
                if ( _children == null) _children = new DataPanelItems(Host);
                return _children;
            }        
        }

        /// <summary>Expands itself recursively as much as needed until reach the first leaf object</summary>
        public DataPanelItem GetFirstLeaf()
        {
            // The walk always follows the first child, so the result is the leftmost leaf. An item
            // with no children returns itself.
            return IsLeaf ? this : _children[0].GetFirstLeaf();
        }
        #endregion

        #region Children Functions
        
        /// <summary>Replaces a child DPI by another one which is bound to a <paramref name="newItem"/> dimensionality</summary>
        internal DataPanelItem ReplaceChildByDimensionality( DataPanelItem newItem)
        {
            PrismNullArgumentException.VerifyNotNull( newItem, "newItem");
            if ( IsLeaf) return null; // no children found

            DataPanelItem sameLevel = null;
            // The search is depth-first and stops at the first match. The value returned is
            // newItem, now sitting in the position of the replaced child.
            for ( int i = 0; i < ChildrenCollection.Count; i++)
            {
                // Dimensions are compared with ==, so a match needs the same IDimension reference
                // unless that type overloads the operator.
                if ( ChildrenCollection[i].Dimensionality == newItem.Dimensionality)
                {
                    ReplaceChild( ChildrenCollection[i], newItem);
                    sameLevel = ChildrenCollection[i];
                }
                else sameLevel = ChildrenCollection[i].ReplaceChildByDimensionality( newItem);

                if ( sameLevel != null) break;
            }

            return sameLevel;
        }

        /// <summary>Inserts the <paramref name="item"/> at position <paramref name="index"/>. No scope recursive</summary>
        protected virtual void InsertChildCore(int index, DataPanelItem item)
        {
            PrismNullArgumentException.VerifyNotNull( item, "item");
            
            ChildrenCollection.Insert( index, item);
            // Setting Parent also sets the child's Ordinal to this item's Ordinal + 1.
            item.Parent = this;
        }
        /// <summary>Removes a specific child core. No scope recursive</summary>
        protected virtual void RemoveChildCore( DataPanelItem item)
        {
            if ( item == null) return;

            ChildrenCollection.Remove( item);
            // Parent is cleared only while it still points here, so an item that has already been
            // moved under another parent keeps its new link.
            if ( item.Parent == this) item.Parent = null;
        }
        /// <summary>Inserts the <paramref name="item"/> at position <paramref name="index"/></summary>
        public void InsertChild(int index, DataPanelItem item)
        {
            InsertChildCore( index, item);
            
            // The panel's host is notified after the child is linked and its Parent is set, with
            // the index the child was inserted at.
            Host.Host.HandleDataPanelItemsAdded( index, new List<DataPanelItem>( 1) { item});
        }
        /// <summary>Replaces <paramref name="a"/> by <paramref name="b"/> on internal collection</summary>
        public void ReplaceChild(DataPanelItem a, DataPanelItem b)
        {
            PrismNullArgumentException.VerifyNotNull( a, "a");
            PrismNullArgumentException.VerifyNotNull( b, "b");
            
            var i = ChildrenCollection.IndexOf( a);
            if ( i < 0) throw new ArgumentException( "item " + a.Caption + " isn't set as child item of " + Caption);

            // The old child is removed and the new one is inserted at the same index i, so the
            // replacement keeps a's position among its siblings.
            RemoveChildCore( a);
            InsertChildCore( i, b);

            // a's children are moved under b in their existing order, so the subtree survives the
            // replacement.
            if ( !a.IsLeaf)
            {
                // reasign children to the new replacement item
                a.Children.ForEach( dpi => b.AddChild( dpi));
            }
        }

        /// <summary>Appends an item to collection</summary>
        public void AddChild(DataPanelItem item)
        {   
            InsertChild( ChildrenCollection.Count, item);
        }
        /// <summary>Removes all children items</summary>
        public void ClearChildren()
        {
            if ( IsLeaf) return;

            // The children are copied before removal so the removal notification can still list
            // every item that was removed.
            var items = Children.ToArray();
            // Each RemoveChildCore clears the removed item's Parent while it still points here.
            // The panel's host is told once, afterwards, starting from index 0.
            while ( !ChildrenCollection.IsEmpty)
                RemoveChildCore( ChildrenCollection[0]);

            _host.Host.HandleDataPanelItemsRemoved( 0, items);
        }
        /// <summary>Removes <paramref name="item"/> from internal collection</summary>
        public void RemoveChild(DataPanelItem item)
        {
            if ( item == null) return;

            // The index is taken before removal because it is reported to the panel's host. It is
            // -1 if the item is not a child.
            var i = ChildrenCollection.IndexOf( item);
            RemoveChildCore( item);

            _host.Host.HandleDataPanelItemsRemoved( i, new List<DataPanelItem>( 1) { item});
        }

        #endregion
    }
    #endregion
}
