/*
 * Wraps a model Table for use in transformation diagrams. It yields a bracketed name, an HTML
 * tooltip summarising the table's columns, and a collection of field wrappers built from those
 * columns. A null table is allowed throughout: the name falls back to "Unrecognized Table", the
 * tooltip shows only that name, and the field collection comes back empty.
 */
using System;
using System.Text;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
    public class AvailableTable
    {

        #region constants
        private const string DefaultTableDescription = "Available Table";
        #endregion

        #region members
        /// <summary>
        /// The wrapped table may be null, and each member checks for that before reading columns.
        /// </summary>
        private Table _table;
        #endregion

        #region classess

        #region ctor

        public AvailableTable(Table table)
        {
            _table = table;
        }

        #endregion // ctor

        #endregion

        #region properties

        public string TableName
        {
            get
            {
                // Names come out bracketed, e.g. a table named Orders gives "[Orders]";
                // AvailableTables matches lookups and removals against this form, not the raw
                // model name.
                return _table != null ? "[" + _table.Name + "]" : "Unrecognized Table";
            }
        }

        public string Description
        {
            get
            {
                // Description is the same string as TableName, and it is what DisplayAs returns
                // for any non-tooltip display type.
                return TableName;
            }
        }

        public Table Table
        {
            get
            {
                return _table;
            }
            set
            {
                _table = value;
            }
        }
        #endregion // properties

        #region methods

        /// <summary>
        /// Only the wrapper is new; the copy is constructed from the same _table value this
        /// instance holds.
        /// </summary>
        public AvailableTable Clone()
        {
            return new AvailableTable(_table);
        }

        /// <summary>
        /// Both tooltip types produce the same HTML, and every other value falls to the plain
        /// Description; for a table with 5 columns of which 2 are connected, the tooltip ends with
        /// "Columns: 5" and "Merged Columns: 2".
        /// </summary>
        public string DisplayAs(AvailableDisplay displayType)
        {
            var result = new StringBuilder();
            switch (displayType)
            {
                case AvailableDisplay.ToolTip:
                case AvailableDisplay.ToolTipForm:
                    result.Append("<span style=\"color: #2F4F4F\">");
                    result.Append(TableName);
                    result.Append("</span><br/>");

                    if (_table != null)
                    {
                        result.Append("<span style=\"font-weight: bold\">Type:\t</span>  ");
                        // The type line is produced by the branding formatter filling the
                        // placeholder with the Brand_rennetia value.
                        result.Append(BrandStringFormatter.Convert("{0} Table", Brand.Brand_rennetia));
                        result.Append("<br/>");

                        result.Append("<span style=\"font-weight: bold\">Columns:</span>  ");
                        result.Append(_table.Columns.Count.ToString());
                        result.Append("<br/>");

                        // Columns whose IsConnected is true are counted as merged.
                        var mergedColumns = 0;
                        foreach (Column column in _table.Columns)
                        {
                            if(column.IsConnected) mergedColumns++;
                        }

                        result.Append("<span style=\"font-weight: bold\">Merged Columns:</span> ");
                        result.Append(mergedColumns.ToString());
                    }
                    break;
                default: // "name"
                    result.Append(Description);
                    break;
            }
            return result.ToString();
        }

        /// <summary>
        /// Produces one AvailableField per column, in column order.
        /// </summary>
        public AvailableFields GenerateAvailableFields()
        {
            var fields = new AvailableFields();
            if (_table == null) return fields;

            foreach (Column column in _table.Columns)
            {
                fields.Add(new AvailableField(column));
            }
            return fields;
        }

        #endregion // methods
    }

}
