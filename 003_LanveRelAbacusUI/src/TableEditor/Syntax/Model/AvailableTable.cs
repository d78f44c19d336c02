/*
 * Wraps one model Table for the syntax editor, giving its name in plain, bracketed and display
 * forms, its columns, and a field list built on first use. A null table is allowed: the name
 * properties then return UNRECOGNIZED_TABLE_NAME, and the column members return null or an empty
 * list. Bracketing is delegated to Bracketizer. DisplayAs renders an HTML tooltip showing the
 * column count and how many columns report IsConnected.
 */
using System;
using System.Text;

using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class AvailableTable
    {

        // Const -------------------------------------------------------
        public const string UNRECOGNIZED_TABLE_NAME = "Unrecognized Table";
        private const string DefaultTableDescription = "Available Table";
        // private Members ---------------------------------------------
        private Table _table;
        /// <summary>
        /// Filled on the first read of AvailableFields; replacing the Table through its setter does
        /// not clear it.
        /// </summary>
        private AvailableFields _availableFields;

        /// <summary>
        /// Accepts null; every member checks _table before use.
        /// </summary>
        public AvailableTable(LanveRel.InformationSourceManager.Abacus.Model.Table table)
        {
            _table = table;
        }

        // Properties
        public Columns Columns
        {
            get
            {
                if (_table == null)
                    return null;
                return _table.Columns;
            }
        }

        /// <summary>
        /// Built once and reused, so every caller shares the same AvailableFields instance.
        /// GenerateAvailableFields builds a fresh one on each call instead.
        /// </summary>
        public AvailableFields AvailableFields
        {
            get
            {
                if (_table == null)
                    return null;

                if (_availableFields == null)
                {
                    _availableFields = new AvailableFields();
                    foreach (Column col in _table.Columns)
                    {
                        _availableFields.Add(new AvailableField(col));
                    }
                }
                return _availableFields;
            }
        }

        public string TableName
        {
            get
            {
                if (_table == null)
                    return UNRECOGNIZED_TABLE_NAME;
                return _table.Name;
            }
        }

        /// <summary>
        /// Adds brackets only when Bracketizer.NeedBrackets says so: "Order Lines" becomes "[Order
        /// Lines]", while "Orders" stays as it is.
        /// </summary>
        public string TableNameBracketNormalized
        {
            get
            {
                if (_table == null)
                    return UNRECOGNIZED_TABLE_NAME;

                if (Bracketizer.NeedBrackets(_table.Name))
                    return Bracketizer.InBrackets(_table.Name);
                return _table.Name;
            }
        }

        /// <summary>
        /// Delimits the name unless it is already delimited: "Orders" becomes "[Orders]", and
        /// "[Orders]" is returned unchanged.
        /// </summary>
        public string TableNameBracketForced
        {
            get
            {
                if (_table == null)
                    return UNRECOGNIZED_TABLE_NAME;

                return Bracketizer.EnsureBracketized(_table.Name);
            }
        }


        public string DisplayName
        {
            get
            {
                if (_table == null)
                    return UNRECOGNIZED_TABLE_NAME;
                return _table.Name;
            }
        }

        /// <summary>
        /// Same text as TableName.
        /// </summary>
        public string Description
        {
            get { return TableName; }
        }


        public Table Table
        {
            get { return _table; }
            set { _table = value; }
        }


        #region Methods
        // Methods
        public AvailableTable Clone()
        {
            // Shares the same Table object; the field cache is not carried over to the copy.
            return new AvailableTable(_table);
        }

        /// <summary>
        /// Both tooltip modes produce the same HTML, and for a null table only the name line
        /// appears. Every other mode returns Description.
        /// </summary>
        public string DisplayAs(AvailableDisplay displayType)
        {
            StringBuilder str = new StringBuilder();
            switch (displayType)
            {
                case AvailableDisplay.ToolTip:
                case AvailableDisplay.ToolTipForm:
                    str.Append("<span style=\"color: #2F4F4F\">");
                    str.Append(TableName);
                    str.Append("</span><br/>");
                    if (_table != null)
                    {
                        str.Append("<span style=\"font-weight: bold\">Type:\t</span>  ");
                        // The type text comes from the brand formatter filling in "{0} Table".
                        str.Append(BrandStringFormatter.Convert(new string[] { "{0} Table", Brand.Brand_rennetia }));
                        str.Append("<br/>");
                        str.Append("<span style=\"font-weight: bold\">Columns:</span>  ");
                        str.Append(_table.Columns.Count);
                        str.Append("<br/>");

                        // Counts the columns whose IsConnected is true; the count is shown as
                        // Merged Columns.
                        int mergedCount = 0;
                        foreach (Column c in _table.Columns)
                            if (c.IsConnected)
                                mergedCount++;

                        str.Append("<span style=\"font-weight: bold\">Merged Columns:</span> ");
                        str.Append(mergedCount);
                    }

                    break;

                default:
                    str.Append(this.Description);
                    break;
            }

            return str.ToString();
        }

        /// <summary>
        /// Returns a fresh list on each call, empty for a null table.
        /// </summary>
        public AvailableFields GenerateAvailableFields()
        {
            AvailableFields result = new AvailableFields();

            if (_table == null)
                return result;
            
            foreach (Column col in _table.Columns)
            {
                result.Add(new AvailableField(col));
            }
            return result;
        }
        #endregion
    }
}
