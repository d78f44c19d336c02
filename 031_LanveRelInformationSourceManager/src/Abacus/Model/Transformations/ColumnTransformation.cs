/*
 * Holds a column's transformation expressions and the ordered list of them. Changing an expression
 * stamps the column with the UTC time, tells the cloud, raises change events and revalidates the
 * column. List changes always notify the column, and notify the cloud too except during an XML
 * load. Loading writes fields directly, so it raises none of these side effects.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public class ColumnTransformation : BindableObject
    {
        /// <summary>
        /// Expression a new transformation holds until it is set.
        /// </summary>
        public const string DEFAULT_EXPRESSION = "NULL";
        
        /// <summary>
        /// Element name taken from the class name and used both to write and to check XML.
        /// </summary>
        static readonly string XmlRoot = typeof(ColumnTransformation).Name;
        static readonly string XmlExpressionProperty = XmlRoot + ".Expression";

        Column _column;
        string _desc = String.Empty;
        string _exp = DEFAULT_EXPRESSION;

        internal ColumnTransformation(Column column)
            : base(column)
            { _column = column; }

        internal ColumnTransformation(Column column, string expression)
            : this(column) 
            { Expression = expression; }

        internal ColumnTransformation(Column column, string expression, string description)
            : this(column, expression)
            { Description = description; }

        internal ColumnTransformation(Column column, XElement root)
            : this(column)
            { Load(root); }

        public Column Column
        {
            get { return _column; }
        }

        #region meta properties

        public string Description
        {
            get { return _desc; }
            // Null becomes an empty string, and setting the same value does nothing. A real change
            // stamps the time and marks the cloud dirty.
            set
            {
                if (value == null) { value = String.Empty; }

                if (value == _desc) { return; }

                _desc = value;
                Column.LastUpdatedTime = DateTime.Now.ToUniversalTime();
                Column.Cloud.IsDirty = true;
                RaisePropertyChanged("Description");
            }
        }
        #endregion

        /// <summary>
        /// Compares after trimming and ignoring case, so both " null " and NULL count as the
        /// default.
        /// </summary>
        public bool IsDefaultExpression
        {
            get
            {
                return _exp != null && _exp.Trim().Equals(DEFAULT_EXPRESSION,
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsEmpty
        {
            // Assigning null through the setter stores an empty string, so IsEmpty then becomes
            // true.
            get { return String.IsNullOrEmpty(_exp); }
        }

        public string Expression
        {
            get { return _exp; }
            // After storing the value, the steps run in this order: stamp the time, notify the
            // cloud, raise both change events, then revalidate the column.
            set
            {
                if (value == null) { value = String.Empty; }

                if (value == _exp) { return; }

                _exp = value;
                Column.LastUpdatedTime = DateTime.Now.ToUniversalTime();
                Column.Cloud.HandleColumnTransformationsChanged(Column);
                RaisePropertyChanged("Expression");
                RaisePropertyChanged("IsDefaultExpression");
                _column.UpdateColumnValidity();
            }
        }

        /// <summary>
        /// Only the prefix is checked, ignoring case; for example, LOOKUP(x) gives Lookup, while x
        /// + lookup gives Regular.
        /// </summary>
        public ColumnTransformationType Type
        {
            get
            {
                if (Expression.StartsWith("lookup", StringComparison.OrdinalIgnoreCase))
                { return ColumnTransformationType.Lookup; }

                return ColumnTransformationType.Regular;
            }
        }

        public virtual XElement GetXml()
        {
            XElement root = new XElement(XmlRoot);
            // Type is written for readers of the XML; Load does not read it back, because it is
            // derived from the expression.
            root.SetAtt("Type", Type);
            root.SetAtt("Desc", Description);
            root.Add(new XElement(XmlExpressionProperty, Expression));

            return root;
        }

        /// <summary>
        /// Rejects any element with another name. A missing expression element keeps the current
        /// expression, which is the default NULL when called from the constructor.
        /// </summary>
        public virtual void Load(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            if (!root.Name.LocalName.Equals(XmlRoot))
            {
                throw new DeserializationException("error deserizliaing, expecting '"
                    + XmlRoot + "' got '" + root.Name.LocalName + "'");
            }

            _desc = root.GetAttString("Desc");

            XElement exp = root.Element(XmlExpressionProperty);
            if (exp != null)
            {
                _exp = exp.Value;
            }
        }

    }

    /// <summary>
    /// Ordered list of one column's transformations. Each change is reported to the column and,
    /// outside loading, to the cloud.
    /// </summary>
    public class ColumnTransformations : ObservableCollection<ColumnTransformation>
    {
        static readonly string XmlRoot = typeof(ColumnTransformations).Name;

        Column _column;
        /// <summary>
        /// Set only inside LoadXml, so that a load sends no cloud notification for each item.
        /// </summary>
        bool _isLoading = false ;
        
        internal ColumnTransformations(Column column)
        {
            _column = column;
        }

        public bool IsEmpty
        {
            get
            {
                return Count == 0;
            }
        }

        #region add
        
        /// <summary>
        /// Adds an empty transformation named by position; for example, with two already present it
        /// is named Transformation3. Names can repeat after earlier items are removed.
        /// </summary>
        public ColumnTransformation CreateTransformation()
        {
            ColumnTransformation t = new ColumnTransformation(_column, String.Empty, "Transformation" + (this.Count + 1));
            base.Add(t);
            return t;
        }

        #endregion

        #region xml

        public virtual XElement GetXml()
        {
            XElement root = new XElement(XmlRoot);

            for (int i = 0; i < Count; i++)
            {
                root.Add(this[i].GetXml());
            }

            return root;
        }

        /// <summary>
        /// Accepts either the ColumnTransformations element itself or a parent that contains it.
        /// The finally block resets the loading flag even when an element fails to load.
        /// </summary>
        public virtual void LoadXml(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            
            XElement sub = root.Element(XmlRoot);
            if (sub != null)
            {
                root = sub;
            }

            if (!root.Name.LocalName.Equals(XmlRoot))
            {
                throw new DeserializationException("error deserizliaing, expecting '"
                    + XmlRoot + "' got '" + root.Name.LocalName + "'");
            }

            try
            {
                _isLoading = true;

                if (!IsEmpty)
                    { Clear(); }

                foreach (XElement e in root.Elements())
                {
                    Add(new ColumnTransformation(_column, e));
                }
            }
            finally
            {
                _isLoading = false;
            }
        }

        #endregion

        #region collection changed

        /// <summary>
        /// The column is told on every change, and the cloud only when the change is not part of a
        /// load.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            
            _column.HandleColumnTransformationsChanged();
            if (!_isLoading)
            {
                _column.Cloud.HandleColumnTransformationsChanged(_column);
            }
        }

        protected override void InsertItem(int index, ColumnTransformation c)
        {
            base.InsertItem(index, c);
            _column.HandleColumnTransformationsChanged();
            if (!_isLoading)
            {
                _column.Cloud.HandleColumnTransformationsChanged(_column);
            }
        }

        protected override void SetItem(int index, ColumnTransformation c)
        {
            base.SetItem(index, c);
            _column.HandleColumnTransformationsChanged();
            if (!_isLoading)
            {
                _column.Cloud.HandleColumnTransformationsChanged(_column);
            }
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _column.HandleColumnTransformationsChanged();
            if (!_isLoading)
            {
                _column.Cloud.HandleColumnTransformationsChanged(_column);
            }
        }

        #endregion
    }
	
}
