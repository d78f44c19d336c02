/*
 * Defines the items a perspective can hold and the list that stores them. Each item answers
 * GetItems for a requested type. A plain item returns itself when it matches, while a reference
 * resolves by name to perspectives found upward from the calling context. The list writes every
 * item's XML under one root and rebuilds the items through XmlAble.Create when loading. The
 * measure, dimension and table items only carry names, plus an aggregation type for measures.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// An item contained in a perspective
    /// </summary>
    public class PerspectiveItem : XmlAble
    {
        public PerspectiveItem()
        {

        }

        /// <summary>
        /// Base case of the item walk: returns a one-element array holding this item when it is a
        /// TItemType and the predicate, if any, accepts it; otherwise it returns an empty sequence.
        /// The context is not used here.
        /// </summary>
        protected internal virtual IEnumerable<TItemType> GetItems<TItemType>(Perspective context, Predicate<TItemType> predicate) where TItemType:PerspectiveItem
        {
            if (this is TItemType)
            {
                TItemType item = this as TItemType;
                if (predicate == null || predicate(item))
                    return new TItemType[] { item };
            }
            return Enumerable.Empty<TItemType>();
        }
    }

    /// <summary>
    /// An item that references other perspective(s) by name, looked up upwards in the perspective hierarchy.
    /// </summary>
    public class PerspectiveRef : PerspectiveItem
    {
        #region Data Members

        private string _name;

        #endregion

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set 
            {
                UpdateOnChangeAndRaise(ref _name, value, "Name");
            }
        }

        protected internal override IEnumerable<TItemType> GetItems<TItemType>(Perspective context, Predicate<TItemType> predicate)
        {
            // Only requested types that a Perspective can be assigned to go on: asking for
            // PerspectiveTableItem returns nothing, while PerspectiveItem or Perspective
            // continues.
            if (!typeof(Perspective).IsAssignableFrom(typeof(TItemType)))
                return Enumerable.Empty<TItemType>();
        
            // Searches the context and its ancestors for perspectives whose Name equals this Name
            // ignoring case, so "Sales" matches "SALES". The caller's predicate is applied only
            // after the cast to TItemType.
            return context.GetItems<Perspective>(PerspectiveItemsLookupType.Up, p => p.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)).OfType<TItemType>().Where(item => predicate == null || predicate(item));
        }
    }

    /// <summary>
    /// Defines a base collection of perspective items 
    /// </summary>
    public class PerspectiveItems : BindableCollection<PerspectiveItem>, IXmlAble
    {
        /// <summary>
        /// One root name, taken from the item type's name, is both written by GetXml and expected
        /// by LoadXml.
        /// </summary>
        private static readonly string XmlRoot = typeof(PerspectiveItem).Name;
        #region IXmlAble Members

        public XElement GetXml()
        {
            return new XElement(XmlRoot, this.Select(item => item.GetXml()));
        }

        public void LoadXml(XElement root)
        {
            // Cleared before the root is looked up, so when no root is found the list stays empty.
            Clear();

            root = root.Get(XmlRoot, true);
            if (root == null)
                return;

            // Each child element is turned into an item by XmlAble.Create and cast to
            // PerspectiveItem; if an element creates any other type, the cast throws.
            AddRange(root.Elements().Select(item =>(PerspectiveItem)XmlAble.Create(item, true)));
        }

        #endregion
    }

    /// <summary>
    /// Defines measures a perspective using measure adapters
    /// </summary>
    public class PerspectiveMeasureItem : PerspectiveItem
    {
        #region Data Members

        private string _dimname;
        private AggregationTypes _aggtype;

        #endregion

        #region Constructors

        public PerspectiveMeasureItem()
        {
        }

        public PerspectiveMeasureItem(string dimensionName, AggregationTypes aggtype)
        {
            // Fields are assigned directly, bypassing UpdateOnChangeAndRaise, while the object is
            // built.
            _dimname = dimensionName;
            _aggtype = aggtype;
        }

        #endregion

        #region Properties

        [XmlAttribute]
        public string DimensionName
        {
            get { return _dimname; }
            set
            {
                UpdateOnChangeAndRaise(ref _dimname, value, "DimensionName");
            }
        }


        [XmlAttribute]
        public AggregationTypes AggregationType
        {
            get { return _aggtype; }
            set
            {
                UpdateOnChangeAndRaise(ref _aggtype, value, "AggregationType");
            }
        }
        #endregion

    }

    /// <summary>
    /// Defines dimensions in a perspective using dimension adapters
    /// </summary>
    public class PerspectiveDimensionItem : PerspectiveItem
    {
        #region Data Members

        private string _dimname;
        #endregion

        #region Constructors

        public PerspectiveDimensionItem()
        {
        }

        public PerspectiveDimensionItem(string dimensionName)
        {
            // Assigned directly, bypassing UpdateOnChangeAndRaise during construction.
            _dimname = dimensionName;
        }
        #endregion

        #region Properties

        [XmlAttribute]
        public string DimensionName
        {
            get { return _dimname; }
            set
            {
                UpdateOnChangeAndRaise(ref _dimname, value, "DimensionName");
            }
        }

        #endregion

    }


    /// <summary>
    /// Defines a data item in a perspective using data adapters
    /// </summary>
    public class PerspectiveTableItem : PerspectiveItem
    {
        #region Data Members

        private string _tablename;
        #endregion

        #region Constructors

        public PerspectiveTableItem()
        {
        }

        public PerspectiveTableItem(string tableName)
        {
            // Assigned directly, bypassing UpdateOnChangeAndRaise during construction.
            _tablename = tableName;
        }
        #endregion

        #region Properties

        [XmlAttribute]
        public string TableName
        {
            get { return _tablename; }
            set
            {
                UpdateOnChangeAndRaise(ref _tablename, value, "TableName");
            }
        }

        #endregion

    }
}
